/*
 * Shows the player's spell collection as a scrollable list. Show activates the panel and starts a
 * coroutine that posts the user id and session token, waits behind a spinner, and dispatches on
 * the response's "error" field. Rows are built only when that field equals "success". The
 * coroutine then reads the "collection" and "got" arrays, destroys the rows from the previous
 * load, and instantiates one row per collection entry. Entries whose id is absent from "got" show
 * the "used" overlay. Each row's button opens a popup describing that spell at level 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using LitJson;
using System;
using DG.Tweening;
public class ArenaCollection :MonoBehaviour {
	public GameObject passCanvas;
	public GameObject rowDesign;
	public GameObject scrollView;
	public GameObject sceneCollection;
	public GameObject spellViewScene;

	/// <summary>
	/// Cached in Start from the same GameObject. The message-box callbacks use it to return to the
	/// home scene.
	/// </summary>
	SwitchScene switchScene;
	/// <summary>
	/// Rows built by the last successful load, kept so the next load can destroy them before
	/// rebuilding.
	/// </summary>
	List<GameObject> arrayOb = new List<GameObject> ();
	/// <summary>
	/// The "spellimg" values of the "got" array. It is cleared and refilled on each successful load
	/// and matched against collection ids.
	/// </summary>
	List<string> arrayGot= new List<string>();
	void Start () {
		this.switchScene = this.GetComponent<SwitchScene> ();
	}


	void Update () {

	}

	/// <summary>
	/// Every call fetches again, so reopening the panel rebuilds the rows from current server data.
	/// </summary>
	public void Show(){
		this.sceneCollection.SetActive (true);
		this.GetData ();
	}

	public void Hide(){
		this.sceneCollection.SetActive (false);
	}

	public void GetData(){
		StartCoroutine (DoGetData ());
	}

	IEnumerator DoGetData(){
		string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/collection/getcollection.php";
		string pUrl = FastLinks.fastLink.HOST + host;
				
		WWWForm form = new WWWForm ();
		form.AddField ("userid",uid);
		form.AddField ("token",token);

		var ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);
		UnityWebRequest www = UnityWebRequest.Post (pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		// Suspends the coroutine until the request completes or fails, including a timeout after
		// PlayerStatus.TIMEOUT.
		yield return www.Send();
 
		// The spinner is closed before branching, so it is dismissed on both the error and success
		// paths.
		FMessageBox.mb.EndSpinner (ob_spinner);

		// Stays false unless the response has an "error" key equal to "success". A response
		// without that key, or with any other value, builds no rows.
		bool isSuccss = false;
		if (www.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string dd = www.downloadHandler.text;
			JsonData data = null;
			try{
				data= JsonMapper.ToObject (dd);
				if(FMessageBox.mb.JsonDataContainsKey(data,"error")){
					string str_error = (string)data ["error"];
					switch(str_error){
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild (dd);
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo ("Error","Invaild Request: please try again!", passCanvas, null);
						break;
					case "server_error":
						string ss_info = data["s_title"].ToString ();
						string body_info = data["s_text"].ToString ();
						// When s_control is "1", dismissing the box returns to the home scene; any
						// other value leaves the user on this panel.
						string s_control= data["s_control"].ToString ();
						FMessageBox.mb.Show_MessageBoxInfo (ss_info,body_info, passCanvas, (a) => {
							if(s_control.Equals("1")){
								this.switchScene.OpenScene ("sceneHome");
							}
						});
						break;
					case "success":
						isSuccss = true;
						break;
					default:
						FMessageBox.mb.Show_MessageBoxInfo ("Error","There was problem with this request, try again!", passCanvas, (a) => {
							this.switchScene.OpenScene ("sceneHome");
						});
						break;
					}
				}
			}catch(Exception e){
				// Parse errors and missing fields inside the try end up here. isSuccss is still
				// false, so the row-building block below is skipped.
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, (a) => {
					this.switchScene.OpenScene ("sceneHome");
				});
				Debug.Log ("expection: "+e.ToString ());		
			}

			if(isSuccss){
				JsonData datax = data ["collection"];
				JsonData getData = data ["got"];

				arrayGot.Clear ();
				// Example: got [{spellimg:"7"}] gives arrayGot ["7"]. A collection entry with id
				// "7" then hides its "used" overlay, and every other entry shows it.
				for(int j = 0; j < getData.Count; j++){
					string gg = getData [j] ["spellimg"].ToString ();
					arrayGot.Add (gg);
				}

				foreach(GameObject ob in this.arrayOb){
					Destroy(ob);
				}
				this.arrayOb.Clear ();
				// Every row is built from level-1 data and labelled "Lv.1", whatever level the
				// player holds.
				FSpellInfo info = new FSpellInfo ();
				for(int i = 0; i < datax.Count; i++){
					string idd = datax [i] ["id"].ToString ();
					ArenaSpell asp = info.GetSpell (idd,1);
					asp.spellLevel = 1;
					asp.icon = CardManager.cardManager.getFSpellSprite (asp.SpellId);
					GameObject ob = Instantiate (this.rowDesign)as GameObject;
					ob.SetActive (true);
					
					var icon = ob.transform.Find ("icon").GetComponent<Image> ();
					var textLvl = ob.transform.Find ("textLevel").GetComponent<TextMeshProUGUI> ();
					var gotOutRow = ob.transform.Find ("used").gameObject;
					var btnSelected = ob.transform.Find ("ButtonSelected").GetComponent<Button> ();
					icon.sprite = asp.icon;
					btnSelected.onClick.RemoveAllListeners ();
					// idd is declared inside the loop, so each button's lambda captures its own
					// spell id.
					btnSelected.onClick.AddListener (() => {
						this.ViewSpellInfo(idd);	
					});
					textLvl.text = "Lv.1";
						if(arrayGot.Contains(idd)){
							gotOutRow.SetActive (false);
						}else{
							gotOutRow.SetActive (true);
						}
						
					// Passing false keeps the prefab's local layout instead of preserving its
					// world position under the scroll view.
					ob.transform.SetParent (this.scrollView.transform, false);
					this.arrayOb.Add (ob);
				}
			}

		}




	}

	/// <summary>
	/// Instantiates a new popup on every click, and the popup's "Button" child destroys that
	/// instance. The inner box starts at 0.7 scale and DOTween grows it to 1 over 0.2 seconds. Its
	/// text is the spell info, an "Upgrade" heading, then the upgrade info.
	/// </summary>
	void ViewSpellInfo(string pSpellid){
		FSpellInfo fsp = new FSpellInfo ();
		ArenaSpell cc = fsp.GetSpell (pSpellid, 1);
				
		GameObject ob = Instantiate (this.spellViewScene) as GameObject;
		var btn	= ob.transform.Find ("Button").GetComponent<Button> ();
		btn.onClick.AddListener (() => {
			Destroy(ob);		
		});
		ob.SetActive (true);


		var popBox = ob.transform.Find ("mPopUp").gameObject;
		popBox.transform.localScale = new Vector3 (0.7f, 0.7f, 1);
		popBox.SetActive (true);
		popBox.transform.DOScale (1, 0.2f);
		var txtData = popBox.transform.Find ("textData").GetComponent<TextMeshProUGUI> ();
		var txtTitle = popBox.transform.Find ("textTitle").GetComponent<TextMeshProUGUI> ();
		string st = string.Empty;
		st+= cc.SpellInfo + string.Empty;

		st += "\nUpgrade";
		st += "\n"+cc.SpellUpgradeInfo;
		txtData.text = st;
		txtTitle.text = cc.SpellName;

		ob.transform.SetParent (this.passCanvas.transform, false);
		ob.SetActive (true);
	}
}
