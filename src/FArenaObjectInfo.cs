/*
 * Holds one arena slot's card and spell assignment, stored as string ids defaulting to "0", plus a
 * speed value. SetCardSet and SetSpellSet record whether each part is filled and show the matching
 * effect object only while it is empty; UpdateTexts adds the speeds of linked slots to this one
 * for the attack-speed label.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FArenaObjectInfo : MonoBehaviour
{
    /// <summary>
    /// NonSerialized keeps these runtime values out of Unity serialization, so each instance starts
    /// from the defaults written here.
    /// </summary>
    [NonSerialized]
    public int spell_lvl;
    public int slot;
    [NonSerialized]
    public int speed;
    private bool isCardSet;
    private bool isSpellSet;
    [NonSerialized]
    public bool isRequestChange;
    [NonSerialized]
    public string card_uid = "0";
    [NonSerialized]
    public string card_imgid = "0";
    [NonSerialized]
    public string spell_imgid = "0";
    [NonSerialized]
    public string spell_uid = "0";
    [NonSerialized]
    public string slotdata_id = "0";
    [NonSerialized]
    public string bind_id = "0";
    [NonSerialized]
    public TextMeshProUGUI textAc;
    private string ac_string = "ATK SPEED: ";
    [NonSerialized]
    public List<FArenaObjectInfo> arrayObjects = new List<FArenaObjectInfo>();
    public GameObject effect;
    public GameObject cardeffect;

    void Start()
    {

    }

    void Update()
    {

    }

    public void ShowEffect()
    {
        if (effect == null)
        {
            return;
        }
        effect.SetActive(true);
    }

    public void HideEffect()
    {
        if (effect == null)
        {
            return;
        }
        effect.SetActive(false);
    }

    /// <summary>
    /// The effect is hidden once a spell is set and shown again when it is cleared; a missing
    /// effect object is ignored.
    /// </summary>
    public void SetSpellSet(bool pV)
    {
        isSpellSet = pV;
        if (isSpellSet)
        {
            HideEffect();
        }
        else
        {
            ShowEffect();
        }
    }

    public bool getIsSpellSet()
    {
        return isSpellSet;
    }

    public void ShowEffectCard()
    {
        if (cardeffect == null)
        {
            return;
        }
        cardeffect.SetActive(true);
    }

    public void HideEffectCard()
    {
        if (cardeffect == null)
        {
            return;
        }
        cardeffect.SetActive(false);
    }

    public void SetCardSet(bool pV)
    {
        isCardSet = pV;
        if (isCardSet)
        {
            HideEffectCard();
        }
        else
        {
            ShowEffectCard();
        }
    }

    public bool getIsCardSet()
    {
        return isCardSet;
    }

    public void UpdateTexts()
    {
        // Example: speed 10 with linked speeds 3 and 5 gives ac_more 8 and the text ATK SPEED: 18
        // (+8); an empty list shows +0.
        int ac_more = 0;
        foreach (FArenaObjectInfo item in arrayObjects)
        {
            ac_more += item.speed;
        }

        // Without a textAc reference the sum is computed but nothing is displayed.
        if (textAc != null)
        {
            int ss = this.speed + ac_more;
            textAc.text = ac_string + ss + " <color=green>(+" + ac_more + ")</color>";
        }
    }
}
