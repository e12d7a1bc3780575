/*
 * Runs the dungeon screen of a card game. On Start it posts the session's user id and token to the
 * dungeon data endpoint, fills the player header and deck from the reply, and sets up each child
 * tile of tilesContainer as a locked, chest, enemy, mine, question or empty tile. It also shows or
 * hides the boss button. Tile and button clicks open popups whose buttons start further request
 * coroutines, and each of these posts to its own endpoint and reacts to the reply's "error" field.
 * A confirmed battle hands arrayDeck and the enemy cards to FDungeonBattle, whose result callback
 * posts the outcome and opens the win or lose panel. State shared between these steps lives in
 * fields: the key counts, arrayDeck, arrayTiles and arrayItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using LitJson;
using DG.Tweening;

/// <summary>
/// Start fetches SwitchScene and FDungeonBattle with GetComponent, so both must sit on the same
/// GameObject as this component or every scene change and battle start fails.
/// </summary>
public class DungeonHome : MonoBehaviour
{
    /// <summary>
    /// Parent for every spinner and message box this screen opens, so all request feedback appears
    /// on this canvas.
    /// </summary>
    public GameObject passCanvas;
	/// <summary>
	/// Taken from this GameObject in Start; every close, home and error path that leaves the screen
	/// goes through it.
	/// </summary>
	private SwitchScene switchScene;

	/// <summary>
	/// Each direct child must carry an FDungeonTile. SetUpTiles matches children to server entries
	/// by the tile's own number, not by child order.
	/// </summary>
	public GameObject tilesContainer;  
	/// <summary>
	/// Closed-chest sprites for server chest types 1, 2 and 3 in that order; SetUpTiles hands one
	/// to ShowChest for each chest tile.
	/// </summary>
	public Sprite chestBronze;
	public Sprite chestSilver;
	public Sprite chestGold;

	/// <summary>
	/// Opened-chest sprites for the same three types. They travel through ViewChest and
	/// CollectChest to the popup that shows the reward.
	/// </summary>
	public Sprite chestBronzeOpen,chestSilverOpen,chestGoldOpen;

   	/// <summary>
   	/// Runs the actual fights. onClickBattle and onClickBossBattle call mStartBattle on it, and its
   	/// callbacks lead to the result requests.
   	/// </summary>
   	private FDungeonBattle _battle;

	/// <summary>
	/// Result panels. Their Hide methods go back through switchScene before deactivating them.
	/// </summary>
	public GameObject sceneWin, sceneLose;

	public GameObject scenePreview;
	/// <summary>
	/// Header texts filled once per data load from udata: "Lv.&lt;level&gt;",
	/// "&lt;xp&gt;/&lt;xpmax&gt;" and "&lt;energy&gt;/&lt;max&gt;".
	/// </summary>
	public TextMeshProUGUI textLevel,textXP,textEnegry;
	/// <summary>
	/// Fill images whose fillAmount is the XP ratio and the energy ratio computed in
	/// DoGetDungeonData.
	/// </summary>
	public Image imgXpPro,imgEnergyPro;

	/// <summary>
	/// Cards shown in a battle preview are instantiated from cardPreviewDesign under scrollPreview.
	/// Each instance is activated after Instantiate, so the template itself can stay inactive.
	/// </summary>
	public GameObject scrollPreview,cardPreviewDesign;
	public TextMeshProUGUI textAttackEnegryCost;
	/// <summary>
	/// Its listener is replaced on each ViewPreviewBattle call, so it always attacks the enemy that
	/// was previewed last.
	/// </summary>
	public Button btnAttack;
	/// <summary>
	/// Filled from tilesContainer's children in SetUpTiles and scanned by tile number for every
	/// server entry.
	/// </summary>
	private List<FDungeonTile> arrayTiles = new List<FDungeonTile>();
	/// <summary>
	/// The player's cards from udata.owndeck. Both battle checks refuse to start when it is empty,
	/// and both battle starters pass it to FDungeonBattle as the player's side.
	/// </summary>
	private List<FCard> arrayDeck = new List<FCard>();
	/// <summary>
	/// Preview card instances from the last ViewPreviewBattle call, kept so the next call can
	/// destroy them before building new ones.
	/// </summary>
	private List<GameObject> arrayItems = new List<GameObject>();
	public TextMeshProUGUI textCurrentDeck;

	/// <summary>
	/// The chest popup offers the open action. The second popup shows the reward once the server
	/// confirms it.
	/// </summary>
	public GameObject sceneChestPreview,popupChestOpened;




	/// <summary>
	/// The mine info panel and the upgrade panel. The upgrade panel opens on top of the info panel
	/// and both read their numbers from the FDungeonTile passed in.
	/// </summary>
	public GameObject sceneMineView,sceneMineUpgrade;
	/// <summary>
	/// Panel opened by btnBoss. SetupBoss hides the button entirely when the server reports no
	/// boss.
	/// </summary>
	public GameObject sceneBossPreview;
	public Button btnBoss;
	public TextMeshProUGUI textBossInfo;
	public Image bossHpPro;
	/// <summary>
	/// Supplies icons for rewards whose tag is not "card", both on chest tiles and in the chest
	/// reward popup.
	/// </summary>
	public FInventoryHelper inven;
	/// <summary>
	/// Bronze, silver and gold key counts parsed from udata. Chest click handlers read these fields
	/// when clicked, so the popup shows the value from the latest data load.
	/// </summary>
	private long key_b,key_s,key_g;

	/// <summary>
	/// Show the ore and shard totals as raw strings from udata; they are not parsed.
	/// </summary>
	public TextMeshProUGUI textOre,textShards;

    /// <summary>
    /// switchScene and _battle have to be fetched before GetDungeonData starts, because error
    /// callbacks and battle starts triggered by its reply use them.
    /// </summary>
    void Start()
    {
		switchScene = this.GetComponent<SwitchScene>();
		_battle = GetComponent<FDungeonBattle>();
        GetDungeonData();
    }

    // Update is called once per frame
    void Update()
    {

    }




	/// <summary>
	/// Fills the mine panel from the tile's mine fields, which SetUpTiles, DoCollectMine and
	/// DoUpgradeMine keep up to date. It is called again after collecting and after upgrading, so
	/// the panel always redraws from the tile's current values.
	/// </summary>
	private void ViewMine(string pid,FDungeonTile pTile)
	{
		sceneMineView.SetActive(true);
		TextMeshProUGUI title = sceneMineView.transform.Find("con/header/textTitle").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI info = sceneMineView.transform.Find("con/textInfoLevels").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textInfo = sceneMineView.transform.Find("con/textInfo").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textName = sceneMineView.transform.Find("con/textName").GetComponent<TextMeshProUGUI>();
		Image imgICon = sceneMineView.transform.Find("con/icon").GetComponent<Image>();



	
		Button btnCollect = sceneMineView.transform.Find("con/ButtonCollect").GetComponent<Button>();
		Button btnUpgrade = sceneMineView.transform.Find("con/ButtonUpgrade").GetComponent<Button>();
		Button ButtonClose = sceneMineView.transform.Find("con/ButtonClose").GetComponent<Button>();

		// With mineLevel 3, mineRate 2, mineCurrent 40 and mineStorage 150, the panel reads "Mine
		// Lv.3", "Production: 2 every 5mins" and "Storage: 40/150".
		title.text = "Mine Lv."+pTile.mineLevel;
		info.text = "Level: <color=yellow>"+pTile.mineLevel+"</color>";
		info.text += "\nProduction: <color=yellow>"+pTile.mineRate+" every 5mins</color>";
		info.text += "\nStorage: <color=yellow>"+pTile.mineCurrent+"/"+pTile.mineStorage+"</color>";
		textName.text = "Mine";

		// Listeners are cleared before adding because the panel is reopened many times. Without
		// this, one click would run collect or upgrade once for every earlier open.
		btnUpgrade.onClick.RemoveAllListeners();
		btnUpgrade.onClick.AddListener(() => {
				ViewMineUpgrade(pid,pTile);
		});


		ButtonClose.onClick.RemoveAllListeners();
		ButtonClose.onClick.AddListener(() => {
				CloseMine();
		});

		// Collecting posts the tile's server id. On success DoCollectMine zeroes the tile's
		// mineCurrent and reopens this panel.
		btnCollect.onClick.RemoveAllListeners();
		btnCollect.onClick.AddListener(() => {

				CollectMine(pid,pTile);
			
			
		});
	}
	/// <summary>
	/// Switches scene through switchScene first, then hides the mine panel.
	/// </summary>
	private void CloseMine()
	{
		switchScene.OpenScene("sceneDunegons");
		sceneMineView.SetActive(false);
	}

	/// <summary>
	/// Shows the next-level preview. The "+1" and "+50" deltas are fixed text, while the values
	/// actually applied after an upgrade come from the server's "up" object in DoUpgradeMine.
	/// </summary>
	private void ViewMineUpgrade(string pid,FDungeonTile pTile)
	{
		sceneMineUpgrade.SetActive(true);
		TextMeshProUGUI title = sceneMineUpgrade.transform.Find("con/header/textTitle").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI info = sceneMineUpgrade.transform.Find("con/textInfo").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textInfo = sceneMineUpgrade.transform.Find("con/ButtonUpgrade/textupgrade").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textName = sceneMineUpgrade.transform.Find("con/textName").GetComponent<TextMeshProUGUI>();
		Image imgICon = sceneMineUpgrade.transform.Find("con/icon").GetComponent<Image>();





		Button btnCollect = sceneMineUpgrade.transform.Find("con/ButtonUpgrade").GetComponent<Button>();
	
		Button ButtonClose = sceneMineUpgrade.transform.Find("con/ButtonClose").GetComponent<Button>();

		// The cost comes from the tile's mineUpgradeCost, e.g. 200 gives "200 Shards". After an
		// upgrade it is refreshed from the reply.
		textInfo.text = pTile.mineUpgradeCost+" Shards";

		title.text = "Mine Upgrade Lv."+pTile.mineLevel;
		info.text = "Level: "+pTile.mineLevel + " <color=yellow>+1</color>";
		info.text+= "\nProduction: "+pTile.mineRate + " <color=yellow>+1</color>";
		info.text+= "\nStorage: "+pTile.mineStorage + " <color=yellow>+50</color>";
		textName.text = "Mine";



		// Despite the variable name this is the panel's upgrade button; it starts DoUpgradeMine
		// for this tile.
		btnCollect.onClick.RemoveAllListeners();
		btnCollect.onClick.AddListener(() => {

			UpgradeMine(pid,pTile);
			Debug.Log("upgrade");
		});


		ButtonClose.onClick.RemoveAllListeners();
		ButtonClose.onClick.AddListener(() => {
			CloseMineUpgrade();
		});
	}
	/// <summary>
	/// Only hides the upgrade panel, so the info panel underneath stays visible.
	/// </summary>
	private void CloseMineUpgrade()
	{
		sceneMineUpgrade.SetActive(false);
	}




	/// <summary>
	/// Opens the enemy preview for one tile. pid is the tile's enemy id, pCost the prepared cost
	/// text and ls the enemy cards that will be fought if the attack check succeeds.
	/// </summary>
	private void ViewPreviewBattle(string pid,string pCost,List<FCard> ls)
	{
		scenePreview.SetActive(true);
		// Destroys the cards built by the previous preview and empties the list, so reopening
		// shows only the current enemy's cards.
		foreach(GameObject ob in arrayItems)
		{
			Destroy(ob);
		}
		arrayItems.Clear();
		// pCost arrives already formatted by SetUpTiles, e.g. a server cost of 3 becomes "-3
		// Attack".
		textAttackEnegryCost.text = pCost;
		btnAttack.onClick.RemoveAllListeners();
		// The lambda captures this call's pid and ls. Attacking runs CheckBattle, which checks the
		// deck and asks the server before any battle starts.
		btnAttack.onClick.AddListener(() => {
				CheckBattle(pid,ls);
		});



		foreach (FCard item in ls)
		{

			GameObject obc = (GameObject)Instantiate(cardPreviewDesign);
			obc.SetActive(true);
			TextMeshProUGUI tiRarity = obc.transform.Find("rarity/textRare").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI tiStage = obc.transform.Find("stage/textStage").GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI textinfo = obc.transform.Find("info/textinfo").GetComponent<TextMeshProUGUI>();
			Image imgContainer = obc.transform.GetComponent<Image>();

			// Each preview shows the card thumbnail with the attack and level values the server
			// wrote onto the card in SetUpTiles.
			imgContainer.sprite = CardManager.cardManager.getFCardSpriteThumbnail(item.cardId);
			textinfo.text = "ATK: "+item.cardAtk;
			textinfo.text += "\nLv: "+ item.cardLevel;
			// Stage text is yellow "S" plus GetStage(), e.g. "S2". Rarity is upper-cased, so
			// "rare" shows as "RARE".
			tiStage.text = "<color=yellow>S"+ item.GetStage()+ "</color>";
			tiRarity.text = item.cardRareType.ToUpper();

			// Passing false keeps the template's local layout values instead of its world
			// position, so the card lays out inside the scroll content.
			obc.transform.SetParent(scrollPreview.transform, false);
			arrayItems.Add(obc);
		}
	}

	public void ClosePreviewBattle()
	{
		scenePreview.SetActive(false);
	}
	/// <summary>
	/// Leaves the dungeon for the home scene; no request is sent.
	/// </summary>
	public void CloseDungeon()
	{
		switchScene.OpenScene("sceneHome");
	}

	/// <summary>
	/// Entry point for loading the dungeon; Start calls it once.
	/// </summary>
	public void GetDungeonData()
	{
		StartCoroutine(DoGetDungeonData());
	}

	/// <summary>
	/// Loads the dungeon state. The request coroutines below follow the same shape: build a form
	/// with user id and token, show a spinner, post with PlayerStatus.TIMEOUT, end the spinner,
	/// then treat a transport failure, an error code or a parse exception separately. Only the code
	/// "success" lets the result be used.
	/// </summary>
	IEnumerator DoGetDungeonData()
	{
        // Concatenating with string.Empty turns the numeric game id into the form field's string.
        string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/dungeons/getdata.php";
        string pUrl = FastLinks.fastLink.HOST+host;

         WWWForm form = new WWWForm();
            form.AddField("userid", uid);
            form.AddField("token", token);

         // The spinner goes on passCanvas and is ended right after the request returns, before any
         // outcome is handled, so it closes on every path.
         GameObject ob_spinner = null;
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        

         UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
            www1.timeout = PlayerStatus.TIMEOUT;
         // The coroutine pauses here until the request finishes or times out.
         yield return www1.Send();

         FMessageBox.mb.EndSpinner(ob_spinner);

         // Set only by the "success" error code. Every other path leaves it false, so the field
         // updates below are skipped.
         bool isSuccss = false;

         // A transport failure, including a timeout, is handed to GameOffManage and none of the
         // response handling runs.
         if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();   

            }
         else
                        {

                           string jsonStr = www1.downloadHandler.text;

                            
                            JsonData jsonMap = null;

                            try
                            {

                                // Malformed JSON throws here and lands in the catch below, which
                                // shows the host error box and sends the player home when it
                                // closes.
                                jsonMap = JsonMapper.ToObject(jsonStr);


                                // The server reports its outcome in an "error" field, with
                                // "success" meaning it worked. A reply without that field leaves
                                // isSuccss false, and nothing is updated or shown.
                                if (FMessageBox.mb.JsonDataContainsKey(jsonMap, "error") == true)
                                {


                                    // The string cast throws if "error" is not a JSON string; that
                                    // exception is caught below like a parse failure.
                                    var errCode = (string)jsonMap["error"];
                                    switch (errCode)
                                    {
                                            // An invalid user is passed with the raw reply to
                                            // GameOffManage.
                                            case "invaild_user":
                                            GameOffManage.gamemanage.OnLoginInvaild(jsonStr);

                                            break;


                                            case "no_access":
                                            // "no_access" only shows a message and stays on this
                                            // screen.
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid Request: please try again!", passCanvas, null);


                                            break;

                                        case "server_error":
                                            // "server_error" carries its own title and text.
                                            // s_control "1" sends the player home once the box is
                                            // closed; any other value leaves them here.
                                            String ss_title = ((System.Object)jsonMap["s_title"]).ToString();
                                            String ss_username = ((System.Object)jsonMap["s_text"]).ToString();
                                            String s_control = ((System.Object)jsonMap["s_control"]).ToString();
                                            FMessageBox.mb.Show_MessageBoxInfo(ss_title,
                                                    ss_username,
                                                    passCanvas,
                                                    (string v) =>
                                                    {
                                                        if(s_control.Equals("1")){
                                                            switchScene.OpenScene("sceneHome");
                                                        }
                                                    }
                                                    );

                                            break;
                                            case "success":
                                            isSuccss = true;
                                            break;

                            
                                            // Any unlisted code shows a generic error and returns
                                            // home when the box closes.
                                            default:
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string v) =>
										 {
								
												switchScene.OpenScene("sceneHome");
	
				  				});
                                            break;


                                    }
                                }

                                
                            }
                            catch (Exception e)
                            {
					 					   // Reached by bad JSON or a failed cast. The host error
					 					   // title and body come from DataErrors, and closing the
					 					   // box goes home.
					 					   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string v) =>
										 {
						
												switchScene.OpenScene("sceneHome");
			
										});

					 					Debug.Log("expection: "+e.ToString());
                            }

                   

                              

                  // The reads in this block run after the try, so a missing key or a non-numeric
                  // value here throws out of the coroutine instead of opening the host error box.
                  if(isSuccss==true)
                  {
                  		JsonData tiles = jsonMap["tiles"];
						// rank_data and reward_data are stored as text in the public fields at the
						// end of the class.
						rank_data = ((System.Object)jsonMap["ranklist"]).ToString();
						reward_data = ((System.Object)jsonMap["reward_data"]).ToString();
						// Replace turns the two-character sequence backslash-n into a real line
						// break, so "a\\nb" from the reply becomes two lines.
						reward_data = reward_data.Replace("\\n", "\n");
						rank_data = rank_data.Replace("\\n", "\n");
						JsonData bossData = jsonMap["bossData"];
                  		// user data update

								JsonData udata = jsonMap["udata"];
								string key_bronze = ((System.Object)udata["key_bronze"]).ToString();
								string key_sliver = ((System.Object)udata["key_sliver"]).ToString();
								string key_gold = ((System.Object)udata["key_gold"]).ToString();

								string shards = ((System.Object)udata["shards"]).ToString();
								string ore = ((System.Object)udata["ore"]).ToString();

								string deckx = ((System.Object)udata["deckx"]).ToString();
								// Shows the current deck label, e.g. deckx "2" becomes "Deck 2".
								textCurrentDeck.text = "Deck "+deckx;
								textShards.text = shards;
								textOre.text = ore;

								// Key counts must be whole numbers; long.Parse throws on anything
								// else. ViewChest reads these fields when a chest is clicked.
								key_b = long.Parse(key_bronze);key_s= long.Parse(key_sliver); key_g = long.Parse(key_gold);

								String xpmax = ((System.Object)udata["xpmax"]).ToString();
								String xp = ((System.Object)udata["xp"]).ToString();
								String level = ((System.Object)udata["level"]).ToString();
								String enegry = ((System.Object)udata["enegry"]).ToString();
								String maxenegry = ((System.Object)udata["maxenegry"]).ToString();

								textLevel.text = "Lv."+level;
								textXP.text = xp+"/"+xpmax;
								textEnegry.text =  enegry+"/"+maxenegry;
								// Fill ratio is xp over xpmax, e.g. 30/120 gives 0.25. Both values
								// are parsed as ulong, so a negative or non-numeric value throws.
								float percentageXP = ((float)ulong.Parse(xp) / (float)ulong.Parse(xpmax));
								imgXpPro.fillAmount = percentageXP;
								float percentageEnergy = ((float)ulong.Parse(enegry) / (float)ulong.Parse(maxenegry));
								imgEnergyPro.fillAmount = percentageEnergy;




						// Builds the player's deck: each owned card id is looked up in
						// CardManager, and its hp and attack are overwritten with the server's
						// values. Ids with no matching card are skipped silently.
						JsonData owndeckdata = udata["owndeck"];


						for(int i=0;i<owndeckdata.Count;i++)
						{
							string cid = ((System.Object)owndeckdata[i]["cardid"]).ToString();
							string chp = ((System.Object)owndeckdata[i]["cardhp"]).ToString();
							string catk = ((System.Object)owndeckdata[i]["cardatk"]).ToString();
							FCard c = CardManager.cardManager.getFCard(cid);
							if(c!=null)
							{
							c.cardAtk = catk;
							c.cardHp = chp;

							arrayDeck.Add(c);
							}

						}

				// Tiles are set up before the boss button. Both rely on the key fields and deck
				// read above, which chest and battle handlers use later.
				SetUpTiles(tiles);
				SetupBoss(bossData);

              }
            }
	}


	/// <summary>
	/// Configures the boss button from bossData. A boss id of "0" hides the button; any other id
	/// shows it and binds the preview to this reply's hp, max hp, attack and cost.
	/// </summary>
	private void SetupBoss(JsonData mData)
	{
		String _id = ((System.Object)mData["boss"]).ToString();
		if(!_id.Equals("0"))
		{
			btnBoss.gameObject.SetActive(true);
		String _id_de = ((System.Object)mData["boss"]).ToString();
		String hp = ((System.Object)mData["hp"]).ToString();
		String maxhp = ((System.Object)mData["maxhp"]).ToString();
		String atk = ((System.Object)mData["atk"]).ToString();
		String complete = ((System.Object)mData["complete"]).ToString();
		String cost = ((System.Object)mData["cost"]).ToString();
		// The info text shows the server's "complete" value as it is.
		textBossInfo.text = complete;
		// Only the hp bar sits in the try, so a bad hp value logs a message and leaves the bar
		// unchanged but still wires the button. For example hp 250 and maxhp 1000 fill the bar to
		// 0.25.
		try
		{
			long hpx = long.Parse(((System.Object)mData["hp"]).ToString());
			long mhpx = long.Parse(((System.Object)mData["maxhp"]).ToString());
			float di = (float)hpx / (float)mhpx;
			bossHpPro.fillAmount=di;
		}
		catch(Exception e)
		{
			Debug.Log(""+e.Message);
		}

		btnBoss.onClick.RemoveAllListeners();
		// The lambda captures this reply's strings, so the preview shows the boss as of the last
		// data load, not live values.
		btnBoss.onClick.AddListener(() => {

			ViewBossPreview(_id_de,cost,hp,maxhp,atk);
			
		});
		}
		else
		{
			btnBoss.gameObject.SetActive(false);
		}
	}



	/// <summary>
	/// Fills the boss panel and prepares a one-card enemy list for the fight. pid is the boss id
	/// sent to the server checks, and pCost is shown on the attack button.
	/// </summary>
	private void ViewBossPreview(string pid,string pCost,string hp,string hpmax,string patk)
	{
		sceneBossPreview.SetActive(true);
		TextMeshProUGUI title = sceneBossPreview.transform.Find("content/header/textTitle").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textInfo = sceneBossPreview.transform.Find("content/ButtonAtk/textatk").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textHP = sceneBossPreview.transform.Find("content/hp/pro/textHP").GetComponent<TextMeshProUGUI>();
		Image imgBossIcon = sceneBossPreview.transform.Find("content/icon").GetComponent<Image>();
		Button btnOK = sceneBossPreview.transform.Find("content/ButtonAtk").GetComponent<Button>();
		Button btnClose = sceneBossPreview.transform.Find("content/ButtonCancel").GetComponent<Button>();
		textHP.text = hp+"/"+hpmax;
		textInfo.text = pCost;	


		btnClose.onClick.RemoveAllListeners();
		btnClose.onClick.AddListener(() => {
					CloseViewBoss();
		});

		// The boss fight always uses the card with this fixed id. The server's hp, max hp and
		// attack are written onto the FCard returned by CardManager before it goes into the enemy
		// list.
		FCard bosscard = CardManager.cardManager.getFCard("great_wyrm_draxsul_evo4");
		// long.Parse runs outside any try here, so a non-numeric hp throws.
		bosscard.bossHp = long.Parse(hp);
		bosscard.boosMaxHp = long.Parse(hpmax);
		bosscard.cardAtk = patk;
		List<FCard> arrayBosses = new List<FCard>();
		arrayBosses.Add(bosscard);

		btnOK.onClick.RemoveAllListeners();
		btnOK.onClick.AddListener(() => {
				CheckBossBattle(pid,arrayBosses);
		});
		// A boss with zero or less hp gets no attack button; the panel still shows its hp and
		// cost.
		if(long.Parse(hp)<=0)
		{
			btnOK.gameObject.SetActive(false);
		}
		else{
			btnOK.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Only hides the boss panel; DoCheckBossBattle also calls it before starting the fight.
	/// </summary>
	private void CloseViewBoss()
	{
		sceneBossPreview.SetActive(false);
	}



	/// <summary>
	/// Matches server tile entries to scene tiles. Every child of tilesContainer is first added to
	/// arrayTiles and shown as empty; then each entry configures the tiles whose tile number equals
	/// its "num".
	/// </summary>
	public void SetUpTiles(JsonData mData)
	{
		// Children are read in hierarchy order, but the order does not matter because matching
		// uses fdt.tile.
		int maxTiles = tilesContainer.transform.childCount;
		for(int i=0;i<maxTiles;i++)
		{
			GameObject cTiles = tilesContainer.transform.GetChild(i).gameObject;
			arrayTiles.Add(cTiles.GetComponent<FDungeonTile>());
		}

		// set all tiles to empty //

		foreach(FDungeonTile fdt in arrayTiles)
		{
			fdt.ShowEmpty();
		}

		// Each entry's fields are read and parsed before matching. A missing key or a non-numeric
		// num, locked or chest throws and stops the remaining tiles from being set up.
		for (int f = 0; f < mData.Count; f++)
		{
			String _id = ((System.Object)mData[f]["id"]).ToString();
			int _num = int.Parse(((System.Object)mData[f]["num"]).ToString());
			String enemy = ((System.Object)mData[f]["enemy"]).ToString();

			String type = ((System.Object)mData[f]["type"]).ToString();
			int locked = int.Parse(((System.Object)mData[f]["locked"]).ToString());
			int chest = int.Parse(((System.Object)mData[f]["chest"]).ToString());
			// Cost is formatted here for the enemy preview, e.g. cost "3" becomes "-3 Attack".
			String cost = "-"+((System.Object)mData[f]["cost"]).ToString()+" Attack";

			String k_item = ((System.Object)mData[f]["item"]).ToString();
			String k_tag = ((System.Object)mData[f]["tag"]).ToString();

			// Read for every entry but only used by the "mine" case.
			JsonData minedata = mData[f]["minedata"];


			// Linear scan over all tiles; every tile whose number matches is configured, not just
			// the first.
			foreach(FDungeonTile fdt  in arrayTiles)
			{
				if(fdt.tile==_num)
				{
					// locked 1 calls HideTile; any other value calls ShowTile. The type setup
					// below still runs for locked tiles.
					if(locked==1)
					{
						fdt.HideTile();
					}else{
						fdt.ShowTile();
					}

					// set background //

					if(_num%3==0 && _num %2==0)
					{
					// The background depends only on the tile number: divisible by 6 gives tile1
					// (e.g. 12), else divisible by 3 gives tile2 (9), else even gives tile3 (4),
					// otherwise tile4 (7).
					fdt.tileImg.sprite = tile1;
					}else if(_num%3==0)
					{
					fdt.tileImg.sprite = tile2;	
					}
					else if(_num%2==0)
					{
					fdt.tileImg.sprite = tile3;	
					}else{
					fdt.tileImg.sprite = tile4;	
					}


					// mStart is called after the background is set and before the type-specific
					// Show call.
					fdt.mStart();
					// The entry's type string chooses the tile content; unknown types fall to the
					// default and show empty.
					switch (type)
					{
						case "chest":

						// Chest types 1, 2 and 3 map to bronze, silver and gold. Any other value
						// sets no chest, and the tile keeps whatever state it had.
						switch (chest)
						{
							case 1:

							Sprite imgitem = null;
							// Rewards tagged "card" use the card thumbnail; every other tag asks
							// the inventory helper for an icon by item and tag.
							if(k_tag=="card")
							{
							imgitem = CardManager.cardManager.getFCardSpriteThumbnail(k_item);
							}
							else
							{
							imgitem = inven.GetItemIcon(k_item,k_tag);
							}
							
							// The click handler reads key_b when clicked, not when the tile is
							// built. Each case declares its own sprite variable so each lambda
							// keeps the icon of its own entry.
							fdt.ShowChest(()=>{

								ViewChest(_id,string.Empty,imgitem,"Bronze Chest","-1 Key Open",key_b,chestBronzeOpen);
							},chest,chestBronze);
							break;
							case 2:
							Sprite imgitem1 = null;
							if(k_tag=="card")
							{
							imgitem1 = CardManager.cardManager.getFCardSpriteThumbnail(k_item);
							}
							else
							{
							imgitem1 = inven.GetItemIcon(k_item,k_tag);	
							}
							
							fdt.ShowChest(()=>{
								// Same as bronze but with the silver key count, title and open
								// sprite.
								ViewChest(_id, string.Empty, imgitem1, "Silver Chest", "-1 Key Open", key_s, chestSilverOpen);
							}, chest, chestSilver);
							break;
							case 3:
							Sprite imgitem2 = null;
							if (k_tag == "card")
							{
								imgitem2 = CardManager.cardManager.getFCardSpriteThumbnail(k_item);
							}
							else
							{
								imgitem2 = inven.GetItemIcon(k_item,k_tag);
							}
							
							fdt.ShowChest(() => {
								// Same as bronze but with the gold key count, title and open
								// sprite.
								ViewChest(_id, string.Empty, imgitem2, "Gold Chest", "-1 Key Open", key_g, chestGoldOpen);
							}, chest, chestGold);
							break;

						}
						break;
                        case "enemy":




						// A new list per entry, so each enemy tile's click handler keeps its own
						// cards.
						List<FCard> arrayEnemyCards = new List<FCard>();
						JsonData arrayEnemyJSONCard = mData[f]["en_cards"];

						for (int i = 0; i < arrayEnemyJSONCard.Count; i++)
						{
							string rCardId  = ((System.Object)arrayEnemyJSONCard[i]["cardid"]).ToString();
							string rCardHp  = ((System.Object)arrayEnemyJSONCard[i]["cardhp"]).ToString();
							string rCardAtk = ((System.Object)arrayEnemyJSONCard[i]["cardatk"]).ToString();
							string rCardLvl = ((System.Object)arrayEnemyJSONCard[i]["cardlvl"]).ToString();

							// The server's attack, hp and level are written onto the FCard
							// returned for the id. Unknown ids are logged and left out of the
							// fight.
							FCard c = CardManager.cardManager.getFCard(rCardId);
							if(c!=null)
							{
								c.cardAtk = rCardAtk;
								c.cardHp  = rCardHp;
								c.cardLevel = rCardLvl;
								
								arrayEnemyCards.Add(c);
							}else{
								Debug.Log("no card with id: "+rCardId);
							}


						}

                            // ShowEnemy receives both the click callback and the card list.
                            // Clicking opens the preview with the enemy id, the formatted cost and
                            // these cards.
                            fdt.ShowEnemy(()=>{ 
 
                                ViewPreviewBattle(enemy,cost,arrayEnemyCards);
 
                            },arrayEnemyCards);
                           
                            break;
							case "mine":
								// Mine stats come from minedata keys lvl, rate, storge, cost and
								// current; each must be an integer or int.Parse throws.
								int key_mine_lvl = int.Parse(((System.Object)minedata["lvl"]).ToString());
								int key_mine_rate = int.Parse(((System.Object)minedata["rate"]).ToString());
								int key_mine_storage = int.Parse(((System.Object)minedata["storge"]).ToString());
								int key_mine_cost = int.Parse(((System.Object)minedata["cost"]).ToString());
								int key_mine_current = int.Parse(((System.Object)minedata["current"]).ToString());


								// The stats are stored on the tile so ViewMine, ViewMineUpgrade
								// and the collect and upgrade results all read and update the same
								// object.
								fdt.mineLevel = key_mine_lvl;
								fdt.mineRate = key_mine_rate;
								fdt.mineCurrent = key_mine_current;
								fdt.mineStorage = key_mine_storage;
								fdt.mineUpgradeCost = key_mine_cost;


								// The lambda captures fdt, and a foreach variable is a fresh
								// variable per iteration in C# 5 and later, so each mine tile
								// opens its own stats.
								fdt.ShowMine(()=>{ 
									ViewMine(_id,fdt);
 
                            	});

		

							break;

                        case "question":

                            // Question tiles only get their marker; no click handler is set here.
                            fdt.ShowQuestionMark();
                            break;


                        default:

                            fdt.ShowEmpty();
                            break;

					}
				}
			}
			
		}
	}

	
	/// <summary>
	/// Starts a normal fight with arrayDeck against lis. Result 1 posts the win through xww for the
	/// same enemy id; any other result shows the lose panel with no request.
	/// </summary>
	public void onClickBattle(String pid,List<FCard> lis)
	{
		Debug.Log("enemy: "+pid);
		_battle.mStartBattle(false,arrayDeck,lis,(ax) =>
		{

			if(ax == 1)
			{
				xww(pid);

			}else{
				ShowLoseScreen();
			}
		},null);
	}
	/// <summary>
	/// Starts a boss fight. Only the second callback is given, and its tdps value is posted with
	/// the key from the boss check. No lose panel is shown on this path; the result screen comes
	/// from the server reply.
	/// </summary>
	public void onClickBossBattle(String pid, List<FCard> lis,String pKey)
	{
		Debug.Log("boss: " + pid);
		_battle.mStartBattle(true,arrayDeck, lis, null,(ax,tdps) =>
		 {
			 xwwboss(pid, tdps,pKey);
		 });
	}

	/// <summary>
	/// Fills the chest popup. pKeys is the key count read from the field when the tile was clicked,
	/// and pOpenChest is passed on to the reward popup. Opening goes straight to the server, which
	/// decides whether the chest can be opened.
	/// </summary>
	private void ViewChest(string pid,string itemName,Sprite pIcon,string pTitle,string pCost,long pKeys,Sprite pOpenChest)
	{
		Debug.Log("view chest");
		sceneChestPreview.SetActive(true);
		TextMeshProUGUI title = sceneChestPreview.transform.Find("con/header/textTitle").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textKeyCost = sceneChestPreview.transform.Find("con/ButtonOpen/textKeyCost").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI textAmountKey = sceneChestPreview.transform.Find("con/textAmountLeft").GetComponent<TextMeshProUGUI>();

		TextMeshProUGUI textName = sceneChestPreview.transform.Find("con/item1/textName").GetComponent<TextMeshProUGUI>();
		Image imgICon = sceneChestPreview.transform.Find("con/item1/icon").GetComponent<Image>();

		Button btnCollect = sceneChestPreview.transform.Find("con/ButtonOpen").GetComponent<Button>();
		Button ButtonClose = sceneChestPreview.transform.Find("con/ButtonClose").GetComponent<Button>();

		title.text = pTitle;
		textKeyCost.text = pCost;
		textName.text = itemName;
		imgICon.sprite = pIcon;
		// Shows the key count as a sentence, e.g. pKeys 4 gives "You have 4 keys".
		textAmountKey.text = "You have "+pKeys+" keys";


		ButtonClose.onClick.RemoveAllListeners();
		ButtonClose.onClick.AddListener(() => {
				CloseChestPopUp();
		});

		btnCollect.onClick.RemoveAllListeners();
		// The lambda captures this chest's id and open sprite; CollectChest posts the id.
		btnCollect.onClick.AddListener(() => {
				CollectChest(pid,pOpenChest);
		});
	}

	private void CloseChestPopUp()
	{
		sceneChestPreview.SetActive(false);
	}
	/// <summary>
	/// Shows the reward from an opened chest: the server's message, the reward icon and the
	/// opened-chest sprite.
	/// </summary>
	private void ChestMessagePopUp(string pMsg,Sprite picon,Sprite pOpenSprite)
	{
		popupChestOpened.SetActive(true);
		TextMeshProUGUI textInfo = popupChestOpened.transform.Find("content/textInfo").GetComponent<TextMeshProUGUI>();
		Image imgIcon = popupChestOpened.transform.Find("content/icon").GetComponent<Image>();
		Image imgOpen = popupChestOpened.transform.Find("content/chesticon").GetComponent<Image>();
		Button ButtonX = popupChestOpened.transform.Find("content/ButtonX").GetComponent<Button>();

		textInfo.text = pMsg;
		imgIcon.sprite = picon;
		imgOpen.sprite = pOpenSprite;
		// The icon starts at 0.7 scale, grows to 1.2 over 0.5 seconds, then settles at 1 over 0.2
		// seconds. The scale is reset first so repeated opens replay the same animation.
		imgIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		imgIcon.transform.DOScale(1.2f, 0.5f).OnComplete(() => {
			imgIcon.transform.DOScale(1, 0.2f);
		});
		ButtonX.onClick.RemoveAllListeners();
		ButtonX.onClick.AddListener(() => {
				ChestMessagePopUpClose();
		});

	}

	/// <summary>
	/// Closing this popup switches scene through switchScene and does not deactivate the popup
	/// here.
	/// </summary>
	private void ChestMessagePopUpClose()
	{
		switchScene.OpenScene("sceneDunegons");
	}

	/// <summary>
	/// An empty deck is rejected locally before any request is sent.
	/// </summary>
	public void CheckBossBattle(String pid,List<FCard> lis)
	{
		if(arrayDeck.Count<=0)
		{
			FMessageBox.mb.Show_MessageBoxInfo("Empty Deck", "You can't fight with empty deck!", passCanvas, null);
			return;
		}
		StartCoroutine(DoCheckBossBattle(pid,lis));
	}

	/// <summary>
	/// Asks the server whether this boss fight may start. On top of the common error codes it
	/// handles "no_energy". On success it reads a "key" that must be sent back with the fight
	/// result.
	/// </summary>
	IEnumerator DoCheckBossBattle(String pid,List<FCard> lis)
	{
        string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/dungeons/checkbossbattle.php";
        string pUrl = FastLinks.fastLink.HOST+host;

         WWWForm form = new WWWForm();
            form.AddField("userid", uid);
            form.AddField("token", token);
		// The boss id from the preview goes in the "id" field.
		form.AddField("id", pid);

         GameObject ob_spinner = null;
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        

         UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
            www1.timeout = PlayerStatus.TIMEOUT;
         yield return www1.Send();

         FMessageBox.mb.EndSpinner(ob_spinner);

         bool isSuccss = false;

         if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();   

            }
         else
                        {

                           string jsonStr = www1.downloadHandler.text;

                            
                            JsonData jsonMap = null;

                            try
                            {

                                jsonMap = JsonMapper.ToObject(jsonStr);


                                if (FMessageBox.mb.JsonDataContainsKey(jsonMap, "error") == true)
                                {


                                    var errCode = (string)jsonMap["error"];
                                    switch (errCode)
                                    {
                                            case "invaild_user":
                                            GameOffManage.gamemanage.OnLoginInvaild(jsonStr);

                                            break;


                                            case "no_access":
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);


                                            break;

                                        case "server_error":
                                            String ss_title = ((System.Object)jsonMap["s_title"]).ToString();
                                            String ss_username = ((System.Object)jsonMap["s_text"]).ToString();
                                            String s_control = ((System.Object)jsonMap["s_control"]).ToString();
                                            FMessageBox.mb.Show_MessageBoxInfo(ss_title,
                                                    ss_username,
                                                    passCanvas,
                                                    (string v) =>
                                                    {
                                                        if(s_control.Equals("1")){
                                                            switchScene.OpenScene("sceneHome");
                                                        }
                                                    }
                                                    );

                                            break;
                                            case "success":
                                            isSuccss = true;
                                            break;

											// Out of energy shows a message, and closing it opens
											// the energy restore screen from the top navigation
											// bar.
											case "no_energy":

												FMessageBox.mb.Show_MessageBoxInfo("No Energy", "You are out of energy", passCanvas,
													(string sx) =>
													{
														LoadEnegryScreen();
													});
											break;

                            
                                            default:
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string v) =>
										 {
								
												switchScene.OpenScene("sceneHome");
	
				  				});
                                            break;


                                    }
                                }

                                
                            }
                            catch (Exception e)
                            {
					 					   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string v) =>
										 {
						
												switchScene.OpenScene("sceneHome");
			
										});

					 					Debug.Log("expection: "+e.ToString());
                            }

                   

		// The key from this reply is passed through onClickBossBattle to Doxwwx as the "k" field,
		// so the result request can only follow a successful check.
		if(isSuccss==true)
		{
			string key = ((System.Object)jsonMap["key"]).ToString();
			// The preview is closed before the fight starts so the battle is not drawn under it.
			CloseViewBoss();
			onClickBossBattle(pid, lis,key);
		}
		}

	}

	/// <summary>
	/// Same empty-deck check as the boss path, then the server check for a normal enemy.
	/// </summary>
	public void CheckBattle(String pid,List<FCard> lis)
	{
		if(arrayDeck.Count<=0)
		{
			FMessageBox.mb.Show_MessageBoxInfo("Empty Deck", "You can't fight with empty deck!", passCanvas, null);
			return;
		}
		StartCoroutine(DoCheckBattle(pid,lis));
	}
	/// <summary>
	/// Server check for a normal fight with the enemy id; same error handling as the boss check,
	/// including "no_energy", but it reads nothing from a successful reply.
	/// </summary>
	IEnumerator DoCheckBattle(String pid,List<FCard> lis)
	{
        string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/dungeons/checkbattle.php";
        string pUrl = FastLinks.fastLink.HOST+host;

         WWWForm form = new WWWForm();
            form.AddField("userid", uid);
            form.AddField("token", token);
		form.AddField("id", pid);

         GameObject ob_spinner = null;
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        

         UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
            www1.timeout = PlayerStatus.TIMEOUT;
         yield return www1.Send();

         FMessageBox.mb.EndSpinner(ob_spinner);

         bool isSuccss = false;

         if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();   

            }
         else
                        {

                           string jsonStr = www1.downloadHandler.text;

                            
                            JsonData jsonMap = null;

                            try
                            {

                                jsonMap = JsonMapper.ToObject(jsonStr);


                                if (FMessageBox.mb.JsonDataContainsKey(jsonMap, "error") == true)
                                {


                                    var errCode = (string)jsonMap["error"];
                                    switch (errCode)
                                    {
                                            case "invaild_user":
                                            GameOffManage.gamemanage.OnLoginInvaild(jsonStr);

                                            break;


                                            case "no_access":
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);


                                            break;

                                        case "server_error":
                                            String ss_title = ((System.Object)jsonMap["s_title"]).ToString();
                                            String ss_username = ((System.Object)jsonMap["s_text"]).ToString();
                                            String s_control = ((System.Object)jsonMap["s_control"]).ToString();
                                            FMessageBox.mb.Show_MessageBoxInfo(ss_title,
                                                    ss_username,
                                                    passCanvas,
                                                    (string v) =>
                                                    {
                                                        if(s_control.Equals("1")){
                                                            switchScene.OpenScene("sceneHome");
                                                        }
                                                    }
                                                    );

                                            break;
                                            case "success":
                                            isSuccss = true;
                                            break;

											case "no_energy":

												FMessageBox.mb.Show_MessageBoxInfo("No Energy", "You are out of energy", passCanvas,
													(string sx) =>
													{
														LoadEnegryScreen();
													});
											break;

                            
                                            default:
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string v) =>
										 {
								
												switchScene.OpenScene("sceneHome");
	
				  				});
                                            break;


                                    }
                                }

                                
                            }
                            catch (Exception e)
                            {
					 					   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string v) =>
										 {
						
												switchScene.OpenScene("sceneHome");
			
										});

					 					Debug.Log("expection: "+e.ToString());
                            }

                   

		if(isSuccss==true)
		{
			// The preview closes first, then the fight starts with the cards captured when the
			// preview was opened.
			ClosePreviewBattle();
			onClickBattle(pid, lis);
		}
		}

	}

	/// <summary>
	/// Sends the chest id; the opened-chest sprite is only used for the popup after success.
	/// </summary>
	public void CollectChest(String pid,Sprite pOpenChest)
	{
		StartCoroutine(DoCollectChest(pid,pOpenChest));
	}

	/// <summary>
	/// Opens a chest on the server. The server decides whether keys allow it, and a refusal arrives
	/// as one of the error codes handled below.
	/// </summary>
	IEnumerator DoCollectChest(String pid,Sprite pOpenChest)
	{
        string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/dungeons/collectchest.php";
        string pUrl = FastLinks.fastLink.HOST+host;

         WWWForm form = new WWWForm();
            form.AddField("userid", uid);
            form.AddField("token", token);
		form.AddField("id", pid);

         GameObject ob_spinner = null;
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        

         UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
            www1.timeout = PlayerStatus.TIMEOUT;
         yield return www1.Send();

         FMessageBox.mb.EndSpinner(ob_spinner);

         bool isSuccss = false;

         if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();   

            }
         else
                        {

                           string jsonStr = www1.downloadHandler.text;

                            
                            JsonData jsonMap = null;

                            try
                            {

                                jsonMap = JsonMapper.ToObject(jsonStr);


                                if (FMessageBox.mb.JsonDataContainsKey(jsonMap, "error") == true)
                                {


                                    var errCode = (string)jsonMap["error"];
                                    switch (errCode)
                                    {
                                            case "invaild_user":
                                            GameOffManage.gamemanage.OnLoginInvaild(jsonStr);

                                            break;


                                            case "no_access":
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);


                                            break;

                                        case "server_error":
                                            String ss_title = ((System.Object)jsonMap["s_title"]).ToString();
                                            String ss_username = ((System.Object)jsonMap["s_text"]).ToString();
                                            String s_control = ((System.Object)jsonMap["s_control"]).ToString();
                                            FMessageBox.mb.Show_MessageBoxInfo(ss_title,
                                                    ss_username,
                                                    passCanvas,
                                                    (string v) =>
                                                    {
                                                        if(s_control.Equals("1")){
                                                            switchScene.OpenScene("sceneHome");
                                                        }
                                                    }
                                                    );

                                            break;
                                            case "success":
                                            isSuccss = true;
                                            break;

                            
                                            default:
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string v) =>
										 {
								
												switchScene.OpenScene("sceneHome");
	
				  				});
                                            break;


                                    }
                                }

                                
                            }
                            catch (Exception e)
                            {
					 					   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string v) =>
										 {
						
												switchScene.OpenScene("sceneHome");
			
										});

					 					Debug.Log("expection: "+e.ToString());
                            }

                   

		// A successful reply carries a "msg" text and a "rewards" object with "tag" and "item".
		// The icon is chosen the same way as on the chest tile.
		if(isSuccss==true)
		{
					String imsg = ((System.Object)jsonMap["msg"]).ToString();
					JsonData irewards = jsonMap["rewards"];
					string t = ((System.Object)irewards["tag"]).ToString();
					string k_irewards = ((System.Object)irewards["item"]).ToString();

					Sprite imgitem = null;
					if (t == "card")
					{
						imgitem = CardManager.cardManager.getFCardSpriteThumbnail(k_irewards);
					}
					else
					{
						imgitem = inven.GetItemIcon(k_irewards,t);
					}
	
					// The reward popup replaces no other panel; the chest preview stays open
					// underneath unless closed separately.
					ChestMessagePopUp(imsg,imgitem,pOpenChest);
		}
		}

	}



	/// <summary>
	/// Collects the stored ore of the mine with this id. pTile is updated locally on success.
	/// </summary>
	public void CollectMine(String pid,FDungeonTile pTile)
	{
		StartCoroutine(DoCollectMine(pid,pTile));
	}

	/// <summary>
	/// Posts the mine id to the collect endpoint; same error handling as the data load.
	/// </summary>
	IEnumerator DoCollectMine(String pid,FDungeonTile pTile)
	{
        string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/dungeons/collectmine.php";
        string pUrl = FastLinks.fastLink.HOST+host;

         WWWForm form = new WWWForm();
            form.AddField("userid", uid);
            form.AddField("token", token);
		form.AddField("id", pid);

         GameObject ob_spinner = null;
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        

         UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
            www1.timeout = PlayerStatus.TIMEOUT;
         yield return www1.Send();

         FMessageBox.mb.EndSpinner(ob_spinner);

         bool isSuccss = false;

         if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();   

            }
         else
                        {

                           string jsonStr = www1.downloadHandler.text;

                            
                            JsonData jsonMap = null;

                            try
                            {

                                jsonMap = JsonMapper.ToObject(jsonStr);


                                if (FMessageBox.mb.JsonDataContainsKey(jsonMap, "error") == true)
                                {


                                    var errCode = (string)jsonMap["error"];
                                    switch (errCode)
                                    {
                                            case "invaild_user":
                                            GameOffManage.gamemanage.OnLoginInvaild(jsonStr);

                                            break;


                                            case "no_access":
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);


                                            break;

                                        case "server_error":
                                            String ss_title = ((System.Object)jsonMap["s_title"]).ToString();
                                            String ss_username = ((System.Object)jsonMap["s_text"]).ToString();
                                            String s_control = ((System.Object)jsonMap["s_control"]).ToString();
                                            FMessageBox.mb.Show_MessageBoxInfo(ss_title,
                                                    ss_username,
                                                    passCanvas,
                                                    (string v) =>
                                                    {
                                                        if(s_control.Equals("1")){
                                                            switchScene.OpenScene("sceneHome");
                                                        }
                                                    }
                                                    );

                                            break;
                                            case "success":
                                            isSuccss = true;
                                            break;

                            
                                            default:
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string v) =>
										 {
								
												switchScene.OpenScene("sceneHome");
	
				  				});
                                            break;


                                    }
                                }

                                
                            }
                            catch (Exception e)
                            {
					 					   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string v) =>
										 {
						
												switchScene.OpenScene("sceneHome");
			
										});

					 					Debug.Log("expection: "+e.ToString());
                            }

                   

		if(isSuccss==true)
		{
			String _string_msg_collected = ((System.Object)jsonMap["msg"]).ToString();
			// Only mineCurrent is reset locally, so ViewMine then shows e.g. "Storage: 0/150"
			// without a new data load. The amount collected is reported only in the server's
			// message text.
			pTile.mineCurrent = 0;

			FMessageBox.mb.Show_MessageBoxInfo("Collected Ore!", _string_msg_collected, passCanvas, (string ax) =>
			{
				// The mine panel is redrawn after the message box closes.
				ViewMine(pid,pTile);
			});
		}
		}
	}



	/// <summary>
	/// Upgrades the mine with this id; on success the tile's fields are replaced with the server's
	/// new values.
	/// </summary>
	public void UpgradeMine(String pid,FDungeonTile pTile)
	{
		StartCoroutine(DoUpgradeMine(pid,pTile));
	}

	/// <summary>
	/// Posts the mine id to the upgrade endpoint. The server checks the shard cost, and a refusal
	/// comes back as an error code.
	/// </summary>
	IEnumerator DoUpgradeMine(String pid,FDungeonTile pTile)
	{
        string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/dungeons/mineupgrade.php";
        string pUrl = FastLinks.fastLink.HOST+host;

         WWWForm form = new WWWForm();
            form.AddField("userid", uid);
            form.AddField("token", token);
		form.AddField("id", pid);

         GameObject ob_spinner = null;
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        

         UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
            www1.timeout = PlayerStatus.TIMEOUT;
         yield return www1.Send();

         FMessageBox.mb.EndSpinner(ob_spinner);

         bool isSuccss = false;

         if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();   

            }
         else
                        {

                           string jsonStr = www1.downloadHandler.text;

                            
                            JsonData jsonMap = null;

                            try
                            {

                                jsonMap = JsonMapper.ToObject(jsonStr);


                                if (FMessageBox.mb.JsonDataContainsKey(jsonMap, "error") == true)
                                {


                                    var errCode = (string)jsonMap["error"];
                                    switch (errCode)
                                    {
                                            case "invaild_user":
                                            GameOffManage.gamemanage.OnLoginInvaild(jsonStr);

                                            break;


                                            case "no_access":
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);


                                            break;

                                        case "server_error":
                                            String ss_title = ((System.Object)jsonMap["s_title"]).ToString();
                                            String ss_username = ((System.Object)jsonMap["s_text"]).ToString();
                                            String s_control = ((System.Object)jsonMap["s_control"]).ToString();
                                            FMessageBox.mb.Show_MessageBoxInfo(ss_title,
                                                    ss_username,
                                                    passCanvas,
                                                    (string v) =>
                                                    {
                                                        if(s_control.Equals("1")){
                                                            switchScene.OpenScene("sceneHome");
                                                        }
                                                    }
                                                    );

                                            break;
                                            case "success":
                                            isSuccss = true;
                                            break;

                            
                                            default:
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string v) =>
										 {
								
												switchScene.OpenScene("sceneHome");
	
				  				});
                                            break;


                                    }
                                }

                                
                            }
                            catch (Exception e)
                            {
					 					   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string v) =>
										 {
						
												switchScene.OpenScene("sceneHome");
			
										});

					 					Debug.Log("expection: "+e.ToString());
                            }

                   

		if(isSuccss==true)
		{
			// New level, storage, rate and next upgrade cost come from the reply's "up" object.
			// Each must be an integer, or int.Parse throws outside the try.
			int iupgradelvl = int.Parse(((System.Object)jsonMap["up"]["lvl"]).ToString());
			int iupgradestorage = int.Parse(((System.Object)jsonMap["up"]["storage"]).ToString());
			int iupgraderate = int.Parse(((System.Object)jsonMap["up"]["rate"]).ToString());
			int iupgradecost = int.Parse(((System.Object)jsonMap["up"]["cost"]).ToString());

			pTile.mineLevel = iupgradelvl;
			pTile.mineStorage = iupgradestorage;
			pTile.mineRate = iupgraderate;
			pTile.mineUpgradeCost = iupgradecost;

			FMessageBox.mb.Show_MessageBoxInfo("Upgrade", "Mine was upgraded successfully", passCanvas, (string xa) =>
			 {
				
				// Both panels are redrawn from the updated tile, with the upgrade panel opened
				// after the info panel so it stays on top with the next cost.
				ViewMine(pid,pTile);
				ViewMineUpgrade(pid,pTile);

	
				  				});
		}
		}
	}



	/// <summary>
	/// Called by the boss battle callback with the boss id, the fight's tdps value and the key from
	/// the boss check.
	/// </summary>
	public void xwwboss(string pid, long pdps,string pKey)
	{
		StartCoroutine(Doxwwx(pid, pdps,pKey));
	}

	/// <summary>
	/// Posts the boss fight result; it adds "tdps" and the check's key "k" to the usual form
	/// fields.
	/// </summary>
	IEnumerator Doxwwx(String pid, long pdps,string pKey)
	{
        string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/dungeons/battlebossdone.php";
        string pUrl = FastLinks.fastLink.HOST+host;

         WWWForm form = new WWWForm();
            form.AddField("userid", uid);
            form.AddField("token", token);
		form.AddField("id", pid);
		form.AddField("tdps", string.Empty + pdps);
		form.AddField("k", pKey);

         GameObject ob_spinner = null;
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        

         UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
            www1.timeout = PlayerStatus.TIMEOUT;
         yield return www1.Send();

         FMessageBox.mb.EndSpinner(ob_spinner);

		 // Logs the raw reply before any error check, so failed requests are logged too.
		 Debug.Log("win : "+www1.downloadHandler.text);

         bool isSuccss = false;

         if (www1.isError)
            {
                GameOffManage.gamemanage.OnHostError();   
				

            }
         else
                        {

                           string jsonStr = www1.downloadHandler.text;

                            
                            JsonData jsonMap = null;

                            try
                            {

                                jsonMap = JsonMapper.ToObject(jsonStr);


                                if (FMessageBox.mb.JsonDataContainsKey(jsonMap, "error") == true)
                                {


                                    var errCode = (string)jsonMap["error"];
                                    switch (errCode)
                                    {
                                            case "invaild_user":
                                            GameOffManage.gamemanage.OnLoginInvaild(jsonStr);

                                            break;


                                            case "no_access":
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);


                                            break;

                                        case "server_error":
                                            String ss_title = ((System.Object)jsonMap["s_title"]).ToString();
                                            String ss_username = ((System.Object)jsonMap["s_text"]).ToString();
                                            String s_control = ((System.Object)jsonMap["s_control"]).ToString();
                                            FMessageBox.mb.Show_MessageBoxInfo(ss_title,
                                                    ss_username,
                                                    passCanvas,
                                                    (string v) =>
                                                    {
                                                        if(s_control.Equals("1")){
                                                            switchScene.OpenScene("sceneHome");
                                                        }
                                                    }
                                                    );

                                            break;
                                            case "success":
                                            isSuccss = true;
                                            break;

                            
                                            default:
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string v) =>
										 {
								
												switchScene.OpenScene("sceneHome");
	
				  				});
                                            break;


                                    }
                                }

                                
                            }
                            catch (Exception e)
                            {
					 					   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string v) =>
										 {
						
												switchScene.OpenScene("sceneHome");
			
										});

					 					Debug.Log("expection: "+e.ToString());
                            }

                   

		// The reward text is shown as it is with the fixed title "Battle Ended".
		if(isSuccss==true)
		{
					String irewards = ((System.Object)jsonMap["rewards"]).ToString();
					this.ShowWinScreen(irewards, "Battle Ended");


		}
		}
	}

	/// <summary>
	/// Posts a won normal fight. It is also called again from the retry button when the post fails.
	/// </summary>
	public void xww(string pid)
	{
		
		StartCoroutine(Doxww(pid));
	}

	/// <summary>
	/// Reports a won normal fight for the enemy id. On success it shows the rewards and may
	/// announce a newly found boss in chat.
	/// </summary>
	IEnumerator Doxww(String pid)
	{
        string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/dungeons/battledone.php";
        string pUrl = FastLinks.fastLink.HOST+host;

         WWWForm form = new WWWForm();
            form.AddField("userid", uid);
            form.AddField("token", token);
		form.AddField("id", pid);

         GameObject ob_spinner = null;
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        

         UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
            www1.timeout = PlayerStatus.TIMEOUT;
         yield return www1.Send();

         FMessageBox.mb.EndSpinner(ob_spinner);

         bool isSuccss = false;

         // On a transport failure the player may retry, which starts a new post for the same id,
         // or go back to the dungeon scene; GameOffManage is also notified.
         if (www1.isError)
            {
				FMessageBox.mb.Show_ConfirmMessageBox("Network Error","There was an error trying to submit the data, try again?",passCanvas,(string xa) =>
				{
					xww(pid);
				},
				()=>{
								switchScene.OpenScene("sceneDunegons");
				});


				GameOffManage.gamemanage.OnHostError();
            }
         else
                        {

                           string jsonStr = www1.downloadHandler.text;

                            
                            JsonData jsonMap = null;

                            try
                            {

                                jsonMap = JsonMapper.ToObject(jsonStr);


                                if (FMessageBox.mb.JsonDataContainsKey(jsonMap, "error") == true)
                                {


                                    var errCode = (string)jsonMap["error"];
                                    switch (errCode)
                                    {
                                            case "invaild_user":
                                            GameOffManage.gamemanage.OnLoginInvaild(jsonStr);

                                            break;


                                            case "no_access":
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);


                                            break;

                                        case "server_error":
                                            String ss_title = ((System.Object)jsonMap["s_title"]).ToString();
                                            String ss_username = ((System.Object)jsonMap["s_text"]).ToString();
                                            String s_control = ((System.Object)jsonMap["s_control"]).ToString();
                                            FMessageBox.mb.Show_MessageBoxInfo(ss_title,
                                                    ss_username,
                                                    passCanvas,
                                                    (string v) =>
                                                    {
                                                        if(s_control.Equals("1")){
                                                            switchScene.OpenScene("sceneHome");
                                                        }
                                                    }
                                                    );

                                            break;
                                            case "success":
                                            isSuccss = true;
                                            break;

                            
                                            default:
                                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string v) =>
										 {
								
												switchScene.OpenScene("sceneHome");
	
				  				});
                                            break;


                                    }
                                }

                                
                            }
                            catch (Exception e)
                            {
					 					   FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string v) =>
										 {
						
												switchScene.OpenScene("sceneHome");
			
										});

					 					Debug.Log("expection: "+e.ToString());
                            }


		if(isSuccss==true)
		{
					String irewards = ((System.Object)jsonMap["rewards"]).ToString();


						// A "boss" value of "1" sends a fixed red message through the chat helper
						// attached to the message box.
						String _new_boss = ((System.Object)jsonMap["boss"]).ToString();

						if(_new_boss.Equals("1"))
						{
							string _msg_boss = "<color=#FF0000>has found a boss in dungeons!</color>";
							FMessageBox.mb.fchat.SendMsg(_msg_boss);
						}
					// Passing string.Empty leaves the win panel's title as it is, because
					// ShowWinScreen only sets titles longer than two characters.
					ShowWinScreen(irewards, string.Empty);
		}
		}

	}


	/// <summary>
	/// Shows the win panel with the reward text. A title is applied only when it is longer than two
	/// characters, e.g. "Battle Ended" replaces it and an empty string keeps the previous one.
	/// </summary>
	private void ShowWinScreen(string pTxt,string ptitle)
	{
		sceneWin.SetActive(true);
		TextMeshProUGUI textRewards = sceneWin.transform.Find("content/textRewards").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI texttitle = sceneWin.transform.Find("content/header/texttitle").GetComponent<TextMeshProUGUI>();

		textRewards.text = pTxt;
		if(ptitle.Length>2)
		{
			texttitle.text = ptitle;
		}	
	}

	/// <summary>
	/// Switches scene first, then hides the win panel.
	/// </summary>
	public void HideWinScreen()
	{
		switchScene.OpenScene("sceneDunegons");
		sceneWin.SetActive(false);
	}

	/// <summary>
	/// Shows the lose panel; onClickBattle calls it with no server request.
	/// </summary>
	private void ShowLoseScreen()
	{
		sceneLose.SetActive(true);
	}
	/// <summary>
	/// Same as HideWinScreen but for the lose panel.
	/// </summary>
	public void HideLoseScreen()
	{
		switchScene.OpenScene("sceneDunegons");
		sceneLose.SetActive(false);
	}

	/// <summary>
	/// Opens the energy restore view of the top navigation bar; both battle checks call it after a
	/// "no_energy" reply.
	/// </summary>
	private void LoadEnegryScreen()
	{
		// The bar is looked up by the object name "TopNavBar" on each call; if no such object
		// exists, GetComponent is called on null and throws.
		_nav_bar scr_nav = GameObject.Find("TopNavBar").GetComponent<_nav_bar>();
		    scr_nav.ShowEnergyRestore( (string close) => {
		        if(close == "1"){

		            
		        }
		        if(close == "2"){
		            
		        }
		        
		    });

	}







    /// <summary>
    /// Tile backgrounds chosen in SetUpTiles by the tile number, e.g. 6 gives tile1, 3 gives tile2,
    /// 8 gives tile3 and 5 gives tile4.
    /// </summary>
    public Sprite tile1, tile2, tile3, tile4;


    /// <summary>
    /// Rank list and reward text from the last data load, with escaped line breaks already turned
    /// into real ones.
    /// </summary>
    public string rank_data = string.Empty;
    public string reward_data = string.Empty;










}
