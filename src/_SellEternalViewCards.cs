/*
 * Lets the player pick up to 20 owned cards and sell them for coins. On Start a coroutine posts
 * the user id and session token, processData checks the reply's status and make_cards turns each
 * entry into an FCard that is handed to the adaptor. OnCardSelect and OnCardUnSelect flag cards on
 * the FCard objects and keep a running count and an estimated price. OnClickSell gathers the
 * flagged ids, asks for confirmation, then FSellCards posts them; on success the counters are
 * reset and the list is reloaded from the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;

public class _SellEternalViewCards : MonoBehaviour {

    public GameObject passCanvas;
    public TextMeshProUGUI textCards;
    public TextMeshProUGUI textSelectedCards;
    public TextMeshProUGUI textTotalPrice;
    public TextMeshProUGUI textCoins;

    /// <summary>
    /// Kept in step with the number of cards flagged selected; OnCardSelect refuses a new selection
    /// once it reaches 20.
    /// </summary>
    private int select_count=0;
    /// <summary>
    /// Client-side estimate only, built from GetPriceGain per card; the server's actual gain is
    /// shown separately after a sale.
    /// </summary>
    long total_price=0;
    private ulong coins = 0;

    /// <summary>
    /// listItems is the list currently shown and the one the selection helpers search;
    /// listItems_real keeps the full set from the server so the filter screen always starts from
    /// every card.
    /// </summary>
    List<FCard> listItems = new List<FCard>();
    List<FCard> listItems_real = new List<FCard>();
    public SellEternalAdaptor mAdaptor;

    private SwitchScene switchScene;
    // Use this for initialization
    void Start () {

        switchScene = GetComponent<SwitchScene>();
        textCards.text = "Cards: 0";
        StartCardLoading();
    }

    public void StartCardLoading()
    {
        StartCoroutine(GetCardUserCards());
    }

    void UpdateTexts()
    {
        // Shows the count against the fixed limit, for example "Selected: 3/20".
        textSelectedCards.text = "Selected: " + select_count + "/20";
        textTotalPrice.text = EW.GetFontIcon(EW.ICON.COIN)+" +" + total_price;
        textCoins.text = EW.GetFontIcon(EW.ICON.COIN) + " " + coins;
    }


    IEnumerator GetCardUserCards()
    {
        // Clearing counters and both lists first lets this coroutine double as a full reload after
        // a sale.
        total_price = 0;
        select_count = 0;
        listItems.Clear();
        listItems_real.Clear();

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/cards/sell/v1/getsellcards.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        var ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        var www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        // The spinner is closed before the result is checked, so it goes away on network errors as
        // well.
        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string json_Data = www1.downloadHandler.text;
            processData(json_Data);
        }
    }



    private void processData(string pJsonData)
    {
           string errNoCards = "no_cards";
           string errorInvaildUser = "invaild_user";
           string errorNoAccess = "no_access";
           string successSuccess = "success";
  
           // The server puts its outcome in the "error" key, including the "success" value, so
           // jValue records whether the card data may be read.
           JsonData mData = null;

            bool jValue = false;
            try
            {
                mData = JsonMapper.ToObject(pJsonData);

                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string errorString = (string)mData["error"];

                    if (errorString == errorInvaildUser)
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                    }
                    else if (errorString == errorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                    }
                    else if (errorString == errNoCards)
                    {
                        string mtitle = "No Cards";
                        string mbody = "You do not have any cards";
                        FMessageBox.mb.Show_MessageBoxInfo(mtitle, mbody, passCanvas,null);
                    }
                    else if (errorString == successSuccess)
                    {
                        jValue = true;
                    }
                    else
                    {
                        FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas,null);
                    }
                }
                else
                {
                    // A reply with no "error" key at all is treated as malformed; dismissing the
                    // message reopens the sell scene when a SwitchScene component is attached.
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem getting the data, press ok to continue", passCanvas, delegate
                    {
                        if (switchScene != null)
                        {
                            switchScene.OpenScene("sceneSellEternals");
                        }
                    });
                }
                

                if (jValue)
                {
                    JsonData mLevels = mData["cards"];
                    JsonData mOtherData = mData["other"];

                    // Coins come from the "other" object; a missing key or a value that
                    // ulong.Parse rejects throws and lands in the catch below.
                    coins = ulong.Parse(mOtherData["coins"].ToString());

                    make_cards(mLevels);
                    UpdateTexts();
                }
            }
            catch (Exception ex)
            {
                FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                Debug.Log("expection: " + ex.ToString());   
            }
    }

    private void make_cards(JsonData mData)
    {
        int dCount = mData.Count;
        // Shows the server's count, which includes entries later skipped because no local card
        // matches.
        textCards.text = "Cards: " + dCount;
        for(int i = 0; i < dCount; i++)
        {
            FCard f = new FCard();

            string cUID = mData[i]["card_uid"].ToString();
            string card_id = mData[i]["card_path"].ToString();

            string catk = mData[i]["card_atk"].ToString();
            string cdef = mData[i]["card_def"].ToString();
            string clvl = mData[i]["card_lvl"].ToString();
            string cmaxlvl=mData[i]["card_maxlvl"].ToString();

            string cskilllvl = mData[i]["card_skill_level"].ToString();
            string cmaxskilllvl = mData[i]["card_maxskill_lvl"].ToString();

            string chasskill = mData[i]["card_has_skill"].ToString();
            string ctype = mData[i]["card_type"].ToString();

            string crare = mData[i]["card_rare_type"].ToString();

            string cardskillid = mData[i]["card_skill_id"].ToString();
            string cardskillname = mData[i]["card_skill_name"].ToString();


            string isLocked = mData[i]["card_locked"].ToString();

            string cur_xp = mData[i]["card_cur_xp"].ToString();
            string cur_req_xp = mData[i]["card_xp_needed"].ToString();
            string mp_spent = mData[i]["card_mp_spent"].ToString();
            string card_oty = mData[i]["card_oty"].ToString();

            string value = mData[i]["card_value"].ToString();

            string partyCost = mData[i]["card_party_cost"].ToString();
            string stage = mData[i]["stage"].ToString();

            // Name, info, skill info and image path come from the local card definition by
            // card_path, while level, stats and XP come from the server entry; cards without a
            // local definition are skipped.
            FCard lc = CardManager.cardManager.getFCard(card_id);
            if (lc == null)
            {
                Debug.Log("local card is null ID: " + card_id);
                continue;
            }

            // Flags are set only when the value's text is exactly "true"; anything else leaves the
            // FCard default.
            if (chasskill == "true")
            {
                f.hasSkill = true;
            }
            f.CardInit(lc.cardName, card_id, lc.cardInfo, cmaxlvl, ctype, crare, lc.cardSkillInfo, lc.cardImagePath);
            if (isLocked == "true")
            {
                f.isLocked = true;
            }
            f.cardStage = stage;
            f.cardUID = cUID;
            f.cardLevel = clvl;
            f.cardCurXp = cur_xp;
            f.cardNeededXp = cur_req_xp;
            f.cardAtk = catk;
            f.cardDef = cdef;
            f.cardSkillName = cardskillname;
            f.cardSkillLevel = cskilllvl;
            f.cardSkillID = cardskillid;
            f.cardMaxSkillLevel = cmaxskilllvl;
            f.cardMpSpent = mp_spent;
            f.cardOty = card_oty;
            f.cardValue = value;
            f.cardPartyCost = partyCost;

            // The same FCard instance goes into both lists, so a selection flag set through one
            // list is seen through the other.
            listItems.Add(f);
            listItems_real.Add(f);
        }

        // The adaptor is refreshed before the new data is added.
        RefreshList();
        AddNewCardData(listItems);
    }


    void AddNewCardData(List<FCard> pData)
    {
        // Each FCard is wrapped in a SellEternalData so the adaptor receives a list of objects;
        // unused assets are released first because the list is rebuilt on every reload or filter.
        List<object> mData = new List<object>();
        FastLinks.fastLink.CleanUnusedAssets();
    
        foreach (FCard f in pData)
        {
            SellEternalData d = new SellEternalData();
            d.card = f;
            mData.Add(d);
        }
        mAdaptor.AddData(mData);
    }

    void RemoveItem(object pOb)
    {
        mAdaptor.RemoveItem(pOb);
    }

    void RefreshList()
    {
        mAdaptor.RefreshCards();
    }

    /// <summary>
    /// Returns at the limit before touching any state, so the 21st tap changes neither buttons nor
    /// totals. Example: selecting a "c" and an "sr" card gives a count of 2 and a total of 200 +
    /// 3200 = 3400.
    /// </summary>
    public void OnCardSelect(FCard pCard,Button btnSelect,Button btnChecked)
    {
        if(select_count>= 20)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Max Cards Selected", "You can't select more than 20 cards", passCanvas, null);
            return;
        }
       
        btnSelect.gameObject.SetActive(false);
        btnChecked.gameObject.SetActive(true);
        setCardSelected(pCard.cardUID);
        total_price += GetPriceGain(pCard.cardRareType);
        select_count += 1;
        UpdateTexts();
    }

    public void OnCardUnSelect(FCard pCard, Button btnSelect, Button btnChecked)
    {
        // Returns early for a card not flagged selected, so the count and total are not reduced
        // for a card that was never added to them.
        bool isSelected = isCardSelected(pCard.cardUID);
        if (!isSelected)
        {
            return;
        }

        btnSelect.gameObject.SetActive(true);
        btnChecked.gameObject.SetActive(false);
        setCardUnSelected(pCard.cardUID);
        select_count -= 1;
        total_price -= GetPriceGain(pCard.cardRareType);
        UpdateTexts();
    }

    void setCardUnSelected(string pCardUID)
    {
        // Only the first card with a matching UID is changed, and only cards in the current
        // listItems are searched.
        foreach(FCard f in listItems)
        {
            if (f.cardUID == pCardUID)
            {
                f.isSelected = false;
                break;
            }
        }
    }

    void setCardSelected(string pCardUID)
    {
        foreach (FCard f in listItems)
        {
            if (f.cardUID == pCardUID)
            {
                f.isSelected = true;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the flag of the first card whose UID matches, or false when no card in listItems has
    /// that UID.
    /// </summary>
    public bool isCardSelected(string pCardUID)
    {
        foreach (FCard f in listItems)
        {
            if (f.cardUID == pCardUID)
            {
                if (f.isSelected)
                {
                    return true;
                }
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Called after the sale dialog is dismissed; it clears the counters at once and reloads the
    /// cards from the server.
    /// </summary>
    void onSuccessCards()
    {
        select_count = 0;
        total_price = 0;
        UpdateTexts();
        StartCardLoading();
    }

    public void OnClickSell()
    {
        // Ids are joined with a leading and trailing comma, so cards "a" and "b" give ",a,b,".
        string card_array_ids = ",";

        bool selected = false;

        foreach (FCard f in listItems)
        {
            if (f.isSelected)
            {
                card_array_ids+= f.cardUID + ",";
                selected = true;
            }
        }

        if (!selected)
        {
            FMessageBox.mb.Show_MessageBoxInfo("No Cards Selected", "Please select cards to sell", passCanvas, null);
            return;
        }

        string mtitle = "Sell Cards";
        string mbody = "Are you sure you want to sell the cards?";

        // The id string is captured now, so the request sends the selection as it was when Sell
        // was pressed.
        FMessageBox.mb.Show_ConfirmMessageBox(mtitle, mbody, passCanvas,delegate(string ax)
        {
            StartCoroutine(FSellCards(card_array_ids));
        }, null);
    }


    public IEnumerator FSellCards(string pCardIds)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string errorCardsInvaild = "invaild_card_ids";
        string errorFailedSell = "failed_sell";
        string successSuccess = "success";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/cards/sell/v1/sellcards.php";

        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("card_sell_ids", pCardIds);

        var ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        var www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        // On a network error the coroutine stops after the host error handler and never parses a
        // reply.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        JsonData mData = null;
        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            // A reply without an "error" key produces no message here.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errorString = (string)mData["error"];

                if (errorString == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (errorString == errorCardsInvaild)
                {
                    FMessageBox.mb.Show_MessageBoxDanger("Invalid Cards", "Cards are not valid, please select again", passCanvas, null);
                }
                else if (errorString == errorFailedSell)
                {
                    FMessageBox.mb.Show_MessageBoxDanger("Failed To Sell", "Some cards maybe lock or invalid and failed to sell, try again", passCanvas, null);
                }
                else if(errorString== errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (errorString == successSuccess)
                {
                    Debug.Log("success");

                    // The reply carries the new coin balance, which replaces the local value, and
                    // the amount gained, which is only shown in the message.
                    string coins_string = mData["coins"].ToString();
                    coins = ulong.Parse(coins_string);

                    string gain_coin = mData["gain_coins"].ToString();
                    UpdateTexts();
                    string body = "You sold cards and " + gain_coin + " coins are added to your account!";
                    FMessageBox.mb.Show_MessageBoxInfo("Cards Sold", body, passCanvas,delegate(string a)
                    {
                        onSuccessCards();
                    });
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("failed to parse json: " + e.ToString());
        }
    }

    /// <summary>
    /// Each rarity is worth double the one below: c 200, uc 400, r 800, hr 1600, sr 3200, mr 6400.
    /// The code is lowercased first, so "SR" also gives 3200; any other code gives 0.
    /// </summary>
    private int GetPriceGain(string pRareType)
    {
        Debug.Log("Rare type: " + pRareType);
        int gain = 0;
        string rareType = pRareType.ToLower();
        if (rareType == "c")
        {
            gain = 200;
        }
        else if(rareType== "uc")
        {
            gain = 400;
        }
        else if (rareType == "r")
        {
            gain = 800;
        }
        else if (rareType == "hr")
        {
            gain = 1600;
        }
        else if (rareType == "sr")
        {
            gain = 3200;
        }
        else if (rareType == "mr")
        {
            gain = 6400;
        }
        else
        {
            gain = 0;
        }

        return gain;
    }


    public void Show_SortScreen()
    {
        // The filter screen works on the full list from the server, and its result replaces the
        // shown list, which is then rebuilt in the adaptor.
        FMessageBox.mb.ShowFilterScene(passCanvas, listItems_real, delegate (List<FCard> dx)
        {
            listItems = dx;
            RefreshList();
            AddNewCardData(listItems);
        });
    }
}
