/*
 * Lists guilds the player can join and supports searching, viewing members and sending join
 * requests. Start fetches a "suggest" list. ViewGuildListBegin switches mRequestType to "u_search"
 * and fetches again with the typed text, so every later fetch stays in search mode. Each fetch
 * destroys the previous rows and sends a GET with the credentials in the query string. The reply
 * is then either a status in the "error" field or the list itself. On each row, the join button
 * runs FJoinGuild after confirmation and toggles the row's join and sent buttons; the icon button
 * opens a member view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

public class ViewGuildList : MonoBehaviour {

	// Use this for initialization

	public RectTransform scrollBody;
	/// <summary>
	/// Template row cloned per guild. It must have children named textGuildId, textName,
	/// textMembers, ButtonJoin, ButtonSent and ButtonCardIcon.
	/// </summary>
	public GameObject rowDesign;
	public GameObject no_item_ui;
	/// <summary>
	/// Prefab spawned under passCanvas to show one guild's members. It must carry a
	/// _FactionOtherMembers component.
	/// </summary>
	public GameObject passGuildMemberPrefab;

	public Text textSearch;

	public GameObject passCanvas;


    /// <summary>
    /// Null until the first search, so the request from Start sends an empty search value, because
    /// "" + null is "".
    /// </summary>
    string search_text;

	List<GameObject> listItems = new List<GameObject>();

	/// <summary>
	/// Query mode sent as the type parameter: "suggest" for the first load, "u_search" once the
	/// player has searched.
	/// </summary>
	string mRequestType = "suggest";


	void Start () {
		if(rowDesign == null) {
			throw new System.Exception("Please provide prefab for result data");
		}

		if(scrollBody == null) {
			throw new System.Exception("Scroll body is null, please set!");
		}

		if(textSearch == null) {
			throw new System.Exception("Seacrh text can't be null");
		}

		StartCoroutine(DoViewGuildList());
	}


	/// <summary>
	/// Creates a new member panel on every call. The panel is parented under passCanvas before
	/// ViewGuildMembersBegin receives the guild id.
	/// </summary>
	public void ShowGuildMembers(string pid) {

		GameObject newRow = Instantiate(passGuildMemberPrefab);
		        newRow.SetActive(true);

		_FactionOtherMembers z = newRow.GetComponent<_FactionOtherMembers>();

		newRow.transform.SetParent (passCanvas.transform, false);

		z.ViewGuildMembersBegin(pid);
        
	}


	public void ViewGuildListBegin() {

		mRequestType = "u_search";

		search_text = "" + textSearch.text;
		// Input shorter than 3 characters, such as "ab" (length 2), is rejected before any request
		// is sent. The server also answers search_short, which processData handles.
		if(search_text.Length < 3) {

			 FMessageBox.mb.Show_MessageBoxInfo("Search Error", "Please enter min of 3 characters to search for factions", passCanvas);

            return;
		}

		StartCoroutine(DoViewGuildList());
	}


	IEnumerator DoViewGuildList() {


         // Rows are cleared before the request is sent, so the list is empty while the spinner
         // shows and stays empty if the request fails.
         for(int a=0; a < listItems.Count; a++) {

                GameObject rowStd = listItems[a];
                GameObject.Destroy(rowStd);
        }
        listItems.Clear();



		string uid    = "" + FastDataManager.fastData.USERGAMEID;
        string token  = FastDataManager.fastData.SESSION;
        string host    = "/secure_api/guild/list_of_guilds.php?";
        
        // Only the search text is URL-escaped; for example, "a&b" is sent as "a%26b" so it cannot
        // split the query.
        string pUrl = FastLinks.fastLink.HOST+host+"type="+mRequestType+"&userid="+uid+"&token="+token+"&search="+WWW.EscapeURL("" + search_text);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
		
		if(www1.isError) {

			GameOffManage.gamemanage.OnHostError();

		} else {

			string responseJson = www1.downloadHandler.text;

			processData(responseJson);
		}




	}


	/// <summary>
	/// Unlike the guild view, a reply with no "error" key is the success case and is passed whole
	/// to processListData. Any status not listed below ends in the generic host error.
	/// </summary>
	void processData(string pJsonData) {

		string no_guilds    = "no_guilds";
		string invaild_user = "invaild_user";
		string no_access = "no_access";
		string search_short = "search_short";

		LitJson.JsonData super_data = null;

		try {
			
            super_data = JsonMapper.ToObject(pJsonData);

            if(FMessageBox.mb.JsonDataContainsKey(super_data, "error")) {
 
                string decideType = (string)super_data["error"];

                	if(decideType == invaild_user) {		
						GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
					} else if(decideType == search_short) {

                        FMessageBox.mb.Show_MessageBoxInfo("Search Error", "Please enter min of 3 characters to search for factions", passCanvas);

					} else if(decideType == no_access) {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);
					} else if(decideType == no_guilds) {
						// Only this branch turns no_item_ui on; processListData turns it off.
						no_item_ui.SetActive(true);
					}  else {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
					}

            } else {
                  // list data here
                  processListData(super_data);
            }
			


        } catch (Exception e) {

			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
			
			Debug.Log("expection: "+e.ToString());
		}


	}

	/// <summary>
	/// Expects mData to be a JSON array of guild objects.
	/// </summary>
	void processListData(LitJson.JsonData mData) {


		no_item_ui.SetActive(false);

		for(int c=0; c < mData.Count; c++) {

				GameObject newRow = Instantiate(rowDesign);
		        newRow.SetActive(true);


		        

		        Text textGuildId = null;
		        TextMeshProUGUI textName = null;
		        TextMeshProUGUI textMembers = null;
		        Button btnJoin = null;
		        Button btnSent = null;
		        Button btnShowCard = null;


		        // A missing child is rethrown as a generic exception. It reaches the catch in
		        // processData, which shows the host-error box.
		        try {
			        textGuildId = newRow.transform.Find("textGuildId").GetComponent<Text>();
			        textName = newRow.transform.Find("textName").GetComponent<TextMeshProUGUI>();
			        textMembers = newRow.transform.Find("textMembers").GetComponent<TextMeshProUGUI>();
			        btnJoin = newRow.transform.Find("ButtonJoin").GetComponent<Button>();
			        btnSent = newRow.transform.Find("ButtonSent").GetComponent<Button>();
			        btnShowCard = newRow.transform.Find("ButtonCardIcon").GetComponent<Button>();
		        } catch(Exception e) {
		        	Debug.Log("Failed to get some text objects!"+e.ToString());
			        throw new System.Exception("Trying to find objects not inside the view");
		        }


		        textGuildId.text =  "" + mData[c]["id"]; 
		        textName.text = "" + mData[c]["name"] ;
		        textMembers.text = "<color=yellow>Members: </color>"+mData[c]["members"]+""; 

		        string _iconId = "" + mData[c]["icon_id"]; 
		        string _isSent = "" + mData[c]["isSent"]; 

		        Image imgFaction = btnShowCard.GetComponent<Image>();


		        // Icon ids must be integers. A parse failure stops the loop, and rows already
		        // added stay in place.
		        imgFaction.sprite = GetIconSprite(int.Parse(_iconId));


		        // Only the exact text "true" selects the sent state; any other value shows the
		        // join button.
		        if(_isSent == "true") {
	 				btnJoin.gameObject.SetActive(false);
	 				btnSent.gameObject.SetActive(true);
		        } else {
	 				btnJoin.gameObject.SetActive(true);
	 				btnSent.gameObject.SetActive(false);
		        }




		        // Each lambda captures this iteration's textGuildId and buttons, so every row acts
		        // on its own guild. The id is read from the label when the button is clicked.
		        btnJoin.onClick.AddListener(()=> {

						onClickJoin(textGuildId.text, btnJoin, btnSent, newRow);

		        	});
		        btnShowCard.onClick.AddListener(()=> {

						ShowGuildMembers(textGuildId.text);

		        	});

		        newRow.transform.SetParent (scrollBody.transform, false);
		        listItems.Add(newRow);
				

		}

	}

	/// <summary>
	/// Credentials are read when the row is clicked, but the request starts only from the confirm
	/// callback.
	/// </summary>
	void onClickJoin(string pGuildId, Button pBtnJoin, Button pBtnSent, GameObject pGameObject) {


		string uid    = "" + FastDataManager.fastData.USERGAMEID;
        string token  = FastDataManager.fastData.SESSION;

       FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure?", passCanvas, delegate(string ax) {
        
        StartCoroutine(FJoinGuild(uid, token, pGuildId, pBtnJoin, pBtnSent, pGameObject));

		});
	}


	Sprite GetIconSprite(int pid) {


        string iconUrl  = "FactionIcons/"+pid;

        Sprite _sprite = Resources.Load<Sprite>(""+iconUrl);
       

        return _sprite;
    }




/// <summary>
/// Sends a join request for one guild as a GET and updates only the buttons passed in for that row.
/// </summary>
public IEnumerator FJoinGuild(string pUserid, string pToken,  string pGuildId, Button pBtnJoin, Button pBtnSent, GameObject pGameObject) {

		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorAlreadySent = "already_sent_invite";
		string errorFullGuild = "guild_full";
		string errorInGuild = "already_in_guild";
		string errorBanned = "banned_to_join";
		

		 string host_  = "/secure_api/guild/send_join_guild_request.php?";
        string pURL   = FastLinks.fastLink.HOST+host_+"userid="+pUserid+"&token="+pToken+"&guildid="+pGuildId;
        

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);


        UnityWebRequest www1 = UnityWebRequest.Get(pURL);
        www1.timeout = PlayerStatus.TIMEOUT;

        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

     
        LitJson.JsonData mData = null;


		if(www1.isError) {

			GameOffManage.gamemanage.OnHostError();
			// yield break ends the coroutine here, so the parse below never sees the body of a
			// failed request.
			yield break;	
		}  

		try {
			mData = LitJson.JsonMapper.ToObject(www1.downloadHandler.text);

			if(FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
 
 				string decideMessage = (string)mData["error"];

 				// already_sent_invite and success both end in the sent state, so a repeated
 				// request looks the same to the player as a new one.
 				if(decideMessage == errorInvaildUser) {
 					GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
 				} else if(decideMessage == errorAlreadySent) {
 					// show pBtnSent, hide pBtnJoin
 					pBtnJoin.gameObject.SetActive(false);
	 				pBtnSent.gameObject.SetActive(true);

 				} else if(decideMessage == errorBanned) {

 					// banned_to_join is shown with the ErrorGuildCd title and body.
 					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorGuildCdTitle, DataErrors.dataError.ErrorGuildCdBody, passCanvas);

 				} else if(decideMessage == errorInGuild) {

 					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorAlreadyInGuildTitle, DataErrors.dataError.ErrorAlreadyInGuildBody, passCanvas);
 				} else if(decideMessage == errorFullGuild) {

 					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorGuildMaxTitle, DataErrors.dataError.ErrorGuildMaxBody, passCanvas);
 				} else if(decideMessage == errorNoAccess) {
 					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);
 				} else if(decideMessage == successSuccess) {
 					// show pBtnSent, hide pBtnJoin
 					pBtnJoin.gameObject.SetActive(false);
	 				pBtnSent.gameObject.SetActive(true);

 				} else {
 					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
 				}

			} else {
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
			}

		} catch (Exception e) {

			Debug.Log("failed to parse json: "+e.ToString());
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);

		}

	}




}
