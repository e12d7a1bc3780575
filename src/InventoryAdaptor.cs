/*
 * Forwards a whole data list, or a single entry to remove, to the attached IUListView.
 */
using NSUListView;
using System.Collections.Generic;
using UnityEngine;

public class InventoryAdaptor : MonoBehaviour
{
    public IUListView listView;

    public void AddData(List<object> xData)
    {
        listView.SetData(xData);
    }

    public void RemoveItem(object pob)
    {
        listView.RemoveItem(pob);
    }
}
