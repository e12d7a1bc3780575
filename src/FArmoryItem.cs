/*
 * Displays one armory entry. The owner fills the public strings, calls SetID and then mStart,
 * which copies them into the labels, hides the upgrade button when isMax is set and rebinds its
 * click to pass the stored id and this row to the RegisterListener callback.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FArmoryItem : MonoBehaviour
{
    public TextMeshProUGUI textPriceShard;
    public TextMeshProUGUI textPriceOre;
    public TextMeshProUGUI textInfo;
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textUpgrade;

    public Button btnUpgrade;
    public string title;
    public string info;
    public string priceShard;
    public string priceOre;
    public bool isMax;

    Action<string, FArmoryItem> callback;

    string _id = "0";
   
    // Use this for initialization
    void Start ()
    {
        
    }

    public void mStart()
    {
        // Turns each literal backslash-n pair into a line break and keeps the result in info, so
        // repeated mStart calls find nothing left to replace.
        info = info.Replace("\\n", "\n");
        textInfo.text = info;
        textTitle.text = title;
        textPriceOre.text = priceOre;
        textPriceShard.text = priceShard;

        if (isMax)
        {
            btnUpgrade.gameObject.SetActive(false);
        }
        else
        {
            btnUpgrade.gameObject.SetActive(true);
        }

        btnUpgrade.onClick.RemoveAllListeners();
        btnUpgrade.onClick.AddListener(() =>
        {
            OnClickItem();
        });
    }

    public void RegisterListener(Action<string, FArmoryItem> pCallback)
    {
        callback = pCallback;
    }

    public void OnClickItem()
    {
        if (callback != null)
        {
            callback(_id, this);
        }
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    public void SetID(string pid)
    {
        _id = pid;
    }

    public string GetID()
    {
        return _id;
    }



}
