using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared dialogs of every screen: message, confirm and toast boxes, the request spinner, the
/// card filter, card zoom, chat panel and menu, plus JSON and base64 helpers. The boxes are built
/// under the parent given: an object named "MessageBox", "ConfirmBox", "Toast" or "Spinner" with
/// "Title" and "Body" texts and the buttons "ButtonOK", "ButtonYes", "ButtonNo".
/// </summary>
public class FMessageBox : MonoBehaviour {

	public static FMessageBox mb;

	// the chat client and the store, both on this object
	[NonSerialized]
	public FChat fchat;
	[NonSerialized]
	public FInAppPurchase inapp;

	// prefabs that callers instantiate
	[NonSerialized]
	public GameObject SceneSummon;
	[NonSerialized]
	public GameObject TutorialPrefab;
	[NonSerialized]
	public GameObject UiArrow;

	private GameObject prefabHolder;
	private FChatBridge chatBridge;

	private static readonly string[] menuScenes = {
		"sceneHome", "sceneDecks", "sceneEvo", "sceneSacrifice", "MissionChoose", "MpChoose",
		"sceneTheArenaMain", "sceneEventRaidHome", "sceneDarkDragon", "sceneDunegons",
		"sceneFactionMain", "sceneSellEternals", "sceneGiftUser"
	};

	private void Awake() {
		if(mb == null) {
			DontDestroyOnLoad(gameObject);
			mb = this;
		} else if(mb != this) {
			Destroy(gameObject);
			return;
		}
		BuildPrefabs();
	}

	void Start() {
		if(fchat == null) {
			fchat = GetComponent<FChat>();
		}
		if(inapp == null) {
			inapp = GetComponent<FInAppPurchase>();
		}
	}

	#region message boxes

	public void Show_MessageBoxInfo(string pTitle, string pBody, GameObject pParent, Action<string> pOnClose = null) {
		ShowOkBox(pTitle, pBody, pParent, pOnClose, new Color(0.1f, 0.1f, 0.2f, 0.9f));
	}

	public void Show_MessageBoxDanger(string pTitle, string pBody, GameObject pParent, Action<string> pOnClose = null) {
		ShowOkBox(pTitle, pBody, pParent, pOnClose, new Color(0.6f, 0.05f, 0.05f, 0.9f));
	}

	private void ShowOkBox(string pTitle, string pBody, GameObject pParent, Action<string> pOnClose, Color pColor) {
		GameObject box = MakeBox("MessageBox", pParent, pColor);
		MakeText(box, "Title", pTitle);
		MakeText(box, "Body", pBody);
		MakeButton(box, "ButtonOK", "OK", () => {
			Destroy(box);
			if(pOnClose != null) {
				pOnClose("ok");
			}
		});
	}

	public void Show_ConfirmMessageBox(string pTitle, string pBody, GameObject pParent, Action<string> pOnYes, Action pOnNo = null) {
		GameObject box = MakeBox("ConfirmBox", pParent, new Color(0.1f, 0.1f, 0.2f, 0.9f));
		MakeText(box, "Title", pTitle);
		MakeText(box, "Body", pBody);
		MakeButton(box, "ButtonYes", "Yes", () => {
			Destroy(box);
			if(pOnYes != null) {
				pOnYes("yes");
			}
		});
		MakeButton(box, "ButtonNo", "No", () => {
			Destroy(box);
			if(pOnNo != null) {
				pOnNo();
			}
		});
	}

	public void Show_Toast(string pText, GameObject pParent, float pSeconds = 2f) {
		GameObject toast = MakeBox("Toast", pParent, new Color(0f, 0f, 0f, 0.7f));
		MakeText(toast, "Body", pText);
		Destroy(toast, pSeconds);
	}

	public GameObject ShowSpinner(GameObject pParent) {
		GameObject spinner = MakeBox("Spinner", pParent, new Color(0f, 0f, 0f, 0.5f));
		MakeText(spinner, "Body", "Loading...");
		return spinner;
	}

	public void EndSpinner(GameObject pSpinner) {
		if(pSpinner != null) {
			Destroy(pSpinner);
		}
	}

	/// <summary>
	/// Shows a hidden popup and scales it up from half size.
	/// </summary>
	public void doAnimateScaleUp(GameObject pPanel) {
		if(pPanel == null) {
			return;
		}
		pPanel.SetActive(true);
		pPanel.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		pPanel.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
	}

	#endregion

	#region dialogs

