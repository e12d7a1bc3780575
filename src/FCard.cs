/*
 * Holds one card's data, mostly as strings, and turns those strings into numbers only when asked.
 * CardInit fills the descriptive fields, and the loader assigns the rest directly. The getters
 * parse with long.Parse or int.Parse, so a value that is not a number, such as an empty string,
 * throws FormatException when it is read, not when it is stored. Cards sort by card_power through
 * CompareTo.
 */
using System;
using UnityEngine;

public class FCard : IComparable<FCard>{

    public static string FIRE   = "fire";
    public static string WIND   = "wind";
    public static string WATER  = "water";



    public static string C = "c";
    public static string HR = "hr";
    public static string MR = "mr";
    public static string R  = "r";
    public static string SR = "sr";
    public static string UC = "uc";

    public bool isLocked;
    public bool hasSkill;
    public bool isSeen;

    public TradeData tradeData;
    public bool isSelected;

    public bool isNew;
    public int card_power;
    public bool isHunter;

    public string cardName = string.Empty;
    public string cardId = string.Empty;
    public string cardUID = string.Empty;

    public string cardInfo = string.Empty;

    public string cardStage = "1";
    public string cardLevel  = "1";
    public string cardMaxLevel  = "1";
    public string cardSkillLevel = "0";
    public string cardMaxSkillLevel = "1";
    public string cardSkillID = "0";

    public string cardType = string.Empty;
    public string cardRareType = string.Empty;

    public string isCardXp = "0";


    public string cardSkillInfo = string.Empty;
    public string cardImagePath = string.Empty;

    public string cardAtk = "0";
    public string cardDef = "0";


    public string cardSkillName = "none";

    public string cardCurXp = "0";
    public string cardNeededXp = "1";
    public string cardMpCost = "0";
    public string cardMpSpent = "0";
    public string cardOty = "Small";
    public string cardValue = "0";
    public string cardPartyCost = "0";


    public string cardHp = "0";
    public string enhanceLevel = "0";

    public int _slot;
    public Sprite spriteImg;
    public int cardSpeed;

    public long bossHp;
    public long boosMaxHp = 1;

    // constructors
    public FCard(){ }

    public void CardInit(string pCardName, string pCardId, string pCardInfo,
                         string pCardMaxLvl, string pCardType, string pCardRareType, string pCardSkillInfo, string pImagePath){
        cardName = pCardName;
        cardId = pCardId;
        cardInfo = pCardInfo;
        cardMaxLevel = pCardMaxLvl;
        cardType = pCardType;
        cardRareType = pCardRareType;
        cardSkillInfo = pCardSkillInfo;
        cardImagePath = pImagePath;
    }


    private static int equal_to = 0;
    private static int less_then = -1;
    private static int greater_than = 1;


    /// <summary>
    /// Orders cards ascending by card_power, so List.Sort puts weaker cards first; the sign comes
    /// straight from int.CompareTo.
    /// </summary>
    public int CompareTo(FCard other)
    {

        return card_power.CompareTo(other.card_power);
    }

    public bool getIsXpCard() {

        // This is a substring test, so "1", "10" or "01" all count as an XP card, while "0" does
        // not.
        if(isCardXp.Contains("1") == true)
        {
            return true;
        }

        return false;
    }

    public long GetATK(){


        long attk = long.Parse(cardAtk);

        return attk;
    }

    public long GetDEF () {
        long def = long.Parse(cardDef);

        return def;
    }

    public int getCardHp () {
        return int.Parse(cardHp);
    }

    public int GetStage() {

        // The stage is the last character of cardId: "ab3" gives 3, an id shorter than two
        // characters gives 1, and a last character that is not a digit, as in "abx", gives 0.
        if (cardId.Length < 2) return  1;

        string sub = cardId.Substring(cardId.Length - 1 , 1);

        int a = 0;
        bool ok = Int32.TryParse(sub, out a);

        if(ok == true) {
            return a;
        }
        return 0;

    }


    public long GetLevel()  {
        string lower = cardLevel.ToLower();

        // A level containing "max" in any case maps to one above cardMaxLevel: cardLevel "MAX"
        // with cardMaxLevel "50" returns 51. Any other cardLevel is parsed as it stands.
        if(lower.Contains("max")) {
            long a = long.Parse(cardMaxLevel);
            return a + 1;
        }

        long attk = long.Parse(cardLevel);
        return attk;
    }
}
