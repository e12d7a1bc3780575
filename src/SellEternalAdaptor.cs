/*
 * Forwards sell list calls to a list view: replace the data, remove an entry, reload.
 * SellEternalData pairs a card with its cached thumbnail.
 */
using System.Collections.Generic;
using UnityEngine;
using NSUListView.Example;

public class SellEternalAdaptor : MonoBehaviour {
	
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
public class SellEternalData 
{
	public FCard card{get;set;}
	public Sprite cardImageSprite{get;set;}
}