	/// <summary>
	/// The filter/sort dialog over pCards; _FilterController hands the result to pOnDone when
	/// ButtonOK is pressed.
	/// </summary>
	public void ShowFilterScene(GameObject pParent, List<FCard> pCards, Action<List<FCard>> pOnDone) {
		GameObject ob = MakeBox("FilterScene", pParent, new Color(0.1f, 0.1f, 0.2f, 0.9f));
		ob.SetActive(false);
		MakeText(ob, "Title", "Filter");
		GameObject content = MakeChild(ob, "content");
		Dropdown d1 = MakeChild(content, "Dropdown1").AddComponent<Dropdown>();
		d1.options.Add(new Dropdown.OptionData("ALL"));
		Dropdown d2 = MakeChild(content, "Dropdown2").AddComponent<Dropdown>();
		string[] sorts = { "NONE", "ATK HIGH", "ATK LOW", "DEF HIGH", "DEF LOW", "LEVEL HIGH", "LEVEL LOW" };
		foreach(string s in sorts) {
			d2.options.Add(new Dropdown.OptionData(s));
		}
		_FilterController fc = ob.AddComponent<_FilterController>();
		SetPrefabField(ref fc.sceneFilter, ob);
		fc.RegisterLisner(pCards, pOnDone);
		// wired after the saved indices are restored, so only the player's choice filters
		d1.onValueChanged.AddListener(fc.OnValChanged1);
		d2.onValueChanged.AddListener(fc.OnValChangedSort);
		MakeButton(ob, "ButtonOK", "OK", fc.DoFilter);
		MakeButton(ob, "ButtonClose", "Close", fc.HideFilter);
		fc.ShowFilter();
	}

	public void ShowCardDisplay(string pCardId, GameObject pParent, Action<string> pOnClose) {
		GameObject ob = MakeBox("CardDisplay", pParent, new Color(0f, 0f, 0f, 0.8f));
		FZoomCard zoom = ob.AddComponent<FZoomCard>();
		zoom.mStart(pCardId);
		MakeButton(ob, "ButtonZoomIn", "+", zoom.ZoomIn);
		MakeButton(ob, "ButtonZoomOut", "-", zoom.ZoomOut);
		MakeButton(ob, "ButtonClose", "Close", () => {
			zoom.ExitZoom();
			if(pOnClose != null) {
				pOnClose("close");
			}
		});
	}

	/// <summary>
	/// Opens the chat panel on pCanvas, or on the scene's Canvas when null.
	/// </summary>
	public void ShowChat(GameObject pCanvas) {
		if(chatBridge == null) {
			GameObject ob = new GameObject("ChatPanel");
			chatBridge = ob.AddComponent<FChatBridge>();
			SetPrefabField(ref chatBridge.sceneChat, ob);
		}
		chatBridge.SetCustomCanvas(pCanvas);
		chatBridge.Show();
	}

	public void ShowMenu(GameObject pParent) {
		GameObject ob = MakeBox("Menu", pParent, new Color(0f, 0f, 0f, 0.8f));
		SwitchScene switchScene = ob.AddComponent<SwitchScene>();
		if(pParent != null) {
			SetPrefabField(ref switchScene.passCanvas, pParent);
		}
		FMenu menu = ob.AddComponent<FMenu>();
		SetPrefabField(ref menu.sceneMenu, ob);
		GameObject content = MakeChild(ob, "content");
		content.AddComponent<VerticalLayoutGroup>();
		foreach(string scene in menuScenes) {
			string name = scene;
			MakeButton(content, name, name, () => menu.OpenScene(name));
		}
		MakeButton(ob, "ButtonClose", "Close", menu.Hide);
		menu.Show();
	}

	public void AddBadgeRed(GameObject pTarget, string pText) {
		if(pTarget == null) {
			return;
		}
		GameObject ob = new GameObject("BadgeRed");
		ob.AddComponent<Image>().color = Color.red;
		FBadge badge = ob.AddComponent<FBadge>();
		SetPrefabField(ref badge.sceneBadge, ob);
		badge.SetText(pText);
		badge.AddToObject(pTarget);
	}

	public void SetUpInappPurchase(List<string> pProductIds) {
		if(inapp == null) {
			inapp = GetComponent<FInAppPurchase>();
		}
		inapp.Init(pProductIds);
	}

	#endregion

	#region data helpers

	/// <summary>
	/// True only when pData is a JSON object holding pKey; null, arrays and plain values give false.
	/// </summary>
	public bool JsonDataContainsKey(JsonData pData, string pKey) {
		if(pData == null || pData.GetJsonType() != JsonType.Object) {
			return false;
		}
		return pData.ContainsKey(pKey);
	}

