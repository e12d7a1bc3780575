/*
 * Thin MonoBehaviour wrapper that passes data loading, item removal and reloads to the IUListView
 * assigned in listView, which must be set.
 */
using NSUListView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TradeCardAdaptor : MonoBehaviour {
    
    public NSUListView.IUListView listView;

    public void AddData(List<object> xData)
    {
        listView.SetData(xData);
    }

    public void RemoveItem(object pob)
    {
        listView.RemoveItem(pob);
    }

    public void ReloadList()
    {
        listView.ReloadList();
    }

}
