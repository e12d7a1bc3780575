/*
 * Opens real arena fights to test one spell of each kind. Fight seeds player 1's first attack card
 * with the spell and plays normal attacks on other turns until that card's turn; Cast presses a
 * slot and attacks while collecting floating texts on each engine tick. Assertions read the live
 * ArenaPlayer components and their buff and debuff lists, and each test disposes the game Fight
 * returns with a using block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests;

/// <summary>
/// Arena spells, one per family: a real fight opened from the Battle tab (battle_start), the player's
/// first attack card holding the spell in its slot 2; on that card's turn the player taps slot 2 and attacks,
/// and the test reads the cards (ArenaPlayer) and the floating texts that showed.
/// </summary>
public class SpellTests
{
	/// <summary>
	/// Short names for the effect opcodes compared against ArenaBuff.CurrentEffect.
	/// </summary>
	const int DMGUP = ArenaSpell.OPCODE_BUFF_DAMAGEUP, CRITUP = ArenaSpell.OPCODE_BUFF_CRITUP, DEFDOWN = ArenaSpell.OPCODE_DEBUFF_DEFENCEDOWN;

	/// <summary>
	/// Living cards on one side, the player's when mine is true; dead cards are left out, so counts
	/// fall as cards die.
	/// </summary>
	static ArenaPlayer[] Cards(bool mine) => Object.FindObjectsOfType<ArenaPlayer>().Where(p => p.isPlayer == mine && !p.isDead).ToArray();

	/// <summary>
	/// Host.Get throws ArgumentException for a path it cannot find, which this turns into false.
	/// </summary>
	static bool Active(TestGame g, string path) { try { g.Host.Get(path); return true; } catch (System.ArgumentException) { return false; } }

	/// <summary>Opens the fight and runs it (normal attacks for other cards) until the spell's card has its turn.</summary>
	static (TestGame, ArenaPlayer) Fight(string spellId, int level = 1, bool twoCards = false, System.Action<GameServer.World> setup = null)
	{
		// The setup puts the spell in Spells[0] of the first attack card, which Cast reaches
		// through btnSlot2, raises that card to level 20 and, with twoCards, fills the second
		// attack slot with the player's second card, all before any extra setup.
		var game = ArenaTests.Arena(w =>
		{
			var p = w.FindPlayer(1);
			var a = w.ArenaOf(p);
			a.Atk[0].Spells[0] = w.GiveSpell(p, spellId, level).Uid;
			w.FindCard(p, a.Atk[0].CardUid).Level = 20; // sturdy enough to live to its first turn
			if (twoCards) a.Atk[1].CardUid = w.CardsOf(p).Skip(1).First().Uid;
			setup?.Invoke(w);
		});
		game.Host.Command("click Arena/sceneBattleList/contentBody/rowDesign(Clone)/ButtonFight");
		// The wait lets the battle scene load and the fight begin before turns are read.
		game.Host.Command("wait 6");
		// Up to 100 steps: with no player card on turn or the attack panel hidden, time moves on
		// half a second; a player card on turn without the spell attacks normally; past 100 steps
		// the exception ends the test.
		for (int i = 0; i < 100; i++)
		{
			var turn = Cards(true).FirstOrDefault(c => c.getIsMyTurn());
			if (turn == null || !Active(game, "Battle/attackUi")) { game.Host.Command("wait 0.5"); continue; }
			if (turn.GetPlayerSpellList().Any(s => s.SpellId == spellId)) return (game, turn);
			game.Host.Command("call _ArenaBattle.DoAttack");
		}
		throw new System.Exception("the spell's card never got its turn");
	}

	/// <summary>Taps slot 2 and attacks; answers the floating texts that showed meanwhile.</summary>
	static List<string> Cast(TestGame game, float wait = 0.5f, string slot = "btnSlot2")
	{
		var shown = new List<string>();
		// Keeps each distinct text once from every TextMeshProUGUI under a parent whose name
		// starts with designText, so a text seen on many ticks is listed once.
		void Collect()
		{
			foreach (var t in Object.FindObjectsOfType<TMPro.TextMeshProUGUI>())
				if (t.transform.parent != null && t.transform.parent.name.StartsWith("designText") && !shown.Contains(t.text)) shown.Add(t.text);
		}
		// Collect is hooked before the click and unhooked after the wait, so it gathers only texts
		// that appear during this cast, even ones that vanish before it returns.
		EngineLoop.Tick += Collect;
		game.Host.Command("click Battle/" + slot);
		game.Host.Command("call _ArenaBattle.DoAttack");
		// The invariant culture writes 0.5 with a dot whatever the machine's locale.
		game.Host.Command("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
		EngineLoop.Tick -= Collect;
		return shown;
	}

	static int[] Effects(IEnumerable<ArenaBuff> l) => l.Select(b => b.CurrentEffect).ToArray();

	[Fact]
	public void DamageSpellHitsTheTargetAndGoesOnCooldown()
	{
		var (game, me) = Fight("deadly_spear");
		using (game)
		{
			// The after-sum covers every enemy, dead or not, so a card killed by the spell still
			// counts toward the drop.
			long before = Cards(false).Sum(c => c.hp);
			var shown = Cast(game);
			Assert.True(Object.FindObjectsOfType<ArenaPlayer>().Where(c => !c.isPlayer).Sum(c => c.hp) < before);
			Assert.Contains(shown, t => t.StartsWith("DMG "));
			Assert.True(me.GetPlayerSpellList().Single(s => s.SpellId == "deadly_spear").cooldown > 0);
		}
	}

	[Fact]
	public void DamageWithADebuffChanceLandsTheDebuff()
	{
		var (game, me) = Fight("magma_burst");
		using (game)
		{
			// A percent of 1 makes the debuff land every time; the highest-hp enemy is selected as
			// the target, the one most able to outlive the hit.
			me.GetPlayerSpellList().Single(s => s.SpellId == "magma_burst").percent = 1f;
			var hit = Cards(false).OrderByDescending(c => c.hp).First();
			hit.OnSelectCard();
			Cast(game);
			Assert.True(hit.hp < hit.hpmax);
			Assert.Contains(DEFDOWN, Effects(hit.GetDeBuffList()));
			// The debuff must be in the card's list and also shown as an ArenaBuff under its buff
			// holder.
			Assert.Contains(hit.BuffHolderUi.GetComponentsInChildren<ArenaBuff>(), b => b.CurrentEffect == DEFDOWN);
		}
	}

	[Fact]
	public void HealSpellHealsTheAllies()
	{
		var (game, me) = Fight("healing_tide");
		using (game)
		{
			// Dropping hp to a quarter leaves room to heal; the text expected is 20% of max hp cut
			// to long, so a max hp of 1000 gives HEAL +200.
			me.hp = me.hpmax / 4;
			var shown = Cast(game);
			Assert.Contains("HEAL +" + (long)(me.hpmax * 0.2f), shown);
		}
	}

	[Fact]
	public void BuffSpellBuffsEveryAlly()
	{
		var (game, me) = Fight("hunter", twoCards: true);
		using (game)
		{
			// The 3-second wait lets both allies get their buffs, each holding damage up then crit
			// up in that order.
			var shown = Cast(game, 3f);
			Assert.Equal(2, Cards(true).Length);
			foreach (var ally in Cards(true)) Assert.Equal(new[] { DMGUP, CRITUP }, Effects(ally.GetBuffList()));
			Assert.Contains("CRIT UP", shown);
		}
	}

	[Fact]
	public void CleanseSpellRemovesTheDebuffs()
	{
		var (game, me) = Fight("remedy");
		using (game)
		{
			// The debuff is put on the caster directly, so the cleanse must empty a list known to
			// hold one entry.
			me.AddDeBuff(DEFDOWN, 3, null);
			Assert.Single(me.GetDeBuffList());
			Cast(game);
			Assert.Empty(me.GetDeBuffList());
		}
	}

	[Fact]
	public void AttackBarSpellFillsTheAlliesBars()
	{
		var (game, me) = Fight("wind_of_change", twoCards: true);
		using (game)
		{
			var ally = Cards(true).Single(c => c != me);
			float before = ally.attackBarCurrent;
			Cast(game);
			// The ally's bar must rise by at least 30% of its speed; >= allows for the bar's own
			// growth during the wait.
			Assert.True(ally.attackBarCurrent >= before + ally.cardspeed * 0.3f);
		}
	}

	[Fact]
	public void CooldownSpellPutsTheEnemiesSpellsOnCooldown()
	{
		// Level 5 and an extra spell on the enemy's second defence card give at least one enemy
		// spell a cooldown to raise; zeroing all enemy cooldowns first means any cooldown of 1 or
		// more came from the cast.
		var (game, me) = Fight("time_dilation", level: 5, setup: w =>
		{
			var aria = w.FindPlayer(2);
			w.ArenaOf(aria).Def[1].Spells[1] = w.GiveSpell(aria, "deadly_spear").Uid;
		});
		using (game)
		{
			var foes = Cards(false);
			foreach (var s in foes.SelectMany(c => c.GetPlayerSpellList())) s.cooldown = 0;
			Cast(game);
			// Only spells with maxCooldown above zero are checked, skipping spells that have no
			// cooldown.
			var spells = foes.Where(c => !c.isDead).SelectMany(c => c.GetPlayerSpellList()).Where(s => s.maxCooldown > 0).ToList();
			Assert.NotEmpty(spells);
			Assert.All(spells, s => Assert.True(s.cooldown >= 1));
		}
	}

	/// <summary>A card whose buffs are blocked gets none, and the "Buffs Blocked" text shows over that card.</summary>
	[Fact]
	public void BlockedBuffsShowOverTheBlockedCard()
	{
		var (game, me) = Fight("hunter", twoCards: true);
		using (game)
		{
			var ally = Cards(true).Single(c => c != me);
			// The blocking debuff goes on the second card only, and Watch reads that card's
			// designTextGray children on every tick while the cast runs.
			ally.AddDeBuff(ArenaSpell.OPCODE_DEBUFF_BUFFSBLOCKED, 3, null);
			var over = new List<string>();
			void Watch() { foreach (Transform t in ally.transform) if (t.name.StartsWith("designTextGray")) over.Add(Player.Host.TextOf(t.Find("text").gameObject)); }
			EngineLoop.Tick += Watch;
			Cast(game, 3f);
			EngineLoop.Tick -= Watch;
			Assert.Empty(ally.GetBuffList());
			Assert.Contains("BUFFS BLOCKED", over);
		}
	}

	/// <summary>The normal attack deals 90% of the attack (same element on both sides, no buffs).</summary>
	[Fact]
	public void NormalAttackDealsNinetyPercent()
	{
		var (game, me) = Fight("deadly_spear", setup: w =>
		{
			var aria = w.FindPlayer(2);
			string id = w.FindCard(w.FindPlayer(1), w.ArenaOf(w.FindPlayer(1)).Atk[0].CardUid).CardId;
			// Every enemy defence slot gets the caster's own card id with no spells, so both sides
			// share an element and no buff changes the damage.
			foreach (var slot in w.ArenaOf(aria).Def) { slot.CardUid = w.GiveCard(aria, id).Uid; slot.Spells = new int[3]; }
		});
		using (game)
		{
			var target = Cards(false).First();
			target.OnSelectCard();
			// Expected damage is 90% of getAtkTotal against this target cut to long, taken before
			// the cast while the target is unchanged; btnSlot1 is the normal attack, not the
			// spell.
			long expected = (long)(me.getAtkTotal(target) * 0.9f);
			var shown = Cast(game, 1f, "btnSlot1");
			Assert.Contains("DMG " + expected, shown);
		}
	}

	/// <summary>The enemy's passive Stronghold guards the enemy team, not the player's.</summary>
	[Fact]
	public void EnemyStrongholdGuardsTheEnemyTeam()
	{
		var (game, me) = Fight("deadly_spear", setup: w =>
		{
			var aria = w.FindPlayer(2);
			w.ArenaOf(aria).Def[1].Spells[1] = w.GiveSpell(aria, "stronghold").Uid;
		});
		using (game)
		{
			var battle = Object.FindObjectOfType<_ArenaBattle>();
			// Stronghold sits on the enemy's second defence card, so right after the fight opens
			// only the enemy team's damage reduction is above zero.
			Assert.True(battle.teamEnemy.damage_reduction > 0);
			Assert.Equal(0f, battle.teamPlayer.damage_reduction);
		}
	}
}
