using UnityEngine;

/// <summary>
/// Plain data holder for one spell; the rarity constants are the expected values for Rarity, which
/// defaults to "none".
/// </summary>
public class ArenaSpell
{
	public const string common = "common";
	public const string uncommon = "uncommon";
	public const string rare = "rare";
	public const string epic = "epic";
	public const string legendary = "legendary";

	public string spell_uid = "0";

	public string Rarity = "none";
	public int slot;
	public int parentSlot;
	public int turnsLeft;
	public int timesUsed;
	/// <summary>
	/// cooldown and maxCooldown are floats although other turn counts are ints.
	/// </summary>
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
	/// Levels default to 1 of a maximum of 5.
	/// </summary>
	public int spellMaxLevel = 5;
	public int spellLevel = 1;
	public GameObject gameOb;
	public bool isUsed;
}
