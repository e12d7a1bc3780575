/*
 * Fetches the player's arena battle history from the server and lists it as rows in an animated
 * panel. Show starts the DoGetData coroutine, which posts the user id and session token, ends the
 * spinner when the request finishes, and routes the reply's error field to login, message box or
 * scene-change handling. Only an error value of success reaches Setup, which fades the panel in,
 * destroys rows from the previous load and instantiates one row per record from the hidden
 * rowDesign template; Hide slides and fades the panel out.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ArenaHistory : MonoBehaviour
{
	private List<GameObject> arrayObjects = new List<GameObject>();

	public GameObject rowDesign;

	public GameObject contentBody;

	public GameObject sceneHistory;

	private ArenaHome arenaHome;

	public GameObject passCanvas;

	public GameObject no_item_ui;

	private SwitchScene switchScene;

	private TimeHelper timeHelper;

	private void Start()
	{
		// Both components are looked up on this same GameObject; switchScene drives the
		// return-to-home actions in the error dialogs.
		this.arenaHome = base.GetComponent<ArenaHome>();
		this.switchScene = base.GetComponent<SwitchScene>();
		// rowDesign is only a template for Instantiate, so it stays hidden.
		this.rowDesign.SetActive(false);
		this.timeHelper = new TimeHelper();
	}

	private void Update()
	{
	}

	public void Show()
	{
		this.GetData();
	}

	public void GetData()
	{
		base.StartCoroutine(this.DoGetData());
	}

	private IEnumerator DoGetData()
	{
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/battle/gethistory.php";
		string url = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		GameObject sp = null;
		sp = FMessageBox.mb.ShowSpinner(this.passCanvas);
		UnityWebRequest req1 = UnityWebRequest.Post(url, form);
		req1.timeout = PlayerStatus.TIMEOUT;
		yield return req1.Send();
		FMessageBox.mb.EndSpinner(sp);
		// Set only by the success case, so a reply without an error key, or with any other value,
		// builds no rows.
		bool can = false;
		if (!req1.isError)
		{
			string www = req1.downloadHandler.text;
			JsonData dict = null;
			try
			{
				dict = JsonMapper.ToObject(www);
				if (FMessageBox.mb.JsonDataContainsKey(dict, "error"))
				{
					string error = (string)dict["error"];
					switch (error)
					{
						case "invaild_user":
							GameOffManage.gamemanage.OnLoginInvaild(www);
							break;
						case "no_access":
							FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", this.passCanvas, null);
							break;
						case "server_error":
							string s_title = dict["s_title"].ToString();
							string s_text = dict["s_text"].ToString();
							string s_control = dict["s_control"].ToString();
							FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, this.passCanvas, delegate(string t)
							{
								if (s_control.Equals("1"))
								{
									this.switchScene.OpenScene("sceneHome");
								}
							});
							break;
						case "success":
							can = true;
							break;
						default:
							FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", this.passCanvas, delegate(string t)
							{
								this.switchScene.OpenScene("sceneHome");
							});
							break;
					}
				}
			}
			catch (Exception e)
			{
				// Also reached when parsing fails or a server_error reply lacks s_title, s_text or
				// s_control; closing the dialog opens sceneHome.
				FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, this.passCanvas, delegate(string t)
				{
					this.switchScene.OpenScene("sceneHome");
				});
				Debug.Log("expection: " + e);
			}
			if (can)
			{
				JsonData data = dict["history"];
				this.Setup(data);
			}
		}
		else
		{
			GameOffManage.gamemanage.OnHostError();
		}
	}

	private void Setup(JsonData mData)
	{
		this.sceneHistory.GetComponent<CanvasGroup>().alpha = 0f;
		this.sceneHistory.transform.localPosition = new Vector2(0f, 82f);
		this.sceneHistory.SetActive(true);
		Juice.Instance.Tween(this.sceneHistory.GetComponent<RectTransform>(), 0.2f, new Vector2(0f, -82f), Juice.Instance.Linear, null);
		Juice.Instance.FadeGroup(this.sceneHistory.GetComponent<CanvasGroup>(), 0.6f, 1f, true, delegate
		{
			this.sceneHistory.SetActive(true);
		});
		this.no_item_ui.SetActive(false);
		// An empty history shows the no-items placeholder and returns before any rows are touched.
		if (mData.Count <= 0)
		{
			this.no_item_ui.SetActive(true);
			return;
		}
		// Rows from an earlier Show are destroyed first so repeated loads do not stack duplicates.
		foreach (GameObject current in this.arrayObjects)
		{
			UnityEngine.Object.Destroy(current);
		}
		this.arrayObjects.Clear();
		foreach (JsonData record in mData)
		{
			string nameU = record["user1Name"].ToString();
			string cardimg = record["cardimg"].ToString();
			string time = record["secs"].ToString();
			string won = record["won"].ToString();
			GameObject ob1 = UnityEngine.Object.Instantiate<GameObject>(this.rowDesign);
			ob1.SetActive(true);
			TextMeshProUGUI textN = ob1.transform.Find("textName").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI textP = ob1.transform.Find("textPoints").GetComponent<TextMeshProUGUI>();
			Image img = ob1.transform.Find("icon").GetComponent<Image>();
			img.sprite = CardManager.cardManager.getFCardSpriteThumbnail(cardimg);
			string wonT = "(<color=red>LOSS</color>)";
			// Any won value containing the character 1 counts as a win; everything else shows
			// LOSS.
			if (won.Contains("1"))
			{
				wonT = "(<color=green>WON</color>)";
			}
			textN.text = string.Empty + nameU + " " + wonT;
			// secs must parse as a long; its value goes to TimeHelper.GetTimeLeft and is shown as
			// elapsed time.
			long timeCreate = long.Parse(time);
			textP.text = "Time: " + this.timeHelper.GetTimeLeft(timeCreate) + " ago";
			// worldPositionStays false keeps the template's local layout under the content
			// container.
			ob1.transform.SetParent(this.contentBody.transform, false);
			this.arrayObjects.Add(ob1);
		}
	}

	public void Hide()
	{
		// Slides toward (0, 30) and fades to alpha 0, deactivating the panel once the fade
		// completes.
		Juice.Instance.Tween(this.sceneHistory.GetComponent<RectTransform>(), 0.2f, new Vector2(0f, 30f), Juice.Instance.Linear, null);
		Juice.Instance.FadeGroup(this.sceneHistory.GetComponent<CanvasGroup>(), 0.3f, 0f, true, delegate
		{
			this.sceneHistory.SetActive(false);
		});
	}
}
