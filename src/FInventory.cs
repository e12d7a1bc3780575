/*
 * Loads the player's inventory from the server, builds one row per owned entry under scrollBody,
 * and drives a popup for using or selling an entry plus a confirm flow for buying more slots.
 * DoInventoryFetch posts the session to the server and hands the reply to processData, which reads
 * the slot figures and passes the item array to the processItemData coroutine. Each row's button
 * opens ShowItemUsePopup, whose Use and Sell buttons call FItemUse; FItemUse picks an endpoint by
 * the entry's tag and reports back through a callback with the count the server consumed.
 * slot_current, slot_max and slot_total are shared by these paths, and updateTexts redraws the
 * usage bar and label from them. Start must run first, because it caches invenHelper and
 * switchScene, which later methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using LitJson;
using DG.Tweening;

public class FInventory : MonoBehaviour
{
    public RectTransform scrollBody, scrollBodyTickets;
    /// <summary>
    /// Template cloned once per entry. It must have children named icon_card, icon_normal, overlay,
    /// itemRareType, itemName, seen and amount_bg/textAmount. If one is missing, Find returns null
    /// and building that row throws.
    /// </summary>
    public GameObject itemRowDesign;
    public GameObject no_item_ui, ui_space;
    public GameObject btnAddSlot;
    public GameObject sceneItem, sceneTicketSuccess;
    public GameObject sceneItemSuccess;
    public GameObject cardItemUi, passCanvas;
    public Sprite spriteOverlaySelected, spriteOverlayNormal, spriteAddBg;
    public Image pro;
    public TextMeshProUGUI textUsed;
    public InventoryAdaptor _inventoryAdaptor;


    private FInventoryHelper invenHelper;
    /// <summary>
    /// Every object in this list is destroyed, and the list cleared, at the start of each fetch.
    /// </summary>
    private List<GameObject> listItems = new List<GameObject>();
    /// <summary>
    /// Objects in this list are destroyed each time a ticket result is shown.
    /// </summary>
    private List<GameObject> listtickets = new List<GameObject>();
    /// <summary>
    /// Number of occupied slots, read from the server's cur_slot. It is decremented locally when a
    /// row's count reaches zero.
    /// </summary>
    private int slot_current;
    /// <summary>
    /// Current capacity, overwritten from the server. slot_total is the ceiling that slot_max may
    /// grow to; the add-slot button hides once slot_max reaches it.
    /// </summary>
    private int slot_max = 1;
    private int slot_total = 120;
    /// <summary>
    /// Slots gained and gem cost per expansion, shown in the confirm text. The server's upamount
    /// and upcost replace them on each load.
    /// </summary>
    private int upamunt = 5, upcost = 100;
    private SwitchScene switchScene;


    // Use this for initialization
    void Start()
    {
        // invenHelper resolves row icons in processItemData. switchScene is used to return to the
        // home scene after some add-slot errors.
        invenHelper = GetComponent<FInventoryHelper>();
        switchScene = GetComponent<SwitchScene>();
        // Kept hidden until processData knows whether slot_max is still below slot_total.
        btnAddSlot.gameObject.SetActive(false);


        ViewInventoryBegin();
    }


    void updateTexts()
    {
        float progVal = 0;

        // Copied into a float so the division is floating point. For example, 30 of 40 slots gives
        // 0.75 instead of the integer result 0.
        float _slot_current = this.slot_current;
        progVal = _slot_current / slot_max;
        // Clamped to 0..1 because the value is an image fill fraction. For example, 45 used of 40
        // slots would otherwise give 1.125.
        if (progVal > 1)
            progVal = 1;
        if (progVal < 0)
            progVal = 0;
        if (pro != null)
            pro.DOFillAmount(progVal, 0.6f);

        // Produces a label such as "30/40".
        textUsed.text = string.Empty + slot_current + "/" + slot_max;
        ui_space.SetActive(true);
    }


    public void ViewInventoryBegin()
    {
        StartCoroutine(DoInventoryFetch());
    }


    private IEnumerator DoInventoryFetch()
    {
        // Rows left from a previous load are removed before refetching.
        for (int i = 0; i < listItems.Count; i++)
        {
            GameObject g = listItems[i];
            Destroy(g);
        }
        listItems.Clear();

        // The session's user id and token are posted as form fields. The JSON reply is handed to
        // processData.
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/inventory/new/view_inven.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);


        // The spinner covers passCanvas while the request runs. It is removed as soon as Send
        // finishes, whether the request succeeded or not.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();


        FMessageBox.mb.EndSpinner(ob_spinner);
        bool isSuccess = false;
        // On a network or HTTP error the global host-error handler runs and the body is never
        // parsed.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            isSuccess = true;
        }


        if (isSuccess)
        {
            string aString = www1.downloadHandler.text;
            processData(aString);
        }
    }


    /// <summary>
    /// The server reports its status through an "error" key, and the value "success" means the data
    /// is present. A reply without that key is shown as an error. A parse exception is caught and
    /// shown as a message box, leaving hasLoadData false.
    /// </summary>
    private void processData(string pJsonData)
    {
        string condition_invaild_user = "invaild_user";
        string no_access = "no_access";
        string success = "success";
        JsonData mData = null;
        bool hasLoadData = false;
        try
        {
            mData = JsonMapper.ToObject(pJsonData);
            // JsonDataContainsKey is checked before the indexer, so a missing key does not throw
            // here.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string returnStatus = (string)mData["error"];
                if (returnStatus == condition_invaild_user)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (returnStatus == no_access)
                {
                    string msg = "No Access";
                    string msg2 = "Error: No access, Please try again";
                    FMessageBox.mb.Show_MessageBoxDanger(msg, msg2, passCanvas);
                }
                else if (returnStatus == success)
                {
                    hasLoadData = true;
                }
            }
            else
            {
                string msg = "Error";
                string msg2 = "Please exit game and try again";
                FMessageBox.mb.Show_MessageBoxDanger(msg, msg2, passCanvas);
            }
        }
        catch (Exception e)
        {
            Debug.Log("expection: " + e);
            string msg = "Error With Data";
            string msg2 = "Please exit game and try again";
            FMessageBox.mb.Show_MessageBoxDanger(msg, msg2, passCanvas);
        }

        // The fields below are read outside the try block. A missing or non-numeric value here
        // throws instead of showing the error box.
        if (hasLoadData)
        {
            ui_space.SetActive(true);
            JsonData items = mData["items"];
            JsonData other_data = mData["other_data"];


            // Concatenating with string.Empty turns either a JSON number or a JSON string into
            // text for int.Parse.
            string cur_slot = other_data["cur_slot"] + string.Empty;
            // This local shadows the slot_max field, which is why the field is assigned through
            // this.slot_max below.
            string slot_max = other_data["slot_max"] + string.Empty;
            upamunt = int.Parse(other_data["upamount"] + string.Empty);
            upcost = int.Parse(other_data["upcost"] + string.Empty);


            int mMaxSlot = int.Parse(other_data["maxs"] + string.Empty);
            this.slot_total = mMaxSlot;

            slot_current = int.Parse(cur_slot);
            this.slot_max = int.Parse(slot_max);


            updateTexts();
            // For example, slot_max 40 with slot_total 120 shows the button; at 120 it hides.
            if (this.slot_max >= this.slot_total)
            {
                btnAddSlot.gameObject.SetActive(false);
            }
            else
            {
                btnAddSlot.gameObject.SetActive(true);
            }

            // Rows are built in a coroutine so their creation is spread over several frames.
            StartCoroutine(processItemData(items));
        }
    }


    private IEnumerator processItemData(JsonData mData)
    {
        // A missing items value shows the empty-state panel and builds nothing.
        if (mData == null)
        {
            no_item_ui.SetActive(true);
            yield break;
        }


        // This counts raw entries, before entries with a zero amount are skipped further down.
        if (mData.Count <= 0)
        {
            no_item_ui.SetActive(true);
        }
        else
        {
            no_item_ui.SetActive(false);
        }


        // Waits one frame before the first row is created.
        yield return null;
        for (int i = 0; i < mData.Count; i++)
        {
            // The clone is only parented under scrollBody at the end of an iteration, and only
            // when its tag is recognized.
            GameObject ob = Instantiate(itemRowDesign);
            ob.SetActive(true);
            Image bg = ob.GetComponent<Image>();
            GameObject ob_icon_card = ob.transform.Find("icon_card").gameObject;
            GameObject ob_icon = ob.transform.Find("icon_normal").gameObject;
            Image imgCard = ob_icon_card.GetComponent<Image>();
            Image imgIcon = ob_icon.GetComponent<Image>();
            Image _overlay = ob.transform.Find("overlay").GetComponent<Image>();
            TextMeshProUGUI textRareType = ob.transform.Find("itemRareType").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI textItemName = ob.transform.Find("itemName").GetComponent<TextMeshProUGUI>();
            textRareType.text = string.Empty;
            textItemName.text = string.Empty;
            GameObject ob_seen = ob.transform.Find("seen").gameObject;
            Button btnSelect = ob.GetComponent<Button>();
            GameObject amount_bg = ob.transform.Find("amount_bg").gameObject;
            TextMeshProUGUI txtAmount = amount_bg.transform.Find("textAmount").GetComponent<TextMeshProUGUI>();



            // Each field is converted to text with + string.Empty, so JSON numbers and strings are
            // handled alike.
            string _id = mData[i]["_id"] + string.Empty;
            string _itemid = mData[i]["item_id"] + string.Empty;
            string _itemName = mData[i]["item_name"] + string.Empty;
            string _itemSeen = mData[i]["item_seen"] + string.Empty;
            string _itemTag = mData[i]["item_tag"] + string.Empty;
            string _iteminfo = mData[i]["item_info"] + string.Empty;
            string _max = mData[i]["item_max"] + string.Empty;
            string _am = mData[i]["am"] + string.Empty;
            txtAmount.text = string.Empty + _am + string.Empty + _max;



            // int.Parse throws on a non-numeric amount, which stops this coroutine. Entries with
            // zero or fewer units get no button and are not parented.
            int _amount = int.Parse(_am);
            if (_amount <= 0)
                continue;


            // One model is created per row and captured by the row's button closure. Use and sell
            // then decrement the same object's item_count.
            FInventoryItemModel item = new FInventoryItemModel();
            item._id = _id;
            item.itemId = _itemid;
            item.itemName = _itemName;
            item.itemTag = _itemTag;
            item.item_count = _amount;
            item.itemInfo = _iteminfo;
            item.item_max = _max;

            // A seen flag of "1" hides the row's marker; any other value shows it.
            if (_itemSeen.Equals("1"))
            {
                ob_seen.SetActive(false);
            }
            else
            {
                ob_seen.SetActive(true);
            }


            // When no icon is found, the row shows the raw item id as its name. For cards this is
            // replaced by the card name below.
            Sprite sp = invenHelper.GetItemIcon(_itemid, _itemTag);
            if (sp == null)
            {
                textItemName.text = string.Empty + _itemid;
            }


            // Yields once per row, so n rows take about n frames to build.
            yield return null;
            // The tag decides which icon child is shown. Any other tag leaves the switch with
            // continue, so that row never gets a listener or a parent.
            switch (_itemTag)
            {
                case "card":
                    {
                        ob_icon_card.SetActive(true);
                        // The card's rarity text comes from CardManager. Without a sprite, the
                        // card name replaces the id text and both icons are hidden.
                        FCard fcard = CardManager.cardManager.getFCard(_itemid);
                        textRareType.text = fcard.cardRareType.ToUpper();
                        if (sp == null)
                        {
                            textItemName.text = string.Empty + fcard.cardName;
                            ob_icon_card.SetActive(false);
                            ob_icon.SetActive(false);
                        }
                        else
                        {
                            imgCard.sprite = sp;
                        }

                        // The closure captures this row's sprite, model, amount label and row
                        // object, so the popup acts on this entry only.
                        btnSelect.onClick.AddListener(() =>
                        {
                            OnItemSelected(sp, item, txtAmount, ob);
                        });
                        break;
                    }
                case "item":
                    {
                        ob_icon_card.SetActive(false);
                        ob_icon.SetActive(true);
                        if (sp == null)
                        {
                            textItemName.text = string.Empty + _itemid;
                            ob_icon_card.SetActive(false);
                            ob_icon.SetActive(false);
                        }
                        else
                        {
                            imgIcon.sprite = sp;
                        }

                        btnSelect.onClick.AddListener(() =>
                        {
                            OnItemSelected(sp, item, txtAmount, ob);
                        });
                        break;
                    }
                case "ticket":
                    {
                        ob_icon_card.SetActive(false);
                        ob_icon.SetActive(true);
                        if (sp == null)
                        {
                            textItemName.text = string.Empty + _itemid;
                            ob_icon_card.SetActive(false);
                            ob_icon.SetActive(false);
                        }
                        else
                        {
                            imgIcon.sprite = sp;
                        }

                        btnSelect.onClick.AddListener(() =>
                        {
                            OnItemSelected(sp, item, txtAmount, ob);
                        });
                        break;
                    }
                default:
                    continue;
            }

            // Passing false keeps the row's local layout values instead of preserving its world
            // position under the UI parent.
            ob.transform.SetParent(scrollBody, false);
        }
    }


    private void OnItemSelected(Sprite pIcon, FInventoryItemModel pItem, TextMeshProUGUI txtAmount, GameObject pRowDesign)
    {
        // The amount label is refreshed from the model before the popup opens.
        txtAmount.text = (string.Empty + pItem.item_count + pItem.item_max);
        ShowItemUsePopup(pIcon, pItem, txtAmount, pRowDesign);
    }


    /// <summary>
    /// The sceneItem popup is shared by all rows, so every listener is removed and added again each
    /// time it opens. Without this, handlers from previously opened rows would also fire.
    /// </summary>
    private void ShowItemUsePopup(Sprite pIcon, FInventoryItemModel pItem, TextMeshProUGUI textAmount, GameObject pRowDesign)
    {
        TextMeshProUGUI textGain = sceneItem.transform.Find("content/textGain").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI textItemName = sceneItem.transform.Find("content/TextItemName").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI textCurrent = sceneItem.transform.Find("content/textCurrent").GetComponent<TextMeshProUGUI>();
        Image itemImg = sceneItem.transform.Find("content/itemImg").GetComponent<Image>();
        Button btnUse = sceneItem.transform.Find("content/ButtonUse").GetComponent<Button>();
        Button btnButtonSell = sceneItem.transform.Find("content/ButtonSell").GetComponent<Button>();
        Button btnButtonX = sceneItem.transform.Find("content/ButtonX").GetComponent<Button>();
        InputField inputAmount = sceneItem.transform.Find("content/inputAmount").GetComponent<InputField>();


        textGain.text = pItem.itemInfo;
        textItemName.text = pItem.itemName;
        textCurrent.text = "/" + pItem.item_count;
        inputAmount.interactable = true;
        // Listeners are removed before the text is set to "1", so the previous entry's clamp
        // handler does not run against this entry.
        inputAmount.onValueChanged.RemoveAllListeners();
        inputAmount.text = "1";

        // Cards get a description block with name, element, rarity and info. The model's itemName
        // is also replaced with the upper-case card name, which later appears in messages.
        if (pItem.itemTag == "card")
        {
            Sprite sp = CardManager.cardManager.getFCardSpriteThumbnail(pItem.itemId);
            FCard fcard = CardManager.cardManager.getFCard(pItem.itemId);


            textGain.text = string.Empty;
            string msg = string.Empty;
            itemImg.sprite = sp;
            msg = msg + ("<color=#a8a8a8>Name:</color> " + fcard.cardName.ToUpper() + " \n");
            msg = msg + (("<color=#a8a8a8>Element:</color>" + fcard.cardType.ToUpper() + " \n"));
            msg = msg + ("<color=#a8a8a8>Rare Type:</color> " + fcard.cardRareType.ToUpper() + " \n");
            msg = msg + ("<color=#a8a8a8> " + pItem.itemInfo + " </color> \n");
            textGain.text = msg;
            textItemName.text = fcard.cardName.ToUpper();
            pItem.itemName = fcard.cardName.ToUpper();
        }
        else if (pItem.itemTag == "item")
        {
            inputAmount.text = "1";
        }
        else if (pItem.itemTag == "ticket")
        {
            inputAmount.text = "1";
        }




        // For cards, pIcon came from the same thumbnail lookup, so this only hides the image when
        // no thumbnail exists.
        if (pIcon == null)
        {
            itemImg.gameObject.SetActive(false);
        }
        else
        {
            itemImg.gameObject.SetActive(true);
            itemImg.sprite = pIcon;
        }


        // Caps the typed amount at the owned count. For example, with 4 owned, typing 7 resets the
        // text to 4; that change fires this listener again, and 4 passes unchanged. Non-numeric
        // text parses as 0 and is left as typed.
        inputAmount.onValueChanged.AddListener((string st) => {
            int mval = 0;
            int.TryParse(st, out mval);


            if (mval >= pItem.item_count)
            {
                mval = pItem.item_count;
                inputAmount.text = string.Empty + mval;
            }
        });


        btnButtonSell.onClick.RemoveAllListeners();
        btnUse.onClick.RemoveAllListeners();
        btnButtonX.onClick.RemoveAllListeners();

        // The Sell and Use handlers read inputAmount.text when clicked, so they see any edits made
        // after the popup opened.
        btnButtonSell.onClick.AddListener(() =>
        {
            onClickItemSell(textCurrent, pItem, textAmount, pRowDesign, inputAmount.text);
        });

        btnUse.onClick.AddListener(() =>
        {
            onClickItemUse(textCurrent, pItem, textAmount, pRowDesign, inputAmount.text);
        });

        btnButtonX.onClick.AddListener(() =>
        {
            onCloseItemPopup();
        });

        FMessageBox.mb.doAnimateScaleUp(sceneItem);
    }


    private void onCloseItemPopup()
    {
        sceneItem.SetActive(false);
    }


    /// <summary>
    /// Only parse failures are rejected here. The amount otherwise goes to the server as typed,
    /// after the popup's clamp.
    /// </summary>
    private void onClickItemSell(
        TextMeshProUGUI textCurrent,
        FInventoryItemModel pItem,
        TextMeshProUGUI textAmount,
        GameObject pRowDesign,
        string pUseVal)
    {
        int am = 0;
        try
        {
            am = int.Parse(pUseVal);
        }
        catch (Exception e)
        {
            Debug.Log("convert int error: " + e.Message);
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Please enter correct amount", passCanvas);
            return;
        }



        // The confirm text prices each unit at 250 coins; for example, 3 units shows 750. After
        // the sale, FItemUse shows the server's own message.
        int gemprice = am * 250;
        FMessageBox.mb.Show_ConfirmMessageBox("Sell", ("Are you sure you want to sell for " + gemprice + " coins?"), passCanvas, (string a) =>
        {
            // The request starts only after confirmation. The trailing true makes FItemUse add the
            // sell flag to the form.
            StartCoroutine(FItemUse(pItem, am, (string data, int u) =>
            {
                if (data == "ok")
                {
                    // The count drops by the amount the server reports as used, not by the amount
                    // requested.
                    pItem.item_count = pItem.item_count - u;
                    textAmount.text = (string.Empty + pItem.item_count + pItem.item_max);
                    textCurrent.text = "/" + pItem.item_count;
                    // When the last unit is gone, a slot is freed, the bar is redrawn, the row is
                    // destroyed and the popup closes.
                    if (pItem.item_count <= 0)
                    {
                        this.slot_current--;
                        updateTexts();
                        Destroy(pRowDesign);
                        onCloseItemPopup();
                    }
                }
                else if (data == "fail")
                {

                }
            }, true));
        }, null);
    }


    private void onClickItemUse(
        TextMeshProUGUI textCurrent,
        FInventoryItemModel pItem,
        TextMeshProUGUI textAmount,
        GameObject pRowDesign,
        string pUseVal)
    {
        Debug.Log("clicked use, amount: " + pUseVal);
        int am = 0;
        try
        {
            am = int.Parse(pUseVal);
        }
        catch(Exception e)
        {
            Debug.Log("convert int error: " + e.Message);
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Please enter correct amount", passCanvas);
            return;
        }


        // Tickets are clamped to 1..10 (25 becomes 10, 0 becomes 1), and items are always sent as
        // 1. Cards and other tags pass through as typed.
        switch (pItem.itemTag)
        {
            case "ticket":
                if (am >= 10)
                {
                    am = 10;
                }

                if (am <= 0)
                    am = 1;
                break;
            case "item":
                if (am >= 1)
                    am = 1;

                if (am <= 0)
                    am = 1;
                break;
        }


        StartCoroutine(FItemUse(pItem, am, (string data, int u) =>
        {
            if (data == "ok")
            {
                pItem.item_count = pItem.item_count - u;
                textAmount.text = (string.Empty + pItem.item_count + pItem.item_max);
                textCurrent.text = "/" + pItem.item_count;
                if (pItem.item_count <= 0)
                {
                    this.slot_current--;
                    updateTexts();
                    Destroy(pRowDesign);
                    onCloseItemPopup();
                }
            }
            else if (data == "fail")
            {

            }
        }, false));
    }


    /// <summary>
    /// Public coroutine. The callback gets "ok" with the server's am_used, or "fail" with 0.
    /// Replies of invaild_user, no_access or server_error, a reply without an error key, and an
    /// unknown tag all end without calling the callback, so callers must not wait on it.
    /// </summary>
    public IEnumerator FItemUse(FInventoryItemModel pItem, int puseamount, Action<string, int> pCallbaCK, bool isSell = false)
    {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/inventory/new/use_item.php";
        // The tag selects the endpoint. The initial value matches the "item" case.
        switch (pItem.itemTag)
        {
            case "card":
                host = "/secure_api/inventory/new/use_card.php";
                break;
            case "item":
                host = "/secure_api/inventory/new/use_item.php";
                break;
            case "ticket":
                host = "/secure_api/inventory/new/use_ticket.php";
                break;
            default:
                FMessageBox.mb.Show_MessageBoxInfo("Error", "This item can't be used from here", passCanvas);
                yield break;
        }


        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("id", pItem._id);
        form.AddField("amount", puseamount);
        // Selling uses the same tag endpoint as using; only the extra "s" field distinguishes a
        // sale.
        if (isSell)
        {
            form.AddField("s", "1");
        }


        GameObject ob_spin = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();


        FMessageBox.mb.EndSpinner(ob_spin);
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            pCallbaCK("fail", 0);
            yield break;
        }
        else
        {
            bool hasData = false;
            JsonData mData = null;
            try
            {
                mData = JsonMapper.ToObject(www1.downloadHandler.text);
                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string condition = (string)mData["error"];
                    switch (condition)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxDanger("Error", "There was a error with this request!", passCanvas);
                            break;
                        case "server_error":
                            string errorMSG1 = mData["s_title"] + string.Empty;
                            string errorMSG2 = mData["s_text"] + string.Empty;
                            FMessageBox.mb.Show_MessageBoxInfo(errorMSG1, errorMSG2, passCanvas);
                            break;
                        case "success":
                            {
                                hasData = true;
                                break;
                            }
                        default:
                            FMessageBox.mb.Show_MessageBoxDanger("Error", "There was a error with this request. try again", passCanvas);
                            pCallbaCK("fail", 0);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("error: " + e.Message);
                FMessageBox.mb.Show_MessageBoxDanger("Error", "There was a error with this request. try again", passCanvas);
                pCallbaCK("fail", 0);
            }

            if (hasData)
            {
                // Parsed outside the try block, so a missing or non-numeric am_used throws here.
                int amount_used = int.Parse(mData["am_used"] + string.Empty);

                // A sale shows the server message only when it is longer than 5 characters, then
                // reports success regardless.
                if (isSell)
                {
                    string msg_sell = mData["msg"] + string.Empty;
                    if (msg_sell.Length > 5)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo("Sold", (string.Empty + msg_sell), passCanvas);
                    }
                    pCallbaCK("ok", amount_used);
                    yield break;
                }


                switch (pItem.itemTag)
                {
                    case "card":
                        {
                            string msg = mData["msg"] + string.Empty;
                            // Card messages longer than 150 characters go to a dialog; shorter
                            // ones go to a toast.
                            if (msg.Length > 150)
                            {
                                FMessageBox.mb.Show_MessageBoxInfo("Success", (string.Empty + msg), passCanvas);
                            }
                            else
                            {
                                FMessageBox.mb.Show_Toast((string.Empty + msg), passCanvas, 1);
                            }
                            pCallbaCK("ok", amount_used);

                            yield break;
                        }
                    case "item":
                        {
                            string msg = mData["msg"] + string.Empty;
                            this.ShowItemSuccessPopup(msg);
                            pCallbaCK("ok", amount_used);
                            yield break;
                        }
                    case "ticket":
                        {
                            // Unused assets are released before the summon scene loads the cards
                            // listed in data.
                            FastLinks.fastLink.CleanUnusedAssets();
                            JsonData cardsjs = mData["data"];
                            string msg = mData["msg"] + string.Empty;

                            this.ShowTicketSuccessPopup(cardsjs, msg);
                            pCallbaCK("ok", amount_used);

                            yield break;
                        }
                }
                FMessageBox.mb.Show_MessageBoxInfo("Item Used", ("Item " + pItem.itemName + " was used!"), passCanvas);
                yield break;
            }
        }
    }


    /// <summary>
    /// After showing the result it calls UpdateNavBar so the player's header data is reloaded from
    /// the server.
    /// </summary>
    private void ShowItemSuccessPopup(string pMsg)
    {
        TextMeshProUGUI textGain = sceneItemSuccess.transform.Find("content/textGain").GetComponent<TextMeshProUGUI>();
        Button btnButtonX = sceneItemSuccess.transform.Find("content/ButtonX").GetComponent<Button>();
        textGain.text = pMsg;
        btnButtonX.onClick.RemoveAllListeners();
        btnButtonX.onClick.AddListener(() =>
        {
            onCloseItemSuccess();
        });

        FMessageBox.mb.doAnimateScaleUp(sceneItemSuccess);
        UpdateNavBar();
    }


    private void onCloseItemSuccess()
    {
        sceneItemSuccess.SetActive(false);
    }


    private void ShowTicketSuccessPopup(JsonData mData, string pMsg)
    {
        // Objects from an earlier ticket result are destroyed before the new one is shown.
        for (int i = 0; i < listtickets.Count; i++)
        {
            GameObject g = listtickets[i];
            Destroy(g);
        }
        listItems.Clear();


        List<string> pList = new List<string>();
        // Card ids are collected in the order the server lists them and passed to the summon
        // scene.
        for (int i = 0; i < mData.Count; i++)
        {
            string _itemid = mData[i]["card_id"] + string.Empty;
            pList.Add(_itemid);
        }

        // The summon scene is instantiated from FMessageBox's prefab, started with the card ids,
        // and parented under passCanvas with its local layout kept.
        GameObject sceneSummon = GameObject.Instantiate(FMessageBox.mb.SceneSummon);
        FSummon summon = sceneSummon.GetComponent<FSummon>();
        summon.mStart(pList, null);
        summon.skipEffects = true;
        sceneSummon.transform.SetParent(passCanvas.transform, false);
    }


    private void onCloseTicketSuccess()
    {
        sceneTicketSuccess.SetActive(false);
    }


    private void OnMarkSelected(Image sp1)
    {
        sp1.sprite = spriteOverlaySelected;
    }


    /// <summary>
    /// Reloads player data through a PlayerServerDataLoad on this same GameObject. A missing
    /// component or an exception is only logged.
    /// </summary>
    public void UpdateNavBar()
    {
        try
        {
            PlayerServerDataLoad pserverload = this.gameObject.GetComponent<PlayerServerDataLoad>();
            if (pserverload != null)
            {
                pserverload.DoLoadData();
            }
            else {
                Debug.Log("PlayerServerDataLoad is null");
            }
        }
        catch (Exception e)
        {
            Debug.Log("" + e);
        }
    }


    /// <summary>
    /// With the default values the prompt reads "+5 for 100 gems"; after a load it uses the
    /// server's figures. The purchase request runs only after confirmation.
    /// </summary>
    public void AddInventorySlot()
    {
        FMessageBox.mb.Show_ConfirmMessageBox(string.Empty,
            "Expand Inventory slots by +" + upamunt + " for <color=yellow>" + upcost +  " gems</color>?",
            passCanvas,
            (string ax) =>{
                StartCoroutine(doAddInventorySlot());
            }, null);
    }


    /// <summary>
    /// Follows the same status protocol as the other requests. Here, however, an unknown status or
    /// a parse failure returns the player to sceneHome once the message is dismissed.
    /// </summary>
    IEnumerator doAddInventorySlot()
    {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/inventory/new/addslots.php";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);


        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();


        FMessageBox.mb.EndSpinner(ob_spinner);
        bool isSuccss = false;
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string aString = www1.downloadHandler.text;
            JsonData mData = null;
            try
            {
                mData = JsonMapper.ToObject(aString);
                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string status = (string)mData["error"];
                    switch (status)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(aString);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                            break;
                        case "server_error":
                            string errorMSG1 = mData["s_title"] + string.Empty;
                            string errorMSG2 = mData["s_text"] + string.Empty;
                            // When s_control is "1", dismissing the server's message returns the
                            // player to sceneHome.
                            string s_control = mData["s_control"] + string.Empty;
                            FMessageBox.mb.Show_MessageBoxInfo(errorMSG1, errorMSG2, passCanvas, (string a) => {
                                if (s_control.Equals("1"))
                                {
                                    switchScene.OpenScene("sceneHome");
                                }
                            });
                            break;
                        case "success":
                            {
                                isSuccss = true;
                                break;
                            }
                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error connecting to server, try again?", passCanvas, (string ax) =>
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error connecting to server, try again?", passCanvas, (string ax) =>
                {
                    switchScene.OpenScene("sceneHome");
                });
                Debug.Log("expection: " + e);
            }

            if (isSuccss)
            {
                // Parsed outside the try block. The capacity grows by the reported amount; for
                // example, 40 + 5 gives 45. The add button hides once the result reaches
                // slot_total.
                int am = int.Parse(mData["am"] + string.Empty);
                string msg = mData["msg"] + string.Empty;
                slot_max += am;
                updateTexts();
                if (slot_max >= slot_total)
                {
                    btnAddSlot.gameObject.SetActive(false);
                }
                UpdateNavBar();
                FMessageBox.mb.Show_MessageBoxInfo("Success", msg, passCanvas);
            }
        }
    }
}
