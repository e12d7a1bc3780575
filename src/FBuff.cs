using UnityEngine;

/// <summary>
/// Reference list of buff ids; FBuffsInfo uses the same ids for names and icons, so both must
/// change together.
/// </summary>
public class FBuff
{
	/*
     * 1 : "Attack Up"   : Attack Power is increased.
     * 2 : "Defense Up"    : Defense is increased.
     * 3 : "Recovery" : Some health is healed for every turn this is active (a percentage of Max HP)
     * 4 : "Lifesteal" : Restores HP equal to damage dealt.
     * 5 : "Increase Critical Hit Rate" : Critical Hit Rate is increased.
     * 6 : "Grave Shield" : Blessed with grave shield,no matter how close to death,cannot be killed as HP cannot go below 1
     * 7 : "Immunity" : Card is immune to all negative status effects / Harmful Effects / Weakening Effects / Debuffs.
     * 8 : "Invincible" : All incoming damage is reduced to zero.
     * 9 : "Rage" : Deals and takes increased damage.
     * 10: "Reflect DMG" : A portion of incoming damage is reflected back at the attacker. This does not nullify any Status Effects.
     * 11: "Reincarnation" : After death revives the target.
     * 12: "Shield" : A shield is created to absorb a fixed amount of damage.
     * 13: "Stun" : Enemy is stunned and immobilized for a number of turns:
     * 14: "Freeze" : Enemy is frozen and immobilized for a number of turns.
     * 15: "Buffs Blocked" : Prevents target from receiving any buff effects from all spells.
     * 16: "Continuous DMG" : Deals damage proportionate to the card's max HP every turn.
     * 17: "Bomb" : A bomb is planted on a card, which is set to detonate in a fixed number of turns. Inflicts damage proportional to attack, and stuns the target for 1 turn. (Ignores defense.)
     * 18: "Sleep" : The card is put to sleep and cannot attack unless awakened, either after a fixed number of turns or after taking damage.
     * 19: "Unrecoverable" : Healing effects are blocked for a number of turns.
     * 20: "Blind" : Blinds the attacker, causing it to miss attacks.
     * 21: "Attack Down" : Attack Power is reduced.
     * 22: "Defense Down" : Defense is reduced.
     * 23: "Curse" : Prevents passives from functioning while the debuff is in effect.
     * 24: "Silence" : Skills with cooltime are blocked for a number of turns (passive spells are not effected).
     * 25: "Weakness" : Causes the enemy to take increased damage.
     * */
}
