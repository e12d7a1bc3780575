/*
 * Runs an automatic card battle between a player deck and an enemy deck on a UI with three slots
 * per side. mStartBattle builds one inactive card object per FCard into two reserve queues, and
 * SetUp deals them into empty slots. The StartBattle coroutine then alternates half-rounds in
 * which every occupied slot on one side attacks a random occupied slot on the other. A killed card
 * is animated out, its slot is cleared and the reserve refills it at once. When one side has no
 * slotted or reserve cards left, game speed is restored and the outcome goes to callback or, on
 * boss stages, to callbackBoss with the summed player attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class FDungeonBattle : MonoBehaviour
{

    public GameObject p1;
    public GameObject p2;
    public GameObject p3;

    public GameObject e1;
    public GameObject e2;
    public GameObject e3;

    public GameObject battleCardDesign;

    public TextMeshProUGUI textEnemyCards;
    public TextMeshProUGUI textPlayerCards;

    public GameObject sceneBattle;

    /// <summary>
    /// Invoked when the battle ends on normal stages, with 1 for a player win and 0 for an enemy
    /// win.
    /// </summary>
    System.Action<int> callback;
    /// <summary>
    /// Used instead of callback on boss stages; the long argument is tdps.
    /// </summary>
    System.Action<int, long> callbackBoss;
    /// <summary>
    /// Running total of the atk of every player attack. For example, three player cards with atk 10
    /// each attacking for two rounds add 60.
    /// </summary>
    long tdps = 0;

    bool isBossStage = false;

    /// <summary>
    /// Reserve of player card objects not yet placed in a slot. Cards are taken from index 0, so
    /// they enter in ownCards order.
    /// </summary>
    List<GameObject> arrayPlayers = new List<GameObject>();

    /// <summary>
    /// Enemy reserve, consumed from the front in enemyCards order.
    /// </summary>
    List<GameObject> arrayEnemy = new List<GameObject>();

    /// <summary>
    /// The three fixed on-screen slots per side, filled in Start. If Start has not run before
    /// mStartBattle, these lists are empty and SetUp deals nothing.
    /// </summary>
    List<FDungeonBattleSlot> arrayP = new List<FDungeonBattleSlot>();
    List<FDungeonBattleSlot> arrayE = new List<FDungeonBattleSlot>();

    /// <summary>
    /// 0 means the player side acts next; any other value means the enemy side acts next.
    /// </summary>
    int turn = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Each slot object must carry an FDungeonBattleSlot. The order here fixes the attack order
        // within a half-round.
        arrayP.Add(p1.GetComponent<FDungeonBattleSlot>());
        arrayP.Add(p2.GetComponent<FDungeonBattleSlot>());
        arrayP.Add(p3.GetComponent<FDungeonBattleSlot>());

        arrayE.Add(e1.GetComponent<FDungeonBattleSlot>());
        arrayE.Add(e2.GetComponent<FDungeonBattleSlot>());
        arrayE.Add(e3.GetComponent<FDungeonBattleSlot>());
    }

    public void mStartBattle(bool isBoss, List<FCard> ownCards, List<FCard> enemyCards,
        System.Action<int> pCallback, System.Action<int,long> pCallBackBoss)
    {
        this.callback = pCallback;
        this.callbackBoss = pCallBackBoss;
        this.isBossStage = isBoss;
        foreach (FCard el in ownCards)
        {

            // Each card gets its own copy of the template. The copy is left inactive after setup
            // and waits in the reserve until it is parented under a slot and activated.
            GameObject dummy = Instantiate(battleCardDesign);
            dummy.SetActive(true);

            FDungeonPlayer player = dummy.GetComponent<FDungeonPlayer>();
            // If the template lacks the component, one is added at runtime.
            if (player == null)
            {
                player = (FDungeonPlayer)dummy.AddComponent(typeof(FDungeonPlayer));
            }

            player.hp = el.getCardHp();
            player.atk = el.GetATK();
            player.SetImg(CardManager.cardManager.getFCardSpriteThumbnail(el.cardId));
            dummy.SetActive(false);
            player.isPlayer = true;
            // mStart must follow the hp assignment, and for bosses the maxhp assignment, because
            // it derives the health bar from them.
            player.mStart();

            this.arrayPlayers.Add(dummy);

        }

        foreach (FCard el in enemyCards)
        {

            GameObject dummy = Instantiate(battleCardDesign);
            dummy.SetActive(true);

            FDungeonPlayer player = dummy.GetComponent<FDungeonPlayer>();
            if (player == null)
            {
                player = (FDungeonPlayer)dummy.AddComponent(typeof(FDungeonPlayer));
            }

            // Boss enemies take hp and maxhp from the card's boss fields, so the bar can start
            // below full. For example, bossHp 500 of 2000 shows a quarter bar. Bosses are also
            // tweened to twice their scale.
            if (!isBoss)
            {
                player.hp = el.getCardHp();
                player.atk = el.GetATK();
                player.SetImg(CardManager.cardManager.getFCardSpriteThumbnail(el.cardId));
            }else
            {
                player.hp = el.bossHp;
                player.maxhp = el.boosMaxHp;
                player.atk = el.GetATK();
                dummy.transform.DOScale(2.0f, 0.4f);
                player.SetImg(CardManager.cardManager.getFCardSpriteThumbnail(el.cardId));
            }

            dummy.SetActive(false);
            player.isPlayer = false;
            player.isBoss = isBoss;
            player.mStart();

            this.arrayEnemy.Add(dummy);
        }

        // Cards are dealt before the battle scene is shown. The coroutine then waits one second
        // before the first turn.
        SetUp();
        this.sceneBattle.SetActive(true);
        // Runs the game at 1.3x speed for the battle; the result branches and OnDestroy set it
        // back to 1.
        Time.timeScale = 1.3f;

        StartCoroutine(StartBattle());
    }


    private void Update()
    {
    }

    private void OnDestroy()
    {
        // Restores normal speed if the component is destroyed mid-battle. fixedDeltaTime is scaled
        // with timeScale, giving 0.02 at scale 1.
        Debug.Log("on destroy, reset time scale dungeon");
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
    }

    void SetUp()
    {
        AddNewCardEnemy(false);
        AddNewCardPlayer();
    }

    /// <summary>
    /// Deals reserve enemies into every slot without a card; once GetEnemy returns null, remaining
    /// slots stay empty. Each card starts 100 units above the slot, fully transparent, and slides
    /// to the centre while fading in over 0.2 seconds. The inline flag only adds a log line.
    /// </summary>
    void AddNewCardEnemy(bool inline)
    {
        if (inline)
        {
            Debug.Log("called to add enemy");
        }

        for (int i = 0; i < arrayE.Count; i++)
        {
            FDungeonBattleSlot slot = arrayE[i];
            if (slot.getPlayer()==null || slot.isEmpty)
            {
                GameObject dummy = GetEnemy();
                if (dummy == null) {
                    continue;
                }
                dummy.transform.SetParent(slot.gameObject.transform, false);
                dummy.transform.localPosition = new Vector3(0, 100f, 0);

                // The card template must have a CanvasGroup, because gp is used without a null
                // check.
                CanvasGroup gp = dummy.gameObject.GetComponent<CanvasGroup>();
                gp.alpha = 0;

                dummy.SetActive(true);
                slot.SetPlayer(dummy.GetComponent<FDungeonPlayer>());

                gp.DOFade(1.0f, 0.2f);
                dummy.transform.DOLocalMove(new Vector3(0, 0, 0), 0.2f);
            }
        }

        // Shows how many cards are left in reserve, not counting slotted cards.
        textEnemyCards.text = "Cards in pack: "+arrayEnemy.Count;
    }

    /// <summary>
    /// Player-side counterpart of AddNewCardEnemy, except that cards rise from 100 units below the
    /// slot.
    /// </summary>
    void AddNewCardPlayer()
    {
        for (int i = 0; i < arrayP.Count; i++)
        {
            FDungeonBattleSlot slot = arrayP[i];
            if (slot.getPlayer() == null || slot.isEmpty)
            {
                GameObject dummy = GetPlayer();
                if (dummy == null)
                {
                    continue;
                }
                dummy.transform.SetParent(slot.gameObject.transform, false);
                dummy.transform.localPosition = new Vector3(0, -100f, 0);

                CanvasGroup gp = dummy.gameObject.GetComponent<CanvasGroup>();
                gp.alpha = 0;

                dummy.SetActive(true);
                slot.SetPlayer(dummy.GetComponent<FDungeonPlayer>());

                gp.DOFade(1.0f, 0.2f);
                dummy.transform.DOLocalMove(new Vector3(0, 0, 0), 0.2f);
            }
        }

        textPlayerCards.text = "Cards in pack: " + arrayPlayers.Count;
    }



    /// <summary>
    /// Removes and returns the front of the player reserve, or returns null when the reserve is
    /// empty.
    /// </summary>
    GameObject GetPlayer()
    {
        GameObject dd = null;

        if (arrayPlayers.Count > 0)
        {
            dd = arrayPlayers[0];
            arrayPlayers.RemoveAt(0);
        }

        return dd;
    }

    GameObject GetEnemy()
    {
        GameObject dd = null;

        if (arrayEnemy.Count > 0)
        {
            dd = arrayEnemy[0];

            arrayEnemy.RemoveAt(0);
        }
        return dd;
    }

    /// <summary>
    /// Picks a uniformly random enemy slot that currently holds a card. Integer Random.Range
    /// excludes its upper bound, so i runs from 0 to temp.Count-1. Returns null when every enemy
    /// slot is empty.
    /// </summary>
    FDungeonBattleSlot  GetOpEnemy()
    {
        List<FDungeonBattleSlot> temp = new List<FDungeonBattleSlot>();
        foreach (FDungeonBattleSlot slot in arrayE)
        {
            if (slot.getPlayer()!=null)
            {
                temp.Add(slot);
            }
        }

        if (temp.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, temp.Count);
            return temp[i];
        }
        return null;
    }

    /// <summary>
    /// Player-side counterpart of GetOpEnemy.
    /// </summary>
    FDungeonBattleSlot GetOpPlayer()
    {
        List<FDungeonBattleSlot> temp = new List<FDungeonBattleSlot>();
        foreach (FDungeonBattleSlot slot in arrayP)
        {
            if (slot.getPlayer() != null)
            {
                temp.Add(slot);
            }
        }

        if (temp.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, temp.Count);
            return temp[i];
        }
        return null;
    }

    IEnumerator StartBattle()
    {
        yield return new WaitForSeconds(1.0f);
        UnityEngine.Debug.Log("battle started");
        bool isOver = false;
        // Caps the loop: x starts at 10, and the battle ends once x passes 5000, which is after
        // 4991 half-rounds even without a winner. That cap is the only exit if both sides run out
        // together, because neither result branch matches.
        int x = 10;
        while (!isOver)
        {
            x++;
            if (x > 5000) { isOver = true; }
            if (turn == 0)
            {
                // Slots act in list order. Each slot waits for its attack and any death animation
                // to finish before the next one acts, so a freshly refilled slot can be targeted
                // later in the same half-round.
                foreach (FDungeonBattleSlot slotPlayer in arrayP)
                {
                    yield return new WaitForSeconds(0.05f);
                    if (slotPlayer.getPlayer() != null)
                    {
                        FDungeonBattleSlot po = GetOpEnemy();
                        if (po == null)
                        {
                            continue;
                        }

                        yield return StartCoroutine(slotPlayer.getPlayer().DoAtk(po.getPlayer()));

                        // Counted after every attack, whether or not it killed the target.
                        tdps += slotPlayer.getPlayer().atk;

                        if (po.getPlayer().isDead)
                        {
                            //do dead animation
                            yield return StartCoroutine(po.getPlayer().DoDead(false));

                            // The slot must be cleared before refilling, because AddNewCardEnemy
                            // only fills slots whose player is null or marked empty.
                            po.SetPlayer(null);
                            AddNewCardEnemy(true);
                        }
                    }
                }
                turn = 1;

                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                foreach (FDungeonBattleSlot slotPlayer in arrayE)
                {
                    yield return new WaitForSeconds(0.05f);
                    if (slotPlayer.getPlayer() != null)
                    {
                        FDungeonBattleSlot po = GetOpPlayer();
                        if (po == null)
                        {
                            // With no player card to target, the enemy skips its attack after a
                            // short pause.
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        yield return StartCoroutine(slotPlayer.getPlayer().DoAtk(po.getPlayer()));

                        if (po.getPlayer().isDead)
                        {
                            //do dead animation
                            yield return StartCoroutine(po.getPlayer().DoDead(true));

                            po.SetPlayer(null);
                            AddNewCardPlayer();
                        }
                    }
                }

                turn = 0;

                yield return new WaitForSeconds(0.2f);
            }

            // Checked after every half-round. A side has lost only when both its reserve and its
            // slots are empty, so a player card still in reserve keeps the battle going.
            if (hasCardsPlayer() && !hasCardsEnemy())
            {
                UnityEngine.Debug.Log("player wins");
                isOver = true;
                // Game speed returns to normal before the result callback runs.
                Time.timeScale = 1;
                Time.fixedDeltaTime = 0.02f * Time.timeScale;

                if (isBossStage)
                {
                    callbackBoss(1,tdps);
                }
                else
                {
                    callback(1);
                }
            }

            if (hasCardsEnemy() && !hasCardsPlayer())
            {
                UnityEngine.Debug.Log("enemy wins");
                isOver = true;
                Time.timeScale = 1;
                Time.fixedDeltaTime = 0.02f * Time.timeScale;

                if (isBossStage)
                {
                    callbackBoss(1, tdps);
                }
                else
                {
                    callback(0);
                }
            }

        }
    }

    /// <summary>
    /// Returns true while the player reserve is non-empty or any player slot holds a card.
    /// </summary>
    bool hasCardsPlayer()
    {
        if (arrayPlayers.Count == 0)
        {
            foreach (FDungeonBattleSlot slotPlayer in arrayP)
            {
                if (slotPlayer.getPlayer() != null)
                {
                    return true;
                }
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    bool hasCardsEnemy()
    {
        if (arrayEnemy.Count == 0)
        {
            foreach (FDungeonBattleSlot slotPlayer in arrayE)
            {
                if (slotPlayer.getPlayer() != null)
                {
                    return true;
                }
            }
        }
        else
        {
            return true;
        }
        return false;
    }
}
