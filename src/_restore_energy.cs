/*
 * Start launches LoadItems, which fetches the inventory with the session user id and token, turns
 * the reply into an item-id-to-count map and passes it to BuildRows. BuildRows clones the hidden
 * template once for each id in energyItems and wires every Use button to the UseItem coroutine.
 * UseItem sends the chosen id. On success it reloads the nav bar's data and shows a box whose
 * dismissal calls Close. Close fires the caller's callback at most once and then destroys the
 * popup. Spinners and message boxes are attached through BoxParent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The energy-restore popup (_nav_bar.sceneEnergyRestore): one row per energy item (half and full
/// bound jars, unbound jar) with the player's count from the inventory; using one restores energy
/// through inventory_use.php. After a restore the popup closes with "1" (the callers then leave or
/// retry), the close button closes it with "0".
/// </summary>
public class _restore_energy : MonoBehaviour
{
	public Transform itemHolder;
	/// <summary>Row template with children "textName", "textCount", "icon" (Image) and "ButtonUse".</summary>
	public GameObject itemDesign;
	public TextMeshProUGUI textStatus;
	public Button buttonClose;

	/// <summary>
	/// These ids fix which rows exist and their order; ids the inventory returns that are not
	/// listed here get no row.
	/// </summary>
	private static readonly string[] energyItems = { DataInventory.ITEM_ENERGYHALF_BOUND, DataInventory.ITEM_ENERGYFULL_BOUND, DataInventory.ITEM_ENERGY_UNBOUND };

	/// <summary>
	/// Cleared after its first call, so a second Close before the destroy takes effect does not
	/// notify the caller again.
	/// </summary>
	private Action<string> closeCallback;

	void Awake()
	{
		// The template only serves as a source for clones; BuildRows activates each copy.
		itemDesign.SetActive(false);
		buttonClose.onClick.RemoveAllListeners();
		buttonClose.onClick.AddListener(() => { Close("0"); });
	}

	void Start()
	{
		StartCoroutine(LoadItems());
	}

	public void SetCloseCallback(Action<string> cb)
	{
		closeCallback = cb;
	}

	public void Close(string pCode)
	{
		if (closeCallback != null)
		{
			closeCallback(pCode);
			closeCallback = null;
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Parents boxes and spinners to the popup's parent, so a box is not a child of this popup and
	/// survives the Destroy in Close. When the popup sits at the root, the popup itself is used.
	/// </summary>
	GameObject BoxParent()
	{
		return transform.parent != null ? transform.parent.gameObject : gameObject;
	}

	IEnumerator LoadItems()
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string pUrl = FastLinks.fastLink.HOST + "/secure_api/inventory/inventory_view.php?" + "userid=" + uid + "&token=" + token;

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(BoxParent());
		UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		// The spinner is ended before any branch, so every error path below leaves it closed.
		FMessageBox.mb.EndSpinner(ob_spinner);

		// A failed connection or timeout is handed to GameOffManage, and the popup stays without
		// rows.
		if (www1.isError)
		{
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}

		Dictionary<string, int> counts = new Dictionary<string, int>();
		try
		{
			// The reply is either an object carrying "error" or an array of entries with "id" and
			// "amount".
			JsonData mData = JsonMapper.ToObject(www1.downloadHandler.text);
			if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
			{
				string errorType = (string)mData["error"];
				// The compared strings must match what the server sends exactly; any error value
				// other than these two falls through to BuildRows with all counts at 0.
				if (errorType == "invaild_user")
				{
					GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
					yield break;
				}
				if (errorType == "no_access")
				{
					FMessageBox.mb.Show_MessageBoxInfo("No Access", "Please relogin and try again", BoxParent());
					yield break;
				}
				// "no_items": an empty inventory, every count stays 0.
			}
			else
			{
				for (int i = 0; i < mData.Count; i++)
				{
					int am;
					// An amount that does not parse leaves am at 0, for example "abc" gives 0 and
					// "3" gives 3.
					int.TryParse("" + mData[i]["amount"], out am);
					// A repeated id overwrites the earlier entry, so the last amount wins.
					counts["" + mData[i]["id"]] = am;
				}
			}
		}
		catch (Exception e)
		{
			// Malformed JSON or a missing key lands here and ends the load without rows.
			Debug.Log("exception: " + e.ToString());
			FMessageBox.mb.Show_MessageBoxInfo("Error With Data", "Please exit game and try again", BoxParent());
			yield break;
		}

		BuildRows(counts);
	}

	void BuildRows(Dictionary<string, int> pCounts)
	{
		int total = 0;
		foreach (string itemId in energyItems)
		{
			int count = pCounts.ContainsKey(itemId) ? pCounts[itemId] : 0;
			total += count;

			// Example: counts {half bound: 2} give three rows reading x2, x0 and x0, only the
			// first Use button is enabled, and total is 2.
			GameObject g = Instantiate(itemDesign);
			g.name = "item" + itemId;
			g.SetActive(true);
			// Passing false keeps the template's local layout under the holder instead of its
			// world position.
			g.transform.SetParent(itemHolder, false);
			g.transform.Find("textName").GetComponent<TextMeshProUGUI>().text = DataInventory.dataInventory.GetItemName(itemId);
			g.transform.Find("textCount").GetComponent<TextMeshProUGUI>().text = "x" + count;
			Sprite spr = DataInventory.dataInventory.ApplyItemIcon(itemId);
			// When no sprite is found, the template's icon is kept.
			if (spr != null)
			{
				g.transform.Find("icon").GetComponent<Image>().sprite = spr;
			}
			Button btnUse = g.transform.Find("ButtonUse").GetComponent<Button>();
			btnUse.interactable = count > 0;
			// The lambda captures this per-row copy, so each button uses its own item id.
			string useId = itemId;
			btnUse.onClick.RemoveAllListeners();
			btnUse.onClick.AddListener(() => { StartCoroutine(UseItem(useId)); });
		}
		textStatus.text = total > 0 ? "Use an item to restore your energy" : "You have no energy items";
	}

	IEnumerator UseItem(string pItemId)
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string pUrl = FastLinks.fastLink.HOST + "/secure_api/inventory/inventory_use.php?" + "userid=" + uid + "&token=" + token + "&itemid=" + pItemId;

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(BoxParent());
		UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);

		if (www1.isError)
		{
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}

		try
		{
			JsonData mData = JsonMapper.ToObject(www1.downloadHandler.text);
			// Success is reported as "error" equal to "success"; a reply without "error" becomes
			// an empty string and falls to the generic error box.
			string errorType = FMessageBox.mb.JsonDataContainsKey(mData, "error") ? (string)mData["error"] : string.Empty;
			if (errorType == "success")
			{
				// A failure in the refresh throws inside this try, which shows "Error With Data"
				// instead of the success box.
				RefreshNavBar();
				// The popup stays open until this box is dismissed; the box's string argument is
				// ignored.
				FMessageBox.mb.Show_MessageBoxInfo("Energy Restored", "" + mData["msg"], BoxParent(), (string a) => { Close("1"); });
			}
			else if (errorType == "invaild_user")
			{
				GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
			}
			else if (errorType == "server_error")
			{
				// For this case the server supplies both the title and the text.
				FMessageBox.mb.Show_MessageBoxInfo(mData["s_title"].ToString(), mData["s_text"].ToString(), BoxParent());
			}
			else if (errorType == "no_item")
			{
				FMessageBox.mb.Show_MessageBoxInfo("No Item", "You do not have this item to use", BoxParent());
			}
			else if (errorType == "no_access")
			{
				FMessageBox.mb.Show_MessageBoxInfo("No Access", "Please relogin and try again", BoxParent());
			}
			else
			{
				FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a error, please try again", BoxParent());
			}
		}
		catch (Exception e)
		{
			Debug.Log("exception: " + e.ToString());
			FMessageBox.mb.Show_MessageBoxInfo("Error With Data", "Please exit game and try again", BoxParent());
		}
	}

	/// <summary>
	/// Reloads energy and currencies into PlayerStatus and the top bar, through the loader on the
	/// bar that opened the popup.
	/// </summary>
	void RefreshNavBar()
	{
		// Takes the first active _nav_bar found; if there is none, or it has no
		// PlayerServerDataLoad, the call throws.
		FindObjectOfType<_nav_bar>().GetComponent<PlayerServerDataLoad>().DoLoadData();
	}
}
