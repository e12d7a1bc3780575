/*
 * Runs a guild battle screen. It loads the battle state from the game server, draws both sides'
 * units into fixed slots and deals the player's unused cards. It also sends attack, support, HP
 * refill and card refresh requests. Each server call is a coroutine that shows a spinner and
 * parses a LitJson reply, then sends an error string to a dialog, a scene change or the login
 * handler, or passes the battle data to processData. That leads to process_arraydata, which
 * rebuilds texts, units, cards and button visibility, and sets the role flags and ids that the
 * action methods read later. Three one-second timers count down the two combo windows and the
 * battle clock, and attack replies play their animations before the embedded battle data is
 * applied after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Start fetches _BattleAwakeEffect and SwitchScene with GetComponent, so both must sit on the same
/// GameObject as this component. Most inspector references below are checked in Start, which throws
/// if one is missing.
/// </summary>
public class _BattleView : MonoBehaviour
{
    //prefabs
    public GameObject UnitModel;

    //gameobjects
    public Transform passCanvasObject;

    /// <summary>
    /// Panel created by ShowGuildEnemyMembers and ShowGuildOwnMembers to list a guild's members.
    /// </summary>
    public GameObject passGuildMemberPrefab;

    //texts
    public Text txt_en_guildname;
    public Text txt_en_guildfp;
    public Text txt_player_guildname;
    public Text txt_player_guildfp;
    public Text txt_attack_combo;
    public Text txt_attack_combo_chance;
    public Text txt_support_combo;
    public Text txt_support_combo_chance;
    public TextMeshProUGUI txt_player_hp;
    public TextMeshProUGUI txt_player_mp;
    public Text txt_time_left;
    public Text txt_striker_total_atk;
    public Text txt_striker_total_def;

    public Text txtLastAttack;
    public Text textEnemyAtkCombo;
    public Text textEnemySupportCombo;

    /// <summary>
    /// Seconds left in the two combo windows. Each data load sets them from atk_combo_chance and
    /// support_combo_chance, and the countdown methods lower them by one each second, clamping at
    /// zero.
    /// </summary>
    private float attack_combo_secs_left;
    private float support_combo_secs_left;
    /// <summary>
    /// Battle clock in seconds; CountBattleTime overwrites it every tick from
    /// FTimer.IN_BATTLE_TIME.
    /// </summary>
    private float battle_time_out;

    /// <summary>
    /// Role flags taken from the player's m_role. isSupport and isSub are reset on every load.
    /// isStriker is set when the role is neither, and it is passed to each card view's SetUp.
    /// </summary>
    private bool isSupport;
    private bool isSub;
    private bool isStriker;

    public Button btnDeckRefresh;
    public Button btnHp;
    public Button btnSupport;
    public Button btnGoMp;
    public Button btnAttack;
    public Button btnReload;
    /// <summary>
    /// PlayerPrefs key holding the id of the last enemy attacker whose animation has already
    /// played. A refresh, or reopening the scene, does not replay that attack.
    /// </summary>
    const string mKeyLastEnAttacker = "key_last_en_attacker";

    /// <summary>
    /// isPlayerAwakeAttack is set when an attack reply's "awake" value is not "0", and it selects
    /// the awake-effect path. The other two flags come from en_last_awake and last_atk_awake
    /// containing "1".
    /// </summary>
    bool isPlayerAwakeAttack;
    bool wasEnemyAtkAwake;
    bool wasPlayerAtkAwake;

    /// <summary>
    /// When true, the next data load leaves the card views as they are: DeckEmpty and SetCard are
    /// skipped. process_arraydata clears it after the card pass.
    /// </summary>
    private bool isReload;
    private SwitchScene switchScene;
    /// <summary>
    /// Ids from the last data load, sent with attack, support and refill requests. They stay "0"
    /// until a load succeeds.
    /// </summary>
    private string battle_id = "0";
    private string own_guild_id = "0";
    private string enemy_guild_id = "0";
    private _BattleAwakeEffect _battleAwakeEffect;
    private string support_player_id = "0";
    /// <summary>
    /// Unit instances drawn so far. SetPlayer and SetEnemy look units up here by id, so a known
    /// unit gets an HP update instead of a duplicate.
    /// </summary>
    private List<GameObject> arrayEnemy = new List<GameObject>();
    private List<GameObject> arrayPlayer = new List<GameObject>();
    /// <summary>
    /// Assigned in the inspector: card views carry _BattleCard, and slot objects carry
    /// _BattleMSlot.
    /// </summary>
    public List<GameObject> arrayCards = new List<GameObject>();
    public List<GameObject> arrayPlayerSlots = new List<GameObject>();
    public List<GameObject> arrayFoeSlots = new List<GameObject>();
    /// <summary>
    /// Ids of the last striker and last supporter on the player's side. When one equals the local
    /// game id, its combo countdown label is replaced by TEXT_STRIKER_TURN or TEXT_SUPPORT_TURN.
    /// </summary>
    private string player_last_attack_id = "9v9";
    private string support_last_attack_id = "9v9";
    /// <summary>
    /// Set from en_last_attacker; GetEnemyId matches units against it, and
    /// PlayAnimationEnemyAttack1 compares it with the stored PlayerPrefs value.
    /// </summary>
    private string last_enemy_attacker_id = "5m45";
    private string TEXT_STRIKER_TURN="<color=lime>ATTACKED</color>";
    private string TEXT_SUPPORT_TURN="<color=lime>SUPPORTED</color>";

    /// <summary>
    /// Static, so the message outlives this component and shows again the next time the scene
    /// loads; updateTexts copies it into txtLastAttack.
    /// </summary>
    static string LAST_ATTACK_MSG = "Last attack: na";

    /// <summary>
    /// Seconds the reload button stays hidden after ReloadData.
    /// </summary>
    float cooldown = 0.59f;
    string own_userid = "0";
    /// <summary>
    /// Guards the refetch when the clock runs out. It starts true, a load with positive battle time
    /// sets it false, and CountBattleTime sets it back to true after one refetch at zero.
    /// </summary>
    bool isBattleData = true;

    public Animator fireMageAnimatior;
    public Animator archerAnimator;
    public Animator swordWoamnAnimator;

    /// <summary>
    /// Player element cached in Start. EffectAttackPlayer maps 1, 2 and 3 to the archer, sword and
    /// fire mage animators.
    /// </summary>
    int _element = 0;
    /// <summary>
    /// Own unit captured by DoAttack and used by PlayAnimationAttack1 once the server replies; it
    /// is cleared after that use.
    /// </summary>
    GameObject delayatk;

    // Use this for initialization
    void Start()
    {
        // Each check throws at startup, so a missing reference fails on load rather than partway
        // through a battle.
        if (passGuildMemberPrefab == null) {
            throw new System.Exception("passGuildMemberPrefab can't be null");
        }
        if (btnDeckRefresh == null) {
            throw new System.Exception("btnDeckRefresh can't be null");
        }
        if (btnHp == null) {
            throw new System.Exception("btnHp can't be null");
        }
        if (btnSupport == null) {
            throw new System.Exception("btnSupport can't be null");
        }
        if (btnGoMp == null) {
            throw new System.Exception("btnGoMp can't be null");
        }
        if (btnAttack == null) {
            throw new System.Exception("btnAttack can't be null");
        }
        if (txtLastAttack == null) {
            throw new System.Exception("txtLastAttack can't be null");
        }
        if (textEnemyAtkCombo == null) {
            throw new System.Exception("textEnemyAtkCombo can't be null");
        }
        if (textEnemySupportCombo == null) {
            throw new System.Exception("textEnemySupportCombo can't be null");
        }
        if (txt_time_left == null) {
            throw new System.Exception("txt_time_left can't be null");
        }
        if (txt_striker_total_atk == null) {
            throw new System.Exception("txt_striker_total_atk can't be null");
        }
        if (txt_striker_total_def == null) {
            throw new System.Exception("txt_striker_total_def can't be null");
        }
        if (txt_player_hp == null) {
            throw new System.Exception("txt_player_hp can't be null");
        }
        if (txt_player_mp == null) {
            throw new System.Exception("txt_player_mp can't be null");
        }
        if (txt_en_guildname == null) {
            throw new System.Exception("txt_en_guildname can't be null");
        }
        if (txt_en_guildfp == null) {
            throw new System.Exception("txt_en_guildfp can't be null");
        }
        if (txt_player_guildname == null) {
            throw new System.Exception("txt_player_guildname can't be null");
        }
        if (txt_player_guildfp == null) {
            throw new System.Exception("txt_player_guildfp can't be null");
        }
        if (txt_attack_combo == null) {
            throw new System.Exception("txt_attack_combo can't be null");
        }
        if (txt_attack_combo_chance == null) {
            throw new System.Exception("txt_attack_combo_chance can't be null");
        }
        if (txt_support_combo == null) {
            throw new System.Exception("txt_support_combo can't be null");
        }
        if (txt_support_combo_chance == null) {
            throw new System.Exception("txt_support_combo_chance can't be null");
        }
        // These components and cached values must be read before GetBattleData, because processing
        // the reply and the timers use switchScene, own_userid and _element.
        _battleAwakeEffect = GetComponent<_BattleAwakeEffect>();
        switchScene = GetComponent<SwitchScene>();
        own_userid = "" + FastDataManager.fastData.USERGAMEID;
        _element = FastDataManager.fastData.PLAYERELEMENT;
        // GetBattleData only starts a coroutine, so the lines below run before any server data
        // arrives, and the first timer ticks see zero values.
        GetBattleData();
        // The combo timers tick every second and take off a second each time.
        InvokeRepeating("CountDownSupportCombo", 0, 1);
        InvokeRepeating("CountDownAttackCombo", 0, 1);
        InvokeRepeating("CountBattleTime", 0, 1);
        // Stays hidden until process_arraydata finds a deck where every card is used.
        btnDeckRefresh.gameObject.SetActive(false);
        updateTexts();
        _DataLoader.dataload.PlayBattleMusic();
    }

    /// <summary>
    /// Each call creates a new panel under passCanvasObject and loads the enemy guild's members;
    /// enemy_guild_id is still "0" before the first successful load.
    /// </summary>
    public void ShowGuildEnemyMembers()
    {
        GameObject obj = Instantiate(passGuildMemberPrefab);
        obj.SetActive(true);
        _FactionOtherMembers pFaction = obj.GetComponent<_FactionOtherMembers>();
        obj.transform.SetParent(passCanvasObject, false);
        pFaction.ViewGuildMembersBegin(enemy_guild_id);

    }

    /// <summary>
    /// Same as ShowGuildEnemyMembers, but uses the own guild id set by process_arraydata.
    /// </summary>
    public void ShowGuildOwnMembers()
    {
        GameObject obj = Instantiate(passGuildMemberPrefab);
        obj.SetActive(true);
        _FactionOtherMembers pFaction = obj.GetComponent<_FactionOtherMembers>();
        obj.transform.SetParent(passCanvasObject, false);
        pFaction.ViewGuildMembersBegin(own_guild_id);
    }

    void updateTexts()
    {
        txtLastAttack.text = "" + LAST_ATTACK_MSG;
    }

    /// <summary>
    /// Hides the reload button for cooldown seconds, so reloads can't be fired back to back.
    /// </summary>
    IEnumerator ApplyCoolDown()
    {
        btnReload.gameObject.SetActive(false);
        yield return new WaitForSeconds(cooldown);
        btnReload.gameObject.SetActive(true);
    }

    public void GoLog()
    {
        switchScene.OpenScene("sceneBattleLog");
    }

    public void GoMenu()
    {
        switchScene.OpenScene("sceneNavMenu");
    }

    public void GoHome()
    {
        switchScene.OpenScene("sceneHome");
    }

    /// <summary>
    /// Opens the home scene, the same target as GoHome.
    /// </summary>
    public void DoMpRecover()
    {
        switchScene.OpenScene("sceneHome");
    }


    /**
     *
     * start of views data functions 
     *
     *
     **/
    void SetPlayer(int pCurrentHp, int pMaxHp, string pId, string pGender, string pElement, string pName,bool isSupport)
    {

        // An id already on screen only gets its HP updated and returns, so repeated loads don't
        // stack units. pGender is not used.
        foreach (GameObject unit in arrayPlayer)
        {
            _HeroScript pHero = unit.GetComponent<_HeroScript>();
            if (pHero.GetID().Equals(pId))
            {
                pHero.UpdateHp(pCurrentHp, pMaxHp);
                return;
            }

        }

        //find an empty slot
        GameObject sEmpty = getEmptySlotPlayer(isSupport);
        // Null means every matching slot is taken; the unit is skipped with only a log line.
        if (sEmpty == null)
        {
            Debug.Log("No Slot found, SetPlayer");
            return;
        }

        GameObject mHero = Instantiate(UnitModel) as GameObject;
        mHero.SetActive(true);
       

        _HeroScript mHeroScript = mHero.GetComponent<_HeroScript>();
        // isshow is true only for other players' units in striker slots. The local user's own unit
        // and every support unit get false.
        bool isshow = false;
        if (!own_userid.Equals(pId))
        {
            isshow = true;
        }
        if (isSupport)
        {
            isshow = false;
        }

        // Passes false in the sixth argument where SetEnemy passes true; the claimed slot is
        // handed over as the target.
        mHeroScript.SetUpHero(pCurrentHp, pMaxHp, pId, pElement, pName, false, sEmpty, isshow);
        arrayPlayer.Add(mHero);

    }

    void SetEnemy(int pCurrentHp, int pMaxHp, string pId, string pGender, string pElelement, string pNAme)
    {

        // Same update-in-place check as SetPlayer; pGender is not used here either.
        foreach (GameObject unit in arrayEnemy)
        {
            _HeroScript pHero = unit.GetComponent<_HeroScript>();
            if (pHero.GetID().Equals(pId))
            {
                pHero.UpdateHp(pCurrentHp, pMaxHp);
                return;
            }

        }

        //find an empty slot
        GameObject sEmpty = getEmptySlotFoe();

        if(sEmpty==null)
        {
            Debug.Log("No Slot found, SetEnemy");
            return;
        }

        // Reached only after a free foe slot has been claimed, so every new enemy unit has a
        // place.
        GameObject mHero = Instantiate(UnitModel) as GameObject;
        mHero.SetActive(true);

        _HeroScript mHeroScript = mHero.GetComponent<_HeroScript>();

        mHeroScript.SetUpHero(pCurrentHp, pMaxHp, pId, pElelement, pNAme, true, sEmpty,true);


        arrayEnemy.Add(mHero);

    }
    /// <summary>
    /// Picks the first free slot whose isSupport flag matches the request and marks it taken before
    /// returning it. No method here sets isEmpty back to true, so each slot keeps one unit while
    /// the screen is open.
    /// </summary>
    GameObject getEmptySlotPlayer(bool isSupport)
    {

        if (isSupport)
        {
            foreach (GameObject mm in arrayPlayerSlots)
            {
                _BattleMSlot slot = mm.GetComponent<_BattleMSlot>();
                if (!slot.isEmpty)
                {
                    continue;
                }

                if (!slot.isSupport)
                {
                    continue;
                }

                slot.isEmpty = false;

                return mm;
            }
        }else { 
            foreach (GameObject mm in arrayPlayerSlots)
            {
                _BattleMSlot slot = mm.GetComponent<_BattleMSlot>();
                if (!slot.isEmpty)
                {
                    continue;
                }

                if (slot.isSupport)
                {
                    continue;
                }

                slot.isEmpty = false;

                return mm;
            }
        }
        return null;

    }

    /// <summary>
    /// Enemies go only into non-support slots; the first free one is claimed in list order.
    /// </summary>
    GameObject getEmptySlotFoe()
    {

        foreach (GameObject mm in arrayFoeSlots)
        {
            _BattleMSlot slot = mm.GetComponent<_BattleMSlot>();
            if(!slot.isEmpty)
            {
                continue;
            }

            if(slot.isSupport)
            {
                continue;
            }

            slot.isEmpty = false;

            return mm;
        }
        return null;
    }
    /**
     *
     * end of views data functions
     *
     *
    **/



    /**
     *
     * start of battle control functions
     * 
     *
    **/
    public void GetBattleData()
    {
        // Entry point for every load: Start, reload, refill and refresh success, and clock expiry.
        StartCoroutine(GetData());
    }

    /// <summary>
    /// Setting isReload before the fetch makes the reply refresh units and texts but keep the card
    /// views untouched.
    /// </summary>
    public void ReloadData()
    {
        StartCoroutine(ApplyCoolDown());
        isReload = true;
        GetBattleData();
    }

    /// <summary>
    /// Plain GET with the game id and session token in the query string and a 7-second timeout.
    /// </summary>
    IEnumerator GetData()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/thebattle/view_battle_data.php?";
        string pUrl = FastLinks.fastLink.HOST + host +
                          "userid=" + uid +
                          "&token=" + token;

        // The spinner closes before the result is checked, so it also goes away on failure.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = 7;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        // A transport failure goes to OnHostError and the body is not parsed.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            
        }
        else
        {
            string responseData = www1.downloadHandler.text;
            processData(responseData, false, null);
        }

        // Runs after every fetch, successful or not.
        www1.Dispose();
        FastLinks.fastLink.CleanUnusedAssets();

    }//end of getdata

    /// <summary>
    /// With isData true, passMdata is a battle array already parsed out of another reply, so
    /// parsing and error checks are skipped. Otherwise pJsonData is parsed here.
    /// </summary>
    void processData(string pJsonData,bool isData,JsonData passMdata)
    {
        if (isData)
        {
            process_arraydata(passMdata);
            return;
        }

        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string errorNoBattle = "no_battle";
        string errorBattleEnded = "battle_ended";

        bool isSuccess = false;
        JsonData mData = null;
        // Any "error" key ends processing in one of the branches below; only a reply without that
        // key reaches process_arraydata. A parse exception shows the host error dialog.
        try
        {
            mData = JsonMapper.ToObject(pJsonData);
            if(FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string mError = (string)mData["error"];
                if (mError == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (mError == errorBattleEnded)
                {
                    // battle_ended and no_battle both return to the battle starter scene.
                    switchScene.OpenScene("sceneBattleStarter");
                }
                else if (mError == errorNoBattle)
                {
                    switchScene.OpenScene("sceneBattleStarter");
                }
                //if you are not in a battle the user will no mor access
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, null);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
                }
            }else
            {
                isSuccess = true;
            }

        }
        catch (Exception ex)
        {
            //network error
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
            Debug.Log("expection: " + ex.ToString());
        }

        //------------------------------------------------

        if (isSuccess)
        {
            // This call sits outside the try, so an exception from process_arraydata goes to the
            // caller instead of showing the error dialog.
            process_arraydata(mData);
        }


    }  //end of process data

    /// <summary>
    /// Expects element [0] to hold enemy, player, player_cards, player_attackers and
    /// enemy_attackers. It resets flags and buttons, then rebuilds enemies, the enemy guild, own
    /// units, player stats, the clock, cards and role buttons, and finally checks for an enemy
    /// attack to animate.
    /// </summary>
    void process_arraydata(JsonData mData)
    {

        wasPlayerAtkAwake = false;
        wasEnemyAtkAwake = false;

        if (!isReload)
        {
            DeckEmpty();
        }
        isSub = false;
        isSupport = false;
        
        btnDeckRefresh.gameObject.SetActive(false);
        btnGoMp.gameObject.SetActive(false);
        btnHp.gameObject.SetActive(false);
        btnSupport.gameObject.SetActive(false);

        JsonData mEnemy = mData[0]["enemy"];
        JsonData mPlayer = mData[0]["player"];
        JsonData mCards = mData[0]["player_cards"];
        // Both attacker arrays are serialized back to JSON text and parsed again below into
        // separate JsonData objects.
        string mPlayerAttackers = mData[0]["player_attackers"].ToJson();
        string mEnemyAttackers = mData[0]["enemy_attackers"].ToJson();

        //populate enemy players
        JsonData mEnemyPlayers = JsonMapper.ToObject(mEnemyAttackers);
        for (int i = 0; i < mEnemyPlayers.Count; i++)
        {
            string element = "" + mEnemyPlayers[i]["element"];
            string gender = "" + mEnemyPlayers[i]["gender"];
            string name = "" + mEnemyPlayers[i]["name"];
            string role = mEnemyPlayers[i]["user_role"].ToString();
            // Only entries with user_role "attacker" are drawn on the enemy side; other roles fall
            // through to the empty branch.
            if (role.Equals("attacker"))
            {
                string id = mEnemyPlayers[i]["bu_userid"].ToString();
                int hp = int.Parse(mEnemyPlayers[i]["user_hp"].ToString());
                int hp_max = int.Parse(mEnemyPlayers[i]["user_hp_max"].ToString());

                SetEnemy(hp, hp_max, id, gender, element, name);
            }
            else
            {

            }
        }

        enemy_guild_id = mEnemy["guild_id"].ToString();
        string enNAme = mEnemy["guild_name"].ToString();
        string enFp = mEnemy["guild_fp"].ToString();
        // Feeds GetEnemyId and the enemy animation check at the end of this method.
        last_enemy_attacker_id = mEnemy["en_last_attacker"].ToString();

        txt_en_guildname.text = enNAme;
        txt_en_guildfp.text = "" + enFp;

        textEnemyAtkCombo.text = "" + mEnemy["en_combo_attackers"].ToString();
        textEnemySupportCombo.text = "" + mEnemy["en_combo_supports"].ToString();

        string encAtkStat = "" + mEnemy["en_last_awake"];
        // Contains matches a "1" anywhere in the value, so "1" or "10" both count as an awake
        // attack.
        if (encAtkStat.Contains("1"))
        {
            wasEnemyAtkAwake = true;
        }

        //populate players

        string pId = "" + FastDataManager.fastData.USERGAMEID;
        JsonData mPlayerPlayers = JsonMapper.ToObject(mPlayerAttackers);
        for (int i = 0; i < mPlayerPlayers.Count; i++)
        {
            string element = "" + mPlayerPlayers[i]["element"];
            string gender = "" + mPlayerPlayers[i]["gender"];
            string name = "" + mPlayerPlayers[i]["name"];
            string role = mPlayerPlayers[i]["user_role"].ToString();
            string id = mPlayerPlayers[i]["bu_userid"].ToString();
            int hp = int.Parse(mPlayerPlayers[i]["user_hp"].ToString());
            int hp_max = int.Parse(mPlayerPlayers[i]["user_hp_max"].ToString());

            // hasStriker is declared inside the loop for each entry. The support branch therefore
            // only requires that the entry's id is the local user's; other players' support
            // entries are not drawn.
            bool hasStriker = false;
            if (role.Equals("attacker"))
            {
                // Only the local user's own attacker entry updates the HP label; every attacker
                // entry is still drawn.
                if (id.Equals(pId))
                {
                    hasStriker = true;
                    //updatse player hp
                    txt_player_hp.text = hp + "/" + hp_max;
                }
                SetPlayer(hp, hp_max, id, gender, element, name, false);
            }
            else if (role.Equals("support"))
            {
                if (!hasStriker)
                {
                    if (id.Equals(pId))
                    {
                        SetPlayer(hp, hp_max, id, gender, element, name, true);
                    }
                }
            }

        }

        string pSupportId = "" + mPlayer["support_user_id"];
        string pRole = "" + mPlayer["m_role"];
        player_last_attack_id = "" + mPlayer["last_attacker_id"];
        support_last_attack_id = "" + mPlayer["last_support_id"];
        support_player_id = pSupportId;
        // Any m_role other than "support" or "sub" is treated as striker.
        if (pRole.Equals("support"))
        {
            isSupport = true;
        }
        else if (pRole.Equals("sub"))
        {
            isSub = true;
        }
        else
        {
            isStriker = true;
        }

       
            txt_player_guildname.text = "" + mPlayer["guild_name"];
            txt_player_guildfp.text = "" + mPlayer["guild_fp"];

            txt_player_mp.text = "" + mPlayer["mp"];
            txt_attack_combo.text = "" + mPlayer["atk_combo"];
            string attack_combo_chance = "" + mPlayer["atk_combo_chance"];
            // float.Parse throws on a missing or non-numeric value, and nothing in this method
            // catches it.
            this.attack_combo_secs_left = float.Parse(attack_combo_chance);
            txt_support_combo.text = "" + mPlayer["support_combo"];
            string support_combo_chance = "" + mPlayer["support_combo_chance"];
            this.support_combo_secs_left = float.Parse(support_combo_chance);

            txt_striker_total_atk.text = "" + mPlayer["stk_total_atk"];
            txt_striker_total_def.text = "" + mPlayer["stk_total_def"];
        


        own_guild_id = "" + mPlayer["guild_id"];
        battle_id = "" + mPlayer["battle_id"];

        string mBattleEnd = "" + mPlayer["battle_end_time"];
        // Parsed as int and published as a long into the shared FTimer field. This class only
        // reads it back in CountBattleTime and doesn't count it down itself.
        battle_time_out = int.Parse(mBattleEnd);
        FTimer.IN_BATTLE_TIME = (long)battle_time_out;

        string playAtkStat = "" + mPlayer["last_atk_awake"];
        if (playAtkStat.Contains("1"))
        {
            wasPlayerAtkAwake = true;
        }

        // Positive time arms the refetch on clock expiry. Zero or less opens the starter scene,
        // but the rest of this method still runs.
        if (battle_time_out > 0)
        {
            isBattleData = false;
        }

        if (battle_time_out <= 0)
        {
            switchScene.OpenScene("sceneBattleStarter");
        }



        //set cards
        int card_count = mCards.Count;
        // has_card records whether any unused card exists; hasUsers records whether the deck has
        // any cards at all.
        bool has_card = false;
        bool hasUsers = true;
        if (card_count <= 0)
        {
            hasUsers = false;
            Debug.Log("user has no cards");
        }
        for (int i = 0; i < card_count; i++)
        {
            // Cards with is_used "true" are skipped entirely and never reach a card view.
            string pTstate = mCards[i]["is_used"].ToString();
            if (pTstate.Equals("true"))
            {
                continue;
            }

            FCard pCard = new FCard();

            string cardUID = mCards[i]["card_uid"].ToString();
            string cardAtk = mCards[i]["card_atk"].ToString();
            string cardDef = mCards[i]["card_def"].ToString();
            string cardMpCost = mCards[i]["card_mp_cost"].ToString();
            string cardImgId = mCards[i]["card_imgid"].ToString();

            pCard.cardId = cardImgId;
            pCard.cardUID = cardUID;
            pCard.cardAtk = cardAtk;
            pCard.cardDef = cardDef;
            pCard.cardMpCost = cardMpCost;
            // During a reload no card is placed, but has_card is still worked out, so the refresh
            // button logic below still holds.
            if (!isReload)
            {
                SetCard(pCard);
            }
            has_card = true;

        }

        // Example: five cards, all used, gives hasUsers true and has_card false, so the refresh
        // button shows. An empty deck leaves it hidden.
        if (hasUsers)
        {
            if (!has_card)
            {
                btnDeckRefresh.gameObject.SetActive(true);
            }
        }

        // Cleared here, so only the one load that followed the request skips the card pass.
        isReload = false;


        // Support shows MP and support buttons. Sub hides the attack button, striker totals and
        // the action buttons, including a refresh button shown just above. Striker shows HP and
        // MP.
        if (isSupport)
        {
            btnGoMp.gameObject.SetActive(true);
            btnSupport.gameObject.SetActive(true);
            btnHp.gameObject.SetActive(false);
        }
        else if (isSub)
        {
            btnAttack.gameObject.SetActive(false);
            txt_striker_total_atk.gameObject.SetActive(false);
            txt_striker_total_def.gameObject.SetActive(false);
            btnSupport.gameObject.SetActive(false);
            btnHp.gameObject.SetActive(false);
            btnDeckRefresh.gameObject.SetActive(false);
            btnGoMp.gameObject.SetActive(false);
        }
        else
        {
            btnSupport.gameObject.SetActive(false);
            btnGoMp.gameObject.SetActive(true);
            btnHp.gameObject.SetActive(true);
        }

        // Sets the label at once instead of waiting for the next countdown tick.
        if (player_last_attack_id.Equals("" + FastDataManager.fastData.USERGAMEID))
        {
            txt_attack_combo_chance.text =TEXT_STRIKER_TURN;
        }

        // Called on every load; the method checks PlayerPrefs to decide whether anything plays.
        PlayAnimationEnemyAttack1();


    }
    /**
     *
     * end of battle control functions
     *
     *
    **/





    void SetCard(FCard pCard)
    {
        // Fills the first empty card view and stops. When no view is empty, the card is not shown.
        foreach (GameObject mCard in arrayCards)
        {
            _BattleCard mCardScript = mCard.GetComponent<_BattleCard>();
            if (!mCardScript.isEmpty)
            {
                continue;
            }
            //show the card
            mCardScript.ResetCard();
            mCardScript.SetUp(pCard.cardUID,pCard, isStriker);
            break;
        }

    }

    /// <summary>
    /// Resets and hides every card view; used before a full re-deal so old cards don't stay on
    /// screen.
    /// </summary>
    void DeckEmpty()
    {

        foreach (GameObject mCard in arrayCards)
        {
            _BattleCard mCardScript = mCard.GetComponent<_BattleCard>();
            mCardScript.ResetCard();
            mCardScript.HideCard();
        }
    }


    /// <summary>
    /// Returns the local user's unit, striker or support, by matching its id against the game id;
    /// null if none is drawn.
    /// </summary>
    public GameObject GetPlayerId()
    {
        string meId = "" + FastDataManager.fastData.USERGAMEID;

        foreach (GameObject unit in arrayPlayer)
        {
            _HeroScript mHero = unit.GetComponent<_HeroScript>();
            string mId = mHero.GetID();
            if (mId.Equals(meId))
            {
                return unit;
            }

        }

        return null;
    }
    /// <summary>
    /// Returns the enemy unit whose id equals last_enemy_attacker_id, or null when that id isn't
    /// among the drawn enemies.
    /// </summary>
    public GameObject GetEnemyId()
    {
        string meId = "" + last_enemy_attacker_id;

        foreach (GameObject unit in arrayEnemy)
        {
            _HeroScript mHero = unit.GetComponent<_HeroScript>();
            string mId = mHero.GetID();
            if (mId.Equals(meId))
            {
                return unit;
            }

        }

        return null;
    }


    /// <summary>
    /// Searches the enemy list only, so a uid in an attack reply that names an own-side unit
    /// resolves to null.
    /// </summary>
    _HeroScript GetUnitScript(string pid)
    {
        foreach (GameObject unit in arrayEnemy)
        {
            _HeroScript mHero = unit.GetComponent<_HeroScript>();
            string mId = mHero.GetID();
            if (mId.Equals(pid))
            {
                return mHero;
            }

        }

        return null;
    }

    /// <summary>
    /// A sub returns silently, with no dialog.
    /// </summary>
    public void DoAttack()
    {
        if (isSub)
        {
            return;
        }

        // The list starts with a comma and each selected card appends a comma and its id. For ids
        // 7 and 9 the result is ",,7,,9".
        string card_list = ",";
        bool hasSelect = false;
        foreach (GameObject unit in arrayCards)
        {
            _BattleCard mCard = unit.GetComponent<_BattleCard>();

            if(mCard.isSelected)
            {
                card_list = card_list + "," + mCard.getId();
                hasSelect = true;
            }

        }

        if(!hasSelect)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Select Cards", "Please select cards to perform attack",passCanvasObject.gameObject, null);
            return;
        }

        // The player's own unit must be on screen to animate the attack; otherwise the request is
        // not sent.
        GameObject mPlayer = GetPlayerId();
        if (mPlayer == null)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Failed Attack", "You must be a striker to perform this attack", passCanvasObject.gameObject, null);
            return;
        }
        // Stored for PlayAnimationAttack1, which runs only after the server reply.
        delayatk = mPlayer;
        StartCoroutine(DoMoveAttack(card_list));
    }

    /// <summary>
    /// POSTs the selected card ids with the user, token and both guild and battle ids. Success is
    /// animated first and the returned battle data applied afterward.
    /// </summary>
    public IEnumerator DoMoveAttack(string pCard_ids)
    {
        isPlayerAwakeAttack = false;

        
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string errorEnded = "battle_ended";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/thebattle/battle/attack.php";
        string pUrl =FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("userid",""+uid);
        form.AddField("card_ids", "" + pCard_ids);
        form.AddField("guild_id", "" + own_guild_id);
        form.AddField("battle_id", "" + battle_id);
        form.AddField("enguild_id", "" + enemy_guild_id);
        

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl,form);
        // Uses the shared PlayerStatus.TIMEOUT instead of the 7 seconds used by GetData.
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        bool isSuccess = false;
        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            // Success also comes back in the "error" field, as "success". A reply without an
            // "error" key leaves isSuccess false and nothing further happens.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string mError = (string)mData["error"];
                if (mError == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (mError == errorServer)
                {
                    // server_error replies carry their own dialog title and text in s_title and
                    // s_text.
                    string sTitle = mData["s_title"].ToString();
                    string sText = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(sTitle, sText, passCanvasObject.gameObject, null);
                }
                else if (mError == errorEnded)
                {
                    switchScene.OpenScene("sceneBattleStarter");
                }
                //if you are not in a battle the user will no mor access
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, null);
                }

                else if (mError == successSuccess)
                {
                    isSuccess = true;
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
                }
            }

        }
        catch (Exception ex)
        {
            //network error
            Debug.Log(""+ex.ToString());
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
        }


        if (isSuccess)
        {
            // The message is stored in the static field and pushed to the label by updateTexts
            // below.
            LAST_ATTACK_MSG = mData["msg"].ToString();
            string playerFp = mData["fp"].ToString();
            string dealtDamage = mData["damage"].ToString();
            string awakePower = mData["awake"].ToString();
            string awakeDmg = mData["dmg_display"].ToString();
            JsonData _attacked = mData["attacked"];
            JsonData _awakenCards = mData["awaken_cards"];
            // Any awake value other than "0" sends PlayAnimationAttack1 down the awake-effect
            // path.
            if(!awakePower.Equals("0"))
            {
                isPlayerAwakeAttack = true;
            }

            // Battle array that ProcessDelayedData applies after the animation has started.
            JsonData savedData = mData["data"];

            updateTexts();
            PlayAnimationAttack1(_attacked, _awakenCards, awakeDmg, savedData);
        }

    }

    /// <summary>
    /// Waits 0.3 seconds before rebuilding units and texts, so the attack animation starts on the
    /// old state.
    /// </summary>
    void ProcessDelayedData(JsonData mData)
    {
        StartCoroutine(_ProcessDelayedData(mData));
    }

    IEnumerator _ProcessDelayedData(JsonData mData)
    {
        yield return new WaitForSeconds(.3f);
        // Passes the already-parsed array with isData true, so processData skips parsing and error
        // checks.
        processData(string.Empty, true, mData);
    }

    public void PlayAnimationAttack1(JsonData mData,JsonData awaken_cards,string dmgDone, JsonData delayData)
    {
        // Without a stored attacker, nothing animates and delayData is never applied.
        if (delayatk== null)
        {
            return;
        }

        List<_HeroScript> attackedUnits = new List<_HeroScript>();

        // Each victim's uid is looked up among enemy units; unknown uids are skipped. Each found
        // victim gets its last_damage string before the animation.
        for (int i = 0; i < mData.Count; i++)
        {
            string pid = mData[i]["uid"].ToString();
            string dmg = mData[i]["dmg"].ToString();

            _HeroScript mVictim = GetUnitScript(pid);
            if (mVictim == null)
            {
                continue;
            }
            mVictim.last_damage = dmg;

            attackedUnits.Add(mVictim);
           
        }


       
        _HeroScript mPlayer = delayatk.GetComponent<_HeroScript>();

        if (mPlayer != null)
        {

            // Resolves each awaken card through CardManager and sets its skill name, then runs the
            // awake effect. Only its completion callback starts the strong attack and queues the
            // data, so with no awaken cards neither happens in this call.
            if (isPlayerAwakeAttack)
            {
                List<FCard> awakCards = new List<FCard>();
                for (int k=0;k<awaken_cards.Count;k++)
                {
                    string card_id = awaken_cards[k]["id"].ToString();
                    string skill_name = awaken_cards[k]["skill_name"].ToString();

                    FCard card = CardManager.cardManager.getFCard(card_id);
                    card.cardSkillName = skill_name;
                    awakCards.Add(card);
                }
                if (awakCards.Count > 0)
                {
                    _battleAwakeEffect.StartEffects(awakCards, dmgDone,delegate {
                        StartCoroutine(EffectAttackPlayer(mPlayer, attackedUnits));
                        ProcessDelayedData(delayData);
                    });

                    
                }
                isPlayerAwakeAttack = false;
            }
            else
            {
                // Normal attack: the animation and the delayed data both start at once.
                mPlayer.PlayAttack1(attackedUnits);
                ProcessDelayedData(delayData);
            }
        }

        // Cleared so another call without a new DoAttack does nothing.
        delayatk = null;
    }

    /// <summary>
    /// Plays the strong attack, then after 0.3 seconds triggers the animator picked by the player's
    /// element. Any other element value, or an unset animator, triggers nothing.
    /// </summary>
    IEnumerator EffectAttackPlayer(_HeroScript mPlayer,List<_HeroScript> attackedUnits)
    {
        mPlayer.PlayAttack2(attackedUnits);
        yield return new WaitForSeconds(0.3f);
        switch(_element)
        {
            case 1:
                if(archerAnimator != null)
                {
                    archerAnimator.SetTrigger("play");
                }
                break;
            case 2:
                if (swordWoamnAnimator != null)
                {
                    swordWoamnAnimator.SetTrigger("play");
                }
                break;
            case 3:
                if (fireMageAnimatior != null)
                {
                    fireMageAnimatior.SetTrigger("play");
                }
                break;

        }
    }

    /// <summary>
    /// Plays an enemy attack once for each new attacker id. If the stored id matches, it returns at
    /// once. If the attacker unit isn't found, it also returns before storing, so the next load
    /// tries again.
    /// </summary>
    public void PlayAnimationEnemyAttack1()
    {
        List<_HeroScript> attackedUnits = new List<_HeroScript>();
        string last_play_enemy = PlayerPrefs.GetString(mKeyLastEnAttacker);
        if(last_play_enemy.Equals(last_enemy_attacker_id))
        {
            return;
        }

        GameObject _agr = GetEnemyId();
        if(_agr == null)
        {
            return;
        }
        // The target list is always empty here, so the enemy plays its attack with no victims.
        _HeroScript mEnemyHero = _agr.GetComponent<_HeroScript>();
        if (mEnemyHero != null)
        {

            // The awake flag is consumed, so only this playback uses the strong attack.
            if (wasEnemyAtkAwake)
            {
                mEnemyHero.PlayAttack2(attackedUnits);
                wasEnemyAtkAwake = false;
                Debug.Log("enemy did awake atk");
            }
            else
            {
                mEnemyHero.PlayAttack1(attackedUnits);
                Debug.Log("enemy did normal");
            }
            
        }else
        {
            Debug.Log("null enemy attacker");
        }

        // Storing the id after playback prevents the same attack from replaying on later loads or
        // after the scene is reopened.
        PlayerPrefs.SetString(mKeyLastEnAttacker,""+last_enemy_attacker_id);
    }


    /// <summary>
    /// Supporters and subs return without a dialog. For a striker, confirming the dialog starts the
    /// refill request.
    /// </summary>
    public void DoRefillHp()
    {
        if (isSupport)
        {
            return;
        }

        if (isSub)
        {
            return;
        }

        string mTitle = "Recover Hp";
        string mText = "Are you sure you want to recover hp for 20 MP?";
        FMessageBox.mb.Show_ConfirmMessageBox(mTitle, mText, passCanvasObject.gameObject, delegate (string obj)
        {
            StartCoroutine(RefillHpServer());
        },null);
    }

    /// <summary>
    /// GET with the user, token and battle id. Any cost shown in the dialog is only text; the
    /// request sends no amount.
    /// </summary>
    public IEnumerator RefillHpServer()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/thebattle/do_refill_hp.php?";
        string pUrl = FastLinks.fastLink.HOST + host +
                          "userid=" + uid +
                          "&token=" + token +
                          "&battle_id=" + battle_id;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError(); ;
            yield break;
        }

        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string mError = (string)mData["error"];
                if (mError == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (mError == errorServer)
                {
                    string sTitle = mData["s_title"].ToString();
                    string sText = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(sTitle, sText, passCanvasObject.gameObject, null);
                }
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, null);
                }

                else if (mError == successSuccess)
                {
                    // A successful refill reloads with isReload set, so HP and stats update while
                    // the card views stay.
                    isReload = true;
                    GetBattleData();

                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
                }
            }

        }
        catch (Exception ex)
        {
            //network error
            Debug.Log("" + ex.ToString());
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
        }
    }





    /// <summary>
    /// Starts the card refresh request; no confirmation is asked.
    /// </summary>
    public void DoRefreshCards()
    {
        StartCoroutine(RefreshCardsServer());
    }

    public IEnumerator RefreshCardsServer()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/thebattle/do_refresh_cards.php?";
        string pUrl = FastLinks.fastLink.HOST + host +
                          "userid=" + uid +
                          "&token=" + token;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout =PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string mError = (string)mData["error"];
                if (mError == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (mError == errorServer)
                {
                    string sTitle = mData["s_title"].ToString();
                    string sText = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(sTitle, sText, passCanvasObject.gameObject, null);
                }
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, null);
                }

               else if (mError == successSuccess)
                {
                    // isReload is not set here, so the reload clears the deck and deals the new
                    // cards.
                    GetBattleData();
                    
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
                }
            }

        }
        catch (Exception ex)
        {
            //network error
            Debug.Log("" + ex.ToString());
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
        }
    }


    /// <summary>
    /// The support request starts only from the confirm callback.
    /// </summary>
    public void DoSupport()
    {
        FMessageBox.mb.Show_ConfirmMessageBox("Support", "Are you sure you want to support?", passCanvasObject.gameObject, delegate (string obj)
     {
         StartCoroutine(DoMoveSupport());
     },null);
    }


    /// <summary>
    /// GET with the user, token, own and enemy guild ids, and battle id.
    /// </summary>
    public IEnumerator DoMoveSupport()
    {

        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string errorEnded = "battle_ended";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/thebattle/action_support.php?";
        string pUrl = FastLinks.fastLink.HOST + host +
                          "userid=" + uid +
                          "&token=" + token +
                          "&guild_id=" + own_guild_id +
                          "&battle_id=" + battle_id +
                          "&en_guild_id=" + enemy_guild_id;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try
        {
            
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string mError = (string)mData["error"];
                if (mError == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (mError == errorEnded)
                {
                    switchScene.OpenScene("sceneBattleStarter");
                }
                else if (mError == errorServer)
                {
                    string sTitle = mData["s_title"].ToString();
                    string sText = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(sTitle, sText, passCanvasObject.gameObject, null);
                }
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, null);
                }

                else if (mError == successSuccess)
                {
                    // On success, "data" holds the message text and "data_view" the battle array,
                    // which is applied at once with isData true. After that rebuild, the local
                    // user's unit plays its support animation.
                    string message = mData["data"].ToString();
                    LAST_ATTACK_MSG = message;
                    JsonData preProcessedData = mData["data_view"];
                    processData(string.Empty, true, preProcessedData);
                    GameObject ob = GetPlayerId();
                    if (ob != null)
                    {
                        _HeroScript hs = ob.GetComponent<_HeroScript>();
                        hs.PlaySupport();
                    }

                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
                }
                // Sits inside the error-key block, so the last-attack label refreshes after every
                // recognised reply, not only success.
                updateTexts();
            }

        }
        catch (Exception ex)
        {
            //network error
            Debug.Log("" + ex.ToString());
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, null);
        }


    }




    /// <summary>
    /// Example: 125 seconds drop to 124, giving 4 seconds and 2 minutes, shown as "02:04". At zero
    /// the value stays at 0 and shows "00:00".
    /// </summary>
    void CountDownAttackCombo()
    {
        attack_combo_secs_left = attack_combo_secs_left - 1;
        if (attack_combo_secs_left <= 0)
        {
            attack_combo_secs_left = 0;
        }
        float sec_only = attack_combo_secs_left % 60;
        // The cast applies before the division, so minutes come from whole-number division of the
        // truncated seconds.
        int mins = (int)attack_combo_secs_left / 60;


        string timecount = "";
        string seccount = "";
        string mincount = "";
        string divider = ":";

        if (mins >= 1)
        {
            if (mins < 10)
            {
                mincount = "0" + mins;
            }
            else
            {
                mincount = mins + "";
            }
        }
        else
        {
            mincount = "00";
        }

        if (sec_only <= 0)
        {
            sec_only = 0;
        }
        if (sec_only < 10)
        {
            seccount = "0" + sec_only;
        }
        else
        {
            seccount = sec_only + "";
        }
        timecount = mincount + divider + seccount;

        // When the local user was the last striker, the label shows TEXT_STRIKER_TURN, but the
        // countdown still runs underneath.
        if (player_last_attack_id.Equals("" + FastDataManager.fastData.USERGAMEID))
        {
            txt_attack_combo_chance.text =TEXT_STRIKER_TURN;
        }
        else
        {
            txt_attack_combo_chance.text = "Combo Chance: <color=yellow>" + timecount + "</color>";
        }
    }


    /// <summary>
    /// Same countdown as CountDownAttackCombo, for the support window, with a lime label and
    /// TEXT_SUPPORT_TURN for the last supporter.
    /// </summary>
    void CountDownSupportCombo()
    {
        support_combo_secs_left = support_combo_secs_left - 1;
        if (support_combo_secs_left <= 0)
        {
            support_combo_secs_left = 0;
        }
        float sec_only = support_combo_secs_left % 60;
        int mins = (int)support_combo_secs_left / 60;


        string timecount = "";
        string seccount = "";
        string mincount = "";
        string divider = ":";

        if (mins >= 1)
        {
            if (mins < 10)
            {
                mincount = "0" + mins;
            }
            else
            {
                mincount = mins + "";
            }
        }
        else
        {
            mincount = "00";
        }

        if (sec_only <= 0)
        {
            sec_only = 0;
        }
        if (sec_only < 10)
        {
            seccount = "0" + sec_only;
        }
        else
        {
            seccount = sec_only + "";
        }
        timecount = mincount + divider + seccount;

        if (support_last_attack_id.Equals("" + FastDataManager.fastData.USERGAMEID))
        {
            txt_support_combo_chance.text =TEXT_SUPPORT_TURN;

        }
        else
        {
            txt_support_combo_chance.text = "Combo Chance: <color=lime>" + timecount + "</color>";

        }
    }



    /// <summary>
    /// Reads the shared clock each tick. When it reaches zero after a load with positive time, it
    /// refetches once; isBattleData then stays true until a later load has time left.
    /// </summary>
    void CountBattleTime()
    {
        battle_time_out = FTimer.IN_BATTLE_TIME;

        if (battle_time_out <= 0)
        {
            battle_time_out = 0;
            if (!isBattleData)
            {
                Debug.Log("ended");
                GetBattleData();
            }
            isBattleData = true;
        }
        // Example: 3725 seconds gives 5 seconds and 62 minutes, shown as "62:05". Minutes of ten
        // or more are not padded.
        float sec_only = battle_time_out % 60;
        int mins = (int)this.battle_time_out / 60;


        string timecount = "";
        string seccount = "";
        string mincount = "";
        string divider = ":";

        if (mins >= 1)
        {
            if (mins < 10)
            {
                mincount = "0" + mins;
            }
            else
            {
                mincount = mins + "";
            }
        }
        else
        {
            mincount = "00";
        }

        if (sec_only <= 0)
        {
            sec_only = 0;
        }
        if (sec_only < 10)
        {
            seccount = "0" + sec_only;
        }
        else
        {
            seccount = sec_only + "";
        }
        timecount = mincount + divider + seccount;

        // Zero or negative time shows as "00:00", because both parts are clamped above.
        txt_time_left.text = timecount;


    }



}
