/*
 * Passes card data, single removals and reload requests from this component to the assigned
 * IUListView, which does all list work; listView must be set first.
 */
using System.Collections.Generic;
using UnityEngine;
using NSUListView;

public class ACardsAdaptor : MonoBehaviour
{
    public IUListView listView;

    public void AddData(List<object> xData)
    {
        this.listView.SetData(xData);
    }

    public void RemoveItem(object pob)
    {
        this.listView.RemoveItem(pob);
    }

    public void RefreshCards()
    {
		this.listView.ReloadList();
   	}
}


public class ACardsData
{
	public Sprite img;
	public FCard card;
}
