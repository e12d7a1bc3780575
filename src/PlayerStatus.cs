/*
 * Session values kept as statics, so any script reads or writes them without an instance. Each
 * field holds its start value until something assigns it. PlayerServerDataLoad rewrites the
 * energy, mp, guild, battle and boost fields on every successful load.
 */
using UnityEngine;

public class PlayerStatus {

	// request timeout in seconds
	public static int TIMEOUT = 30;
	public static int game_version = 1;

	public static string chat_server = string.Empty;
	public static string UPDATES_URL = string.Empty;

	// update scene
	public static string mURL = string.Empty;
	public static string mTITLE = string.Empty;
	public static string mMSG = string.Empty;

	public static string MANINTENANCE_MSG = string.Empty;

	// faction battle
	public static bool HAS_GUILD = false;
	public static bool IS_BATTLE_ACTIVE = false;
	public static long TIME_TIL_BATTLE = 0;

	// refreshed by PlayerServerDataLoad
	public static int CURRENT_ENERGY = 0;
	public static int CURRENT_MP = 0;

	public static bool OPEN_QUESTS = false;

	// raids
	public static int RAID_STAGE_NUM = 1;
	public static string RAIDBOSS_UID = string.Empty;
	public static string RAIDBOSS_NUM = string.Empty;

	// chosen mission, handed to the play scenes
	public static int mWorld = 1;
	public static int mMission = 1;
	public static int mMissionCurrentProgress = 0;
	public static int mAttacks = 0;
	public static int mMpStage = 1;
	public static int mMpProgress = 0;
	public static int mMpAttacks = 0;

	// boost
	public static bool has_boost_active = false;
	/// <summary>
	/// Stays 0 while no boost is active. The boost name, info and item id may be stale then, so
	/// read them only when has_boost_active is true.
	/// </summary>
	public static long boost_time = 0;
	public static string boost_name = string.Empty;
	public static string boost_info = string.Empty;
	public static string boost_item_id = string.Empty;
}
