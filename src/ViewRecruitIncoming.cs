using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using LitJson;

/// <summary>
/// Screen that lists the players asking to join the guild, one row per request, and lets an officer
/// accept or reject each request or open that player's profile popup.
/// </summary>
public class ViewRecruitIncoming : MonoBehaviour {

    public string mRedirectSceneName = "none"; 

    public RectTransform scrollBody; 
    public GameObject rowDesign; 
    public GameObject no_item_ui; 
    public GameObject passProfilePopup; 

    public GameObject passCanvas; 


    private SwitchScene switchScene; //the switch scene (used to track scene)

    private List<GameObject> listItems = new List<GameObject>(); //to keep track of list items added to the list  
    


    void Start() {//init  

        // "none" is the default value, so the scene must set a real scene name before Start runs;
        // the no_permission reply sends the player to this scene.
        if (mRedirectSceneName == "none") {
            throw new Exception("enter a vaild scene redirect scene name");
        }

        if (passProfilePopup == null) {//check if passProfilePopup is null
            throw new Exception("Please provide prefab for profile view");
        }

        if (rowDesign == null) { //check if rowDesign is null
            throw new Exception("Please provide prefab for result data");
        }

        if (scrollBody == null) {//check if the scrollBody is null
            throw new Exception("Scroll body is null, please set!"); 
        }

        //get the componennt
        switchScene = GetComponent<SwitchScene>(); 

        //start getting the data 
        ViewRecruitIncomingBegin(); 
    }


    /**
    * Execute DoViewIcomingRecruit as a coroutine
    * 
    * @param void
    * @return void 
    */
    public void ViewRecruitIncomingBegin() {
        StartCoroutine(DoViewIcomingRecruit()); 
    }//end method 




    /// <summary>
    /// Rebuilds the whole list: old rows are destroyed and forgotten first, so calling this again
    /// does not leave duplicate rows.
    /// </summary>
    IEnumerator DoViewIcomingRecruit() {//begin coroutine 

        //remove the old list items 
        for (int i = 0; i < listItems.Count; i++) {
            GameObject item = listItems[i];
            GameObject.Destroy(item);
        }
        listItems.Clear();

        //player data 
        string uid = "" + FastDataManager.fastData.USERGAMEID; 
        string token = FastDataManager.fastData.SESSION; 
        // The path ends in '?' so the query parameters can be appended straight after it.
        string host = "/secure_api/guild/view_recruit_incoming.php?";
        //url to DoViewIcomingRecruit 
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token; 

        //start spinner
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas); 

