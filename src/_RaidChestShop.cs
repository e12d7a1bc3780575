/*
 * Runs the raid event chest shop screen. It posts the player's id and session token to three
 * server endpoints: one to view the chest contents, one to open the chest and one to reset it.
 * Each JSON reply is turned into UI. GetPacks and FOpenChest both end in processListData, which
 * rebuilds the row list from a pool of item objects, and an open reply also hands the dropped card
 * to a summon view. The key count label and the reset-chest panel are refreshed from each
 * successful view or open reply. An empty chest on open leads through DoResetChest to FResetChest,
 * whose success callback calls FetchPacks to reload the list.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class _RaidChestShop: MonoBehaviour {
	public GameObject passItemUi;
	public Transform passCanvasObject;
	public RectTransform scrollBody;
	public Sprite defaultImage;
	public Text txtKeys;
    public GameObject passResetChest;
    /// <summary>
    /// Set only when a view reply reports success. StartCustom uses it to skip a second load, while
    /// FetchPacks ignores it.
    /// </summary>
    private bool isLoaded = false;
	private float rowH = 195f;
	/// <summary>
	/// Rows currently shown in the scroll body. Each one is also held in listItemsRecover, so
	/// clearing this list only drops the references once the rows are hidden.
	/// </summary>
	private List<GameObject> listItems = new List<GameObject>();
	/// <summary>
	/// Pool of every row object instantiated so far. GetItemEmpty hands back any member that is
	/// inactive, so hiding a row returns it to the pool instead of destroying it.
	/// </summary>
	private List<GameObject> listItemsRecover = new List<GameObject>();
    private SwitchScene switchScene;
	void Start() {
		// Fails at scene start when the prefab is missing, because GetItemEmpty instantiates
		// copies of this prefab for the chest rows.
		if (passItemUi == null) {
			throw new System.Exception("passItemUi is null, please add");
		}
		switchScene = GetComponent<SwitchScene>();
        // The reset panel stays hidden until a view or open reply carries a reset value containing
        // "1".
        passResetChest.SetActive(false);
	}
	/// <summary>
	/// Load entry point that runs the view request only until one succeeds; after that, calls
	/// return at once.
	/// </summary>
	public void StartCustom() {
		if (isLoaded) {
			return;
		}
		StartCoroutine(GetPacks());
	}
	public void FetchPacks() {
		StartCoroutine(GetPacks());
	}
	/// <summary>
	/// Hides the current rows before sending, so the old list disappears while the spinner is up.
	/// The view endpoint receives only the userid and token fields.
	/// </summary>
	IEnumerator GetPacks() {
		for (int i = 0; i < listItems.Count; i++) {
			GameObject ii = listItems[i];
			ii.SetActive(false);
		}
		listItems.Clear();
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/raid/shop/view_shop_chest.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		// The spinner is closed as soon as the request returns and before the error check, so
		// neither the error path nor the success path leaves it on screen.
		FMessageBox.mb.EndSpinner(ob_spinner);
		// A transport failure goes to the shared host error handler and the reply is not parsed.
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError();
		} else {
			string jsonData = www1.downloadHandler.text;
			processData(jsonData);
		}
	}
	/// <summary>
	/// Only an "error" field equal to "success" marks the reply as data. A reply without an "error"
	/// key changes nothing, while a parse exception or an unknown code shows the host error box,
	/// whose OK returns to the raid home scene.
	/// </summary>
	void processData(string pJsonData) {
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";
		JsonData mData = null;
		bool _isData = false;
		try {
			mData = JsonMapper.ToObject(pJsonData);
			if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
				string errormsg = (string)mData["error"];
				if (errormsg == errorInvaildUser) {
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
				}
				else if (errormsg == errorServer) {
					// server_error replies carry their own title and text for the message box, and
					// closing that box does nothing further.
					string theadme = mData["s_title"].ToString();
					string texterror = mData["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo(theadme, texterror, passCanvasObject.gameObject
						, (string a) => {
						
						});
				}
				else if (errormsg == errorNoAccess) {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle
						, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject
						, (string a) => {
                            switchScene.OpenScene("sceneEventRaidHome");
						});
				}
				else if (errormsg == successSuccess) {
					isLoaded = true;
					_isData = true;
				}
				else {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle
						, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject
						, (string a) => {
							switchScene.OpenScene("sceneEventRaidHome");
						});
				}
			}
		}
		catch(System.Exception ee)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle
                , DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject
                , (string a) => {
	                switchScene.OpenScene("sceneEventRaidHome");
				});
            Debug.Log("expection: " + ee.ToString());
		}
		// Checked after the try block, so the list is built only from a reply that was classified
		// as success.
		if (_isData) {
			JsonData mDataz = mData["data"];
            string _reset = "" + mData["reset"];
            string _keys = "" + mData["keys"];
            txtKeys.text = "" + _keys;
            // Uses Contains rather than equality: a reset value of "1" shows the reset panel and
            // "0" hides it.
            if(_reset.Contains("1"))
            {
                passResetChest.SetActive(true);
            }
            else
            {
                passResetChest.SetActive(false);
            }
            processListData(mDataz);
		}
	}
	/// <summary>
	/// Deactivates the previous rows first, which returns them to the pool, then fills one pooled
	/// row per array element in server order. The name and rarity come from the local card
	/// definition looked up by card_id, and the left label shows stock_left.
	/// </summary>
	void processListData(JsonData mData) { // Add a "hunt" dot if it's is_hunt
		foreach (var pOb in listItems) {
            pOb.SetActive(false);
		}
		listItems.Clear();
		for (int i = 0; i < mData.Count; i++) {
			// create itmex
			GameObject ob = GetItemEmpty();
			// Activated at once so the next GetItemEmpty call in this loop cannot hand back the
			// same object.
			ob.SetActive(true);
			// The hunter marker is hidden first because a pooled row may still show it from an
			// earlier use. It is switched on below only when is_hunt contains "1".
			GameObject ob_Hunter = ob.transform.Find("hunter").gameObject;
			ob_Hunter.gameObject.SetActive(false);
			Text txtName = ob.transform.Find("TextName").GetComponent<Text>();
			Text txtSub = ob.transform.Find("TextType").GetComponent<Text>();
			Image icon = ob.transform.Find("icon").GetComponent<Image>();
			Text txtLeft = ob.transform.Find("TextLeft").GetComponent<Text>();
			string _id = "" + mData[i]["card_id"];
			string _isHunt = "" + mData[i]["is_hunt"];
			string _stockcurrent = "" + mData[i]["stock_current"];
			string _stockMax = "" + mData[i]["stock_max"];
			string _stockleft = "" + mData[i]["stock_left"];
            if (_isHunt.Contains("1"))
            {
                ob_Hunter.SetActive(true);
            }
			// set sprite
			Sprite ssss = CardManager.cardManager.getFCardSpriteThumbnail(_id);
			icon.sprite = ssss;
			FCard c = CardManager.cardManager.getFCard(_id);
			txtName.text = c.cardName;
			txtSub.text = c.cardRareType.ToUpper();
			txtLeft.text = "" + _stockleft;
			// Passing false keeps the prefab's local layout when the row is reparented under the
			// scroll body.
			ob.transform.SetParent(scrollBody.transform, false);
			listItems.Add(ob);
		}
	}
	/// <summary>
	/// Returns the first pooled row that is inactive in the hierarchy; otherwise it instantiates a
	/// new inactive row and adds it to the pool. Callers must activate the row before asking again.
	/// Example: with three pooled rows of which two are active, the third is returned; with all
	/// three active, a fourth is created.
	/// </summary>
	GameObject GetItemEmpty() {
		foreach (GameObject ob in listItemsRecover) {
			if (ob.activeInHierarchy == false) {
				return ob;
			}
		}
		GameObject ob2 = GameObject.Instantiate(passItemUi);
		ob2.SetActive(false);
		listItemsRecover.Add(ob2);
		return ob2;
	}
	public void OpenChest() {
		StartCoroutine(FOpenChest());
	}
	/// <summary>
	/// Posts the open request with the same fields as the view request. Besides the view codes it
	/// handles no_cards, which offers a chest reset. On success it refreshes the remaining list and
	/// shows the dropped card.
	/// </summary>
	IEnumerator FOpenChest() {
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";
		string errorNoCards = "no_cards";
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/raid/shop/open_raid_chest.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
		bool _isData = false;
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            // Stops the coroutine on a transport failure so the parse and UI steps below never
            // run.
            yield break;
        }
        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errormsg = (string)mData["error"];
                if (errormsg == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (errormsg == errorServer)
                {
                    string theadme = mData["s_title"].ToString();
                    string texterror = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(theadme, texterror, passCanvasObject.gameObject
                        , (string a) => {

                        });
                }
                else if (errormsg == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle
                        , DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject
                        , (string a) => {
                            switchScene.OpenScene("sceneEventRaidHome");
                        });
                }
                else if (errormsg == successSuccess)
                {
                    _isData = true;
                }
                else if (errormsg == errorNoCards)
                {
                    string msg = "" + mData["msg"];
                    // A server message shorter than five characters, including an empty or missing
                    // msg, is replaced by a default prompt. Pressing OK leads to the reset
                    // confirmation rather than resetting directly.
                    if(msg.Length < 5)
                    {
                        msg = "Please reset chest, press ok to reset the chest";
                    }
                    FMessageBox.mb.Show_MessageBoxInfo("Chest Empty", msg, passCanvasObject.gameObject,
                        (string a) =>
                        {
                            DoResetChest();
                        });
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle
                        , DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject
                        , (string a) => {
                            switchScene.OpenScene("sceneEventRaidHome");
                        });
                }
            }
        }
        catch (System.Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle
            , DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject
            , (string a) => {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("err: " + e.ToString());
        }
        // A success reply carries the remaining stock in "data" and the single dropped card in
        // "drop_data". The list is rebuilt before the summon view opens on top of it.
        if (_isData) {
            JsonData mData_remain= mData["data"];
            JsonData mData_drop = mData["drop_data"];
            string _reset = "" + mData["reset"];
            string _keys = "" + mData["keys"];
            txtKeys.text = "" + _keys;
            if (_reset.Contains("1"))
            {
                passResetChest.SetActive(true);
            }
            else
            {
                passResetChest.SetActive(false);
            }
            processListData(mData_remain);
            DisplayCardsDropped(mData_drop);
		}
	}
	/// <summary>
	/// Wraps the one dropped card in a list and shows it through an instance of the shared summon
	/// scene, with effects skipped, parented under the shop canvas. When is_hunt contains "1", the
	/// hunter flag is set on the card object that getFCard returns.
	/// </summary>
	void DisplayCardsDropped(JsonData mData) {
		List<FCard> fils = new List<FCard>() ;
		string dropped_id = "" + mData["card_id"];
		string dropped_isHunter = "" + mData["is_hunt"];
		FCard fd = CardManager.cardManager.getFCard(dropped_id);
        if(dropped_isHunter.Contains("1"))
        {
            fd.isHunter = true;
        }
		fils.Add(fd);
		GameObject ob = GameObject.Instantiate(FMessageBox.mb.SceneSummon);
		FSummon ss = ob.GetComponent<FSummon>();
		ss.skipEffects = true;
		ss.mStart(null, fils);
		ob.transform.SetParent(passCanvasObject.transform, false);
	}
	/// <summary>
	/// Asks for confirmation first. Only the confirm callback starts FResetChest, and null is
	/// passed as the other callback.
	/// </summary>
	public void DoResetChest() {
		FMessageBox.mb.Show_ConfirmMessageBox("Reset Chest", "Are you sure you want to reset the chest to restore all cards to max stock?"
			, passCanvasObject.gameObject, (string a) => {
				StartCoroutine(FResetChest());
			}, null);
	}
	/// <summary>
	/// Posts the reset request. On success it shows a notice whose OK calls FetchPacks, which
	/// bypasses the isLoaded guard so the refilled chest is reloaded. This coroutine does not
	/// update the key count or the reset panel itself.
	/// </summary>
	IEnumerator FResetChest() {
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/raid/shop/raid_chest_reset.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errormsg = (string)mData["error"];
                if (errormsg == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (errormsg == errorServer)
                {
                    string theadme = mData["s_title"].ToString();
                    string texterror = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(theadme, texterror, passCanvasObject.gameObject
                        , (string a) => {

                        });
                }
                else if (errormsg == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle
                        , DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject
                        , (string a) => {
                            switchScene.OpenScene("sceneEventRaidHome");
                        });
                }
                else if (errormsg == successSuccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Chest Reset", "Chest has been reset, press ok to continue"
                        , passCanvasObject.gameObject, (string a) =>
                        {
                            FetchPacks();
                        });
                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle
                        , DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject
                        , (string a) => {
                            switchScene.OpenScene("sceneEventRaidHome");
                        });
                }
            }
        }
        catch (System.Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle
            , DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject
            , (string a) => {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("err: " + e.ToString());
        }
	}
}
