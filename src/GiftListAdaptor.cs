/*
 * Passes a list of row data to an IUListView, and removes single rows by the same object used as
 * row data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using LitJson;
using NSUListView;

public class GiftListAdaptor: MonoBehaviour{
	public IUListView listView;

	void Start () {
		
	}
	
	public void AddData(List<object> xData){
		listView.SetData(xData);
	}//AddData()

	public void RemoveItem(object pob){
		listView.RemoveItem(pob);
	}

}//class