        //perform a get request to the server
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl); 
        // UnityWebRequest.timeout is in seconds; when it runs out, the request ends as an error.
        www1.timeout = PlayerStatus.TIMEOUT;  //set timeout 

        //send the requests 
        yield return www1.Send(); 

        //end the spinner, finished waiting for result from server 
        FMessageBox.mb.EndSpinner(ob_spinner); 

        if (www1.isError) {//If an error occured 

            GameOffManage.gamemanage.OnHostError(); 

        } else {//There was no error 
           
            // Only reached when the transport succeeded; the body can still carry a server error
            // code.
            processData(www1.downloadHandler.text);
         }//end if 
    }//end coroutine 






    /**
    * Process the JsonData got from the server  
    * 
    * @param string the json response
    * @return void 
    */
    void processData(string pJsonData) {//begin method 
        //possible server errors
        string error_no_users_found = "no_users_found"; 
        // The server answers this code when the session is not valid, and the player is sent back
        // through the login handling.
        string error_from_host = "invaild_user"; 
        string error_no_access = "no_access"; 
        string error_no_permission = "no_permission"; 

        LitJson.JsonData mData = null; 

        try {//perform a parse of json data 
            mData = LitJson.JsonMapper.ToObject(pJsonData); 

            // Any reply with an "error" key is a status; a reply without one is taken to be the
            // array of requests itself.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {//begin first if block 
                //get the value of the error 
                string mErrorValue = (string)mData["error"]; 
                if (mErrorValue == error_from_host) {// invaild user 
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData); 
                }else if (mErrorValue == error_no_access) {//no access 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);

                }else if (mErrorValue == error_no_users_found) {//no pending invites found   

                    //show no items available ui 
                    no_item_ui.SetActive(true);
 
                } else if (mErrorValue == error_no_permission) {//no persmisson 

                    // The player leaves the screen only after closing the message box; this uses
                    // switchScene, which Start sets.
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorPermissionTitle, DataErrors.dataError.ErrorPermissionBody, passCanvas, (string a) => {//execute callback 
                        //go back 
                        switchScene.OpenScene(mRedirectSceneName);
                    });

                }else{//an error occured 
                    //show a message to the player 
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas); 
                }//end first if block 

            } else {//there is no error 

                // mData is indexed by position, and each element is read for id, guild_id, name,
                // atk, def, level and profile_img.
                processListData(mData); 

            }//end second if block 

        } catch (Exception e) {//there was an error 

            // Catches failed parses, a non-string "error" value and exceptions thrown while
            // building rows, so any of them shows the generic host error.
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
            Debug.Log("expection: " + e.ToString()); 

        }//end try and catch 
    }//end method 







    /**
    *  Process the list of data from server (incoming recruits)
    * 
    * @param JsonNode a collection of incoming recruits 
    * @return void 
    */
    void processListData(LitJson.JsonData mData) {//begin method 

        //go through each item
        for (int i = 0; i < mData.Count; i++) {//go through each item 
           
            //create a new design instance 
            GameObject ob = GameObject.Instantiate(rowDesign) as GameObject; 
            //activate the design
            ob.SetActive(true); 

            //get the ui for the design 
            Text textOtherId = null;
            Text textGuildId = null;  
            TextMeshProUGUI textName = null; 
            TextMeshProUGUI textLevel = null; 
            TextMeshProUGUI textAtk = null; 
            TextMeshProUGUI textDef = null; 
            Button ButtonAccept = null; 
            Button ButtonCancel = null; 
            Button ButtonImage = null; 

            try {
                // Find returns null for a missing child, so GetComponent throws; the rethrow below
                // stops building the remaining rows.
                textOtherId = ob.transform.Find("textOtherId").GetComponent<Text>();
                textGuildId = ob.transform.Find("textGuildId").GetComponent<Text>();

                textName = ob.transform.Find("textName").GetComponent<TextMeshProUGUI>();
                textLevel = ob.transform.Find("textLevel").GetComponent<TextMeshProUGUI>();
                textAtk = ob.transform.Find("textAtk").GetComponent<TextMeshProUGUI>();
                textDef = ob.transform.Find("textDef").GetComponent<TextMeshProUGUI>();
                ButtonAccept = ob.transform.Find("ButtonAccept").GetComponent<Button>();
                ButtonCancel = ob.transform.Find("ButtonCancel").GetComponent<Button>();

                ButtonImage = ob.transform.Find("ButtonCardIcon").GetComponent<Button>();

            } catch (Exception e) {
                Debug.Log("Failed to get some text objects!" + e.ToString());
                throw new Exception("Trying to find objects not inside the view");//an extra check 

            }//end try and catch 


            //set the texts
            textOtherId.text = "" + mData[i]["id"];
            textGuildId.text = "" + mData[i]["guild_id"]; 

            textName.text = "" + mData[i]["name"];
            textAtk.text = "<color=yellow>ATK: </color>" + mData[i]["atk"];
            textDef.text = "<color=yellow>DEF: </color>" + mData[i]["def"];
            textLevel.text = "<color=yellow>LEVEL: </color>" + mData[i]["level"]; 


            //get the card image 
            string cardImage = "" + mData[i]["profile_img"];
            //get the image 
            Image btnImage = ButtonImage.GetComponent<Image>();
            //get the sprite  
            Sprite btnSprite = CardManager.cardManager.getFCardSpriteThumbnail(cardImage);
            //set the image 
            btnImage.sprite = btnSprite;


            //set on event click: on cancel button 
            ButtonCancel.onClick.AddListener(
             delegate () {
                 // The ids are read from the row's labels at click time. Each loop pass declares
                 // fresh locals, so every listener sees its own row.
                 onClickCancelInvite(textOtherId.text, textGuildId.text, ob);
             }
           );


            //set on event click: on confirm button 
            ButtonAccept.onClick.AddListener(
            delegate () {
                onClickAcceptInvite(textOtherId.text, textGuildId.text, ob);
            }
          );




            //set on event click: view profile 
            ButtonImage.onClick.AddListener(
             delegate () {
                 onClickViewProfile(textOtherId.text, ButtonImage);
             }
           );


            // Passing false keeps the prefab's local layout instead of keeping its world position
            // under the scroll body.
            ob.transform.SetParent(scrollBody.transform, false);

            //add the game obj to our list 
            listItems.Add(ob);

        }//end for 

    }//end method 









    /**
    * Onclick: accept incoming recruit 
    * 
    * @param string data 
    * @return void 
    */
    void onClickAcceptInvite(string pOtherId, string pGuildId, GameObject pGameObject) {
        string uid = "" + FastDataManager.fastData.USERGAMEID; 
        string oid = pOtherId; 
        string token = FastDataManager.fastData.SESSION; 
        // The ids are taken when the row is clicked and passed to the coroutine, which uses these
        // copies.
        StartCoroutine(FAcceptInvite(uid, oid, token, pGuildId, pGameObject));
    }//end method 



    /**
    * Accept an incoming recruit 
    * 
    * @param string play data   
    * @return void
    */
    public IEnumerator FAcceptInvite(string pUserid, string pOtherid, string pToken, string pGuildId, GameObject pGameObject) {//begin accept invite 
        //possible error responses from the server  
        string error_invaild_user = "invaild_user";
        string error_no_acesss = "no_access"; 
        string success_success = "success"; 
        string error_guild_full = "guild_full"; 
        string error_already_in_guild = "already_in_guild"; 
        string error_no_permission = "no_permission"; 
        string error_banned = "banned_to_join"; 
        string error_server = "server_error"; 

        string host = "/secure_api/guild/accept_guild_invite.php?";
        //url to FAcceptInvite 
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid + 
            "&token=" + pToken + "&guildid=" + pGuildId;

        //start spinner
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        //perform a get request to the server
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;  //set timeout 
        
        //send the requests 
        yield return www1.Send(); 

        //end the spinner, finished waiting for result from server 
        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www1.isError) {//If an error occured 
            GameOffManage.gamemanage.OnHostError(); 
            yield break;
        }


        //the object used to save the response 
        JsonData mData = null; 

        try {//perform a parse of json data 
            // A transport error still reaches this parse, and an unreadable body ends in the catch
            // below.
            mData = JsonMapper.ToObject(www1.downloadHandler.text); 

            // A success is also sent under the "error" key, so a reply without that key counts as
            // a failure.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {//begin if block 
                //get the value of the error 
                string mValue = (string)mData["error"]; 

                if (mValue == error_invaild_user) {//invaild user 
                    //throw the back to login 
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);

                } else if (mValue == error_server) {//guild error 
                    //get the error 
                    string title = mData["s_title"].ToString();
                    // For server_error the server sends its own title and text in s_title and
                    // s_text.
                    string text = mData["s_text"].ToString(); 

                    FMessageBox.mb.Show_MessageBoxInfo(title, text, passCanvas); 

                } else if (mValue == error_banned) {//banned to join guild again 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorGuildCdTitle, DataErrors.dataError.ErrorGuildCdBody, passCanvas);

                }else if (mValue == error_already_in_guild) {//player is in a guild 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorAlreadyInGuildTitle, DataErrors.dataError.ErrorAlreadyInGuildBody, passCanvas);
                 
                } else if (mValue == error_guild_full) {//guild is full 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorGuildMaxTitle, DataErrors.dataError.ErrorGuildMaxBody, passCanvas);
                
                } else if (mValue == error_no_permission) {//no persmisson 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorPermissionTitle, DataErrors.dataError.ErrorPermissionBody, passCanvas);

                } else if (mValue == error_no_acesss) {//no access 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);

                } else if (mValue == success_success) {//app was successful

                    // The row is destroyed and also dropped from listItems, so the next refresh
                    // does not try to destroy it again.
                    Debug.Log("success");

                    //remove this row
                    GameObject.Destroy(pGameObject);
                    //remove the listitem 
                    listItems.Remove(pGameObject); 


                    //show a success message 
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorGuildNewMemberTitle, DataErrors.dataError.ErrorGuildNewMemberBody, passCanvas);


                } else {//an error occured 

                   //show a message to the player 
                   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                }//end if 

            } else {//there is no error 

                //show a message to the player 
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);

            }//end if 

        } catch (Exception e) {//there was an error 

            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
            Debug.Log("failed to parse json: " + e.ToString()); 

        }

    }//end coroutine 








    /**
    * Onclick: cancel incoming recruit 
    * 
    * @param string pOtherId
    * @return void 
    */
    void onClickCancelInvite(string pOtherId, string pGuildId, GameObject pGameObject) {
        string uid = "" + FastDataManager.fastData.USERGAMEID; 
        string oid = pOtherId; 
        string token = FastDataManager.fastData.SESSION; 

        // Nothing is sent unless the player confirms; the ids are captured now and used when the
        // callback runs.
        FMessageBox.mb.Show_ConfirmMessageBox("", "Are you sure?", passCanvas, (string pString) => {//on act

            StartCoroutine(FCancelInvite(uid, oid, token, pGuildId, pGameObject));

        });
    }//end method 




    /**
    * Cancel incoming invite 
    * 
    * @param string pUserid
    * @param string pOtherId
    * @param string pToken 
    * @param string pGuildId 
    * @param GameObject pGameObject     
    * @return void
    */
    public IEnumerator FCancelInvite(string pUserid, string pOtherid, string pToken, string pGuildId, GameObject pGameObject) {//begin cancelinvite
        //possible error responses from the server  
        string error_invaild_user = "invaild_user"; 
        string error_no_acesss = "no_access"; 
        string success_success = "success"; 
        string error_no_permission = "no_permission"; 

        string host = "/secure_api/guild/cancel_guild_invite.php?";
        //url to cancel 
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid +
            "&token=" + pToken + "&guildid=" + pGuildId; 

        //start spinner
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        //perform a get request to the server
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;  //set timeout 
        
        //send the requests 
        yield return www1.Send(); 

        //end the spinner, finished waiting for result from server 
        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www1.isError) {//If an error occured 
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        //the object used to save the response 
        JsonData mData = null; 

        try {//perform a parse of json data 
            // As in the accept flow, a transport error still falls through to parsing the body.
            mData = JsonMapper.ToObject(www1.downloadHandler.text); 

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {//begin if block 
                //get the value of the error 
                string mValue = (string)mData["error"]; 

                // Here too a success arrives under the "error" key, so the success branch must
                // stay inside this block.
                if (mValue == error_invaild_user) {//invaild user 
                    //throw the back to login 
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);

                }else if (mValue == error_no_acesss) {//no access 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas); 

                } else if (mValue == error_no_permission) {//no persmisson 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorPermissionTitle, DataErrors.dataError.ErrorPermissionBody, passCanvas);

                } else if (mValue == success_success) {//app was successful

                    Debug.Log("success");

                    //remove this row
                    GameObject.Destroy(pGameObject);
                    //remove the listitem 
                    listItems.Remove(pGameObject); 

                } else {//an error occured 

                   //show a message to the player 
                   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                }//end if 

            } else {//there is no error 

                //show a message to the player 
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);

            }//end if 

        } catch (Exception e) {//there was an error 

            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
            Debug.Log("failed to parse json: " + e.ToString()); 

        }//end try and catch 

    }//end coroutine 







    /**
    * Onclick: show the profile of the current user
    * 
    * @param string pOtherId, index of user 
    * @param Button pButtonProfile 
    * @return void
    */
    void onClickViewProfile(string pIndex, Button pButtonProfile) {//begin viewProfile 
        string uid = "" + FastDataManager.fastData.USERGAMEID; 
        string oid = pIndex; 
        string token = FastDataManager.fastData.SESSION;
        //execute coroutine 
        StartCoroutine(FShowProfile(uid, oid, token));
    }



    /**
    *  Show the profile information of the current player 
    * 
    *  @param string a user game id 
    *  @param string another user's game id 
    *  @param string a token 
    *  @return IEnumerator  
    */
    public IEnumerator FShowProfile(string pUserid, string pOtherid, string pToken) {//start coroutine

        string error_invaild_user = "invaild_user"; 
        string error_no_access = "no_access"; 
        string success_success = "success"; 
        string error_no_profile_found = "no_profile_found"; 

        string host = "/secure_api/profile/userprofile_popup.php?";
        //url to FShowProfile 
        string pUrl = FastLinks.fastLink.HOST + host + "&userid=" + pUserid  + "&otherid=" + pOtherid + "&token=" + pToken;

        //start spinner
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        //perform a get request to the server
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;  //set timeout 
        
        //send the requests 
        yield return www1.Send(); 

        //end the spinner, finished waiting for result from server 
        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        // yield break ends the coroutine here, so a failed request never reaches the parse.
        if (www1.isError) {//If an error occured  
            GameOffManage.gamemanage.OnHostError();
            yield break; 
        }///end if
    
      
        try {//perform a parse of json data 
            mData = LitJson.JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {//begin if block 
                //get the value of the error 
                string mValue = (string)mData["error"]; 

                // In this popup flow an invalid user only gets a message box and is not sent back
                // to login.
                if (mValue == error_invaild_user) {//invaild user 
                    //Show invaild messageox 
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle, DataErrors.dataError.ErrorInvaildBody, passCanvas);

                } else if (mValue == error_no_access) {//no access 

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);

                }else if (mValue == error_no_profile_found) {//no profile found 
                    
                    //show no profile yet message to the user 
                    string errorTitle = "No Profile"; 
                    string errorBody = "This user does not have a profile yet"; 

                    FMessageBox.mb.Show_MessageBoxInfo(errorTitle, errorBody, passCanvas); 

                }else if (mValue == success_success) {//success 

                    // Each value is joined onto an empty string, so numbers and other JSON types
                    // end up as their text form.
                    string name = "" + mData["name"];
                    string level = "" + mData["level"];
                    string type = "" + mData["type"];
                    string fp_gained = "" + mData["fp_gained"];
                    string progress = "" + mData["progress"];
                    string battlelog = "" + mData["battlelog"];
                    string winrate = "" + mData["winrate"];
                    string sb_points = "" + mData["sb_points"];
                    string guild_record = "" + mData["guild_record"];
                    string con_wins = "" + mData["con_wins"];
                    string eternals = "" + mData["eternals"];
                    string max_eternals = "" + mData["max_eternals"];
                    string energy_recharge = "" + mData["energy_recharge"];

                    //create an instance of the prefab popup 
                    GameObject ob = GameObject.Instantiate(passProfilePopup) as GameObject;
                    // The popup is placed under the screen canvas without keeping its world
                    // position, so it uses the prefab's own layout.
                    ob.transform.SetParent(passCanvas.transform, false);
                    //get the child gameoject on index zero 
                    GameObject subOb = ob.transform.GetChild(0).gameObject;

                    //try to find all the objects inside the child we got
                    try {//search the objects 
                        // All labels are looked up under the first child of the popup, not under
                        // the popup root.
                        Text textName = subOb.transform.Find("textName").GetComponent<Text>();
                        Text textLevel = subOb.transform.Find("textLevel").GetComponent<Text>();
                        Text textType = subOb.transform.Find("textType").GetComponent<Text>();
                        Text textFpGained = subOb.transform.Find("textFpGained").GetComponent<Text>();
                        Text textProgress = subOb.transform.Find("textProgress").GetComponent<Text>();
                        Text textBattleLog = subOb.transform.Find("textBattleLog").GetComponent<Text>();
                        Text textWinRate = subOb.transform.Find("textWinRate").GetComponent<Text>();
                        Text textSBPoints = subOb.transform.Find("textSBPoints").GetComponent<Text>();
                        Text textAffRecord = subOb.transform.Find("textAffilitationRecord").GetComponent<Text>();
                        Text textConsWinsRecord = subOb.transform.Find("textConsecutiveWinsRecord").GetComponent<Text>();
                        Text textEternals = subOb.transform.Find("textEternals").GetComponent<Text>();
                        Text textMaxEternals = subOb.transform.Find("textMaximumEternals").GetComponent<Text>();
                        Text textEnergyRecharge = subOb.transform.Find("textEnergyRecharge").GetComponent<Text>();

                        Button ButtonX = subOb.transform.Find("buttonX").GetComponent<Button>();

                        //set on event click on the x button 
                        ButtonX.onClick.AddListener(
                        delegate () {//close the popup 
                            // The closure captures the popup root, so closing it removes the whole
                            // popup, child included.
                            ProfileButton_X(ob);
                        }
                       );//end button 

                        //set the text values  
                        textName.text = name;
                        textLevel.text = level;
                        textType.text = type;
                        textFpGained.text = fp_gained;
                        textProgress.text = progress;
                        textBattleLog.text = battlelog;
                        textWinRate.text = winrate;
                        textSBPoints.text = sb_points;
                        textAffRecord.text = guild_record;
                        textConsWinsRecord.text = con_wins;
                        textEternals.text = eternals;
                        textMaxEternals.text = max_eternals;
                        textEnergyRecharge.text = energy_recharge;

                    } catch (Exception e) {//catch the error

                        // The outer catch takes this exception and shows the generic host error
                        // instead.
                        throw new Exception("There are missing texts on the prefab provided for popup ui: " + e.ToString());

                    }//end try and catch 

                } else {//an error occured 

                   //show a message to the player 
                   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                }//end if 
            }//end if

        } catch (Exception e) {//catch the error 

            //show a message to the player 
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
            Debug.Log("failed to parse json: " + e.ToString()); 

        }//end try and catch 
    }//end coroutine 






    /**
    * Onclick:  close the profile popup 
    * 
    * @param GameObject pProfilePopup, the popup thats should be closed 
    * @return void 
    */
    void ProfileButton_X(GameObject pProfilePopup) {//begin Profilebuttonx 
        //destroy the popup 
        GameObject.Destroy(pProfilePopup); 
    }//end method 


}//end class 
