/*
 * Builds a list of arena cards from JSON, slides a card panel in and out, and passes the card the
 * player picks to a callback supplied by the caller. intData fills two lists with the same FCard
 * objects and clears isLoaded. Show slides the panel in behind a spinner and loads the grid only
 * when isLoaded is false. ShowFilter forces the grid to load a filtered subset, then clears
 * isLoaded so the next Show reloads the full list.
 */
using System;
using DG.Tweening;
using LitJson;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class ArenaCardSelect : MonoBehaviour {

    private ACardsAdaptor mAdaptor;
    private JsonData mCards;
    /// <summary>
    /// arrayCards feeds Show, while arrayRealCards is the full set handed to the filter scene; both
    /// hold the same card references.
    /// </summary>
    List<FCard> arrayCards = new List<FCard>();
    List<FCard> arrayRealCards = new List<FCard>();

    public GameObject sceneCard;
    public GameObject passCanvas;
    private Action<FCard> CallbackCardSelect;
    /// <summary>
    /// When true, AddNewCardData only refreshes the grid instead of handing it new data.
    /// </summary>
    private bool isLoaded = false;
    private ArenaHome arenaHome;

    // Use this for initialization
    private void Start () {
        // isCardUsed reads through this reference, so it depends on an ArenaHome on the same
        // GameObject.
        arenaHome = this.GetComponent<ArenaHome>();
    }
	

	// Update is called once per frame
	void Update () {
		
	}

    public void intData(JsonData pData)
    {
        mCards = pData;

        arrayCards.Clear();
        arrayRealCards.Clear();
        isLoaded = false;

        // Every entry must carry all seven keys, and speed must be integer text or int.Parse
        // throws.
        for (int i = 0; i < pData.Count; i++)
        {
            string uid = pData[i]["uid"].ToString();
            string img = pData[i]["img"].ToString();
            string atk = pData[i]["atk"].ToString();
            string def = pData[i]["def"].ToString();
            string lvl = pData[i]["lvl"].ToString();
            string stage = pData[i]["stage"].ToString();
            string speed = pData[i]["speed"].ToString();

            FCard card = CardManager.cardManager.getFCard(img);
            card.cardUID = uid;
            card.cardAtk = atk;
            card.cardDef = def;
            card.cardLevel = lvl;
            card.cardStage = stage;
            card.cardSpeed = int.Parse(speed);

            arrayCards.Add(card);
            arrayRealCards.Add(card);
        }
    }

    public void Hide()
    {
        // Cleared first so that a click during the slide-out reaches no caller.
        CallbackCardSelect = null;

        sceneCard.transform.DOLocalMoveX(-720, 0.2f).OnComplete(() =>
        {
            sceneCard.transform.localPosition = new Vector2(-720,0);
            sceneCard.SetActive(false);
        });
    }

    public void Show(Action<FCard> pCallbackCardSelect)
    {
        CallbackCardSelect = pCallbackCardSelect;
        StartCoroutine(viewShow());
    }

    private IEnumerator viewShow()
    {
        GameObject spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        // Waits one frame before building the grid, with the spinner already shown.
        yield return null;

        if (mAdaptor == null)
        {
            // The adaptor is looked up once, on the first Show.
            mAdaptor = sceneCard.transform.Find("mGridView").GetComponent<ACardsAdaptor>();
        }

        sceneCard.transform.localPosition = new Vector2(-720, 0);
        sceneCard.SetActive(true);
        sceneCard.transform.DOLocalMoveX(0, 0.5f).OnComplete(() =>
        {
            sceneCard.transform.localPosition = new Vector2(0, 0);
        });
        AddNewCardData(arrayCards, false);
        FMessageBox.mb.EndSpinner(spinner);
    }

    public void ShowFilter()
    {
        FMessageBox.mb.ShowFilterScene(sceneCard, arrayRealCards, (List<FCard> listre)=> {

            AddNewCardData(listre, true);
            // With the flag false, a later Show loads arrayCards again instead of keeping the
            // filtered list.
            isLoaded = false;

        });
    }

    public void OnCardSelect(FCard pCard)
    {
        if (CallbackCardSelect != null)
        {
            CallbackCardSelect(pCard);
        }


        UnityEngine.Debug.Log("on card clicked");
    }

    public bool isCardUsed(string pid)
    {
        return arenaHome.GetArenaDefense().isCardUsed(pid);
    }

    private void AddNewCardData(List<FCard> pData, bool isForce)
    {
        if (isForce == true)
        {
            isLoaded = false;
        }

        // For example, a first Show loads the data, and a second Show with no intData in between
        // only refreshes the list.
        if (!isLoaded)
        {
            FastLinks.fastLink.CleanUnusedAssets();

            List<System.Object> listData = new List<System.Object>();
            foreach (FCard card in pData)
            {
                listData.Add(card);
            }

            mAdaptor.AddData(listData);

            isLoaded = true;
        }
        else
        {
            mAdaptor.listView.FRefreashList();
        }

    }

    private void RemoveItem(System.Object pOb)
    {
        mAdaptor.RemoveItem(pOb);
    }

    private void RefreshList()
    {
        mAdaptor.RefreshCards();
    }


}
