/*
 * Lists the player's incoming friend requests and handles accepting them, cancelling them and
 * viewing a requester's profile, each through a GET request to the game host. Show activates the
 * panel and starts a fetch. The JSON reply is either an object with an "error" field, routed to a
 * login, access, empty-list or generic message, or an array that processListData turns into
 * FriendRequestData rows for the list adapter. Accept and cancel remove the row locally when the
 * host reports "success", and UpdateTexts keeps the count header in step with the adapter. Every
 * request shows a spinner on passCanvas until its reply arrives.
 */
using System;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.UI.Extensions;

public class ViewFriendRequests : MonoBehaviour {
    /// <summary>
    /// Placeholder shown when the host returns no requests or an empty array, and hidden again when
    /// a non-empty array is processed.
    /// </summary>
    public GameObject no_item_ui;
    /// <summary>
    /// Profile popup prefab. Its first child must contain Text children named as FShowProfile looks
    /// them up, plus a Button named buttonX.
    /// </summary>
    public GameObject passProfilePopup;
    /// <summary>
    /// Parent for spinners, message boxes and instantiated profile popups.
    /// </summary>
    public GameObject passCanvas;
    public GameObject sceneFriendRequests;
    public TextMeshProUGUI textNum;

    SwitchScene switchScene;

    public ListView listView;
    /// <summary>
    /// Created at field initialisation, so RemoveFromList and UpdateTexts have an adapter even
    /// before a fetch fills it.
    /// </summary>
    ListDataAdapter<FriendRequestData> _listDataApapter = new ListDataAdapter<FriendRequestData>();

    void Start() {
        // Failing here surfaces a missing prefab when the scene starts rather than at the first
        // profile click.
        if(passProfilePopup == null) {
            throw new Exception("Please provide prefab for profile popup");
        }

        switchScene = GetComponent<SwitchScene>();

        // Binds the adapter once; later SetDatas and Remove calls change the rows through it.
        listView.dataAdapter = _listDataApapter;

        // Shows "Friend Requests (0)" until the first fetch completes.
        UpdateTexts();
    }

    public void Show() {
        sceneFriendRequests.SetActive(true);
        FetchFriendRequests();
    }
    public void Hide() {
        sceneFriendRequests.SetActive(false);
    }

    /// <summary>
    /// Used after the host confirms an accept or cancel, so the row leaves the list without a full
    /// refetch, and the header count drops by one.
    /// </summary>
    private void RemoveFromList(FriendRequestData pFriendRequestData) {
        _listDataApapter.Remove(pFriendRequestData);
        UpdateTexts();
    }

    /// <summary>
    /// The count comes from the adapter, so with three pending rows the header reads "Friend
    /// Requests (3)".
    /// </summary>
    void UpdateTexts() {
        textNum.text = "Friend Requests ("+ _listDataApapter.Count +")";
    }

    public void FetchFriendRequests() {
        StartCoroutine(GetFriendsRequests());
    }

