/*
 * On Start, fetches the player's gem balance. Only after a success reply does it load the bazaar
 * item list, so the two requests run one after the other. Items are parsed into FBazaarItem
 * objects and shown as clones of passBazaarItem under scrollBody, each with text, an icon and a
 * Buy button. Buying asks for confirmation, and then FAcceptGift sends a GET request with the item
 * id. On success it subtracts the returned cost from the local balance and shows the server's
 * message. For "card_slot_gems" it also reloads the item list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using LitJson;
using TMPro;
using System;
using UnityEngine.UI;

public class _ViewBazaar	: MonoBehaviour {
	public RectTransform scrollBody;
	public GameObject passCanvas;
	public GameObject passBazaarItem;
	/// <summary>
	/// The item count from the last parse. processItems loops up to it, so process_data must set it
	/// before processItems runs.
	/// </summary>
	private float items_count;
	public TextMeshProUGUI textGems;
	/// <summary>
	/// The local copy of the balance. Purchases lower it without asking the server again.
	/// </summary>
	private int current_gems;
	List<GameObject> listObjects = new List<GameObject>();
	/// <summary>
	/// Parsed items, in the same index order that processItems reads by position.
	/// </summary>
	List<FBazaarItem> listItems = new List<FBazaarItem>();
    void Start() {
        StartCoroutine( GetGemsFromServer() );
    }

	//Gets the amount of gems the user has
	public IEnumerator GetGemsFromServer() {
		const string errorInvaildUser = "invaild_user";
		const string errorNoAccess = "no_access";
		const string successSuccess = "success";
		const string host = "/secure_api/view_currency.php?";
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		// The user id and session token are sent in the query string of a GET request.
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token;

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Get (pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send ();
		FMessageBox.mb.EndSpinner (ob_spinner);

		JsonData mData = null;
		if (www.isError ) {
			GameOffManage.gamemanage.OnHostError ();
		}

		try {
			mData = JsonMapper.ToObject (www.downloadHandler.text);
			if (FMessageBox.mb.JsonDataContainsKey (mData, "error")) {
				string result = (string)mData ["error"];
				if (result == errorInvaildUser ) {
					GameOffManage.gamemanage.OnLoginInvaild (www.downloadHandler.text);
				} else if (result == errorNoAccess) {
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorNoAccessTitle,
						DataErrors.dataError.ErrorNoAccessBody,
						passCanvas,null);
				} else if (result == successSuccess ) {
					// The balance comes under "gems" and must be integer text. Otherwise int.Parse
					// throws, and the catch below shows the host error.
					string server_gems = "" + mData ["gems"].ToString ();
					current_gems = int.Parse ( server_gems );
					updateTexts ();
					// The item list is requested only once the balance has loaded successfully.
					GetBazaarItems ();
				} else {
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,
						DataErrors.dataError.ErrorHostBody,
						passCanvas, null);
				}
			}
		} catch (Exception ex) {
			FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,
				DataErrors.dataError.ErrorHostBody, passCanvas,null);
			Debug.Log ("failed to parse json: " + ex.ToString ());
		}
	}

	//Controls coins/gems texts
	private void updateTexts() {
		// A negative balance is stored and shown as 0. For example, 5 gems minus a cost of 8 gives
		// -3, which becomes 0.
		if ( current_gems <= 0 ) {
			current_gems = 0;
		}
		textGems.text = "GEMS: " + current_gems;
	}

	public void GetBazaarItems() {
		StartCoroutine( GetBItemsData() );
	}

	IEnumerator GetBItemsData() {
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/shop/bazaar/view_bazaar.php?";
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token;

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Get(pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();
		FMessageBox.mb.EndSpinner (ob_spinner);
		if ( www.isError ) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string newJson = www.downloadHandler.text;
			processData ( newJson );
		}
	}

	/// <summary>
	/// A reply with an "error" key is routed to an error handler. Any other reply is treated as the
	/// item array.
	/// </summary>
	private void processData(string pJsonData ) {
		const string errorInvaildUser = "invaild_user";
		const string errorNoAccess = "no_access";

		JsonData getGData = null;
		try {
			getGData = JsonMapper.ToObject( pJsonData );
			if (FMessageBox.mb.JsonDataContainsKey (getGData, "error")) {
				string result = (string)getGData["error"];
				if ( result == errorInvaildUser ) {
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
				} else if ( result == errorNoAccess) {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,
						DataErrors.dataError.ErrorNoAccessBody,
						passCanvas,null);
				} else {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
						DataErrors.dataError.ErrorHostBody,
						passCanvas,null);
				}
			} else {
				process_data(getGData);
			}
		}catch (Exception ex) {
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
				DataErrors.dataError.ErrorHostBody,
				passCanvas,null);
			Debug.Log ("expection: " + ex.ToString());
		}
	}

	private void process_data(JsonData mData) {
		// Rows from an earlier load are destroyed before new ones are built.
		foreach(GameObject ob in listObjects) {
			Destroy( ob );
		}
		listItems.Clear();
		items_count = mData.Count;
		for(int i = 0; i < items_count; i++ ) {
			FBazaarItem item = new FBazaarItem();
			string id = mData[i]["item"].ToString();
			string title = mData[i]["title"].ToString();
			string icon_id = mData[i]["item_icon"].ToString();
			string body = mData[i]["body"].ToString();
			string cost = mData[i]["cost"].ToString();
			string isSale = mData[i]["isSale"].ToString();
			item.SetValues(title, icon_id,body, id);
			// Only the text "false" clears isSale. Any other value sets it.
			if ( isSale == "false") {
				item.isSale = false;
			} else {
				item.isSale = true;
			}
			// cost must be integer text. A bad value throws, and processData's catch stops the
			// whole load with the host error.
			item.cost = int.Parse(cost);
			listItems.Add(item);
		}
		updateTexts();
		processItems();
	}

	void processItems() {
		for(int i = 0; i < items_count; i++ ) {
			// A separate try for each row means a clone missing a named child is logged and
			// skipped while the other rows are still built. The clone is added to listObjects
			// before any lookup, so it is still destroyed on the next reload.
			try {
				GameObject newItem = Instantiate( passBazaarItem );
				listObjects.Add(newItem);
				if ( newItem != null ) {
					Button button = newItem.transform.Find ( "ButtonBuy" ).GetComponent<Button> ();
					Text textID = newItem.transform.Find ( "textID" ).GetComponent<Text> ();
					TextMeshProUGUI textName = newItem.transform.Find("textTitle").GetComponent<TextMeshProUGUI>();
					TextMeshProUGUI textInfo = newItem.transform.Find("textInfo").GetComponent<TextMeshProUGUI>();
					Image imageItem = newItem.transform.Find ( "imgItem" ).GetComponent<Image> ();
					FBazaarItem item = listItems [i];
					textName.text = item.title.ToUpper();
					textInfo.text = item.info;
					textID.text = item.item_id;
					Sprite newSprite = getItemIcon( item.icon_id );
					// When no icon matches, the prefab's own image stays.
					if ( newSprite == null ) {
					} else {
						imageItem.sprite = newSprite;
					}
					newItem.transform.SetParent ( scrollBody.transform, false );
					newItem.SetActive(true);
					// The lambda reads textID.text at click time, and that label holds the item's
					// item_id set above.
					button.onClick.AddListener( () => {OnClickAccept( textID.text, newItem );} );
				} else {
					Debug.Log ("null card returned");
				}
			} catch ( Exception ex ) {
				Debug.Log ( ex.ToString() );
			}
		}
	}
	//Asks if user wants to buy the item
	void OnClickAccept(string pItemId, GameObject pGiftPrefab) {
		// The credentials are read when the button is clicked and captured for the purchase
		// coroutine.
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		FMessageBox.mb.Show_ConfirmMessageBox ("Confrim", "Are you sure you want to buy this item?",
      		passCanvas, (string a)=>{
				StartCoroutine ( FAcceptGift ( uid, token, pItemId, pGiftPrefab ) );
			}, null);
	}
	
	public IEnumerator FAcceptGift (string pUserid, string pToken, string pItemId, GameObject pGiftPrefab ) {
		const string errorInvaildUser = "invaild_user";
		const string errorNoAccess = "no_access";
		const string successSuccess = "success";
		const string errorServer = "server_error";
		const string host = "/secure_api/shop/bazaar/do_buy.php?";
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&token=" + pToken + "&item_id=" + pItemId;

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www = UnityWebRequest.Get (pUrl);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send ();
		FMessageBox.mb.EndSpinner (ob_spinner);

		if ( www.isError ) {
			GameOffManage.gamemanage.OnHostError ();
			// On a network error the coroutine stops here without reading the body.
			yield break;
		}
		JsonData mData = null;
		try {
			mData = JsonMapper.ToObject (www.downloadHandler.text);
			if (FMessageBox.mb.JsonDataContainsKey (mData, "error")) {
				string result = (string)mData ["error"];
				if (result == errorInvaildUser ) {
					GameOffManage.gamemanage.OnLoginInvaild (www.downloadHandler.text);
				} else if ( result == errorServer ) {
					string s_title = mData["s_title"].ToString();
					string s_text = mData["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text,
						passCanvas,null);
				} else if (result == errorNoAccess) {
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorNoAccessTitle,
						DataErrors.dataError.ErrorNoAccessBody,
						passCanvas,null);
				} else if (result == successSuccess ) {
					string id = (string)mData["id"];
					string msg = mData["msg"].ToString();
					int cost = int.Parse(mData["cost"].ToString());
					// The balance is lowered by the cost in the reply. For example, 120 gems and a
					// cost of 30 leave 90.
					current_gems -= cost;
					updateTexts ();
					FMessageBox.mb.Show_MessageBoxInfo ("Success", msg,
						passCanvas,null);
					// Only this item id reloads the item list after a purchase.
					if ( id == "card_slot_gems" ) {
						GetBazaarItems();
					}
				} else {
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,
						DataErrors.dataError.ErrorHostBody,
						passCanvas, null);
				}
			}
		} catch (Exception ex) {
			Debug.Log ("" + ex.ToString ());
			FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,
				DataErrors.dataError.ErrorHostBody, passCanvas,null);
		}
	}
	
	/// <summary>
	/// Maps an icon id to a sprite under the Resources folder giftbox_icons. Unknown ids return
	/// null.
	/// </summary>
	public Sprite getItemIcon(string pIconId) {
		string spr = "giftbox_icons/";
		//Coins/gems
	    if (pIconId == "coin")
	    {
	      return Resources.Load<Sprite>(spr + "giftbox_coing");
	    }
		//energy jar unbound
	    if (pIconId == "unbound_energy_jar")
	    {
	      return Resources.Load<Sprite>(spr + "giftbox_energy_jar_unbound");
	    }
		//Energy jar bound
	    if (pIconId == "bound_energy_full")
	    {
	      return Resources.Load<Sprite>(spr + "giftbox_energy_jar_bound");
	    }
		//Bazaar cards
		if ( pIconId == "b_slot" ) {
			return Resources.Load<Sprite>(spr + "giftbox_card_back" );
		}
		//spellbind points
		if ( pIconId == "sb_points") {
			return Resources.Load<Sprite>(spr + "giftbox_spellbind_points" );
		}
		//recruitment ticket
		if ( pIconId == "r_ticket" ) {
			return Resources.Load<Sprite>(spr + "giftbox_r_ticket" );
		}
	    return null;
	}
}
