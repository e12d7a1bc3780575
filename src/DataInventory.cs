/*
 * Keeps a lookup from inventory item ids to display names, descriptions and icon sprites for UI
 * code. Item ids are short numeric strings held in static fields. Awake keeps the first instance
 * as the scene-persistent singleton in dataInventory, then fills the table through MakeItemData.
 * GetItemName and GetItemDes read that table and fall back to fixed text for unknown ids.
 * ApplyItemIcon maps the same ids to sprites loaded from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataInventory: MonoBehaviour
{
    /// <summary>
    /// Ids are compared as strings, so callers must pass the exact text, for example "101", not a
    /// number.
    /// </summary>
    public static string ITEM_KEY = "101";
    public static string ITEM_ENERGYHALF_BOUND = "102";
    public static string ITEM_ENERGYFULL_BOUND = "103";
    public static string ITEM_ENERGY_UNBOUND = "104";
    public static string ITEM_R_TICKET = "105";
    public static string ITEM_UC_TICKET = "106";
    public static string ITEM_HR_TICKET = "107";
    public static string ITEM_SR_TICKET = "108";

    public static DataInventory dataInventory;

    /// <summary>
    /// Keyed by the ITEM_ ids; it is filled only by MakeItemData and read by GetItemName and
    /// GetItemDes.
    /// </summary>
    Dictionary<string, FItem> inventory_items = new Dictionary<string, FItem>();
  

    void Awake()
    {
        // The first instance survives scene loads and becomes the shared instance; any later copy
        // destroys its own GameObject.
        if (dataInventory == null)
        {
            DontDestroyOnLoad(gameObject);
            dataInventory = this;
        }
        else if (dataInventory != this)
        {
            Destroy(gameObject);
        }

        MakeItemData();
    }

    public void MakeItemData()
    {
        // Entries are assigned through the indexer rather than Add, so calling this again
        // overwrites the same eight keys instead of throwing on duplicates.
        if(inventory_items == null){
            inventory_items = new Dictionary<string, FItem>();
        }

        //Normal item 
        inventory_items[ITEM_KEY] = new FItem("Eternal Key", "Opens Special Eternal Chests for random gifts");
        

        //energy bound items
        inventory_items[ITEM_ENERGYHALF_BOUND] = new FItem("Small Energy Jar(Bound)", "Refills 50% of energy");
        inventory_items[ITEM_ENERGYFULL_BOUND] = new FItem("Large Energy Jar(bound)", "Refills 100% of energy");


        //unbound items
        inventory_items[ITEM_ENERGY_UNBOUND] = new FItem("Large Energy Jar(UnBound)", "Refills 100% of energy");
        inventory_items[ITEM_R_TICKET] = new FItem("R Ticket", "Summons a card with R rarity and above");
        inventory_items[ITEM_UC_TICKET] = new FItem("UC Ticket", "Summons a card with UC rarity and above");
        inventory_items[ITEM_HR_TICKET] = new FItem("Hr Ticket", "Summons a card with HR rarity and above");
        inventory_items[ITEM_SR_TICKET] = new FItem("SR Ticket", "Summons a card with SR rarity and above");


    }

    public string GetItemDes(string pItemId)
    {
        // An id that is not in the table returns the fixed placeholder text; a null id makes
        // Dictionary.ContainsKey throw.
        if (inventory_items.ContainsKey(pItemId))
        {
            FItem tmp = inventory_items[pItemId];

            return tmp.Des;
        }
        else
        {
            return "no item information";
        }
    }

    /// <summary>
    /// Uses the same lookup as GetItemDes but returns the Name field, with its own placeholder for
    /// unknown ids.
    /// </summary>
    public string GetItemName(string pItemId)
    {
        if (inventory_items.ContainsKey(pItemId))
        {
            FItem tmp = inventory_items[pItemId];

            return tmp.Name;
        }
        else
        {
            return "no item name";
        }
    }



    /// <summary>
    /// The eight sprites below are loaded with Resources.Load on every call, before the id is
    /// matched; a missing asset gives a null sprite.
    /// </summary>
    public Sprite ApplyItemIcon(string pItemId)
    {
        Sprite outX = null;

        Sprite spNone = Resources.Load<Sprite>("items/item_none");
        Sprite spKey = Resources.Load<Sprite>("items/key");
        Sprite spPotHalfBound = Resources.Load<Sprite>("items/potion_half_bound");
        Sprite spEnergyFullUnBound = Resources.Load<Sprite>("items/energy_full_unbound");
        Sprite spRTicket = Resources.Load<Sprite>("items/r_ticket");
        Sprite spUcTicket = Resources.Load<Sprite>("items/uc_ticket");
        Sprite spHrTicket = Resources.Load<Sprite>("items/hr_ticket");
        Sprite spSrTicket = Resources.Load<Sprite>("items/sr_ticket");

        if(pItemId == ITEM_KEY)
        {
            outX = spKey;
        }
        else if (pItemId == ITEM_ENERGYHALF_BOUND)
        {
            outX = spPotHalfBound;
        }
        else if (pItemId == ITEM_ENERGYFULL_BOUND)
        {
            // This id loads its own sprite inside the branch, logs the id and returns at once, so
            // it never goes through outX.
            Sprite spPotFullBound = Resources.Load<Sprite>("items/potion_full_bound");
            Debug.Log("## icon: "+pItemId);
            return spPotFullBound;
        }
        else if (pItemId == ITEM_ENERGY_UNBOUND)
        {
            outX = spEnergyFullUnBound;
        }
        else if (pItemId == ITEM_R_TICKET)
        {
            outX = spRTicket;
        }
        else if (pItemId == ITEM_UC_TICKET)
        {
            outX = spUcTicket;
        }
        else if (pItemId == ITEM_HR_TICKET)
        {
            outX = spHrTicket;
        }
        else if (pItemId == ITEM_SR_TICKET)
        {
            outX = spSrTicket;
        }
        else
        {
            // Any id outside the eight constants, including null, gets the item_none placeholder
            // sprite.
            outX = spNone;
        }

        return outX;
    }

}

/// <summary>
/// Plain holder for the name and description text stored in DataInventory's table.
/// </summary>
public class FItem
{
    public string Name;
    public string Des;

    public FItem(string pName, string pDes)
    {
        Name = pName;
        Des = pDes;
    }
}
