/*
 * Keeps this device's login in PlayerPrefs, mirrors it into public fields, and reads and writes
 * cached image files under Application.persistentDataPath. saveDataLogin writes every login key,
 * saves, then calls loadLoginData so the fields always match what is stored. Boss art and item
 * icons are BinaryFormatter files of ClassIconDataSer, while pack images are raw bytes in the
 * "store" folder. Every file path comes from GetFilePath, so an empty name makes each reader
 * return null and each writer do nothing.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The login of this device (kept in PlayerPrefs) and the local files the game caches: boss art,
/// item icons and pack images.
/// </summary>
public class FastDataManager : MonoBehaviour {

	public static FastDataManager fastData;

	// "none" means no saved login
	[NonSerialized]
	public string SESSION = "none";
	[NonSerialized]
	public string USERGAMEID = "0";
	[NonSerialized]
	public string PLAYERNAME = "none";
	// 1 wind, 2 water, 3 fire
	[NonSerialized]
	public int PLAYERELEMENT = 0;

	private void Awake() {
		// The first instance survives scene loads and later copies destroy themselves, so fastData
		// always points at one object.
		if(fastData == null) {
			DontDestroyOnLoad(gameObject);
			fastData = this;
		} else if(fastData != this) {
			Destroy(gameObject);
		}
	}

	public void saveDataLogin(string pToken, string pName, string pElement, string pGameId, string pGender) {
		PlayerPrefs.SetString("token", pToken);
		PlayerPrefs.SetString("name", pName);
		PlayerPrefs.SetString("element", pElement);
		PlayerPrefs.SetString("gameid", pGameId);
		PlayerPrefs.SetString("gender", pGender);
		// Kept through a logout as the "Logged in as" fallback.
		if(pName != "none" && pName.Length > 0) {
			PlayerPrefs.SetString("xname", pName);
		}
		PlayerPrefs.Save();
		// Reloading sets the fields from the stored values, for example a pElement of "2" becomes
		// PLAYERELEMENT 2.
		loadLoginData();
	}

	public void loadLoginData() {
		SESSION = PlayerPrefs.GetString("token", "none");
		PLAYERNAME = PlayerPrefs.GetString("name", "none");
		USERGAMEID = PlayerPrefs.GetString("gameid", "0");
		int element = 0;
		// A non-numeric element string leaves element at 0, the same value as no element saved.
		int.TryParse(PlayerPrefs.GetString("element", "0"), out element);
		PLAYERELEMENT = element;
		// An empty saved token counts as no login, just like a missing key.
		if(SESSION.Length < 1) {
			SESSION = "none";
		}
	}

	public void SetRepCard(string pCardPath) {
		PlayerPrefs.SetString("rep_card", pCardPath);
		PlayerPrefs.Save();
	}

	#region cached images

	public Sprite GetBossImage(string pBossId) {
		return ReadIconFile("bosses", pBossId);
	}

	/// <summary>
	/// Icon of an item that is not a card; null when FIconLoader has not saved it.
	/// </summary>
	public Sprite GetItemIcon(string pItemId) {
		return ReadIconFile("icons", pItemId);
	}

	public Sprite MakeSpriteFromBytes(byte[] pData) {
		if(pData == null || pData.Length == 0) {
			return null;
		}
		Texture2D tex = new Texture2D(1, 1);
		tex.LoadImage(pData);
		return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	// Reads a <folder>/<name>.data file written with BinaryFormatter as ClassIconDataSer.
	private Sprite ReadIconFile(string pFolder, string pName) {
		string path = GetFilePath(pFolder, pName);
		if(path == null || !File.Exists(path)) {
			return null;
		}
		try {
			ClassIconDataSer data;
			using(FileStream file = File.OpenRead(path)) {
				BinaryFormatter bf = new BinaryFormatter();
				data = bf.Deserialize(file) as ClassIconDataSer;
			}
			if(data == null || data.imgData == null) {
				return null;
			}
			return data.GetSprite();
		} catch(Exception ex) {
			Debug.Log("icon read: " + ex.Message);
			return null;
		}
	}

	#endregion

	#region pack image cache

	/// <summary>
	/// A missing file, a zero-length file and a read error all give null, so callers see each of
	/// them as not cached.
	/// </summary>
	public FStoreData GetStoreData(string pUrl, string pName) {
		string path = GetFilePath("store", pName);
		if(path == null || !File.Exists(path)) {
			return null;
		}
		try {
			byte[] data = File.ReadAllBytes(path);
			if(data.Length == 0) {
				return null;
			}
			return new FStoreData(data);
		} catch(Exception ex) {
			Debug.Log("store read: " + ex.Message);
			return null;
		}
	}

	public void DoStoreData(string pUrl, string pName, byte[] pData) {
		string path = GetFilePath("store", pName);
		if(path == null || pData == null) {
			return;
		}
		try {
			// The store folder may not exist on first use, and WriteAllBytes would throw without
			// it; failures are logged, never rethrown.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, pData);
		} catch(Exception ex) {
			Debug.Log("store write: " + ex.Message);
		}
	}

	public void DeleteStoredFile(string pName) {
		string path = GetFilePath("store", pName);
		if(path == null) {
			return;
		}
		try {
			// File.Delete does not throw when the file is already gone.
			File.Delete(path);
		} catch(Exception ex) {
			Debug.Log("store del: " + ex.Message);
		}
	}

	#endregion

	/// <summary>
	/// persistentDataPath/folder/name.data, or null for an empty name.
	/// </summary>
	private static string GetFilePath(string pFolder, string pName) {
		if(string.IsNullOrEmpty(pName)) {
			return null;
		}
		// For example, ("icons", "sword") gives persistentDataPath/icons/sword.data.
		return Application.persistentDataPath + "/" + pFolder + "/" + pName + ".data";
	}
}
