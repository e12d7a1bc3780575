/*
 * Holds one inventory entry's server fields and live count, which a row's button and the use or
 * sell handlers share.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using LitJson;

public class FInventoryItemModel : MonoBehaviour
{
    public string _id;
    public string itemName;
    public string itemId;
    public string itemTag;
    public string itemInfo;
    public int item_count;
    public string item_max = string.Empty;
}
