/*
 * Passes card data, single-item removals and reload requests straight through to the assigned list
 * view, with no logic of its own.
 */
using NSUListView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EvoAdaptor : MonoBehaviour
{
	public IUListView listView;
	
	public void AddData (List<object> xData)
	{
		this.listView.SetData (xData);
	}

	public void RemoveItem (object pob)
	{
		this.listView.RemoveItem (pob);
	}

	public void RefreshCards ()
	{
		this.listView.ReloadList ();
	}
}
