/*
 * Describes a trade item: item id, card flag, amount and card uid.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TradeItemClass : MonoBehaviour {

    public string item_id = "none";
    public string is_card = "0";
    public int amount = 1;

    public string card_uid = "0";
    
   
    
}
