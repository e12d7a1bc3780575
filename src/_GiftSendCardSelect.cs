/*
 * Lets the player pick one of their own cards and send it as a gift to the user held in
 * _GiftSender.GIFT_USERID. ShowScreen opens the picker panel; on the first open it posts the
 * session to the server, turns the returned card array into FCard objects kept in two lists, and
 * hands them to SendGiftAdaptor for display. OnSelectCard records the picked card's uid, which
 * SendCardToUser checks before asking for confirmation and starting PerformSendCard. When the send
 * succeeds, the card is dropped from both lists and the selection is reset. The static isLoaded
 * flag decides whether reopening the picker refetches from the server or reuses the cached lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
public class _GiftSendCardSelect : MonoBehaviour
{
    public GameObject CardPickPrefab;
    public GameObject passCanvas;
    public TextMeshProUGUI txtStock;
    public Sprite defaultSprite;
    public Image cardImageSelected;
    public TextMeshProUGUI cardTitleSelected;
    private bool isSelectedCarded = false;
    public Button btnSelect;
    /// <summary>
    /// Static, so it is shared by every instance; Start resets it to false and make_cards sets it
    /// to true only once at least one card is parsed, so an empty reply leaves it false and the
    /// next ShowScreen fetches again.
    /// </summary>
    public static bool isLoaded = false;
    public SendGiftAdaptor mAdaptor;
    public GameObject no_items_ui;
    /// <summary>
    /// The list actually shown, which Show_SortScreen may replace with a filtered subset of
    /// listItems_list.
    /// </summary>
    private List<FCard> listItems = new List<FCard>();
    /// <summary>
    /// Full set of fetched cards, kept unfiltered so every filter starts from all cards rather than
    /// from the last filter's result.
    /// </summary>
    private List<FCard> listItems_list = new List<FCard>();
    /// <summary>
    /// "0" means nothing is selected: SendCardToUser refuses to send while it holds "0", and a
    /// successful send sets it back.
    /// </summary>
    private string selected_card_id = "0";
    /// <summary>
    /// Throws at startup when a required reference is unassigned, so a misconfigured scene fails
    /// here rather than at first use; it then hides the picker panel that ShowScreen and HideScreen
    /// toggle.
    /// </summary>
    void Start()
    {
        if (btnSelect == null)
        {
            throw new Exception("btnSelect can't be null");
        }
        if(cardImageSelected == null)
        {
            throw new Exception("cardImageSelected can't be null");
        }
        if (cardTitleSelected == null)
        {
            throw new Exception("cardTitleSelected can't be null");
        }
        if (CardPickPrefab == null)
        {
            throw new Exception("CardPickPrefab can't be null");
        }
        if (txtStock == null)
        {
            throw new Exception("txtStock can't be null");
        }
        isLoaded = false;
        isSelectedCarded = false;
        CardPickPrefab.SetActive(false);
    }
    IEnumerator GetCardsData()
    {
        // Both lists are cleared before fetching so that a refetch does not append duplicates to
        // the cached cards.
        listItems.Clear();
        listItems_list.Clear();
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "";
        string pUrl = "";
        host = "/secure_api/sharegifts/view_cards_giftsender.php";
        pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // Waits until the request finishes or hits the PlayerStatus.TIMEOUT limit; the spinner is
        // ended right after, before either branch, so it is removed whether the request failed or
        // not.
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string results = www1.downloadHandler.text;
            processData(results);
        }
    }
    /// <summary>
    /// The server answers either with an object holding an "error" code or with an array of cards;
    /// any exception while parsing or building cards ends in the generic host error box.
    /// </summary>
    private void processData(string pJsonData)
    {
        // These literals must match the server's codes exactly, including the spelling
        // "invaild_user".
        string errorNoCards = "no_cards";
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        JsonData o;
        //parse all data
        try
        {
            o = JsonMapper.ToObject(pJsonData);
            //check if error is issued!
            if (FMessageBox.mb.JsonDataContainsKey(o, "error"))
            {
                string tError = (string)o["error"];
                if (tError == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (tError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (tError == errorNoCards)
                {
                    string m_title = "No Cards";
                    string m_text = "You do not have any cards";
                    FMessageBox.mb.Show_MessageBoxInfo(m_title, m_text, passCanvas, null);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
            else
            {
                make_cards(o);
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("expection: " + e.ToString());
        }
    }
    /// <summary>
    /// Each array element is read by key and every value is kept as a string; per-copy stats come
    /// from the reply, while name, description, skill text and image path come from CardManager,
    /// looked up by card_path. A missing key throws, which processData catches, so AddNewCardData
    /// is then never called for that reply.
    /// </summary>
    void make_cards(JsonData mData)
    {
        int Count = mData.Count;
        for (int i = 0; i < Count; i++)
        {
            FCard new_card = new FCard();
            string cuid = mData[i]["card_uid"].ToString();
            string cid = mData[i]["card_path"].ToString();
            string atk = mData[i]["card_atk"].ToString();
            string def = mData[i]["card_def"].ToString();
            string lvl = mData[i]["card_lvl"].ToString();
            string max_lvl = mData[i]["card_maxlvl"].ToString();
            string sk_lvl = mData[i]["card_skill_level"].ToString();
            string max_sk_lvl = mData[i]["card_maxskill_lvl"].ToString();
            string has_sk = mData[i]["card_has_skill"].ToString();
            string card_type = mData[i]["card_type"].ToString();
            string card_rare_type = mData[i]["card_rare_type"].ToString();
            string card_skill_id = mData[i]["card_skill_id"].ToString();
            string card_sk_name = mData[i]["card_skill_name"].ToString();
            string card_locked = mData[i]["card_locked"].ToString();
            string card_cur_xp = mData[i]["card_cur_xp"].ToString();
            string card_xp_needed = mData[i]["card_xp_needed"].ToString();
            string mp_spent = mData[i]["card_mp_spent"].ToString();
            string oty = mData[i]["card_oty"].ToString();
            string val = mData[i]["card_value"].ToString();
            string pcost = mData[i]["card_party_cost"].ToString();
            string stage = mData[i]["stage"].ToString();
            FCard fcard = CardManager.cardManager.getFCard(cid);
            // Only the exact string "true" sets the flag; any other text leaves it at its default.
            if(has_sk == "true")
            {
                new_card.hasSkill = true;
            }
            new_card.CardInit(fcard.cardName, cid, fcard.cardInfo, max_lvl, card_type, card_rare_type, fcard.cardSkillInfo, fcard.cardImagePath);
            if(card_locked == "true")
            {
                new_card.isLocked = true;
            }
            new_card.cardStage = stage;
            new_card.cardUID = cuid;
            new_card.cardLevel = lvl;
            new_card.cardCurXp = card_cur_xp;
            new_card.cardNeededXp = card_xp_needed;
            new_card.cardAtk = atk;
            new_card.cardDef = def;
            new_card.cardSkillName = card_sk_name;
            new_card.cardSkillLevel = sk_lvl;
            new_card.cardSkillID = card_skill_id;
            new_card.cardMaxSkillLevel = max_sk_lvl;
            new_card.cardMpSpent = mp_spent;
            new_card.cardOty = oty;
            new_card.cardValue = val;
            new_card.cardPartyCost = pcost;

            listItems.Add(new_card);
            listItems_list.Add(new_card);
            // Set inside the loop, so it becomes true only if the array held at least one card.
            isLoaded = true;
        }
        AddNewCardData(listItems);
    }
    /// <summary>
    /// Removes the first card with a matching uid from each list separately, because listItems may
    /// be a filtered subset that lacks the card; breaking right after Remove keeps the loop from
    /// continuing over a list it has just changed.
    /// </summary>
    public void RemoveCardFromLists(string puid)
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            FCard c = listItems[i];
            if (c.cardUID.Equals(puid))
            {
                listItems.Remove(c);
                Debug.Log("removed card");
                break;
            }
        }
        for (int i = 0; i < listItems_list.Count; i++)
        {
            FCard c = listItems_list[i];
            if (c.cardUID.Equals(puid))
            {
                listItems_list.Remove(c);
                break;
            }
        }
    }
    /// <summary>
    /// An empty list only shows the empty-state object and returns without touching the adaptor;
    /// otherwise each card is wrapped in a SendGiftData, because the adaptor takes a list of plain
    /// objects.
    /// </summary>
    private void AddNewCardData(List<FCard> pData)
    {
        if (pData.Count <= 0)
        {
            no_items_ui.SetActive(true);
            return;
        }
        else
        {
            no_items_ui.SetActive(false);
        }

        var mData = new List<System.Object>();
        FastLinks.fastLink.CleanUnusedAssets();
        foreach (var c in pData)
        {
            SendGiftData d = new SendGiftData();
            d.card = c;
            mData.Add(d); 
        }
        mAdaptor.AddData(mData);
    }
    private void RemoveItem(object pOb)
    {
        // A null item is ignored rather than passed to the adaptor.
        if (pOb == null)
        {
            return;
        }
        mAdaptor.RemoveItem(pOb);
    }
    /// <summary>
    /// The thumbnail is looked up by cardId, the card_path value, while the per-copy uid is what
    /// gets stored for sending; the picker closes once the choice is shown.
    /// </summary>
    public void OnSelectCard(FCard pCard)
    {
        Debug.Log("on select card: " + pCard.cardUID);
        selected_card_id = pCard.cardUID;
        cardTitleSelected.text = "" + pCard.cardName;

        cardImageSelected.sprite = CardManager.cardManager.getFCardSpriteThumbnail(pCard.cardId);

        HideScreen();

    }
    public void ShowScreen()
    {
        CardPickPrefab.SetActive(true);
        // The first open fetches; later opens call ReloadList and then re-add the cached
        // listItems, which may be a filtered subset.
        if (!isLoaded) {
         StartCoroutine(GetCardsData());
        }else{
            mAdaptor.ReloadList();
            AddNewCardData(listItems);
        }
    }
    public void HideScreen()
    {
        CardPickPrefab.SetActive(false);
    }
    public void Show_SortScreen()
    {
        // The filter always starts from the full listItems_list and its result replaces listItems,
        // so two filters in a row do not narrow each other.
        FMessageBox.mb.ShowFilterScene(passCanvas, listItems_list, delegate (List<FCard> dx)
            {
                listItems = dx;
                mAdaptor.ReloadList();
                AddNewCardData(listItems);
            }
        );
    }
    public void SendCardToUser()
    {
        string other_id = _GiftSender.GIFT_USERID;
        string card_id = this.selected_card_id;
        // "0" is the no-selection value, so sending is blocked until OnSelectCard has run.
        if(this.selected_card_id == "0")
        {
            FMessageBox.mb.Show_ConfirmMessageBox("Error", "Please select a card!", passCanvas, null, null);
            return;
        }
        // The callback ignores its string argument; PerformSendCard reads selected_card_id itself
        // when it starts.
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to send this card as gift? this can't be undone", passCanvas, delegate(string b)
        {
            StartCoroutine(PerformSendCard());
        }, null);
    
       
    }
    /// <summary>
    /// Success comes back as the value of the "error" key, so a reply without that key changes
    /// nothing. For example {"error":"success","stock_count":"4"} shows 4 as the stock, removes the
    /// sent card from both lists and resets the selection display.
    /// </summary>
    public IEnumerator PerformSendCard()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string other_id = _GiftSender.GIFT_USERID;
        string card_id = this.selected_card_id;
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/sharegifts/on_send_card.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("other_id", other_id);
        form.AddField("cid", "" + card_id);
        form.AddField("token", token);
        
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
       
        JsonData mData = null;
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }

        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) //contains error meaning data is invaild
            {
                string e_v = (string)mData["error"];
                if (e_v == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }else if (e_v == errorServer)
                {
                    // For server_error the reply supplies its own title and text, which are shown
                    // as received.
                    string m_title = mData["s_title"].ToString();
                    string m_text = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(m_title, m_text, passCanvas, null); 
                }
                else if(e_v == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }else if(e_v == successSuccess)
                {
                    Debug.Log("success");
                    // The explicit string cast requires stock_count to be a JSON string; any other
                    // type throws and lands in the generic error box below.
                    string newStock = (string)mData["stock_count"];
                    txtStock.text = newStock;
                    FMessageBox.mb.Show_MessageBoxInfo("Gift Sent", "You sucessfully sent gift to " + _GiftSender.GIFT_USERNAME, passCanvas, null);
                    // card_id was copied when the coroutine started, so the card removed is the
                    // one sent even if the selection changed during the request.
                    RemoveCardFromLists(card_id);
                    isSelectedCarded = false;
                    selected_card_id = "0";
                    cardTitleSelected.text = "Select Card";
                    cardImageSelected.sprite = defaultSprite;
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("err: " + ex.ToString());
        }
    }
}
