/*
 * Shows the friend requests the player has sent, lets the player cancel one, and opens another
 * player's profile in a popup. Each action runs as a coroutine that sends a GET request carrying
 * the stored user id and session token, shows a spinner on passCanvas until the reply arrives,
 * then either hands transport errors to GameOffManage or parses the JSON and branches on its
 * "error" field. The fetched entries fill a ListDataAdapter that Start attaches to the list view,
 * and textNum is refreshed after every change to that adapter. Cancelling asks for confirmation
 * first and, on success, drops the entry locally without refetching.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using TMPro;
using UnityEngine.Networking;
using System;
using UnityEngine.UI.Extensions;

public class ViewFriendSentRequests : MonoBehaviour {
        /// <summary>
        /// Prefab copied under passCanvas each time a profile is shown; Start refuses to run
        /// without it.
        /// </summary>
        public GameObject passProfilePopup;
        public GameObject no_item_ui;
        /// <summary>
        /// Parent for spinners, message boxes and profile popups.
        /// </summary>
        public GameObject passCanvas;
        /// <summary>
        /// Root object that Show and Hide switch on and off.
        /// </summary>
        public GameObject sceneRequestSent;
        /// <summary>
        /// Header showing the current number of entries.
        /// </summary>
        public TextMeshProUGUI textNum;

        private SwitchScene switchScene;
        
		// List

		public ListView listView;

		/// <summary>
		/// Backing store for the list; every reset and removal goes through it, so the count in
		/// textNum is read back from it.
		/// </summary>
		private ListDataAdapter<FriendRequestSentData> _listDataApapter = new ListDataAdapter<FriendRequestSentData>();

		// !List


		void Start()
        {
            // Fails at startup so a missing popup prefab surfaces here rather than at the first
            // profile tap.
            if(passProfilePopup == null){
                throw new Exception("passProfilePopup can't be empty, please pass");
            }
            switchScene = GetComponent<SwitchScene>();

            // The adapter is attached before any fetch can fill it, and UpdateTexts then shows the
            // adapter's starting count until data arrives.
            listView.dataAdapter = _listDataApapter;
            
            UpdateTexts();
        }

        /// <summary>
        /// Opening the view always refetches, so the list reflects the server each time it is
        /// shown.
        /// </summary>
        public void Show(){
            sceneRequestSent.SetActive(true);
            FetchFriendSentRequests();
        }
        public void Hide(){
            sceneRequestSent.SetActive(false);
        }

         /// <summary>
         /// Removes one entry locally after the server confirms the cancel, keeping the header
         /// count in step.
         /// </summary>
         private void RemoveFromList(FriendRequestSentData pFriendRequestSentData){
            _listDataApapter.Remove(pFriendRequestSentData);
            UpdateTexts();
        }

        private void UpdateTexts()
        {
            // For example, three entries give "Sent Requests (3)".
            textNum.text = "Sent Requests (" + _listDataApapter.Count + ")";
        }

        public void FetchFriendSentRequests(){
            StartCoroutine(GetFriendsSentRequests());
        }
        /// <summary>
        /// The spinner is ended before the result is checked, so it closes on both failure and
        /// success; a transport error goes to GameOffManage and skips parsing.
        /// </summary>
        IEnumerator GetFriendsSentRequests(){
            string  uid = string.Empty + FastDataManager.fastData.USERGAMEID;
            string token = FastDataManager.fastData.SESSION;
            string host = "/secure_api/friends/viewsentrequests.php?";
            // Produces HOST, then the script path, then
            // "sentrequests=true&userid=<id>&token=<session>".
            string pUrl = FastLinks.fastLink.HOST + host +  "sentrequests=true" + "&userid=" + uid + "&token=" + token;


            GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

			UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
            // PlayerStatus.TIMEOUT bounds the wait; a request that runs past it ends as a
            // transport error.
            www1.timeout = PlayerStatus.TIMEOUT;

            yield return www1.Send();

            FMessageBox.mb.EndSpinner(ob_spinner);

            if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();
            }
            else
            {
                string mData = www1.downloadHandler.text;
                processData(mData);
            }
        }

        /// <summary>
        /// Branches on the reply: an object with an "error" key is an outcome code, anything else
        /// is taken as the array of sent requests. Any parse or lookup failure, including a body
        /// that is not JSON, ends in the catch, which shows the generic host error and logs the
        /// exception.
        /// </summary>
        void processData(string pJsonData){
            string error_no_sent_requests = "no_sent_requests";
            string errorInvaildUser = "invaild_user";
            string errorNoAccess = "no_access";

            JsonData mJsonObject = null;
            try{
                mJsonObject = JsonMapper.ToObject(pJsonData);
                // The key check guards the lookup, so a reply without "error" goes straight to
                // processListData.
                if(FMessageBox.mb.JsonDataContainsKey(mJsonObject,"error")){
                    string error_type = (string)mJsonObject["error"];
                    if(error_type == errorInvaildUser){
                        // An invalid login is handed on, with the raw reply, to GameOffManage.
                        GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                    }
                    else if(error_type == errorNoAccess){
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,passCanvas);
                    }
                    else if(error_type == error_no_sent_requests){
                        // An empty result comes back as this error code rather than as an empty
                        // array, so the empty-state UI is turned on and the list emptied here.
                        no_item_ui.SetActive(true);
                        _listDataApapter.SetDatas(new FriendRequestSentData[0]);
                        UpdateTexts();
                    }
                    else{
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas);
                    }
                }
                else{
                    processListData(mJsonObject);
                }
            }catch(Exception mE){
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas);
                Debug.Log("expection: " + mE.ToString());
            }


        }//processData()

        /// <summary>
        /// Rebuilds the whole list from a JSON array, one FriendRequestSentData per element in the
        /// same order, and replaces the adapter's contents in one SetDatas call. The empty-state UI
        /// is hidden first and shown again only when the array has no elements.
        /// </summary>
        private void processListData(JsonData mData) {
            no_item_ui.SetActive(false);
            if(mData.Count <= 0){
                no_item_ui.SetActive(true);
            }
            FriendRequestSentData[] mDatas = new FriendRequestSentData[mData.Count];
            
            for (int index = 0; index < mData.Count; index ++){
                // Prefixing string.Empty turns each JSON value into its string form, so numeric
                // ids and levels arrive as text.
                string mId = string.Empty + mData[index]["id"];
                string mName = string.Empty + mData[index]["name"];
                string mLevel = string.Empty + mData[index]["userLevel"];
                string mElement = string.Empty + mData[index]["element"];
                string mImg = string.Empty + mData[index]["profile_img"];
                
                FriendRequestSentData n = new FriendRequestSentData();
                n.cardimg = mImg;
                n.mId = mId;
                n.mName = mName;
                n.mLevel = mLevel;
                n.mElement = mElement;
                mDatas[index] = n;
            }
            _listDataApapter.SetDatas(mDatas);
                UpdateTexts();
        }



        /// <summary>
        /// Nothing is sent until the confirm box invokes the callback; its string argument is
        /// ignored, and the captured ids and entry are used to start the cancel coroutine.
        /// </summary>
        public void onClickCancelSentRequest(string pIndex,FriendRequestSentData pFriendRequestSentData){
            string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
            string oid = pIndex;
            string token = FastDataManager.fastData.SESSION;
            Action<string> mCallback = ((val)=>{
                StartCoroutine(FCancelSentFriend(uid,oid,token,pFriendRequestSentData));
            });
            FMessageBox.mb.Show_ConfirmMessageBox(string.Empty,"Are you sure?",passCanvas,mCallback);
        }

        /// <summary>
        /// Cancels one sent request. The server's success reply also arrives under the "error" key,
        /// as "success", so the entry is removed inside that branch; a reply with no "error" key
        /// changes nothing.
        /// </summary>
        public IEnumerator FCancelSentFriend(string pUserid,string pOtherid,string pToken,FriendRequestSentData pFriendRequestSentData){

            string errorInvaildUser = "invaild_user";
            string errorNoAccess = "no_access";
            string successSuccess = "success";

            string host = "/secure_api/friends/action/cancelsentrequest.php?";
            string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;

            GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

            UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
            www1.timeout = PlayerStatus.TIMEOUT;

            yield return www1.Send();

            FMessageBox.mb.EndSpinner(ob_spinner);

            JsonData mData = null;

            if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();
                // Stops before parsing, since a failed request has no usable body.
                yield break;
            }
            try{
                mData = JsonMapper.ToObject(www1.downloadHandler.text);
                if(FMessageBox.mb.JsonDataContainsKey(mData,"error")){
                    string error_type = (string)mData["error"];
                    if(error_type == errorInvaildUser){
                        GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                    }
                    else if(error_type == errorNoAccess){
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,passCanvas);
                    }
                    else if(error_type == successSuccess){
                        RemoveFromList(pFriendRequestSentData);
                    }
                    else{
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas);
                    }
                }
            }catch(Exception mE){
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas);
                Debug.Log("err : " + mE.ToString());
            }
        }//FCancelSentFriend()

    public void onClickViewProfile(string pIndex){
            // pIndex is used directly as the other player's id.
            string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
            string oid = pIndex;
            string token = FastDataManager.fastData.SESSION;
            StartCoroutine(FShowProfile(uid, oid,token));
    }

    /// <summary>
    /// Loads another player's profile summary and, on "success", fills a fresh copy of
    /// passProfilePopup. Unlike the list fetch, an invalid login here only shows a message box and
    /// is not passed to GameOffManage.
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
            JsonData mData = null;

            if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();
                yield break;
            }
            try{
                mData = JsonMapper.ToObject(www1.downloadHandler.text);
                if(FMessageBox.mb.JsonDataContainsKey(mData,"error")){
                    string error_type = (string)mData["error"];
                    if(error_type == errorInvaildUser){
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle,DataErrors.dataError.ErrorInvaildBody,passCanvas);
                    }
                    else if(error_type == errorNoAccess){
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,passCanvas);
                    }
                    else if(error_type == errorNoProfile){
                        string Title = "No Profile";
                        string Body = "This user does not have a profile yet";
                        FMessageBox.mb.Show_MessageBoxInfo(Title,Body,passCanvas);
                    }
                    else if(error_type == successSuccess){
                        
                        // Each field is read as a string in the same way as the list entries,
                        // since the popup only displays text.
                        string FriendName = string.Empty + mData["name"];
                        string LevelUser = string.Empty + mData["level"];
                        string ProfileType = string.Empty + mData["type"];
                        string FPGained = string.Empty + mData["fp_gained"];
                        string Progress = string.Empty + mData["progress"]; 
                        string Battlelog = string.Empty + mData["battlelog"];
                        string WinRate = string.Empty + mData["winrate"];
                        string SBPoints = string.Empty + mData["sb_points"];
                        string GuildRecord = string.Empty + mData["guild_record"];
                        string ConWins = string.Empty + mData["con_wins"];
                        string Eternals = string.Empty + mData["eternals"];
                        string MaxEternals = string.Empty + mData["max_eternals"];
                        string EnergyRecharge = string.Empty + mData["energy_recharge"];

                        GameObject xxob = Instantiate(passProfilePopup);
                        // Passing false keeps the prefab's local layout instead of preserving its
                        // world position under the canvas.
                        xxob.transform.SetParent(passCanvas.transform, false);

                        // The named labels are looked up under the popup's first child, so the
                        // prefab must keep that panel as child 0 with these exact child names.
                        GameObject ob_panel = xxob.transform.GetChild(0).gameObject;

                        try {
							Text textName = ob_panel.transform.Find("textName").GetComponent<Text>();
                            Text textLevel = ob_panel.transform.Find("textLevel").GetComponent<Text>();
                            Text textType = ob_panel.transform.Find("textType").GetComponent<Text>();
                            Text textFpGained = ob_panel.transform.Find("textFpGained").GetComponent<Text>();
                            Text textProgress = ob_panel.transform.Find("textProgress").GetComponent<Text>();
                            Text textBattleLog = ob_panel.transform.Find("textBattleLog").GetComponent<Text>();
                            Text textWinRate = ob_panel.transform.Find("textWinRate").GetComponent<Text>();
                            Text textSBPoints = ob_panel.transform.Find("textSBPoints").GetComponent<Text>();
                            Text textAffilitationRecord = ob_panel.transform.Find("textAffilitationRecord").GetComponent<Text>();
                            Text textConsecutiveWinsRecord = ob_panel.transform.Find("textConsecutiveWinsRecord").GetComponent<Text>();
                            Text textEternals = ob_panel.transform.Find("textEternals").GetComponent<Text>();
                            Text textMaximumEternals = ob_panel.transform.Find("textMaximumEternals").GetComponent<Text>();
                            Text textEnergyRecharge = ob_panel.transform.Find("textEnergyRecharge").GetComponent<Text>();

                            // The close button destroys only this popup instance, so each opened
                            // popup closes on its own.
                            Button buttonX = ob_panel.transform.Find("buttonX").GetComponent<Button>();

                            buttonX.onClick.AddListener(()=>{
                                ProfileButton_X(xxob);
                            });

							textName.text = FriendName;
                            textLevel.text = LevelUser;
                            textType.text = ProfileType;
                            textFpGained.text = FPGained;
                            textProgress.text = Progress;
                            textBattleLog.text = Battlelog;
                            textWinRate.text = WinRate;
                            textSBPoints.text = SBPoints;
                            textAffilitationRecord.text = GuildRecord;
                            textConsecutiveWinsRecord.text = ConWins;
                            textEternals.text = Eternals;
                            textMaximumEternals.text = MaxEternals;
                            textEnergyRecharge.text = EnergyRecharge;
                        }//try()
						catch(Exception mE){
                            // The rethrown exception is caught by the outer catch, which shows the
                            // host error box and logs it.
                            throw new Exception("There are missing texts on the prefab provided for popup ui: " + mE.ToString());
                        }
                        
                    }
                    else{
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas);
                    }
                }
            }catch(Exception mE){
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas);
                Debug.Log("err: " + mE.ToString());
            }
        }

        /// <summary>
        /// Close handler wired to one popup's buttonX.
        /// </summary>
        void ProfileButton_X(GameObject pProfilePopup){
            Destroy(pProfilePopup);
        }
}
