/*
 * Thin wrapper that forwards data replacement, item removal and reloads to the attached IUListView
 * for the gift card list.
 */
using System.Collections.Generic;
using UnityEngine;
using NSUListView;

public class SendGiftAdaptor : MonoBehaviour {

	public IUListView listView;

	public void AddData(List<System.Object> xData){
		listView.SetData (xData);
	}

	public void RemoveItem(System.Object pob){
		listView.RemoveItem (pob);
	}

	public void ReloadList(){
		listView.ReloadList ();
	}
}
