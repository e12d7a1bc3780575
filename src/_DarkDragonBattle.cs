/*
 * Runs one boss-fight screen. It loads boss, player and card state from the server, lets the
 * player pick up to five unused cards to attack with, and plays the attack and counterattack
 * animations from the server's reply. Every server call posts the user id, session token and the
 * static boss_uid, handles the same set of error codes, and on success passes the reply through
 * SetBossData, which refreshes HP, the ranking and the countdown. A one-second System.Timers.Timer
 * only decrements cooldown and raises the isTick and isCheck flags; Update reads those flags on
 * the main thread, redraws the timer and starts a session reload about every five ticks. Card data
 * with its isUsed flag lives in listcards, while the spawned rows in listcardsdisplay carry
 * isSelected, and SetupCards rebuilds the rows from listcards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using TMPro;

using DG.Tweening;
public class _DarkDragonBattle : MonoBehaviour
{
    /// <summary>
    /// Shared across instances and sent by every request as the bid form field. Nothing in this
    /// class assigns it, so it holds whatever value was set on it before the requests run.
    /// </summary>
    public static string boss_uid = "0";

    public GameObject passCanvas;
    public GameObject pCardDesign;
    public GameObject enemyPosition;
    public GameObject playerPosition;
    public Text textRanking;

    public Text pTextTime;
    public Text txt_bosshp;
    public Text txt_playerhp;
    public Text textPlayerName;
    public Text textBossName;

    /// <summary>
    /// Only seeds cooldown in Start. Until the first server reply sets the real remaining time, the
    /// timer sees zero and does not tick.
    /// </summary>
    private long cooldownDefault = 0;
    private long cooldown; //event time

    public GameObject healEffect;
    public GameObject dmgEffect;
    public GameObject arrowHelper;

    /// <summary>
    /// Raises Elapsed every 1000 ms on a thread-pool thread, so _onTick only changes plain fields
    /// and leaves all Unity work to Update through isTick and isCheck.
    /// </summary>
    private System.Timers.Timer tim;
    private TimeHelper timerHelper;
    private SwitchScene switchScene;

    public GameObject scrollBody;
    public GameObject cardRowDesign;
    public GameObject empty_ui;
    public Button btnResetCards;
    public Button btnRevive;

    /// <summary>
    /// Set by the timer each tick that counted down and cleared at the end of Update, so the
    /// per-second work runs once per tick rather than once per frame.
    /// </summary>
    private bool isTick = false;

    public Image imgBossHpBar;
    public Image imgPlayerHpBar;

    /// <summary>
    /// Mirrors the server's HP for the own user. While it is set, AttackBoss refuses to attack and
    /// the arrow stays hidden after a dragon attack.
    /// </summary>
    private bool isPlayerDead = false;

    public GameObject slot_allie1;
    public GameObject slot_allie2;
    public GameObject slot_player;

    private int element;

    //dynamic
    private long deckDamage = 6000;
    /// <summary>
    /// These HP values are placeholders. SetBossData and SetUsers overwrite them, so the defaults
    /// only show in the first UpdateHps call from Start.
    /// </summary>
    private double bossHp = 1;
    private double bossHpMax = 5000000000;
    private double playerHp = 1;
    private double playerHpMax = 200000;
    private bool isFight = true;
    /// <summary>
    /// Cleared when an attack animation starts and set again only when the last dragon
    /// counterattack finishes, so PlayerAttack ignores clicks during playback.
    /// </summary>
    private bool isAllowAtk = true;
    /// <summary>
    /// Number of dragon counterattacks left to play for the current attack. It is taken from the
    /// reply's hits value and counted down by PerformDragonAttackx.
    /// </summary>
    private int num_attacks = 1;
    private string label_revive = "Revive";
    /// <summary>
    /// Ticks left before the next session reload. Update resets it to 5 after each reload, and
    /// successful attack and revive replies add 5, which postpones the next poll.
    /// </summary>
    private int reload_time = 5;

    /// <summary>
    /// Set after the first SetUsers pass, so heroes are spawned only once and later ranking
    /// refreshes do not spawn them again.
    /// </summary>
    private bool isPlayersSet = false;

    /// <summary>
    /// The two ally slots fill in order. A third other player gets no slot.
    /// </summary>
    private bool isAllie1Set = false;
    private bool isAllie2Set = false;

    /// <summary>
    /// The local player's hero, assigned by getPlayer. OnPlayerDead, the revive reply and the
    /// attack coroutines all call into it, so they need the first SetUsers pass to have included
    /// the own user.
    /// </summary>
    private _FHero _hero;
    public _DragonManagerDk _dragonManager;

    private string own_userid = "0";


    public TextMeshProUGUI textLastAtk;

    /// <summary>
    /// Makes the zero-cooldown reload through isCheck happen only once per screen.
    /// </summary>
    private bool wasCoolDownChecked;

    /// <summary>
    /// Holds the card data across rounds; isUsed is kept here and survives every rebuild of the
    /// rows.
    /// </summary>
    private List<DKCardHolder> listcards = new List<DKCardHolder>();
    /// <summary>
    /// The card rows currently spawned under scrollBody. SetupCards destroys and refills this list.
    /// </summary>
    private List<GameObject> listcardsdisplay = new List<GameObject>();

    /// <summary>
    /// Used two ways: as plain records in listcards, where isUsed matters, and as a component added
    /// to each card row, where isSelected matters and the click handlers and GetCardIds read the
    /// uid.
    /// </summary>
    private class DKCardHolder : MonoBehaviour {
        public bool isUsed = false;
        public bool isSelected = false;
        public bool isHunter = false;
        public string card_uid = "0";
        public string card_atk = "0";
        public string card_def = "0";
        public string card_img = "0";
    }

    // Use this for initialization
    void Start()
    {
        // Seed local state before the first server reply, so the first UpdateHps shows full bars.
        cooldown = cooldownDefault;
        bossHp = bossHpMax;
        playerHp = playerHpMax;

        switchScene = GetComponent<SwitchScene>();
        timerHelper = new TimeHelper();

        _DataLoader.dataload.PlayDarkDragonMusic();

        // The timer is created only once per instance. OnDestroy stops it.
        if (tim == null)
        {
            tim = new System.Timers.Timer(1000);
            tim.Elapsed += new System.Timers.ElapsedEventHandler(_onTick);
            tim.Start();
        }

        // The local player's element. SetUsers uses it instead of the server's element for the own
        // hero.
        element = FastDataManager.fastData.PLAYERELEMENT;
        own_userid = "" + FastDataManager.fastData.USERGAMEID;

        // These stay hidden until server data shows the player dead, every card used, or no cards
        // at all.
        btnRevive.gameObject.SetActive(false);
        btnResetCards.gameObject.SetActive(false);
        empty_ui.SetActive(false);

        // Bobs the attack hint arrow forever because of SetLoops(-1). Later code only toggles its
        // visibility.
        arrowHelper.transform.DOPunchPosition(new Vector3(-20, 50, 1f), 1.5f, 1, 1f, false).SetLoops(-1);

        UpdateHps();
        // The load is asynchronous, so the screen shows the seeded values until the reply arrives.
        GetDataLoadBoss();

        string pt_last_atk = "No Attack Record";
        textLastAtk.text = pt_last_atk;
    }

    private bool isCheck = false;
    // Update is called once per frame
    void Update()
    {
        // The timer raises isCheck when cooldown reaches zero. Reloading here fetches the server's
        // dead or escaped outcome on the main thread.
        if (isCheck)
        {
            DoReloadSessionData();
            isCheck = false;
        }

        // Everything below runs at most once per timer tick. Once cooldown is zero no ticks are
        // raised, so this part stops.
        if (!isTick)
            return;
        if (!isFight)
        {
            return;
        }

        //we will do a update locally
        updateTime();

        long elapsed = Math.Abs((cooldownDefault - cooldown));
        // Counts ticks down to the periodic reload. For example, after a reset to 5, the fifth
        // following tick starts a reload and sets it back to 5.
        if (reload_time > 0)
        {
            reload_time--;
            if (reload_time <= 0)
            {
                DoReloadSessionData();
                reload_time = 5;
            }
        }
        isTick = false;
    }


    /// <summary>
    /// Spawns a hero for one user and places it. The own user goes to slot_player and is stored in
    /// _hero, other users fill ally slot 1 and then slot 2, and any further user's object is
    /// destroyed. The method always returns null, so callers rely only on these side effects.
    /// </summary>
    private GameObject getPlayer(bool isSelf, int pElement)
    {
        GameObject pObject = _DataLoader.dataload.GetHero(pElement);
        pObject.SetActive(true);
        if (!isSelf && !isAllie1Set)
        {
            isAllie1Set = true;
            pObject.transform.position = slot_allie1.transform.position;
            pObject.transform.localScale = slot_allie1.transform.localScale;
            // This is a local variable, so ally heroes never replace the field _hero that the
            // attack code uses.
            _FHero _hero = pObject.GetComponent<_FHero>();
            _hero.FlipX(true);
            _hero.SetMoodsEnable(true);
            _hero.SetUp(true);
            pObject.SetActive(true);
        }
        else if (!isSelf && !isAllie2Set)
        {
            isAllie2Set = true;
            pObject.transform.position = slot_allie2.transform.position;
            pObject.transform.localScale = slot_allie2.transform.localScale;
            _FHero _hero = pObject.GetComponent<_FHero>();
            _hero.FlipX(true);
            _hero.SetMoodsEnable(true);
            _hero.SetUp(true);
            pObject.SetActive(true);

        }
        else if (isSelf)
        {
            // Unlike the ally slots, the own hero takes only the slot position and keeps its own
            // scale.
            pObject.transform.position = slot_player.transform.position;
            _hero = pObject.GetComponent<_FHero>();
            _hero.FlipX(true);
            _hero.SetUp(true);
        }
        else
        {
            Destroy(pObject);
        }

        return null;
    }


    /// <summary>
    /// Public entry point for UI or other scripts. It only starts the coroutine.
    /// </summary>
    public void GetDataLoadBoss()
    {
        StartCoroutine(GetDataBoss());
    }

    /// <summary>
    /// Loads settings, the player's cards and the boss state. A reply counts as a success only when
    /// its error field reads "success". Other codes show a message and may return the player to the
    /// event scene, and a reply without an error key does nothing.
    /// </summary>
    private IEnumerator GetDataBoss()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/boss/dk_loadboss.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("bid", boss_uid);


        GameObject ob_spinner = null;
        // The spinner covers the canvas during the request and is ended before any outcome is
        // handled.
        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        // On network failure the global host error handler runs and the reply is not parsed.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string msgRes = www1.downloadHandler.text;
            JsonData dataError = null;

            try
            {
                dataError = JsonMapper.ToObject(msgRes);
                // The server reports its status in the error field even when the request succeeds.
                if (FMessageBox.mb.JsonDataContainsKey(dataError,"error")){
                string error = (String)dataError["error"];
                switch (error)
                {
                    case "invaild_user":
                        GameOffManage.gamemanage.OnLoginInvaild(msgRes);
                        break;
                    case "no_access":
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                        break;
                    case "server_error":
                        // The server supplies the dialog text. Only an s_control of "1" sends the
                        // player back to the event scene after the dialog; any other value keeps
                        // them on this screen.
                        string tit = (dataError["s_title"]).ToString();
                        string txt = (dataError["s_text"]).ToString();
                        string s_control = (dataError["s_control"]).ToString();
                        FMessageBox.mb.Show_MessageBoxInfo(tit, txt, passCanvas, (response) =>
                        {
                            if (s_control.Equals("1"))
                            {
                                //intentionally return to events scene
                                switchScene.OpenScene("sceneDarkDragon");
                            }
                        });
                        break;
                    case "success":
                        isSuccss = true;
                        break;
                    // Any unrecognised status code sends the player back to the event scene once
                    // the dialog is dismissed.
                    default:
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (response) =>
                        {
                            switchScene.OpenScene("sceneDarkDragon");
                        });
                        break;
                }//end switch
            }
        }
        catch (Exception e)
            {
                //should not be happening
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (response) =>
                {
                    switchScene.OpenScene("sceneDarkDragon");
                });
                // Reached on unparseable JSON or a missing key in the error branches; the player
                // is sent back to the event scene.
                Debug.Log("expection: " + e);
            }

            // These reads sit outside the try, so a success reply without settings, cards or
            // boss_data throws out of the coroutine rather than reaching the catch.
            if (isSuccss)
            {
                // label_revive must be set before SetBossData, because SetBossData can reach
                // OnPlayerDead, which writes this label onto the revive button.
                JsonData mData = dataError["settings"];
                label_revive = (mData["revive_label"]).ToString();

                JsonData cardsData = dataError["cards"];
                SetCards(cardsData);


                SetBossData(dataError);
            }

        }
    }


    /// <summary>
    /// Applies the boss_data block from any successful reply. It restarts the countdown from the
    /// reply's time, copies boss HP, refreshes users and bars, and then ends the fight if the boss
    /// is dead or time has run out. Death is checked first, so a boss killed with no time left
    /// shows victory rather than escape.
    /// </summary>
    public void SetBossData(JsonData mData)
    {
        JsonData mDBossData = mData["boss_data"];
        string queue_time = (mDBossData["time"]).ToString();
        long queue_time_long = long.Parse(queue_time);
        // Every reply resyncs the local countdown, so drift from the one-second timer is corrected
        // on each poll.
        cooldown = queue_time_long;

        string boss_uid = (mDBossData["boss_uid"]).ToString();
        string boss_hp = (mDBossData["boss_hp"]).ToString();
        string boss_hp_max = (mDBossData["boss_hp_max"]).ToString();
        string boss_name = (mDBossData["boss_name"]).ToString();
        string boss_key = (mDBossData["boss_key"]).ToString();
        string boss_dead = (mDBossData["dead"]).ToString();


        // Parsed as double, so HP totals beyond the int range, such as the 5,000,000,000 default,
        // still fit.
        bossHp = double.Parse(boss_hp);
        bossHpMax = double.Parse(boss_hp_max);
        textBossName.text = "" + boss_name;

        //get player dataz
        JsonData pmDKUsers = mDBossData["users"];
        // SetUsers runs before UpdateHps because it sets playerHp and playerHpMax for the own
        // user.
        SetUsers(pmDKUsers);
        //update hp bars
        UpdateHps();


        //check if boss is dead
        //get the outcome of the battle

        if (boss_dead.Contains("1"))
        {
            // Any dead value containing the character '1' counts as killed.
            OnBossKilled();
        }
        else if (queue_time_long <= 0)
        {
            // A zero or negative time with a living boss means it escaped.
            OnBossExpire();
        }
    }

    /// <summary>
    /// Walks the users array in the order the server sent it, building the ranking text and, on the
    /// first pass only, spawning heroes. Rank numbers follow array position: the first entry is
    /// lime, the second yellow and the rest white.
    /// </summary>
    public void SetUsers(JsonData mData)
    {
        string userid = "" + FastDataManager.fastData.USERGAMEID;
        string rank = "Damage Ranking\r\n";

        int count = 0;
        foreach (JsonData usr in mData)
        {
            string userid_p = (usr["userid"]).ToString();
            string hp = (usr["hp"]).ToString();
            string hp_max = (usr["hp_max"]).ToString();
            string pName = (usr["name"]).ToString();
            string dmg = (usr["dmg"]).ToString();
            string element = (usr["element"]).ToString();

            if (!isPlayersSet)
            {
                bool isSelf = false;
                // int.Parse throws on a non-numeric element, and that exception propagates out of
                // the calling coroutine.
                int pElement = int.Parse(element);
                if (userid_p.Equals(own_userid))
                {
                    isSelf = true;
                    // The own hero uses the locally stored element, not the one in the reply.
                    pElement = this.element;
                }
                getPlayer(isSelf, pElement);
            }
            count++;

            string setcolor = "white";
            switch (count)
            {
                case 1:
                    setcolor = "lime";
                    break;
                case 2:
                    setcolor = "yellow";
                    break;
            }
            // Writes rich-text colour tags. For example, the first user named Ann with 900 damage
            // adds "<color=lime>1: Ann</color>", then "dmg: 900" and a blank line.
            rank += "<color="+setcolor+">" + count + ": " + pName + "</color>\r\n";
            rank += "dmg: " + dmg + "\r\n\r\n";

            // Only the own entry drives the player's HP and death state. HP at or below zero
            // counts as dead; anything above counts as alive.
            if (userid_p.Equals(userid))
            {
                textPlayerName.text = pName;
                playerHp = double.Parse(hp);
                playerHpMax = double.Parse(hp_max);
                if (playerHp <= 0) {
                    OnPlayerDead();
                }else{
                    OnPlayerNotDead();
                }

            }

        }//end foreach

        if (!isPlayersSet)
        {
            //do this once and no need to update just
            //locally add damage
            //let server value override it if not synced
            isPlayersSet = true;
        }//end if
        // The whole ranking is replaced on every reply, not appended to.
        textRanking.text = "" + rank;
    }


    /// <summary>
    /// Shows the revive button with the server-provided label, hides the arrow and plays the hero's
    /// death animation. It needs _hero to be set, so the own user must appear in the users list.
    /// </summary>
    private void OnPlayerDead(){
        btnRevive.gameObject.SetActive(true);

        // Expects the button to have a child object named "Text" that holds a UI Text.
        Text cVal = btnRevive.transform.Find("Text").GetComponent<Text>();

        cVal.text = label_revive;

        isPlayerDead = true;

        arrowHelper.SetActive(false);

        _hero.PlayerDead();
    }

    /// <summary>
    /// Does not play a revive animation; DoReviveServer calls PlayerLive for that.
    /// </summary>
    private void OnPlayerNotDead(){
        btnRevive.gameObject.SetActive(false);

        isPlayerDead = false;

        arrowHelper.SetActive(true);
    }

    /// <summary>
    /// UI entry point for attacking. Clicks are ignored while an attack sequence is still
    /// animating.
    /// </summary>
    public void PlayerAttack() {
        if(!isAllowAtk){
            return;
        }
        AttackBoss();
    }

    private void AttackBoss()
    {
        if(isPlayerDead){
            FMessageBox.mb.Show_MessageBoxInfo("Dead", "Please revive to attack!", passCanvas, null);
            return;
        }
        // Calling GetCardIds already marks the selected cards as used and rebuilds the rows before
        // the request is sent, whatever the reply turns out to be.
        string cardIds = GetCardIds();
        if(cardIds.Equals("none")){
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Please select a card to attack!", passCanvas, null);
            return;
        }
        StartCoroutine(DoAttackServer(cardIds));
    }


    /// <summary>
    /// Sends the chosen card uids and, on success, applies the new boss state and then plays the
    /// exchange described in atk_data.
    /// </summary>
    private IEnumerator DoAttackServer(string cardids)
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/boss/dk_atkboss.php";
        string pUrl = FastLinks.fastLink.HOST + host;
        // Rebuilds the rows from listcards, so rows for cards just marked used disappear.
        SetupCards();


        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("bid", boss_uid);
        // A comma-wrapped uid list from GetCardIds, for example ",12,40,".
        form.AddField("cards", cardids);


        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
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
            string msgRes = www1.downloadHandler.text;
            JsonData dataError = null;

            try
            {
                dataError = JsonMapper.ToObject(msgRes);

                if (FMessageBox.mb.JsonDataContainsKey(dataError,"error")){
                string error = (String)dataError["error"];
                switch (error)
                {
                    case "invaild_user":
                        GameOffManage.gamemanage.OnLoginInvaild(msgRes);
                        break;
                    case "no_access":
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                        break;
                    case "server_error":
                        string tit = (dataError["s_title"]).ToString();
                        string txt = (dataError["s_text"]).ToString();
                        string s_control = (dataError["s_control"]).ToString();
                        FMessageBox.mb.Show_MessageBoxInfo(tit, txt, passCanvas, (response) =>
                        {
                            if (s_control.Equals("1"))
                            {
                                //intentionally return to events scene
                                switchScene.OpenScene("sceneDarkDragon");
                            }
                        });
                        break;
                    case "success":
                        isSuccss = true;
                        break;
                    default:
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (response) =>
                        {
                            switchScene.OpenScene("sceneDarkDragon");
                        });
                        break;
                }//end switch
            }
        }
        catch (Exception e)
            {
                //should not be happening
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (response) =>
                {
                    switchScene.OpenScene("sceneDarkDragon");
                });
                Debug.Log("expection: " + e);
            }

            if (isSuccss)
            {
                // Adds 5 ticks so the periodic reload does not fire during the attack animation.
                reload_time = reload_time + 5;
                // Boss state goes first so HP, death flags and num_attacks sources are current.
                // SetBossAttackedEfffects then skips the animation if the fight ended.
                SetBossData(dataError);
                SetBossAttackedEfffects(dataError);

                // The server provides the summary text for the last attack shown on screen.
                string pt_last_atk = (dataError["last_atk"]).ToString();
                textLastAtk.text = pt_last_atk;
            }

        }
    }

    /// <summary>
    /// Asks for confirmation and starts the revive coroutine from the dialog's callback.
    /// </summary>
    public void PerformReiveRequest()
    {
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure?", passCanvas, (response) =>
        {
            StartCoroutine(DoReviveServer());
        }, null);
    }
    /// <summary>
    /// Requests a revive and, on success, restores the hero and reapplies the server state.
    /// </summary>
    private IEnumerator DoReviveServer()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/boss/dk_revive.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("bid", boss_uid);

        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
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
            string msgRes = www1.downloadHandler.text;
            JsonData dataError = null;

            try
            {
                dataError = JsonMapper.ToObject(msgRes);

                if (FMessageBox.mb.JsonDataContainsKey(dataError,"error")){
                string error = (String)dataError["error"];
                switch (error)
                {
                    case "invaild_user":
                        GameOffManage.gamemanage.OnLoginInvaild(msgRes);
                        break;
                    case "no_access":
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                        break;
                    case "server_error":
                        string tit = (dataError["s_title"]).ToString();
                        string txt = (dataError["s_text"]).ToString();
                        string s_control = (dataError["s_control"]).ToString();
                        FMessageBox.mb.Show_MessageBoxInfo(tit, txt, passCanvas, (response) =>
                        {
                            if (s_control.Equals("1"))
                            {
                                //intentionally return to events scene
                                switchScene.OpenScene("sceneDarkDragon");
                            }
                        });
                        break;
                    case "success":
                        isSuccss = true;
                        break;
                    default:
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (response) =>
                        {
                            switchScene.OpenScene("sceneDarkDragon");
                        });
                        break;
                }//end switch
            }
        }
        catch (Exception e)
            {
                //should not be happening
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (response) =>
                {
                    switchScene.OpenScene("sceneDarkDragon");
                });
                Debug.Log("expection: " + e);
            }

            if (isSuccss)
            {
                reload_time = reload_time + 5;
                // PlayerLive runs first. SetBossData then reapplies the server's HP, so a reply
                // that still shows zero HP puts the hero back into the dead state.
                _hero.PlayerLive();
                SetBossData(dataError);
            }

        }
    }



    public void DoReloadSessionData()
    {
        StartCoroutine(DoReloadStateServer());
    }
    /// <summary>
    /// The background poll behind the periodic and zero-cooldown reloads. It shows no spinner but
    /// handles errors the same way as the other requests.
    /// </summary>
    private IEnumerator DoReloadStateServer()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/boss/dk_sessionreload.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("bid", boss_uid);


        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        bool isSuccss = false;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string msgRes = www1.downloadHandler.text;
            JsonData dataError = null;

            try
            {
                dataError = JsonMapper.ToObject(msgRes);
                if (FMessageBox.mb.JsonDataContainsKey(dataError,"error")){
                string error = (String)dataError["error"];
                switch (error)
                {
                    case "invaild_user":
                        GameOffManage.gamemanage.OnLoginInvaild(msgRes);
                        break;
                    case "no_access":
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                        break;
                    case "server_error":
                        string tit = (dataError["s_title"]).ToString();
                        string txt = (dataError["s_text"]).ToString();
                        string s_control = (dataError["s_control"]).ToString();
                        FMessageBox.mb.Show_MessageBoxInfo(tit, txt, passCanvas, (response) =>
                        {
                            if (s_control.Equals("1"))
                            {
                                //intentionally return to events scene
                                switchScene.OpenScene("sceneDarkDragon");
                            }
                        });
                        break;
                    case "success":
                        isSuccss = true;
                        break;
                    default:
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (response) =>
                        {
                            switchScene.OpenScene("sceneDarkDragon");
                        });
                        break;
                }//end switch
                 }

            }
            catch (Exception e)
            {
                //should not be happening
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (response) =>
                {
                    switchScene.OpenScene("sceneDarkDragon");
                });
                Debug.Log("expection: " + e);
            }

            if (isSuccss)
            {
                // Update has already reset the counter by the time the reply arrives. A counter
                // below 3 is topped up, for example 2 becomes 7, while 4 stays 4.
                if (reload_time < 3)
                {
                    reload_time = reload_time + 5;
                }
                SetBossData(dataError);
            }

        }
    }

    /// <summary>
    /// Reads atk_data from an attack reply and starts the animations. It returns early when the
    /// boss is dead or time is up, because SetBossData has already shown the ending dialog.
    /// </summary>
    private void SetBossAttackedEfffects(JsonData mData)
    {
        JsonData mDBossData = mData["boss_data"];
        string queue_time = (mDBossData["time"]).ToString();
        long queue_time_long = long.Parse(queue_time);

        string boss_dead = (mDBossData["dead"]).ToString();

        if (boss_dead.Contains("1"))
        {
            return;
        }
        else if (queue_time_long <= 0)
        {
            return;
        }

        JsonData attkData = mData["atk_data"];
        string playerHealing = "" + attkData["user_hp_gain"];    //hp gain
        string playerDamage = "" + attkData["user_damage"];      //dmg gain
        string bossHeal = "" + attkData["boss_heal"];  //dmg received
        string bossDamage = "" + attkData["boss_damage"];      //damage
        string bossSpell = "" + attkData["boss_spell"];
        string hits = "" + attkData["hits"];


        // hits sets how many counterattacks play. int.Parse throws on non-numeric values, outside
        // any try.
        num_attacks = int.Parse(hits);
        int spell = int.Parse(bossSpell);

        DoPlayerAttackLocal(playerDamage, playerHealing, bossHeal, bossDamage, spell);
    }

    /// <summary>
    /// Both ending dialogs only return the player to the event scene once they are dismissed.
    /// </summary>
    private void OnBossKilled()
    {
        FMessageBox.mb.Show_MessageBoxInfo("Victory", "Boss has been defeated! press ok to exit", passCanvas, (response) =>
        {
            //intentionally return to events scene
            switchScene.OpenScene("sceneDarkDragon");
        });
    }

    private void OnBossExpire()
    {
        FMessageBox.mb.Show_MessageBoxInfo("Failed", "Boss has escaped! press ok to exit", passCanvas, (response) =>
        {
            //let player know this failed
            //intentionally return to events scene
            switchScene.OpenScene("sceneDarkDragon");
        });
    }


    /// <summary>
    /// Spawns a floating damage number under passCanvas at the target's local position, grows it to
    /// 1.5 scale over 1.3 s, and then destroys it.
    /// </summary>
    private void SetDmgEffect(string pV, GameObject target)
    {
        GameObject x = Instantiate(dmgEffect);
        x.transform.SetParent(passCanvas.transform, false);
        x.transform.localPosition = target.transform.localPosition;
        TextMeshProUGUI pValue = x.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        pValue.text = "" + pV;
        x.SetActive(true);

        x.transform.DOScale(1.5f, 1.3f).OnComplete(delegate  {
            Destroy(x);
        });
    }

    private void SetHealEffect(string pV, GameObject target)
    {
        // Values shorter than three characters are skipped. For example, "0" or "50" shows
        // nothing, while "150" shows.
        if(pV.Length < 3){
            return;
        }
        GameObject x = Instantiate(healEffect);
        x.transform.SetParent(passCanvas.transform, false);
        // Placed 50 units above the target so it does not overlap a damage number at the same
        // spot.
        x.transform.localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y + 50, target.transform.localPosition.z);
        TextMeshProUGUI pValue = x.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        pValue.text = "" + pV;
        x.SetActive(true);

        x.transform.DOScale(1.5f, 1.3f).OnComplete(delegate  {
            Destroy(x);
        });
    }

    /// <summary>
    /// Clamps both HP values at zero and tweens each bar to hp divided by max over one second. For
    /// example, 1,250,000,000 of 5,000,000,000 gives a fill of 0.25.
    /// </summary>
    private void UpdateHps()
    {
        if (bossHp <= 0)
        {
            bossHp = 0;
        }
        if (playerHp <= 0)
        {
            playerHp = 0;
        }

        double invBossHp = bossHp / bossHpMax;
        if (invBossHp <= 0)
        {
            invBossHp = 0;
        }

        double invPlayerHp = playerHp / playerHpMax;
        if (invPlayerHp <= 0)
        {
            invPlayerHp = 0;
        }

        imgPlayerHpBar.DOFillAmount((float)invPlayerHp, 1f);
        imgBossHpBar.DOFillAmount((float)invBossHp, 1f);
        // Shows the raw doubles, for example "2500/5000".
        txt_bosshp.text = "" + bossHp + "/" + bossHpMax;
        txt_playerhp.text = "" + playerHp + "/" + playerHpMax;
    }

    private void updateTime()
    {
        // TimeHelper turns the remaining seconds in cooldown into the short display text.
        pTextTime.text = "" + timerHelper.GetTimeLeftNumberShort(cooldown);
    }

    /// <summary>
    /// Runs on the timer's thread pool and only changes flags and the counter. At zero it clamps
    /// and returns without raising isTick. For example, cooldown 1 becomes 0 and raises isCheck
    /// once, while later ticks do nothing.
    /// </summary>
    void _onTick(object sender, System.Timers.ElapsedEventArgs e)
    {
        if (cooldown <= 0)
        {
            cooldown = 0;
            return;
        }
        cooldown--;
        if (cooldown <= 0 && !wasCoolDownChecked)
        {
            isCheck = true;
            wasCoolDownChecked = true;
        }
        isTick = true;
    }

    /// <summary>
    /// Locks further attacks and hides the arrow until PerformDragonAttackx releases them.
    /// </summary>
    private void DoPlayerAttackLocal(string playerDamage, string playerHeal, string bossHeal, string bossDamage, int spell)
    {
        isAllowAtk = false;
        arrowHelper.SetActive(false);

        StartCoroutine(PlayerAttackx(playerDamage, playerHeal, bossHeal, bossDamage, spell));
    }

    private IEnumerator PlayerAttackx(string playerDamage, string playerHeal, string bossHeal, string bossDamage, int spell)
    {

        yield return null;

        // Random.Range with int bounds excludes the upper bound, so this picks 0 or 1 and each
        // attack animation is equally likely.
        int randx = UnityEngine.Random.Range(0, 2);
        if (randx == 1)
        {
            _hero.PlayAttack1();
        }
        else
        {
            _hero.PlayAttack2();
        }

        // After 0.4 s the dragon flinches and the damage number appears, then 1.8 s later the
        // counterattack begins.
        yield return new WaitForSeconds(0.4f);


        _dragonManager.PlayHit();
        SetDmgEffect(playerDamage, enemyPosition);
        UpdateHps();

        yield return new WaitForSeconds(1.8f);

        DragonAttack(bossHeal, bossDamage, spell);
    }

    public void DragonAttack(string bossHeal, string bossDamage, int spell)
    {
        StartCoroutine(PerformDragonAttackx(bossHeal, bossDamage, spell));
    }

    /// <summary>
    /// Plays one dragon counterattack, then repeats until num_attacks is used up. Spell 1 plays the
    /// fire animation and 2 or 3 the ice animation. Any other value plays no attack animation but
    /// still shows the damage and heal numbers.
    /// </summary>
    private IEnumerator PerformDragonAttackx(string bossHeal, string bossDamage, int spell)
    {
        yield return null;

        switch (spell)
        {
            case 1:
                //fire
                _dragonManager.PlayAttackFire();
                yield return new WaitForSeconds(0.3f);
                _hero.PlayHit();
                break;
            case 2:
                //ice
                _dragonManager.PlayAttackIce();
                yield return new WaitForSeconds(0.3f);
                _hero.PlayHit();
                break;
            case 3:
                //ice
                _dragonManager.PlayAttackIce();
                yield return new WaitForSeconds(0.3f);
                _hero.PlayHit();
                break;
        }


        yield return new WaitForSeconds(0.5f);

        SetDmgEffect(bossDamage, playerPosition);
        SetHealEffect(bossHeal, enemyPosition);

        yield return new WaitForSeconds(1.5f);
        // Controls are released only on the last pass. For example, with hits 3 the counterattack
        // runs three times and attacking is allowed again after the third pass, about 2 s after it
        // began.
        if (num_attacks == 1)
        {
            //all attacks complete, release controls
            isAllowAtk = true;
        }
        if (num_attacks > 1)
        {
            num_attacks--;
            StartCoroutine(PerformDragonAttackx(bossHeal, bossDamage, spell));
        }
        // The arrow reappears after each pass unless the player is dead.
        if (!isPlayerDead)
        {
            arrowHelper.SetActive(true);
        }
    }



    /// <summary>
    /// Fills listcards from the cards array and draws the rows. An empty array only shows the empty
    /// notice and keeps any cards already listed.
    /// </summary>
    private void SetCards(JsonData mData)
    {
        if(mData.Count <= 0){
            empty_ui.SetActive(true);
            return;
        }

        listcards.Clear();

        int len = mData.Count;
        for (int i = 0; i < len; ++i)
        {
            string card_uid = (mData[i]["card_uid"]).ToString();
            string card_atk = (mData[i]["card_atk"]).ToString();
            string card_def = (mData[i]["card_def"]).ToString();

            string card_img = (mData[i]["card_imgid"]).ToString();
            string isHunter = (mData[i]["isHunter"]).ToString();

            DKCardHolder cardItem = new DKCardHolder();
            cardItem.card_uid = card_uid;
            cardItem.card_atk = card_atk;
            cardItem.card_def = card_def;
            cardItem.card_img = card_img;
            // Any isHunter value containing the character '1' marks a hunter card.
            if (isHunter.Contains("1"))
            {
                cardItem.isHunter = true;
            }
            else
            {
                cardItem.isHunter = false;
            }

            listcards.Add(cardItem);
        }//end fpr

        SetupCards();
    }


    /// <summary>
    /// Destroys every existing row and spawns a row for each card not marked used. Newly spawned
    /// rows start unselected, so each rebuild drops the current selection.
    /// </summary>
    private void SetupCards()
    {
        foreach (GameObject f in listcardsdisplay)
        {
            if (f != null)
            {
                Destroy(f);
            }
        }
        listcardsdisplay.Clear();

        if (listcards.Count <= 0)
        {
            return;
        }

        bool isSet = false;

        foreach (DKCardHolder data in listcards)
        {
            if (data.isUsed)
            {
                continue;
            }
            isSet = true;
            GameObject ob = Instantiate(cardRowDesign);
            ob.SetActive(true);

            ob.transform.SetParent(scrollBody.transform, false);

            Text txt1 = ob.transform.Find("TextHunt").GetComponent<Text>();
            Text txt2 = ob.transform.Find("TextAtk").GetComponent<Text>();
            Text txt3 = ob.transform.Find("TextDef").GetComponent<Text>();
            Text txt4 = ob.transform.Find("TextElement").GetComponent<Text>();
            Image imgPicture = ob.GetComponent<Image>();
            Button btnSelect = ob.transform.Find("ButtonSelect").GetComponent<Button>();
            Button btnUnSelect = ob.transform.Find("ButtonUnSelect").GetComponent<Button>();
            btnSelect.gameObject.SetActive(false);
            btnUnSelect.gameObject.SetActive(false);

            // Only the select button starts visible. OnSelectCard swaps it for the unselect
            // button.
            btnSelect.gameObject.SetActive(true);

            // Rarity comes from the card definition looked up by image id, not from the reply.
            FCard card = CardManager.cardManager.getFCard(data.card_img);
            imgPicture.sprite = CardManager.cardManager.getFCardSpriteThumbnail(data.card_img);

            txt2.text = data.card_atk;
            txt3.text = data.card_def;
            txt4.text = card.cardRareType.ToUpper();

            // The row's holder copies the card fields. isSelected starts false and isUsed stays
            // only in listcards.
            ob.AddComponent<DKCardHolder>();
            DKCardHolder x = ob.GetComponent<DKCardHolder>();
            x.card_uid = data.card_uid;
            x.card_atk = data.card_atk;
            x.card_def = data.card_def;
            x.card_img = data.card_img;
            x.isHunter = data.isHunter;

            if (data.isHunter)
            {
                txt1.gameObject.SetActive(true);
            }
            else
            {
                txt1.gameObject.SetActive(false);
            }

            // C# foreach gives each iteration its own data and ob, so every button acts on its own
            // row.
            btnSelect.onClick.AddListener(() =>
            {
                OnSelectCard(data.card_uid, ob);
            });


            btnUnSelect.onClick.AddListener(() =>
            {
                OnUnSelectCard(data.card_uid, ob);
            });
            listcardsdisplay.Add(ob);
        }//end fi
    }

    /// <summary>
    /// Marks a row selected unless five rows already are. For example, with five rows marked, a
    /// sixth click only shows the max message.
    /// </summary>
    private void OnSelectCard(string uid, GameObject pObject)
    {
        int lenx = GetSelectedCardsCount();
        if (lenx >= 5)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Max", "Already selected max cards allowed!", passCanvas, (response_tit) =>
            {

            });
            return;
        }

        Button btnSelect = pObject.transform.Find("ButtonSelect").GetComponent<Button>();
        Button btnUnSelect = pObject.transform.Find("ButtonUnSelect").GetComponent<Button>();
        GameObject markx = pObject.transform.Find("mark").gameObject;
        markx.SetActive(true);
        btnSelect.gameObject.SetActive(false);
        btnUnSelect.gameObject.SetActive(true);

        DKCardHolder x = pObject.GetComponent<DKCardHolder>();
        x.isSelected = true;

    }

    private void OnUnSelectCard(string uid, GameObject pObject)
    {
        Button btnSelect = pObject.transform.Find("ButtonSelect").GetComponent<Button>();
        Button btnUnSelect = pObject.transform.Find("ButtonUnSelect").GetComponent<Button>();
        GameObject markx = pObject.transform.Find("mark").gameObject;
        markx.SetActive(false);
        btnSelect.gameObject.SetActive(true);
        btnUnSelect.gameObject.SetActive(false);

        DKCardHolder x = pObject.GetComponent<DKCardHolder>();
        x.isSelected = false;
    }

    /// <summary>
    /// Counts only rows currently displayed, so it resets to zero after each rebuild.
    /// </summary>
    private int GetSelectedCardsCount()
    {
        int count = 0;
        foreach (GameObject gm in listcardsdisplay)
        {
            DKCardHolder dk = gm.GetComponent<DKCardHolder>();
            if (dk.isSelected)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Builds a comma-wrapped uid list from the selected rows, for example ",12,40,", and returns
    /// "none" when nothing is selected. Each selected card is marked used, and the rows are rebuilt
    /// only when something was selected.
    /// </summary>
    private string GetCardIds()
    {

        string returnVal = ",";
        bool isSelected = false;

        int len = listcardsdisplay.Count;
        for (int i = 0; i < len; ++i)
        {
            GameObject gm = listcardsdisplay[i];

            DKCardHolder dk = gm.GetComponent<DKCardHolder>();
            if (dk.isSelected)
            {
                returnVal = returnVal + "" + dk.card_uid + ",";
                isSelected = true;
                MarkCardUsed(dk.card_uid);
            }
        }
        if (!isSelected)
        {
            return "none";
        }
        SetupCards();
        return returnVal;
    }

    /// <summary>
    /// Marks every listcards entry with this uid as used. When no unused card remains, the reset
    /// button appears.
    /// </summary>
    private void MarkCardUsed(string uid)
    {
        foreach (DKCardHolder data in listcards)
        {
            if (data.card_uid.Equals(uid))
            {
                data.isUsed = true;
            }
        }

        bool isReset = false;
        foreach (DKCardHolder data in listcards)
        {
            if (!data.isUsed)
            {
                isReset = true;
            }
        }

        if (!isReset)
        {
            btnResetCards.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// UI entry point: clears all used flags, redraws every card and hides the reset button again.
    /// </summary>
    public void DoResetCards()
    {
        ResetCards();
        SetupCards();
        btnResetCards.gameObject.SetActive(false);
    }
    private void ResetCards()
    {
        foreach (DKCardHolder data in listcards)
        {
            data.isUsed = false;
        }
    }

    /// <summary>
    /// Stops the timer so _onTick no longer fires after this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (tim != null)
        {
            tim.Stop();
            tim = null;
        }
    }
}