	/// <summary>
	/// A sprite of a base64 image the server sends; null for empty or undecodable data.
	/// </summary>
	public Sprite getBase64Image(string pB64) {
		byte[] data = DecodeBase64(pB64);
		if(data == null) {
			return null;
		}
		Texture2D tex = new Texture2D(1, 1);
		if(!tex.LoadImage(data)) {
			return null;
		}
		return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// UTF-8 text of a base64 string; empty for empty or undecodable data.
	/// </summary>
	public string GetDecodeBase64(string pB64) {
		byte[] data = DecodeBase64(pB64);
		if(data == null) {
			return string.Empty;
		}
		return Encoding.UTF8.GetString(data);
	}

	private static byte[] DecodeBase64(string pB64) {
		if(string.IsNullOrEmpty(pB64)) {
			return null;
		}
		// images may come as a data URI
		int comma = pB64.IndexOf(',');
		if(pB64.StartsWith("data:") && comma > 0) {
			pB64 = pB64.Substring(comma + 1);
		}
		try {
			byte[] data = Convert.FromBase64String(pB64.Trim());
			return data.Length > 0 ? data : null;
		} catch(FormatException) {
			return null;
		}
	}

	#endregion

	#region building

	private GameObject MakeBox(string pName, GameObject pParent, Color pColor) {
		GameObject box = new GameObject(pName);
		if(pParent != null) {
			box.transform.SetParent(pParent.transform, false);
		}
		box.AddComponent<Image>().color = pColor;
		return box;
	}

	private static GameObject MakeChild(GameObject pParent, string pName) {
		GameObject ob = new GameObject(pName);
		ob.transform.SetParent(pParent.transform, false);
		return ob;
	}

	private static TextMeshProUGUI MakeText(GameObject pParent, string pName, string pText) {
		TextMeshProUGUI txt = MakeChild(pParent, pName).AddComponent<TextMeshProUGUI>();
		txt.text = pText;
		return txt;
	}

	private static Button MakeButton(GameObject pParent, string pName, string pLabel, Action pOnClick) {
		GameObject ob = MakeChild(pParent, pName);
		ob.AddComponent<Image>();
		Button btn = ob.AddComponent<Button>();
		MakeText(ob, "Text", pLabel);
		if(pOnClick != null) {
			btn.onClick.AddListener(() => pOnClick());
		}
		return btn;
	}

	// Points a prefab's field at the object it holds in the prefab, dropping any blank object
	// the field was given when the component was added.
	private static void SetPrefabField(ref GameObject pField, GameObject pValue) {
		if(pField != null && pField != pValue) {
			DestroyImmediate(pField);
		}
		pField = pValue;
	}

	/// <summary>
	/// The prefabs callers instantiate, kept under an inactive holder so only their copies run.
	/// </summary>
	private void BuildPrefabs() {
		prefabHolder = new GameObject("Prefabs");
		prefabHolder.transform.SetParent(transform, false);
		prefabHolder.SetActive(false);

		// card reveal
		SceneSummon = MakeChild(prefabHolder, "SceneSummon");
		FSummon summon = SceneSummon.AddComponent<FSummon>();
		SetPrefabField(ref summon.sceneSummon, SceneSummon);
		LinkButton(summon.target, "OpenPack");
		summon.itemDesign.SetActive(false);
		summon.itemDesign.AddComponent<FSummonCard>()._summon = summon;
		LinkButton(summon.itemDesign, "OnClick");
		LinkButton(summon.btnDone.gameObject, "Close");
		summon.btnDone.gameObject.SetActive(false);

		// tutorial quest panel
		TutorialPrefab = MakeChild(prefabHolder, "TutorialPrefab");
		TutorialPrefab.AddComponent<FTutorialQuestEvents>();
		GameObject info = MakeChild(TutorialPrefab, "questInfo");
		MakeText(info, "Text", string.Empty);
		GameObject next = MakeChild(info, "ButtonNext");
		next.AddComponent<Image>();
		next.AddComponent<Button>();
		MakeText(next, "Text", "Next");
		LinkButton(next, "OnClickNext");
		MakeChild(TutorialPrefab, "ar").AddComponent<Image>();

		// arrow over the button a tutorial step points at
		UiArrow = MakeChild(prefabHolder, "UiArrow");
		UiArrow.tag = "mArrow";
		UiArrow.AddComponent<Image>();
	}

	// A button click of a prefab wired to a method of the prefab, which Instantiate must carry to
	// each copy: the link component sends it up from the copy's button.
	private static void LinkButton(GameObject pButton, string pMethod) {
		if(pButton.GetComponent<Button>() == null) {
			pButton.AddComponent<Button>();
		}
		ButtonLink link = pButton.AddComponent<ButtonLink>();
		link.method = pMethod;
	}

	private class ButtonLink : MonoBehaviour {

		public string method;

		void Awake() {
			GetComponent<Button>().onClick.AddListener(() => {
				gameObject.SendMessageUpwards(method, null, SendMessageOptions.DontRequireReceiver);
			});
		}
	}

	#endregion
}
