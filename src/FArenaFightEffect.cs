/*
 * Plays the versus intro before an arena battle, then loads the arena scene. Start shows a random
 * tip, starts an endless fade pulse on line1, places both panels off screen through SetUp and
 * slides them in. When the left panel arrives, the lines appear and vsImg fades in and shrinks the
 * VS badge, fires the animator's play trigger, shakes it and starts doFight, which waits four
 * seconds before switching scenes. Player and enemy details come from the static FBattleData.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FArenaFightEffect : MonoBehaviour
{
    public Animator ani;
    public GameObject sceneFight;
    public GameObject part1, part2;
    public GameObject imgVs;
    public Image imgVsIm;
    public Image line1, line2;
    public TextMeshProUGUI textTip;
    public TextMeshProUGUI textPlayerName, textPlayerRank, textPlayerComment;
    public TextMeshProUGUI textEnName, textEnRank, textEnComment;
    public Image playerImg;
    public Image enemyImg;
    public SwitchScene switchScene;

    private List<string> arrayTips = new List<string>();

    void Start()
    {
        arrayTips.Add("Wings are refilled when you level up!");
        arrayTips.Add("Summon using gems to get better rarity spells!");
        arrayTips.Add("Don't forget to check More Events on the home page for daily rewards!");
        arrayTips.Add("Setup a strong defense!");
        arrayTips.Add("Element advantage: <color=#26FFFF>WATER</color> > <color=red>FIRE</color> > <color=green>WIND</color> > <color=#26FFFF>WATER</color>");
        // Random.Range with int arguments excludes the maximum, so the index runs 0 to Count - 1.
        string s = arrayTips[UnityEngine.Random.Range(0, arrayTips.Count)];
        textTip.text = s;

        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(line1.DOFade(0f, 0.95f));
        mySequence.Append(line1.DOFade(1f, 0.95f));

        // -1 loops forever: fade out over 0.95 s, back in over 0.95 s, a 1.9 s cycle.
        mySequence.SetLoops(-1);

        SetUp();
        PlayEffectVsImplode();
    }

    void Update()
    {

    }

    public void SetUp()
    {
        sceneFight.SetActive(true);
        line1.gameObject.SetActive(false);
        line2.gameObject.SetActive(false);
        imgVs.SetActive(false);
        textPlayerName.text = FBattleData.playerName;
        textPlayerRank.text = FBattleData.playerRank;
        textPlayerComment.text = FBattleData.playerComment;
        playerImg.sprite = CardManager.cardManager.getFCardSprite(FBattleData.playerCardimg);
        textEnName.text = FBattleData.enName;
        textEnRank.text = FBattleData.enRank;
        textEnComment.text = FBattleData.enComment;
        enemyImg.sprite = CardManager.cardManager.getFCardSprite(FBattleData.enCardimg);
        // Zero duration makes the badge transparent immediately so it can fade in later.
        imgVsIm.DOFade(0, 0f);
        part1.transform.localPosition = new Vector2(-720f, 0f);
        part2.transform.localPosition = new Vector2(720f, 0f);
        imgVs.transform.localScale = new Vector2(6f, 6f);
    }

    public void PlayEffectVsImplode()
    {
        // Both panels move for 0.5 s, so part1's completion alone triggers the next stage.
        part1.transform.DOLocalMoveX(0f, 0.5f).OnComplete(() =>
        {
            line1.gameObject.SetActive(true);
            line2.gameObject.SetActive(true);
            vsImg();
        });

        part2.transform.DOLocalMoveX(0f, 0.5f);
    }

    void vsImg()
    {
        imgVs.SetActive(true);
        imgVsIm.DOFade(1, 0.5f);

        // Starting at scale 6 from SetUp, the badge shrinks to 1 after a 0.2 s delay, ending 0.5 s
        // after the slide; the scene switch follows 4 s later, about 5 s from Start.
        imgVs.transform.DOScale(1f, 0.3f).SetDelay(0.2f).OnComplete(() =>
        {
            ani.SetTrigger("play");
            imgVs.transform.DOShakePosition(0.3f, 7f, 10, 120f);
            StartCoroutine(doFight());
        });

    }

    IEnumerator doFight()
    {
        yield return new WaitForSeconds(4);
        switchScene.OpenScene("sceneTheArena");
    }
}
