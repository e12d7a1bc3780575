/*
 * Runs the user search screen: Show asks the server for suggested users and SearchBegin for a
 * typed query, and both go through DoSearch, whose JSON reply becomes FriendSearchData rows in the
 * list adapter. Row buttons call onClickAddFriend, onClickAcceptFriend and onClickViewProfile,
 * each starting a coroutine that sends a GET with the stored user id and session token. Add and
 * accept rewrite the row's friend flags and redraw only that row, while profile view builds a
 * popup from a prefab. mRequestType and mSearch are shared between the request and the reply
 * handling, which reads them again to set the header.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;

using LitJson;
using DG.Tweening;
using TMPro;

public class SearchUsers : MonoBehaviour {

    /// <summary>
    /// Empty-state panel, shown only for a "no_search" reply and hidden whenever a result list
    /// arrives.
    /// </summary>
    public GameObject no_item_ui;
    /// <summary>
    /// Prefab cloned for each profile view; its first child must hold the named text objects and
    /// buttonX that FShowProfile looks up.
    /// </summary>
    public GameObject passProfilePopup;
    /// <summary>
    /// Parent for every spinner, message box and profile popup this class creates.
    /// </summary>
    public GameObject passCanvas;
    public GameObject sceneSearch;

    // UI Texts
    public TextMeshProUGUI textSuggestDisplay;
    public UnityEngine.UI.Text textSearchInput;

    /// <summary>
    /// Either "suggest" or "u_search"; it is sent as the type parameter and read again by
    /// processListData to choose the header, so the header follows whatever value it holds when the
    /// reply arrives.
    /// </summary>
    private string mRequestType = "suggest";

    /// <summary>
    /// Null until SearchBegin first runs; Show does not clear it, so a later suggestion request
    /// still carries the last query and the header code can still read it.
    /// </summary>
    private string mSearch;

      SwitchScene switchScene;

    public UnityEngine.UI.Extensions.ListView listView;

    /// <summary>
    /// Assigned to listView in Start; every result set and every single-row refresh goes through
    /// this adapter.
    /// </summary>
    private	UnityEngine.UI.Extensions.ListDataAdapter<FriendSearchData> _listDataApapter = new UnityEngine.UI.Extensions.ListDataAdapter<FriendSearchData>();

    void Start()
    {
        // DoSearch and processListData write to this text without checks, so a missing reference
        // is reported at startup instead.
        if (textSuggestDisplay == null)
        {
            throw new Exception("Text to display suggest info can't be null, please add");
        }
        textSuggestDisplay.text = string.Empty;
        switchScene = GetComponent<SwitchScene>();
        listView.dataAdapter = _listDataApapter;
    }

    public void Show()
    {
        sceneSearch.SetActive(true);
        // Reset here because an earlier SearchBegin leaves the type at "u_search".
        mRequestType = "suggest";
        StartCoroutine( DoSearch());
    }

    public void Hide()
    {
        sceneSearch.SetActive(false);
    }

    public void SearchBegin()
    {
        // Type and query are stored before the length check, so a rejected query still leaves them
        // set for the next Show.
        mRequestType = "u_search";
        mSearch = this.textSearchInput.text;
        // Counted on the raw input text: "ab" is refused locally with a message and no request is
        // sent, while "abc" goes through.
        if (mSearch.Length < 3)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Search Error", "Please enter min of 3 characters to search for users", passCanvas, null);
            return;
        }
        StartCoroutine(DoSearch());
    }

    /// <summary>
    /// Clears the header, sends one GET to the search endpoint with a spinner shown until the
    /// reply, then passes the body to processData. A network error goes to the shared host-error
    /// handler and the current list stays as it was.
    /// </summary>
    IEnumerator DoSearch()
    {
        textSuggestDisplay.text = string.Empty;
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/friends/searchuser.php?";
        // Only the query is URL-escaped, with null sent as empty; e.g. type u_search and query
        // "ann" give "searchuser.php?type=u_search&search=ann&userid=<id>&token=<session>".
        string pUrl = FastLinks.fastLink.HOST + host + "type=" + mRequestType + "&search=" + WWW.EscapeURL(mSearch ?? string.Empty) + "&userid=" + uid	+ "&token=" + token;
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        // The spinner is removed as soon as the request finishes, before the error check, so
        // neither path leaves it on screen.
        FMessageBox.mb.EndSpinner(ob_spinner);
        if(www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string dataPath = www1.downloadHandler.text;
            processData(dataPath);
        }
    }

    /// <summary>
    /// A reply holding an "error" key is a status code mapped to its own message; any other reply
    /// is taken as the array of users. A parse failure, a non-string error value, or an exception
    /// while building rows ends in the catch and shows the generic host error.
    /// </summary>
    void processData(string pJsonData)
    {
        string error_no_search = "no_search";
        string error_invaild_user = "invaild_user";
        string error_no_access = "no_access";
        string search_short = "search_short";

        LitJson.JsonData mData = null;
        try
        {
            mData = LitJson.JsonMapper.ToObject(pJsonData);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errordetected = (string)mData["error"];
                if (errordetected == error_invaild_user)
                {
                    // Session no longer valid: the raw reply goes to the login handler and nothing
                    // on this screen changes.
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (errordetected == search_short)
                {
                    // The server applies its own minimum length and answers with "search_short";
                    // the same message as the local check is shown.
                    FMessageBox.mb.Show_MessageBoxInfo("Search Error", "Please enter min of 3 characters to search for users", passCanvas, null);
                }
                else if (errordetected == error_no_access)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (errordetected == error_no_search)
                {
                    // An empty result arrives as this code; only the empty-state panel is shown,
                    // and the rows from the previous search stay in the adapter.
                    no_item_ui.SetActive(true);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
            else
            {
                processListData(mData);
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("expection: " + ex.ToString());
            return;
        }
    }

    void processListData(LitJson.JsonData mData)
    {
        // Hides the empty-state panel, sets the header from the request type, and replaces the
        // adapter's contents with one FriendSearchData per array element.
        no_item_ui.SetActive(false);
        if (mRequestType == "suggest") {
            textSuggestDisplay.text = "Suggested users";
        } else {
            // E.g. after searching "ann" the header reads "Results for ann".
            textSuggestDisplay.text = "Results for " + mSearch;
        }
        FriendSearchData[] data = new FriendSearchData[mData.Count];
        for (int i = 0; i < mData.Count; i++)
        {
            // Each value is concatenated onto an empty string, so numbers and other JSON values
            // arrive as their text form.
            string im_id = string.Empty + mData[i]["id"];
            string im_name = string.Empty + mData[i]["name"];
            string im_level = string.Empty + mData[i]["userLevel"];
            string im_element = string.Empty + mData[i]["element"];
            string im_isFriend = string.Empty + mData[i]["isFriend"];
            string im_isSRequest = string.Empty + mData[i]["isSentRequest"];
            string im_isGRequest = string.Empty + mData[i]["isGotRequest"];
            string im_cardimg = string.Empty + mData[i]["profile_img"];
            FriendSearchData ss = new FriendSearchData();
            ss.mId = im_id;
            ss.mName = im_name;
            ss.mLevel = im_level;
            ss.mElement = im_element;
            ss.cardimg = im_cardimg;
            // The flags are compared with the exact text "true", and at most one is set: isFriend
            // wins over a received request, which wins over a sent one. With isFriend "true" and
            // isGotRequest "true", only isFriend is set.
            if (im_isFriend == "true")
            {
                ss.isFriend = true;
            }
            else if (im_isGRequest == "true")
            {
                ss.isGotRequest = true;
            }
            else if (im_isSRequest == "true")
            {
                ss.isSentRequest = true;
            }

            data[i] = ss;
        }
        // Replaces the whole list; the add and accept calls later refresh rows by their index in
        // this array.
        _listDataApapter.SetDatas(data);
    }

    /// <summary>
    /// pIndex is the other user's id, not a list position; prow is the row redrawn once the reply
    /// arrives.
    /// </summary>
    public void onClickAddFriend(string pIndex, FriendSearchData pFriendSearchData, int prow)
	{
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;
        StartCoroutine(FAddFriend(uid, oid, token, pFriendSearchData, prow));
	}

    /// <summary>
    /// Sends a friend request and maps the reply. The server reports every outcome, success
    /// included, in the "error" field. "success" and "already_sent" both mark the row as a sent
    /// request, "already_friends" marks it as a friend, and each then redraws only row prow. A
    /// reply with no "error" key changes nothing and shows no message.
    /// </summary>
    public IEnumerator FAddFriend(string pUserid, string pOtherid, string pToken, FriendSearchData pFriendSearchData, int prow)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorAlreadySent = "already_sent";
        string errorFriends = "already_friends";
        string errorMaxFriends = "friend_limit_error";

        string host = "/secure_api/friends/action/sendrequest.php?";
        // Values are appended as given: user 5 sending to user 9 gives
        // "sendrequest.php?&userid=5&otherid=9&token=<session>".
        string pUrl = FastLinks.fastLink.HOST + host + "&userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        // On a network error the row keeps its old flags and no parse is attempted.
        if (www1.isError)
        {

            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        LitJson.JsonData mData = null;
        try
        {
            mData = LitJson.JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errordetected = (string)mData["error"];
                if (errordetected == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (errordetected == errorMaxFriends)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorUMaxFriendsTitle, DataErrors.dataError.ErrorUMaxFriendsBody, passCanvas, null);
                }
                else if (errordetected == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (errordetected == successSuccess)
                {
                    // All three flags are written together, so exactly one state holds when the
                    // row is redrawn.
                    pFriendSearchData.isFriend = false;
                    pFriendSearchData.isGotRequest = false;
                    pFriendSearchData.isSentRequest = true;
                    _listDataApapter.NotifyDataChanged(prow);
                }
                else if (errordetected == errorFriends)
                {
                    Debug.Log("already friends");
                    pFriendSearchData.isFriend = true;
                    pFriendSearchData.isGotRequest = false;
                    pFriendSearchData.isSentRequest = false;
                    _listDataApapter.NotifyDataChanged(prow);
                }
                else if (errordetected == errorAlreadySent)
                {
                    Debug.Log("already sent friends request");
                    pFriendSearchData.isFriend = false;
                    pFriendSearchData.isGotRequest = false;
                    pFriendSearchData.isSentRequest = true;
                    _listDataApapter.NotifyDataChanged(prow);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }


        }
        catch (Exception ex)
        {
            // The row is left unchanged when the reply cannot be read.
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("ex: " + ex.ToString());
            yield break;
        }
    }

    /// <summary>
    /// Same arguments as onClickAddFriend: the other user's id, the row's data and its list index.
    /// </summary>
    public void onClickAcceptFriend(string pIndex, FriendSearchData pFriendSearchData, int pRow)
	{
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;
        StartCoroutine(FAcceptFriend(uid, oid, token, pFriendSearchData, pRow));
	}

    /// <summary>
    /// Accepts a received request. "success" and "already_friends" both leave the row in the friend
    /// state and redraw row pRow, while limit and access errors only show a message. Unlike
    /// FAddFriend, a reply with no "error" key shows the generic host error.
    /// </summary>
    public IEnumerator FAcceptFriend(string pUserid, string pOtherid, string pToken, FriendSearchData pFriendSearchData, int pRow)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorAlreadyFriends = "already_friends";
        string errorFriendLimit = "friend_limit_error";

        string host = "/secure_api/friends/action/acceptrequest.php?";
        string pUrl = FastLinks.fastLink.HOST + host + "&userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;
       	GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        LitJson.JsonData mData = null;
        // Checked after the spinner ends so that a failed request still removes it.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        try
        {
            mData = LitJson.JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errordetected = (string)mData["error"];

                if (errordetected == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (errordetected == errorAlreadyFriends)
                {
                    Debug.Log("Error already friends");
                    // The server already counts the two users as friends, so the row is brought in
                    // line with that state instead of showing an error.
                    pFriendSearchData.isFriend = true;
                    pFriendSearchData.isGotRequest = false;
                    pFriendSearchData.isSentRequest = false;
                    _listDataApapter.NotifyDataChanged(pRow);
                }
                else if (errordetected == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (errordetected == errorFriendLimit)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorUMaxFriendsTitle, DataErrors.dataError.ErrorUMaxFriendsBody, passCanvas, null);

                }
                else if (errordetected == successSuccess)
                {
                    Debug.Log("accept request success");
                    pFriendSearchData.isFriend = true;
                    pFriendSearchData.isGotRequest = false;
                    pFriendSearchData.isSentRequest = false;
                    _listDataApapter.NotifyDataChanged(pRow);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
            else
            {
                // Any reply without a status code is treated as a host error.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("ex: " + ex.ToString());
            yield break;
        }
    }

    /// <summary>
    /// pIndex is the id of the user whose profile is shown.
    /// </summary>
    public void onClickViewProfile(string pIndex)
	{
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;
        StartCoroutine(FShowProfile(uid, oid, token));
	}

    /// <summary>
    /// Fetches another user's profile and, on "success", reads thirteen fields from the reply and
    /// shows them in a new instance of passProfilePopup under passCanvas. Other codes show a
    /// message box; network errors go to the shared host-error handler.
    /// </summary>
    public IEnumerator FShowProfile(string pUserid, string pOtherid, string pToken)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorNoProfile = "no_profile_found";
        string host = "/secure_api/profile/userprofile_popup.php?";

        string pUrl = FastLinks.fastLink.HOST + host + "&userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        LitJson.JsonData mData = null;
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try
        {
            mData = LitJson.JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errordetected = (string)mData["error"];
                if (errordetected == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (errordetected == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (errordetected == errorNoProfile)
                {
                    // A missing profile is shown as a plain notice, not as a host error.
                    string title = "No Profile";
                    string message = "This user does not have a profile yet";
                    FMessageBox.mb.Show_MessageBoxInfo(title, message, passCanvas, null);
                }
                else if (errordetected == successSuccess)
                {
                    // All values are read before the popup is created, so a failure while reading
                    // them leaves no popup behind.
                    string im_name = string.Empty + mData["name"];
                    string im_level = string.Empty + mData["level"];
                    string im_type = string.Empty + mData["type"];
                    string im_fp = string.Empty + mData["fp_gained"];
                    string im_progress = string.Empty + mData["progress"];
                    string im_battlelog = string.Empty + mData["battlelog"];
                    string im_winrate = string.Empty + mData["winrate"];
                    string im_spoints = string.Empty + mData["sb_points"];
                    string im_guild = string.Empty + mData["guild_record"];
                    string im_consecutive = string.Empty + mData["con_wins"];
                    string im_eternals = string.Empty + mData["eternals"];
                    string im_max_eternals = string.Empty + mData["max_eternals"];
                    string im_energy_recharge = string.Empty + mData["energy_recharge"];

                    // Created with worldPositionStays false so the popup keeps its prefab layout
                    // under the canvas; its first child holds the named texts and the close
                    // button.
                    GameObject xxob = (GameObject)Instantiate(passProfilePopup);
                    xxob.transform.SetParent(passCanvas.transform, false);
                    GameObject tt = xxob.transform.GetChild(0).gameObject;
                    // If a named child is missing, Find returns null and GetComponent throws; the
                    // exception is rethrown naming the prefab, caught by the outer catch, and
                    // shown as the generic host error.
                    try
                    {

                        Text textName = tt.transform.Find("textName").GetComponent<Text>();
                        Text textLevel = tt.transform.Find("textLevel").GetComponent<Text>();
                        Text textType = tt.transform.Find("textType").GetComponent<Text>();
                        Text textFpGained = tt.transform.Find("textFpGained").GetComponent<Text>();
                        Text textProgress = tt.transform.Find("textProgress").GetComponent<Text>();
                        Text textBattleLog = tt.transform.Find("textBattleLog").GetComponent<Text>();
                        Text textWinRate = tt.transform.Find("textWinRate").GetComponent<Text>();
                        Text textSBPoints = tt.transform.Find("textSBPoints").GetComponent<Text>();
                        Text textAffilitationRecord = tt.transform.Find("textAffilitationRecord").GetComponent<Text>();
                        Text textConsecutiveWinsRecord = tt.transform.Find("textConsecutiveWinsRecord").GetComponent<Text>();
                        Text textEternals = tt.transform.Find("textEternals").GetComponent<Text>();
                        Text textMaximumEternals = tt.transform.Find("textMaximumEternals").GetComponent<Text>();
                        Text textEnergyRecharge = tt.transform.Find("textEnergyRecharge").GetComponent<Text>();
                        Button buttonX = tt.transform.Find("buttonX").GetComponent<Button>();

                        // Each popup gets its own listener, bound to its own instance, so closing
                        // one leaves any other open popup in place.
                        buttonX.onClick.AddListener(() => { ProfileButton_X(xxob); });
                     
                        textName.text = im_name;
                        textLevel.text = im_level;
                        textType.text = im_type;
                        textFpGained.text = im_fp;
                        textProgress.text = im_progress;
                        textBattleLog.text = im_battlelog;
                        textWinRate.text = im_winrate;
                        textSBPoints.text = im_spoints;
                        textAffilitationRecord.text = im_guild;
                        textConsecutiveWinsRecord.text = im_consecutive;
                        textEternals.text = im_eternals;
                        textMaximumEternals.text = im_max_eternals;
                        textEnergyRecharge.text = im_energy_recharge;

                    }
                    catch (Exception ex)
                    {
                        throw new Exception("There are missing texts on the prefab provided for popup ui: " + ex.ToString());
                    }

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
            Debug.Log("exep: " + ex.ToString());
            yield break;
        }
    }

    /// <summary>
    /// Destroys the whole popup instance created in FShowProfile, not just the child panel that
    /// holds the texts.
    /// </summary>
    private void ProfileButton_X(GameObject pProfilePopup)
	{
        Destroy(pProfilePopup);
	}

}
