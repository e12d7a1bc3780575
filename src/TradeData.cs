/*
 * Trade record whose fields are all strings that default to "0".
 */
using UnityEngine;

public class TradeData
{
    public string xtrade_id = "0";
    public string xitem_id = "0";
    public string xrequirements = "0";
    public string xseller_id = "0";
    public string xtime_left = "0";
    public string xcard_info = "0";
}
