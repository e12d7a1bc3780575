/*
 * Plays a battle cut-in. Each card in turn slides in with its skill name and the HUD, then a fade
 * covers the top scene, and finally the damage text pulses before the callback receives "1".
 * StartEffects begins the sequence, and Skip jumps straight to the damage display. Start must run
 * first, because it caches the resting positions and image components every step uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class _BattleAwakeEffect : MonoBehaviour
{
    public GameObject sceneAwakening;
    public GameObject card;
    public GameObject ui_hud;
    public GameObject ui_bg;
    public GameObject bg_fade;
    public GameObject awakening_text;
    public Button btnSkip;

	public GameObject sceneTop;
	public GameObject sceneSub;
	public TextMeshProUGUI textDps;
    public TextMeshProUGUI textSkillName;
    
	private float cardx;
	private float cardy;
	private Vector3 hud_position;
	private string dps = "0";
    private Action<string> cb_complete;
    
    private Image imgCard;
    private Image imgFade;
    private List<FCard> arrayCards = new List<FCard>();

    // Use this for initialization
    void Start()
    {
		sceneAwakening.SetActive(false);
		sceneSub.SetActive(false);
        sceneTop.SetActive(false);
        
		// These resting positions are the targets that each card and the HUD slide back to during
		// PlayEffect.
		cardx = card.transform.localPosition.x ;
		cardy = card.transform.localPosition.y ;
		hud_position = ui_hud.transform.localPosition;
        imgCard = card.GetComponent<Image>();
        Image imgSceneAwake = sceneAwakening.GetComponent<Image>();
        imgFade = bg_fade.GetComponent<Image>();
        
        bg_fade.SetActive(false);

        // The shake loops forever, so the awakening text keeps shaking whenever it is visible.
        awakening_text.transform.DOShakeScale(5, 1, 1, 100, true).SetLoops(-1);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Skip()
    {
        // Stopping PlayEffect keeps it from also reaching PlaySubAnimation, so only the newly
        // started damage animation remains.
        StopAllCoroutines();

        imgFade.DOKill();
        bg_fade.SetActive(false);
        sceneTop.SetActive(false);

        PlaySubAnimation();
    }

    public void StartEffects(List<FCard> pCards, string dmgDone, Action<string> pCompleteCallback)
    {
        arrayCards.Clear();
        arrayCards = pCards;
        dps = dmgDone;
        cb_complete = pCompleteCallback;

        // The card and HUD start off screen, so nothing shows before the coroutine animates them
        // in.
        card.transform.position = new Vector2(1000, 1000);
        ui_hud.transform.localPosition = new Vector2(-1000, hud_position.y);

        sceneSub.SetActive(false);
        sceneAwakening.SetActive(true);

        StartCoroutine(PlayEffect());
	}

    IEnumerator PlayEffect()
    {
        sceneTop.SetActive(true);

        yield return new WaitForSeconds(0.7f);

        int c = 0;

        // Each card takes about 3.71 s (0.01 + 1.3 + 2 + 0.4). Two cards plus the 0.7 s lead-in
        // and the 2 s closing fade reach the damage text after about 10.1 s.
        while (c < arrayCards.Count)
        {
            FCard cx = arrayCards[c];
            Sprite sp = CardManager.cardManager.getFCardSprite(cx.cardId);

            imgCard.sprite = sp;
            textSkillName.text = cx.cardSkillName;

            // Fade out background
            imgFade.DOFade(0, 0.001f);

            yield return new WaitForSeconds(0.01f);

            ui_hud.transform.localPosition = new Vector2(-1000, hud_position.y);
            ui_hud.transform.DOLocalMoveX(hud_position.x, 0.8f);

            // Card Top Show
            card.transform.position = new Vector2(600, -600);
            card.transform.DOScale(1.8f, 0.001f);
            card.transform.DOLocalMove(new Vector3(cardx, cardy, 0), 0.9f);
            card.transform.DOScale(1f, 1.1f);

            yield return new WaitForSeconds(1.3f);

            float c_speed = 10f;
            card.transform.DOLocalMove(new Vector3(cardx + c_speed, cardy + c_speed, card.transform.position.z), 2f);

            yield return new WaitForSeconds(2f);

            ui_hud.transform.DOLocalMoveX(-1000, 0.3f);
            card.transform.DOLocalMoveX(1000, 0.3f);

            yield return new WaitForSeconds(0.4f);

            // Completing the card's tweens makes the next card start from a settled transform.
            card.transform.DOKill(true);

            c++;
        }

        yield return new WaitForSeconds(0.2f);

        // Draw Dps
        bg_fade.SetActive(true);

        imgFade.DOFade(1, 0.9f);

        yield return new WaitForSeconds(0.9f);

        sceneTop.SetActive(false);

        imgFade.DOFade(0, 0.9f);

        yield return new WaitForSeconds(0.9f);

        bg_fade.SetActive(false);
        
        PlaySubAnimation();

    }
    
    void PlaySubAnimation()
    {
        StartCoroutine(doSubAnimation());
    }
    
    IEnumerator doSubAnimation()
    {
        yield return null;

        // The text is made transparent first, so the fade-in, which SetLoops(2) runs twice, starts
        // from invisible. The 2.1 s wait outlasts both one-second passes.
        textDps.DOFade(0, 0.001f);
        textDps.text = dps;
        sceneSub.SetActive(true);
        textDps.DOFade(1, 1f).SetLoops(2);

        yield return new WaitForSeconds(2.1f);

        sceneAwakening.SetActive(false);

        // A null callback is skipped, which also covers Skip being called before any StartEffects.
        if(cb_complete != null)
            cb_complete("1");
    }
}
