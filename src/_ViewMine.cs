/*
 * Lists mine items that are bought with Mithril and handles their purchase, following the same
 * flow as the forge view. Start requests the list for the current user and session. processData
 * screens out error replies, and process_data reads the game_mine entries of the first array
 * element into FForgeItem objects and shows the balance from game_data. It passes the count to
 * processItems, which builds one card per item under scrollBody. A confirmed click runs FBuyForge
 * against the mine purchase endpoint, and a success reply updates that card and the balance in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using TMPro;

public class _ViewMine : MonoBehaviour{
	public RectTransform scrollBody;
	public GameObject passCanvas;
	public GameObject passForgeItem;

	public TextMeshProUGUI textMithril;


	/// <summary>
	/// Cards made by processItems; process_data destroys them at the start of each rebuild.
	/// </summary>
	List<GameObject> listObjects = new List<GameObject>();
	/// <summary>
	/// Parsed items in JSON array order, so card i in processItems reads listItems[i].
	/// </summary>
	List<FForgeItem> listItems = new List<FForgeItem>();

	void Start () {
		GetMineData();
	}

	void UpdateMitText(string pV)
	{
		textMithril.text = "MITHRIL: " + pV;
	}

	public void GetMineData(){
		StartCoroutine(GetMineItem());
	}

	/// <summary>
	/// The spinner closes before the error check, so it is removed whether or not the request
	/// succeeds.
	/// </summary>
	IEnumerator GetMineItem(){
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;

		string host = "/secure_api/shop/mit/mine/view_mine.php?";

		string npURL = FastLinks.fastLink.HOST + host;
		// For example, id 42 and token abc give a query ending in userid=42&token=abc.
		string pURL = npURL + "userid=" + uid + "&token=" + token;

		//spinner
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

		UnityWebRequest www = UnityWebRequest.Get(pURL);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();

		FMessageBox.mb.EndSpinner(ob_spinner);

		// On a transport failure the shared host error handler runs and the body is not read.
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
	/// A reply with an error key is a failure. invaild_user passes the raw reply to the login
	/// handler, and no_access or any other value shows a message box. Only a reply without the key
	/// goes on to process_data. Text that fails to parse is caught and shown as a host error.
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
			// Runs after the try block, so exceptions from reading item fields are not caught by
			// the handler above.
			process_data(mData);
		}
	}

	void process_data(JsonData mData){

		// Expects an array whose first element has game_data with mit and game_mine with the item
		// array.
		JsonData mDataGame = mData[0]["game_data"];
		JsonData mDataForge = mData[0]["game_mine"];


		//remove old objects
		foreach (var value in listObjects) {
			Destroy (value);
		}
		listItems.Clear ();

		// Kept local and passed to processItems, so the build loop uses the count from this reply.
		int items_count = mDataForge.Count;

		for (int i = 0; i < items_count; i++) {
			FForgeItem newItem = new FForgeItem ();

			string item_id = mDataForge [i]["itemid"].ToString ();
			string title = mDataForge [i] ["title"].ToString ();
			string ammount = mDataForge [i] ["ammount"].ToString ();
			// stock must parse as an integer, or int.Parse throws.
			int stock = int.Parse (mDataForge [i] ["stock"].ToString ());
			string price = mDataForge [i] ["price"].ToString ();
			string icon_id = mDataForge [i] ["icon_id"].ToString ();

			string finalStock = "false";

			// Stock above zero means for sale: stock 1 gives isSale true, and stock 0 gives false.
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

		// The balance label is set before any card is built.
		string mit = mDataGame["mit"].ToString();
		UpdateMitText(mit);

		processItems(items_count);
	}

	/// <summary>
	/// Needs child objects named ButtonForge, TextPrice, TextTitle, TextStock and ImageIcon on the
	/// template; a missing one makes Find return null and that card throw.
	/// </summary>
	void processItems(int items_count)
	{
		for ( int i =0;i< items_count;i++)
		{

			// Each card has its own try, so a failure is logged and later cards are still built.
			try
			{
				GameObject card = Instantiate(passForgeItem);
				// Stored before the null check, so the next rebuild destroys it too.
				listObjects.Add(card);

				if(card != null)
				{
					var buttonBuy = card.transform.Find("ButtonForge").GetComponent<Button>();

					var textCost = card.transform.Find("TextPrice").GetComponent<TextMeshProUGUI>();
					var textTitle = card.transform.Find("TextTitle").GetComponent<TextMeshProUGUI>();
					var textStock = card.transform.Find("TextStock").GetComponent<TextMeshProUGUI>();
					var imageIcon = card.transform.Find("ImageIcon").GetComponent<Image>();


					FForgeItem item = listItems[i];


					// For example, title Gold Vein with price 20 and stock 5 shows GOLD VEIN,
					// ACQUIRE FOR 20 MITHRIL and 5 LEFT.
					textTitle.text = item.title.ToUpper();
					textCost.text = "ACQUIRE FOR " + item.price + " MITHRIL";
					textStock.text = item.stock + " LEFT";

					Sprite icon =  getItemIcon(item.icon_id);

					// No sprite for the icon id means the image object is turned off.
					if(icon == null)
					{
						imageIcon.gameObject.SetActive(false);
					}
					else
					{
						imageIcon.sprite = icon;
					}

					// Passing false keeps the template's local position and size under the scroll
					// body.
					card.transform.SetParent(scrollBody.transform, false);

					// Loop-local item and card give each button's lambda its own pair.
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
	/// Captures the user id and session at click time. The coroutine starts only from the
	/// confirmation callback.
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
	/// Success also arrives through the error field as success, so a reply without an error key
	/// leaves the card unchanged.
	/// </summary>
	public IEnumerator FBuyForge(string pUserid, string pToken, string pItemId, GameObject pForgeItemPrefab, FForgeItem pItem)
	{

		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";

		string host = "/secure_api/shop/mit/mine/buy_mine.php?";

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
			// Ends the coroutine, so no parsing follows a network failure.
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
					// Here an invalid user is passed to the login handler with the raw reply text.
					GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
				}
				else if(error == errorServer)
				{
					// server_error supplies its own title and text, which are displayed as
					// received.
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

					// The card given by processItems is searched again by child name to update its
					// labels.
					var textCost = pForgeItemPrefab.transform.Find("TextPrice").GetComponent<TextMeshProUGUI>();
					var textStock = pForgeItemPrefab.transform.Find("TextStock").GetComponent<TextMeshProUGUI>();

					// The stored item takes the price and stock returned by the server.
					pItem.price = newCost;
					pItem.stock = int.Parse(newStock);


					textMithril.text = string.Empty + newMit;
					textCost.text = "ACQUIRE FOR " + pItem.price + " MITHRIL";
					textStock.text = pItem.stock + " LEFT";

					UpdateMitText(newMit);

					string message = mData["msg_body"].ToString();
					string title = mData["msg_title"].ToString();

					// Bodies of five characters or fewer are not shown: OK! is skipped, but
					// Purchase done appears.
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
			// Parse errors and missing fields, such as stock or msg_title on success, end here as
			// a generic host error.
			Debug.Log(string.Empty + m);
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, 
				passCanvas, null);
		}
	}

	/// <summary>
	/// Turns a server icon id into a sprite from the giftbox_icons folder in Resources. Any other
	/// id returns null, and Resources.Load also returns null when no asset exists at the path.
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
