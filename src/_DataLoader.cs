using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Music and sounds, the battle art (backgrounds, heroes, enemies) and the start-up load of scene
/// sceneLoadData (card catalogue and art, item icons), after which sceneHome opens.
/// </summary>
public class _DataLoader : MonoBehaviour {

	public static _DataLoader dataload;

	public AudioClip menuMusic;
	public AudioClip missionMusic;
	public AudioClip battleMusic;
	public AudioClip battleEndMusic;
	public AudioClip arenaMenuMusic;
	public AudioClip arenaBattleMusic;
	public AudioClip darkDragonMusic;
	public AudioClip raidMusic;
	public AudioClip evoCardsSound;
	public AudioClip buttonSound;

	// attack sounds, read by _CharacterSounds
	public AudioClip FIREATK1;
	public AudioClip FIREATK2;
	public AudioClip WATERATK1;
	public AudioClip WATERATK2;
	public AudioClip WINDATK1;
	public AudioClip WINDATK2;

	private AudioSource musicSource;
	private AudioSource soundSource;
	private AudioClip currentMusic;
	private AudioClip playingMusic;

	// inactive holder of the enemy templates the battle screens instantiate
	private GameObject prefabHolder;
	private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	private void Awake() {
		if(dataload == null) {
			DontDestroyOnLoad(gameObject);
			dataload = this;
		} else if(dataload != this) {
			Destroy(gameObject);
			return;
		}
		musicSource = gameObject.AddComponent<AudioSource>();
		soundSource = gameObject.AddComponent<AudioSource>();
		prefabHolder = new GameObject("EnemyPrefabs");
		prefabHolder.transform.SetParent(transform, false);
		prefabHolder.SetActive(false);
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private void OnDestroy() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	private void OnSceneLoaded(Scene pScene, LoadSceneMode pMode) {
		if(pScene.name == "sceneLoadData") {
			LoadGameData();
		}
	}

	#region load data

	/// <summary>
	/// Runs the card catalogue/art load (FAssetLoad) and the icon load (FIconLoader) of the
	/// current scene and opens sceneHome once both report "done".
	/// </summary>
	private void LoadGameData() {
		FAssetLoad assets = FindObjectOfType(typeof(FAssetLoad)) as FAssetLoad;
		FIconLoader icons = FindObjectOfType(typeof(FIconLoader)) as FIconLoader;
		bool assetsDone = false;
		bool iconsDone = false;
		assets.Init((string r) => {
			assetsDone = true;
			if(iconsDone) { SceneManager.LoadScene("sceneHome"); }
		});
		icons.Init((string r) => {
			iconsDone = true;
			if(assetsDone) { SceneManager.LoadScene("sceneHome"); }
		});
	}

	#endregion

	#region music and sound

	public void PlayMenuMusic() { PlayMusicClip(menuMusic); }
	public void PlayMissionMusic() { PlayMusicClip(missionMusic); }
	public void PlayBattleMusic() { PlayMusicClip(battleMusic); }
	public void PlayBattleEndMusic() { PlayMusicClip(battleEndMusic); }
	public void PlayArenaMenuMusic() { PlayMusicClip(arenaMenuMusic); }
	public void PlayArenaBattleMusic() { PlayMusicClip(arenaBattleMusic); }
	public void PlayDarkDragonMusic() { PlayMusicClip(darkDragonMusic); }
	public void PlaRaidMusic() { PlayMusicClip(raidMusic); }

	public void PlayEvoCardsSound() {
		PlaySound(evoCardsSound);
	}

	/// <summary>
	/// Music switched back on: plays the last chosen music, or the menu music.
	/// </summary>
	public void PlayMusic() {
		playingMusic = null;
		PlayMusicClip(currentMusic != null ? currentMusic : menuMusic);
	}

	public void StopAllMusic() {
		musicSource.Stop();
		playingMusic = null;
	}

	/// <summary>
	/// Sound switched back on: plays the button sound as a sample.
	/// </summary>
	public void PlaySound() {
		PlaySound(buttonSound);
	}

	public void PlaySound(AudioClip pClip) {
		if(pClip == null || PlayerPrefs.GetInt("Sound", 1) == 0) {
			return;
		}
		soundSource.clip = pClip;
		soundSource.Play();
	}

	public void StopSound() {
		soundSource.Stop();
	}

	private void PlayMusicClip(AudioClip pClip) {
		currentMusic = pClip;
		if(pClip == null || PlayerPrefs.GetInt("Music", 1) == 0) {
			return;
		}
		// the same music goes on without a restart
		if(playingMusic == pClip) {
			return;
		}
		musicSource.clip = pClip;
		musicSource.loop = true;
		musicSource.Play();
		playingMusic = pClip;
	}

	#endregion

	#region backgrounds

	/// <summary>
	/// The raid background saved by _EventRaidHome as bosses/bg.data, else the built-in one.
	/// </summary>
	public Sprite GetBossBackground() {
		Sprite sp = FastDataManager.fastData.GetBossImage("bg");
		if(sp != null) {
			return sp;
		}
		return Resources.Load<Sprite>("backgrounds/raid_bg");
	}

	public Sprite GetMissionStageBackgroundImage(int pWorld) {
		return Resources.Load<Sprite>("backgrounds/mission_world" + Mathf.Clamp(pWorld, 1, 8));
	}

	public Sprite GetRaidStageBackgroundImage(int pStage) {
		return Resources.Load<Sprite>("backgrounds/raid_stage" + Mathf.Clamp(pStage, 1, 4));
	}

	public Sprite GetMissionSelectScreenBgs(int pNum) {
		return Resources.Load<Sprite>("backgrounds/mission_select" + Mathf.Clamp(pNum, 1, 3));
	}

	#endregion

	#region heroes and enemies

	/// <summary>
	/// A new hero in the scene for the element (1 wind, 2 water, 3 fire); the caller places it.
	/// </summary>
	public GameObject GetHero(int pElement) {
		GameObject hero = new GameObject("Hero" + pElement);
		SpriteRenderer rend = hero.AddComponent<SpriteRenderer>();
		rend.sprite = Resources.Load<Sprite>("heroes/hero" + pElement);
		hero.AddComponent<Animator>();
		AddEffect(hero, "pw1");
		AddEffect(hero, "sup1");
		hero.AddComponent<_FHero>();
		return hero;
	}

	public GameObject GetMissionBossesPrefab(int pWorld) {
		return GetEnemyTemplate("MissionBoss" + pWorld, "enemies/mission_boss" + pWorld);
	}

	public GameObject GetEnemyMissionPrefab(int pWorld) {
		return GetEnemyTemplate("MissionEnemy" + pWorld, "enemies/mission_enemy" + pWorld);
	}

	public GameObject GetEnemyMPPrefab(int pStage) {
		return GetEnemyTemplate("MpEnemy" + pStage, "enemies/mp_enemy" + pStage);
	}

	public GameObject GetEnemyRaidPrefab(int pStage) {
		return GetEnemyTemplate("RaidEnemy" + pStage, "enemies/raid_enemy" + pStage);
	}

	// Templates live under the inactive holder, so only their copies run.
	private GameObject GetEnemyTemplate(string pName, string pSprite) {
		GameObject ob;
		if(prefabs.TryGetValue(pName, out ob) && ob != null) {
			return ob;
		}
		ob = new GameObject(pName);
		ob.transform.SetParent(prefabHolder.transform, false);
		SpriteRenderer rend = ob.AddComponent<SpriteRenderer>();
		rend.sprite = Resources.Load<Sprite>(pSprite);
		ob.AddComponent<Animator>();
		AddEffect(ob, "pw1");
		AddEffect(ob, "hit_wind");
		AddEffect(ob, "hit_water");
		AddEffect(ob, "hit_fire");
		prefabs[pName] = ob;
		return ob;
	}

	private static void AddEffect(GameObject pParent, string pName) {
		GameObject ob = new GameObject(pName);
		ob.transform.SetParent(pParent.transform, false);
		ob.AddComponent<SpriteRenderer>();
		ob.SetActive(false);
	}

	#endregion
}
