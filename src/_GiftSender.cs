/*
 * Lets the player send inventory items as gifts to a friend. Start posts the session once and gets
 * back the stock count, the giftable items and the friend list in one reply; ProItems and
 * ProFriends rebuild their scroll lists from hidden template prefabs and wire each row's button.
 * Picking a friend writes the static GIFT_USERID and GIFT_USERNAME, which _GiftSendCardSelect also
 * reads as its recipient, and picking an item stores its id, stock and per-gift limit. SendGift
 * checks the typed amount against those values and, after confirmation, PerformSendGift posts it;
 * on success the item selection is reset and the data is fetched again once the message box
 * closes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using System;

public class _GiftSender : MonoBehaviour
{
    /// <summary>
    /// Static, so the chosen recipient outlives this object and is shared with the card sender; "0"
    /// is the value before any friend is picked.
    /// </summary>
    public static string GIFT_USERID = "0";
    public static string GIFT_USERNAME = "0";
    public RectTransform scrollBodyGift;
    public GameObject passCanvas;
    public GameObject NoItemsUi;
    public GameObject GiftItemPrefab;
    public GameObject GiftSelectPopup;
    public TextMeshProUGUI textPlayerName;
    public InputField inputItemText;
    public TextMeshProUGUI GiftSelectedName;
    public TextMeshProUGUI textMaxAllow;
    public TextMeshProUGUI textCurrent;
    private List<GameObject> listgiftItems = new List<GameObject>();
    /// <summary>
    /// Stock of the picked item and its per-gift limit; both stay 0 until an item is picked, so
    /// SendGift rejects any positive amount because it exceeds a _max of 0.
    /// </summary>
    private long _amount = 0;
    private long _max = 0;
    public Image GiftIcon;
    public TextMeshProUGUI txtStock;
    /// <summary>
    /// Id of the item to send; "0" until OnClickGift sets it, and reset to "0" after a successful
    /// send.
    /// </summary>
    private string gift_id = "0";
    public RectTransform scrollBodyFriends;
    public GameObject FriendsPopup;
    public GameObject passFriendsPrefab;
    private List<GameObject> listItemsfriends = new List<GameObject>();
    public GameObject NoFriendsUi;
    /// <summary>
    /// Height in pixels of one friend row, used to size the friends scroll content.
    /// </summary>
    private float friend_rowH = 195;
    private Sprite defaultImage;
    public Sprite DeafultGiftIcon;
    private FInventoryHelper inven;
    /// <summary>
    /// Holds the validated amount between SendGift and PerformSendGift, since the confirm callback
    /// only starts the coroutine.
    /// </summary>
    private long send_am = 0;

    /// <summary>
    /// The item and friend prefabs stay inactive as templates that get cloned per row.
    /// </summary>
    void Start()
    {
        inven = new FInventoryHelper();
        GiftSelectPopup.SetActive(false);
        GiftItemPrefab.SetActive(false);
        passFriendsPrefab.SetActive(false);
        FriendsPopup.SetActive(false);
        // A length above 2 shows an already chosen friend; the initial "0" has length 1, so it
        // shows "..." instead.
        if(GIFT_USERNAME.Length > 2)
        {
            textPlayerName.text = "Friend: <color=yellow>" + GIFT_USERNAME + "</color>";
        }
        else
        {
            textPlayerName.text = "...";
        }
        // Fallback avatar for friends whose thumbnail can't be found; startup stops with an
        // exception if the resource is missing.
        defaultImage = Resources.Load<Sprite>(""+CardManager.EmptyCardPath);
        if (defaultImage == null)
        {
            throw new Exception("defaultImage can't be null");
        }
        // The fetch is started last, so the templates are hidden and the defaults set before any
        // rows are built.
        GetData();
    }

    public void GetData()
    {
        StartCoroutine(GetLoadData());
    }
    IEnumerator GetLoadData()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/sharegifts/getgiftdata.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("userid", uid);
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        // The spinner is ended before the error check, so it goes away on both paths.
        FMessageBox.mb.EndSpinner(ob_spinner);
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            Debug.Log("host error: " + pUrl);
        }
        else
        {
            string results = www1.downloadHandler.text;
            processData(results);
        }
    }

    public void ShowItemSelect()
    {
        GiftSelectPopup.SetActive(true);
    }
    public void HideItemSelect()
    {
        GiftSelectPopup.SetActive(false);
    }
    /// <summary>
    /// A top-level "error" code is handled here; otherwise the reply's items, friends and
    /// other_data.stock_count parts are read. Rows are built only after the try block via
    /// able_to_proceed, so an exception thrown while building rows is not turned into the host
    /// error box.
    /// </summary>
    private void processData(string pJsonData)
    {
        bool able_to_proceed = false;
        JsonData items_data = null;
        JsonData friend_data = null;
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        //parse all data
        JsonData o = null;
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
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
            else
            {
                //fetch items data
                items_data = o["items"];
                friend_data = o["friends"];
                JsonData s = o["other_data"];
                Debug.Log("s: " + s);
                // Concatenating with "" turns stock_count into text whether the server sends it as
                // a number or a string.
                string s_c = "" + s["stock_count"];
                txtStock.text = s_c;
                //end fetch items data
                able_to_proceed = true;
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("expection: " + e.ToString());
        }
        if (able_to_proceed)
        {
            ProItems(items_data);
            ProFriends(friend_data);
        }
    }
    /// <summary>
    /// The friends part may itself be an object with an "error" code, where "no_friends" shows the
    /// empty-state object, or an array of friends. Existing rows are destroyed before new ones are
    /// built, so the refetch after a send does not duplicate rows.
    /// </summary>
    void ProFriends(JsonData mData)
    {
        Debug.Log("friends: " + mData);
        string NoFriendsError = "no_friends";
        NoFriendsUi.SetActive(false);
        if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
        {
            string e_v = (string)mData["error"];
            if (e_v == NoFriendsError)
            {
                Debug.Log("no friends");
                NoFriendsUi.SetActive(true);
            }
            else
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            }
        }
        else
        {
            foreach (GameObject item in listItemsfriends)
            {
                Destroy(item);
            }
            listItemsfriends.Clear();

            int tCount = mData.Count;
            for (int i = 0; i < tCount; i++)
            {
                GameObject ob = Instantiate(passFriendsPrefab);
                ob.SetActive(true);
                Text textObjectId = null;
                TextMeshProUGUI textName = null;
                TextMeshProUGUI textLevel = null;
                TextMeshProUGUI textGuild = null;
                Image mImage = null;
                Button mButton = null;
                // Row children are found by name; if one is missing the lookup throws, and the
                // exception rethrown here stops the rest of the list from being built.
                try
                {
                    textObjectId = ((Transform)ob.transform.Find("objectID")).GetComponent<Text>();
                    textName = ((Transform)ob.transform.Find("textName")).GetComponent<TextMeshProUGUI>();
                    textLevel = ((Transform)ob.transform.Find("textLevel")).GetComponent<TextMeshProUGUI>();
                    textGuild = ((Transform)ob.transform.Find("textGuild")).GetComponent<TextMeshProUGUI>();
                    mImage = ((Transform)ob.transform.Find("img")).GetComponent<Image>();
                    mButton = ((Transform)ob.transform.Find("btnSelect")).GetComponent<Button>();
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to get some text objects!" + e.ToString());
                    throw new Exception("Trying to find objects not inside the view");
                }

                textObjectId.text = "" + mData[i]["id"];
                textName.text = "" + mData[i]["name"];
                textLevel.text = "" + mData[i]["userLevel"];
                textGuild.text = "" + mData[i]["element"];
                string mImage_uri = "" + mData[i]["profile_img"];
                Sprite profile_img = CardManager.cardManager.getFCardSpriteThumbnail(mImage_uri);
                if (profile_img != null)
                {
                    mImage.sprite = profile_img;
                }
                else
                {
                    mImage.sprite = defaultImage;
                }
                // The handler reads the id and name from the row's labels at click time; each loop
                // pass declares fresh locals, so every row's handler sees its own labels.
                mButton.onClick.AddListener(() =>
                {
                    this.OnSelectFriend(textObjectId.text, textName.text);
                });
                // Passing false keeps the prefab's local layout instead of keeping its world
                // position under the new parent.
                ob.transform.SetParent(scrollBodyFriends.transform, false);
                listItemsfriends.Add(ob);
            }
            setListLayoutFriends();
        }
    }
    private void setListLayoutFriends()
    {
        // Content height is row count times row height, e.g. 4 friends × 195 = 780.
        scrollBodyFriends.sizeDelta = new Vector2(scrollBodyFriends.sizeDelta.x, listItemsfriends.Count * friend_rowH);
    }
    /// <summary>
    /// Stores the recipient in the shared static fields and updates the header before closing the
    /// friends popup.
    /// </summary>
    private void OnSelectFriend(string pId, string pName)
    {
        Debug.Log("on friend selected");
        GIFT_USERID = pId;
        GIFT_USERNAME = pName;
        textPlayerName.text = "Friend: <color=yellow>"+GIFT_USERNAME+"</color>";
        HideFriends();
    }
    public void ShowFriends()
    {
        FriendsPopup.SetActive(true);
    }
    public void HideFriends()
    {
        FriendsPopup.SetActive(false);
    }

    /// <summary>
    /// Same shape as ProFriends: "no_items" shows the empty-state object, and an array rebuilds the
    /// item rows after destroying the old ones.
    /// </summary>
    void ProItems(JsonData mData)
    {
        string NoItemsError = "no_items";
        NoItemsUi.SetActive(false);
        if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
        {
            string e_v = (string)mData["error"];
            if (e_v == NoItemsError)
            {
                Debug.Log("no items");
                NoItemsUi.SetActive(true);
            }
            else
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            }
        }
        else
        {
            foreach (GameObject item in listgiftItems)
            {
                Destroy(item);
            }
            listgiftItems.Clear();

            int tCount = mData.Count;
            for (int i = 0; i < tCount; i++)
            {
                GameObject ob = Instantiate(GiftItemPrefab);
                ob.SetActive(true);
                TextMeshProUGUI textName = null;
                TextMeshProUGUI textCur = null;
                Button selectGiftButton = null;
                Image mImage = null;
                try
                {
                    textName = ((Transform)ob.transform.Find("name")).GetComponent<TextMeshProUGUI>();
                    textCur = ((Transform)ob.transform.Find("cur")).GetComponent<TextMeshProUGUI>();
                    mImage = ((Transform)ob.transform.Find("icon")).GetComponent<Image>();
                    selectGiftButton = ((Transform)ob.transform.Find("btn_select")).GetComponent<Button>();
                }
                catch (Exception e)
                {
                    Debug.Log("Failed to get some text objects!" + e.ToString());
                    throw new Exception("Trying to find objects not inside the view");
                }
                string id = "" + mData[i]["id"];
                string item_id = "" + mData[i]["item_id"];
                textName.text = "" + mData[i]["name"];
                textCur.text = "" + mData[i]["current"];
                // max and current must be whole numbers; long.Parse throws on anything else, and
                // nothing in this method catches that.
                long item_max = long.Parse("" + mData[i]["max"]);
                long item_cur = long.Parse("" + mData[i]["current"]);
                string tag = mData[i]["tag"].ToString();
                Sprite item_icon = this.inven.GetItemIcon(item_id, tag);

                mImage.sprite = item_icon;
                // The handler captures item_id together with the stock and limit as they were when
                // the row was built; they change only when the data is fetched again.
                selectGiftButton.onClick.AddListener(() =>
               {
                   this.OnClickGift(item_id, textName.text, item_cur, item_max, item_icon);
               });
                ob.transform.SetParent(scrollBodyGift.transform, false);
                listgiftItems.Add(ob);
            }
        }

    }
    /// <summary>
    /// Copies the picked item's stock, limit and id into the fields that SendGift validates
    /// against, then closes the item popup.
    /// </summary>
    private void OnClickGift(string pGiftid, string pGiftName, long pCur, long pMax, Sprite pIcon)
    {
        Debug.Log("Gift: " + pGiftName);
        _amount = pCur;
        _max = pMax;
        GiftIcon.sprite = pIcon;
        GiftSelectedName.text = pGiftName;
        textCurrent.text = "Stock: "+pCur;
        textMaxAllow.text = "Max Per Gift: "+pMax;
        gift_id = pGiftid;
        HideItemSelect();
    }
    /// <summary>
    /// Two specific ids map to their own sprites under giftbox_icons; any other id gets
    /// items/item_none.
    /// </summary>
    public Sprite getGiftIcon(string pId)
    {
        string base_path = "giftbox_icons/";
        if (pId == "104")
        {
            return Resources.Load<Sprite>(base_path + "giftbox_energy_jar_unbound");
        }
        if (pId == "coins")
        {
            return Resources.Load<Sprite>(base_path + "giftbox_coing");
        }
        Sprite t = Resources.Load<Sprite>("items/item_none");
        return t;
    }
    /// <summary>
    /// The checks run in order: a number, above zero, at most the per-gift limit, at most the
    /// stock. With stock 10 and limit 5, "7" fails the limit check and "5" passes and is stored in
    /// send_am.
    /// </summary>
    public void SendGift()
    {
        string text = this.inputItemText.text;
        long result;
        if (long.TryParse(text, out result))
        {
            Debug.Log("String is the number: " + result);
            //number
        }
        else
        {
            FMessageBox.mb.Show_MessageBoxInfo("Invalid Amount", "Please enter amount of items you want to send", passCanvas, null);
            return;
        }
        if (result <= 0)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Invalid Amount", "Please enter amount of items you want to send", passCanvas, null);
            return;
        }
        if (result > _max)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Invalid Amount", "You can't send more then max allowed per gift", passCanvas, null);
            return;
        }
        if (result > _amount)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Invalid Amount", "You do not have enough stock, try again", passCanvas, null);
            return;
        }
        send_am = result;
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to send selected gift?", passCanvas, delegate(string ac)
        {
            StartCoroutine(PerformSendGift());
        }, null);
    }


    /// <summary>
    /// Uses the same reply protocol as the card sender, where "success" arrives as the value of the
    /// "error" key. The recipient comes from the static GIFT_USERID, and the amount from send_am.
    /// </summary>
    public IEnumerator PerformSendGift()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string other_id = _GiftSender.GIFT_USERID;
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/sharegifts/on_send_gift.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("other_id", other_id);
        form.AddField("item_id", "" + gift_id);
        form.AddField("token", token);
        form.AddField("amount", "" + send_am);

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
                }
                else if (e_v == errorServer)
                {
                    string m_title = mData["s_title"].ToString();
                    string m_text = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(m_title, m_text, passCanvas, null);
                }
                else if (e_v == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (e_v == successSuccess)
                {
                    Debug.Log("success");
                    // The refetch runs only when this message box is dismissed, which refreshes
                    // the stock, items and friends.
                    FMessageBox.mb.Show_MessageBoxInfo("Gift Sent", "You sucessfully sent gift to " + _GiftSender.GIFT_USERNAME, passCanvas, delegate(string ac)
                    {
                        GetData();
                    });
                    // Clearing the selection means the next SendGift fails the limit check until
                    // an item is picked again; the recipient is left as it was.
                    this._amount = 0;
                    this._max = 0;
                    GiftIcon.sprite = DeafultGiftIcon;
                    GiftSelectedName.text = "Select Gift";
                    textCurrent.text = "...";
                    textMaxAllow.text = "...";
                    gift_id = "0";
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("err: " + ex.ToString());
        }
    }
}
