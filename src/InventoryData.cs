/*
 * Plain data holder with the inventory entry fields plus a sprite for the entry's icon.
 */
using UnityEngine;

public class InventoryData
{
    public string _id;
    public string itemName;
    public string itemId;
    public string itemTag;
    public string itemInfo;
    public int item_count;
    public string item_max = string.Empty;

    public Sprite img { get; set; }
}
