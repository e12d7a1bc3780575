using System.Collections.Generic;
using NSUListView;
using UnityEngine;

/// <summary>
/// Passes the card rows of the sacrifice picker (_SacSelectCard) and the armory card picker
/// (FArmoryUpgrades) to their list view (rows: EnshrineDesign, data: EnshrineData).
/// </summary>
public class EnshrineAdaptor : MonoBehaviour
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

	public void RefreshCards()
	{
		listView.ReloadList();
	}
}
