/*
 * Shows a summon result as a grid of card items that start stacked on a target object and fly out
 * to their grid slots. mStart turns card ids, or a ready-made FCard list, into cards and runs
 * SetUpCards, which builds one item per card and records its slot. OpenPack then flies the items
 * out. Each FSummonCard reveals itself when clicked and calls displayDoneButton, which shows the
 * done button once every item is open. Close invokes the callback set through OnComplete and
 * destroys the scene. With skipEffects set, the pack opens and every card is clicked without
 * player input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class FSummon : MonoBehaviour
{
    public GameObject target;
    public GameObject scrollview;
    public GameObject itemDesign;
    public GameObject sceneSummon;
    Vector3 targetPos;

    public Button btnDone;

    public bool skipEffects { get; set; }
    /// <summary>
    /// This callback is set by OnComplete and invoked by Close before the scene is destroyed.
    /// </summary>
    System.Action callback; //callback when Closed

    public Image imgFadeWhite;

    /// <summary>
    /// Holds the item objects in card order. SetUpCards fills it, and xOpenPack and
    /// displayDoneButton read it.
    /// </summary>
    private List<GameObject> arrayOb = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        targetPos = target.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Ids win when both arguments are given; arrayCC is used only when arrayCards is null. Each id
    /// is resolved through CardManager.
    /// </summary>
    public void mStart(List<string> arrayCards, List<FCard> arrayCC = null)
    {

        List<FCard> cards = new List<FCard>();

        if (arrayCards != null)
        {
            foreach (string cardid in arrayCards)
            {
                FCard card = CardManager.cardManager.getFCard(cardid);
                cards.Add(card);
            }
        }
        else if (arrayCC != null)
        {
            // This uses the caller's list itself, with no copy made.
            cards = arrayCC;
        }

        if (cards == null) { Destroy(sceneSummon, 0.01f); return; }
        // An empty list, or two null arguments, destroys the scene almost at once with no
        // animation and without invoking the callback.
        if (cards.Count <= 0) { Destroy(sceneSummon, 0.01f); return; }

        StartCoroutine(SetUpCards(cards));
        // The white overlay fades out over 0.7s and is then destroyed.
        imgFadeWhite.DOFade(0.0f, 0.7f)
            .OnComplete(() =>
            {
                Destroy(imgFadeWhite.gameObject);
            });
    }

    public void Close()
    {
        if (callback != null) { callback(); }
        Destroy(sceneSummon, 0.01f);
        FastLinks.fastLink.CleanUnusedAssets();
    }

    public void OnComplete(System.Action pCallback)
    {
        callback = pCallback;
    }

    public void OpenPack()
    {
        StartCoroutine(xOpenPack());
    }

    IEnumerator SetUpCards(List<FCard> arrayCards)
    {

        // Removes items left from an earlier call before building new ones.
        foreach (GameObject child in arrayOb)
        {
            Destroy(child);
        }

        arrayOb.Clear();

        GridLayoutGroup g = scrollview.GetComponent<GridLayoutGroup>();
        // The grid is on while items are added so it places them. One frame is waited before it is
        // turned off, so their localPosition values hold the laid-out slots when they are read.
        g.enabled = true;

        yield return null;
        foreach (var cd in arrayCards)
        {
            FCard card = cd;
            GameObject cob = Instantiate(itemDesign) as GameObject;
            cob.SetActive(true);
            cob.transform.SetParent(scrollview.transform, false);
            // Items start at scale 0.9; xOpenPack scales them to 1.0 as they fly out.
            cob.transform.DOScale(0.9f, 0.01f);


            FSummonCard fscard = cob.GetComponent<FSummonCard>();

            fscard.cardimg = CardManager.cardManager.getFCardSprite(card.cardId);
            fscard.textRarity.text = card.cardRareType.ToUpper();
            fscard.cardElement = card.cardType;
            fscard.cardRarity = card.cardRareType;
            fscard.isHunter = card.isHunter;
            fscard.cardid = card.cardId;
            arrayOb.Add(cob);
        }


        yield return null;
        g.enabled = false;

        foreach (GameObject cob in arrayOb)
        {
            FSummonCard fscard = cob.GetComponent<FSummonCard>();

            // The grid slot is stored as the fly-out destination. The item is then moved onto the
            // target and hidden.
            fscard.oldPos = cob.transform.localPosition;
            cob.transform.localPosition = targetPos;
            cob.SetActive(false);
        }

        yield return null;
        if (skipEffects) { OpenPack(); }

    }

    IEnumerator xOpenPack()
    {

        target.SetActive(false);

        foreach (GameObject item in arrayOb)
        {
            FSummonCard fs = item.GetComponent<FSummonCard>();
            item.SetActive(true);
            item.transform.DOLocalMove(fs.oldPos, 0.3f).SetEase(Ease.OutBack);
            item.transform.DOScale(1.0f, 0.3f);
            // Items leave 0.1s apart, so with 3 items the last one starts at 0.2s. With
            // skipEffects, each card is clicked while its 0.3s move may still be running.
            yield return new WaitForSeconds(0.1f);

            if (skipEffects)
            {
                fs.OnClick();
            }
        }
    }

    public void displayDoneButton()
    {
        foreach (GameObject item in arrayOb)
        {
            FSummonCard fs = item.GetComponent<FSummonCard>();
            // Any card not yet opened stops the check, so the button appears only after the last
            // card's reveal calls this.
            if (!fs.isOpened) { return; }
        }

        btnDone.gameObject.SetActive(true);
    }

}
