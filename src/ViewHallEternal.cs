/*
 * Drives the card hall screen: on start it posts the user id and session token to the hall
 * endpoint behind a spinner, parses the JSON reply, and lists every catalog card, marking those
 * the server returns as seen. processData treats an "error" field equal to the success string as
 * success, and any other value shows a login, access or host error. make_cards writes the gathered
 * count and percentage, then hands all cards to the HallAdaptor. Show_SortScreen filters the full
 * list and shows the result, and a row click opens that card's display.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class ViewHallEternal : MonoBehaviour {

	public GameObject passCanvas;
	private float maxCards;
	public TextMeshProUGUI textSeenCards;
	public HallAdaptor mAdaptor;

	private List<FCard> listItems=new List<FCard>();
	private List<string> listseen=new List<string>();
	private List<FCard> listItems_real=new List<FCard>();

	// Use this for initialization
	void Start () {
		// The catalog size is the denominator of the gathered percentage.
		maxCards = CardManager.cardManager.array_C.Count;
		BeginHallGetData ();
	}

	public void BeginHallGetData()
	{
		StartCoroutine(GetHallCardsData());
	}
	IEnumerator GetHallCardsData()
	{
		string pgame_uid = FastDataManager.fastData.USERGAMEID + string.Empty;
		string ptoken = FastDataManager.fastData.SESSION;
		string Host = "/secure_api/cards/hall/v1/getcardshall.php";
		string pUrl = FastLinks.fastLink.HOST + Host;
		WWWForm form = new WWWForm();
		form.AddField ("userid",pgame_uid);
		form.AddField ("token",ptoken);
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl,form);
		www1.timeout = PlayerStatus.TIMEOUT; //sets a time out (in seconds) for the WWW request 
		// The spinner ends once the request returns; a network error goes to the host error
		// handler and skips parsing.
		yield return www1.Send();
		FMessageBox.mb.EndSpinner (ob_spinner);
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError ();
		}
		else {
			string pData = www1.downloadHandler.text;
			processData(pData);
		}
	}
	private void processData(string pJsonData)
	{
		string AUTH_FAILED = "invaild_user";
		string ACCESS_FAILED = "no_access";
		string SUCCESS = "success";
		LitJson.JsonData rawData = null;
		bool success = false;
		try
		{
			rawData = LitJson.JsonMapper.ToObject(pJsonData);
			// The server reports success inside the error field, so a reply without that key
			// counts as a host error.
			if (FMessageBox.mb.JsonDataContainsKey (rawData, "error")) {
				string json1 = (string)rawData ["error"];
				if (json1 == AUTH_FAILED) {
					GameOffManage.gamemanage.OnLoginInvaild (pJsonData);
				}
				else if (json1 == ACCESS_FAILED) {
					FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorNoAccessTitle, 
						DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
				}
				else if (json1 == SUCCESS) {
					success = true;
				}
				else {
					FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
				}
			}
			else {
				FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
			}
		}
		catch(Exception e)
		{
			FMessageBox.mb.Show_MessageBoxDanger (DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
			Debug.Log ("expection: " + e);
		}
		// The cards array is read only after success; a parse exception leaves success false after
		// showing a host error.
		if(success)
		{
			LitJson.JsonData cards = rawData ["cards"];
			make_cards(cards);
		}
				

	}
	void make_cards(LitJson.JsonData mData)
	{
		// If the player has seen no cards, this is logged and the gallery is still built with
		// every card unseen.
		float seenN = mData.Count;
		if(seenN<=0)
		{
			Debug.Log ("no cards seen");
		}

		listItems.Clear ();
		listseen.Clear ();
		listItems_real.Clear ();
		float mcou = seenN;
		float mmax = maxCards;
		// Example: 30 seen of 120 catalog cards gives 0.25, shown as 25%; the int cast truncates.
		float mper = mcou/mmax;
		mper = mper * 100f;
		textSeenCards.text = "Eternals gathered: "+mcou+"/"+mmax +" ("+(int)mper+"%)";
		int count = mData.Count;
		for (int j = 0; j < count; j++) {
			string id = mData [j] ["card_id"].ToString();
			string stage = mData [j] ["stage"].ToString();
			listseen.Add (id);
		}
		// Every catalog card is listed, seen or not; isSeen is set on the FCard returned by
		// getFCard, and is only ever set to true here.
		foreach (System.Collections.Generic.KeyValuePair<string,FCard> pairs in CardManager.cardManager.array_C) {
			FCard x = pairs.Value;
			FCard getc = CardManager.cardManager.getFCard (x.cardId);
			if (System.Object.ReferenceEquals(getc, null) ) {
				Debug.Log ("card not found: " + x.cardId);
				continue;
			}
			if (listseen.Contains (x.cardId)) {
				getc.isSeen = true;
			}
			listItems.Add (getc);
			listItems_real.Add (getc);
		}
		AddNewCardData(listItems);

	}

	public void OnCardClicked(FCard pCard)
	{
		FMessageBox.mb.ShowCardDisplay (pCard.cardId,passCanvas,null);
	}
	private void AddNewCardData(List<FCard> pData)
	{
		List <object> lstMessages = new List <object> ();
		FastLinks.fastLink.CleanUnusedAssets ();
		foreach (FCard x in pData) {
			HallData ob = new HallData ();
			ob.card = x;
			lstMessages.Add(ob);
		}
		mAdaptor.AddData(lstMessages);
	}
	void RemoveItem(object pOb )
	{	mAdaptor.RemoveItem (pOb);
	}
	void RefreshList()
	{
		mAdaptor.RefreshCards ();
	}
	public void Show_SortScreen()
	{
		Action<List<FCard>> lambda = (lv)=>
		{
			// The filter always starts from the full listItems_real, and its result replaces
			// listItems.
			listItems = lv;
			AddNewCardData(listItems);
		};
		FMessageBox.mb.ShowFilterScene(passCanvas,listItems_real,lambda);
	}
}
