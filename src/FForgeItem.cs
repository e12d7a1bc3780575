/*
 * Holds one forge shop entry's display and trade values as strings plus a stock count, filled in a
 * single SetValues call.
 */
using UnityEngine;

public class FForgeItem
{
    public string title;
    public string icon_id;
    public string item_id;
    public string amount = "1";
    public string price;
    public bool isSale = true;
    public int stock;




    public FForgeItem()
    {
        
    }

    /// <summary>
    /// Overwrites every field except isSale, which keeps its current value.
    /// </summary>
    public void SetValues(string pTitle, string pIcon_id, string pItem_id, int pStock, string pPrice, string pAmount)
    {
        title = pTitle;
        icon_id = pIcon_id;
        item_id = pItem_id;
        stock = pStock;
        price = pPrice;
        amount = pAmount;
    }


}
