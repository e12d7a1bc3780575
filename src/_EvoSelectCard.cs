/*
 * Lists a player's cards for choosing an evolution target or an offering, and forwards each choice
 * to _EvoInt. ShowCardEvoTarget and ShowCardEvoOffer set mode to 1 or 2 and, behind a spinner,
 * list a filtered subset. mode decides whether a check click adds a target or an offering, and
 * unchecking acts only in offering mode. The update and remove calls apply to both listItems and
 * listItems_real, matched by card UID.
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
public class _EvoSelectCard : MonoBehaviour {
	public GameObject passCanvas;
	public TextMeshProUGUI screenTitle;
	public _EvoInt evoInt;
	public EvoAdaptor mAdaptor;
	[System.NonSerialized]
	public int mode=0;
	public List<FCard> listItems = new List<FCard> ();
	public List<FCard> listItems_real = new List<FCard> ();

	void Start () {
	}
	public void SetLists(List<FCard> listx)
	{
		listItems.Clear ();
		listItems_real.Clear ();
		// Both fields now refer to the caller's list, so later edits change that list, and
		// listItems_real is the same object as listItems; the second loop in RemoveOfferFromList
		// then finds nothing.
		listItems = listx;
		listItems_real = listx;
		AddNewCardData(listItems);
	}
	public void UpdateCardInLists(FCard pCard)
	{
		int sizez = listItems.Count;
		for(int x=0;x<sizez;x++)
		{
			FCard pCard2 = listItems [x];
			if (pCard2.cardUID.Equals (pCard.cardUID)) {
				listItems [x] = pCard;
				Debug.Log ("updated1");
				break;
			}
		}

		int sizez2 = listItems_real.Count;
		for(int x=0;x<sizez2;x++)
		{
			FCard pCard2 = listItems_real [x];
			if (pCard2.cardUID.Equals (pCard.cardUID)) {
				listItems_real [x] = pCard;
				Debug.Log ("updated2");
				break;
			}
		}

	}
	public void RemoveOfferFromList(string pid)
	{
		foreach(FCard p in listItems)
		{
			if(p.cardUID.Equals(pid))
			{
				// break leaves the loop right after Remove, before the enumerator moves past the
				// changed list.
				listItems.Remove (p);	
				break;
			}
		}
		foreach(FCard p in listItems_real)
		{
			if(p.cardUID.Equals(pid))
			{
				listItems_real.Remove (p);	
				break;
			}
		}
	}

	public void ShowCardEvoTarget(GameObject pScene)
	{
		mode = 1;
		StartCoroutine (enumShowCardEvoTarget(pScene));
	}
	IEnumerator enumShowCardEvoTarget(GameObject pScene)
	{
		GameObject ob = FMessageBox.mb.ShowSpinner (pScene);
		// The one-second wait keeps the spinner up before the target list is shown.
		yield return new WaitForSeconds (1f);
		screenTitle.text = "Select target card";
		Debug.Log ("Select evo cards popup: ");
		// Only cards below stage 4 can be chosen as targets.
		List<FCard> listRet = listItems.Where (p => p.GetStage()<4 ).ToList ();
		RefreshList ();
		AddNewCardData(listRet);
		FMessageBox.mb.EndSpinner (ob);
	}
	public void ShowCardEvoOffer(string pTargetCardId,GameObject pScene)
	{
		mode = 2;
		StartCoroutine (enmShowCardEvoOffer(pTargetCardId,pScene));
	}
	IEnumerator enmShowCardEvoOffer(string pTargetCardId,GameObject pScene)
	{
		GameObject ob = FMessageBox.mb.ShowSpinner (pScene);
		yield return null;
		screenTitle.text = "Select offering card";
		// Offerings are cards whose id equals the target's base id followed by evo1 to evo4,
		// compared ignoring case.
		string targetidx = EW.GetEvoNumberRemoved (pTargetCardId);
		string stage1 = targetidx+"evo1";
		string stage2 = targetidx+"evo2";
		string stage3 = targetidx+"evo3";
		string stage4 = targetidx+"evo4";
		Debug.Log ("filter: "+targetidx);
		List<FCard> listRet = listItems.Where (p => p.cardId.ToLower().Equals(stage1.ToLower()) || 
			p.cardId.ToLower().Equals(stage2.ToLower()) || p.cardId.ToLower().Equals(stage3.ToLower()) || 
			p.cardId.ToLower().Equals(stage4.ToLower())).ToList ();
		RefreshList ();
		AddNewCardData(listRet);
		FMessageBox.mb.EndSpinner (ob);
	}
	private void AddNewCardData(List<FCard> pData)
	{
		List <object> lstMessages = new List <object> ();
		FastLinks.fastLink.CleanUnusedAssets ();

		foreach (FCard x in pData) {
			EvoData ob = new EvoData ();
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
	public void OnCheckClick(FCard pCard,Button pBtnChecked,Button pBtnUnChecked)
	{
		if (mode == 1) {
			evoInt.AddTargetCard (pCard,false);
		}
		else if (mode == 2) {
			evoInt.AddOfferCard (pCard);
		}else{Debug.Log("no mode selected");return;}
	}
	public void OnUnCheckClick(string pCard_UID,Button pBtnChecked,Button pBtnUnChecked)
	{
		// Target mode ignores unchecking; in offering mode the offer is removed and the buttons
		// switch back.
		if (mode == 1) {
			return;
		}
		evoInt.RemoveCardOffer();
		pBtnChecked.gameObject.SetActive (false);
		pBtnUnChecked.gameObject.SetActive (true);
	}
	public void Show_SortScreen()
	{
		Action<List<FCard>> lambda = (dataz)=>
		{
			// The filter starts from listItems_real, and its result replaces listItems before the
			// list reloads.
			listItems = dataz;
			RefreshList();
			AddNewCardData(listItems);
		};
		FMessageBox.mb.ShowFilterScene(passCanvas,listItems_real,lambda);
	}


}
