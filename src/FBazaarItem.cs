/*
 * Holds one bazaar entry's display strings, cost and sale flag; SetValues fills only the four
 * strings.
 */
using UnityEngine;

public class FBazaarItem {
	public string title;
	public string icon_id;
	public string info;
	public string item_id;
	public int cost;

	public bool isSale = true;

	public void SetValues(string pTitle, string pIcon_id, string pInfo, string pItem_id)
	{
		title = pTitle;
		icon_id = pIcon_id;
		info = pInfo;
		item_id = pItem_id;
	}
}
