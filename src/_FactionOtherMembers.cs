/*
 * Fetches one faction's member list from the server and fills the popup's scroll body with a copy
 * of the hidden row template for each member. ViewGuildMembersBegin starts the DoGuildMembers
 * coroutine. That coroutine builds a GET query from the session's user id, the token and the
 * faction id, and shows a spinner while the request runs. An error reply goes to the session,
 * access or message-box handlers; otherwise each array entry becomes a row. Spinner and message
 * boxes hang on the popup's parent when there is one, so they outlive the popup when it destroys
 * itself.
 */
using System;
using System.Collections;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Popup (passGuildMemberPrefab) that lists the members of any faction, read-only: one row per
/// member as ViewGuildMembers shows them, without the kick/promote/demote buttons. The caller
/// instantiates it, parents it to its canvas and calls ViewGuildMembersBegin with the faction id.
/// </summary>
public class _FactionOtherMembers : MonoBehaviour
{
	public RectTransform scrollBody;
	public GameObject rowDesignItem;
	public Button buttonClose;
	public Sprite defaultImage;

	void Awake()
	{
		// The template stays inactive, so only the copies that DoGuildMembers activates appear in
		// the list.
		rowDesignItem.SetActive(false);
		// Clearing earlier runtime listeners first keeps OnClose from being registered twice.
		buttonClose.onClick.RemoveAllListeners();
		buttonClose.onClick.AddListener(OnClose);
	}

	public void OnClose()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Parent for the spinner and message boxes: the popup's parent when it has one, else the popup
	/// itself.
	/// </summary>
	GameObject BoxParent()
	{
		return transform.parent != null ? transform.parent.gameObject : gameObject;
	}

	public void ViewGuildMembersBegin(string guildId)
	{
		StartCoroutine(DoGuildMembers(guildId));
	}

	IEnumerator DoGuildMembers(string pGuildId)
	{
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		const string host = "/secure_api/guild/guild_members.php?";
		string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token + "&guildid=" + pGuildId;

		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(BoxParent());
		UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
		www1.timeout = PlayerStatus.TIMEOUT;
		// The spinner is removed as soon as the request returns, before any result is checked, so
		// every path below runs without it.
		yield return www1.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);

		// A transport failure goes to the global host-error handler, and no rows are added.
		if (www1.isError)
		{
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}

		try
		{
			JsonData mData = JsonMapper.ToObject(www1.downloadHandler.text);
			// A reply object with an error key is a failure; otherwise the reply is read as an
			// array of member objects.
			if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
			{
				string message = (string)mData["error"];
				if (message == "invaild_user")
				{
					GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
				}
				else if (message == "no_access")
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, BoxParent(), null);
				}
				else if (message == "no_guild" || message == "no_members")
				{
					FMessageBox.mb.Show_MessageBoxInfo("Faction", "This faction has no members.", BoxParent(), null);
				}
				else
				{
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, BoxParent(), null);
				}
				yield break;
			}

			// An empty array adds no rows and shows no message.
			for (int a = 0; a < mData.Count; a++)
			{
				JsonData m = mData[a];
				GameObject ob = Instantiate(rowDesignItem);
				ob.SetActive(true);

				// Each field is found by its child name in the template. A missing child makes
				// Find return null and GetComponent throw, which lands in the catch; rows parented
				// before that stay in the list.
				ob.transform.Find("textName").GetComponent<TextMeshProUGUI>().text = "" + m["name"];
				ob.transform.Find("textAtk").GetComponent<TextMeshProUGUI>().text = "<color=yellow>ATK:</color> " + m["atk"];
				ob.transform.Find("textDef").GetComponent<TextMeshProUGUI>().text = "<color=yellow>DEF:</color> " + m["def"];
				ob.transform.Find("textLevel").GetComponent<TextMeshProUGUI>().text = "<color=yellow>LEVEL:</color> " + m["lvl"];
				ob.transform.Find("textRole").GetComponent<TextMeshProUGUI>().text = "<color=yellow>ROLE:</color> " + m["role"];
				ob.transform.Find("textFp").GetComponent<TextMeshProUGUI>().text = "<color=yellow>FP:</color> " + m["fp"];
				ob.transform.Find("textActive").GetComponent<TextMeshProUGUI>().text = "" + m["lastlogin"];
				ob.transform.Find("textPower").GetComponent<TextMeshProUGUI>().text = "<color=yellow>RANK:</color> " + m["rank"];

				// A profile image with no thumbnail falls back to defaultImage.
				Sprite imageSprite = CardManager.cardManager.getFCardSpriteThumbnail("" + m["profile_img"]);
				ob.transform.Find("ButtonCardIcon").GetComponent<Image>().sprite = imageSprite == null ? defaultImage : imageSprite;

				// Passing false keeps the template's local position, rotation and scale instead of
				// its world placement.
				ob.transform.SetParent(scrollBody.transform, false);
			}
		}
		catch (Exception e)
		{
			// Parse failures and any exception while building rows show the generic host error and
			// log the exception.
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, BoxParent(), null);
			UnityEngine.Debug.Log("failed to parse json: " + e.ToString());
		}
	}
}
