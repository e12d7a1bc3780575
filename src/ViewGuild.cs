/*
 * Shows the player's own guild (called a faction in the UI text). Start checks the required
 * inspector fields, then sends a GET with the user id and session token and fills in the name,
 * faction text and icon. The server puts its outcome in the JSON "error" field, and "success" is
 * one of its values, so every response handler branches on that field. A "no_guild" reply sends
 * the player to the scene in mRedirectSceneName through the SwitchScene component on the same
 * object. Buttons start the rename and battle-history coroutines, which POST a form instead;
 * history rows are cloned from a template and tracked in listItems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

using System.Security.Cryptography;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class ViewGuild : MonoBehaviour {

     public GameObject passCanvas;
     public GameObject sceneBattleHistory;
     public GameObject sceneBattleInfo;
     public GameObject uiNoBattles;
     public GameObject sceneRename;

     /// <summary>
     /// Row template cloned once per battle-history entry. processBattleData looks up its children
     /// by name, so it must have TextName, TextPoints, TextTime and ButtonInfo.
     /// </summary>
     public GameObject passItemDesign;
     /// <summary>
     /// Parent of the cloned history rows.
     /// </summary>
     public RectTransform passScoll;

     public TextMeshProUGUI textFactionData;
     public TextMeshProUGUI textName;
     public TextMeshProUGUI textInfoSceeneText;

     public InputField inputNewGuildName;
     public Image imgIcon;

     SwitchScene switchScene;


    /// <summary>
    /// Scene to open when the server reports that the player has no guild. The literal "none"
    /// counts as unset and makes Start throw.
    /// </summary>
    public string mRedirectSceneName = "none";


	/// <summary>
	/// History rows created by processBattleData, kept so that the next load can destroy them
	/// before it adds new ones.
	/// </summary>
	List<GameObject> listItems = new List<GameObject>();


	// Use this for initialization
	void Start () {


		// These guards run before any request, so a misconfigured scene fails when it loads rather
		// than when a response arrives.
		if(mRedirectSceneName == "none") {
		  throw new System.Exception("Please enter a vaild redirect scene name");
		}

		if(textFactionData == null) {
		  throw new System.Exception("textFactionData can't be null");
		}

		if(textName == null) {
		  throw new System.Exception("textName can't be null");
		}

		// Must be set before ViewGuildBegin runs, because the no_guild branch of processData calls
		// OpenScene on it.
		switchScene = this.GetComponent<SwitchScene>();	

		ViewGuildBegin();
		
	}


	/// <summary>
	/// Public entry point that restarts the fetch. Each call starts its own coroutine.
	/// </summary>
	public void ViewGuildBegin() {
		StartCoroutine(DoViewGuild());
	}

	IEnumerator DoViewGuild() {

		string uid    = "" + FastDataManager.fastData.USERGAMEID;
        string token  = FastDataManager.fastData.SESSION;
        string host    = "/secure_api/guild/guild_view.php?";
        
        // Credentials go in the query string, giving for example HOST + path +
        // "userid=42&token=abc".
        string pUrl = FastLinks.fastLink.HOST+host+"userid="+uid+"&token="+token;

        // The spinner is closed as soon as the request finishes, before either the error path or
        // the parse path runs, so no branch below has to close it.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
		
		// Network-level failures go to the global host-error handler. Any body that did arrive
		// goes to processData.
		if(www1.isError) {

			GameOffManage.gamemanage.OnHostError();

		} else {

			string responseJson = www1.downloadHandler.text;

			processData(responseJson);
		}

	}


	/// <summary>
	/// Maps the server's status string to a UI action. An unknown status, a missing "error" key and
	/// any parse or cast exception all end in the same generic host-error box.
	/// </summary>
	void processData(string pJsonData) {
		string success = "success";
		string invaild_user = "invaild_user";
		string no_access = "no_access";
		string no_guild = "no_guild";

		LitJson.JsonData super_data = null;

		try {
			
            super_data = JsonMapper.ToObject(pJsonData);

            if(FMessageBox.mb.JsonDataContainsKey(super_data, "error")) {
 
                // The cast throws if "error" is not a JSON string, and the catch below then
                // handles it.
                string decideType = (string)super_data["error"];

                	if(decideType == invaild_user) {		
						GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
					} else if(decideType == no_access) {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);
					} else if(decideType == success) {

						// These fields are cast to string, so the server must send them as JSON
						// strings. icon_id and faction_data use ToString instead, so they may be
						// numbers.
						string _name = (string)super_data["name"];
						string _members = (string)super_data["members"];
						string _fp = (string)super_data["fp"];
						string _winLose = (string)super_data["win_lose"];
						string _icon = super_data["icon_id"].ToString();
						string _faction_flare = super_data["faction_data"].ToString();

						textFactionData.text = _faction_flare;
						textName.text = _name;

						// int.Parse throws on a non-numeric icon_id. The catch then shows the host
						// error, but the name and faction text set above stay on screen.
						imgIcon.sprite = GetIconSprite(int.Parse(_icon));

					} else if(decideType == no_guild) {

                              // No dialog appears on this path; the player is moved straight to
                              // the redirect scene.
                              switchScene.OpenScene(mRedirectSceneName);


                
					} else {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
					}


            } else {
            	FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
            }
			


        } catch (Exception e) {

			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
			
			Debug.Log("expection: "+e.ToString());
		}

	}


    /// <summary>
    /// Builds a Resources path from the id; for example, pid 7 loads "FactionIcons/7".
    /// Resources.Load returns null when no sprite exists at that path.
    /// </summary>
    Sprite GetIconSprite(int pid) {


        string iconUrl  = "FactionIcons/"+pid;

        Sprite _sprite = Resources.Load<Sprite>(""+iconUrl);
       

        return _sprite;
    }





    public void ShowRenameScene() {
    	sceneRename.SetActive(true);
    } 

    public void HideRenameScene() {
    	sceneRename.SetActive(false);
    }

    /// <summary>
    /// The rename request starts only from the confirm callback, and the callback's string argument
    /// is not used.
    /// </summary>
    public void SetNewGuildName() {


	   	FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to change name? this will cost you 1000 gems", passCanvas, delegate(string confirm_string) {
	            
				StartCoroutine(DoRenameGuild());
				
			});
    }

	IEnumerator DoRenameGuild() {


	   string uid    = "" + FastDataManager.fastData.USERGAMEID;
       string token  = FastDataManager.fastData.SESSION;
       // The new name is read when the coroutine starts, which is after confirmation, not when the
       // button was pressed.
       string _name  = inputNewGuildName.text;


       string host    = "/secure_api/guild/guild_rename.php?";
          
       string pUrl = FastLinks.fastLink.HOST + host;
  

      // Unlike the view request, the credentials and the new name travel in a POST form body.
      WWWForm form = new WWWForm(); 
	    
	    form.AddField("userid", uid);
	    form.AddField("token", token);
	    form.AddField("name", _name);

      GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

      UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
      www1.timeout = PlayerStatus.TIMEOUT;

      yield return www1.Send();
      FMessageBox.mb.EndSpinner(ob_spinner);

        
       if (www1.isError) {

             GameOffManage.gamemanage.OnHostError();

       } else {

            string responseJsonData = www1.downloadHandler.text;

            Debug.Log(responseJsonData);

            LitJson.JsonData responseJson = null;

            try {
                    responseJson = JsonMapper.ToObject(responseJsonData);

                    if(FMessageBox.mb.JsonDataContainsKey(responseJson, "error")) {
 
                            string decideType = (string)responseJson["error"];

                            // Uses the same status convention as processData, plus a server_error
                            // case whose title and text come from the response itself.
                            switch(decideType) {		

                                case "success":


                                FMessageBox.mb.Show_MessageBoxInfo("Success", "Faction name changed!, press ok to continue", passCanvas, delegate(string confirm_string1) {
                                        // The scene switch waits until the player dismisses the
                                        // success box.
                                        switchScene.OpenScene("sceneFactionMain");
                                });

                                break;

                                case "invaild_user":

                                GameOffManage.gamemanage.OnLoginInvaild(responseJsonData);
                                break;  

                                case "no_access":

                                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);

                                break;

                                case "server_error":
                                            
                                            // If either field is absent, the indexer raises an
                                            // exception and the catch below shows the generic host
                                            // error instead.
                                            string errTitle = responseJson["s_title"].ToString();
                                            string errText  = responseJson["s_text"].ToString();
                                             
                                            FMessageBox.mb.Show_MessageBoxInfo(errTitle, errText, passCanvas);

                                            break;

                                default:
                                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);

                                 break;

                        } // end of switch


                    } else {

                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);

                    }


                } catch (Exception e) {

                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                
                    Debug.Log("expection: "+e.ToString());
                }




           

           
       }

	}




//------------ battle history -------

	public void ShowBattleHistory() {

		// The panel starts slightly enlarged and DOTween scales it down to 1 over 0.3 seconds. The
		// scale is set before SetActive so the first visible frame is already enlarged.
		sceneBattleHistory.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
		sceneBattleHistory.SetActive(true);

     	sceneBattleHistory.transform.DOScale(1f, 0.3f);


		// The panel opens at once; the history request fills it when the reply arrives.
		StartCoroutine(DoViewBattleHistory());

	}

	public void HideBattleHistory() {
		sceneBattleHistory.SetActive(false);
	}

	public void ShowInfoScene(string pData) {

		sceneBattleInfo.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
		sceneBattleInfo.SetActive(true);

     	sceneBattleInfo.transform.DOScale(1f, 0.3f);

		// Shows the info string captured for the row whose button was pressed.
		textInfoSceeneText.text  = "" + pData;
	}

	public void HideInfoScene() {
		sceneBattleInfo.SetActive(false);
	}

	IEnumerator DoViewBattleHistory() {
		string uid    = "" + FastDataManager.fastData.USERGAMEID;
        string token  = FastDataManager.fastData.SESSION;


       string host    = "/secure_api/guild/guild_view_battlehistory.php?";
          
       string pUrl = FastLinks.fastLink.HOST + host;

      WWWForm form = new WWWForm(); 
	    
	    form.AddField("userid", uid);
	    form.AddField("token", token);

      GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

      UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
      www1.timeout = PlayerStatus.TIMEOUT;

      yield return www1.Send();
      FMessageBox.mb.EndSpinner(ob_spinner);
      
       if (www1.isError) {

             GameOffManage.gamemanage.OnHostError();

       } else {

            string responseJsonData = www1.downloadHandler.text;
			string success 	  = "success";
			string invaild_user = "invaild_user";
			string no_access = "no_access";
			string no_guild = "no_guild";
			string server_error = "server_error";

			LitJson.JsonData responseJson = null;
			// Set only on success, so that the rows are built after the try block. An exception
			// while building rows is therefore not caught by it.
			bool gotData = false;


            try {
                    
            
            responseJson = JsonMapper.ToObject(responseJsonData);



            if(FMessageBox.mb.JsonDataContainsKey(responseJson, "error")) {
 
            	string decideType = (string)responseJson["error"];

                	if(decideType == invaild_user) {		
						GameOffManage.gamemanage.OnLoginInvaild(responseJsonData);
					} else if(decideType == no_access) {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);
					} else if(decideType == server_error) {
						string errTitle = responseJson["s_title"].ToString();
						string errText  = responseJson["s_text"].ToString();

						FMessageBox.mb.Show_MessageBoxInfo(errTitle, errText, passCanvas);
					} else if(decideType == success) {

						gotData = true;

					} else if(decideType == no_guild) {

                             // Unlike processData, this no_guild branch waits for the player to
                             // press ok before redirecting.
                             FMessageBox.mb.Show_MessageBoxInfo("No Factions", "You are not part of any faction, press ok to continue", passCanvas, delegate(string ax) {
									switchScene.OpenScene(mRedirectSceneName);
							}); 
                	} else {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
					}


            } else {
            	FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
            }
			


        } catch (Exception e) {

			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
			
			Debug.Log("expection: "+e.ToString());
		}

			if(gotData) {
			// list_history is read as a JSON array of battle entries.
			LitJson.JsonData _listBattles =  responseJson["list_history"]; 
			processBattleData(_listBattles);
		}

        }
	}


  
	 /// <summary>
	 /// Hides the empty-state marker. If the array is empty, it shows the marker and stops;
	 /// otherwise it destroys the previous rows and clones one row per entry.
	 /// </summary>
	 void processBattleData(LitJson.JsonData mData) {

		uiNoBattles.SetActive(false);


		if(mData.Count <= 0) {
			
			uiNoBattles.SetActive(true);
			return;

		}


		// Unity defers Destroy to the end of the frame, so the old rows still exist while the new
		// ones are being added.
		foreach(GameObject g in listItems) {
			GameObject.Destroy(g);
		}


		for(int c=0; c < mData.Count; c++) {



				GameObject newRow = Instantiate(passItemDesign);
		        newRow.SetActive(true);

		        // With no slash in the name, transform.Find searches direct children only. A
		        // missing child gives a null Transform, and GetComponent on it throws.
		        TextMeshProUGUI tGuildName = newRow.transform.Find("TextName").GetComponent<TextMeshProUGUI>();
		        TextMeshProUGUI tGuildPoints = newRow.transform.Find("TextPoints").GetComponent<TextMeshProUGUI>();
		        TextMeshProUGUI tGuildTime = newRow.transform.Find("TextTime").GetComponent<TextMeshProUGUI>();
		        
		        Button btnInfo = newRow.transform.Find("ButtonInfo").GetComponent<Button>();

		        // Concatenating with "" turns any JSON value, number or string, into text.
		        tGuildName.text = "" + mData[c]["guildName"] ;
		        tGuildPoints.text = "" + mData[c]["guildPoints"]; 
		        tGuildTime.text = "" + mData[c]["guildTime"]; 

		        // Declared inside the loop so that each listener captures its own entry's info
		        // instead of a shared variable.
		        string _info = "" + mData[c]["info"]; 

		        btnInfo.onClick.AddListener(()=> {

						ShowInfoScene(_info);

		        	});

		        // worldPositionStays false keeps the template's local layout under the scroll
		        // parent.
		        newRow.transform.SetParent (passScoll.transform, false);
		        listItems.Add(newRow);
				
		}
	}



}
