// Stand-in for the NSUListView list-view plug-in: the list builds one row per data item from its row
// template, under its content, and hands each row its item through SetData (plain stand-in, not the
// plug-in; rows are not recycled and nothing scrolls).
using System.Collections.Generic;
using UnityEngine;

namespace NSUListView
{
	/// <summary>A row of a list: the game's row classes override SetData to show their item.</summary>
	public class IUListItemView : MonoBehaviour
	{
		public virtual void SetData(object data) { }
	}

	public class IUListView : MonoBehaviour
	{
		/// <summary>The row each item is copied from. A scene gives it; without one the Player or test
		/// must set it, as the row class of a list can't be known from the list.</summary>
		public IUListItemView itemTemplate;
		/// <summary>Where the rows go; the list's own object when unset.</summary>
		public Transform content;

		List<object> mData = new List<object>();
		readonly List<IUListItemView> mRows = new List<IUListItemView>();

		/// <summary>The rows shown, in item order (for tests and the Player).</summary>
		public IReadOnlyList<IUListItemView> Rows { get { return mRows; } }

		public List<object> Data { get { return mData; } }

		public void SetData(List<object> data)
		{
			mData = data ?? new List<object>();
			ReloadList();
		}

		public void RemoveItem(object item)
		{
			int i = mData.IndexOf(item);
			if (i < 0) return;
			mData.RemoveAt(i);
			ReloadList();
		}

		public void FRefreashList() { ReloadList(); }

		/// <summary>Throws the rows away and builds one per item again.</summary>
		public void ReloadList()
		{
			foreach (IUListItemView row in mRows)
				if (row != null) DestroyImmediate(row.gameObject);
			mRows.Clear();
			if (itemTemplate == null) return;

			Transform parent = content != null ? content : transform;
			// The template stays hidden, as in a scene; only its copies show.
			itemTemplate.gameObject.SetActive(false);
			for (int i = 0; i < mData.Count; i++)
			{
				GameObject go = (GameObject)Instantiate(itemTemplate.gameObject, parent);
				go.name = "row" + i;
				go.SetActive(true);
				IUListItemView row = go.GetComponent<IUListItemView>();
				mRows.Add(row);
				row.SetData(mData[i]);
			}
		}
	}
}

namespace NSUListView.Example
{
	/// <summary>Marks the namespace that some adaptors import; nothing in it is used.</summary>
	internal static class ExampleNamespace { }
}
