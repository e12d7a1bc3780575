/*
 * Passes manage list data to a list view, replacing its rows or dropping one.
 */
using System.Collections.Generic;
using UnityEngine;
using NSUListView.Example;

public class ManageEternalAdaptor : MonoBehaviour {
	
	public NSUListView.IUListView listView;

	public void AddData(List <object> xData)
	{
		listView.SetData(xData);
	}
	public void RemoveItem(object pob )
	{
		listView.RemoveItem(pob);
	}
}
