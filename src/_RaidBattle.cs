/*
 * Plays a raid boss fight as a scripted animation on a UI canvas. BattleSetUp reads the boss HP
 * and a JSON list of cards, builds one hidden card object per entry, sorts them strongest first,
 * and starts two coroutines. PlaceCards fills free slots in place_id order, and PerformPlayCards
 * waits for it, then sends each placed card to strike the boss and subtracts its dps from the HP
 * bar, showing the win panel once HP reaches zero. After each round the boss hits back, the two
 * weakest active cards are destroyed, freed slots are refilled, and the round restarts until no
 * cards remain, which shows the lost panel. The isDonePlaceCards flag is the handshake between
 * placement and attack, and SkipBattle stops everything and shows the outcome that was passed in
 * as isWon.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class _RaidBattle : MonoBehaviour
{
  public Image proBar;
  /// <summary>
  /// Current boss HP as shown on the bar; each striking card subtracts its dps, and it is clamped
  /// to 0 when the boss falls.
  /// </summary>
  private double pro_cur;
  public GameObject passCanvas;
  public GameObject Won;
  public GameObject Lost;
  public GameObject scoreUi;
  public GameObject scorePlace;
  public Text txtDpsLabel;
  public Animator aniStrikes;
  public Animator aniBoss;
  public GameObject place1;
  public GameObject place2;
  public GameObject place3;
  public GameObject place4;
  public GameObject place5;
  public GameObject target;
  public GameObject target_txt_hp;
  public GameObject boss;
  public GameObject passCardPrefab;
  public Text txtHp;
  public Text txtName;
  /// <summary>
  /// Wait before a round's first strike: 0.8 s on the first round, then set to 0.2 s for every
  /// later round.
  /// </summary>
  private float start_delay;
  private bool _isOwnBoss;
  /// <summary>
  /// Running total of damage dealt, only written to the log when the battle is lost.
  /// </summary>
  private float dps_done;
  private _RaidBoss raidBossClass;
  public Button btnSkip;
  /// <summary>
  /// Only a default; BattleSetUp overwrites it with the boss's max HP.
  /// </summary>
  private double pro_max = 100.0;
  /// <summary>
  /// Cards still in the battle, kept sorted by dps descending; RemoveCard takes destroyed cards
  /// out, and an empty list means the battle is lost.
  /// </summary>
  private List<GameObject> arrayCards = new List<GameObject>();
  private List<GameObject> arrayPlaces = new List<GameObject>();
  /// <summary>
  /// Speeds are world units per second, multiplied by Time.deltaTime in the movement loops.
  /// </summary>
  private float move_speed_card = 40f;
  private float speed_move_back = 10.6f;
  /// <summary>
  /// A wait this short resumes on the next frame, so the movement loops step once per frame.
  /// </summary>
  private float delay_speed = 1f / 1000f;
  private float default_start_delay = 0.8f;
  private string ani_atk1 = "atk1";
  private string ani_atk2 = "atk2";
  private string ani_atk3 = "atk3";
  private string ani_atk4 = "atk4";
  private string ani_atk5 = "atk5";
  private string ani_atkboss = "atkboss";
  /// <summary>
  /// Outcome supplied by the caller; only SkipBattle reads it, while normal play decides the result
  /// from HP.
  /// </summary>
  private bool didWin;
  /// <summary>
  /// Set by PlaceCards when it finishes, polled and reset by PerformPlayCards before each round.
  /// </summary>
  private bool isDonePlaceCards;
  private IEnumerator corPerformPlay;

  private void Start()
  {
    // Insertion order doesn't matter, because GetEmptyPlace re-sorts the slots by place_id.
    this.arrayPlaces.Add(this.place1);
    this.arrayPlaces.Add(this.place2);
    this.arrayPlaces.Add(this.place3);
    this.arrayPlaces.Add(this.place4);
    this.arrayPlaces.Add(this.place5);
    this.passCanvas.GetComponent<Image>().sprite = _DataLoader.dataload.GetBossBackground();
  }

  /// <summary>
  /// Fires the animator trigger whose name equals pVal; an unknown name fires nothing, and nothing
  /// happens without an aniStrikes animator.
  /// </summary>
  private void PlayAniAtk(string pVal)
  {
    if (this.aniStrikes == null)
      return;
    if (pVal.Equals(this.ani_atk1))
      this.aniStrikes.SetTrigger(this.ani_atk1);
    if (pVal.Equals(this.ani_atk2))
      this.aniStrikes.SetTrigger(this.ani_atk2);
    if (pVal.Equals(this.ani_atk3))
      this.aniStrikes.SetTrigger(this.ani_atk3);
    if (pVal.Equals(this.ani_atk4))
      this.aniStrikes.SetTrigger(this.ani_atk4);
    if (pVal.Equals(this.ani_atk5))
      this.aniStrikes.SetTrigger(this.ani_atk5);
    if (!pVal.Equals(this.ani_atkboss))
      return;
    this.aniStrikes.SetTrigger(this.ani_atkboss);
  }

  /// <summary>
  /// StopAllCoroutines also halts any card in mid-move, so cards stay where they were while the
  /// result panel, chosen from isWon rather than HP, is shown.
  /// </summary>
  public void SkipBattle()
  {
    this.StopAllCoroutines();
    if (this.didWin)
      this.ShowWon();
    else
      this.ShowLost();
  }

  /// <summary>
  /// Hides the skip button for the first three seconds of the battle.
  /// </summary>
  private IEnumerator doSkipStart()
  {
    if (this.btnSkip == null)
      Debug.Log("null");
    this.btnSkip.gameObject.SetActive(false);
    yield return new WaitForSeconds(3f);
    this.btnSkip.gameObject.SetActive(true);
  }

  /// <summary>
  /// Must run once per battle before any play; it resets the HP and delay state, appends the cards
  /// and starts placement and the first round together.
  /// </summary>
  public void BattleSetUp(Sprite pBossSprite, bool isOwnBoss, string bossNum, string pName, float damage, float cur_hp, float max_hp, JsonData mCards, _RaidBoss pRaidbossClass, bool isWon)
  {
    this.didWin = isWon;
    this.StartCoroutine(this.doSkipStart());
    this.boss.GetComponent<Image>().sprite = pBossSprite;
    this._isOwnBoss = isOwnBoss;
    this.pro_cur = cur_hp;
    this.pro_max = max_hp;
    this.raidBossClass = pRaidbossClass;
    this.start_delay = this.default_start_delay;
    this.txtName.text = string.Empty + pName;
    for (int index = 0; index < mCards.Count; ++index)
    {
      // Each card entry must carry these four keys; a missing key fails here before any card is
      // built.
      string cardImgId = mCards[index]["card_img_id"].ToString();
      string cardRareType = mCards[index]["card_rare_type"].ToString();
      string cardDps = mCards[index]["card_dps"].ToString();
      string isHunt = mCards[index]["is_hunt"].ToString();
      bool isHunted = false;
      // Any value containing the character 1 counts as hunted, e.g. "1" or "10".
      if (isHunt.Contains("1"))
        isHunted = true;
      // float.Parse throws if card_dps is not numeric, which ends setup partway through.
      float dps = float.Parse(cardDps);
      GameObject card = UnityEngine.Object.Instantiate<GameObject>(this.passCardPrefab);
      card.SetActive(false);
      // Parked far off screen and inactive; PlaceCards treats an inactive card as not yet placed.
      card.transform.position = new Vector3(-100000f, -100000f, -100000f);
      card.transform.SetParent(null);
      Sprite thumbnailSprite = CardManager.cardManager.getFCardSpriteThumbnail(cardImgId);
      Text textDps = card.transform.Find("TextDps").GetComponent<Text>();
      GameObject imageHunt = card.transform.Find("ImageHunt").gameObject;
      if (isHunted)
        imageHunt.SetActive(true);
      card.GetComponent<Image>().sprite = thumbnailSprite;
      textDps.text = cardDps;
      card.GetComponent<_RaidVisualCardData>().SetUp(card, cardImgId, dps, cardRareType, isHunted);
      this.arrayCards.Add(card);
    }
    // Strongest cards are placed and strike first, e.g. dps 50, 30, 80 become 80, 50, 30.
    this.arrayCards = this.arrayCards.OrderByDescending(tag => tag.GetComponent<_RaidVisualCardData>().dps).ToList();
    this.updateProgress();
    this.StartCoroutine(this.PlaceCards());
    this.corPerformPlay = this.PerformPlayCards();
    this.StartCoroutine(this.corPerformPlay);
  }

  /// <summary>
  /// Returns the free slot with the lowest place_id, or null once all slots are taken; the sort
  /// reorders arrayPlaces itself on every call.
  /// </summary>
  public GameObject GetEmptyPlace()
  {
    this.arrayPlaces = this.arrayPlaces.OrderBy(tag => tag.GetComponent<_RaidVisualPlaces>().place_id).ToList();
    using (List<GameObject>.Enumerator enumerator = this.arrayPlaces.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        GameObject current = enumerator.Current;
        if (!current.GetComponent<_RaidVisualPlaces>().isTaken)
          return current;
      }
    }
    return null;
  }

  /// <summary>
  /// Walks the cards in dps order and slides each inactive one into a free slot, one at a time. At
  /// the first card with no slot left it stops, so weaker cards wait for a later call. Either way
  /// it sets isDonePlaceCards.
  /// </summary>
  public IEnumerator PlaceCards()
  {
    foreach (GameObject arrayCard in this.arrayCards)
    {
      if (!arrayCard.activeInHierarchy)
      {
        GameObject emptyPlace = this.GetEmptyPlace();
        if (emptyPlace == null)
        {
          this.isDonePlaceCards = true;
          break;
        }
        arrayCard.transform.SetParent(this.passCanvas.transform, false);
        // Puts the card at the slot's index in the canvas child order, which pushes the slot and
        // later siblings one step down.
        arrayCard.transform.SetSiblingIndex(emptyPlace.transform.GetSiblingIndex());
        arrayCard.transform.position = emptyPlace.transform.position;
        // Overrides the line above so the card starts 0.5 below the slot and slides up into it.
        arrayCard.transform.position = new Vector3(emptyPlace.transform.position.x, emptyPlace.transform.position.y - 0.5f, emptyPlace.transform.position.z);
        arrayCard.SetActive(true);
        _RaidVisualCardData cardData = arrayCard.GetComponent<_RaidVisualCardData>();
        cardData.SetSelfTarget(emptyPlace);
        cardData.isPlaced = true;
        emptyPlace.GetComponent<_RaidVisualPlaces>().isTaken = true;
        // Arrival means being within 0.1 of the target; the check comes before each step, so the
        // loop waits one extra frame after arriving.
        bool isFinished = this.GetFinishedMoving(arrayCard, emptyPlace);
        while (!isFinished)
        {
          isFinished = this.GetFinishedMoving(arrayCard, emptyPlace);
          arrayCard.transform.position = Vector3.MoveTowards(arrayCard.transform.position, emptyPlace.transform.position, this.speed_move_back * Time.deltaTime);
          yield return new WaitForSeconds(0.01f);
        }
      }
    }
    this.isDonePlaceCards = true;
  }

  /// <summary>
  /// Plays one full round, then restarts itself as a new coroutine for the next round.
  /// </summary>
  public IEnumerator PerformPlayCards()
  {
    yield return new WaitForSeconds(this.start_delay);
    // Waits until placement is finished, then clears the flag so the next round waits for the next
    // PlaceCards call.
    while (!this.isDonePlaceCards)
      yield return new WaitForSeconds(1f / 1000f);
    this.isDonePlaceCards = false;
    this.start_delay = 0.2f;
    // Counts every card in the list, placed or not, so the strike animation follows list position:
    // positions 1 to 5 use atk1 to atk5, and later ones reuse atk1.
    int cards = 0;
    using (List<GameObject>.Enumerator enumerator1 = this.arrayCards.GetEnumerator())
    {
      while (enumerator1.MoveNext())
      {
        GameObject arrayCarditem = enumerator1.Current;
        ++cards;
        _RaidVisualCardData RVC = arrayCarditem.GetComponent<_RaidVisualCardData>();
        // Only cards sitting in a slot attack; waiting cards are skipped this round.
        if (RVC.isPlaced)
        {
          arrayCarditem.transform.SetParent(this.passCanvas.transform, false);
          arrayCarditem.SetActive(true);
          bool isFinished = this.GetFinishedMoving(arrayCarditem, this.target);
          while (!isFinished)
          {
            isFinished = this.GetFinishedMoving(arrayCarditem, this.target);
            arrayCarditem.transform.position = Vector3.MoveTowards(arrayCarditem.transform.position, this.target.transform.position, this.move_speed_card * Time.deltaTime);
            yield return new WaitForSeconds(this.delay_speed);
          }
          Hashtable args1 = new Hashtable();
          args1.Add("x", 0.3f);
          args1.Add("y", 0.3f);
          args1.Add("islocal", false);
          args1.Add("time", 0.3f);
          iTween.ShakePosition(this.boss, args1);
          switch (cards)
          {
            case 1:
              this.PlayAniAtk(this.ani_atk1);
              break;
            case 2:
              this.PlayAniAtk(this.ani_atk2);
              break;
            case 3:
              this.PlayAniAtk(this.ani_atk3);
              break;
            case 4:
              this.PlayAniAtk(this.ani_atk4);
              break;
            case 5:
              this.PlayAniAtk(this.ani_atk5);
              break;
            default:
              this.PlayAniAtk(this.ani_atk1);
              break;
          }
          this.PlayBossAttacked();
          // The popup shows dpsfake while HP drops by dps, so the two figures can differ.
          this.AlertScore(RVC.dpsfake);
          this.pro_cur -= RVC.dps;
          this.dps_done += RVC.dps;
          // The check runs after every strike, e.g. HP 100 with cards 80 and 50 goes 20, then -30,
          // which is clamped to 0 and wins before any later card attacks.
          if (this.pro_cur <= 0.0)
          {
            this.pro_cur = 0.0;
            this.updateProgress();
            this.ShowWon();
            // Also stops a running PlaceCards and any other coroutine on this behaviour; yield
            // break ends this round.
            this.StopAllCoroutines();
            yield break;
          }
          this.updateProgress();
          yield return new WaitForSeconds(0.05f);
          GameObject oldtarget = RVC.GetSelfTarget();
          // Snaps the card 0.5 below its own slot, then slides it up, as during placement.
          arrayCarditem.transform.position = new Vector3(oldtarget.transform.position.x, oldtarget.transform.position.y - 0.5f, oldtarget.transform.position.z);
          bool isFinishedBack = this.GetFinishedMoving(arrayCarditem, oldtarget);
          while (!isFinishedBack)
          {
            isFinishedBack = this.GetFinishedMoving(arrayCarditem, oldtarget);
            arrayCarditem.transform.position = Vector3.MoveTowards(arrayCarditem.transform.position, oldtarget.transform.position, this.speed_move_back * Time.deltaTime);
            yield return new WaitForSeconds(this.delay_speed);
          }
        }
      }
    }
    // The boss counterattack: every active card shakes, the background flashes and the boss
    // rotates.
    yield return new WaitForSeconds(0.25f);
    this.PlayAniAtk(this.ani_atkboss);
    Hashtable args2 = new Hashtable();
    args2.Add("x", 0.2f);
    args2.Add("y", 0.2f);
    args2.Add("islocal", false);
    args2.Add("time", 0.2f);
    using (List<GameObject>.Enumerator enumerator = this.arrayCards.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        GameObject c = enumerator.Current;
        if (c.activeInHierarchy)
        {
          _RaidVisualCardData component = c.GetComponent<_RaidVisualCardData>();
          component.PlayCardAttacked();
          iTween.ShakePosition(c, args2);
        }
      }
    }
    this.flashBg();
    Hashtable args3 = new Hashtable();
    float shakeTime = 0.3f;
    args3.Add("x", shakeTime);
    args3.Add("y", shakeTime);
    args3.Add("amount", new Vector3(1f, 40f, 1f));
    args3.Add("islocal", true);
    args3.Add("time", 0.3f);
    iTween.ShakeRotation(this.boss, args3);
    yield return new WaitForSeconds(shakeTime + 0.2f);
    List<GameObject> arrayactive = new List<GameObject>();
    foreach (GameObject arrayCard in this.arrayCards)
    {
      if (arrayCard.activeInHierarchy)
      {
        _RaidVisualCardData component = arrayCard.GetComponent<_RaidVisualCardData>();
        arrayactive.Add(arrayCard);
      }
    }
    // Ascending dps, so the first two entries are the weakest, e.g. active dps 80, 50, 30 lose 30
    // and 50; with fewer than two active cards, all are removed.
    List<GameObject> list = arrayactive.OrderBy(tag => tag.GetComponent<_RaidVisualCardData>().dps).ToList();
    int removed = 0;
    using (List<GameObject>.Enumerator enumerator = list.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        GameObject cardMove = enumerator.Current;
        ++removed;
        float dieTime = 0.2f;
        Hashtable args4 = new Hashtable();
        args4.Add("time", dieTime);
        args4.Add("y", -0.5f);
        Hashtable args5 = new Hashtable();
        args5.Add("time", dieTime);
        args5.Add("scale", new Vector3(0.7f, 0.7f, 1f));
        iTween.MoveBy(cardMove, args4);
        iTween.ScaleTo(cardMove, args5);
        // Removing from arrayCards is fine here because the loop walks the separate sorted copy;
        // the object itself lives on for dieTime so its tweens can play.
        this.RemoveCard(cardMove, dieTime);
        if (removed == 2)
          break;
      }
    }
    yield return new WaitForSeconds(0.09f);
    // Refills the freed slots with the strongest cards still waiting.
    this.StartCoroutine(this.PlaceCards());
    while (!this.isDonePlaceCards)
      yield return new WaitForSeconds(0.01f);
    // The battle is lost only when every card has been removed; otherwise the next round starts
    // with the shorter 0.2 s delay.
    if (this.arrayCards.Count == 0)
    {
      Debug.Log("done");
      Debug.Log("dps done: " + this.dps_done);
      this.StopAllCoroutines();
      this.ShowLost();
    }
    else
    {
      this.corPerformPlay = this.PerformPlayCards();
      this.StartCoroutine(this.corPerformPlay);
    }
  }

  private void flashBg()
  {
    this.passCanvas.GetComponent<Animator>().SetTrigger("attacked");
  }

  /// <summary>
  /// Same weakest-two removal as at the end of a round, but destroys almost at once, then waits one
  /// second before refilling the slots.
  /// </summary>
  private IEnumerator KillCards1()
  {
    List<GameObject> arrayactive = new List<GameObject>();
    foreach (GameObject arrayCard in this.arrayCards)
    {
      if (arrayCard.activeInHierarchy)
      {
        _RaidVisualCardData component = arrayCard.GetComponent<_RaidVisualCardData>();
        arrayactive.Add(arrayCard);
      }
    }
    List<GameObject> list = arrayactive.OrderBy(tag => tag.GetComponent<_RaidVisualCardData>().dps).ToList();
    int cards = 0;
    using (List<GameObject>.Enumerator enumerator = list.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        GameObject cardMove = enumerator.Current;
        ++cards;
        this.RemoveCard(cardMove, 1f / 1000f);
        if (cards == 2)
          break;
      }
    }
    yield return new WaitForSeconds(1f);
    this.StartCoroutine(this.PlaceCards());
  }

  /// <summary>
  /// Does nothing if op is not in arrayCards; otherwise it frees the card's slot right away, so a
  /// following PlaceCards can reuse it before the object is gone.
  /// </summary>
  private void RemoveCard(GameObject op, float pTime)
  {
    for (int index = 0; index < this.arrayCards.Count; ++index)
    {
      GameObject arrayCard = this.arrayCards[index];
      if (arrayCard == op)
      {
        _RaidVisualCardData component = op.GetComponent<_RaidVisualCardData>();
        component.ShowDieEffect();
        GameObject selfTarget = component.GetSelfTarget();
        this.arrayCards.Remove(arrayCard);
        selfTarget.GetComponent<_RaidVisualPlaces>().isTaken = false;
        UnityEngine.Object.Destroy(op, pTime);
        break;
      }
    }
  }

  /// <summary>
  /// Spawns a damage popup at scorePlace that moves toward the HP text while shrinking from 5.2x
  /// over 0.6 s, then is destroyed; a value of zero or less shows no text. It also pulses the HP
  /// label.
  /// </summary>
  private void AlertScore(float pVal)
  {
    GameObject scoreObject = UnityEngine.Object.Instantiate<GameObject>(this.scoreUi);
    scoreObject.SetActive(true);
    scoreObject.transform.SetParent(this.passCanvas.transform, false);
    scoreObject.transform.SetSiblingIndex(this.scorePlace.transform.GetSiblingIndex());
    scoreObject.transform.position = this.scorePlace.transform.position;
    TextMeshProUGUI textScore = scoreObject.transform.Find("Text").GetComponent<TextMeshProUGUI>();
    if (pVal <= 0.0)
      textScore.text = string.Empty;
    else
      textScore.text = "-" + pVal;
    float popTime = 0.6f;
    Hashtable args1 = new Hashtable();
    args1.Add("y", 0.3f);
    args1.Add("time", popTime);
    Hashtable args2 = new Hashtable();
    args2.Add("position", this.target_txt_hp.transform.position);
    args2.Add("time", popTime);
    iTween.MoveTo(scoreObject, args2);
    Hashtable args3 = new Hashtable();
    args3.Add("scale", new Vector3(5.2f, 5.2f, 1f));
    args3.Add("time", popTime);
    iTween.ScaleFrom(scoreObject, args3);
    Hashtable args4 = new Hashtable();
    args4.Add("scale", new Vector3(1.2f, 1.2f, 1f));
    args4.Add("time", 0.5f);
    iTween.ScaleFrom(this.txtDpsLabel.gameObject, args4);
    UnityEngine.Object.Destroy(scoreObject, popTime);
  }

  private void PlayBossAttacked()
  {
    if (this.aniBoss == null)
      return;
    this.aniBoss.SetTrigger("attacked");
  }

  private void ShowWon()
  {
    this.Won.SetActive(true);
  }

  private void ShowLost()
  {
    // The two aid buttons are shown only when the player owns the boss.
    if (!this._isOwnBoss)
    {
      this.Lost.transform.Find("content").gameObject.transform.Find("ButtonAidMembers").GetComponent<Button>().gameObject.SetActive(false);
      this.Lost.transform.Find("content").gameObject.transform.Find("ButtonAidGuild").GetComponent<Button>().gameObject.SetActive(false);
    }
    else
    {
      this.Lost.transform.Find("content").gameObject.transform.Find("ButtonAidMembers").GetComponent<Button>().gameObject.SetActive(true);
      this.Lost.transform.Find("content").gameObject.transform.Find("ButtonAidGuild").GetComponent<Button>().gameObject.SetActive(true);
    }
    this.Lost.SetActive(true);
  }

  /// <summary>
  /// Destroys every remaining card, frees every slot, asks the raid boss screen to reload its data
  /// and hides the battle canvas and both result panels.
  /// </summary>
  public void BackToEvent()
  {
    using (List<GameObject>.Enumerator enumerator = this.arrayCards.GetEnumerator())
    {
      while (enumerator.MoveNext())
        UnityEngine.Object.Destroy(enumerator.Current);
    }
    this.arrayCards.Clear();
    using (List<GameObject>.Enumerator enumerator = this.arrayPlaces.GetEnumerator())
    {
      while (enumerator.MoveNext())
        enumerator.Current.GetComponent<_RaidVisualPlaces>().isTaken = false;
    }
    this.raidBossClass.DoReloadData();
    this.Won.SetActive(false);
    this.Lost.SetActive(false);
    this.passCanvas.SetActive(false);
  }

  /// <summary>
  /// HP at or above max fills the bar completely; otherwise the fill is the HP fraction, floored at
  /// 0, e.g. 250 of 1000 gives 0.25.
  /// </summary>
  private void updateProgress()
  {
    this.txtHp.text = string.Empty + this.pro_cur;
    if (this.pro_cur >= this.pro_max)
    {
      this.proBar.fillAmount = 1f;
      this.txtDpsLabel.text = string.Concat(this.pro_cur, "/", this.pro_max);
    }
    else
    {
      double ratio = this.pro_cur / this.pro_max;
      if (ratio <= 0.0)
      {
        ratio = 0.0;
        this.txtDpsLabel.text = string.Concat(this.pro_cur, "/", this.pro_max);
      }
      this.proBar.fillAmount = (float) ratio;
      this.txtDpsLabel.text = string.Concat(this.pro_cur, "/", this.pro_max);
    }
  }

  /// <summary>
  /// Uses world-space distance, so the 0.1 threshold is in world units whatever the canvas scale.
  /// </summary>
  private bool GetFinishedMoving(GameObject NodeA, GameObject targetB)
  {
    return Vector3.Distance(NodeA.transform.position, targetB.transform.position) < 0.1f;
  }
}
