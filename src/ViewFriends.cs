/*
 * Runs the friends screen. It fetches the player's friend list from the server, fills a list view
 * through a data adapter, removes friends, and opens a profile popup. Each server call is a
 * coroutine that builds a GET URL from the stored user id and session token, shows a spinner until
 * the reply arrives, then branches on the reply's "error" field. Start binds the list view to the
 * adapter that every later change goes through. Show starts the fetch, and the public onClick
 * methods are the entry points for per-row buttons.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using System;
using TMPro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ViewFriends : MonoBehaviour
{
    public GameObject no_item_ui;
    public GameObject passProfilePopup;
    public GameObject passCanvas;
    [SerializeField]
    public TextMeshProUGUI textNumFriends;
    public GameObject sceneFriends;
    SwitchScene switchScene;

    public UnityEngine.UI.Extensions.ListView listView;
    /// <summary>
    /// Every friend list change goes through this adapter: a full replace in processData and
    /// processListData, single removals in RemoveFriend. Its Count feeds the header text.
    /// </summary>
    UnityEngine.UI.Extensions.ListDataAdapter<FriendsData> _listDataApapter = new ListDataAdapter<FriendsData>();

    static Action ais;

    // Use this for initialization
    void Start()
    {
        // if no popup provided display error
        if (passProfilePopup == null)
        {
            // The throw comes before the rest of Start, so with no popup prefab the list view is
            // never bound to the adapter.
            throw new Exception("Please provide prefab for profile view");
        }
        switchScene = GetComponent<SwitchScene>();
        textNumFriends.text = "Friends";
        _DataLoader.dataload.PlayMenuMusic();
        listView.dataAdapter = _listDataApapter;

        _listDataApapter.OnDataReseted(() => {
            Debug.Log("on data reseted");
        });
    }

    /// <summary>
    /// Every Show refetches the whole list. Hide only deactivates the root and does not stop a
    /// request already running.
    /// </summary>
    public void Show() {
        sceneFriends.SetActive(true);
        FetchFriends();
    }
    
    public void Hide() {
        sceneFriends.SetActive(false);
    }

    // FETCH FRIENDS
    // CALL THIS FUNCTION
    public void FetchFriends()
    {
        StartCoroutine(GetFriends());
    }

    void UpdateTexts() {
        // With three friends in the adapter this shows "Friends (3)".
        textNumFriends.text = "Friends (" + _listDataApapter.Count +")";
    }
    
    // top level function that retrieves the friends
    IEnumerator GetFriends()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        // create url
        string host = "/secure_api/friends/viewfriends.php?";
        // The user id and session token travel as query parameters, the same way in all three
        // requests here.
        string pUrl = FastLinks.fastLink.HOST + host + "showfriends=true&userid=" + uid + "&token=" + token;

        //UI creation
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        // UnityWebRequest.timeout is in seconds; the coroutine resumes here once the request
        // finishes, fails or times out.
        yield return www1.Send();

        // destroy previous spinner
        FMessageBox.mb.EndSpinner(ob_spinner);


        // isError covers connection failures, including the timeout set above. Any body that
        // arrives goes on to parsing.
        if (www1.isError)
        {
            // error
            GameOffManage.gamemanage.OnHostError();

        }
        else
        {
            // success retrieving the data
            string friendsJSON = www1.downloadHandler.text;

            //result
            processData(friendsJSON);
        }
    }

    /// <summary>
    /// The server reports outcomes as string values under an "error" key. Any reply without that
    /// key is treated as the friend list itself.
    /// </summary>
    void processData(string pJsonData) {

        string errorNoFriends = "no_friends";
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        
        // try catch any new errors
        JsonData mData = null;
        try
        {
            // A parse failure, a non-string "error" value or a missing field inside
            // processListData all land in the catch below and show the host-error box.
            mData = JsonMapper.ToObject(pJsonData);

            // contains The log data
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                // log error
                string mStatus = (string)mData["error"];

                if (mStatus == errorInvaildUser)
                {
                    // message box
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (mStatus == errorNoAccess)
                {
                    // invaild access
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (mStatus == errorNoFriends)
                {
                    // no friends
                    no_item_ui.SetActive(true);
                    // Replacing the data with an empty array clears rows left from an earlier
                    // fetch, so the header reads "Friends (0)".
                    _listDataApapter.SetDatas(new FriendsData[0]);
                    UpdateTexts();
                }
                else
                {
                    // host error
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
            else
            {
                // List data of friends
                processListData(mData);
            }
        }
        catch (Exception e)
        {
            // host error
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            // The exception is only logged; the user sees the generic host-error box.
            Debug.Log("expection: " + e);
        }
    }

    void processListData(JsonData mData)
    {
        // The empty-state panel is hidden first so it does not stay on from an earlier empty
        // result, then shown again only for an empty array.
        no_item_ui.SetActive(false);

        if(mData.Count <= 0) {
            no_item_ui.SetActive(true);
        }

        // update texts
        UpdateTexts();

        // The reply is read as an array with one object per friend; the rows are built into a
        // fresh array that replaces the adapter's data in one call.
        FriendsData[] datas = new FriendsData[mData.Count];

        for (int i = 0; i < mData.Count; i++)
        {
            // Get Data From Database
            string mId = (string)mData[i]["id"].ToString();
            string mName = (string)mData[i]["name"].ToString();
            string mLevel = (string)mData[i]["userLevel"].ToString();
            string mElement = (string)mData[i]["element"].ToString();
            // Concatenation instead of ToString means a null entry gives an empty string rather
            // than an exception.
            string cardimg = "" + mData[i]["profile_img"];


            // populate into list
            FriendsData pFriendsData = new FriendsData();
            pFriendsData.mId = mId;
            pFriendsData.mName = mName;
            pFriendsData.mLevel = mLevel;
            pFriendsData.mGuildName = mElement;            
            pFriendsData.cardimg = cardimg;

            datas[i] = pFriendsData;
        }

        // Assign The Data To The List
        _listDataApapter.SetDatas(datas);

        // UpdateTexts runs again after SetDatas because the earlier call still counted the
        // previous rows.
        UpdateTexts();
    }


    //REMOVE FRIEND
    void RemoveFriend(FriendsData pDataOb) {
        // The caller refreshes the header afterwards; RemoveFriend itself changes only the
        // adapter.
        _listDataApapter.Remove(pDataOb);
    }


    //CONFIRM REMOVE FRIEND
    public void onClickRemoveFriend(string pIndex, FriendsData pDataOb)
    {

        // Values
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;

        // Create Message Box
        string title = "Remove Friend";
        string bodyText = "Are you sure?";

        // The ids and token are captured when the button is clicked, and the delete request starts
        // only if the confirm callback runs.
        FMessageBox.mb.Show_ConfirmMessageBox("" + title, "" + bodyText, passCanvas, (pString) => {

            // go forth and connect
            StartCoroutine(FRemoveFriend(uid, oid, token, pDataOb));

        }, null);
    } 

    public IEnumerator FRemoveFriend(string pUserid, string pOtherid, string pToken, FriendsData pDataOb)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";

        // create url
        string host = "/secure_api/friends/action/deletefriend.php?";
        // Unlike the fetch, this URL carries no action flag; the target friend is passed as
        // otherid.
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;
        
        //UI creation
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        // destroy previous spinner
        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;
        // The spinner is already closed by this point, so each branch below only decides what
        // message, if any, to show.
        if (www1.isError)
        {
            // error
            GameOffManage.gamemanage.OnHostError();
        }
        else {

            try
            {

                mData = JsonMapper.ToObject(www1.downloadHandler.text);

                // The outcome arrives in the "error" field, including "success", so a reply
                // without that key changes nothing and shows nothing.
                if (FMessageBox.mb.JsonDataContainsKey(mData, "error") == true)
                {
                    // log error
                    string mStatus = (string)mData["error"];
                    if (mStatus == errorInvaildUser)
                    {
                        // message box

                        GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);

                    }
                    else if (mStatus == errorNoAccess)
                    {
                        // invaild access
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                    }
                    else if (mStatus == successSuccess)
                    {
                        // Only a "success" status removes the row. With five friends, the header
                        // then changes from "Friends (5)" to "Friends (4)".
                        RemoveFriend(pDataOb);
                        UpdateTexts();
                    }
                    else {

                        // Any unrecognised status shows the generic host-error box and leaves the
                        // list untouched.
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                    }
                }
             }
            catch (Exception e) {
                
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                Debug.Log("err: " + e);
            }
        }
    }

    //GIFT FRIEND
    public void onClickGiftFriend(string pUserId, string pName) {

        Debug.Log("buttton gift clicked " + pUserId);

        // Static fields outlive the current scene, so the gift target is stored before OpenScene
        // is called.
        _GiftSender.GIFT_USERID = pUserId;
        _GiftSender.GIFT_USERNAME = pName;

        switchScene.OpenScene("sceneGiftUser");
    }

    //VIEW PROFILE
    public void onClickViewProfile(string pIndex)
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;

        // The profile is fetched fresh on every click; nothing is cached between popups.
        StartCoroutine(FShowProfile(uid, oid, token));
    }

    //SHOW PROFILE
    public IEnumerator FShowProfile(string pUserid, string pOtherid, string pToken)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorNoProfile = "no_profile_found";

        // create url
        string host = "/secure_api/profile/userprofile_popup.php?";
        // Same query layout as the delete request, with the target user passed as otherid.
        string pUrl = FastLinks.fastLink.HOST + host + "&userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;

        //UI creation
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        // destroy previous spinner
        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;
        if (www1.isError)
        {
            // error
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            try
            {
                // Check Data
                mData = JsonMapper.ToObject(www1.downloadHandler.text);

                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    // log error
                    string mStatus = (string)mData["error"];
                    // Here an invalid user gets a message box, where the fetch and delete requests
                    // call OnLoginInvaild instead.
                    if (mStatus == errorInvaildUser)
                    {   
                        // reason: invaild user
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle, DataErrors.dataError.ErrorInvaildBody, passCanvas, null);

                    }
                    else if (mStatus == errorNoAccess)
                    {   
                        // reason: no access
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                    }
                    else if (mStatus == errorNoProfile)
                    {
                        // reason: no profile
                        string pTitle = "No Profile";
                        string pBody = "This user does not have a profile yet";

                        FMessageBox.mb.Show_MessageBoxInfo(pTitle, pBody, passCanvas, null);

                    }
                    else if (mStatus == successSuccess)
                    {

                        // Get Data
                        string pGetName = "" + mData["name"];
                        string pGetLevel = "" + mData["level"];
                        string pGetType = "" + mData["type"];
                        string pGetFpGained = "" + mData["fp_gained"];
                        string pGetProgress = "" + mData["progress"];
                        string pGetBattleLog = "" + mData["battlelog"];
                        string pGetWinRate = "" + mData["winrate"];
                        string pGetSbPoints = "" + mData["sb_points"];
                        string pGetAffilitation = "" + mData["guild_record"];
                        string pGetConsecutiveWins = "" + mData["con_wins"];
                        string pGetEternals = "" + mData["eternals"];
                        string pGetMaxEternals = "" + mData["max_eternals"];
                        string pGetEnergyRecharge = "" + mData["energy_recharge"];

                        // user profile 
                        GameObject xxob = Instantiate(passProfilePopup);
                        // Passing false keeps the prefab's local position and scale under the
                        // canvas rather than its world placement.
                        xxob.transform.SetParent(passCanvas.transform, false);
                        // The labels and close button are looked up under the prefab's first
                        // child, while the root object xxob is what gets destroyed on close.
                        GameObject passProfilePopupInstance = xxob.transform.GetChild(0).gameObject;

                        try
                        {
                            // Find
                            Text textName = passProfilePopupInstance.transform.Find("textName").GetComponent<Text>();
                            Text textLevel = passProfilePopupInstance.transform.Find("textLevel").GetComponent<Text>();
                            Text textGuildType = passProfilePopupInstance.transform.Find("textType").GetComponent<Text>();
                            Text textFpGained = passProfilePopupInstance.transform.Find("textFpGained").GetComponent<Text>();
                            Text textProgress = passProfilePopupInstance.transform.Find("textProgress").GetComponent<Text>();
                            Text textBattleLog = passProfilePopupInstance.transform.Find("textBattleLog").GetComponent<Text>();
                            Text textWinRate = passProfilePopupInstance.transform.Find("textWinRate").GetComponent<Text>();
                            Text textSBPoints = passProfilePopupInstance.transform.Find("textSBPoints").GetComponent<Text>();
                            Text textAffilitationRecord = passProfilePopupInstance.transform.Find("textAffilitationRecord").GetComponent<Text>();
                            Text textConsecutiveWinsRecord = passProfilePopupInstance.transform.Find("textConsecutiveWinsRecord").GetComponent<Text>();
                            Text textEternals = passProfilePopupInstance.transform.Find("textEternals").GetComponent<Text>();
                            Text textMaximumEternals = passProfilePopupInstance.transform.Find("textMaximumEternals").GetComponent<Text>();
                            Text textEnergyRecharge = passProfilePopupInstance.transform.Find("textEnergyRecharge").GetComponent<Text>();
                        

                            Button buttonX = passProfilePopupInstance.transform.Find("buttonX").GetComponent<Button>();
                            // The close button destroys the whole instantiated root, not just the
                            // child that holds the labels.
                            buttonX.onClick.AddListener(() => ProfileButton_X(xxob));

                            // Assign
                            textName.text = pGetName;
                            textLevel.text = pGetLevel;
                            textGuildType.text = pGetType;
                            textFpGained.text = pGetFpGained;
                            textProgress.text = pGetProgress;
                            textBattleLog.text = pGetBattleLog;
                            textWinRate.text = pGetWinRate;
                            textSBPoints.text = pGetSbPoints;
                            textAffilitationRecord.text = pGetAffilitation;
                            textConsecutiveWinsRecord.text = pGetConsecutiveWins;
                            textEternals.text = pGetEternals;
                            textMaximumEternals.text = pGetMaxEternals;
                            textEnergyRecharge.text = pGetEnergyRecharge;

                        }
                        catch (Exception e)
                        {
                            // This exception propagates to the outer catch, which shows the
                            // host-error box and logs it; the popup created above stays in the
                            // scene.
                            throw new Exception("There are missing texts on the prefab provided for popup ui: " + e);
                        }

                    }
                    else
                    {
                        // something else
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                    }
                }
            }
            catch (Exception e)
            {
                // The reply's parse errors, cast errors and missing fields, as well as the prefab
                // error rethrown above, all end here.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                Debug.Log("failed : " + e);
            }
        }
    }

    void ProfileButton_X(GameObject pProfilePopup) {
        // The argument is the root of the instantiated prefab, so removing it also removes the
        // close button and every label.
        Destroy(pProfilePopup);
    }
}