    /// <summary>
    /// Identifies the player with USERGAMEID and SESSION from FastDataManager.
    /// </summary>
    IEnumerator GetFriendsRequests() {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/friends/viewfriendrequests.php?";
        string pUrl = FastLinks.fastLink.HOST + host + "&showrequests=true&userid=" + uid + "&token=" + token;
        
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;

        yield return www1.Send();

        // The spinner is removed before the error check, so it is cleared whether the request
        // failed or not.
        FMessageBox.mb.EndSpinner(ob_spinner);

        // A transport failure goes to OnHostError and skips parsing entirely.
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        }else{
            string jsonData = www1.downloadHandler.text;
            processData(jsonData);
        }
    }

    /// <summary>
    /// Handles the fetch reply in three ways. An object with an "error" key is treated as a status
    /// code, "no_requests" is the normal empty case, and anything without that key is handed on as
    /// the list array. Any parse or cast failure inside the try shows the generic host error and
    /// logs it.
    /// </summary>
    void processData(string pJsonData) {
        string errorNoFriends = "no_requests";
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";

        JsonData mData = null;

        try {
            mData = JsonMapper.ToObject(pJsonData);

            if (FMessageBox.mb.JsonDataContainsKey(mData,"error")) {
                string error = (string)mData["error"];
                if (error == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }else if (error == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }else if (error == errorNoFriends) {
                    // An empty result is applied to the adapter as an empty array, so stale rows
                    // from an earlier fetch disappear and the header reads zero.
                    no_item_ui.SetActive(true);
                    _listDataApapter.SetDatas(new FriendRequestData[0]);
                    UpdateTexts();
                }else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }else {
                processListData(mData);
            }
        }catch(Exception ex) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("expection: " + ex.ToString());
        }
    }

    /// <summary>
    /// Hides the placeholder first and shows it again only for a zero-length array, so a refetch
    /// that finds requests clears an earlier empty state. Each element's id, name, userLevel,
    /// element and profile_img are turned into strings by concatenating them with an empty string.
    /// SetDatas then replaces the whole list.
    /// </summary>
    void processListData(JsonData mData) {
        no_item_ui.SetActive(false);

        if(mData.Count <= 0) {
            no_item_ui.SetActive(true);
        }

        FriendRequestData[] list = new FriendRequestData[mData.Count];

        for(int i =0; i < mData.Count; i++) {
            string uid = string.Empty + mData[i]["id"];
            string name = string.Empty + mData[i]["name"];
            string level = string.Empty + mData[i]["userLevel"];
            string element = string.Empty + mData[i]["element"];
            string cardimg = string.Empty + mData[i]["profile_img"];

            FriendRequestData newData = new FriendRequestData();
            newData.mId = uid;
            newData.mName = name;
            newData.mElement = element;
            newData.mLevel = level;
            newData.cardimg = cardimg;

            list[i] = newData;
        }

        _listDataApapter.SetDatas(list);

        UpdateTexts();
    }

    /// <summary>
    /// Takes the id from the row's data and asks for confirmation first. The coroutine starts only
    /// from the confirm callback, whose tag argument is ignored; the other callback is null. uid
    /// and token are read when the button is clicked, before the user confirms.
    /// </summary>
    public void onClickCancelFriendRequest(string pIndex, FriendRequestData pFriendRequestData) {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;
        FMessageBox.mb.Show_ConfirmMessageBox(string.Empty, "Are you sure?", passCanvas,
            delegate(string tag) {
                StartCoroutine(FCancelFriend(uid, oid, token, pFriendRequestData));
            }, 
            null
        );
    }

    /// <summary>
    /// The host reports its result, "success" included, in the "error" field. Only "success"
    /// removes the row. A reply without that field changes nothing and shows nothing. A transport
    /// failure ends the coroutine with yield break before any parsing.
    /// </summary>
    public IEnumerator FCancelFriend(string pUserid, string pOtherid, string pToken, FriendRequestData pFriendRequestData) {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";


        string host = "/secure_api/friends/action/cancelrequest.php?";
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;

        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        if (www1.isError) {          
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData,"error")) {
                string error = (string)mData["error"];
                if(error == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }else if(error == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }else if(error == successSuccess) {
                    RemoveFromList(pFriendRequestData);
                }else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }catch(Exception ex) {
            Debug.Log("ex " + ex.ToString());
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, null);
        }
    }

    /// <summary>
    /// Unlike cancel, accept runs immediately with no confirmation box.
    /// </summary>
    public void onClickAcceptFriend(string pIndex, FriendRequestData pFriendRequestData) {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;
        StartCoroutine(FAcceptFriend(uid, oid, token, pFriendRequestData));
    }

    /// <summary>
    /// Sends the accept request and routes the status from the reply's "error" field. Both
    /// "success" and "already_friends" remove the row, since in either case the request is no
    /// longer pending. "friend_limit_error" shows the maximum-friends message and leaves the row in
    /// place.
    /// </summary>
    public IEnumerator FAcceptFriend(string pUserid, string pOtherid, string pToken, FriendRequestData pFriendRequestData) {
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

        JsonData mData = null;

        if (www1.isError) {          
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData,"error")) {
                string error = (string)mData["error"];
                if(error == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }else if(error == errorAlreadyFriends) {
                    RemoveFromList(pFriendRequestData);
                }else if(error == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }else if(error == errorFriendLimit) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorUMaxFriendsTitle,DataErrors.dataError.ErrorUMaxFriendsBody, passCanvas, null);
                }else if(error == successSuccess) {
                    RemoveFromList(pFriendRequestData);
                }else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }catch(Exception ex) {            
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("ex: " + ex.ToString());
        }
    }

    /// <summary>
    /// Asks for a profile through FShowProfile using the current user's id and session.
    /// </summary>
    public void onClickViewProfile(string pIndex) {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;
        StartCoroutine(FShowProfile(uid, oid, token));
    }

    /// <summary>
    /// Loads another user's profile and shows it in a new popup. Here "invaild_user" only shows a
    /// message box, whereas the fetch, accept and cancel paths call OnLoginInvaild.
    /// "no_profile_found" gets its own fixed title and body.
    /// </summary>
    public IEnumerator FShowProfile(string pUserid, string pOtherid, string pToken) {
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

        JsonData mData = null;

        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData,"error")) {
                string error = (string)mData["error"];
                if(error == errorInvaildUser) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle,DataErrors.dataError.ErrorInvaildBody, passCanvas, null);
                }else if(error == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }else if(error == errorNoProfile) {
                    string errorTitle = "No Profile";
                    string errorBody = "This user does not have a profile yet";
                    FMessageBox.mb.Show_MessageBoxInfo(errorTitle,errorBody, passCanvas, null);

                }else if(error == successSuccess) {
                    // All thirteen fields are read before the popup is built, so a missing field
                    // fails in the outer try before anything is instantiated.
                    string p_name = string.Empty + mData["name"];
                    string p_level = string.Empty + mData["level"];
                    string p_type = string.Empty + mData["type"];
                    string p_fp_gained = string.Empty + mData["fp_gained"];
                    string p_progress = string.Empty + mData["progress"];
                    string p_battlelog = string.Empty + mData["battlelog"];
                    string p_winrate = string.Empty + mData["winrate"];
                    string p_sb_points = string.Empty + mData["sb_points"];
                    string p_guild_record = string.Empty + mData["guild_record"];
                    string p_con_wins = string.Empty + mData["con_wins"];
                    string p_eternals = string.Empty + mData["eternals"];
                    string p_max_eternals = string.Empty + mData["max_eternals"];
                    string p_energy_recharge = string.Empty + mData["energy_recharge"];

                    GameObject profilePopup = Instantiate(passProfilePopup) as GameObject;
                    // Passing false keeps the prefab's local position and scale under the canvas
                    // instead of preserving its world transform.
                    profilePopup.transform.SetParent(passCanvas.transform, false);
    
                    GameObject passPanel = profilePopup.transform.GetChild(0).gameObject;
                    
                    // A missing child makes Find return null, so the following GetComponent
                    // throws. That error is wrapped with a message naming the prefab. The outer
                    // catch then shows the generic host error and logs it, while the popup already
                    // instantiated stays in the scene.
                    try {
                        Text textName = passPanel.transform.Find("textName").GetComponent<Text>();
                        Text textLevel = passPanel.transform.Find("textLevel").GetComponent<Text>();
                        Text textType = passPanel.transform.Find("textType").GetComponent<Text>();
                        Text textFpGained = passPanel.transform.Find("textFpGained").GetComponent<Text>();
                        Text textProgress = passPanel.transform.Find("textProgress").GetComponent<Text>();
                        Text textBattleLog = passPanel.transform.Find("textBattleLog").GetComponent<Text>();
                        Text textWinRate = passPanel.transform.Find("textWinRate").GetComponent<Text>();
                        Text textSBPoints = passPanel.transform.Find("textSBPoints").GetComponent<Text>();
                        Text textAffilitationRecord = passPanel.transform.Find("textAffilitationRecord").GetComponent<Text>();
                        Text textConsecutiveWinsRecord = passPanel.transform.Find("textConsecutiveWinsRecord").GetComponent<Text>();
                        Text textEternals = passPanel.transform.Find("textEternals").GetComponent<Text>();
                        Text textMaximumEternals = passPanel.transform.Find("textMaximumEternals").GetComponent<Text>();
                        Text textEnergyRecharge = passPanel.transform.Find("textEnergyRecharge").GetComponent<Text>();

                        Button btnX = passPanel.transform.Find("buttonX").GetComponent<Button>();
                        // The close handler captures this popup instance, so each popup's X button
                        // destroys only its own copy.
                        btnX.onClick.AddListener(() => {ProfileButton_X(profilePopup);});

                        textName.text = p_name;
                        textLevel.text = p_level;
                        textType.text = p_type;
                        textFpGained.text = p_fp_gained;
                        textProgress.text = p_progress;
                        textBattleLog.text = p_battlelog;
                        textWinRate.text = p_winrate;
                        textSBPoints.text = p_sb_points;
                        textAffilitationRecord.text = p_guild_record;
                        textConsecutiveWinsRecord.text = p_con_wins;
                        textEternals.text = p_eternals;
                        textMaximumEternals.text = p_max_eternals;
                        textEnergyRecharge.text = p_energy_recharge;
                    }catch(Exception ex) {
                        throw new Exception("There are missing texts on the prefab provided for popup ui: " + ex.ToString());
                    }

                }else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }catch(Exception ex) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("error: " + ex.ToString());
        }
    }

    /// <summary>
    /// Destroys the whole popup object, not just the panel the button belongs to.
    /// </summary>
    void ProfileButton_X(GameObject pProfilePopup) {
        Destroy(pProfilePopup);
    }
}
