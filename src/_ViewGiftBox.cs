/*
 * Loads the player's gifts once in Start and accepts one gift at a time from a row button. Both
 * requests are form POSTs carrying the session's user id and token. Each shows a spinner on
 * passCanvas, hands transport failures to GameOffManage and then reads the reply's error field.
 * "success" updates the GiftListAdaptor; the other values go to the session handler or a message
 * box. A FInventoryHelper added in Start supplies each gift's icon while the list is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The gift box screen: lists what was sent to the player (friends' gifts, raid and trade rewards)
/// as GiftBoxData rows in the GiftListAdaptor, and accepts a gift from its row. An accepted gift's
/// row goes away; the item or card is then the player's.
/// </summary>
public class _ViewGiftBox : MonoBehaviour
{
	public GameObject passCanvas;
	public GiftListAdaptor giftAdaptor;

	private FInventoryHelper invenHelper;

	void Start()
	{
		// The helper is added before the load starts, because DoLoadGifts uses it for every icon.
		invenHelper = gameObject.AddComponent<FInventoryHelper>();
		StartCoroutine(DoLoadGifts());
	}

	IEnumerator DoLoadGifts()
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string pUrl = FastLinks.fastLink.HOST + "/secure_api/giftbox/view_giftbox.php";
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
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
			// Success arrives as the error value "success". A reply with no error key gives an
			// empty e_v, which falls through to the generic host error.
			string e_v = FMessageBox.mb.JsonDataContainsKey(mData, "error") ? (string)mData["error"] : string.Empty;
			if (e_v == "success")
			{
				// Rows are collected as objects and handed to AddData in one call; an empty gifts
				// array passes an empty list.
				List<object> listGifts = new List<object>();
				JsonData gifts = mData["gifts"];
				for (int i = 0; i < gifts.Count; i++)
				{
					JsonData g = gifts[i];
					GiftBoxData gb = new GiftBoxData();
					gb._id = "" + g["id"];
					gb._name = "" + g["name"];
					gb._info = "" + g["info"];
					gb._time = "" + g["time"];
					gb._type = "" + g["type"];
					gb.item_id = "" + g["item_id"];
					// The icon comes from item_id and type, both set just above.
					gb.card = invenHelper.GetItemIcon(gb.item_id, gb._type);
					listGifts.Add(gb);
				}
				giftAdaptor.AddData(listGifts);
			}
			else if (e_v == "invaild_user")
			{
				GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
			}
			else if (e_v == "no_access")
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
			}
			else if (e_v == "server_error")
			{
				// The server supplies the title and text of a server_error, and they are shown as
				// sent.
				FMessageBox.mb.Show_MessageBoxInfo("" + mData["s_title"], "" + mData["s_text"], passCanvas, null);
			}
			else
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
			}
		}
		catch (Exception ex)
		{
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
			Debug.Log("err: " + ex.ToString());
		}
	}

	/// <summary>
	/// Accept button of a row (GiftBoxListItem).
	/// </summary>
	public void onClickAcceptX(string giftId, object rowData)
	{
		// rowData is the row's own data object; DoAccept gives it back to RemoveItem so that exact
		// row goes away.
		StartCoroutine(DoAccept(giftId, rowData));
	}

	IEnumerator DoAccept(string pGiftId, object pRow)
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string pUrl = FastLinks.fastLink.HOST + "/secure_api/giftbox/accept_gift.php";
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		form.AddField("gift_id", pGiftId);

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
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
			string e_v = FMessageBox.mb.JsonDataContainsKey(mData, "error") ? (string)mData["error"] : string.Empty;
			if (e_v == "success")
			{
				// The row goes only after the server confirms; every failure branch leaves it in
				// the list.
				giftAdaptor.RemoveItem(pRow);
				FMessageBox.mb.Show_MessageBoxInfo("Gift Accepted", "" + mData["msg"], passCanvas, null);
			}
			else if (e_v == "no_gift")
			{
				// no_gift also removes the row and tells the player the gift was already accepted.
				giftAdaptor.RemoveItem(pRow);
				FMessageBox.mb.Show_MessageBoxInfo("No Gift", "This gift was already accepted.", passCanvas, null);
			}
			else if (e_v == "invaild_user")
			{
				GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
			}
			else if (e_v == "no_access")
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
			}
			else if (e_v == "server_error")
			{
				FMessageBox.mb.Show_MessageBoxInfo("" + mData["s_title"], "" + mData["s_text"], passCanvas, null);
			}
			else
			{
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
			}
		}
		catch (Exception ex)
		{
			// Any exception while reading the reply shows the generic host error and logs it. A
			// row removed before the exception stays removed.
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
			Debug.Log("err: " + ex.ToString());
		}
	}
}
