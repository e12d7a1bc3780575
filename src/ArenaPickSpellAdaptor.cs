/*
 * Forwards spell data, item removal and reload requests from ArenaPickSpellSelect to the assigned
 * list view.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaPickSpellAdaptor : MonoBehaviour
{
    public NSUListView.IUListView listView;

    public void AddData(List<object> xData)
    {
        listView.SetData(xData);
    }

    public void RemoveItem(System.Object pob)
    {
        listView.RemoveItem(pob);
    }

    public void RefreshCards()
    {
        listView.ReloadList();
    }
}
