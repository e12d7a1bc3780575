/*
 * Lists forge items that are bought with Mithril and handles their purchase. Start requests the
 * list for the current user and session. processData sorts out error replies, and process_data
 * turns the game_forge entries of the first array element into FForgeItem objects and shows the
 * balance from game_data. processItems then builds one card per item under scrollBody. Each card's
 * button asks for confirmation before FBuyForge sends the purchase; on a success reply it rewrites
 * that card's price and stock and the balance. process_data fills listItems and the items_count
 * field, which processItems reads, so it must run first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using TMPro;

public class _ViewForge : MonoBehaviour{
	public RectTransform scrollBody;
	public GameObject passCanvas;
	public GameObject passForgeItem;

	/// <summary>
	/// Set by process_data to the length of the forge array and used as the loop bound in
	/// processItems.
	/// </summary>
	float items_count;
	public TextMeshProUGUI textMithril;

	/// <summary>
	/// Card instances made by processItems; process_data destroys them before building new ones.
	/// </summary>
	List<GameObject> listObjects = new List<GameObject>();
	/// <summary>
	/// Parsed items in JSON array order, so card i in processItems pairs with listItems[i].
	/// </summary>
	List<FForgeItem> listItems = new List<FForgeItem>();

	void Start () {
		GetForgeData();
	}

	void UpdateMitText(string pV)
	{
		textMithril.text = "MITHRIL: " + pV;
	}

	public void GetForgeData(){
		StartCoroutine(GetForgeItem());
	}

	/// <summary>
	/// The spinner is ended before the result is checked, so it closes on both success and network
	/// failure.
	/// </summary>
	IEnumerator GetForgeItem(){
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;

		string host = "/secure_api/shop/mit/forge/view_forge.php?";

		string npURL = FastLinks.fastLink.HOST + host;
		// For example, with id 42 and token abc the query ends in userid=42&token=abc.
		string pURL = npURL + "userid=" + uid + "&token=" + token;

		//spinner
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

		UnityWebRequest www = UnityWebRequest.Get(pURL);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();

		FMessageBox.mb.EndSpinner(ob_spinner);

		// A transport failure goes to the game-wide host error handler, and no JSON is parsed.
		if(www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
		}
		else
		{
			string returnString = www.downloadHandler.text;
			processData(returnString);		
		}
	}

	/// <summary>
	/// Any reply with an error key counts as a failure. invaild_user hands the raw reply to the
	/// login handler, and no_access or any other value shows a message box. Only a reply without
	/// that key reaches process_data. Text that fails to parse is caught and shown as a host error.
	/// </summary>
	private void processData(string pJsonData)
	{
		bool dataValid = false;
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";

		JsonData mData = null;

		try{
			mData = JsonMapper.ToObject(pJsonData);

			if(FMessageBox.mb.JsonDataContainsKey(mData, "error"))
			{
				string error = (string)mData["error"];

				if(error == errorInvaildUser)
				{
					GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
				}
				else if(error == errorNoAccess)
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, 
						passCanvas, null);
				}
				else
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, 
						passCanvas, null);
				}
			}
			else
			{
				dataValid = true;
			}
		}
		catch(Exception e)
		{
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, 
				passCanvas, null);
			Debug.Log("expection: " + e);
		}

		if(dataValid)
		{
			// This call comes after the try block, so exceptions raised while reading item fields
			// are not caught by the handler above.
			process_data(mData);
		}
	}

	void process_data(JsonData mData){

		// Expects an array whose first element holds game_data, which carries the mit balance, and
		// game_forge, which is the item array.
		JsonData mDataGame = mData[0]["game_data"];
		JsonData mDataForge = mData[0]["game_forge"];
		

		//remove old objects
		foreach (var value in listObjects) {
			Destroy (value);
		}
		listItems.Clear ();

		items_count = mDataForge.Count;
		for (int i = 0; i < items_count; i++) {
			FForgeItem newItem = new FForgeItem ();

			string item_id = mDataForge [i]["itemid"].ToString ();
			string title = mDataForge [i] ["title"].ToString ();
			string ammount = mDataForge [i] ["ammount"].ToString ();
			// stock must be an integer string, or int.Parse throws.
			int stock = int.Parse (mDataForge [i] ["stock"].ToString ());
			string price = mDataForge [i] ["price"].ToString ();
			string icon_id = mDataForge [i] ["icon_id"].ToString ();

			string finalStock = "false";

			// Any positive stock marks the item for sale: stock 3 gives isSale true, while stock 0
			// or a negative value gives false.
			if (stock > 0) {
				finalStock = "true";
			}
			else {
				finalStock = "false";
			}

			newItem.SetValues (title, icon_id, item_id, stock, price, ammount);

			if (finalStock == "false") {
				newItem.isSale = false;
			} else {
				newItem.isSale = true;
			}

			listItems.Add (newItem);
		}

		// The balance is shown before the cards are built, so it appears even if a card fails.
		string mit = mDataGame["mit"].ToString();
		UpdateMitText(mit);

		processItems();
	}

	/// <summary>
	/// Builds each card from the passForgeItem template. The template needs children named
	/// ButtonForge, TextPrice, TextTitle, TextStock and ImageIcon; otherwise Find returns null and
	/// setup of that card throws.
	/// </summary>
	void processItems()
	{
		for ( int i =0;i< items_count;i++)
		{

			// The try around each card lets one broken card be logged and skipped while the rest
			// still build.
			try
			{
				GameObject card = Instantiate(passForgeItem);
				// The card is added before the null check, so the next refresh destroys it as
				// well.
				listObjects.Add(card);

				if(card != null)
				{
					var buttonBuy = card.transform.Find("ButtonForge").GetComponent<Button>();

					var textCost = card.transform.Find("TextPrice").GetComponent<TextMeshProUGUI>();
					var textTitle = card.transform.Find("TextTitle").GetComponent<TextMeshProUGUI>();
					var textStock = card.transform.Find("TextStock").GetComponent<TextMeshProUGUI>();
					var imageIcon = card.transform.Find("ImageIcon").GetComponent<Image>();


					FForgeItem item = listItems[i];
						

					// For example, title Iron Ore with price 50 and stock 3 shows IRON ORE,
					// ACQUIRE FOR 50 MITHRIL and 3 LEFT.
					textTitle.text = item.title.ToUpper();
					textCost.text = "ACQUIRE FOR " + item.price + " MITHRIL";
					textStock.text = item.stock + " LEFT";

					Sprite icon =  getItemIcon(item.icon_id);

					// Unknown icon ids give no sprite, so the image is hidden.
					if(icon == null)
					{
						imageIcon.gameObject.SetActive(false);
					}
					else
					{
						imageIcon.sprite = icon;
					}
						
					// With worldPositionStays false, the template keeps its local layout values
					// under the scroll body.
					card.transform.SetParent(scrollBody.transform, false);

					// item and card are declared inside the loop body, so each lambda captures its
					// own card and item rather than the last ones.
					buttonBuy.onClick.AddListener(() => { OnClickBuy(item.item_id, card, item); });
					card.SetActive(true);
				}
				else
				{
					Debug.Log("null card returned");
				}

			}
			catch(Exception exp)
			{
				Debug.Log(exp);
			}
		}
	}

	/// <summary>
	/// Reads the user id and session when clicked. The purchase starts only when the confirmation
	/// dialog invokes its callback.
	/// </summary>
	void OnClickBuy(string pItemId, GameObject pForgeItemPrefab, FForgeItem pItem)
	{
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;

		FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to buy this item?", passCanvas,
			(string a) =>
			{
				StartCoroutine(FBuyForge(uid, token, pItemId, pForgeItemPrefab, pItem));
			}, null);
	}

	/// <summary>
	/// Reports every outcome through the error field, success included, so a reply without an error
	/// key changes nothing.
	/// </summary>
	public IEnumerator FBuyForge(string pUserid, string pToken, string pItemId, GameObject pForgeItemPrefab, FForgeItem pItem)
	{
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";

		string host = "/secure_api/shop/mit/forge/buy_forge.php?";

		string npURL = FastLinks.fastLink.HOST + host;
		string pURL = npURL + "userid=" + pUserid + "&token=" + pToken + "&item_id=" + pItemId;
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

		UnityWebRequest www = UnityWebRequest.Get(pURL);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();

		FMessageBox.mb.EndSpinner(ob_spinner);

		if(www.isError)
		{
			GameOffManage.gamemanage.OnHostError();
			// Stops here, so nothing is parsed after a network failure.
			yield break;
		}

		JsonData mData = null;

		try{
			mData = JsonMapper.ToObject(www.downloadHandler.text);

			if(FMessageBox.mb.JsonDataContainsKey(mData, "error"))
			{
				string error = (string)mData["error"];

				if(error == errorInvaildUser)
				{
					// Here an invalid user only gets a message box, and the login handler is not
					// called.
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle, DataErrors.dataError.ErrorInvaildBody, 
						passCanvas, null);
				}
				else if(error == errorServer)
				{
					// server_error carries its own title and text, which are shown as sent.
					string titleBack = mData["s_title"].ToString();
					string textBack = mData["s_text"].ToString();

					FMessageBox.mb.Show_MessageBoxInfo(titleBack, textBack, 
						passCanvas, null);
				}
				else if(error == errorNoAccess)
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, 
						passCanvas, null);
				}
				else if(error == successSuccess)
				{
					//update data then show message

					string newStock = mData["stock"].ToString();
					string newMit = mData["mit"].ToString();
					string newCost = mData["price"].ToString();

					// The card passed from processItems is found again by child name so its labels
					// can be rewritten.
					var textCost = pForgeItemPrefab.transform.Find("TextPrice").GetComponent<TextMeshProUGUI>();
					var textStock = pForgeItemPrefab.transform.Find("TextStock").GetComponent<TextMeshProUGUI>();

					// Keeps the stored item in step with the new price and stock from the server.
					pItem.price = newCost;
					pItem.stock = int.Parse(newStock);


					textMithril.text = string.Empty + newMit;
					textCost.text = "ACQUIRE FOR " + pItem.price + " MITHRIL";
					textStock.text = pItem.stock + " LEFT";

					UpdateMitText(newMit);

					string message = mData["msg_body"].ToString();
					string title = mData["msg_title"].ToString();

					// Only bodies longer than five characters are shown: Done! (5 characters) is
					// not shown, but Thank you is.
					if(message.Length > 5)
					{
						FMessageBox.mb.Show_MessageBoxInfo(string.Empty + title, message, 
							passCanvas, null);
					}
				}
				else
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, 
						passCanvas, null);
				}
			}
		}
		catch(Exception m)
		{
			// Parse errors and missing reply fields, such as stock or msg_body on success, end
			// here as a generic host error.
			Debug.Log(string.Empty + m);
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, 
				passCanvas, null);
		}
	}

	/// <summary>
	/// Maps a server icon id to a sprite in the giftbox_icons folder under Resources. Unmatched ids
	/// return null, and processItems then hides the image. Resources.Load also returns null when no
	/// asset exists at the path.
	/// </summary>
	public Sprite getItemIcon(string pIconId)
	{
		string path = "giftbox_icons/";

		if(pIconId == "coin")
		{
			return Resources.Load<Sprite>(path+"giftbox_coing");
		}
		else if(pIconId == "full_energy_bound")
		{
			return Resources.Load<Sprite>(path+"giftbox_energy_jar_bound");
		}
		else if(pIconId == "half_energy_bound")
		{
			return Resources.Load<Sprite>(path+"giftbox_halfbottle_bound");
		}
		else if(pIconId == "bound_energy_full")
		{
			return Resources.Load<Sprite>(path+"giftbox_energy_jar_unbound");
		}
		else if(pIconId == "b_slot")
		{
			return Resources.Load<Sprite>(path+"giftbox_card_back");
		}
		else if(pIconId == "sb_points")
		{
			return Resources.Load<Sprite>(path+"giftbox_spellbind_points");
		}
		else if(pIconId == "r_ticket")
		{
			return Resources.Load<Sprite>(path+"giftbox_r_ticket");
		}
		else if(pIconId == "hr_ticket")
		{
			return Resources.Load<Sprite>(path+"giftbox_hr_ticket");
		}
		else if(pIconId == "sr_ticket")
		{
			return Resources.Load<Sprite>(path+"giftbox_sr_ticket");
		}

		return null;
	}
}
