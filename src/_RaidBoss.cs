/*
 * Drives one raid boss screen. It loads the boss's state from the server and shows its name,
 * health bar, escape countdown and the player's attack decks, then lets the player attack, claim a
 * reward or send invites. Each server call posts the session token and user id in a form and shows
 * a spinner while waiting. Network failures go to the host error handler; otherwise the JSON
 * reply's "error" field decides the outcome, with the value "success" marking the good case. View
 * and attack replies flow through ApplyBossData and ApplyPartyList, which fill shared fields that
 * the countdown tick, the health bar, the assists panels and later requests read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Security.Cryptography;
using LitJson;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

/// <summary>
/// Expects SwitchScene, _RaidBattle and _RaidBossUserLists components on the same GameObject. Start
/// fetches them, and later code uses them directly.
/// </summary>
public class _RaidBoss : MonoBehaviour {

    public Image boss;

    public GameObject scrollBodyDeck;
    public GameObject deckItemUi;
    public GameObject passCanvas;

    public GameObject sceneWon;
    public GameObject sceneWonAssistsList;
    public GameObject sceneNormalAssistsList;
    public GameObject sceneReward;
    public GameObject sceneRaidBattle;
    public GameObject sceneDeckSelect;

    /// <summary>
    /// Seconds left before the boss escapes, decremented by FOnTick on each one-second tick. It is
    /// zero until boss data arrives, so the countdown text stays blank until then.
    /// </summary>
    float left_time;

    /// <summary>
    /// Filled from pro_cur / pro_max by updateProgress, which clamps the result to the range 0 to
    /// 1.
    /// </summary>
    public Image proBar;
    float pro_cur;
    /// <summary>
    /// With pro_cur at 0, this default maximum of 100 gives an empty bar until the server's real
    /// maximum replaces it. pro_max is also passed to the battle display as the boss's maximum
    /// health.
    /// </summary>
    float pro_max = 100;

    public TextMeshProUGUI txtEscapeTime;
    public TextMeshProUGUI txtBossName;
    public TextMeshProUGUI txtBossHp;
    public TextMeshProUGUI txtTotalAtk;
    public TextMeshProUGUI txtTotalDef;
    public TextMeshProUGUI txtPartyName;
    _RaidBattle _raidBattle;
    _RaidBossUserLists _raidUsersList;

    /// <summary>
    /// Set from the boss data's bossW flag and handed to the battle display. Nothing in this class
    /// sets it back to false.
    /// </summary>
    bool isBossW = false;

    public Image scene_img_background;

    SwitchScene switchScene;

    private TimeHelper timeHelper = new TimeHelper();
	void Start () {
        switchScene = GetComponent<SwitchScene>();
        deckItemUi.SetActive(false);

        // The request starts before the components below are fetched. Its reply is handled only
        // after the web request yields, so by then Start has finished and selected_party has been
        // read.
        StartCoroutine(GetBossData());
        txtEscapeTime.text = string.Empty;

        txtTotalAtk.text = string.Empty;
        txtTotalDef.text = string.Empty;

        txtBossName.text = string.Empty;
        txtBossHp.text = string.Empty;

        _raidBattle = this.GetComponent<_RaidBattle>();
        _raidUsersList = this.GetComponent<_RaidBossUserLists>();

        // With pro_cur 0 and the default maximum of 100, this shows an empty bar.
        updateProgress();
        // Runs FOnTick at once and then every second, driving the escape countdown.
        InvokeRepeating("FOnTick", 0, 1f);

        // OnDeckSelected saves the chosen deck under this key. Deck 1 is used when nothing was
        // saved.
        selected_party = PlayerPrefs.GetInt("raidparty", 1);
        txtPartyName.text = "Attack Party: Deck " + selected_party;

        scene_img_background.sprite = _DataLoader.dataload.GetBossBackground();
	}

    /// <summary>
    /// Asks a PlayerServerDataLoad on this same GameObject to reload player data, so the navigation
    /// bars reflect what an attack or item use spent. A missing component or a thrown exception is
    /// only logged.
    /// </summary>
    public void UpdateNavBar() {
        //UpdateBars
                    
                        try {
                            PlayerServerDataLoad _p_data = this.gameObject.GetComponent<PlayerServerDataLoad>();
                            if (_p_data != null) {
                                _p_data.DoLoadData();
                            } else {
                                Debug.Log("PlayerServerDataLoad is null");
                            }
                        } catch (System.Exception err2) {
                            Debug.Log(string.Empty + err2.ToString());
                        }
    }

    void ShowWonScene() {
        sceneWon.SetActive(true);
    }
    /// <summary>
    /// Worked example: with left_time 2, one tick leaves 1 and shows it formatted by TimeHelper,
    /// and the next leaves 0 and shows that. The tick after that finds the count at zero, clears
    /// the text and stops changing the count.
    /// </summary>
    void FOnTick() {
        if (left_time <= 0) {
            txtEscapeTime.text = string.Empty;
            return;
        }
        left_time = left_time - 1;

        string tl = timeHelper.GetTimeLeft(left_time);

        txtEscapeTime.text = "Escapes in: " + tl;
    }

    /// <summary>
    /// Set from the boss data's form flag; it is only logged here and is never reset to false.
    /// </summary>
    bool isFinal = false;

    /// <summary>
    /// The sprite is looked up by current_boss, so ApplyBossData assigns current_boss before
    /// calling this.
    /// </summary>
    void SetBossImage() {

        Debug.Log("boss: " + current_boss + " is final: " + isFinal);
        boss.sprite = FastDataManager.fastData.GetBossImage(current_boss);
    }

    /// <summary>
    /// Full reply of the latest successful attack, kept for DoReloadData. It is null until an
    /// attack succeeds.
    /// </summary>
    LitJson.JsonData _new_boss_data;
    /// <summary>
    /// User list from the latest view or attack reply, read by both assists panels.
    /// </summary>
    LitJson.JsonData _json_user_list;
    /// <summary>
    /// Requests the boss identified by PlayerStatus.RAIDBOSS_UID. The uid the server returns is
    /// then stored in raid_boss_uid, and the attack, reward and invite requests send that field
    /// instead.
    /// </summary>
    public IEnumerator GetBossData()
    {

        Debug.Log("get boss data called ");
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorNoBoss = "no_boss";
        string errorServer = "server_error";
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/events/raid/view_boss_raid.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();    // Create a Web Form
        form.AddField("token", token);
        form.AddField("userid", uid);
        form.AddField("b_uid", PlayerStatus.RAIDBOSS_UID);
        GameObject ob = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // The spinner is ended after the request completes, whether or not it failed.
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob);
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        LitJson.JsonData mData = null;
        string _json = www1.downloadHandler.text;
        // Parse errors and missing fields are caught and only logged, leaving the screen as it
        // was. A reply without an "error" key is ignored entirely.
        try {
            mData = JsonMapper.ToObject(_json);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string _error = (string)mData["error"];
                if (_error == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(_json);
                } else if (_error == errorNoBoss) {
                    FMessageBox.mb.Show_MessageBoxInfo("Escaped", "The boss has escaped, press ok to continue", passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });

                    yield break;
                } else if (_error == errorServer) {
                    string s_title = ((System.Object)mData["s_title"]).ToString();
                    string s_body = ((System.Object)mData["s_text"]).ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_body, passCanvas, null);

                } else if (_error == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a error with request, press ok to continue", passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                } else if (_error == successSuccess) {

                    Debug.Log("success");

                    LitJson.JsonData jData = mData["data"]["boss_data"];
                    LitJson.JsonData jDeckData = mData["data"]["deck_data"];


                    // Passing false keeps ApplyBossData from opening the won scene itself. The
                    // dead check below opens it, so it is shown once.
                    ApplyBossData(jData, false);
                    ApplyPartyList(jDeckData);

                    _json_user_list = jData["list_users"];

                    string isDead = string.Empty + jData["is_dead"];
                    string isEscape = string.Empty + jData["is_escape"];
                    
                    string isBossw =((System.Object)jData["bossW"]).ToString();
                    
                    // Flags are tested with Contains, so a value of 1, or any text holding the
                    // digit 1, counts as set, and 0 does not.
                    if (isBossw.Contains("1")) {
                        isBossW = true;
                    }
                    if (isDead.Contains("1")) {
                        //boss is dead
                        LitJson.JsonData jWonData = jData["won_data"];                    
                        ApplyWonData(jWonData);
                        ShowWonScene();
                    }
                    // The dead and escape checks are independent. If both flags are set, the won
                    // scene opens and the escape message still appears on top.
                    if (isEscape.Contains("1")) {
                        FMessageBox.mb.Show_MessageBoxInfo("Escaped", "The boss has escaped, press ok to continue", passCanvas, (string a) => {
                            switchScene.OpenScene("sceneEventRaidHome");
                        });
                    }

                } else {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Host Error, please exit and restart the game", passCanvas, null);
                }
            }
        } catch (Exception e) {
            Debug.Log("err: " + e.ToString());
        }
    }


    /// <summary>
    /// Re-runs the whole fetch, which also rebuilds the deck rows.
    /// </summary>
    public void ReloadBossData() {
        StartCoroutine(GetBossData());
    }

    public void GoEventScene() { 
          switchScene.OpenScene("sceneEventRaidHome");
    }
    
    /// <summary>
    /// Needs _json_user_list from an earlier view or attack reply. The scale is reset to full
    /// before ScaleFrom animates from 0.7 back to the current scale, so the panel always ends at
    /// full size even if an earlier tween was cut short.
    /// </summary>
    public void ShowWinScreenAssists() { 

        if (_json_user_list.Count <= 0) {
            FMessageBox.mb.Show_MessageBoxInfo("Users", "Users list is empty, please try again", passCanvas, null);
            return;
        }
        _raidUsersList.SetWonBossList(_json_user_list);

        sceneWonAssistsList.SetActive(true);
        sceneWonAssistsList.transform.localScale = new Vector3(1f, 1f, 1f);
        Hashtable ht = new Hashtable();
            ht.Add("scale", new Vector3(0.7f, 0.7f, 1f));
            ht.Add("time", 0.4f);
            ht.Add("easeType", iTween.EaseType.easeOutElastic);

            iTween.ScaleFrom(sceneWonAssistsList, ht);
    }
    public void HideWinScreenAssists() { 
       sceneWonAssistsList.SetActive(false);
    }

    /// <summary>
    /// Same flow as the won-screen version, but fills and opens the panel shown while the boss is
    /// still alive.
    /// </summary>
    public void ShowNormalScreenAssists() {

        if (_json_user_list.Count <= 0) {
            FMessageBox.mb.Show_MessageBoxInfo("Users", "Users list is empty, please try again", passCanvas, null);
            return;
        }

        _raidUsersList.SetNormalBossList(_json_user_list);

        sceneNormalAssistsList.SetActive(true);
        sceneNormalAssistsList.transform.localScale = new Vector3(1f, 1f, 1f);
        Hashtable ht = new Hashtable();
        ht.Add("scale", new Vector3(0.7f, 0.7f, 1f));
        ht.Add("time", 0.4f);
        ht.Add("easeType", iTween.EaseType.easeOutElastic);

        iTween.ScaleFrom(sceneNormalAssistsList, ht);
    }

    public void HideNormalScreenAssists() {
        sceneNormalAssistsList.SetActive(false);
    }
    /// <summary>
    /// Rows created by ApplyPartyList, kept so the next rebuild can destroy them.
    /// </summary>
    List<GameObject> listpartyitems = new List<GameObject>();
    /// <summary>
    /// Rebuilds the deck rows from scratch on every call, one row per entry, showing its number,
    /// attack and card count. Only the row whose num equals selected_party fills the header totals,
    /// so if that deck is not in the list the totals keep their earlier text.
    /// </summary>
    void ApplyPartyList(LitJson.JsonData mData) {
            //destory any childrens in scroll
            foreach(GameObject _item in listpartyitems) {
                GameObject.Destroy(_item);
            }
            listpartyitems.Clear();

        txtPartyName.text = "Attack Party: Deck " + selected_party;

        for(int i = 0; i< mData.Count; i++) {
            // The template was deactivated in Start, so each clone has to be activated here.
            GameObject _item = (GameObject)Instantiate(deckItemUi);
            _item.SetActive(true);
            string _atk = ((System.Object)mData[i]["total_atk"]).ToString();
            string _def = ((System.Object)mData[i]["total_def"]).ToString();
            string _num = ((System.Object)mData[i]["num"]).ToString();
            string _np = ((System.Object)mData[i]["total_cards"]).ToString();
            
            TextMeshProUGUI _txt_atk = null;
            TextMeshProUGUI _txt_np = null;
            TextMeshProUGUI _txt_d_name = null;
            Button _btn_select = null;
            // A missing child makes Find return null and the GetComponent call throw. The error is
            // rethrown with a clearer message to whoever called ApplyPartyList.
            try {
                _txt_atk = _item.transform.Find("TextAtk").GetComponent<TextMeshProUGUI>();
                _txt_np = _item.transform.Find("TextCards").GetComponent<TextMeshProUGUI>();
                _txt_d_name = _item.transform.Find("deck_con").gameObject.transform.Find("txtDeckName").GetComponent<TextMeshProUGUI>();
                _btn_select = _item.transform.Find("ButtonSelect").GetComponent<Button>();
            } catch (System.Exception err) {
                throw new System.Exception("Error. some ui items missing in ui item for deck: " + err.Message);
            }
            _txt_d_name.text = "Deck " + _num;
            _txt_atk.text = "ATK: " + _atk;
            _txt_np.text = "Cards: " + _np;
            // int.Parse throws if num is not a whole number, which stops the rebuild partway.
            int _selected = int.Parse(_num);
            
            if (_selected == selected_party) {
                txtTotalAtk.text = "ATK: " + _atk ;
                txtTotalDef.text = "DEF: " + _def ;
            }

            // _selected, _atk and _def are declared inside the loop, so each button's delegate
            // captures its own row's values rather than the last row's.
            _btn_select.onClick.AddListener(delegate {
                OnDeckSelected(_selected, _atk, _def);
            });

            // Passing false keeps the clone's local layout values instead of its world position,
            // so it sits correctly under the scroll content.
            _item.transform.SetParent(scrollBodyDeck.transform, false);
            listpartyitems.Add(_item);
        }
    }

    /// <summary>
    /// Stays "0" until ApplyBossData runs. The attack, reward and invite requests send it as b_uid
    /// or b_id.
    /// </summary>
    string raid_boss_uid = "0"; // used for actual primary key

    string current_boss = "0";
    /// <summary>
    /// Assigns raid_boss_uid and current_boss first, then parses end time and health with
    /// long.Parse, so a non-integer value throws before the texts change. isAtkReturn marks data
    /// from an attack reply; only then does a dead boss open the won scene from here.
    /// </summary>
    void ApplyBossData(LitJson.JsonData mData, bool isAtkReturn) {
        string boss_lvl = string.Empty + mData["boss_lvl"];
        string boss_id = string.Empty + mData["boss_id"];
        string boss_hp_max = string.Empty + mData["boss_hp_max"];
        string boss_hp_current = string.Empty + mData["boss_hp_current"];
        string endtime = string.Empty + mData["endTime"];
        string bossName = string.Empty + mData["bossName"];
            raid_boss_uid = string.Empty + mData["boss_uid"];

        string _isFinal = ((System.Object)mData["form"]).ToString();

        string isDead = string.Empty + mData["is_dead"];
        string isEscape = string.Empty + mData["is_escape"];

        current_boss = boss_id;
        if(_isFinal.Contains("1")) {
            isFinal = true;
        }

        // Worked example: boss_hp_current 250 and boss_hp_max 1000 give the text 250/1000 and a
        // bar a quarter full.
        left_time = long.Parse(endtime);
        pro_cur = long.Parse(boss_hp_current);
        pro_max = long.Parse(boss_hp_max);

        txtBossHp.text = boss_hp_current + "/" + boss_hp_max;
        txtBossName.text = bossName;

        // The image is set before any won data is applied, because ApplyWonData copies
        // boss.sprite.
        SetBossImage();
        updateProgress();

        if (isAtkReturn == true) {
            if (isDead.Contains("1")) {
                //boss is dead
                LitJson.JsonData jWonData = mData["won_data"];
                ApplyWonData(jWonData);
                ShowWonScene();
            }
        }


        Debug.Log("data is set");
    }

    /// <summary>
    /// Reapplies the boss and deck data stored from the latest successful attack. Passing true
    /// means a boss killed by that attack opens the won scene. Does nothing before an attack has
    /// succeeded.
    /// </summary>
    public void DoReloadData() { 
        if (_new_boss_data != null) {
            LitJson.JsonData jData = _new_boss_data["packed"]["view_data"]["data"]["boss_data"];
            LitJson.JsonData jDeck = _new_boss_data["packed"]["view_data"]["data"]["deck_data"];

            ApplyBossData(jData, true);
            ApplyPartyList(jDeck);
        }
    }

    /// <summary>
    /// Passes the current boss sprite, the bossW flag, pro_max as the maximum health and this
    /// component into _RaidBattle.BattleSetUp.
    /// </summary>
    public void ShowRaidBattle(string pName, string bossNum, float pdmg, float pcur_hp, LitJson.JsonData mCards, bool isWin) {

        sceneRaidBattle.SetActive(true);
        _raidBattle.BattleSetUp(boss.sprite, isBossW, bossNum, pName, pdmg, pcur_hp, pro_max, mCards, this, isWin);

    }

    /// <summary>
    /// Finds TextInfo, a legacy Text, and ImageBoss under sceneWon by name, and copies the boss
    /// sprite that ApplyBossData has already set.
    /// </summary>
    void ApplyWonData(LitJson.JsonData mData) {
        string w_msg = ((System.Object)mData["win_msg"]).ToString();
        Text _w_msg = sceneWon.transform.Find("TextInfo").GetComponent<Text>();
        Image _img_boss = sceneWon.transform.Find("ImageBoss").GetComponent<Image>();

        _w_msg.text = w_msg;
        _img_boss.sprite = boss.sprite;


        Debug.Log("msg: " + w_msg);
    }

     /// <summary>
     /// Worked examples: 250/1000 fills 0.25. Current 1200 over 1000 fills 1 with no division. A
     /// negative current clamps to 0. A maximum of 0 with current 0 takes the first branch and
     /// shows a full bar.
     /// </summary>
     void updateProgress() {

        if (pro_cur >= pro_max) {
            proBar.fillAmount = 1;
            return;
        } else {
            float num = pro_cur / pro_max;
            if (num <= 0) {
                num = 0.0f;
            }
            proBar.fillAmount = num;
        }
    }

    /// <summary>
    /// Energy choice sent as en_id. Each attack button sets it to 20, 40 or 60 just before starting
    /// the request.
    /// </summary>
    int type_atk = 1;
    /// <summary>
    /// Deck number sent as deck. Start restores it from PlayerPrefs, and OnDeckSelected changes it.
    /// </summary>
    int selected_party = 1;
    public void AttackWith20() {
        type_atk = 20;
        StartCoroutine(puhsRaidBossData());
    }
    public void AttackWith40() {
        type_atk = 40;
        StartCoroutine(puhsRaidBossData());
    }
    public void AttackWith60() {
        type_atk = 60;
        StartCoroutine(puhsRaidBossData());
    }
    /// <summary>
    /// Attacks raid_boss_uid with selected_party and type_atk. On success the reply is stored in
    /// _new_boss_data but the boss view is not reapplied at once. A landed attack opens the battle
    /// display; otherwise the view is reapplied only after the player closes the message.
    /// </summary>
    public IEnumerator puhsRaidBossData() {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string errorEnergy = "error_energy";
        string errorNoBoss = "no_boss_found";
        string errorNoDeck = "no_deck";

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/events/raid/perform_attack_boss.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();    // Create a Web Form
        form.AddField("token", token);
        form.AddField("userid", uid); 
        form.AddField("deck", selected_party);
        form.AddField("en_id", type_atk);
        form.AddField("b_uid", raid_boss_uid);
        GameObject ob = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob);
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        //UPDATE BARS
        UpdateNavBar();
        LitJson.JsonData mData = null;
        string _json = www1.downloadHandler.text;
        try {
            mData = JsonMapper.ToObject(_json);
            // As in GetBossData, a reply without an "error" key is ignored.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string _error = (string)mData["error"];
                if (_error == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(_json);
                } else if (_error == errorNoDeck) {
                    FMessageBox.mb.Show_MessageBoxInfo("No Deck", "Please create a deck to play, press ok to continue", passCanvas, (string a) => {
                        switchScene.OpenScene("sceneDecks");
                    });

                } else if (_error == errorEnergy) {
                                // Opens the energy restore panel of the top navigation bar.
                                LoadEnegryScreen();
                } else if (_error == errorServer) {
                    string s_title = ((System.Object)mData["s_title"]).ToString();
                    string s_body = ((System.Object)mData["s_text"]).ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_body, passCanvas, null);
                } else if (_error == errorNoBoss) {
                    FMessageBox.mb.Show_MessageBoxInfo("Failed", "Unable to attack. No boss found, press ok to continue", passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                } else if (_error == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild access, try again", passCanvas, null);
                } else if (_error == successSuccess) {
                    _new_boss_data = mData;
                    Debug.Log("success");
                    LitJson.JsonData jData = mData["packed"]["view_data"]["data"]["boss_data"];
                    LitJson.JsonData jDeckData = mData["packed"]["view_data"]["data"]["deck_data"];
                    Debug.Log("boss: " + jData);
                    string isDead = string.Empty + jData["is_dead"];
                    string isEscape = string.Empty + jData["is_escape"];

                    _json_user_list = jData["list_users"];

                    LitJson.JsonData jDataOther = mData["packed"]["other_data"];
                    Debug.Log("other data: " + jDataOther);
                    string wasAttacked = string.Empty + jDataOther["was_attacked"];
                    string bossNameCurrent = string.Empty + jData["bossName"];
                    string bossId = string.Empty + jData["boss_id"];

                    // When the attack landed, the damage, remaining health, cards used and kill
                    // flag go to the battle display. For example, boss_killed 1 makes _isWin true.
                    if (wasAttacked.Contains("1")) {
                        LitJson.JsonData _cards = jDataOther["cards_used"];
                        // The server sends dotted decimals, so they are parsed with the invariant
                        // culture whatever the device's locale.
                        float dmg = float.Parse(string.Empty + jDataOther["damage_done"], System.Globalization.CultureInfo.InvariantCulture);
                        string bossKilled = string.Empty + jDataOther["boss_killed"];
                        float cur_hp = float.Parse(string.Empty + jDataOther["cur_hp"], System.Globalization.CultureInfo.InvariantCulture);
                        Debug.Log("display visual here");

                        
                        bool _isWin = false;
                        if (bossKilled.Contains("1")) {
                            _isWin = true;
                        }
                        ShowRaidBattle(bossNameCurrent, bossId, dmg, cur_hp, _cards, _isWin);

                    } else {
                        // The attack did not land. Anything other than a set escape flag is
                        // reported as the boss already being dead.
                        string boss_escape = string.Empty + jDataOther["boss_escape"];
                        string boss_dead = string.Empty + jDataOther["boss_dead"];
                        string msg_msg = string.Empty;
                        if (boss_escape.Contains("1")) {
                            msg_msg = "Boss has escaped, press ok to continue";
                        } else {
                            msg_msg = "Boss is already dead, press ok to continue";
                        }

                        // Reapplying with isAtkReturn true opens the won scene if the boss is
                        // dead. This callback runs later, outside the try block above.
                        FMessageBox.mb.Show_MessageBoxInfo("Failed to attack", msg_msg, passCanvas, (string a) => {
                            ApplyBossData(jData, true);
                            ApplyPartyList(jDeckData);
                        });
                    }

                } else {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Host Error, please exit and restart the game", passCanvas, null);
                }
            }
        } catch (Exception e) {
            Debug.Log("err: " + e.ToString());
        }
    }

    public void DoAcceptGift() {
        StartCoroutine(AcceptRewardBoss());
    }

    /// <summary>
    /// Claims the reward for raid_boss_uid. On success it passes rewards_data, whether is_boss
    /// contains 1, new_boss_id, the boss_jars text and the image for boss_id to _raidUsersList,
    /// then opens the reward panel.
    /// </summary>
    public IEnumerator AcceptRewardBoss()
    {
        Debug.Log("boss uid: " + raid_boss_uid);
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string errorNoBoss = "no_boss_found";
        
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/events/raid/raid_accept_reward_boss.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();    // Create a Web Form
        form.AddField("token", token);
        form.AddField("userid", uid);
        form.AddField("b_uid", raid_boss_uid);
        GameObject ob = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob);
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        }

        LitJson.JsonData mData = null;
        string _json = www1.downloadHandler.text;
        try {
            mData = JsonMapper.ToObject(_json);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string _error = (string)mData["error"];
                if (_error == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(_json);
                } else if (_error == errorServer) {
                    string s_title = ((System.Object)mData["s_title"]).ToString();
                    string s_body = ((System.Object)mData["s_text"]).ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_body, passCanvas, null);
                }else if (_error == errorNoBoss) {
                    FMessageBox.mb.Show_MessageBoxInfo("Failed", "No boss found to claim this reward, press to continue", passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                } else if (_error == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a problem, press to continue", passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                } else if (_error == successSuccess) {

                    LitJson.JsonData jData = mData["rewards_data"];
                    bool isBoss = false;

                    string _isBoss = ((System.Object)mData["is_boss"]).ToString();
                    string new_boss_id = ((System.Object)mData["new_boss_id"]).ToString();
                    string boss_id = ((System.Object)mData["boss_id"]).ToString();
                    string _boss_jars = ((System.Object)mData["boss_jars"]).ToString();
                    if (_isBoss.Contains("1")) {
                        isBoss = true;

                    }
                    _raidUsersList.SetRewardDisplayShow(jData, isBoss, new_boss_id, _boss_jars, FastDataManager.fastData.GetBossImage(boss_id));

                   


                    sceneReward.SetActive(true);

                } else {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a problem trying connecting. press ok to continue", passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        } catch (Exception e) {
            Debug.Log("err: " + e.ToString());
        }
    }

    /// <summary>
    /// Returns to the raid home scene.
    /// </summary>
    public void BossRewardContinue() { 
         switchScene.OpenScene("sceneEventRaidHome");
    }

    /// <summary>
    /// Sends invites of type 1 only after the player confirms; cancelling does nothing.
    /// </summary>
    public void DoInviteGuildUsers() {
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to send invites?", passCanvas, (string a) => {
            StartCoroutine(FSendInvites(1));
        }, null);

    }

    /// <summary>
    /// Same confirmation flow as the guild invite, sending type 2.
    /// </summary>
    public void DoInviteGlobalUsers() {
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to send invites?", passCanvas, (string a) => {
            StartCoroutine(FSendInvites(2));
        }, null);
    }


    /// <summary>
    /// Sends _type and the boss uid, here named b_id. Here a parse failure also shows the generic
    /// host error box, where the other requests only log it.
    /// </summary>
    public IEnumerator FSendInvites(int _type)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/events/raid/raid_invite.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();    // Create a Web Form
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("type", _type);
        form.AddField("b_id", raid_boss_uid);
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        LitJson.JsonData mData = null;
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        string _json = www1.downloadHandler.text;
        try {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string _error = (string)mData["error"];
                if (_error == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(_json);
                } else if (_error == errorServer) {
                    string t = ((System.Object)mData["s_title"]).ToString();
                    string b = ((System.Object)mData["s_text"]).ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(t, b, passCanvas, null);
                } else if (_error == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild access, try again", passCanvas, null);
                } else if (_error == successSuccess) {
                    // The server supplies the success text; closing the box does nothing.
                    string ss_msg = ((System.Object)mData["msg"]).ToString();

                    FMessageBox.mb.Show_MessageBoxInfo("Success", string.Empty + ss_msg, passCanvas, (string a) => {
                    });

                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        } catch (Exception e) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("err: " + e.ToString());
        }


    }
  

    /// <summary>
    /// Runs from a deck row's button with that row's values. It updates the header, saves the
    /// number so Start restores it on the next visit, and closes the selector. The next attack
    /// sends this deck.
    /// </summary>
    void OnDeckSelected(int pId, string pAtk, string pDf) {
        Debug.Log("Deck selected: " + pId);
        selected_party = pId;

        txtPartyName.text = "Attack Party: Deck " + selected_party;
        txtTotalAtk.text = "ATK: " + pAtk;
        txtTotalDef.text = "DEF: " + pDf;

        PlayerPrefs.SetInt("raidparty", selected_party);
        HideDeckSelect();
    }

    /// <summary>
    /// Resets the Content child to full scale, then animates it up from 0.9 over 0.2 seconds.
    /// </summary>
    public void ShowDeckSelect() {
        sceneDeckSelect.SetActive(true);

        GameObject _ob = sceneDeckSelect.transform.Find("Content").gameObject;
        _ob.transform.localScale = new Vector3(1f, 1f, 1f);
        Hashtable ht = new Hashtable();
        ht.Add("scale", new Vector3(0.9f, 0.9f, 0f));
        ht.Add("time", 0.2f);
        ht.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleFrom(_ob, ht);
    }

    public void HideDeckSelect() {
        sceneDeckSelect.SetActive(false);
    }

    /// <summary>
    /// Frees assets, such as sprites, that nothing references once this screen is destroyed.
    /// </summary>
    void OnDestroy() {
        Debug.Log("on destory, _raidboss.cs");
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Finds the navigation bar by the object name TopNavBar on each call; the close callback does
    /// nothing.
    /// </summary>
    void LoadEnegryScreen() {
                    _nav_bar _nav = GameObject.Find("TopNavBar").GetComponent<_nav_bar>();
	                   _nav.ShowEnergyRestore((string close) => {
	                    });
    }
            void PerformItemUse(string pItemid) {
                StartCoroutine(FUseItem(pItemid));
            }
            /// <summary>
            /// Posts an item id to the mission item endpoint. On success it refreshes the bars and
            /// shows the server's msg. A no_access reply is ignored silently, and a reply without
            /// an "error" key does nothing.
            /// </summary>
            public IEnumerator FUseItem(string pItemId) {
                string errorInvaildUser = "invaild_user";
                string errorNoAccess = "no_access";
                string successSuccess = "success";
                string errorServer = "server_error";
                string errorNoItem = "no_item";

                string host = "/secure_api/themission/mission_item_use.php?";
                string p_Url_ = FastLinks.fastLink.HOST + host;
                    string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

                    WWWForm form = new WWWForm();    // Create a Web Form
                form.AddField("userid", uid);
                form.AddField("token", token);
                form.AddField("item", pItemId);

                GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
                UnityWebRequest www1 = UnityWebRequest.Post(p_Url_, form);
                www1.timeout = PlayerStatus.TIMEOUT;
                yield return www1.Send();
                FMessageBox.mb.EndSpinner(ob_spinner);
                if (www1.isError) {
                    GameOffManage.gamemanage.OnHostError();
                    // A network failure stops here, so the spinner is already closed and no reply
                    // is parsed.
                    yield break;
                }


                LitJson.JsonData mData = null;
                try {
                    mData = JsonMapper.ToObject(www1.downloadHandler.text);
                    if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                        string _error = (string)mData["error"];
                        if (_error == errorInvaildUser) {
                            GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                        } else if (_error == errorServer) {
                            string s_title = ((System.Object)mData["s_title"]).ToString();
                            string s_body = ((System.Object)mData["s_text"]).ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_body, passCanvas, null);
                        } else if (_error == errorNoAccess) {
                        } else if (_error == errorNoItem) {
                            string t = "No Item";
                            string b = "You do not have this item to use";
                            FMessageBox.mb.Show_MessageBoxInfo(t, b, passCanvas, null);
                        }else if (_error == successSuccess) {
                                UpdateNavBar();
                            string t = "Success";
                            string b = ((System.Object)mData["msg"]).ToString() ;
                            FMessageBox.mb.Show_MessageBoxInfo(t, b, passCanvas, null);
                            Debug.Log("success");
                        }
                    }
                } catch (Exception e) {
                    Debug.Log("err: " + e.ToString());
                }
            }
}
