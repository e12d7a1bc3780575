/*
 * Holds one card item in the summon grid and plays its reveal when it is clicked. OnClick starts
 * doEf once; doEf picks glow colors from the rarity code, shakes the item, flips the icon, swaps
 * in the card sprite, shows the details and the hunter badge, and fades the cover and flare. At
 * the end it marks the card opened and tells the owning FSummon, which decides whether to show the
 * done button. FSummon fills the card fields (sprite, rarity, element, id, hunter flag) when it
 * creates the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

public class FSummonCard : MonoBehaviour
{

    /// <summary>
    /// FSummon records the grid slot here and uses it as the destination of the fly-out tween.
    /// </summary>
    public Vector3 oldPos;

    /// <summary>
    /// The sprite is set at runtime and only put on cardIcon partway through the reveal, so the
    /// face stays hidden until then.
    /// </summary>
    [System.NonSerialized]
    public Sprite cardimg;
    /// <summary>
    /// Makes OnClick play the reveal at most once, even when skipEffects clicks the card
    /// automatically.
    /// </summary>
    bool isClicked;

    public GameObject flare;
    public GameObject cardCover;
    public GameObject details;
    public Image hunter;

    public Image cardIcon;
    private Image imgGlowFlare;
    private Image imgCardOverlayGlow;

    public string cardRarity = "hr";
    public string cardElement = string.Empty;
    public string cardid = string.Empty;

    /// <summary>
    /// Only the "sr" and "mr" rarities set this, and it turns the flare on.
    /// </summary>
    private bool hasEffect;
    public bool isOpened;

    public Sprite elementFire, elementWind, elementWater;
    public Image imageElementIcon;
    public TextMeshProUGUI textRarity;

    /// <summary>
    /// doEf calls displayDoneButton on this at the end of the reveal, so it must point to the
    /// FSummon that owns this item.
    /// </summary>
    public FSummon _summon;

    public bool isHunter;

    // Use this for initialization
    void Start()
    {
        imgGlowFlare = flare.GetComponent<Image>();
        imgCardOverlayGlow = cardCover.GetComponent<Image>();
        hunter.gameObject.SetActive(false);
        details.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowHunter()
    {
        if (isHunter)
        {
            hunter.gameObject.SetActive(true);
        }
        else
        {
            hunter.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        if (isClicked) { return; }
        isClicked = true;

        StartCoroutine(doEf());
    }

    IEnumerator doEf()
    {

        yield return null;

        Color color = default(Color);
        Color colorRareness = default(Color);
        // The rarity text color keeps this first parsed value unless the rarity case below
        // overrides it.
        ColorUtility.TryParseHtmlString("#FFFFFF", out colorRareness);

        // A rarity code not listed leaves color as default(Color), which has every component zero,
        // so both glows are transparent black.
        switch (cardRarity)
        {
            case "hr":
                ColorUtility.TryParseHtmlString("#004CFFFF", out color);
                break;
            case "uc":
                ColorUtility.TryParseHtmlString("#48FF00FF", out color);
                break;
            case "r":
                ColorUtility.TryParseHtmlString("#00F4FFFF", out color);
                break;
            case "sr":
                ColorUtility.TryParseHtmlString("#FFFFFFFF", out color);
                ColorUtility.TryParseHtmlString("#BF00FF", out colorRareness);
                hasEffect = true;
                break;
            case "c":
                ColorUtility.TryParseHtmlString("#48FF00FF", out color);
                break;
            case "mr":
                ColorUtility.TryParseHtmlString("#F2FF18FF", out color);
                ColorUtility.TryParseHtmlString("#FF8000", out colorRareness);
                hasEffect = true;
                break;
        }

        imgGlowFlare.color = color;
        imgCardOverlayGlow.color = color;
        textRarity.color = colorRareness;

        if (hasEffect)
        {
            flare.SetActive(true);
        }

        // The item shakes for 0.5s with strength 20 and vibrato 10, and the shake fades out.
        this.transform.DOShakePosition(0.5f, 20, 10, 90f, false, true);

        yield return new WaitForSeconds(0.2f);

        // doCardFlip returns after one frame while its 0.6s sequence keeps running. The waits
        // below therefore overlap the flip, and the sprite is swapped about 0.2s into it.
        yield return StartCoroutine(doCardFlip(cardIcon.transform));

        yield return new WaitForSeconds(0.2f);
        cardCover.SetActive(true);

        cardIcon.sprite = cardimg;

        yield return new WaitForSeconds(0.5f);

        SetDetails();
        ShowHunter();

        CanvasGroup cg = cardCover.GetComponent<CanvasGroup>();
        cg.DOFade(0f, 1f);

        // Only "mr" cards send a message, and the same text goes to both the chat and the guild
        // chat. A card id that CardManager cannot resolve sends nothing.
        if (cardRarity == "mr")
        {
            FCard card = CardManager.cardManager.getFCard(cardid);
            if (card != null)
            {
                string msg = "<color=#0080FF>has summoned a " + card.cardName.ToUpper() + " MR CARD</color>";
                FMessageBox.mb.fchat.SendMsg(msg);
                FMessageBox.mb.fchat.SendMsgGuild(msg);
            }
        }

        yield return new WaitForSeconds(0.7f);
        CanvasGroup cg1 = flare.GetComponent<CanvasGroup>();
        cg1.DOFade(0f, 1f);

        // Ignoring single frames, this runs about 0.2 + 0.2 + 0.5 + 0.7 = 1.6s after the click,
        // after which FSummon can check whether every card is open.
        isOpened = true;
        _summon.displayDoneButton();
    }

    /// <summary>
    /// Turns the target edge-on by rotating it to 90° on Y over 0.3s, then back to 0° over 0.3s,
    /// both with linear easing.
    /// </summary>
    public IEnumerator doCardFlip(Transform target)
    {

        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(
                target.DORotate(new Vector3(0f, 90.0f, 0f), 0.3f)
                .SetEase(Ease.Linear)
        );

        mySequence.Append(
                target.DORotate(new Vector3(0f, 0.0f, 0f), 0.3f)
                .SetEase(Ease.Linear)
        );

        mySequence.Play();

        yield return null;
    }

    void SetDetails()
    {

        details.SetActive(true);
        CanvasGroup cg = details.GetComponent<CanvasGroup>();
        cg.DOFade(1f, 0.5f);

        // An element other than "fire", "wind" or "water" keeps whatever sprite the icon already
        // had.
        switch (cardElement)
        {
            case "fire":
                imageElementIcon.sprite = elementFire;
                break;
            case "wind":
                imageElementIcon.sprite = elementWind;
                break;
            case "water":
                imageElementIcon.sprite = elementWater;
                break;
        }

        // The rarity code is shown in capitals, so "mr" displays as "MR".
        textRarity.text = cardRarity.ToUpper();
    }

}
