/*
 * Runs a turn-based card battle in which each card is an ArenaPlayer built from two static
 * FBattleData sets, one for the own side and one for the enemy side. Start builds the cards and
 * their spells, and the StartBattle coroutine then moves them onto a shared canvas and calls
 * StartTurns. Turn order comes from attack bars: StartTurns gives the turn to the living card with
 * the fullest bar that has reached its maximum, and otherwise ticks every bar and tries again. A
 * turn is played either automatically by DoDelayedAttack or through the four slot buttons and
 * DoAttack. checkWin, called from StartTurns and on a frame countdown in Update, posts the outcome
 * through doDataSub, whose reply opens the win or lose panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class _ArenaBattle : MonoBehaviour
{

	public GameObject passCanvasMain;
	public GameObject passCanvassub;
	public GameObject attackUi;
	public GameObject winUi;
	public GameObject loseUi;

	public GameObject playerDesign;

	public GameObject playerCardsHolder;
	public GameObject enemyCardsHolder;

	public GameObject uiCastDesign;

	/// <summary>
	/// Enemy-side cards and spells read by MakePlayers; battleDataOwn holds the own side. Both must
	/// be assigned before Start, because MakePlayers dereferences them straight away.
	/// </summary>
	public static FBattleData battleData;
	public static FBattleData battleDataOwn;

	public Button btnAuto;

	private bool isBattleEnded;
	private bool isAuto;
	/// <summary>
	/// When true, enemy cards get the slot UI on their turn instead of attacking through
	/// DoDelayedAttack, and DoAttack will act for them.
	/// </summary>
	private bool isEnUserControl;

	public bool isFirstTurn = true;

	/// <summary>
	/// Every card of both sides, ordered enemies first by StartBattle. GetTargets, StartTurns and
	/// DoAttack depend on this order whenever several cards qualify.
	/// </summary>
	private List<ArenaPlayer> listPlayers = new List<ArenaPlayer>();

	/// <summary>
	/// Compared against each card_uid by GetSelectedPlayer.
	/// </summary>
	public static string selectedId = "ux;";
	public static string enemy_name = string.Empty;
	/// <summary>
	/// x_key and op_id are sent unchanged as the "key" and "oid" form fields in doDataSub.
	/// </summary>
	public static string x_key = "0";
	public static string op_id = "0";
	
	public Button btnSlot1;
	public Button btnSlot2;
	public Button btnSlot3;
	public Button btnSlot4;
	public GameObject uiPopUpSpellInfo;
	public GameObject canvasCards;
	/// <summary>
	/// Slot index from 0 to 3 chosen by the slot handlers and read by DoDelayedAttack. It goes back
	/// to 0 after every finished or failed attack, so the next turn starts on slot 0.
	/// </summary>
	private int selectedSpell = 0;
	private FSpellInfo spellInfo;

	public Sprite SpriteEmpty;

	public _SpellCaster caster;

	SwitchScene switchScene;
	
	/// <summary>
	/// ckc counts Update calls (frames, not seconds) before the first periodic checkWin, and Update
	/// then resets it to 300. The rate therefore follows the frame rate, not Time.timeScale.
	/// </summary>
	const int ck = 900;
	private int ckc = ck;

	/// <summary>
	/// Frames left before Update closes the spell popup. ShowSpellInfoPopUp sets it to 300.
	/// </summary>
	private float infoboxDuration = 0;

	/// <summary>
	/// The team status objects must exist before MakePlayers, which adds stronghold percentages to
	/// their damage_reduction. SetSpeed(0) restores the saved speed rather than stepping it.
	/// </summary>
	private void Start ()
	{
		playerDesign.SetActive(false);
		attackUi.SetActive(false);
		winUi.SetActive(false);
		uiCastDesign.SetActive(false);
		
		teamPlayer = new FTeamStatus();
		teamEnemy = new FTeamStatus();

		switchScene = GetComponent<SwitchScene>();

		caster = GetComponent<_SpellCaster>();

		spellInfo = new FSpellInfo();
		
		_DataLoader.dataload.PlayArenaBattleMusic();
		
		SetSpeed(0);
		
		MakePlayers();
		
		Image ig1 = btnSlot1.gameObject.transform.Find("glow").GetComponent<Image>();
		Image ig2 = btnSlot2.gameObject.transform.Find("glow").GetComponent<Image>();
		Image ig3 = btnSlot3.gameObject.transform.Find("glow").GetComponent<Image>();
		Image ig4 = btnSlot4.gameObject.transform.Find("glow").GetComponent<Image>();

		float t = 0.5f;
		float a = 0.8f;
		
		// Each glow fades its alpha to 0.5 over 0.8 seconds and yoyos back, repeating forever
		// (loop count -1).
		ig1.DOFade(t, a).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);
		ig2.DOFade(t, a).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);
		ig3.DOFade(t, a).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);
		ig4.DOFade(t, a).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);
	}


	public const int SOUND_EXPLOSION = 1;
	public const int SOUND_BLADE1 = 2;
	public const int SOUND_BUTTON = 3;
	public const int SOUND_SWOOSH = 4;
	public const int SOUND_SWOSH = 5;

	public AudioClip soundArena_explosion;
	public AudioClip soundArena_blade1;
	public AudioClip soundArena_button;
	public AudioClip soundArena_swoosh;
	public AudioClip soundArena_swosh;
	
	/// <summary>
	/// Maps a SOUND_ constant to its clip. An unknown code or an unassigned clip returns without
	/// playing anything.
	/// </summary>
	public void PlaySound(int pSound, string pCaller)
	{
		AudioClip xC = null;

		switch(pSound)
		{
			case SOUND_EXPLOSION:
				xC = soundArena_explosion;
			break;
			case SOUND_BLADE1:
				xC = soundArena_blade1;
			break;
			case SOUND_BUTTON:
				xC = soundArena_button;
			break;
			case SOUND_SWOOSH:
				xC = soundArena_swoosh;
			break;
			case SOUND_SWOSH:
				xC = soundArena_swosh;
			break;
		}

		if(xC == null) return;

		_DataLoader.dataload.PlaySound(xC);
	}

	/// <summary>
	/// Flips auto mode and saves it under the "auto" preference as 1 or 0. The button shows the
	/// pause sprite while auto is on and the play sprite while it is off.
	/// </summary>
	public void SetAuto()
	{
		Image SetAuto = this.btnAuto.gameObject.GetComponent<Image>();
		
		if(isAuto)
		{
			isAuto = false;
		}else{
			isAuto = true;
		}

		if(isAuto)
		{
			SetAuto.sprite = spriteBtnPause;
			PlayerPrefs.SetInt("auto", 1);
		}else{
			SetAuto.sprite = spriteBtnPlay;
			PlayerPrefs.SetInt("auto", 0);
		}
	}

	/// <summary>
	/// Restores auto mode from the "auto" preference (default 0). Only the value 1 turns it on, and
	/// the value is written back as 1 or 0.
	/// </summary>
	public void SetAutoLoad()
	{
		Image SetAuto = this.btnAuto.gameObject.GetComponent<Image>();

		int xAc = PlayerPrefs.GetInt("auto", 0);
		
		if(xAc == 1)
		{
			isAuto = true;
		}else{
			isAuto = false;
		}
		
		if(isAuto)
		{
			SetAuto.sprite = spriteBtnPause;
			PlayerPrefs.SetInt("auto", 1);
		}else{
			SetAuto.sprite = spriteBtnPlay;
			PlayerPrefs.SetInt("auto", 0);
		}
	}

	public int currentSpeed = 1;

	/// <summary>
	/// Mode 1 steps the speed 1, 2, 3 and back to 1, and any other mode reloads the saved "spx"
	/// value (default 1). For example, at speed 3 mode 1 gives 4, which wraps to 1 and sets
	/// timeScale 1. A saved value of 0 or less matches no branch, so it leaves timeScale and the
	/// sprite unchanged but is still saved.
	/// </summary>
	public void SetSpeed(int mode)
	{
		if(mode == 1)
		{
			currentSpeed++;
		}else{
			currentSpeed = PlayerPrefs.GetInt("spx", 1);
		}

		if(currentSpeed > 3)
		{
			currentSpeed = 1;
		}

		if(currentSpeed == 1)
		{
			Time.timeScale = 1f;
			btnSpeed.sprite = spSpeedx1;
		}

		if(currentSpeed == 2)
		{
			Time.timeScale = 1.4f;
			btnSpeed.sprite = spSpeedx2;
		}

		if(currentSpeed == 3)
		{
			Time.timeScale = 2.1f;
			btnSpeed.sprite = spSpeedx3;
		}

		PlayerPrefs.SetInt("spx", currentSpeed);
	}

	public Sprite spriteBtnPlay;
	public Sprite spriteBtnPause;

	public Sprite spSpeedx1;
	public Sprite spSpeedx2;
	public Sprite spSpeedx3;
	public Image btnSpeed;
	public TextMeshProUGUI textVs;
	
	/// <summary>
	/// Puts timeScale back to 1 so the battle speed does not carry into the next scene;
	/// fixedDeltaTime becomes 0.02 × 1 = 0.02.
	/// </summary>
	void OnDestroy()
	{
		Debug.Log("on destroy, reset time scale");
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}

	private void MakePlayers(){
		// The vs text uses TextMeshPro rich-text colour tags around the enemy name.
		textVs.text = FastDataManager.fastData.PLAYERNAME  +" <color=white>vs</color> <color=red>"+enemy_name+"</color>";

		// Builds one card per entry in the own deck. Each card first gets the base "normal" spell
		// and then every spell whose parentSlot matches the card's _slot.
		for (int i = 0; i < battleDataOwn.arrayCards.Count; i++)
		{
			FCard xCardData = battleDataOwn.arrayCards[i];
			string cardid = xCardData.cardUID;
			
			GameObject ob = Instantiate(playerDesign);
			ob.SetActive(true);
			ob.transform.SetParent(playerCardsHolder.transform, false);
			
			ArenaPlayer ob_player = ob.GetComponent<ArenaPlayer>();	
			ob_player.card = xCardData;
			ob_player.card_uid = cardid;
			ob_player.isPlayer = false;
			ob_player.atk = xCardData.GetATK();
			ob_player.def = xCardData.GetDEF();
			ob_player.hp = xCardData.getCardHp();
			ob_player.hpmax = xCardData.getCardHp();
			ob_player.element = xCardData.cardType;			
			ob_player.cardspeed = xCardData.cardSpeed;
			
			ArenaSpell spell0 = spellInfo.GetSpell("normal",1);
			spell0.SpellName = ""+spell0.SpellName;
			spell0.SpellInfo = ""+spell0.SpellInfo;
			spell0.icon = GetSpellIcon("normal",spell0.element);
			ob_player.UpdateUi();
			ob_player.AddSpell(spell0);
			
			for (int j = 0; j < battleDataOwn.arraySpells.Count; j++)
			{
				ArenaSpell spellData = battleDataOwn.arraySpells[j];
				
				if(xCardData._slot != spellData.parentSlot)
				{
					continue;
				}
				
				spellData.icon = GetSpellIcon(spellData.Rarity+"/"+spellData.SpellId, "");
				
				switch(spellData.SpellId)
				{
					case "stronghold":
						// Stronghold percentages add up across the whole team. For example, two
						// own cards with 10 and 15 give teamPlayer.damage_reduction 25.
						teamPlayer.damage_reduction = teamPlayer.damage_reduction + spellData.percent;
					break;
				}

				ob_player.UpdateUi();
				ob_player.AddSpell(spellData);
			}

			// The first argument is true for own cards here and false for enemy cards in the
			// second loop.
			ob_player.initStart(true, uiCastDesign, passCanvassub, this);

			listPlayers.Add(ob_player);
		}

		for (int i = 0; i < battleData.arrayCards.Count; i++)
		{
			FCard xCardData = battleData.arrayCards[i];
			string cardid = xCardData.cardUID;
			
			GameObject ob = Instantiate(playerDesign);
			ob.SetActive(true);
			ob.transform.SetParent(enemyCardsHolder.transform, false);
			
			ArenaPlayer ob_player = ob.GetComponent<ArenaPlayer>();	
			ob_player.card = xCardData;
			ob_player.card_uid = cardid;
			ob_player.isPlayer = false;
			ob_player.atk = xCardData.GetATK();
			ob_player.def = xCardData.GetDEF();
			ob_player.hp = xCardData.getCardHp();
			ob_player.hpmax = xCardData.getCardHp();
			ob_player.element = xCardData.cardType;
			ob_player.cardspeed = xCardData.cardSpeed;
			
			ArenaSpell spell0 = spellInfo.GetSpell("normal", 1);
			spell0.SpellName = "" + spell0.SpellName;
			spell0.SpellInfo = "" + spell0.SpellInfo;
			spell0.icon = GetSpellIcon("normal",spell0.element);
			ob_player.UpdateUi();
			ob_player.AddSpell(spell0);

			for (int j = 0; j < battleData.arraySpells.Count; j++)
			{
				ArenaSpell spellData = battleData.arraySpells[j];

				if (xCardData._slot != spellData.parentSlot)
					continue;

				spellData.icon = GetSpellIcon(spellData.Rarity + "/" + spellData.SpellId, "");

				switch (spellData.SpellId)
				{
					case "stronghold":
						teamEnemy.damage_reduction = teamEnemy.damage_reduction + spellData.percent;
						break;
				}

				ob_player.UpdateUi();
				ob_player.AddSpell(spellData);
			}

			ob_player.initStart(false, uiCastDesign, passCanvassub, this);

			listPlayers.Add(ob_player);
		}

		// Started only after both loops, so every card is in listPlayers before turns begin.
		StartCoroutine(StartBattle());
	}

	private IEnumerator StartBattle()
	{

		// The one-second wait lets the layout groups place the cards before they are switched off
		// and reparented.
		yield return new WaitForSeconds(1f);

		HorizontalLayoutGroup enG = enemyCardsHolder.GetComponent<HorizontalLayoutGroup>();
		// The layout groups are disabled so that cards moved during attacks are not pulled back
		// into the row.
		enG.enabled = false;

		HorizontalLayoutGroup enP = playerCardsHolder.GetComponent<HorizontalLayoutGroup>();
		enP.enabled = false;

		// OrderBy is stable and false sorts before true, so enemy cards come first, each side in
		// deck order.
		listPlayers = listPlayers.OrderBy(px => px.isPlayer).ToList();

		foreach (ArenaPlayer ob in listPlayers)
		{
			RectTransform r = ob.GetComponent<RectTransform>();
			// worldPositionStays true keeps each card where it is on screen while it changes
			// parent, and SetStartPos is called afterwards.
			ob.transform.SetParent(canvasCards.transform, true);
			ob.SetStartPos();
		}
		
		this.StartTurns();
	}

	/// <summary>
	/// Get player targets, if not dead
	/// </summary>
	/// <param name="isPlayerT"></param>
	/// <param name="amt"></param>
	/// <returns></returns>
	public List<ArenaPlayer> GetTargets(bool isPlayerT, int amt)
	{
		// isPlayerT true collects cards whose isPlayer is false, and false collects isPlayer
		// cards. It returns up to amt living cards in list order. For example, amt 2 over [dead,
		// A, B, C] gives [A, B], and amt 0 or less gives an empty list.
		int amtC = 0;

		List<ArenaPlayer> o_players = new List<ArenaPlayer>();

		for (int i = 0; i < listPlayers.Count; i++)
		{
			ArenaPlayer indexPlayer = listPlayers[i];

			if (isPlayerT)
			{
				if (indexPlayer.isPlayer)
				{
					continue;
				}
			}
			else{
				if (!indexPlayer.isPlayer)
				{
					continue;
				}
			}

			if (amtC >= amt) break;

			if (!indexPlayer.isDead)
			{
				amtC++;
				o_players.Add(indexPlayer);
			}
		}

		return o_players;
	}
	
	/// <summary>
	/// Resets all four slots to the empty sprite with no_spell shown and passive hidden, then fills
	/// slots by spell.slot from 0 to 3. Other slot values are ignored, and if two spells share a
	/// slot the later one wins.
	/// </summary>
	private void UpdateSpellUi(ArenaPlayer pPlayer)
	{
		List<ArenaSpell> xSpellList = pPlayer.GetPlayerSpellList();

		Image img = btnSlot1.gameObject.transform.Find("icon").GetComponent<Image>();
		GameObject noSpell = btnSlot1.transform.Find("no_spell").gameObject;
		GameObject passive = btnSlot1.gameObject.transform.Find("passive").gameObject;

		img.sprite = SpriteEmpty;
		noSpell.SetActive(true);

		Image img2 = btnSlot2.gameObject.transform.Find("icon").GetComponent<Image>();
		GameObject noSpell2 = btnSlot2.transform.Find("no_spell").gameObject;
		GameObject passive2 = btnSlot2.gameObject.transform.Find("passive").gameObject;
		
		img2.sprite = SpriteEmpty;
		noSpell2.SetActive(true);

		Image img3 = btnSlot3.gameObject.transform.Find("icon").GetComponent<Image>();
		GameObject noSpell3 = btnSlot3.transform.Find("no_spell").gameObject;
		GameObject passive3 = btnSlot3.gameObject.transform.Find("passive").gameObject;
		
		img3.sprite = SpriteEmpty;
		noSpell3.SetActive(true);

		Image img4 = btnSlot4.gameObject.transform.Find("icon").GetComponent<Image>();
		GameObject noSpell4 = btnSlot4.transform.Find("no_spell").gameObject;
		GameObject passive4 = btnSlot4.gameObject.transform.Find("passive").gameObject;
		
		img4.sprite = SpriteEmpty;
		noSpell4.SetActive(true);

		passive.SetActive(false);
		passive2.SetActive(false);
		passive3.SetActive(false);
		passive4.SetActive(false);

		foreach (ArenaSpell s in xSpellList)
		{
			switch (s.slot)
			{
				default:
					break;
				case 0:

					noSpell.SetActive(false);
					img.sprite = s.icon;

					if(s.isPassive)
					{
						passive.SetActive(true);
					}

					break;
				case 1:

					noSpell2.SetActive(false);
					img2.sprite = s.icon;

					if(s.isPassive)
					{
						passive2.SetActive(true);
					}
					
					break;
				case 2:

					noSpell3.SetActive(false);
					img3.sprite = s.icon;

					if(s.isPassive)
					{
						passive3.SetActive(true);
					}
					
					break;

				case 3:

					noSpell4.SetActive(false);
					img4.sprite = s.icon;

					if(s.isPassive)
					{
						passive4.SetActive(true);
					}

					break;
			}
		}
	}

	public void OnCardSelected(ArenaPlayer pPlayer)
	{
		// Clearing the listeners first stops closures for a previously selected card from also
		// firing. Each new listener captures pPlayer.
		btnSlot1.onClick.RemoveAllListeners();
		btnSlot2.onClick.RemoveAllListeners();
		btnSlot3.onClick.RemoveAllListeners();
		btnSlot4.onClick.RemoveAllListeners();

		btnSlot1.onClick.AddListener(() => {
			OnSlot1Selected(pPlayer, false);
		});

		btnSlot2.onClick.AddListener(() => {
			OnSlot2Selected(pPlayer, false);
		});

		btnSlot3.onClick.AddListener(() => {
			OnSlot3Selected(pPlayer, false);
		});

		btnSlot4.onClick.AddListener(() => {
			OnSlot4Selected(pPlayer, false);
		});
		
		UpdateSpellCooldownUi(pPlayer);
		UpdateSpellUi(pPlayer);
	}

	private void HiddeAllGlowSlot()
	{
		btnSlot1.transform.Find("glow").gameObject.SetActive(false);
		btnSlot2.transform.Find("glow").gameObject.SetActive(false);
		btnSlot3.transform.Find("glow").gameObject.SetActive(false);
		btnSlot4.transform.Find("glow").gameObject.SetActive(false);
	}

	/// <summary>
	/// A cooling slot shows the remaining count and a fill of cooldown / maxCooldown, for example 2
	/// / 4 = 0.5. Each ready slot clears every glow and then lights its own, so only the last ready
	/// spell in list order stays lit.
	/// </summary>
	private void UpdateSpellCooldownUi(ArenaPlayer pPlayer)
	{
		List<ArenaSpell> xSpellList = pPlayer.GetPlayerSpellList();

		foreach (ArenaSpell s in xSpellList)
		{

			switch (s.slot)
			{
				case 0:

					GameObject cd = btnSlot1.transform.Find("cd").gameObject;

					if (s.cooldown > 0)
					{

						btnSlot1.transform.Find("glow").gameObject.SetActive(false);

						TextMeshProUGUI txt = cd.transform.Find("textCount").GetComponent<TextMeshProUGUI>();
						Image img = cd.GetComponent<Image>();
						txt.text = "" + s.cooldown;
						float am = (float) s.cooldown / (float) s.maxCooldown;
						img.fillAmount = am;
						cd.SetActive(true);
					}else{
						cd.SetActive(false);
						HiddeAllGlowSlot();
						btnSlot1.transform.Find("glow").gameObject.SetActive(true);
					}
					
					break;

				case 1:

					GameObject cd2 = btnSlot2.transform.Find("cd").gameObject;

					if (s.cooldown > 0)
					{

						btnSlot2.transform.Find("glow").gameObject.SetActive(false);

						TextMeshProUGUI txt = cd2.transform.Find("textCount").GetComponent<TextMeshProUGUI>();
						Image img = cd2.GetComponent<Image>();
						txt.text = "" + s.cooldown;
						float am = (float) s.cooldown / (float) s.maxCooldown;
						img.fillAmount = am;
						cd2.SetActive(true);
					}else{
						cd2.SetActive(false);
						HiddeAllGlowSlot();
						btnSlot2.transform.Find("glow").gameObject.SetActive(true);
					}
					
					break;

				case 2:

					GameObject cd3 = btnSlot3.transform.Find("cd").gameObject;

					if (s.cooldown > 0)
					{

						btnSlot3.transform.Find("glow").gameObject.SetActive(false);

						TextMeshProUGUI txt = cd3.transform.Find("textCount").GetComponent<TextMeshProUGUI>();
						Image img = cd3.GetComponent<Image>();
						txt.text = "" + s.cooldown;
						float am = (float) s.cooldown / (float) s.maxCooldown;
						img.fillAmount = am;
						cd3.SetActive(true);
					}else{
						cd3.SetActive(false);
						HiddeAllGlowSlot();
						btnSlot3.transform.Find("glow").gameObject.SetActive(true);
					}
					
					break;

				case 3:

					GameObject cd4 = btnSlot4.transform.Find("cd").gameObject;

					if (s.cooldown > 0)
					{

						btnSlot4.transform.Find("glow").gameObject.SetActive(false);

						TextMeshProUGUI txt = cd4.transform.Find("textCount").GetComponent<TextMeshProUGUI>();
						Image img = cd4.GetComponent<Image>();
						txt.text = "" + s.cooldown;
						float am = (float) s.cooldown / (float) s.maxCooldown;
						img.fillAmount = am;
						cd4.SetActive(true);
					}else{
						cd4.SetActive(false);
						HiddeAllGlowSlot();
						btnSlot4.transform.Find("glow").gameObject.SetActive(true);
					}
					
					break;
				
			} //end switch
		} //end for each
	}

	/// <summary>
	/// A slot that is still cooling only refreshes its cooldown display and returns without
	/// changing selectedSpell. A passive spell shows its info but is never selected. With pAuto
	/// true, as StartTurns and DoDelayedAttack pass, the popup is skipped. The other three handlers
	/// repeat this for slots 1 to 3.
	/// </summary>
	private void OnSlot1Selected(ArenaPlayer pPlayer, bool pAuto)
	{
		List<ArenaSpell> xSpellList = pPlayer.GetPlayerSpellList();

		foreach (ArenaSpell s in xSpellList)
		{

			switch (s.slot)
			{
				default:
					break;
				case 0:

					GameObject cd = btnSlot1.transform.Find("cd").gameObject;

					if (s.cooldown > 0)
					{
						btnSlot1.transform.Find("glow").gameObject.SetActive(false);

						TextMeshProUGUI txt = cd.transform.Find("textCount").GetComponent<TextMeshProUGUI>();
						Image img = cd.GetComponent<Image>();
						txt.text = "" + s.cooldown;
						float am = (float) s.cooldown / (float) s.maxCooldown;
						img.fillAmount = am;
						cd.SetActive(true);
						return;
					}else{
						cd.SetActive(false);
					}
					
					if (!s.isPassive)
					{
						this.selectedSpell = s.slot;
						HiddeAllGlowSlot();
						btnSlot1.transform.Find("glow").gameObject.SetActive(true);
					}

					ShowSpellInfoPopUp(s, btnSlot1, pAuto);
					
					break;
			} //end switch
		} //end for each
	}
	private void OnSlot2Selected(ArenaPlayer pPlayer, bool pAuto)
	{
		List<ArenaSpell> xSpellList = pPlayer.GetPlayerSpellList();

		foreach (ArenaSpell s in xSpellList)
		{

			switch (s.slot)
			{
				default:
					break;
				case 1:

					GameObject cd = btnSlot2.transform.Find("cd").gameObject;

					if (s.cooldown > 0)
					{
						btnSlot2.transform.Find("glow").gameObject.SetActive(false);

						TextMeshProUGUI txt = cd.transform.Find("textCount").GetComponent<TextMeshProUGUI>();
						Image img = cd.GetComponent<Image>();
						txt.text = "" + s.cooldown;
						float am = (float) s.cooldown / (float) s.maxCooldown;
						img.fillAmount = am;
						cd.SetActive(true);
						return;
					}else{
						cd.SetActive(false);
					}
					
					if (!s.isPassive)
					{
						this.selectedSpell = s.slot;
						HiddeAllGlowSlot();
						btnSlot2.transform.Find("glow").gameObject.SetActive(true);
					}

					ShowSpellInfoPopUp(s, btnSlot2, pAuto);
					
					break;
			} //end switch
		} //end for each
	}
	private void OnSlot3Selected(ArenaPlayer pPlayer, bool pAuto)
	{
		List<ArenaSpell> xSpellList = pPlayer.GetPlayerSpellList();

		foreach (ArenaSpell s in xSpellList)
		{

			switch (s.slot)
			{
				default:
					break;
				case 2:

					GameObject cd = btnSlot3.transform.Find("cd").gameObject;

					if (s.cooldown > 0)
					{
						btnSlot3.transform.Find("glow").gameObject.SetActive(false);

						TextMeshProUGUI txt = cd.transform.Find("textCount").GetComponent<TextMeshProUGUI>();
						Image img = cd.GetComponent<Image>();
						txt.text = "" + s.cooldown;
						float am = (float) s.cooldown / (float) s.maxCooldown;
						img.fillAmount = am;
						cd.SetActive(true);
						return;
					}else{
						cd.SetActive(false);
					}
					
					if (!s.isPassive)
					{
						this.selectedSpell = s.slot;
						HiddeAllGlowSlot();
						btnSlot3.transform.Find("glow").gameObject.SetActive(true);
					}

					ShowSpellInfoPopUp(s, btnSlot3, pAuto);
					
					break;
			} //end switch
		} //end for each
	}
	/// <summary>
	/// The same as OnSlot1Selected but for slot index 3. Here the parameter is named isAuto, which
	/// hides the field of the same name inside this method.
	/// </summary>
	private void OnSlot4Selected(ArenaPlayer pPlayer, bool isAuto)
	{
		List<ArenaSpell> xSpellList = pPlayer.GetPlayerSpellList();

		foreach (ArenaSpell s in xSpellList)
		{

			switch (s.slot)
			{
				default:
					break;
				case 3:

					GameObject cd = btnSlot4.transform.Find("cd").gameObject;
					
					if (s.cooldown > 0)
					{
						
						btnSlot4.transform.Find("glow").gameObject.SetActive(false);

						TextMeshProUGUI txt = cd.transform.Find("textCount").GetComponent<TextMeshProUGUI>();
						Image img = cd.GetComponent<Image>();
						txt.text = "" + s.cooldown;
						float am = (float) s.cooldown / (float) s.maxCooldown;
						img.fillAmount = am;
						cd.SetActive(true);
						return;
					}else{
						cd.SetActive(false);
					}
					
					if (!s.isPassive)
					{
						this.selectedSpell = s.slot;
						HiddeAllGlowSlot();
						btnSlot4.transform.Find("glow").gameObject.SetActive(true);
					}

					ShowSpellInfoPopUp(s, btnSlot4, isAuto);
					
					break;
			} //end switch
		} //end for each
	}

	/// <summary>
	/// The popup grows from scale 0.7 to 1 over 0.2 seconds, and Update closes it after 300 frames.
	/// </summary>
	private void ShowSpellInfoPopUp(ArenaSpell pSpell, Button pBtn, bool isAuto)
	{
		if(isAuto) return;

		uiPopUpSpellInfo.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		uiPopUpSpellInfo.SetActive(true);
		uiPopUpSpellInfo.transform.DOScale(1, 0.2f);
		
		TextMeshProUGUI textData = uiPopUpSpellInfo.transform.Find("textData").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textTitle = uiPopUpSpellInfo.transform.Find("textTitle").GetComponent<TextMeshProUGUI>();
		string textContent = string.Empty;

		textContent = textContent + pSpell.SpellInfo + "" ;

		textData.text = textContent;
		textTitle.text = pSpell.SpellName;
		infoboxDuration = 300;
	}

	/// <summary>
	/// Deactivates the popup only after the shrink tween completes. DoAttack calls this even when
	/// the popup is already hidden.
	/// </summary>
	private void CloseSpellInfoPopUp()
	{
		uiPopUpSpellInfo.transform.DOScale(0.8f, 0.07f).OnComplete(() =>{
			uiPopUpSpellInfo.SetActive(false);
		});
	}
	
	private void Update ()
	{		
		// The countdown drops by one per frame, so the popup closes on the frame it reaches 0.
		if(infoboxDuration > 0)
		{
			infoboxDuration--;
			if(infoboxDuration <= 0.1f)
			{
				CloseSpellInfoPopUp();
				infoboxDuration = 0;
			}
		}

		// After the first 900 frames, checkWin runs every 300 frames alongside the calls from
		// StartTurns.
		if(ckc > 0)
		{
			ckc--;
			if(ckc <= 0)
			{
				checkWin();
				Debug.Log("check battle end");
				ckc = 300;
			}
		}
	}

	/// <summary>
	/// Acts for the first living card in list order whose turn flag is set.
	/// </summary>
	public void DoAttack()
	{
		this.CloseSpellInfoPopUp();

		if (isBattleEnded) 
		{
			Debug.Log("battle already ended!");
			return;
		}
		
		ArenaPlayer pPlayer = null;

		for (int i = 0; i < listPlayers.Count; i++)
		{
			ArenaPlayer ic = listPlayers[i];
			if (ic.getIsMyTurn() && !ic.isDead)
			{
				pPlayer = ic;
				break;
			}
		}

		if(pPlayer == null)
		{
			Debug.Log("no player has turn, attack failed!");
			return;
		}
		
		if(!pPlayer.isPlayer && !isEnUserControl)
		{
			Debug.Log("You can't attack on be half of the enemy");
			return;
		}

		StartCoroutine(DoDelayedAttack(pPlayer));
		// At this point the coroutine has only reached its first wait, so the attacker still
		// reports its turn. StartTurns therefore only runs checkWin before returning.
		StartTurns();
	}
	
	/// <summary>
	/// Returns the list object itself, not a copy, so callers see later changes and their own
	/// changes affect the battle.
	/// </summary>
	public List<ArenaPlayer> GetPlayersList()
	{
		return this.listPlayers;
	}

	/// <summary>
	/// GetPlayerListF returns a new list of living isPlayer cards, and GetEnemyListF returns the
	/// living non-player cards.
	/// </summary>
	public List<ArenaPlayer> GetPlayerListF()
	{
		List<ArenaPlayer> pList = new List<ArenaPlayer>();

		foreach (ArenaPlayer ic in listPlayers)
		{
			if(!ic.isPlayer)
			{
				continue;
			}

			if(ic.isDead)
			{
				continue;
			}

			pList.Add(ic);
		}

		return pList;
	}

	public List<ArenaPlayer> GetEnemyListF()
	{
		List<ArenaPlayer> pList = new List<ArenaPlayer>();

		foreach (ArenaPlayer ic in listPlayers)
		{

			if(ic.isPlayer)
			{
				continue;
			}
			
			if(ic.isDead)
			{
				continue;
			}

			pList.Add(ic);
		}

		return pList;
	}
	
	public FTeamStatus teamPlayer;
	public FTeamStatus teamEnemy;
	
	/// <summary>
	/// Set when the outcome upload starts. From then on checkWin returns true at once, so
	/// StartTurns hands out no more turns.
	/// </summary>
	bool hasDataSent = false;
	
	/// <summary>
	/// The isPlayer side is checked first, so if both sides have no living cards, the first branch
	/// and its outcome string are used. doDataSub sets hasDataSent before its first yield, so the
	/// flag is already set when DoXDData returns.
	/// </summary>
	private bool checkWin()
	{
		if (hasDataSent) return true;

		List<ArenaPlayer> eList = listPlayers.Where(hx => !hx.isDead && hx.isPlayer == true).ToList();

		if (eList.Count <= 0)
		{
			
			Debug.Log("enemy wins");
			DoXDData("win00");

			isBattleEnded = true;
			
			return true;
		}

		List<ArenaPlayer> pList = listPlayers.Where(hx => !hx.isDead && hx.isPlayer == false).ToList();

		if (pList.Count <= 0)
		{
			Debug.Log("player wins");
			
			DoXDData("wi56");
			
			isBattleEnded = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns while any card holds a turn. Otherwise it picks the living card whose bar has
	/// reached its max with the highest current value; ties keep list order because
	/// OrderByDescending is stable. For example, bars of 120 and 105 against a max of 100 give the
	/// turn to the 120 card.
	/// </summary>
	private void StartTurns()
	{
		
		if(checkWin()) return;

		if (isBattleEnded) return;

		foreach (ArenaPlayer player in listPlayers)
		{
			if (player.getIsMyTurn()) return;
		}

		ArenaPlayer startPlayer = null;
		
		if (startPlayer == null)
		{

			List<ArenaPlayer> pOP = listPlayers.Where(p => p.attackBarCurrent >= p.attackBarMax && !p.isDead).ToList();
			List<ArenaPlayer> pOC = pOP.OrderByDescending(p => p.attackBarCurrent).ToList();

			if (pOC.Count > 0)
			{
				ArenaPlayer pSelectedA = pOC[0];
				startPlayer = pSelectedA;
			}
		}

		// No card is ready, so every living bar gets one tick and the search repeats. The
		// recursion depth equals the number of ticks needed before some card is ready.
		if (startPlayer == null)
		{
			//did not find a player with turn ends
			OnEndTurnTick();

			this.StartTurns();
			return;
		}


		startPlayer.SetIsMyTurn(true);
		startPlayer.UpdateUi();
		startPlayer.OnObtainTurn();

		// OnObtainTurn can leave the card dead, in which case the search runs again.
		if (startPlayer.isDead)
		{
			this.StartTurns();
			return;
		}

		//start the battle
		if(!startPlayer.isPlayer)
		{
			if(isEnUserControl)
			{
				attackUi.gameObject.SetActive(true);
				OnCardSelected(startPlayer);
				OnSlot1Selected(startPlayer, true);
			}
			else
			{
				StartCoroutine(DoDelayedAttack(startPlayer));
				attackUi.gameObject.SetActive(false);
			}
		}

		// Own cards attack straight away in auto mode or when stunned, asleep or frozen. Otherwise
		// the slot UI opens with slot 0 preselected and no popup, waiting for DoAttack.
		if(startPlayer.isPlayer)
		{
			if(this.isAuto)
			{
				StartCoroutine(DoDelayedAttack(startPlayer));
			}else{

				if(startPlayer.HasDeBuff(ArenaSpell.OPCODE_DEBUFF_STUN))
				{
					StartCoroutine(DoDelayedAttack(startPlayer));
				}
				else if(startPlayer.HasDeBuff(ArenaSpell.OPCODE_DEBUFF_SLEEP))
				{
					StartCoroutine(DoDelayedAttack(startPlayer));
				}
				else if(startPlayer.HasDeBuff(ArenaSpell.OPCODE_DEBUFF_FREEZE))
				{
					StartCoroutine(DoDelayedAttack(startPlayer));
				}else{
					attackUi.gameObject.SetActive(true);
					OnCardSelected(startPlayer);
					OnSlot1Selected(startPlayer, true);
				}
			}
		}
	}
	
	/// <summary>
	/// WaitForSeconds runs on scaled time, so at speed 3 (timeScale 2.1) the final 0.9-second wait
	/// lasts about 0.43 real seconds.
	/// </summary>
	private IEnumerator DoDelayedAttack(ArenaPlayer pPlayer)
	{
		attackUi.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.1f);

		// If the selected spell cannot be used, the turn is consumed with OnTurnUsed and play
		// moves on without attacking.
		bool shouldskip = !pPlayer.GetCanUseSpell(this.selectedSpell);

		if(shouldskip)
		{
			yield return new WaitForSeconds(0.5f);
			pPlayer.OnTurnUsed();
			this.StartTurns();
			Debug.Log("spell is cd, skip: " + this.selectedSpell);
			yield break;
		}

		yield return new WaitForSeconds(0.2f);

		// finished stays 0 until the callback passed to RegisterOnFinishedCallBack reports a
		// result, and the loop below waits one frame at a time until then.
		int finished = 0;
		pPlayer.RegisterOnFinishedCallBack((int xb) => {
			finished = xb;
		});

		pPlayer.Attack(listPlayers, this.selectedSpell, isAuto);
		
		while(finished == 0)
		{
			yield return null;
		}

		// A result of 2 resets to slot 0 and reselects it quietly. StartTurns is not called, so
		// the turn stays with this card until DoAttack runs again.
		if(finished == 2)
		{
			Debug.Log("failed atk");
			this.selectedSpell = 0;
			OnSlot1Selected(pPlayer, true);
			yield break;
		}

		yield return new WaitForSeconds(0.9f);

		this.selectedSpell = 0;

		this.StartTurns();
	}

	/// <summary>
	/// Fills the win labels by child path and puts timeScale back to 1 and fixedDeltaTime to 0.02.
	/// ShowLose does the same for its single label.
	/// </summary>
	public void ShowWin(string mit, string gem, string ap, string info)
	{
		winUi.SetActive(true);
		TextMeshProUGUI xMit = winUi.transform.Find("content/textMit").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI xGem = winUi.transform.Find("content/textGems").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI xAp = winUi.transform.Find("content/textAp").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI xInfo = winUi.transform.Find("content/textInfo").GetComponent<TextMeshProUGUI>();

		xMit.text = mit;
		xGem.text = gem;
		xAp.text = ap;
		xInfo.text = info;
		
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}

	public void ShowLose(string info)
	{
		loseUi.SetActive(true);
		TextMeshProUGUI xInfo = loseUi.transform.Find("content/text").GetComponent<TextMeshProUGUI>();

		xInfo.text = info;
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}

	public void CloseBattle()
	{
		switchScene.OpenScene("sceneTheArenaMain");
	}

	/// <summary>
	/// "normal" always loads the fixed normal_attack sprite. Any other name is appended to the
	/// folder, so a Rarity of "2" and a SpellId of "stronghold" load "spellicons/2/stronghold".
	/// Resources.Load returns null when no such sprite exists.
	/// </summary>
	public Sprite GetSpellIcon(string pSpell, string pElement = "")
	{
		string path = "spellicons/";
		
		if (pSpell == "normal")
		{
			return Resources.Load<Sprite>(path + "normal_attack");
		}
		
		string f = path + "" + pSpell;
		
		return Resources.Load<Sprite>(f);
	}

	/// <summary>
	/// On confirmation, submits the same outcome string that checkWin sends when no isPlayer card
	/// is alive.
	/// </summary>
	public void doExit() {
		FMessageBox.mb.Show_ConfirmMessageBox("Alert", "Are you sure you want to exit without completing the battle? you will be given a loss", 
			passCanvasMain, 
			(a) =>
			{
				DoXDData("win00");
			}, null);
	}
	
	private void DoXDData(string pWfp)
	{
		DataSub(pWfp);
	}
	
	/// <summary>
	/// The retry buttons in doDataSub also come back through DoXDData to this method, sending the
	/// same outcome again.
	/// </summary>
	public void DataSub(string pOutcome)
	{

		StartCoroutine(doDataSub(pOutcome));

	}

	private IEnumerator doDataSub(string pOutcome)
	{

		//***********************************************
		// sending data...
		//***********************************************
		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;

		string path = "/secure_api/thearena/battle/battle_done.php";

		string fullURL = FastLinks.fastLink.HOST + path;
		// hasDataSent is set before the request so checkWin and StartTurns stop as soon as the
		// upload begins, even if it later fails.
		hasDataSent = true;

		WWWForm form = new WWWForm();
		form.AddField("userid", uid);
		form.AddField("token", token);
		
		form.AddField("key", string.Empty + _ArenaBattle.x_key);
		form.AddField("outcome", string.Empty + pOutcome);
		form.AddField("oid", string.Empty + _ArenaBattle.op_id);
		
		GameObject ob_spinner = null;

		ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasMain);
		
		//**********************
		//sending post
		//**********************
		UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(fullURL, form);
		
		// The request is abandoned after 10 seconds and handled by the error branch.
		www1.timeout = 10;

		yield return www1.Send();

		FMessageBox.mb.EndSpinner(ob_spinner);
		
		bool isSuccss = false;
		
		if (!www1.isError)
		{
			string data = www1.downloadHandler.text;
			JsonData jsonData = null;

			try
			{
				jsonData = JsonMapper.ToObject(data);

				// Only a reply with an "error" key is acted on. Its value chooses the branch, and
				// "success" is one of those values.
				if (FMessageBox.mb.JsonDataContainsKey(jsonData, "error"))
				{

					string errMsg = (string) jsonData["error"];
					switch (errMsg)
					{
						default:
							FMessageBox.mb.Show_ConfirmMessageBox("Submit Error 1", "There was an error trying to submit the data, try again?", 
								passCanvasMain, (aa) => { DoXDData(pOutcome); }, () => { this.onCancel();});
							break;
						case "invaild_user":
							GameOffManage.gamemanage.OnLoginInvaild(data);
							break;
						case "no_access":
							FMessageBox.mb.Show_MessageBoxInfo(
								"Error", 
								"Invaild Request: please try again!",
								passCanvasMain, null);
							break;
						case "server_error":

							string serTitle = jsonData["s_title"].ToString();
							string serInfo = jsonData["s_text"].ToString();
							string s_control = jsonData["s_control"].ToString();

							FMessageBox.mb.Show_MessageBoxInfo(
								serTitle, 
								serInfo,
								passCanvasMain, 
								(d) => {
									// Leaves for the arena main scene after the message only if
									// s_control contains "1".
									if (s_control.Contains("1"))
									{
										switchScene.OpenScene("sceneTheArenaMain");
									}
								});
						break;
						case "success":
							isSuccss = true;
						break;
					} // end switch error
				}
			}
			catch (Exception e)
			{
				FMessageBox.mb.Show_ConfirmMessageBox("Submit Error 2", "There was an error trying to submit the data, try again?", 
					passCanvasMain, (aa) => { DoXDData(pOutcome); }, () => { this.onCancel();});
				Debug.Log("expection: " + e.ToString());
			}

			if (isSuccss) {
				// The "data" object supplies the reward labels, and only a win value of "1" opens
				// the win panel. string.Concat turns each JsonData value into its text.
				JsonData resultData = jsonData["data"];
				string mit = string.Concat(string.Empty, resultData["mit"]);
				string gem = string.Concat(string.Empty, resultData["gem"]);
				string ap = string.Concat(string.Empty, resultData["ap"]);
				string info = string.Concat(string.Empty, resultData["info"]);
				string win = string.Concat(string.Empty, resultData["win"]);
				if (win.Equals("1"))
				{
					ShowWin(mit, gem, ap, info);
				}
				else
				{
					ShowLose(info);
				}
			}
		}
		else
		{
			Debug.Log("Error");
			FMessageBox.mb.Show_ConfirmMessageBox("Submit Error 0", "There was an error trying to submit the data, try again?", 
				passCanvasMain, (aa) => { DoXDData(pOutcome); }, () => { this.onCancel();});

			GameOffManage.gamemanage.OnHostError();
		}
		
	}
	
	/// <summary>
	/// Gives each living card one attack-bar tick; StartTurns repeats this until some card is
	/// ready.
	/// </summary>
	public void OnEndTurnTick() {
		foreach (ArenaPlayer player in listPlayers)
		{
			if (player.isDead) continue;
			player.AddAttackBar();
		}
	}

	/// <summary>
	/// Returns the first card whose card_uid equals selectedId, or null when none match.
	/// </summary>
	public ArenaPlayer GetSelectedPlayer()
	{
		foreach (ArenaPlayer xP in listPlayers)
		{
			if (xP.card_uid.Equals(selectedId))
			{
				return xP;
			}
		}

		return null;
	}
	
	public void ShakeScreen()
	{
		// Shakes the sub canvas for 0.23 seconds with strength 60, vibrato 100 and randomness
		// 790.1, with fade-out on. It then snaps back to the origin so repeated shakes do not
		// drift.
		this.passCanvassub.transform.DOShakePosition(0.23f, 60f, 100, 790.1f, false, true).OnComplete(() =>
		{
			this.passCanvassub.transform.localPosition = new Vector2(0, 0);
		});
	}

	/// <summary>
	/// Called from the retry dialogs' cancel action to return to the arena main scene.
	/// </summary>
	void onCancel() {
		switchScene.OpenScene("sceneTheArenaMain");
	}

}
