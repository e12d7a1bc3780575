/*
 * Card picker panel. init wraps each FCard in a TradeCardData and hands the batch to the
 * TradeCardAdaptor for display. A pick goes through OnCardSelected to the one registered callback,
 * after which the panel destroys itself, so each instance serves a single pick. The filter flow
 * sends the full list to FMessageBox's filter scene and redisplays what it returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using LitJson;
using DG.Tweening;

public class _FTradeCardSelect : MonoBehaviour {

    public GameObject passCanvas;


    public TradeCardAdaptor mAdaptor;

    public Action<FCard> onCardSelectCallback;
    private List<FCard> listReal = new List<FCard>();
    private List<FCard> listitems = new List<FCard>();
    public GameObject btnFilter;
    // Use this for initialization
    void Start()
    {

        if (passCanvas == null)
            passCanvas = GameObject.Find("Canvas");
    }

    public void init(List<FCard> listx)
    {
        // Both fields hold the same list reference, and the filter scene always starts from
        // listReal.
        listReal = listx;
        listitems = listx;

        AddNewCardData(listitems);
    }

    public void HideFilterButton(bool pVal)
    {
        // Passing true shows the filter button and false hides it.
        if(pVal)
        {
            btnFilter.SetActive(true);
        }
        else
        {
            btnFilter.SetActive(false);
        }
    }

    public void RegisterCallback(Action<FCard> pCb)
    {
        onCardSelectCallback = pCb;
    }

    public void AddNewCardData(List<FCard> pData)
    {
        List<object> dataList = new List<object>();
       FastLinks.fastLink.CleanUnusedAssets();
        foreach (FCard _s in pData)
        {
            TradeCardData cardData = new TradeCardData();
            cardData.card = _s;
            dataList.Add(cardData);
        }
        mAdaptor.AddData(dataList);

    }

    public void RemoveItem(System.Object pOb)
    {
        mAdaptor.RemoveItem(pOb);
    }

    public void RefreshList()
    {
        mAdaptor.ReloadList();
    }

    public void OnCardSelected(FCard pCard)
    {
        Debug.Log("OnCardSelected :");
        // With no callback registered, the selection is ignored and the panel stays open.
        if (onCardSelectCallback != null)
        {
            onCardSelectCallback(pCard);
            OnCloseX();
        }
    }

    public void ShowCardFilter()
    {
        FMessageBox.mb.ShowFilterScene(passCanvas, listReal, (_x) =>
        {
            this.listitems = _x;
            this.RefreshList();
            AddNewCardData(listitems);
        });
    }



    public void OnCloseX()
    {
        Destroy(this.gameObject);

    }


}
