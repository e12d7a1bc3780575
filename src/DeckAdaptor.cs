/*
 * Thin MonoBehaviour wrapper that forwards data loading, item removal and reloading to the
 * assigned list view.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckAdaptor : MonoBehaviour {

	public NSUListView.IUListView listView ;

	public void AddData(List<object> xData) 
	{
		listView.SetData (xData);
	}

	public void RemoveItem( object pob)
	{
		listView.RemoveItem (pob);
	}

    public void ReloadCards()
    {
        listView.ReloadList();
    }
}
