/*
 * Passes hall list calls to a list view, and HallData pairs a card with its cached thumbnail.
 */
using System.Collections.Generic;
using UnityEngine;
using NSUListView.Example;

public class HallAdaptor : MonoBehaviour {
	
	public NSUListView.IUListView listView;

	public void AddData(List <object> xData)
	{
		listView.SetData(xData);
	}
	public void RemoveItem(object pob )
	{
		listView.RemoveItem(pob);
	}
	public void RefreshCards()
	{
		listView.ReloadList ();
	}
}
public class HallData 
{
	public FCard card{get;set;}
	public Sprite cardImageSprite{get;set;}
}
