/*
 * Runs one card in a turn-based arena battle: its attack bar, its four spell slots with cooldowns,
 * its buffs and debuffs, how it takes damage, and the floating text above it. The battle object
 * passed to initStart drives the flow. It fills attack bars, calls OnObtainTurn when a card's turn
 * begins, and calls Attack. Attack then picks a target and spell, doAtk checks stun, freeze and
 * sleep, and the hit lands through ShootToEnemy or the battle's caster, which both feed into
 * xdodps. Every finished turn goes through OnAttackFinished, which resets the bar, ticks the
 * battle, notifies the registered callback and runs the heat_burst passive. Popup text is queued
 * by ShowEffect and released by Update every 20 frames.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArenaPlayer : MonoBehaviour
{
	public Image cardImage;
	public TextMeshProUGUI textHp;
	public TextMeshProUGUI textAttackBar;
	public Image imageTurn;
	public TextMeshProUGUI textStatus;
	public Image uiProgressHp;
	public Image uiAttackBar;
	/// <summary>
	/// Battle owner set in initStart; used for the player list, sounds, the spell caster, the team
	/// damage reduction and the end-of-turn tick, so initStart must run before any combat method.
	/// </summary>
	private _ArenaBattle _arenaBattle;
	public GameObject selfTarget;
	/// <summary>
	/// Resting local position that the attack lunge returns to; only SetStartPos fills it, so it
	/// must be called after layout and before the first attack.
	/// </summary>
	public Vector3 startpos;
	public bool isPlayer { get; set; }
	public FCard card { get; set; }
	public string card_uid { get; set; }
	public long atk { get; set; }
	public long def { get; set; }
	public long hp { get; set; }
	public long hpmax { get; set; }
	public int turns { get; set; }
	public string element { get; set; }
	/// <summary>
	/// With the default speed and cardspeedgive, each AddAttackBar adds about 100 * 0.08 = 8, so an
	/// empty bar passes attackBarMax 100 on the 13th call (96 after twelve, 104 after thirteen).
	/// </summary>
	public float cardspeed = 100;
	float cardspeedgive = 0.08f;
	public float attackBarMax = 100;
	/// <summary>
	/// Matched against the element strings of cards: Attack lowercases the attacker's own element
	/// but compares each target's element exactly as stored, and xdodps does the same for attacker
	/// and defender.
	/// </summary>
	public const string ELEMENT_WATER = "water";
	public const string ELEMENT_WIND = "fire";
	public const string ELEMENT_FIRE = "wind";

	/// <summary>
	/// Capped at four entries by AddSpell; passive and active spells share the list and are told
	/// apart by isPassive and slot.
	/// </summary>
	private List<ArenaSpell> arraySpells = new List<ArenaSpell>();
	/// <summary>
	/// Each entry is an ArenaBuff component on its own instantiated icon object under BuffHolderUi;
	/// when an entry is removed, its object is scaled down and then destroyed.
	/// </summary>
	private List<ArenaBuff> arrayBuffs = new List<ArenaBuff>();
	private List<ArenaBuff> arrayDeBuffs = new List<ArenaBuff>();
	public bool isDead { get; set; }

	/// <summary>
	/// Chooses which text template DoShowEffect clones; any other value falls back to the gray one.
	/// </summary>
	public const int EFFECT_COLOR_RED = 1;
	public const int EFFECT_COLOR_GREEN = 2;
	public const int EFFECT_COLOR_GRAY = 3;
	public const int EFFECT_COLOR_GOLD = 4;

	/// <summary>
	/// Never clamped from above: gains keep adding past attackBarMax, and only values at or below
	/// zero are clamped, by UpdateAttackBar.
	/// </summary>
	public float attackBarCurrent;

	private bool _isMyTurn;

	float buffremovedelay = 0.5f;
	float debuffremovedelay = 0.5f;
	GameObject castEffectDesign;

	GameObject passCanvas;
	public GameObject uiSelected;
	public GameObject ui_dead;
	public GameObject uiBuffDesign;
	public GameObject BuffHolderUi;

	/// <summary>
	/// Fetched from the same GameObject in Start, so stun, impact, heal and bomb visuals need that
	/// component beside this one.
	/// </summary>
	[NonSerialized] public ArenaPlayerEffects arenaEffects;
	/// <summary>
	/// Consumed by the next OnAttackFinished, which clears it and adds half the card's speed to the
	/// bar instead of emptying it.
	/// </summary>
	public bool grantExtraTurn { get; set; }

	float barRefillSpeed = 0.3f;

	/// <summary>
	/// ShootToEnemy multiplies the computed damage by this, e.g. 112 becomes 100.8, which is
	/// truncated to 100.
	/// </summary>
	float normal_atk_dp = 0.9f;

	/// <summary>
	/// Single slot, overwritten by each RegisterOnFinishedCallBack; it receives
	/// ArenaSpell.BATTLE_SUCCESS from OnAttackFinished or BATTLE_FAIL_INTERRUPT from a failed spell
	/// cast.
	/// </summary>
	private System.Action<int> callbackAttackFinished;
	/// <summary>
	/// Set on an attacker while reflected damage is applied to it, so its own reflect buff does not
	/// bounce the hit back again.
	/// </summary>
	private bool inReflect = false;
	void Start()
	{
		arenaEffects = this.GetComponent<ArenaPlayerEffects>();
	}
	/// <summary>
	/// Tweens the fill to current / max over barRefillSpeed, e.g. 40 / 100 gives 0.4; a negative
	/// value is first reset to 0 so later gains start from empty.
	/// </summary>
	public void UpdateAttackBar()
	{
		if (attackBarCurrent <= 0f)
		{
			attackBarCurrent = 0f;
			uiAttackBar.DOFillAmount(0f, barRefillSpeed);
		}
		else
		{
			float x = attackBarCurrent / attackBarMax;
			uiAttackBar.DOFillAmount(x, barRefillSpeed);
		}

		if (showDebug) textAttackBar.text = string.Empty + attackBarCurrent + "/" + attackBarMax;
	}

	public void AddAttackBar()
	{
		float add_am = cardspeed * cardspeedgive;

		attackBarCurrent += add_am;
		UpdateAttackBar();
	}

	/// <summary>
	/// Scales by this card's speed rather than by attackBarMax: with percent 0.5, a speed-100 card
	/// gains 50 and a speed-80 card gains 40.
	/// </summary>
	public void AddAttackBarPercent(float pPercent)
	{
		float add_am = cardspeed * pPercent;

		attackBarCurrent += add_am;
		UpdateAttackBar();
	}

	public void AttackBarUsed()
	{
		attackBarCurrent = 0f;
		UpdateAttackBar();
	}

	/// <summary>
	/// Percent 1 or more empties the bar. Otherwise the cut is proportional to what is left: 60
	/// with 0.25 becomes 45.
	/// </summary>
	public void ReduceAttackBarByPercent(float pPercent)
	{
		if (pPercent >= 1f)
		{
			attackBarCurrent = 0f;
			UpdateAttackBar();
			return;
		}
		if (attackBarCurrent <= 0)
		{

			UpdateAttackBar();
			return;
		}

		float hounds_reduce_amount = attackBarCurrent * pPercent;
		attackBarCurrent -= hounds_reduce_amount;
		UpdateAttackBar();
	}

	public void RegisterOnFinishedCallBack(System.Action<int> pCb)
	{
		callbackAttackFinished = pCb;
	}

	/// <summary>
	/// Makes the looping turn-glow fade and its green or red colour happen only on the first
	/// initStart, so calling initStart again neither stacks another tween nor recolours.
	/// </summary>
	bool isGlowSet = false;
	bool showDebug = false;
	/// <summary>
	/// Resets turn, death and side flags and binds the effect prefab, canvas and battle. card must
	/// already be set, since its cardId loads the sprite.
	/// </summary>
	public void initStart(bool isPlayerX, GameObject pcastEffectDesign, GameObject pCanvas, _ArenaBattle pArenaBattle)
	{
		castEffectDesign = pcastEffectDesign;
		passCanvas = pCanvas;
		_arenaBattle = pArenaBattle;

		turns = 0;
		SetIsMyTurn(false);
		isDead = false;
		isPlayer = isPlayerX;
		if (!isGlowSet)
		{
			imageTurn.DOFade(0.4f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCirc);
			isGlowSet = true;

			if (isPlayer) imageTurn.color = Color.green;
			else imageTurn.color = Color.red;

		}
		UpdateUi();
		UpdateAttackBar();
		cardImage.sprite = CardManager.cardManager.getFCardSprite(card.cardId);

		uiSelected.gameObject.SetActive(false);
		uiBuffDesign.SetActive(false);


		if (!showDebug)
		{
			textHp.gameObject.SetActive(false);
			textStatus.gameObject.SetActive(false);
			textAttackBar.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the live list itself, so callers such as xdodps read, and could change, this card's
	/// buff state directly.
	/// </summary>
	public List<ArenaBuff> GetBuffList()
	{
		return arrayBuffs;
	}
	public List<ArenaBuff> GetDeBuffList()
	{
		return arrayDeBuffs;
	}

	/// <summary>
	/// Starts from atk, or from pDmg when isCustomDamage is set. Then the first DAMAGEDOWN debuff
	/// only, every DAMAGEUP buff whose isFirst is cleared (these compound), and a 1.5x crit when a
	/// CRITUP buff exists and EW.GetRNG passes. A null enemy returns this raw value; otherwise
	/// defence applies as dmg * dmg / (dmg + def). Example: atk 100 with DAMAGEUP 0.5 gives 150;
	/// against def 50 that is 150 * 150 / 200 = 112.5, returned as 112.
	/// </summary>
	public long getAtkTotal(ArenaPlayer pEnemy, bool isCustomDamage = false, long pDmg = 0)
	{
		float dmg = atk;
		if (isCustomDamage)
		{
			dmg = pDmg;
		}

		foreach (ArenaBuff b in arrayDeBuffs)
		{
			if (b.CurrentEffect == ArenaSpell.OPCODE_DEBUFF_DAMAGEDOWN)
			{
				dmg -= dmg * b.percent;
				if (dmg <= 0)
					dmg = 1;
				break;
			}
		}

		foreach (ArenaBuff b in arrayBuffs)
		{
			if (b.isFirst) continue;
			if (b.CurrentEffect == ArenaSpell.OPCODE_BUFF_DAMAGEUP)
			{
				dmg += dmg * b.percent;
			}
		}

		ArenaBuff ob_crit = HasBuffOb(ArenaSpell.OPCODE_BUFF_CRITUP);
		if (ob_crit != null)
		{
			if (EW.GetRNG(ob_crit.percent, 1f))
			{
				dmg *= 1.5f;
			}
		}

		if (dmg <= 0)
			dmg = 1;

		if (pEnemy == null)
		{
			return (long)dmg;
		}
		float res_def = pEnemy.getDefTotal();
		// The ratio keeps damage positive and shrinks it as defence grows: equal damage and
		// defence halve it, and zero defence leaves it whole.
		float finalDmg = (dmg) * (dmg / (dmg + res_def));
		dmg = finalDmg;

		if (dmg <= 0)
			dmg = 1;
		return (long)dmg;
	}
	/// <summary>
	/// Applies only the first DEFENCEDOWN, then every settled DEFENCEUP in order. Example: def 100
	/// drops to 30 with a 0.7 debuff, and a 0.7 buff then raises it to 51.
	/// </summary>
	public long getDefTotal()
	{
		float res_def = def;
		foreach (ArenaBuff b in arrayDeBuffs)
		{
			if (b.CurrentEffect == ArenaSpell.OPCODE_DEBUFF_DEFENCEDOWN)
			{
				res_def -= res_def * b.percent;
				if (res_def <= 0)
					res_def = 1;
				break;
			}
		}

		foreach (ArenaBuff b in arrayBuffs)
		{
			if (b.isFirst) continue;
			switch (b.CurrentEffect)
			{
				case ArenaSpell.OPCODE_BUFF_DEFENCEUP:
					res_def += res_def * b.percent;
					break;
			}
		}
		return (long)res_def;
	}

	public List<ArenaSpell> GetPlayerSpellList()
	{
		return arraySpells;
	}

	/// <summary>
	/// A fifth spell is dropped with no notice.
	/// </summary>
	public void AddSpell(ArenaSpell pSpell)
	{

		if (arraySpells.Count >= 4)
			return;

		arraySpells.Add(pSpell);
	}

	/// <summary>
	/// Pending popups, shown one at a time by Update so texts fired in the same frame do not
	/// overlap.
	/// </summary>
	Queue<FTextHolder> arrayTextOrders = new Queue<FTextHolder>();
	/// <summary>
	/// Frame countdown: the first popup appears 10 frames after start, and after that at most one
	/// is shown every 20 frames whether or not the queue was empty.
	/// </summary>
	int d = 10;
	void Update()
	{
		if (d > 0)
		{
			d--;
			{
				if (d <= 0)
				{
					if (arrayTextOrders.Count > 0)
					{
						FTextHolder tx = arrayTextOrders.Dequeue();

						StartCoroutine(DoShowEffect(tx.text, tx.player, tx.pColor));
					}
					d = 20;
				}
			}
		}
	}

	/// <summary>
	/// True when any non-passive spell in the slot is off cooldown; a spell still cooling down does
	/// not stop the loop from checking another one in the same slot.
	/// </summary>
	public bool GetCanUseSpell(int slot)
	{
		foreach (ArenaSpell s in arraySpells)
		{
			if (s.isPassive)
				continue;

			if (s.slot == slot)
			{
				if (s.cooldown <= 0)
				{
					return true;
				}
			}

		}
		return false;


	}

	/// <summary>
	/// Does nothing for a dead card, and is refused under BUFFSBLOCKED. Reapplying an existing buff
	/// only resets its duration and returns, with percent unchanged, except RECOVERY, which stacks
	/// as separate instances that each heal. A buff the card gives itself is marked isFirst, so its
	/// casting turn does not use up a turn of duration and it does not count in getAtkTotal or
	/// getDefTotal yet. Unknown codes destroy the new icon and add nothing.
	/// </summary>
	public void AddBuff(int pBuff, int pDuration, ArenaPlayer pPlayer, float customPercent = 0f)
	{
		if (isDead) return;

		if (HasDeBuff(ArenaSpell.OPCODE_DEBUFF_BUFFSBLOCKED))
		{
			ShowEffect("Buffs Blocked", this, EFFECT_COLOR_GRAY);
			return;
		}

		bool hasBuffAlready = false;
		if (pBuff != ArenaSpell.OPCODE_BUFF_RECOVERY)
		{
			for (int i = 0; i < arrayBuffs.Count; i++)
			{
				ArenaBuff x = arrayBuffs[i];
				if (x.CurrentEffect == pBuff)
				{
					x.duration = pDuration;
					x.UpdateUix();
					hasBuffAlready = true;
				}
			}
		}

		if (hasBuffAlready)
		{
			Debug.Log("buff prevents!");
			return;
		}
		bool isBuffAdded = true;
		GameObject newObject = Instantiate(uiBuffDesign) as GameObject;
		newObject.SetActive(true);
		newObject.transform.SetParent(BuffHolderUi.transform.Find("content").gameObject.transform, false);
		ArenaBuff buff = newObject.GetComponent<ArenaBuff>();
		buff.BuffType = ArenaSpell.TYPE_BUFF;
		buff.CurrentEffect = pBuff;
		buff.duration = pDuration;
		buff.isFirst = false;
		if (pPlayer != null && pPlayer.card_uid == card_uid)
		{
			buff.isFirst = true;
		}

		switch (pBuff)
		{
			case ArenaSpell.OPCODE_BUFF_DEFENCEUP:
				buff.percent = 0.7f;
				ShowEffect("Defense up", this, EFFECT_COLOR_GREEN);
				break;
			case ArenaSpell.OPCODE_BUFF_DAMAGEUP:
				buff.percent = 0.5f;
				ShowEffect("attack up", this, EFFECT_COLOR_GREEN);
				break;
			case ArenaSpell.OPCODE_BUFF_RECOVERY:
				buff.percent = 0.15f;
				ShowEffect("RECOVERY", this, EFFECT_COLOR_GREEN);
				break;
			case ArenaSpell.OPCODE_BUFF_LIFESTEAL:
				buff.percent = 0.1f;
				ShowEffect("LIFESTEAL", this, EFFECT_COLOR_GREEN);
				break;
			// GRAVE, IMMUNITY and INVINCIBLE set no percent: only their presence is checked, in
			// xdodps and AddDeBuff.
			case ArenaSpell.OPCODE_BUFF_GRAVE:
				ShowEffect("GRAVE", this, EFFECT_COLOR_GREEN);
				break;
			case ArenaSpell.OPCODE_BUFF_CRITUP:
				buff.percent = 0.3f;
				ShowEffect("CRIT UP", this, EFFECT_COLOR_GOLD);
				break;
			case ArenaSpell.OPCODE_BUFF_IMMUNITY:
				ShowEffect("IMMUNITY", this, EFFECT_COLOR_GOLD);
				break;
			case ArenaSpell.OPCODE_BUFF_RAGE:
				buff.percent = 0.4f;
				ShowEffect("rage", this, EFFECT_COLOR_GOLD);
				break;
			case ArenaSpell.OPCODE_BUFF_REFLECT:
				buff.percent = 0.3f;
				ShowEffect("reflect", this, EFFECT_COLOR_GOLD);
				break;
			// mystic_shield passes its own strength through customPercent; zero or less keeps the
			// default 0.15.
			case ArenaSpell.OPCODE_BUFF_SHIELD:
				buff.percent = 0.15f;
				if (customPercent > 0)
					buff.percent = customPercent;
				ShowEffect("SHIELD", this, EFFECT_COLOR_GREEN);
				break;
			case ArenaSpell.OPCODE_BUFF_REINCARNATION:
				buff.percent = 0.3f;
				ShowEffect("REINCARNATION", this, EFFECT_COLOR_GREEN);
				break;
			case ArenaSpell.OPCODE_BUFF_INVINCIBLE:
				ShowEffect("INVINCIBLE", this, EFFECT_COLOR_GREEN);
				break;
			default:
				isBuffAdded = false;
				break;
		}
		// The label is filled before the code is validated, so it is already set even if the icon
		// is then destroyed.
		TextMeshProUGUI text1 = newObject.transform.Find("Text").GetComponent<TextMeshProUGUI>();
		text1.text = string.Empty + buff.duration;

		if (!isBuffAdded)
		{
			Debug.Log("failed to add spell");
			Destroy(newObject);
			return;
		}
		// Pop-in animation: the icon starts at a tenth of its size and tweens to full size over
		// 0.1s.
		newObject.transform.localScale = new Vector2(0.1f, 0.1f);
		newObject.transform.SetParent(BuffHolderUi.transform.Find("content").gameObject.transform, false);
		buff.SetEffectIcon();
		buff.UpdateUix();

		newObject.transform.DOScale(1f, 0.1f);

		arrayBuffs.Add(buff);
	}

	/// <summary>
	/// IMMUNITY blocks every debuff. BOMB and DOT always add a new instance, so several can run
	/// together; any other repeated debuff only has its duration reset. Debuffs never get isFirst,
	/// so each ticks on the very next OnBuffTurnUsed.
	/// </summary>
	public void AddDeBuff(int pBuff, int pDuration, ArenaPlayer pPlayer)
	{

		if (isDead) return;

		if (HasBuff(ArenaSpell.OPCODE_BUFF_IMMUNITY))
		{
			Debug.Log("Debuff blocked!");
			ShowEffect("Debuff blocked!", this, EFFECT_COLOR_RED);
			return;
		}

		bool hasBuffAlready = false;
		if (pBuff == ArenaSpell.OPCODE_DEBUFF_BOMB || pBuff == ArenaSpell.OPCODE_DEBUFF_DOT)
		{
		}
		else
		{
			foreach (ArenaBuff x in arrayDeBuffs)
			{
				if (x.CurrentEffect == pBuff)
				{
					x.duration = pDuration;
					x.UpdateUix();
					hasBuffAlready = true;
				}
			}
		}

		if (hasBuffAlready)
			return;

		bool isBuffAdded = true;
		GameObject newObject = Instantiate(uiBuffDesign) as GameObject;
		newObject.SetActive(true);
		newObject.transform.SetParent(BuffHolderUi.transform.Find("content").gameObject.transform, false);
		ArenaBuff buff = newObject.GetComponent<ArenaBuff>();
		buff.BuffType = ArenaSpell.TYPE_DEBUFF;
		buff.CurrentEffect = pBuff;
		buff.duration = pDuration;
		buff.isFirst = false;
		switch (pBuff)
		{
			case ArenaSpell.OPCODE_DEBUFF_STUN:
				ShowEffect("Stun!", this, EFFECT_COLOR_GRAY);
				// The returned effect object is kept on the buff so it can be handled together
				// with the stun debuff.
				buff.ob_stun_effect = arenaEffects.ShowStunEffect(this.gameObject);
				break;
			case ArenaSpell.OPCODE_DEBUFF_FREEZE:
				ShowEffect("FREEZE!", this, EFFECT_COLOR_GRAY);
				break;
			case ArenaSpell.OPCODE_DEBUFF_BUFFSBLOCKED:
				ShowEffect("Buffs block!", this, EFFECT_COLOR_GRAY);
				break;
			case ArenaSpell.OPCODE_DEBUFF_SLEEP:
				ShowEffect("sleep!", this, EFFECT_COLOR_GRAY);
				break;
			case ArenaSpell.OPCODE_DEBUFF_UNRECOVERABLE:
				ShowEffect("UNRECOVERABLE!", this, EFFECT_COLOR_RED);
				break;
			case ArenaSpell.OPCODE_DEBUFF_SILENCE:
				ShowEffect("SILENCE!", this, EFFECT_COLOR_RED);
				break;
			case ArenaSpell.OPCODE_DEBUFF_CURSE:
				ShowEffect("CURSE!", this, EFFECT_COLOR_RED);
				break;
			case ArenaSpell.OPCODE_DEBUFF_DAMAGEDOWN:
				buff.percent = 0.5f;
				ShowEffect("Attack down!", this, EFFECT_COLOR_RED);
				break;
			case ArenaSpell.OPCODE_DEBUFF_DEFENCEDOWN:
				buff.percent = 0.7f;
				ShowEffect("defense down!", this, EFFECT_COLOR_RED);
				break;
			case ArenaSpell.OPCODE_DEBUFF_DOT:
				buff.percent = 0.05f;
				ShowEffect("dot!", this, EFFECT_COLOR_RED);
				break;
			// Damage is fixed at placement from the caster's attack before defence, times 2.5. A
			// caster with 200 attack stores 200 + 300 = 500, which later lands with no defence
			// step, so pPlayer must be non-null here.
			case ArenaSpell.OPCODE_DEBUFF_BOMB:
				buff.percent = 1.5f;
				float atk_b = pPlayer.getAtkTotal(null);
				atk_b = atk_b + (atk_b * buff.percent);
				buff.bomb_atk = atk_b;
				ShowEffect("bomb!", this, EFFECT_COLOR_RED);
				break;
			case ArenaSpell.OPCODE_DEBUFF_BLIND:
				buff.percent = 0.7f;
				ShowEffect("blind!", this, EFFECT_COLOR_RED);
				break;
			case ArenaSpell.OPCODE_DEBUFF_WEAKNESS:
				buff.percent = 0.25f;
				ShowEffect("WEAKNESS!", this, EFFECT_COLOR_RED);
				break;
			default:
				isBuffAdded = false;
				break;
		}
		TextMeshProUGUI text1 = newObject.transform.Find("Text").GetComponent<TextMeshProUGUI>();
		text1.text = string.Empty + buff.duration;

		if (!isBuffAdded)
		{
			Destroy(newObject);
			return;
		}

		newObject.transform.localScale = new Vector2(0.1f, 0.1f);
		newObject.transform.SetParent(BuffHolderUi.transform.Find("content").gameObject.transform, false);
		buff.SetEffectIcon();
		buff.UpdateUix();
		newObject.transform.DOScale(1f, 0.1f);

		arrayDeBuffs.Add(buff);
	}

	/// <summary>
	/// The Ob lookups return the first match; the Has variants only report whether one exists.
	/// </summary>
	public ArenaBuff HasDeBuffOb(int pDebuff)
	{
		for (int i = 0; i < arrayDeBuffs.Count; i++)
		{
			ArenaBuff x = arrayDeBuffs[i];
			if (x.CurrentEffect == pDebuff)
			{
				return x;
			}
		}
		return null;
	}
	public ArenaBuff HasBuffOb(int pBuff)
	{
		for (int i = 0; i < arrayBuffs.Count; i++)
		{
			ArenaBuff x = arrayBuffs[i];
			if (x.CurrentEffect == pBuff)
			{
				return x;
			}
		}
		return null;
	}
	public bool HasDeBuff(int pDebuff)
	{
		for (int i = 0; i < arrayDeBuffs.Count; i++)
		{
			ArenaBuff x = arrayDeBuffs[i];
			if (x.CurrentEffect == pDebuff)
			{
				return true;
			}
		}
		return false;
	}
	public bool HasBuff(int pBuff)
	{
		for (int i = 0; i < arrayBuffs.Count; i++)
		{
			ArenaBuff x = arrayBuffs[i];
			if (x.CurrentEffect == pBuff)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the highlight on every card, then stores this card_uid in the shared static
	/// selectedId, which Attack uses to pick a player's target. A dead card only hides its own
	/// highlight.
	/// </summary>
	public void OnSelectCard()
	{
		if (isDead)
		{
			uiSelected.gameObject.SetActive(false);
			return;
		}

		List<ArenaPlayer> arr = _arenaBattle.GetPlayersList();
		if (arr != null)
		{
			int max = arr.Count;
			for (int i = 0; i < max; i++)
			{
				arr[i].SetSelectedUi(false);
			}
		}
		uiSelected.gameObject.SetActive(true);
		_ArenaBattle.selectedId = card_uid;
	}

	public void SetSelectedUi(bool pv)
	{
		uiSelected.gameObject.SetActive(pv);
	}

	/// <summary>
	/// The completion handler snaps the scale back to 1, since the shake can leave a slightly
	/// changed scale.
	/// </summary>
	public void PlayAttacked1()
	{
		float intensity = 10f;
		gameObject.transform.DOShakeScale(0.3f, 0.1f, (int)intensity, 90, true).OnComplete(() =>
		{
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		});

	}

	public void SetStartPos()
	{
		startpos = gameObject.transform.localPosition;
	}

	public void PlayAttackType1x(ArenaPlayer pTarget)
	{
		StartCoroutine(doPlayAttackType1(pTarget));
	}

	/// <summary>
	/// On a self-target it only pulses its scale and exits at once, without waiting. Otherwise it
	/// lunges to the target's local position in 0.2s, returns to startpos in 0.1s, and waits on the
	/// isd flag so the caller resumes only after the return.
	/// </summary>
	public IEnumerator doPlayAttackType1(ArenaPlayer pTarget)
	{
		GameObject target = pTarget.gameObject;
		if (pTarget.card_uid == card_uid)
			target = null;


		if (target == null)
		{
			this.gameObject.transform.DOScale(1.2f, 0.1f).OnComplete(() =>
			{
				this.gameObject.transform.DOScale(1f, 0.1f);
			});
			yield break;
		}
		else
		{

			bool isd = false;
			this.gameObject.transform.DOLocalMove(target.transform.localPosition, 0.2f, false).OnComplete(() =>
			{

				this.gameObject.transform.DOLocalMove(startpos, 0.1f, false).OnComplete(() =>
				{
					isd = true;
				});
			});

			while (!isd)
			{
				yield return null;
			}
		}
		yield return null;
	}
	/// <summary>
	/// Damage is computed before the lunge, so changes to buffs during the animation do not affect
	/// it. Only the first BLIND debuff counts, and it lands the hit only when EW.GetRNG passes;
	/// with no blind the hit always lands. The impact effect and shake play even on a miss. The
	/// turn is closed here through OnAttackFinished.
	/// </summary>
	public IEnumerator ShootToEnemy(ArenaPlayer pTarget, Sprite pIcon)
	{
		yield return null;


		long atk_total = getAtkTotal(pTarget);


		yield return StartCoroutine(doPlayAttackType1(pTarget));

		float dps_reduce = atk_total * normal_atk_dp;
		atk_total = (long)dps_reduce;
		if (atk_total <= 0)
			atk_total = 1;

		bool hasMiss = false;
		for (int i = 0; i < arrayDeBuffs.Count; i++)
		{
			ArenaBuff x = arrayDeBuffs[i];
			if (x.CurrentEffect == ArenaSpell.OPCODE_DEBUFF_BLIND)
			{
				hasMiss = true;
				if (!EW.GetRNG(x.percent, 1f))
				{
					Debug.Log("miss!");
					ShowEffect("Miss", this, EFFECT_COLOR_GOLD);
				}
				else
				{
					pTarget.xdodps(atk_total, this);
				}
				break;
			}
		}

		if (!hasMiss)
		{
			pTarget.xdodps(atk_total, this);
		}

		arenaEffects.ShowImpactEffect(pTarget.gameObject);
		pTarget.UpdateUi();
		pTarget.PlayAttacked1();

		pTarget.UpdateUi();//extra call just in case!
		this.UpdateUi();


		yield return new WaitForSeconds(0.03f);

		OnAttackFinished();

	}

	public void SetIsMyTurn(bool pv)
	{
		_isMyTurn = pv;
		UpdateUi();
	}

	public bool getIsMyTurn()
	{
		return _isMyTurn;
	}

	/// <summary>
	/// Clamps hp at 0 before computing the fill ratio, e.g. 250 / 1000 gives 0.25.
	/// </summary>
	public void UpdateUi()
	{
		if (hp <= 0)
			hp = 0;
		float percstat = (float)hp / (float)hpmax;

		uiProgressHp.DOFillAmount(percstat, barRefillSpeed);





		if (getIsMyTurn())
		{
			imageTurn.gameObject.SetActive(true);
		}
		else
		{
			imageTurn.gameObject.SetActive(false);
		}


		textStatus.text = "Ac " + cardspeed + "\r\n";
		textStatus.text += "ATK " + atk + "\r\n";
		textStatus.text += "DEF " + def;


		textHp.text = string.Empty + hp + "/" + hpmax;
	}

	/// <summary>
	/// A dead card still calls OnAttackFinished so the battle moves on. Targets are the living
	/// cards on the other side; if none remain, it returns without finishing the turn or calling
	/// the callback. Target order: the player's selected card, then a target whose element this
	/// card gets bonus damage against in xdodps, then the lowest hp. Enemies and auto-play take the
	/// first ready non-passive, non-normal spell, else slot 0. A manual player turn takes the first
	/// non-passive spell in pSlot, whatever its cooldown. SILENCE always forces slot 0.
	/// </summary>
	public void Attack(List<ArenaPlayer> pTargets, int pSlot, bool isAuto)
	{
		if (isDead)
		{
			Debug.Log("dead, can;t attack");
			OnAttackFinished();
			return;//can't atk
		}

		List<ArenaPlayer> arrX = new List<ArenaPlayer>();
		for (int i = 0; i < pTargets.Count; i++)
		{
			ArenaPlayer x = pTargets[i];
			if (x.isDead)
				continue;

			if (isPlayer && x.isPlayer)
				continue;

			if (!isPlayer && !x.isPlayer)
				continue;

			arrX.Add(x);
		}

		pTargets = arrX;
		if (pTargets.Count <= 0)
		{
			Debug.Log("no enemys, zero count");
			return;
		}

		ArenaPlayer TARGET = null;


		//try to get the selected object if player
		if (isPlayer)
		{
			for (int i = 0; i < pTargets.Count; i++)
			{
				if (pTargets[i].card_uid.Equals(_ArenaBattle.selectedId))
				{
					if (!isPlayer) continue;
					TARGET = pTargets[i];
					break;
				}
			}
		}

		//get enemy with element weakness
		if (TARGET == null)
		{
			switch (element.ToLower())
			{
				case ELEMENT_WIND:
					for (int i = 0; i < pTargets.Count; i++)
					{
						if (pTargets[i].element.Equals(ELEMENT_FIRE))
						{
							TARGET = pTargets[i];
							break;
						}
					}
					break;
				case ELEMENT_FIRE:
					for (int i = 0; i < pTargets.Count; i++)
					{
						if (pTargets[i].element.Equals(ELEMENT_WATER))
						{
							TARGET = pTargets[i];
							break;
						}
					}

					break;
				case ELEMENT_WATER:
					for (int i = 0; i < pTargets.Count; i++)
					{
						if (pTargets[i].element.Equals(ELEMENT_WIND))
						{
							TARGET = pTargets[i];
							break;
						}
					}
					break;
				default:
					break;
			}
		}

		if (TARGET == null)
		{
			// OrderBy is a stable sort, so among equal hp the earlier card in the list wins.
			List<ArenaPlayer> arr = pTargets.OrderBy(p => p.hp).ToList<ArenaPlayer>();
			if (arr.Count > 0)
				TARGET = arr[0];
		}
		if (TARGET == null)
		{
			TARGET = pTargets[UnityEngine.Random.Range(0, pTargets.Count)];
		}
		if (TARGET == null)
		{
			Debug.Log("no targets found!");
			return;
		}



		ArenaSpell SPELL = null;
		//========CARD IS ENEMY
		if (!isPlayer)
		{
			foreach (ArenaSpell s in arraySpells)
			{
				if (s.isPassive) continue;//can't be passive
				if (s.cooldown > 0) continue;
				if (s.SpellId == "normal") continue;
				SPELL = s;
				break;
			}
			if (SPELL == null)
			{

				SPELL = GetSpellBySlot(0);
			}
		}
		//================CARD IS PLAYER
		else
		{
			if (isAuto)
			{
				foreach (ArenaSpell s in arraySpells)
				{
					if (s.isPassive)
						continue;

					if (s.cooldown > 0) continue;
					if (s.SpellId == "normal") continue;
					SPELL = s;
					break;
				}
				if (SPELL == null)
				{
					SPELL = GetSpellBySlot(0);
				}
			}
			else
			{
				foreach (ArenaSpell s in arraySpells)
				{
					if (s.isPassive)
						continue;

					if (s.slot == pSlot)
					{
						SPELL = s;
						break;
					}
				}
			}
		}

		//DOES THIS CARD HAVE A BUFF TO STOP CASTING?!!! POOR CARD!


		if (HasDeBuff(ArenaSpell.OPCODE_DEBUFF_SILENCE))
		{
			SPELL = GetSpellBySlot(0);
		}


		StartCoroutine(doAtk(SPELL, TARGET));
	}

	/// <summary>
	/// Stun, freeze and sleep are checked in that order, and the first one found ends the turn.
	/// Stun skips OnTurnUsed, so cooldowns do not tick on a stunned turn; freeze and sleep do tick
	/// them.
	/// </summary>
	IEnumerator doAtk(ArenaSpell curSpell, ArenaPlayer ap)
	{
		{
			List<ArenaBuff> dBuffs = GetDeBuffList();
			for (int i = 0; i < dBuffs.Count; i++)
			{
				ArenaBuff x = dBuffs[i];
				switch (x.CurrentEffect)
				{
					case ArenaSpell.OPCODE_DEBUFF_STUN:

						SetIsMyTurn(false);
						OnBuffTurnUsed();
						UpdateUi();
						Debug.Log("stunned!");
						OnAttackFinished();
						yield break;
					default:
						break;
				}
			}
		}


		{
			List<ArenaBuff> dBuffs = GetDeBuffList();
			for (int i = 0; i < dBuffs.Count; i++)
			{
				ArenaBuff x = dBuffs[i];
				switch (x.CurrentEffect)
				{
					case ArenaSpell.OPCODE_DEBUFF_FREEZE:
						OnTurnUsed();
						OnBuffTurnUsed();
						UpdateUi();
						Debug.Log("freeze!");
						OnAttackFinished();
						yield break;
				}
			}
		}

		{
			List<ArenaBuff> dBuffs = GetDeBuffList();
			for (int i = 0; i < dBuffs.Count; i++)
			{
				ArenaBuff x = dBuffs[i];
				switch (x.CurrentEffect)
				{
					case ArenaSpell.OPCODE_DEBUFF_SLEEP:
						OnTurnUsed();
						OnBuffTurnUsed();
						UpdateUi();
						Debug.Log("sleep!");
						OnAttackFinished();
						yield break;
				}
			}
		}

		bool isCastcompleted = false;
		// A normal attack resets its cooldown after ShootToEnemy has already finished the turn.
		// The OnTurnUsed below then ticks it once, so one with maxCooldown 1 ends the turn at 0.
		if (curSpell.SpellId == "normal")
		{
			Sprite sp = curSpell.icon;
			yield return StartCoroutine(ShootToEnemy(ap, sp));
			curSpell.cooldown = curSpell.maxCooldown;
			_arenaBattle.PlaySound(_ArenaBattle.SOUND_SWOSH,"Attack");
			isCastcompleted = true;
		}
		else
		{
			// The caster reports 1 for success, which finishes the turn here; any other value goes
			// to the callback as an interrupt without OnAttackFinished. Either way the flag
			// releases the wait.
			_arenaBattle.caster.CastSpell(curSpell, this, ap, delegate (int xa)
			{
				isCastcompleted = true;

				if (xa == 1)
				{
					OnAttackFinished();
				}
				else
				{
					if (callbackAttackFinished != null)
						callbackAttackFinished(ArenaSpell.BATTLE_FAIL_INTERRUPT);
				}
			});
		}


		while (!isCastcompleted)
		{
			yield return null;
		}

		OnTurnUsed();
		OnBuffTurnUsed();

		yield return null;
	}

	public void OnObtainTurn()
	{
		DoObtainTurnStuff();
	}

	/// <summary>
	/// RECOVERY adds its percent of hpmax per instance, e.g. 0.15 of 1000 is 150, and goes straight
	/// to hp, so no heal popup is shown. Each DOT deals 5% of hpmax, 50 for hpmax 1000, through
	/// xdodps with no attacker, so rage from the caster, element, reflect and lifesteal do not
	/// apply.
	/// </summary>
	void DoObtainTurnStuff()
	{
		//buffs
		for (int i = 0; i < arrayBuffs.Count; i++)
		{
			ArenaBuff x = arrayBuffs[i];
			switch (x.CurrentEffect)
			{
				case ArenaSpell.OPCODE_BUFF_RECOVERY:
					{
						if (!HasDeBuff(ArenaSpell.OPCODE_DEBUFF_UNRECOVERABLE))
						{
							float heal_am = (float)hpmax;
							heal_am = heal_am * x.percent;
							hp += (long)heal_am;
							if (hp >= hpmax)
							{
								hp = hpmax;
							}
						}
					}
					break;
				default:
					break;
			}
		}

		//debuffs
		for (int i = 0; i < arrayDeBuffs.Count; i++)
		{
			ArenaBuff x = arrayDeBuffs[i];
			switch (x.CurrentEffect)
			{
				case ArenaSpell.OPCODE_DEBUFF_DOT:
					{
						float hpmx = (float)hpmax;
						float dmg_dot = hpmx * x.percent;
						xdodps((long)dmg_dot, null);
						ShowEffect("dot " + (long)dmg_dot, this, EFFECT_COLOR_RED);
						UpdateUi();
					}
					break;
				default:
					break;
			}
		}
		for (int i = 0; i < arrayDeBuffs.Count; i++)
		{
			ArenaBuff x = arrayDeBuffs[i];

			switch (x.CurrentEffect)
			{
				// A bomb detonates only once its remaining duration is 1 or less. The debuff is
				// not removed here; it expires in OnBuffTurnUsed. The stun it adds is seen by
				// doAtk's first check if this turn goes on to an attack.
				case ArenaSpell.OPCODE_DEBUFF_BOMB:
					{
						if (x.duration > 1)
							break;

						float dmg_dot = x.bomb_atk;
						if (dmg_dot <= 0) dmg_dot = 1;
						xdodps((long)dmg_dot, null);
						ShowEffect("bomb -" + dmg_dot, this, EFFECT_COLOR_GOLD);
						_arenaBattle.PlaySound(_ArenaBattle.SOUND_EXPLOSION, "Explode");
						arenaEffects.ShowBombEffect(this.gameObject);
						AddDeBuff(ArenaSpell.OPCODE_DEBUFF_STUN, 1, null);
						UpdateUi();
					}
					break;
				default:
					break;

			}
		}

	}

	/// <summary>
	/// Order of damage steps: INVINCIBLE ignores the hit and dead cards ignore it. This card's
	/// first RAGE and the attacker's first RAGE each add 40%, and any hit removes SLEEP. Then in
	/// turn come the first SHIELD cut, WEAKNESS +25%, element ±30%, steadfast below 30% hp, and
	/// team reduction. Example: 100 with attacker rage gives 140; shield 0.15 makes 119; weakness
	/// makes 148.75; an ELEMENT_WIND attacker against ELEMENT_FIRE makes 193.375 before team
	/// reduction.
	/// </summary>
	public void xdodps(long pdmg, ArenaPlayer pAttack)
	{
		if (HasBuff(ArenaSpell.OPCODE_BUFF_INVINCIBLE))
		{
			Debug.Log("BUFF_INVINCIBLE");
			return;
		}

		if (hp <= 0)
			return;//dead alredy


		for (int i = 0; i < arrayBuffs.Count; i++)
		{
			ArenaBuff x = arrayBuffs[i];
			if (x.CurrentEffect == ArenaSpell.OPCODE_BUFF_RAGE)
			{
				float n_dmg = (float)pdmg;
				n_dmg += n_dmg * x.percent;
				pdmg = (long)n_dmg;
				if (pdmg <= 0) pdmg = 1;
				break;
			}
		}

		if (pAttack != null)
		{
			List<ArenaBuff> arrbf = pAttack.GetBuffList();
			for (int i = 0; i < arrbf.Count; i++)
			{
				ArenaBuff x = arrbf[i];
				if (x.CurrentEffect == ArenaSpell.OPCODE_BUFF_RAGE)
				{
					float n_dmg = (float)pdmg;
					n_dmg += n_dmg * x.percent;
					pdmg = (long)n_dmg;
					if (pdmg <= 0) pdmg = 1;
					break;
				}
			}
		}

		// Walks backwards so RemoveAt does not skip the entry after a removed one.
		for (int i = arrayDeBuffs.Count - 1; i >= 0; i--)
		{
			ArenaBuff x = arrayDeBuffs[i];
			if (x.CurrentEffect == ArenaSpell.OPCODE_DEBUFF_SLEEP)
			{
				arrayDeBuffs.RemoveAt(i);
				x.gameObject.transform.DOScaleY(0.1f, 0.1f).OnComplete(() =>
				{
					Destroy(x.gameObject);
				});
			}
		}

		float res_dmg = pdmg;
		if (res_dmg <= 0)
			res_dmg = 1;

		for (int i = 0; i < arrayBuffs.Count; i++)
		{
			ArenaBuff x = arrayBuffs[i];
			if (x.CurrentEffect == ArenaSpell.OPCODE_BUFF_SHIELD)
			{
				float res_apply = res_dmg * x.percent;
				res_dmg -= res_apply;
				ShowEffect("Shield [Passive]", this, EFFECT_COLOR_GREEN);
				break;
			}
		}
		if (res_dmg <= 0)
			res_dmg = 1;

		// pdmg is kept at least 1 because it, not the reduced res_dmg, is the basis of reflected
		// damage below.
		if (pdmg <= 0)
			pdmg = 1;

		ArenaBuff wkBuf = HasDeBuffOb(ArenaSpell.OPCODE_DEBUFF_WEAKNESS);
		if (wkBuf != null)
		{
			res_dmg += res_dmg * wkBuf.percent;
		}

		//ELEMENT==============
		if (pAttack != null)
		{
			switch (pAttack.element.ToLower())
			{
				case ELEMENT_WIND:
					if (element.Equals(ELEMENT_FIRE))
					{
						float x1 = res_dmg * 0.30f;
						res_dmg += x1;
					}
					if (element.Equals(ELEMENT_WATER))
					{
						float x1 = res_dmg * 0.30f;
						res_dmg -= x1;
					}
					break;
				case ELEMENT_FIRE:
					if (element.Equals(ELEMENT_WATER))
					{
						float x1 = res_dmg * 0.30f;
						res_dmg += x1;
					}
					if (element.Equals(ELEMENT_WIND))
					{
						float x1 = res_dmg * 0.30f;
						res_dmg -= x1;
					}
					break;
				case ELEMENT_WATER:
					if (element.Equals(ELEMENT_WIND))
					{
						float x1 = res_dmg * 0.30f;
						res_dmg += x1;
					}
					if (element.Equals(ELEMENT_FIRE))
					{
						float x1 = res_dmg * 0.30f;
						res_dmg -= x1;
					}
					break;
			}
		}

		// CURSE switches off the passive reductions here, and mystic_shield and heat_burst
		// elsewhere.
		bool hasCurse = HasDeBuff(ArenaSpell.OPCODE_DEBUFF_CURSE);

		if (!hasCurse)
		{
			for (int i = 0; i < arraySpells.Count; i++)
			{
				ArenaSpell px = arraySpells[i];
				if (!px.isPassive)
					continue;

				switch (px.SpellId)
				{
					case "steadfast":
						float hp_perc = (float)hp / (float)hpmax;
						if (hp_perc <= 0.3f)
						{
							float def = res_dmg * px.percent;
							res_dmg -= def;
							ShowEffect("Stead Fast [Passive]", this, EFFECT_COLOR_GREEN);
						}
						break;
					default:
						break;
				}
			}
		}



		// Reflect sends back a share of the post-rage damage, e.g. 0.3 of 140 is 42, applied as
		// damage from this card. It is skipped for self-hits and while this card is itself taking
		// reflected damage; the attacker's inReflect is set around the call so the two cards
		// cannot reflect back and forth.
		for (int i = 0; i < arrayBuffs.Count; i++)
		{
			ArenaBuff x = arrayBuffs[i];
			if (x.CurrentEffect == ArenaSpell.OPCODE_BUFF_REFLECT)
			{
				float shield_reduce = (float)pdmg;

				float res_apply = ((float)pdmg) * x.percent;

				if (pAttack != null)
				{
					if (pAttack.card_uid == card_uid || inReflect)//cannot reflect self
					{
						continue;
					}
					pAttack.inReflect = true;
					pAttack.xdodps((long)res_apply, this);
					pAttack.inReflect = false;
					pAttack.UpdateUi();
					ShowEffect("reflect damage " + (long)res_apply, this, EFFECT_COLOR_GOLD);
				}

				break;
			}
		}

		bool hasCurseX = HasDeBuff(ArenaSpell.OPCODE_DEBUFF_CURSE);

		if (!hasCurseX)
		{
			for (int i = 0; i < arraySpells.Count; i++)
			{
				ArenaSpell px = arraySpells[i];

				// Checks every spell with this id, passive or not. A shield won here only cuts
				// later hits, because this hit's shield step has already run.
				switch (px.SpellId)
				{
					case "mystic_shield":
						if (EW.GetRNG(0.30f, 1f))
						{
							AddBuff(ArenaSpell.OPCODE_BUFF_SHIELD, 2, pAttack, px.percent);
							if (pAttack != null)
							{
								if (pAttack.card_uid != card_uid)
									pAttack.AddDeBuff(ArenaSpell.OPCODE_DEBUFF_BLIND, 2, this);
							}
						}
						break;
					default:
						break;
				}
			}
		}

		// Each side's team object gets the last say on damage before it is applied; the float is
		// truncated when hp is reduced.
		if (isPlayer)
			res_dmg = _arenaBattle.teamPlayer.GetDamageReduction((float)res_dmg);
		else
			res_dmg = _arenaBattle.teamEnemy.GetDamageReduction((float)res_dmg);


		hp -= (long)res_dmg;
		ShowEffect("DMG " + (long)res_dmg, this, EFFECT_COLOR_RED);
		_arenaBattle.PlaySound(_ArenaBattle.SOUND_BLADE1, "Damage taken");

		// The attacker heals a share of the damage actually dealt, at least 1, through Heal, so
		// UNRECOVERABLE on the attacker blocks it.
		if (pAttack != null)
		{
			ArenaBuff lfEffect = pAttack.HasBuffOb(ArenaSpell.OPCODE_BUFF_LIFESTEAL);
			if (lfEffect != null)
			{
				float lifesteal_heal = (float)res_dmg * lfEffect.percent;
				if (lifesteal_heal <= 0)
					lifesteal_heal = 1;
				Debug.Log("dps: " + res_dmg);
				Debug.Log("heal: " + lifesteal_heal);
				pAttack.Heal((long)lifesteal_heal);
			}
		}

		if (HasBuff(ArenaSpell.OPCODE_BUFF_GRAVE))
		{
			if (hp <= 0)
			{
				hp = 1;
			}
		}

		// A death on this card's own turn, such as from a dot, a bomb or a reflected hit, also
		// ends the turn, since no attack will finish it.
		if (hp <= 0)
		{
			OnDead();

			if (_isMyTurn)
				OnAttackFinished();
		}




		UpdateUi();
	}

	/// <summary>
	/// Returns the first spell in the slot, passive or not, or null when the slot is empty.
	/// </summary>
	private ArenaSpell GetSpellBySlot(int slot)
	{
		foreach (ArenaSpell s in arraySpells)
		{
			if (s.slot == slot)
			{
				return s;
			}
		}
		return null;
	}

	/// <summary>
	/// With an extra turn the bar is kept and half the card's speed is added, e.g. 104 + 50 = 154;
	/// otherwise it is emptied. heat_burst runs after the battle tick and the callback, adding its
	/// percent of each ally's own speed to every card in its side's list.
	/// </summary>
	public void OnAttackFinished()
	{
		if (grantExtraTurn)
		{
			grantExtraTurn = false;
			AddAttackBarPercent(0.5f);
		}
		else
		{
			AttackBarUsed();
		}

		_arenaBattle.OnEndTurnTick();

		if (callbackAttackFinished != null)
			callbackAttackFinished(ArenaSpell.BATTLE_SUCCESS);


		bool hasCurse = HasDeBuff(ArenaSpell.OPCODE_DEBUFF_CURSE);

		if (!hasCurse)
		{
			for (int i = 0; i < arraySpells.Count; i++)
			{
				ArenaSpell px = arraySpells[i];
				switch (px.SpellId)
				{
					case "heat_burst":
						if (isPlayer)
						{
							List<ArenaPlayer> arrX = _arenaBattle.GetPlayerListF();
							for (int u = 0; u < arrX.Count; u++)
							{
								ArenaPlayer pd = arrX[u];
								pd.AddAttackBarPercent(px.percent);
							}
						}
						else
						{
							List<ArenaPlayer> arrX = _arenaBattle.GetEnemyListF();
							for (int u = 0; u < arrX.Count; u++)
							{
								ArenaPlayer pd = arrX[u];
								pd.AddAttackBarPercent(px.percent);
							}
						}
						break;
					default:
						break;
				}
			}
		}


	}

	/// <summary>
	/// With REINCARNATION the card stays flagged alive with hp 0 until DoRevive restores 30% of
	/// hpmax one second later; xdodps ignores hits in between. If selectedId points at this card,
	/// it is replaced by a fixed value so no dead card stays selected.
	/// </summary>
	public void OnDead()
	{
		uiSelected.gameObject.SetActive(false);

		ui_dead.SetActive(true);

		AttackBarUsed();

		if (_ArenaBattle.selectedId.Equals(card_uid))
		{
			_ArenaBattle.selectedId = "0xs";
		}

		ArenaBuff recBuf = HasBuffOb(ArenaSpell.OPCODE_BUFF_REINCARNATION);
		if (recBuf != null)
		{
			float hp_percx = (float)hpmax;
			float rc_hp_amount = hp_percx * recBuf.percent;
			Revive((long)rc_hp_amount);
			Debug.Log("## recanation target");
			return;
		}

		RemoveAllBuffs();
		RemoveAllDeBuffs();
		isDead = true;
		SetIsMyTurn(false);

		Debug.Log("on dead: " + card_uid);

		ShowEffect("dead", this, EFFECT_COLOR_RED);
	}

	/// <summary>
	/// Ticks every cooling spell down by one, never below 0, and ends the card's turn flag.
	/// </summary>
	public void OnTurnUsed()
	{

		SetIsMyTurn(false);
		int max = arraySpells.Count;
		for (int i = 0; i < max; i++)
		{
			ArenaSpell s = arraySpells[i];
			if (s.cooldown <= 0) continue;
			if (s.cooldown > 0)
			{
				s.cooldown--;
				if (s.cooldown <= 0)
				{
					s.cooldown = 0;
				}
			}
		}
	}

	/// <summary>
	/// Self-cast buffs spend their first call only clearing isFirst, so a 2-turn self buff lasts
	/// through its casting turn plus two more. Both lists are walked backwards so removals do not
	/// skip entries, and icons are destroyed only after the shrink tween.
	/// </summary>
	public void OnBuffTurnUsed()
	{
		for (int i = arrayBuffs.Count - 1; i >= 0; i--)
		{
			ArenaBuff x = arrayBuffs[i];
			if (x.isFirst)
			{
				x.UpdateUix();
				x.isFirst = false;
			}
			else
			{
				x.duration--;
				if (x.duration <= 0)
				{

					arrayBuffs.RemoveAt(i);
					x.gameObject.transform.DOScaleY(0.1f, buffremovedelay).OnComplete(() =>
					{
						Destroy(x.gameObject);
					});
				}
				else
				{
					x.UpdateUix();
				}
			}
		}


		int baseCount = arrayDeBuffs.Count;

		for (int i = arrayDeBuffs.Count - 1; i >= 0; i--)
		{
			ArenaBuff x = arrayDeBuffs[i];
			x.duration--;
			if (x.duration <= 0)
			{

				arrayDeBuffs.RemoveAt(i);
				x.gameObject.transform.DOScaleY(0.1f, debuffremovedelay).OnComplete(() =>
				{
					Destroy(x.gameObject);
				});
			}
			else
			{
				x.UpdateUix();
			}
		}


	}
	/// <summary>
	/// Clamps at hpmax and does not check isDead.
	/// </summary>
	public void Heal(long pAmount)
	{
		if (HasDeBuff(ArenaSpell.OPCODE_DEBUFF_UNRECOVERABLE))
		{
			Debug.Log("can't heal!");
			ShowEffect("heal blocked!", this, EFFECT_COLOR_RED);
			return;
		}

		hp += pAmount;
		if (hp >= hpmax)
		{
			hp = hpmax;
		}
		arenaEffects.ShowHealEffect(this.gameObject);
		ShowEffect("heal +" + pAmount, this, EFFECT_COLOR_GREEN);


		UpdateUi();
	}

	public void Revive(long pHp)
	{
		StartCoroutine(DoRevive(pHp));
	}

	/// <summary>
	/// Waits one frame plus one second. A pHp of 0 means full health, and any value is capped at
	/// hpmax: 30% of 1000 restores 300. Buffs and debuffs are cleared after revival, so none carry
	/// over.
	/// </summary>
	IEnumerator DoRevive(long pHp)
	{
		yield return null;
		yield return new WaitForSeconds(1f);

		hp = pHp;
		if (pHp == 0)
			hp = hpmax;

		if (hp >= hpmax)
		{
			hp = hpmax;
		}

		isDead = false;
		ui_dead.SetActive(false);

		UpdateUi();
		RemoveAllBuffs();
		RemoveAllDeBuffs();

		Debug.Log("revive player");
		ShowEffect("revive!", this, EFFECT_COLOR_GREEN);
	}

	/// <summary>
	/// Returns how many buffs were removed; every icon is shrunk and destroyed like an expired
	/// debuff.
	/// </summary>
	public int RemoveAllBuffs()
	{
		int i = 0;
		for (int ix = arrayBuffs.Count - 1; ix >= 0; ix--)
		{
			ArenaBuff x = arrayBuffs[ix];

			arrayBuffs.RemoveAt(ix);
			x.gameObject.transform.DOScaleY(0.1f, debuffremovedelay).OnComplete(() =>
			{
				Destroy(x.gameObject);
			});
			i++;
		}

		return i;
	}

	public int RemoveAllDeBuffs()
	{
		int i = 0;
		for (int ix = arrayDeBuffs.Count - 1; ix >= 0; ix--)
		{
			ArenaBuff x = arrayDeBuffs[ix];

			arrayDeBuffs.RemoveAt(ix);
			x.gameObject.transform.DOScaleY(0.1f, debuffremovedelay).OnComplete(() =>
			{
				Destroy(x.gameObject);
			});
			i++;
		}

		return i;
	}

	/// <summary>
	/// Strips up to pAm buffs from the end of the list, i.e. the most recently added first; zero or
	/// less removes none.
	/// </summary>
	public void RemoveBuffsByAmount(int pAm)
	{
		int i = 0;
		for (int ix = arrayBuffs.Count - 1; ix >= 0; ix--)
		{
			if (i >= pAm)
				break;

			ArenaBuff x = arrayBuffs[ix];

			arrayBuffs.RemoveAt(ix);
			x.gameObject.transform.DOScaleY(0.1f, debuffremovedelay).OnComplete(() =>
			{
				Destroy(x.gameObject);
			});
			i++;
		}
	}

	public void PutAllSpellsCd()
	{
		foreach (ArenaSpell s in arraySpells)
		{
			s.cooldown = s.maxCooldown;
		}
	}

	/// <summary>
	/// Target cooldown is floor(maxCooldown * pPercent), limited to between 1 and maxCooldown, and
	/// it only ever raises the current cooldown. Example: max 5 with 0.5 gives 2, so a spell at 0
	/// goes to 2 and one at 3 stays 3; 0.1 gives 0, raised to 1. Spells with maxCooldown 0 are
	/// skipped.
	/// </summary>
	public void PutAllSpellsCdByPercent(float pPercent, bool keepHigher)
	{

		foreach (ArenaSpell s in arraySpells)
		{
			if (s.maxCooldown <= 0)
				continue;

			float calculateAm = s.maxCooldown * pPercent;
			float resultAm = Mathf.FloorToInt(calculateAm);
			if (resultAm >= s.maxCooldown)
				resultAm = s.maxCooldown;

			if (resultAm <= 1)
				resultAm = 1;
			if (s.cooldown >= resultAm)
				continue;

			s.cooldown = resultAm;
		}
	}

	public GameObject designTextRed;
	public GameObject designTextGray;
	public GameObject designTextGold;
	public GameObject designTextGreen;
	/// <summary>
	/// Only queues the text on this card's queue; pPlayer decides which card it floats over, and
	/// null drops it.
	/// </summary>
	public void ShowEffect(string pText, ArenaPlayer pPlayer, int pColorType)
	{
		if (pPlayer == null)
			return;

		FTextHolder tx = new FTextHolder();
		tx.player = pPlayer;
		tx.text = pText;
		tx.pColor = pColorType;

		arrayTextOrders.Enqueue(tx);
	}

	/// <summary>
	/// Clones the template for the colour and writes the upper-cased text into its child named
	/// "text". The clone grows from 0.3 to 1.3 in 0.4s while rising 50 units over 0.7s, and is
	/// destroyed when the longer of the two tweens ends.
	/// </summary>
	IEnumerator DoShowEffect(string pText, ArenaPlayer pPlayer, int pColorType)
	{
		yield return null;
		GameObject ob = null;
		TextMeshProUGUI text1 = null;
		switch (pColorType)
		{
			case EFFECT_COLOR_GOLD:
				ob = Instantiate(designTextGold) as GameObject;
				text1 = ob.transform.Find("text").GetComponent<TextMeshProUGUI>();
				break;
			case EFFECT_COLOR_GRAY:
				ob = Instantiate(designTextGray) as GameObject;
				text1 = ob.transform.Find("text").GetComponent<TextMeshProUGUI>();
				break;
			case EFFECT_COLOR_GREEN:
				ob = Instantiate(designTextGreen) as GameObject;
				text1 = ob.transform.Find("text").GetComponent<TextMeshProUGUI>();
				break;
			case EFFECT_COLOR_RED:
				ob = Instantiate(designTextRed) as GameObject;
				text1 = ob.transform.Find("text").GetComponent<TextMeshProUGUI>();
				break;
			default:
				ob = Instantiate(designTextGray) as GameObject;
				text1 = ob.transform.Find("text").GetComponent<TextMeshProUGUI>();
				break;
		}

		ob.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
		ob.SetActive(true);

		text1.text = pText.ToUpper();

		ob.transform.SetParent(pPlayer.gameObject.transform, false);
		ob.transform.localPosition = new Vector3(0, 0, 0);

		var mySequence = DOTween.Sequence();

		// Scale the text up
		mySequence.Append(ob.transform.DOScale(1.3f, 0.4f));

		// Move it up at the same time
		mySequence.Join(ob.transform.DOLocalMoveY(50.01f, 0.7f, false));

		yield return mySequence.WaitForCompletion();
		Destroy(ob);

	}

	void UseRune()
	{

	}
}
