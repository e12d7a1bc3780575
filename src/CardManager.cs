/*
 * Keeps one persistent registry that maps card IDs to cached FCard records and turns them into
 * copies and sprites. All card lookups go through array_C, which must be filled before getFCard or
 * the card sprite getters can return anything but null. Card art is read from PNG files under the
 * persistent data path by LoadPNG, which falls back to the default sprites when a file is absent.
 * Spell icons come from Resources folders named after the spell's rarity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CardManager : MonoBehaviour {

    public static CardManager cardManager; //Singleton Mono Instance
    public static string EmptyCardPath = "cards/none/empty_card";
    public static FCard SelectedEnshirCard = null;

    public Sprite defaulCard;
    public Sprite defaulCardThumb;

    public Sprite STAGE1;
    public Sprite STAGE2;
    public Sprite STAGE3;
    public Sprite STAGE4;

    public Sprite CardBorderFire;
    public Sprite CardBorderWind;
    public Sprite CardBorderWater;

    // Local cache
    public Dictionary<string, FCard> array_C = new Dictionary<string, FCard>();

    /// <summary>
    /// The first instance becomes the shared cardManager and survives scene loads. Any later
    /// instance destroys its own GameObject, so only one stays.
    /// </summary>
    private void Awake() {
        if(cardManager == null) {
            DontDestroyOnLoad(gameObject);
            cardManager = this;
        } else if(cardManager != this) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Doubles single quotes so that O'Neil becomes O''Neil inside a SQL literal; null passes
    /// through unchanged.
    /// </summary>
    private static string EscapeSql(string value) {
        return value == null ? null : value.Replace("'", "''");
    }

    private void MakeCardNames() {
        string output = string.Empty;

        string previousCardID = "222evo1";
        foreach(string key in array_C.Keys) {
            FCard card = array_C[key];
            string cardName = card.cardName;
            string cardStyleID = card.cardId;

            // Both IDs lose their last three characters, and a card is skipped when its prefix
            // matches the last logged card. For example, "222evo1" and "222evo2" both give "222e".
            // IDs shorter than three characters throw.
            string evolvedID = previousCardID.Remove(previousCardID.Length - 3);
            string baseID = cardStyleID.Remove(cardStyleID.Length - 3);
            bool sameLevel = evolvedID.Equals(baseID);
            if (sameLevel)
                continue;

            previousCardID = cardStyleID;
            output += "update carddatatable SET cardName='" + EscapeSql(card.cardName) + "' WHERE card_ID='" + EscapeSql(card.cardId) + "'; \n";
        }

        Debug.Log(output);
    }

    /// <summary>
    /// Returns a field-by-field copy so callers can change it without touching the cache. isHunter
    /// is always reset to false, and an unknown ID gives null.
    /// </summary>
    public FCard getFCard(string pCardID) {
        if(array_C.ContainsKey(pCardID)) {
            FCard card = new FCard();
            FCard cachedCard = array_C[string.Empty + pCardID + string.Empty];
            card.cardName = cachedCard.cardName;
            card.cardId = cachedCard.cardId;
            card.cardUID = cachedCard.cardUID;
            card.cardInfo = cachedCard.cardInfo;
            card.cardStage = cachedCard.cardStage;
            card.cardLevel = cachedCard.cardLevel;
            card.cardMaxLevel = cachedCard.cardMaxLevel;
            card.cardSkillLevel = cachedCard.cardSkillLevel;
            card.cardMaxSkillLevel = cachedCard.cardMaxSkillLevel;
            card.cardSkillID = cachedCard.cardSkillID;
            card.cardType = cachedCard.cardType;
            card.cardRareType = cachedCard.cardRareType;
            card.isCardXp = cachedCard.isCardXp;
            card.cardSkillInfo = cachedCard.cardSkillInfo;
            card.cardImagePath = cachedCard.cardImagePath;
            card.cardAtk = cachedCard.cardAtk;
            card.cardDef = cachedCard.cardDef;
            card.cardSkillName = cachedCard.cardSkillName;
            card.cardMpCost = cachedCard.cardMpCost;
            card.cardMpSpent = cachedCard.cardMpSpent;
            card.cardOty = cachedCard.cardOty;
            card.cardValue = cachedCard.cardValue;
            card.cardPartyCost = cachedCard.cardPartyCost;
            card.cardSpeed = cachedCard.cardSpeed;
            card.isHunter = false;
            return card;
        }
        return null;
    }

    public Sprite getFCardSprite(string pCardID) {
        if(array_C.ContainsKey(pCardID)) {
            FCard card = array_C[string.Empty + pCardID + string.Empty];
            string url = Application.persistentDataPath + "/" + card.cardImagePath + ".png";
            return LoadPNG(url, false);
        }
        return null;
    }

    /// <summary>
    /// Uses the same image path as the full-size getter. Only the texture setup and the fallback
    /// sprite in LoadPNG differ.
    /// </summary>
    public Sprite getFCardSpriteThumbnail(string pCardID) {
        if (array_C.ContainsKey(pCardID)) {
            FCard card = array_C[string.Empty + pCardID + string.Empty];
            string thumbPath = card.cardImagePath;
            string url = Application.persistentDataPath + "/" + thumbPath + ".png";
            return LoadPNG(url, true);
        }
        return null;
    }

    /// <summary>
    /// The starting texture size is a placeholder, because LoadImage replaces it with the PNG's own
    /// size. The sprite covers the whole texture with a centred pivot. A missing file gives
    /// defaulCardThumb for thumbnails and defaulCard for full cards, or null if defaulCard is
    /// unset.
    /// </summary>
    public Sprite LoadPNG(string filePath, bool isThumb) {
        Texture2D tex = null;
        if (isThumb) {
            tex = new Texture2D(1, 1);
        }
        else {
            tex = new Texture2D(3, 3, TextureFormat.ARGB32, false);
        }
        if (File.Exists(filePath)) {
            byte[] fileData = File.ReadAllBytes(filePath);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
            // Full cards are drawn without smoothing, while thumbnails keep the default filtering.
            if (!isThumb) {
                tex.filterMode = FilterMode.Point;
            }
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        else {
            if (isThumb) {
                return defaulCardThumb;
            }
            else if (defaulCard != null) {
                return defaulCard;
            }
        }
        return null;
    }
    
    public Sprite GetSpellIconX(string pSpell, string pElement = "") {
        FSpellInfo fSpellIFO = new FSpellInfo();
        ArenaSpell spell = fSpellIFO.GetSpell(pSpell, 1);
        // The level-1 spell lookup above runs before this check, so it happens even for the plain
        // attack icon.
        if (pSpell == "normal") {
            return Resources.Load<Sprite>("spellicons/" + "normal_attack");
        }
        if (spell == null) {
            return null;
        }
        string path = string.Empty + "spellicons/" + spell.Rarity + "/" + pSpell;
        Sprite sprite = Resources.Load<Sprite>(string.Empty + path);
        sprite = null; //We are using very big icons we need to reduce the icons sizes first
        if (sprite != null) {
            return defaulCardThumb;
        }
        return sprite;
    }

    /// <summary>
    /// "normal" maps straight to the normal_attack icon without a spell lookup. Other names load
    /// spellicons/&lt;rarity&gt;/&lt;name&gt;, using the rarity from the spell's level-1 entry. An
    /// unknown spell gives null.
    /// </summary>
    public Sprite getFSpellSprite(string pSpell) {
        if (pSpell == "normal") {
            string s = "spellicons/";
            return Resources.Load<Sprite>(string.Empty + s + "normal_attack");
        }
        FSpellInfo fSpellIFO = new FSpellInfo();
        ArenaSpell spell = fSpellIFO.GetSpell(pSpell, 1);
        if (spell == null) {
            return null;
        }
        string path = string.Empty + "spellicons/" + spell.Rarity + "/" + pSpell;
        return Resources.Load<Sprite>(string.Empty + path);
    }
}
