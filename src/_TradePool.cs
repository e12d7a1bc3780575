using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of trade entries. Inactive objects count as free.
/// </summary>
public class _TradePool : MonoBehaviour {

    public GameObject tradeDesign;
    private List<GameObject> arrayObjectsTrade = new List<GameObject>();

    // Use this for initialization
    void Start ()
    {
        // create 10 trade objects
        for (int i = 0; i < 10; i++)
        {
            GameObject gameObject = (GameObject)Instantiate(tradeDesign);
            gameObject.SetActive(false);
            arrayObjectsTrade.Add(gameObject);
        }
	}
	
    public void SetTradeObjectsInActive()
    {
        int count = arrayObjectsTrade.Count;
        for (int i = 0; i < count; i++)
        {
            arrayObjectsTrade[i].SetActive(false);
        }
    }

    public GameObject GetTrade()
    {
        // loop through all trade objects
        int count = arrayObjectsTrade.Count;
        for (int i = 0; i < count; i++)
        {
            // Uses activeInHierarchy, so an object whose parent is inactive is handed out again
            // even if the object itself is set active.
            if (!arrayObjectsTrade[i].activeInHierarchy)
            {
                // if the trade object is inactive then use it
                return arrayObjectsTrade[i];
            }
        }

        // else create a new trade object and use it
        GameObject obj = (GameObject)Instantiate(tradeDesign);
        // Returned inactive like the pooled ones. The caller must activate it, or the next call
        // returns the same object.
        obj.SetActive(false);
        arrayObjectsTrade.Add(obj);
        return obj;
    }
}
