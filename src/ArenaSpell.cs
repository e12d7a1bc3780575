/*
 * Holds one spell's state and settings as plain public fields, along with shared constants for
 * rarity names, effect opcodes, effect categories and cast results. The opcodes and categories are
 * aliases of ArenaBuff constants, so their values follow ArenaBuff and must stay compile-time
 * constants there.
 */
using UnityEngine;

public class ArenaSpell
{
	/// <summary>
	/// Rarity tier names for the Rarity field; its default "none" matches none of them.
	/// </summary>
	public const string common = "common";
	public const string uncommon = "uncommon";
	public const string rare = "rare";
	public const string epic = "epic";
	public const string legendary = "legendary";

	// Effect opcodes: each equals ArenaBuff's code of the same effect (ArenaPlayer stores it as ArenaBuff.CurrentEffect).
	public const int OPCODE_BUFF_DAMAGEUP = ArenaBuff.BUFF_ATKUP;
	public const int OPCODE_BUFF_DEFENCEUP = ArenaBuff.BUFF_DEFUP;
	public const int OPCODE_BUFF_RECOVERY = ArenaBuff.BUFF_RECOVERY;
	public const int OPCODE_BUFF_LIFESTEAL = ArenaBuff.BUFF_LIFESTEAL;
	public const int OPCODE_BUFF_CRITUP = ArenaBuff.BUFF_CRITUP;
	public const int OPCODE_BUFF_GRAVE = ArenaBuff.BUFF_GRAVE;
	public const int OPCODE_BUFF_IMMUNITY = ArenaBuff.BUFF_IMMUNITY;
	public const int OPCODE_BUFF_INVINCIBLE = ArenaBuff.BUFF_INVINCIBLE;
	public const int OPCODE_BUFF_RAGE = ArenaBuff.BUFF_RAGE;
	public const int OPCODE_BUFF_REFLECT = ArenaBuff.BUFF_REFLECT;
	public const int OPCODE_BUFF_REINCARNATION = ArenaBuff.BUFF_REINCARNATION;
	public const int OPCODE_BUFF_SHIELD = ArenaBuff.BUFF_SHIELD;

	/// <summary>
	/// Debuff opcodes follow the same aliasing, though some names differ from ArenaBuff's, such as
	/// BUFFSBLOCKED for BUFFBLOCK and DOT for DMGOVERTIME.
	/// </summary>
	public const int OPCODE_DEBUFF_STUN = ArenaBuff.DEBUFF_STUN;
	public const int OPCODE_DEBUFF_FREEZE = ArenaBuff.DEBUFF_FREEZE;
	public const int OPCODE_DEBUFF_BUFFSBLOCKED = ArenaBuff.DEBUFF_BUFFBLOCK;
	public const int OPCODE_DEBUFF_DOT = ArenaBuff.DEBUFF_DMGOVERTIME;
	public const int OPCODE_DEBUFF_BOMB = ArenaBuff.DEBUFF_BOMB;
	public const int OPCODE_DEBUFF_SLEEP = ArenaBuff.DEBUFF_SLEEP;
	public const int OPCODE_DEBUFF_UNRECOVERABLE = ArenaBuff.DEBUFF_UNRECOVERABLE;
	public const int OPCODE_DEBUFF_BLIND = ArenaBuff.DEBUFF_BLIND;
	public const int OPCODE_DEBUFF_DAMAGEDOWN = ArenaBuff.DEBUFF_ATKDOWN;
	public const int OPCODE_DEBUFF_DEFENCEDOWN = ArenaBuff.DEBUFF_DEFDOWN;
	public const int OPCODE_DEBUFF_CURSE = ArenaBuff.DEBUFF_CURSE;
	public const int OPCODE_DEBUFF_SILENCE = ArenaBuff.DEBUFF_SILENCE;
	public const int OPCODE_DEBUFF_WEAKNESS = ArenaBuff.DEBUFF_WEAKNESS;

	/// <summary>
	/// Category codes that tell buff from debuff, also taken from ArenaBuff.
	/// </summary>
	public const int TYPE_BUFF = ArenaBuff.TYPEBUFF;
	public const int TYPE_DEBUFF = ArenaBuff.TYPEDEBUFF;

	// Cast results: _ArenaBattle waits while the result is 0 and treats 2 as a failed cast.
	public const int BATTLE_SUCCESS = 1;
	public const int BATTLE_FAIL_INTERRUPT = 2;

	/// <summary>
	/// A string identifier defaulting to "0", the same default as FBattleData.other_uid.
	/// </summary>
	public string spell_uid = "0";

	public string Rarity = "none";
	public int slot;
	public int parentSlot;
	public int turnsLeft;
	public int timesUsed;
	public float cooldown;
	public float maxCooldown;
	public string element = "none";
	public string SpellName = string.Empty;
	public string SpellInfo = string.Empty;
	public string SpellUpgradeInfo = string.Empty;
	public string SpellId = string.Empty;
	public Sprite icon;
	public int spellDuration;
	public float percent;
	public bool isPassive;
	public int increaseTurn;
	/// <summary>
	/// spellLevel starts at 1 under a cap of 5; nothing in this class keeps it within that range,
	/// so code that raises the level must check spellMaxLevel.
	/// </summary>
	public int spellMaxLevel = 5;
	public int spellLevel = 1;
	public GameObject gameOb;
	public bool isUsed;
}
