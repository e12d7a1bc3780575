/*
 * Detail panel for one listed trade. _ShowViewList fills the header, then posts the trade id with
 * the session to fetch the items the trade asks for, plus a set of cards for the picker. Each
 * requirement becomes a row carrying a private ItemDataHolder, whose flags track whether the
 * requirement is already owned or has had a card picked for it. Card rows open a _FTradeCardSelect
 * picker built from the fetched cards. A pick is checked against duplicates and against the row's
 * card id before the row is ticked. AcceptTrade asks for confirmation, requires every row to be
 * satisfied and posts the row data as indexed form fields. On success or sold it reloads the
 * parent _ViewTrade and hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using LitJson;
using DG.Tweening;

public class _ViewTradeListItem : MonoBehaviour
{
    public GameObject passCanvas;
    public GameObject sceneViewListTrade;
    public GameObject rowDesignAcceptTrade;

    public GameObject scrollCardsAccept;
    /// <summary>
    /// Cards from the last successful fetch. Stays null until then, and while null the card picker
    /// does not open.
    /// </summary>
    JsonData cards_data = null;


    public Image img_cardimage;
    public TextMeshProUGUI text_card_info;

    public Button btn_trade;


    /// <summary>
    /// Created in Start. Rows for non-card items use it to get their icon.
    /// </summary>
    private FInventoryHelper invenHelper;

    /// <summary>
    /// Parent trade view passed in by _ShowViewList. It is reloaded after a sold reply or a
    /// successful accept.
    /// </summary>
    private _ViewTrade viewTrade;
    public GameObject sceneCardSelectPrefab;

    /// <summary>
    /// Requirement rows, each carrying an ItemDataHolder. Duplicate checks, picks and the accept
    /// form all read this list.
    /// </summary>
    private List<GameObject> listitems = new List<GameObject>();

    /// <summary>
    /// Buffer for the cards offered to the picker, cleared and refilled each time the picker opens.
    /// </summary>
    private List<FCard> listcards = new List<FCard>();

    /// <summary>
    /// Trade id sent on accept. It is stored when the detail fetch starts.
    /// </summary>
    private string _trade_id = "0";

    // Use this for initialization
    void Start()
    {
        invenHelper = new FInventoryHelper();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// pImg and pInfo fill the header right away, while the requirement rows arrive only when the
    /// coroutine's request completes.
    /// </summary>
    public void _ShowViewList(string trade_id, Sprite pImg, string pInfo, string seller_id, _ViewTrade pViewTrade)
    {
        viewTrade = pViewTrade;

        img_cardimage.sprite = pImg;
        text_card_info.text = pInfo;
        FMessageBox.mb.doAnimateScaleUp(sceneViewListTrade);
        StartCoroutine(GetTradeListInfo(trade_id, seller_id));
    }

    public void _HideViewList()
    {
        sceneViewListTrade.SetActive(false);
    }

    private IEnumerator GetTradeListInfo(string trade_id, string seller_id)
    {
        // Stored before the request is sent, so processAccept posts the id of the trade currently
        // shown.
        _trade_id = trade_id;

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        // When the seller views their own listing the trade button is hidden. The ids are compared
        // as strings.
        if (seller_id.Equals(uid))
        {
            btn_trade.gameObject.SetActive(false);
        }
        else
        {
            btn_trade.gameObject.SetActive(true);
        }



        string host = "/secure_api/trade/viewtrade_list_item.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        var form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("trade_id", trade_id);


        //spinner
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        var www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        // Only an error field equal to success sets this. Any other reply leaves the previous rows
        // and cards_data as they were.
        bool isSuccss = false;
        //json
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonString = www1.downloadHandler.text;
            JsonData jsonvale = null;
            try
            {
                jsonvale = JsonMapper.ToObject(jsonString);
                if (FMessageBox.mb.JsonDataContainsKey(jsonvale, "error"))
                {
                    string error = (string)jsonvale["error"];
                    switch (error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(jsonString);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid Request: please try again!", passCanvas);
                            break;
                        case "server_error":
                            string s_title = jsonvale["s_title"].ToString();
                            string s_text = jsonvale["s_text"].ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas);
                            break;
                        case "success":
                            isSuccss = true;
                            break;

                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                Debug.Log("expection: " + e.ToString());
            }

            if (isSuccss)
            {
                // The cards are kept for later picker sessions; only needed_items is drawn now.
                cards_data = jsonvale["cards"];
                JsonData needed_items = jsonvale["needed_items"];
                ApplyRequestedItem(needed_items);
            }

        }
    }

    private void ApplyRequestedItem(JsonData mData)
    {
        foreach (GameObject go in listitems)
        {

            Destroy(go);
        }
        listitems.Clear();
        // With no requirements the list stays empty, and an empty list passes the check in
        // processAccept.
        if (mData.Count <= 0)
        {
            Debug.Log("no items");
            return;
        }

        int count = mData.Count;
        for (int i = 0; i < count; i++)
        {

            //row design setup
            GameObject sceneRow = Instantiate(rowDesignAcceptTrade) as GameObject;
            sceneRow.SetActive(true);

            //row item required item data
            Image mIcon = sceneRow.transform.Find("icon").GetComponent<Image>();
            Image tick = sceneRow.transform.Find("tick").GetComponent<Image>();
            Image untick = sceneRow.transform.Find("untick").GetComponent<Image>();
            TextMeshProUGUI mTitle = sceneRow.transform.Find("title").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI mInfo = sceneRow.transform.Find("info").GetComponent<TextMeshProUGUI>();
            Button selectbtn = sceneRow.transform.Find("ButtonSelect").GetComponent<Button>();
            // Each row starts with the select button and both marks hidden, and the has and card
            // values below decide which one shows.
            selectbtn.gameObject.SetActive(false);
            tick.gameObject.SetActive(false);
            untick.gameObject.SetActive(false);

            // am is the extra text shown under the title. has and card are read as flags by a
            // substring match on 1.
            string name = mData[i]["name"].ToString();
            string item_id = mData[i]["item_id"].ToString();
            string card = mData[i]["card"].ToString();
            string extramsg = mData[i]["am"].ToString();

            string has = mData[i]["has"].ToString();

            //the xid
            string _xid = mData[i]["xid"].ToString();
            Sprite mIconX = null;

            sceneRow.AddComponent<ItemDataHolder>();
            ItemDataHolder _itemdata = sceneRow.GetComponent<ItemDataHolder>();

            // idx holds the server xid. It identifies this row when the picker calls back and is
            // posted as the row's xid.
            _itemdata.idx = _xid;

            // Contains treats any value with a 1 in it as true. For example, has = 1 ticks the row
            // and marks it as owned.
            if (has.Contains("1"))
            {
                tick.gameObject.SetActive(true);
                _itemdata.hasItem = true;
            }
            else
            {
                untick.gameObject.SetActive(true);
            }

            // A card requirement overrides the owned mark: both marks are hidden and the select
            // button shown, because a specific card instance must be chosen.
            if (card.Contains("1"))
            {
                selectbtn.gameObject.SetActive(true);
                tick.gameObject.SetActive(false);
                untick.gameObject.SetActive(false);
                mIconX = CardManager.cardManager.getFCardSprite(item_id);
                mTitle.text = "" + name;
                mInfo.text = "" + extramsg;
                _itemdata.isCard = true;

            }
            else
            {
                // Non-card items take their icon from FInventoryHelper using the type item.
                mIconX = invenHelper.GetItemIcon(item_id, "item");
                mTitle.text = "" + name;
                mInfo.text = "" + extramsg;
            }


            // Card rows start unsatisfied, with hasItem false even if has was 1, until
            // UpdateItemData records a pick. Item rows keep hasItem from has, so has = 0 blocks
            // the accept.
            if (card.Contains("1"))
            {
                //set item id(card id) and item uid
                _itemdata.item_id = item_id;
                _itemdata.isAdded = false;
                _itemdata.hasItem = false;

            }
            else
            {
                _itemdata.item_id = item_id;
                _itemdata.isAdded = true;
            }

            mIcon.sprite = mIconX;

            //open card select here
            selectbtn.onClick.RemoveAllListeners();
            // Listeners are cleared first, then bound to this row's xid, so the picker's result
            // comes back to the row that opened it.
            selectbtn.onClick.AddListener(() => { _ShowCardsSelectUi(_xid); });


            listitems.Add(sceneRow);
            // draw row to screen
            sceneRow.transform.SetParent(scrollCardsAccept.transform.transform, false);
        }

    }

    /// <summary>
    /// Per-row state attached as a component. hasItem gates processAccept and isCard sets is_card.
    /// idx, item_id and card_uid are posted, and card_uid stays 0 until a card is picked.
    /// </summary>
    private class ItemDataHolder : MonoBehaviour
    {
        public bool isAdded = false;
        public bool hasItem = false;
        public bool isCard = false;
        public string idx = "0";
        public string item_id = "0";
        public string card_uid = "0";
    }

    /// <summary>
    /// Returns true when any row already holds the card instance pid. Rows without an
    /// ItemDataHolder are skipped.
    /// </summary>
    private bool CheckCardSelected(string pid)
    {


        foreach (GameObject go in listitems)
        {

            ItemDataHolder _itemdata = go.GetComponent<ItemDataHolder>();
            if (_itemdata == null)
                continue;
            if (_itemdata.card_uid.Equals(pid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Called from the picker.
    /// </summary>
    private void OnSelectCard(FCard pCard, string pidx)
    {
        Debug.Log("on select card: " + pCard.cardUID);
        // A card instance can fill only one requirement, so a card already assigned to a row is
        // refused.
        if (CheckCardSelected(pCard.cardUID))
        {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "You already selected this card", passCanvas);
            return;
        }
        UpdateItemData(pCard, pidx);
    }

    /// <summary>
    /// Finds the row whose idx equals pidx. If the card's cardId differs from that row's item_id,
    /// the pick is rejected with a message and nothing changes.
    /// </summary>
    private void UpdateItemData(FCard pCard, string pidx)
    {
        foreach (GameObject go in listitems)
        {

            ItemDataHolder _itemdata = go.GetComponent<ItemDataHolder>();
            if (!_itemdata.idx.Equals(pidx))
                continue;

            // For example, a row asking for card id 12 accepts any card whose cardId is 12,
            // whatever its cardUID.
            if (!pCard.cardId.Equals(_itemdata.item_id))
            {
                FMessageBox.mb.Show_MessageBoxInfo("Error", "Please select correct item/card", passCanvas);
                return;
            }

            Image mIcon = go.transform.Find("icon").GetComponent<Image>();
            Image tick = go.transform.Find("tick").GetComponent<Image>();
            Image untick = go.transform.Find("untick").GetComponent<Image>();
            TextMeshProUGUI mTitle = go.transform.Find("title").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI mInfo = go.transform.Find("info").GetComponent<TextMeshProUGUI>();
            Button selectbtn = go.transform.Find("ButtonSelect").GetComponent<Button>();
            selectbtn.gameObject.SetActive(false);
            tick.gameObject.SetActive(false);
            untick.gameObject.SetActive(false);

            // Marks the row as satisfied and stores the chosen instance, which processAccept sends
            // as carduid.
            _itemdata.isAdded = true;
            _itemdata.hasItem = true;
            _itemdata.card_uid = pCard.cardUID;
            _itemdata.isCard = true;

            tick.gameObject.SetActive(true);
        }


    }

    public void _ShowCardsSelectUi(string pidx)
    {

        _SetUpCardsInView(pidx);
    }

    private void _SetUpCardsInView(string pidx)
    {
        // Without a successful fetch there are no cards, so the picker is not opened at all.
        if (cards_data == null)
            return;
        listcards.Clear();
        int mi = cards_data.Count;
        for (int i = 0; i < mi; i++)
        {
            string card_uid = cards_data[i]["card_uid"].ToString();
            string card_img = cards_data[i]["card_img"].ToString();
            string card_info = cards_data[i]["card_info"].ToString();



            // Cards already assigned to a row are left out, so the picker offers only unassigned
            // instances.
            if (CheckCardSelected(card_uid))
            {
                continue;
            }





            // The nested data object supplies the instance's stats. cardimgid serves as both the
            // CardManager lookup key and the cardId compared in UpdateItemData.
            JsonData tempjson = cards_data[i]["data"];
            string catk = tempjson["atk"].ToString();
            string cdef = tempjson["def"].ToString();
            string clvl = tempjson["lvl"].ToString();
            string cskill_lvl = tempjson["skill_lvl"].ToString();
            string idnameimg = tempjson["cardimgid"].ToString();

            // The FCard returned by CardManager then gets this instance's uid and stats written
            // onto it.
            FCard fCard = CardManager.cardManager.getFCard(idnameimg);
            fCard.cardUID = card_uid;
            fCard.cardAtk = catk;
            fCard.cardDef = cdef;
            fCard.cardLevel = clvl;
            fCard.cardSkillLevel = cskill_lvl;
            fCard.cardId = idnameimg;

            string cardInfo = "" + fCard.cardName + " lv." + fCard.cardLevel;
            cardInfo = cardInfo + "\r\n<color=yellow>ATK:</color> " + fCard.cardAtk;
            cardInfo = cardInfo + "\r\n<color=yellow>DEF:</color> " + fCard.cardDef;

            cardInfo = cardInfo + "\r\n" + fCard.cardType.ToUpper() + " - " + fCard.cardRareType.ToUpper();

            listcards.Add(fCard);
        }

        // A new picker is created under passCanvas each time, and it destroys itself after a pick
        // because a callback is registered.
        GameObject newsScene = Instantiate(sceneCardSelectPrefab) as GameObject;

        newsScene.transform.SetParent(passCanvas.transform, false);
        _FTradeCardSelect tFilterCard = newsScene.GetComponent<_FTradeCardSelect>();


        tFilterCard.init(listcards);
        // Passing false hides the picker's filter button.
        tFilterCard.HideFilterButton(false);
        // The callback closes over pidx, so the chosen card is matched against the row that opened
        // the picker.
        tFilterCard.RegisterCallback((_x) =>
        {
            OnSelectCard(_x, pidx);
        });

    }

    public void AcceptTrade()
    {
        // processAccept runs only from the confirmation callback.
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to trade?", passCanvas, (_x) =>
        {
            processAccept();
        });
    }

    private void processAccept()
    {

        // If any row has hasItem false, the accept stops before anything is sent.
        foreach (GameObject go in listitems)
        {

            ItemDataHolder _itemdata = go.GetComponent<ItemDataHolder>();

            if (!_itemdata.hasItem)
            {
                FMessageBox.mb.Show_MessageBoxInfo("Error", "You do not have enough items or have not selected all required items, try again", passCanvas);
                return;
            }
        }

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        var form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("trade_id", _trade_id);

        // ccount advances with i, giving indexed fields. For two rows: item_data[0][is_card],
        // item_data[0][xid] and so on, then item_data[1][is_card] and the rest.
        int ccount = 0;
        for (int i = 0; i < listitems.Count; ++i)
        {

            GameObject obj = listitems[i];
            ItemDataHolder _itemdata = obj.GetComponent<ItemDataHolder>();



            if (_itemdata.isCard)
            {
                form.AddField("item_data[" + ccount + "][is_card]", "1");
            }
            else
            {
                form.AddField("item_data[" + ccount + "][is_card]", "0");
            }

            
            form.AddField("item_data[" + ccount + "][xid]", _itemdata.idx);
            form.AddField("item_data[" + ccount + "][item_id]", _itemdata.item_id);
            // Non-card rows send the default carduid of 0.
            form.AddField("item_data[" + ccount + "][carduid]", "" + _itemdata.card_uid);
            ccount++;
        };


        Debug.Log("Have all required items!");
        StartCoroutine(DoAcceptTrade(form));
    }

    private IEnumerator DoAcceptTrade(WWWForm form)
    {

        string host = "/secure_api/trade/accept_trade.php";
        string pUrl = FastLinks.fastLink.HOST + host;


        //spinner
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        var www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        //json
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonString = www1.downloadHandler.text;
            JsonData jsonvale = null;
            try
            {
                jsonvale = JsonMapper.ToObject(jsonString);
                if (FMessageBox.mb.JsonDataContainsKey(jsonvale, "error"))
                {
                    string error = (string)jsonvale["error"];
                    switch (error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(jsonString);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                            break;
                        case "server_error":
                            string s_title = jsonvale["s_title"].ToString();
                            string s_text = jsonvale["s_text"].ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas);
                            break;

                        // sold and success both reload the parent list and hide this panel once
                        // the message is dismissed; success also calls InvalidateCardsNull on the
                        // parent.
                        case "sold":
                            

                                FMessageBox.mb.Show_MessageBoxInfo("Error", "This item is no longer available",
                                passCanvas, (_x) =>
                                {
                                    viewTrade.ReloadData();
                                    this._HideViewList();
                                });

                            break;



                        case "success":

                            string msg = jsonvale["msg"].ToString();
                            // Messages shorter than 10 characters are replaced by the default
                            // text.
                            if (msg.Length < 10)
                                msg = "Trade successful, items added to your giftbox";
                            FMessageBox.mb.Show_MessageBoxInfo("Success", msg, passCanvas,
                                         (_x) =>
                                         {
                                             //refresh list
                                             viewTrade.ReloadData();
                                             viewTrade.InvalidateCardsNull();
                                             this._HideViewList();
                                         });

                            break;

                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                Debug.Log("expection: " + e.ToString());
            }

        }
    }

    /// <summary>
    /// Removes the row from listitems before destroying it, so later scans of the list no longer
    /// see it.
    /// </summary>
    private void RemoveRequrimentItem(GameObject ob)
    {
        Debug.Log("remove item");
        listitems.Remove(ob);

        Destroy(ob);
    }


    /// <summary>
    /// Looks for a _TradeItemClass on each row and compares its item_id. Rows without that
    /// component are skipped.
    /// </summary>
    public bool isItemExists1(string item_id)
    {

        foreach (GameObject go in listitems)
        {

            _TradeItemClass fcaas = go.GetComponent<_TradeItemClass>();
            if (fcaas == null)
                continue;
            if (fcaas.item_id.Equals(item_id))
            {
                return true;
            }
        }
        return false;
    }
}
