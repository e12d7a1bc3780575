/*
 * Holds one battle card's hp, maxhp and atk and plays its attack and death animations for the
 * battle coroutine. Callers set hp, atk and, for bosses, maxhp, then call mStart to fill the
 * health bar. DoAtk lunges at a target and applies damage through doDamage, which clamps hp at
 * zero and sets isDead. DoDead animates the card away and destroys its GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class FDungeonPlayer : MonoBehaviour
{
    public string element;
    public string rarity;

    public long hp = 3;
    public long maxhp = 5;

    public long atk = 10;
    public bool isTurn = true;
    public bool isDead = false;
    public bool isPlayer = false;
    public bool isBoss = false;

    public Image imgCard;
    public Image imgPro;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Non-boss cards start at full health because maxhp is copied from hp; bosses keep the maxhp
    /// set beforehand.
    /// </summary>
    public void mStart()
    {
        if (!isBoss)
        {
            this.maxhp = hp;
        }
        UpdateText();
    }

    public void UpdateText()
    {
        // The bar fill is hp over maxhp; for example, 3 of 5 gives 0.6. Results at or below zero
        // become 0.
        float number = ((float)hp / (float)maxhp);
        if (number <= 0)
        {
            number = 0;
        }
        imgPro.fillAmount = number;

    }

    public void SetImg(Sprite pSp)
    {
        imgCard.sprite = pSp;
    }

    public IEnumerator  DoAtk(FDungeonPlayer pPlayer)
    {

        yield return null;

        Vector3 old = transform.position;
        transform.DOMove(pPlayer.gameObject.transform.position, 0.1f).OnComplete(() =>
        {
            transform.DOMove(old, 0.05f);
        });

        // Damage lands after 0.1 seconds, when the lunge reaches the target. The caller resumes
        // while the 0.05 second return tween is still running.
        yield return new WaitForSeconds(0.1f);
        pPlayer.doDamage(this.atk);
        pPlayer.UpdateText();
    }

    public void doDamage(long d)
    {
        // For example, hp 12 hit for 10 leaves 2. A second hit gives -8, which is clamped to 0 and
        // sets isDead.
        hp -= d;
        if (hp <= 0)
        {
            hp = 0;
            this.isDead = true;
        }
        UpdateText();
    }

    public IEnumerator DoDead(bool isEn)
    {
        this.imgCard.DOColor(Color.red, 0.2f);

        yield return new WaitForSeconds(0.1f);

        CanvasGroup gp = this.GetComponent<CanvasGroup>();
        gp.DOFade(0, 0.2f);

        // When isEn is true the card slides 200 units down, otherwise it slides up. The battle
        // passes true for player cards and false for enemies.
        if (isEn)
        {
            transform.DOLocalMove(new Vector3(0, -200f, 0), 0.2f);
        }
        else
        {
            transform.DOLocalMove(new Vector3(0, 200f, 0), 0.2f);
        }
        yield return new WaitForSeconds(0.2f);
        Destroy(this.gameObject);
    }
}
