/*
 * Carries battle setup: static name, rank, comment and card image strings for the player and the
 * enemy, shared by every instance, plus per-instance card and spell lists and other_uid.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBattleData
{
	public static string playerName = string.Empty;
	public static string playerRank = string.Empty;
	public static string playerComment = string.Empty;
	public static string playerCardimg = string.Empty;

	public static string enName = string.Empty;
	public static string enRank = string.Empty;
	public static string enComment = string.Empty;
	public static string enCardimg = string.Empty;
	public List<FCard> arrayCards = new List<FCard> ();
	public List<ArenaSpell> arraySpells = new List<ArenaSpell> ();

	public string other_uid = "0";

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

}
