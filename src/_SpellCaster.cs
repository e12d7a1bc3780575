/*
 * CastSpell starts DoCast as a coroutine on this component. DoCast takes its targets once up front
 * from the _ArenaBattle: foes, allies, a replacement target and the ally with the lowest hp
 * fraction. It then shows the spell name and runs one case of a switch on SpellId. Hit and HitAll
 * share the lastCrit field, which a multi-hit case reads right after each hit. The Buff and Debuff
 * helpers skip null or dead units, so table rows call them without checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Casts the active arena spells (every FSpellInfo spell but "normal" and the passives) for
/// ArenaPlayer.doAtk. Each spell is one row of the table in DoCast, built from a few steps: Hit /
/// HitAll (damage through the target's defence), Buff / Debuff (ArenaSpell opcodes), Heal, attack
/// bar and cooldown changes. The level values come from the spell (percent, maxCooldown). The
/// spell's cooldown is set to its maximum and done(BATTLE_SUCCESS) is called once the cast has
/// resolved.
/// </summary>
public class _SpellCaster : MonoBehaviour
{
	/// <summary>
	/// Projectile template of the ranged spells: an ArenaProjectile flies a copy to the target.
	/// </summary>
	public GameObject projectileDesign;

	/// <summary>
	/// The _ArenaBattle on the same GameObject, found in Awake. It supplies targets, sound, screen
	/// shake and the projectile canvas.
	/// </summary>
	private _ArenaBattle battle;
	/// <summary>
	/// Set by Hit: true only when the most recent Hit call landed a critical.
	/// </summary>
	private bool lastCrit;

	/// <summary>
	/// Short aliases for the ArenaSpell buff opcodes, passed to Buff and BuffAll.
	/// </summary>
	const int DMGUP = ArenaSpell.OPCODE_BUFF_DAMAGEUP, DEFUP = ArenaSpell.OPCODE_BUFF_DEFENCEUP,
		LIFESTEAL = ArenaSpell.OPCODE_BUFF_LIFESTEAL, CRITUP = ArenaSpell.OPCODE_BUFF_CRITUP,
		IMMUNITY = ArenaSpell.OPCODE_BUFF_IMMUNITY, INVINCIBLE = ArenaSpell.OPCODE_BUFF_INVINCIBLE,
		RAGE = ArenaSpell.OPCODE_BUFF_RAGE, REINCARNATION = ArenaSpell.OPCODE_BUFF_REINCARNATION;
	/// <summary>
	/// Aliases for the debuff opcodes, passed to Debuff and DebuffAll; Missed also looks up BLIND.
	/// </summary>
	const int STUN = ArenaSpell.OPCODE_DEBUFF_STUN, FREEZE = ArenaSpell.OPCODE_DEBUFF_FREEZE,
		DOT = ArenaSpell.OPCODE_DEBUFF_DOT, BOMB = ArenaSpell.OPCODE_DEBUFF_BOMB,
		UNRECOVERABLE = ArenaSpell.OPCODE_DEBUFF_UNRECOVERABLE, BLIND = ArenaSpell.OPCODE_DEBUFF_BLIND,
		DMGDOWN = ArenaSpell.OPCODE_DEBUFF_DAMAGEDOWN, DEFDOWN = ArenaSpell.OPCODE_DEBUFF_DEFENCEDOWN,
		CURSE = ArenaSpell.OPCODE_DEBUFF_CURSE, SILENCE = ArenaSpell.OPCODE_DEBUFF_SILENCE,
		WEAKNESS = ArenaSpell.OPCODE_DEBUFF_WEAKNESS;

	void Awake()
	{
		battle = GetComponent<_ArenaBattle>();
		projectileDesign.SetActive(false);
	}

	public void CastSpell(ArenaSpell spell, ArenaPlayer caster, ArenaPlayer target, Action<int> done)
	{
		// Cooldown and use count change before the coroutine starts, so they apply even if the
		// cast stops early.
		spell.cooldown = spell.maxCooldown;
		spell.timesUsed++;
		StartCoroutine(DoCast(spell, caster, target, done));
	}

	IEnumerator DoCast(ArenaSpell spell, ArenaPlayer c, ArenaPlayer t, Action<int> done)
	{
		float p = spell.percent;
		// Both lists are taken once, before any damage, so a unit that dies mid-cast stays in
		// them. Hit, HitAll, Buff and Debuff check isDead before acting.
		List<ArenaPlayer> foes = battle.GetTargets(c.isPlayer, 99);
		List<ArenaPlayer> allies = battle.GetTargets(!c.isPlayer, 99);
		// A missing, dead or same-side target is replaced by the first foe, or by the caster when
		// no foe is left.
		if (t == null || t.isDead || t.isPlayer == c.isPlayer)
			t = foes.Count > 0 ? foes[0] : c;
		// weakest has the lowest hp/hpmax: 300/1000 (0.3) beats 500/800 (0.625). Max(1, hpmax)
		// avoids dividing by zero, and the caster stands in for an empty list.
		ArenaPlayer weakest = allies.Count > 0 ? allies.OrderBy(a => (float)a.hp / Mathf.Max(1f, a.hpmax)).First() : c;

		// Rich-text tags are stripped from the name, so "<b>Remedy</b>" shows as "Remedy".
		c.ShowEffect(System.Text.RegularExpressions.Regex.Replace(spell.SpellName, "<.*?>", string.Empty), c, ArenaPlayer.EFFECT_COLOR_GOLD);
		battle.PlaySound(_ArenaBattle.SOUND_BLADE1, "Spell");

		switch (spell.SpellId)
		{
		// ---- damage, single target
		case "deadly_spear":	yield return StartCoroutine(Hit(c, t, 1.2f, 0f, p)); break;
		// Here p is the damage factor itself; DMGDOWN then has a fixed 50% roll.
		case "maelstrom":		yield return StartCoroutine(Hit(c, t, p)); if (Chance(0.5f)) Debuff(c, t, DMGDOWN, 2); break;
		case "lunar_bolt":		yield return StartCoroutine(Hit(c, t, p, 0f, 0f, true)); DebuffAll(c, foes, CURSE, 1); break;
		// Deals the caster's missing hp raw, without getAtkTotal or Missed. With hpmax 5000 and hp
		// 1200 that is 3800; a full-hp caster deals 0, which Damage raises to 1. A kill grants an
		// extra turn.
		case "fatal_shot":
			yield return StartCoroutine(c.doPlayAttackType1(t));
			Damage(c, t, c.hpmax - c.hp);
			if (t.hp <= 0)
			{
				c.grantExtraTurn = true;
				c.ShowEffect("Extra turn!", c, ArenaPlayer.EFFECT_COLOR_GOLD);
			}
			break;

		// ---- damage with a debuff chance
		case "solid_orb":		yield return StartCoroutine(c.doPlayAttackType1(c)); Buff(c, c, DEFUP, 2); Buff(c, c, CRITUP, 2); if (Chance(p)) Debuff(c, t, CURSE, 1); break;
		// Each of the three hits rolls its own crit at p. lastCrit is read right after that hit,
		// so only critical hits add DOT and STUN.
		case "triple_attack":
			for (int i = 0; i < 3; i++)
			{
				yield return StartCoroutine(Hit(c, t, 0.5f, 0f, p));
				if (lastCrit) { Debuff(c, t, DOT, 1); Debuff(c, t, STUN, 1); }
			}
			break;
		// Four hits at 0.4 atk (1.6 in all before defence). Each is followed by its own DEFDOWN
		// roll, which Debuff skips on a dead target.
		case "crushing_stones":
			for (int i = 0; i < 4; i++)
			{
				yield return StartCoroutine(Hit(c, t, 0.4f));
				if (Chance(p)) Debuff(c, t, DEFDOWN, 2);
			}
			break;
		// The bonus is def times p, added before defence: def 800 and p 0.5 add 400 to each of the
		// two hits.
		case "heavy_smash":
			for (int i = 0; i < 2; i++)
			{
				yield return StartCoroutine(Hit(c, t, 0.75f, c.def * p));
				if (Chance(0.3f)) Debuff(c, t, STUN, 1);
			}
			break;
		// LIFESTEAL goes on the caster before the two hits. Each hit's factor is 0.5 × (1 + p),
		// which is 0.6 at p = 0.2.
		case "vampiric_rush":
			Buff(c, c, LIFESTEAL, 3);
			for (int i = 0; i < 2; i++)
				yield return StartCoroutine(Hit(c, t, 0.5f * (1f + p)));
			break;
		// This case and the two below add 10% of the caster's hpmax before defence. They differ
		// only in factor and in the debuff rolled at p.
		case "charge_attack":	yield return StartCoroutine(Hit(c, t, 0.5f, c.hpmax * 0.1f)); if (Chance(p)) Debuff(c, t, STUN, 1); break;
		case "oversoul":		yield return StartCoroutine(Hit(c, t, 1f, 0f, 0f, true)); if (Chance(p)) Debuff(c, t, BLIND, 2); break;
		case "magma_burst":		yield return StartCoroutine(Hit(c, t, 1f, c.hpmax * 0.1f)); if (Chance(p)) Debuff(c, t, DEFDOWN, 2); break;
		case "hostile_strike":	yield return StartCoroutine(Hit(c, t, 1f, c.hpmax * 0.1f)); if (Chance(p)) Debuff(c, t, STUN, 1); break;
		// The buffs and the SILENCE roll come after all four hits, so they apply even if every hit
		// missed.
		case "unholy_wand":
			for (int i = 0; i < 4; i++)
				yield return StartCoroutine(Hit(c, t, 0.4f));
			Buff(c, c, INVINCIBLE, 1);
			Buff(c, c, IMMUNITY, 2);
			if (Chance(p)) Debuff(c, t, SILENCE, 2);
			break;

		// ---- damage to all enemies
		case "angry_roar":		yield return StartCoroutine(HitAll(c, foes, 1f, c.hpmax * p)); DebuffAll(c, foes, DMGDOWN, 2); break;
		// As in angry_roar, p scales a bonus rather than the factor: hpmax 4000 and p 0.1 add 400
		// to the hit on each foe.
		case "arcane_shower":	yield return StartCoroutine(HitAll(c, foes, 1f, c.hpmax * p)); DebuffAll(c, foes, WEAKNESS, 2); break;
		case "mystic_frenzy":
			yield return StartCoroutine(HitAll(c, foes, 2.2f));
			foreach (ArenaPlayer f in foes) if (Chance(p)) f.ReduceAttackBarByPercent(0.25f);
			break;
		// Because && stops at the first false, buffs are stripped only on a successful roll. STUN
		// follows only when RemoveAllBuffs returns more than zero.
		case "disruption_rain":
			yield return StartCoroutine(HitAll(c, foes, 1f));
			foreach (ArenaPlayer f in foes) if (!f.isDead && Chance(p) && f.RemoveAllBuffs() > 0) Debuff(c, f, STUN, 1);
			break;
		case "aura_of_storm":
			yield return StartCoroutine(HitAll(c, foes, 1f));
			foreach (ArenaPlayer f in foes) { Debuff(c, f, DMGDOWN, 2); if (Chance(p)) Debuff(c, f, BLIND, 2); }
			break;
		// Factor 0 leaves only def × p: def 1000 and p 0.8 give 800 before defence. Each foe then
		// has a 50% roll for ReduceAttackBarByPercent(1f) and gets FREEZE.
		case "chaos_storm":
			yield return StartCoroutine(HitAll(c, foes, 0f, c.def * p));
			foreach (ArenaPlayer f in foes) { if (Chance(0.5f)) f.ReduceAttackBarByPercent(1f); Debuff(c, f, FREEZE, 1); }
			break;

		// ---- cooldown change
		case "time_dilation":
			yield return StartCoroutine(HitAll(c, foes, 1f));
			foreach (ArenaPlayer f in foes) if (!f.isDead) { f.PutAllSpellsCdByPercent(p, true); f.ShowEffect("Cooldown!", f, ArenaPlayer.EFFECT_COLOR_GRAY); }
			break;

		// ---- debuffs on all enemies
		case "obliteration":
			// No hit here: only the animation runs, aimed at the caster.
			yield return StartCoroutine(c.doPlayAttackType1(c));
			DebuffAll(c, foes, BOMB, 2); DebuffAll(c, foes, DOT, 2); DebuffAll(c, foes, CURSE, 1);
			break;
		case "soul_eater":
			yield return StartCoroutine(c.doPlayAttackType1(c));
			// RAGE goes on allies and foes alike, then DEFDOWN on foes.
			BuffAll(c, allies, RAGE, 2); BuffAll(c, foes, RAGE, 2); DebuffAll(c, foes, DEFDOWN, 2);
			break;
		case "divine_soul":
			yield return StartCoroutine(c.doPlayAttackType1(c));
			// Four picks with replacement, so one foe can be picked several times. Range(0, 4)
			// gives 0 to 3, one case each. The Count check keeps an empty list from being indexed.
			for (int i = 0; i < 4 && foes.Count > 0; i++)
			{
				ArenaPlayer f = foes[UnityEngine.Random.Range(0, foes.Count)];
				switch (UnityEngine.Random.Range(0, 4))
				{
				case 0: f.RemoveBuffsByAmount(1); f.ShowEffect("Buff removed", f, ArenaPlayer.EFFECT_COLOR_GRAY); break;
				case 1: Debuff(c, f, STUN, 1); break;
				case 2: Debuff(c, f, DEFDOWN, 2); break;
				default: Debuff(c, f, UNRECOVERABLE, 2); break;
				}
			}
			foreach (ArenaPlayer a in allies) a.AddAttackBarPercent(p);
			break;

		// ---- heals
		case "remedy":
			// Only weakest is cleansed. A caster who is also weakest heals once: p 0.3 on hpmax
			// 2000 heals 600.
			weakest.RemoveAllDeBuffs();
			c.Heal((long)(c.hpmax * p));
			if (weakest != c) weakest.Heal((long)(weakest.hpmax * p));
			break;
		// Every ally heals by p of its hpmax. Then weakest, chosen before these heals, gets a
		// further 20%.
		case "healing_tide":
			foreach (ArenaPlayer a in allies) a.Heal((long)(a.hpmax * p));
			weakest.Heal((long)(weakest.hpmax * 0.2f));
			break;
		case "arcane_aura":		weakest.Heal((long)(weakest.hpmax * p)); BuffAll(c, allies, REINCARNATION, 1); break;

		// ---- buffs on all allies, cleanses
		case "hunter":			BuffAll(c, allies, DMGUP, 3); BuffAll(c, allies, CRITUP, 3); break;
		case "tranquility":		BuffAll(c, allies, INVINCIBLE, 1); BuffAll(c, allies, IMMUNITY, 2); break;
		case "angel_of_protection":	weakest.RemoveAllDeBuffs(); Buff(c, weakest, INVINCIBLE, 1); break;
		case "wind_of_change":
			foreach (ArenaPlayer x in allies.Concat(foes)) { x.RemoveAllBuffs(); x.RemoveAllDeBuffs(); }
			foreach (ArenaPlayer a in allies) a.AddAttackBarPercent(p);
			break;

		// ---- anything else (a passive or an unknown id) strikes like a normal attack
		default:				yield return StartCoroutine(Hit(c, t, 0.9f)); break;
		}

		// Every path through the switch ends here, and done receives only BATTLE_SUCCESS, after a
		// 0.3 s pause.
		c.UpdateUi();
		yield return new WaitForSeconds(0.3f);
		done(ArenaSpell.BATTLE_SUCCESS);
	}

	/// <summary>
	/// The single roll point for crits, debuff odds and blindness; it passes p against 1 to
	/// EW.GetRNG.
	/// </summary>
	bool Chance(float p)
	{
		return EW.GetRNG(p, 1f);
	}

	void Buff(ArenaPlayer c, ArenaPlayer who, int code, int turns)
	{
		if (who != null && !who.isDead) who.AddBuff(code, turns, c);
	}

	void Debuff(ArenaPlayer c, ArenaPlayer who, int code, int turns)
	{
		if (who != null && !who.isDead) who.AddDeBuff(code, turns, c);
	}

	void BuffAll(ArenaPlayer c, List<ArenaPlayer> who, int code, int turns)
	{
		foreach (ArenaPlayer x in who) Buff(c, x, code, turns);
	}

	void DebuffAll(ArenaPlayer c, List<ArenaPlayer> who, int code, int turns)
	{
		foreach (ArenaPlayer x in who) Debuff(c, x, code, turns);
	}

	/// <summary>
	/// One hit: the caster charges (or shoots) at the target; (atk*factor + bonus) goes through the
	/// caster's buffs and the target's defence. crit is the chance of a 1.5x critical (lastCrit).
	/// A blinded caster may miss, as with the normal attack.
	/// </summary>
	IEnumerator Hit(ArenaPlayer c, ArenaPlayer t, float factor, float bonus = 0f, float crit = 0f, bool ranged = false)
	{
		// Reset first, so an early return (dead unit or miss) never leaves an older crit flag set.
		lastCrit = false;
		if (t == null || t.isDead || c.isDead)
			yield break;
		if (ranged)
			yield return StartCoroutine(Shoot(c, t));
		else
			yield return StartCoroutine(c.doPlayAttackType1(t));
		// A miss ends the hit after the animation, with no damage, crit or pause.
		if (Missed(c))
			yield break;
		// atk 1000, factor 0.5 and bonus 200 pass 700 to getAtkTotal. A crit then turns an
		// adjusted 600 into 900.
		long dmg = c.getAtkTotal(t, true, (long)(c.atk * factor + bonus));
		if (crit > 0f && Chance(crit))
		{
			lastCrit = true;
			dmg = (long)(dmg * 1.5f);
			t.ShowEffect("Critical!", t, ArenaPlayer.EFFECT_COLOR_GOLD);
		}
		Damage(c, t, dmg);
		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator HitAll(ArenaPlayer c, List<ArenaPlayer> foes, float factor, float bonus = 0f)
	{
		// One self-aimed animation covers the whole volley. Missed is rolled per foe, so a blinded
		// caster may hit some foes and not others, and the screen shakes even when all attacks
		// miss.
		yield return StartCoroutine(c.doPlayAttackType1(c));
		foreach (ArenaPlayer f in foes)
		{
			if (f.isDead || c.isDead || Missed(c))
				continue;
			Damage(c, f, c.getAtkTotal(f, true, (long)(c.atk * factor + bonus)));
		}
		battle.ShakeScreen();
		yield return new WaitForSeconds(0.1f);
	}

	bool Missed(ArenaPlayer c)
	{
		// Without BLIND the caster never misses. With it, a successful roll at the debuff's
		// percent means a hit.
		ArenaBuff blind = c.HasDeBuffOb(BLIND);
		if (blind == null || Chance(blind.percent))
			return false;
		c.ShowEffect("Miss", c, ArenaPlayer.EFFECT_COLOR_GOLD);
		return true;
	}

	void Damage(ArenaPlayer c, ArenaPlayer t, long dmg)
	{
		// Damage below 1 becomes 1.
		t.xdodps(dmg < 1 ? 1 : dmg, c);
		if (c.arenaEffects != null)
			c.arenaEffects.ShowImpactEffect(t.gameObject);
		t.PlayAttacked1();
		t.UpdateUi();
		c.UpdateUi();
	}

	/// <summary>
	/// Flies the projectile template from the caster to the target; gives up after 1.5 s.
	/// </summary>
	IEnumerator Shoot(ArenaPlayer c, ArenaPlayer t)
	{
		// Set by the projectile's callback, which ignores the int it receives.
		bool arrived = false;
		GameObject ob = Instantiate(projectileDesign);
		ob.SetActive(true);
		ob.transform.SetParent(battle.passCanvassub.transform, false);
		ob.transform.position = c.transform.position;
		ob.GetComponent<ArenaProjectile>().SetTarget(t.transform, delegate (int r) { arrived = true; });
		// Waits one frame at a time until arrival or 1.5 s pass. Only a copy that timed out is
		// destroyed here.
		float until = Time.time + 1.5f;
		while (!arrived && Time.time < until)
			yield return null;
		if (!arrived && ob != null)
			Destroy(ob);
	}
}
