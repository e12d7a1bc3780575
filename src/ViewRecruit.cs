/*
 * Lists players that a guild can recruit, and lets the user invite them or view their profile.
 * Start checks the inspector references and asks the server for a default list. A search call
 * repeats the request with the typed text. Each list request destroys the previous rows, fetches
 * JSON with the session token, and routes server error codes to message boxes or the shared login
 * and host handlers; otherwise it builds one row per entry under the scroll body. Each row's
 * invite button and card icon start their own coroutines. One swaps the row's Invite button for
 * Sent; the other spawns a profile popup that its X button destroys. The fields searchType,
 * txtSearch and listItems carry state between list requests, and passCanvas hosts every spinner,
 * message box and popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using LitJson;  

public class ViewRecruit : MonoBehaviour
{
  /// <summary>
  /// Parent of the spawned result rows; rows are attached with worldPositionStays false so they
  /// take this container's layout.
  /// </summary>
  public RectTransform scrollBody;
  /// <summary>
  /// Template cloned once per result; it must contain children named textOtherId, textGuildId,
  /// textName, textLevel, textAtk, textDef, ButtonInvite, ButtonSent and ButtonCardIcon, or
  /// processListData throws.
  /// </summary>
  public GameObject rowDesign;
  /// <summary>
  /// Shown when the server answers no_users_found and hidden again each time a list is built; Start
  /// does not check it for null.
  /// </summary>
  public GameObject no_item_ui;
  /// <summary>
  /// Profile popup prefab; its first child must hold the named text fields and a buttonX button.
  /// </summary>
  public GameObject passProfilePopup;
  public GameObject passCanvas;
  public Text textSearch;
  /// <summary>
  /// Last search text sent; it stays unset until ViewRecruitBegin copies it, so the request started
  /// from Start sends an empty search value.
  /// </summary>
  private string txtSearch;
  private SwitchScene sceneSwitch;

  /// <summary>
  /// Query type sent with every list request; it starts as "suggest" and is switched to "u_search"
  /// by the first ViewRecruitBegin call, even one rejected for being too short, and never switches
  /// back.
  /// </summary>
  private string searchType = "suggest";
  /// <summary>
  /// Rows spawned by the latest list, kept so the next request can destroy them.
  /// </summary>
  private List<GameObject> listItems = new List<GameObject>();
  /// <summary>
  /// Scene opened after a no_permission answer; Start refuses to run while it still holds "none".
  /// </summary>
  public string mRedirectSceneName = "none";

  /// <summary>
  /// An exception thrown here ends Start before the first request, so a missing reference shows up
  /// as an error instead of an empty list.
  /// </summary>
  void Start(){
    if (passProfilePopup == null) {
      throw new System.Exception("Please provide prefab for profile view");
    }

    if (textSearch == null) {
      throw new System.Exception("Please attach text search field");
    }

    if (mRedirectSceneName == "none"){
      throw new System.Exception("enter vaild scene name to redirect");
    }

    if (rowDesign == null) {
      throw new System.Exception("Please provide prefab for result data");
    }

    if (scrollBody == null) {
      throw new System.Exception("Scroll body is null, please set!");
    }

    // SwitchScene must sit on the same GameObject; it is used only in the no_permission callback.
    sceneSwitch = GetComponent<SwitchScene>();
    StartCoroutine(DoViewRecruit());
  } 

  /// <summary>
  /// Handler for the search action; the "" + prefix turns the field's text into a string copy
  /// before the length check.
  /// </summary>
  public void ViewRecruitBegin(){
    txtSearch = ""+textSearch.text;
    searchType = "u_search";

    // Example: "ab" has length 2, so a message box is shown and no request is made, but searchType
    // has already become "u_search".
    if (txtSearch.Length < 3){
      FMessageBox.mb.Show_MessageBoxInfo("Search Error","Please enter min of 3 characters to search for members",passCanvas,null);
      return;
    }

    StartCoroutine(DoViewRecruit());
  }

  IEnumerator DoViewRecruit(){
    // Old rows are destroyed before the request so results never pile up across searches; Destroy
    // takes effect at the end of the frame.
    for (int i = 0; i < listItems.Count; i++) {
      GameObject obj = listItems [i];
      Destroy (obj);
    }

    listItems.Clear ();

    string uid = "" + FastDataManager.fastData.USERGAMEID;
    string token = FastDataManager.fastData.SESSION;
    string host = "/secure_api/guild/view_recruit.php?";
    string pUrl = FastLinks.fastLink.HOST + host + "type="+searchType +"&search="+txtSearch+"&userid=" + uid + "&token=" + token;
    // The spinner is removed right after the request finishes, before the outcome is checked, so
    // it is cleared on both the error and success paths.
    GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

    UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
    www1.timeout = PlayerStatus.TIMEOUT;
    yield return www1.Send();

    FMessageBox.mb.EndSpinner(ob_spinner);
    // isError covers transport failures only; an error code sent back by the server arrives as
    // normal text and is handled in processData.
    if (www1.isError) {
      GameOffManage.gamemanage.OnHostError();
    } else {
      string mResult = www1.downloadHandler.text;
      processData(mResult);
    }
  }

  /// <summary>
  /// The presence of an "error" key decides between error handling and building the list. Any
  /// exception, whether from parsing, from the string cast, or thrown by processListData for a
  /// malformed row, ends in the catch and shows the generic host error.
  /// </summary>
  void processData(string pJsonData){ 
    string errorNoUserFound = "no_users_found";
    string errorInvaildUser = "invaild_user";
    string errorNoAccess = "no_access"; 
    string errorPermission = "no_permission";
		string errorShortSearch = "search_short";

    JsonData data;
    try {
      data = JsonMapper.ToObject(pJsonData); 
      if (FMessageBox.mb.JsonDataContainsKey(data, "error")) {
        // The cast throws if the error value is not a JSON string, which sends control to the
        // catch below.
        string mErrorValue = (string)data["error"];
        if (mErrorValue == errorInvaildUser) {
          GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
        } else if (mErrorValue == errorShortSearch){
					FMessageBox.mb.Show_MessageBoxInfo("Search Error", "Please enter min of 3 characters to search for members", passCanvas, null);
				}else if (mErrorValue == errorNoAccess) {
          FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,passCanvas,null);
        } else if (mErrorValue == errorNoUserFound) {
          no_item_ui.SetActive (true);
        } else if (mErrorValue == errorPermission) {
          // The lambda runs when the message box is dismissed and leaves this scene for
          // mRedirectSceneName.
          FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorPermissionTitle,DataErrors.dataError.ErrorPermissionBody,passCanvas,(xx) => {
            sceneSwitch.OpenScene(mRedirectSceneName);
          });
        } else { //show generic error
          FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,null);
        }
        
      } else {
        processListData(data);
      }
    } catch (System.Exception e) {
      FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,null);
      Debug.Log("expection: " + e);
    }
  }

  /// <summary>
  /// Expects mData to be a JSON array whose elements carry id, guild_id, name, atk, def, level,
  /// profile_img and request_status. An empty array yields no rows and still hides the no-results
  /// panel.
  /// </summary>
  void processListData(JsonData mData){
    no_item_ui.SetActive (false);
    for (int i = 0; i < mData.Count; i++) {
      // The clone is activated explicitly, so the template itself can stay inactive in the scene.
      GameObject new_obj = Instantiate(rowDesign);
      new_obj.SetActive (true);

      Text textOtherId = null;
      Text textGuildId = null;
      TextMeshProUGUI textName = null;
      TextMeshProUGUI textLevel = null;
      TextMeshProUGUI textAtk = null;
      TextMeshProUGUI textDef = null;
      Button btnInvite = null;
      Button btnSent = null;
      Button btnCardIcon = null;

      // Find returns null for a missing child, so GetComponent then throws. The rethrown exception
      // reaches processData's catch, which shows the host error.
      try {
        textOtherId = new_obj.transform.Find ("textOtherId").GetComponent<Text> ();
        textGuildId = new_obj.transform.Find ("textGuildId").GetComponent<Text> ();
        textName = new_obj.transform.Find ("textName").GetComponent<TextMeshProUGUI> ();
        textLevel = new_obj.transform.Find ("textLevel").GetComponent<TextMeshProUGUI> ();
        textAtk = new_obj.transform.Find ("textAtk").GetComponent<TextMeshProUGUI> ();
        textDef = new_obj.transform.Find ("textDef").GetComponent<TextMeshProUGUI> ();
        btnInvite = new_obj.transform.Find ("ButtonInvite").GetComponent<Button>();
        btnSent = new_obj.transform.Find ("ButtonSent").GetComponent<Button>();
        btnCardIcon = new_obj.transform.Find ("ButtonCardIcon").GetComponent<Button>();
      } catch (System.Exception e) {
        Debug.Log ("Failed to get some text objects!" + e);
        throw new System.Exception("Trying to find objects not inside the view");
      }

      textOtherId.text = "" + mData [i] ["id"];
      textGuildId.text = "" + mData [i] ["guild_id"];
      textName.text = "" + mData [i] ["name"];
      // TextMeshPro rich-text color tags tint only the label; the value itself is appended as
      // plain text.
      textAtk.text = "<color=yellow>ATK:</color> " + mData [i] ["atk"];
      textDef.text = "<color=yellow>DEF:</color> " + mData [i] ["def"];
      textLevel.text = "<color=yellow>LEVEL:</color> " + mData [i] ["level"];

      string mImageUrlCard = "" + mData [i] ["profile_img"];
      Image mImgCard = btnCardIcon.GetComponent<Image>();
      // The card thumbnail sprite comes from CardManager, keyed by the profile_img value.
      Sprite mSprite = CardManager.cardManager.getFCardSpriteThumbnail(mImageUrlCard);
      mImgCard.sprite = mSprite;
      
      string requestStatus = "" + mData [i] ["request_status"];
      // Only the exact text "true" marks an invite as already sent; any other value shows the
      // Invite button.
      if (requestStatus == "true") {
        btnInvite.gameObject.SetActive (false);
        btnSent.gameObject.SetActive (true);
      } else {
        btnInvite.gameObject.SetActive (true);
        btnSent.gameObject.SetActive (false);
      }
      // The locals are declared inside the loop body, so each lambda captures its own row's
      // objects. The ids are read from the row texts at click time.
      btnInvite.onClick.AddListener (delegate {
				onClickSendInvite (textOtherId.text, textGuildId.text, btnInvite, btnSent);
			});
				
			btnCardIcon.onClick.AddListener (delegate {
				onClickViewProfile (textOtherId.text, btnCardIcon);
			});

      // worldPositionStays false keeps the prefab's local layout under the scroll body.
      new_obj.transform.SetParent (scrollBody.transform, false);
      listItems.Add (new_obj);
    }
  }

  /// <summary>
  /// The user id and session are read at click time, so a refreshed session is used.
  /// </summary>
  void onClickSendInvite(string pOtherId, string pGuildId, Button pButtonAdd,Button pButtonSent){
    string uid = "" + FastDataManager.fastData.USERGAMEID;
    string slave_id = pOtherId;
    string token = FastDataManager.fastData.SESSION;

    StartCoroutine(FSendInvite (uid, slave_id, token, pGuildId, pButtonAdd, pButtonSent));
  }

  /// <summary>
  /// This endpoint reports every outcome, including "success", under the "error" key. A response
  /// without that key is treated as invalid and shows the host error. Both success and
  /// already_sent_invite hide the Invite button and show Sent, so the row matches the server state
  /// either way.
  /// </summary>
  public IEnumerator FSendInvite(string pUserid, string pOtherid, string pToken, string pGuildId, Button pButtonAdd, Button pButtonSent){
    string errorInvaildUser = "invaild_user";
    string errorNoAccess = "no_access";
    string successSuccess = "success";
    string errorAlreadySent = "already_sent_invite";
    string errorServer = "server_error";

    string host = "/secure_api/guild/send_guild_invite.php?";
    string pUrl = FastLinks.fastLink.HOST + host + "userid="+pUserid +"&otherid="+pOtherid+"&token="+pToken +"&guildid="+pGuildId;
    GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
    UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
    www1.timeout = PlayerStatus.TIMEOUT;
    yield return www1.Send();
    FMessageBox.mb.EndSpinner(ob_spinner);
    if (www1.isError) {
      GameOffManage.gamemanage.OnHostError();
    } else {
      string mResult = www1.downloadHandler.text;
      JsonData data;
      try {
        data = JsonMapper.ToObject(mResult);
        if (FMessageBox.mb.JsonDataContainsKey(data, "error")) {
          string errorValue = (string)data ["error"];
          if (errorValue == errorInvaildUser) {
            GameOffManage.gamemanage.OnLoginInvaild(mResult);
          }else if (errorValue == errorServer){
						// For server_error the server supplies the message box title and body
						// itself, in s_title and s_text.
						string xTitle = data["s_title"].ToString();
						string xBody = data["s_text"].ToString();
            FMessageBox.mb.Show_MessageBoxInfo(xTitle,xBody,passCanvas,null);
					} else if (errorValue == errorAlreadySent) {
						Debug.Log ("error already sent request");
						pButtonAdd.gameObject.SetActive (false);
						pButtonSent.gameObject.SetActive (true);
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorAlreadySentTitle,DataErrors.dataError.ErrorAlreadySentBody,passCanvas,null);
          } else if (errorValue == errorNoAccess) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,passCanvas,null);
          }else if (errorValue == successSuccess) {
              Debug.Log("success");
              pButtonAdd.gameObject.SetActive(false);
              pButtonSent.gameObject.SetActive(true);
              FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.SuccessInviteSentTitle,DataErrors.dataError.SuccessInviteSentBody,passCanvas,null);
          } else {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,null);
				}} else { //no error object then invaild data
          FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,null);
				}
			} catch (System.Exception e) {
        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,null);
				Debug.Log ("failed to parse json: " + e);
		 }
		}
	}

	/// <summary>
	/// Called from a row's card icon; pIndex is the other player's id taken from that row's
	/// textOtherId.
	/// </summary>
	void onClickViewProfile(string pIndex, Button pButtonProfile){
    string uid = "" + FastDataManager.fastData.USERGAMEID;
    string slave_id = pIndex;
    string token = FastDataManager.fastData.SESSION;

    StartCoroutine(FShowProfile (uid, slave_id, token));
  }


  /// <summary>
  /// Fetches another player's profile and builds the popup. Unlike the list and invite requests,
  /// invaild_user here only shows a message box and does not call OnLoginInvaild. An error value of
  /// "success" is the only path that creates UI.
  /// </summary>
  public IEnumerator FShowProfile(string pUserid, string pOtherid, string pToken){
    string errorInvaildUser = "invaild_user";
    string errorNoAccess = "no_access";
    string successSuccess = "success";
    string errorNoProfile = "no_profile_found";

    string host = "/secure_api/profile/userprofile_popup.php?";
    string pUrl = FastLinks.fastLink.HOST + host + "&userid="+pUserid +"&otherid="+pOtherid+"&token="+pToken;
    GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
    UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
    www1.timeout = PlayerStatus.TIMEOUT;
    yield return www1.Send();
    FMessageBox.mb.EndSpinner(ob_spinner);
    if (www1.isError) {
      GameOffManage.gamemanage.OnHostError();
    } else {
      string mResult = www1.downloadHandler.text;
      JsonData data;
      try {
        data = JsonMapper.ToObject(mResult);
        if (FMessageBox.mb.JsonDataContainsKey(data, "error")) {
          string errorValue = (string)data ["error"];
          if (errorValue == errorInvaildUser) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle,DataErrors.dataError.ErrorInvaildBody,passCanvas,null);
          } else if (errorValue == errorNoAccess) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,DataErrors.dataError.ErrorNoAccessBody,passCanvas,null);
          } else if (errorValue == errorNoProfile) {
            string xError = "No Profile";
            string xMsg = "This user does not have a profile yet";
            FMessageBox.mb.Show_MessageBoxInfo(xError,xMsg,passCanvas,null);
          } else if (errorValue == successSuccess) {
            
              // All profile values are turned into strings before the popup is instantiated.
              string name = "" + data ["name"];
              string level = "" + data ["level"];
              string type = "" + data ["type"];
              string fp_gained = "" + data ["fp_gained"];
              string progress = "" + data ["progress"];
              string battlelog = "" + data ["battlelog"];
              string winrate = "" + data ["winrate"];
              string sb_points = "" + data ["sb_points"];
              string guild_record = "" + data ["guild_record"];
              string con_wins = "" + data ["con_wins"];
              string eternals = "" + data ["eternals"];
              string max_eternals = "" + data ["max_eternals"];
              string energy_recharge = "" + data ["energy_recharge"];
            
            // The popup root is parented to passCanvas; its first child is the panel that holds
            // the named fields.
            GameObject ob = Instantiate(passProfilePopup);
            ob.transform.SetParent (passCanvas.transform, false);
            GameObject obst = ob.transform.GetChild (0).gameObject;

            Text textName = null;
            Text textLevel = null;
            Text textType = null;
            Text textFpGained = null;
            Text textProgress = null;
            Text textBattleLog = null;
            Text textWinRate = null;
            Text textSBPoints = null;
            Text textAffilitationRecord = null;
            Text textConsecutiveWinsRecord = null;
            Text textEternals = null;
            Text textMaximumEternals = null;
            Text textEnergyRecharge = null;
            Button ButtonX = null;

            // An exception rethrown here is caught by the outer catch below, so the user sees the
            // generic host error message.
            try {
                textName = obst.transform.Find("textName").GetComponent<Text> ();
                textLevel = obst.transform.Find("textLevel").GetComponent<Text> ();
                textType = obst.transform.Find("textType").GetComponent<Text> ();
                textFpGained = obst.transform.Find("textFpGained").GetComponent<Text> ();
                textProgress = obst.transform.Find("textProgress").GetComponent<Text> ();
                textBattleLog = obst.transform.Find("textBattleLog").GetComponent<Text> ();
                textWinRate = obst.transform.Find("textWinRate").GetComponent<Text> ();
                textSBPoints = obst.transform.Find("textSBPoints").GetComponent<Text> ();
                textAffilitationRecord = obst.transform.Find("textAffilitationRecord").GetComponent<Text> ();
                textConsecutiveWinsRecord = obst.transform.Find("textConsecutiveWinsRecord").GetComponent<Text> ();
                textEternals = obst.transform.Find("textEternals").GetComponent<Text> ();
                textMaximumEternals = obst.transform.Find("textMaximumEternals").GetComponent<Text> ();
                textEnergyRecharge = obst.transform.Find("textEnergyRecharge").GetComponent<Text> ();
                ButtonX = obst.transform.Find("buttonX").GetComponent<Button> ();
                // The listener captures the popup root, not just the panel, so closing removes the
                // whole popup.
                ButtonX.onClick.AddListener (delegate {
                    ProfileButton_X(ob);
                });

                textName.text = name;
                textLevel.text = level;
                textType.text = type;
                textFpGained.text = fp_gained;
                textProgress.text = progress;
                textBattleLog.text = battlelog;
                textWinRate.text = winrate;
                textSBPoints.text = sb_points;
                textAffilitationRecord.text = guild_record;
                textConsecutiveWinsRecord.text = con_wins;
                textEternals.text = eternals;
                textMaximumEternals.text = max_eternals;
                textEnergyRecharge.text = energy_recharge;
            } catch (System.Exception e) {
                throw new System.Exception("There are missing texts on the prefab provided for popup ui: " + e);
            }
          } else {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,null);
        }
			}
		} catch (System.Exception e) {
        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvas,null);
				Debug.Log ("failed to parse json: " + e);
		 }
		}
	}

	/// <summary>
	/// Destroys the popup root handed over by that popup's X button.
	/// </summary>
	private void ProfileButton_X(GameObject pProfilePopup){
		Destroy (pProfilePopup);
	}
}
