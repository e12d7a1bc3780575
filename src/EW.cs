/*
 * Static helpers used across the game: they map icon enum values to TextMeshPro sprite tags, pull
 * an evolution digit off the end of a name, roll a random chance, map rarity names to a speed
 * value, strip markup tags and report a platform name.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class EW : MonoBehaviour {
    public enum ICON {
        STAR = 0,
        ATK = 1,
        DEF = 2,
        SB = 3,//skillboost
        MIT = 6, //mitigation
        GEM = 7,
		WING = 4,
        RANK = 8,
        COIN = 5,
        ARENAPOINTS = 9
    }

    public static void Log(string pText) {
    }

    /// <summary>
    /// The sprite index does not always equal the enum value: MIT (6) gives sprite 7, GEM (7) gives
    /// 6, WING (4) gives 5 and COIN (5) gives 4.
    /// </summary>
    public static string GetFontIcon(ICON pIcon) {
        switch(pIcon)
            {
            case ICON.STAR:
                return "<sprite=0>";
            case ICON.ATK:
                return "<sprite=1>";
            case ICON.DEF:
                return "<sprite=2>";
            case ICON.SB:
                return "<sprite=3>";
            case ICON.MIT:
                return "<sprite=7>";
            case ICON.GEM:
                return "<sprite=6>";
            case ICON.WING:
                return "<sprite=5>";
            case ICON.RANK:
                return "<sprite=8>";
            case ICON.COIN:
                return "<sprite=4>";
            case ICON.ARENAPOINTS:
                return "<sprite=9>";
        }

        return string.Empty;
    }

    public static string GetEvoNumberRemoved(string pString) {
        // Drops the last four characters, so "abcdef" becomes "ab"; a string shorter than four
        // characters makes Remove throw.
        string orginal = pString.Remove(pString.Length - 4);
        return orginal;
    }

    public static int GetEvoNumber(string pString) {
        // Reads only the final character as a digit, so "card_3" gives 3; inputs shorter than two
        // characters or ending in a non-digit give 1.
        if(pString.Length<2) return 1;
        string num = pString.Substring(pString.Length-1, 1);
        int i = 0;
        bool f = int.TryParse(num, out i);
        if (f) return i;
        return 1;
    }



    /// <summary>
    /// pPercent is a fraction, not a percent: 0.25 returns true when Random.value is at most 0.25,
    /// and anything from 1 upward always returns true.
    /// </summary>
    public static bool GetRNG(float pPercent,float pMax=1f) {
        //value returns a number between 0.0 and 1.0 (Unity 4.5 and earlier between 0 and 1.) inclusive.
        if (pPercent >= 1f) return true;

        float cRV = Random.value;
        if (cRV <= pPercent) return true;

        return false;
    }

    public static int GetSpeedPerSpell(string pRarity,int pLv=1) {
        int r = 0;
        // Lower rarity gives a larger value, from common 10 down to legendary 2; any other string
        // returns 0.
        switch (pRarity)
        {
            case "common": r = 10; break;
            case "uncommon": r = 8; break;
            case "rare": r = 6; break;
            case "epic": r = 4; break;
            case "legendary": r = 2; break;
        }
        return r;
    }

    public static string GetTagsRemoved(string pS) {
        // The lazy ".*?" ends each match at the first '>', so "<b>Hi</b>" becomes "Hi" and is not
        // removed as one span.
        string pattern = "<.*?>";

        string s = Regex.Replace(pS, pattern, string.Empty);
        return s;
    }

    public void GetUniqueIdAndroid() {

    }

    public static string  GetDeviceName()  {
        string dname = "none";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return "iphone";
        else if (Application.platform == RuntimePlatform.Android)
            return "android";
        // Other platforms return the RuntimePlatform enum name through string concatenation.
        return string.Empty + Application.platform;
    }
}
