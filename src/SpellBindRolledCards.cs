/*
 * Fills a scroll grid with cards parsed from a JSON array, ordered by rarity, and notifies the
 * shop screen when the popup closes. Start checks three inspector references and finds the scene's
 * SpellBindBuy. processData parses the text and passes the array to processCards. processCards
 * turns each path into an FCard, sets its power and new flag, sorts the cards and creates one grid
 * item per card. PopUpClose reports the summon as finished, removes the "summon" tutorial task and
 * destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SpellBindRolledCards : MonoBehaviour
{
    public RectTransform scrollBody;
    public GameObject passSbGridCard;
    public Transform passCanvasObject;

    List<FCard> listCards = new List<FCard>();

    /** private references */
    private SpellBindBuy _SpellBindBuy;

    /// <summary>
    /// Throws on a missing reference, so a misconfigured prefab fails at start. _SpellBindBuy can
    /// stay null if there is no SpellBindBuy in the scene; PopUpClose checks for that.
    /// </summary>
    void Start()
    {
        if (passSbGridCard == null)
        {
            throw new Exception("passSbGridCard can't be null");
        }

        if (scrollBody == null)
        {
            throw new Exception("Scroll body is null, please set!");
        }

        if (passCanvasObject == null)
        {
            throw new Exception("Please pass a canvas object");
        }

        _SpellBindBuy = FindObjectOfType(typeof(SpellBindBuy)) as SpellBindBuy;
    }

    void processData(string pJsonData)
    {
        JsonData mData = null;

        try
        {
            mData = JsonMapper.ToObject(pJsonData);

            processCards(mData);
        }
        catch (Exception ex)
        {
            // Any parse or build failure shows the generic host error box.
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
            Debug.Log("expection: " + ex.ToString());
        }
    }

    /// <summary>
    /// Rarity codes map to power c=1, uc=2, r=3, hr=4, sr=5, mr=6; any other code keeps the FCard's
    /// existing card_power. Only the exact text "true" marks a card as new. OrderByDescending is a
    /// stable sort, so cards of equal power keep their JSON order; for example, c, sr, c comes out
    /// as sr, c, c.
    /// </summary>
    void processCards(JsonData mData)
    {
        listCards.Clear();

        for (int i = 0; i < mData.Count; i++)
        {
            string card_path = mData[i]["card_path"].ToString();
            string is_new = mData[i]["is_new"].ToString();
            FCard fCard = CardManager.cardManager.getFCard(card_path);

            if (fCard.cardRareType == "c")
            {
                fCard.card_power = 1;
            }

            if (fCard.cardRareType == "uc")
            {
                fCard.card_power = 2;
            }

            if (fCard.cardRareType == "r")
            {
                fCard.card_power = 3;
            }

            if (fCard.cardRareType == "hr")
            {
                fCard.card_power = 4;
            }

            if (fCard.cardRareType == "sr")
            {
                fCard.card_power = 5;
            }

            if (fCard.cardRareType == "mr")
            {
                fCard.card_power = 6;
            }

            if (is_new == "true")
            {
                fCard.isNew = true;
            }
            else
            {
                fCard.isNew = false;
            }

            listCards.Add(fCard);
        }

        List<FCard> newix = listCards.OrderByDescending(x => x.card_power).ToList();
        listCards = newix;

        int dataLenth = listCards.Count;

        for (var i = 0; i < dataLenth; i++)
        {
            FCard monster = listCards[i];
            GameObject gridItem = Instantiate(passSbGridCard) as GameObject;

            GameObject rareObject = gridItem.transform.Find("img_rare_type").gameObject;
            GameObject newObject = gridItem.transform.Find("img_new").gameObject;

            Image img = gridItem.transform.Find("icon").GetComponent<Image>();
            GameObject bgObject = gridItem.transform.Find("txtbg").gameObject;
            Text monsterName = bgObject.transform.Find("textCardName").GetComponent<Text>();
            Text textRare = rareObject.transform.Find("textRare").GetComponent<Text>();

            textRare.text = monster.cardRareType.ToUpper();

            // The new badge is hidden first and shown only for cards marked new.
            newObject.SetActive(false);

            if (monster.isNew == true)
            {
                newObject.SetActive(true);
            }

            monsterName.text = monster.cardName;
            img.sprite = CardManager.cardManager.getFCardSprite(monster.cardId);
            gridItem.transform.SetParent(scrollBody.transform, false);
        }
    }

    public void PopUpClose()
    {
        if (_SpellBindBuy != null) { _SpellBindBuy.OnCompleteSummon(false); }
        FastLinks.fastLink.tutorial.RemoveTask("summon");
        Destroy(gameObject);
    }
}
