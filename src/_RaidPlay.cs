/*
 * Runs one raid quest screen. On start it spawns the hero for the player's element and an enemy
 * for the current raid stage, sets the background, and loads quest progress from the server. Each
 * attack hides the button, plays the hero's attack, posts the raid action to the server and, after
 * a delay, plays a hit effect, destroys the enemy and slides in a new one. The isComplete flag
 * gates attacks: it is cleared when an attack starts and set again only once the replacement enemy
 * is in place, and the server-result coroutine waits on it before showing the boss popup or
 * level-up screen. Server rewards add up into session totals on the HUD, and progress out of 100
 * drives the fill bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using LitJson;
using DG.Tweening;

public class _RaidPlay : MonoBehaviour
{

    /// <summary>
    /// Prefab for the small spinner; ShowSpinnerSmall clones it for each raid request, and the
    /// clone is destroyed once the response arrives.
    /// </summary>
    public GameObject mSpinerSmall;
    public GameObject bossPopup;
    public GameObject passCanvas;
    public GameObject levelUpScreen;
    public GameObject playerParent;
    public GameObject enemyParent;
    public GameObject enemyMakeLocation;
    private GameObject player;
    /// <summary>
    /// Loaded once in Start for RAID_STAGE_NUM; every enemy spawned on this screen is a fresh
    /// instance of it.
    /// </summary>
    private GameObject EnemyPrefab;

    /// <summary>
    /// The enemy instance currently on screen; LoadAndPlaceEnemy replaces it and FinishEnemy
    /// destroys it.
    /// </summary>
    private GameObject _mEnemy;
    public GameObject passSceneStageComplete;
    public Button btnAttack;
    private Animator aniHero;
    public SpriteRenderer bgx;

    public Image proBar;
    /// <summary>
    /// Last progress value from the server; the bar shows pro_cur / pro_max, so 35 gives a fill of
    /// 0.35.
    /// </summary>
    private float pro_cur=0;
    /// <summary>
    /// Seconds the level-up screen stays up before the attack button returns.
    /// </summary>
    private float lvlup_screen_timeout = 3;

    /// <summary>
    /// Session-only reward totals; they start at zero with this component and grow by the
    /// per-attack amounts the server returns.
    /// </summary>
    private long cur_xp = 0;
    private long cur_coins = 0;
    private long cur_sb = 0;
    private long cur_mp = 0;

    public Text txtCurXp;
    public Text txtCurMp;
    public Text txtCurSb;
    public Text txtCurCoins;

    /// <summary>
    /// Boss identifiers from the last response that reported a boss; PlayBoss copies them into
    /// PlayerStatus, and they stay "0" until a boss appears.
    /// </summary>
    private string _boss_uid = "0";
    private string _boss_num = "0";

    private SwitchScene switchScene;
    private int element;
    private _FHero _hero;

    /// <summary>
    /// True means an attack may start; it starts true because the first enemy spawn,
    /// LoadAndPlaceEnemy(true), never sets it.
    /// </summary>
    private bool isComplete = true;
    /// <summary>
    /// A float, so pro_cur / pro_max is a float division.
    /// </summary>
    private float pro_max = 100;

    // Use this for initialization
    void Start()
    {
        // The SwitchScene component must sit on this same object; message box callbacks use it to
        // leave the scene.
        switchScene = GetComponent<SwitchScene>();

        element = FastDataManager.fastData.PLAYERELEMENT;

        // element must already be set because getPlayer picks the hero by it; getPlayer also
        // caches _hero, which ActionAttack1 needs.
        player = getPlayer();

        // Must be assigned before LoadAndPlaceEnemy instantiates it after its 0.1s delay.
        EnemyPrefab = _DataLoader.dataload.GetEnemyRaidPrefab(PlayerStatus.RAID_STAGE_NUM);
        player.SetActive(true);

        // isStart true keeps the first spawn from touching isComplete.
        StartCoroutine(LoadAndPlaceEnemy(true));

        SetBackgrounds();
        levelUpScreen.SetActive(false);

        StartCoroutine(GetDataQuest());
    }

    private void SetValuesReloadHud()
    {
        // String concatenation turns the long totals into text.
        txtCurCoins.text = "" + cur_coins;
        txtCurMp.text = "" + cur_mp;
        txtCurSb.text = "" + cur_sb;
        txtCurXp.text = "" + cur_xp;
    }
    /// <summary>
    /// Asks the PlayerServerDataLoad on this object to reload player data; a missing component or
    /// any exception is only logged, so callers carry on.
    /// </summary>
    public void UpdateNavBar()
    {
        try
        {
            PlayerServerDataLoad _unav = (PlayerServerDataLoad)this.gameObject.GetComponent<PlayerServerDataLoad>();
            if (_unav != null)
            {
                _unav.DoLoadData();
            }
            else
            {
                Debug.Log("PlayerServerDataLoad is null");
            }

        }
        catch (System.Exception err)
        {
            Debug.Log("" + err.ToString());
        }
    }

    /// <summary>
    /// Posts user id, session token and raid number to the quest view endpoint behind a full
    /// spinner. The response is handled by its "error" field, where "success" is also a value; a
    /// response without that field changes nothing.
    /// </summary>
    IEnumerator GetDataQuest()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string errorBadQuest = "bad_quest";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string raid_num = "" + PlayerStatus.RAID_STAGE_NUM;

        string host = "/secure_api/events/raid/view_quest_data.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("raid_num", raid_num);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        // The spinner is removed before any result check, so it never stays up after the request.
        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        if (www.isError) //network error
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try
        {
            mData = JsonMapper.ToObject(www.downloadHandler.text);
            // The server reports every status, success included, in "error"; without that key no
            // message is shown and the bar is not updated.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string err = (string)mData["error"];
                if (err == errorInvaildUser) //there is an error
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                }
                else if (err == errorServer)
                {
                    // A server_error response carries its own title and text to show.
                    string title = mData["s_title"].ToString();
                    string body = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }
                else if (err == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody + " press ok to continue", passCanvas,
                          (string son) =>
                          {
                              switchScene.OpenScene("sceneEventRaidHome");
                          });
                }
                else if (err == errorBadQuest)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Invalid Quest", "This is invalid quest, press ok to continue", passCanvas,
                          (string son) =>
                          {
                              switchScene.OpenScene("sceneEventRaidHome");
                          });
                }
                else if (err == successSuccess)
                {
                    string _pp = "" + mData["pro"];
                    string has_boss = "" + mData["has_boss"];
                    // Any value containing "1" counts as an active boss. The code then goes on to
                    // set the progress bar; the scene only changes when the user presses ok.
                    if (has_boss.Contains("1"))
                    {
                        FMessageBox.mb.Show_MessageBoxInfo("Boss Active", "Please defeat the boss to play quests, press ok to continue", passCanvas,
                          (string son) =>
                          {
                              switchScene.OpenScene("sceneEventRaidHome");
                          });
                    }
                    //progress bar
                    pro_cur = long.Parse(_pp);
                    // long.Parse throws on a non-integer value, and the catch below then shows the
                    // host error. For "40" the bar fill becomes 0.4.
                    proBar.fillAmount = pro_cur / pro_max;

                }
                else
                {
                    //show host error message
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }

            }

        }
        catch (System.Exception err)
        {
            //show host error message
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("err: " + err.ToString());
        }

    }


    /// <summary>
    /// Takes the hero object for the current element from the data loader, caches its _FHero, and
    /// puts it under playerParent.
    /// </summary>
    private GameObject getPlayer()
    {
        GameObject _player = _DataLoader.dataload.GetHero(element);
        _hero = _player.GetComponent<_FHero>();
        _player.transform.SetParent(playerParent.transform, false);
        // SetParent with false keeps the local transform, so this line snaps the world position
        // onto the parent's.
        _player.transform.position = playerParent.transform.position;
        _player.SetActive(true);
        return _player;
    }

    private void SetBackgrounds()
    {
        int num = PlayerStatus.RAID_STAGE_NUM;
        bgx.sprite = _DataLoader.dataload.GetRaidStageBackgroundImage(num);

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Attack button handler. While an attack is running it returns at once; otherwise it starts
    /// the chain, clears the flag and hides the button. pushRaidData or ShowLevelUpEffect shows the
    /// button again.
    /// </summary>
    public void Do_AttackEnemy()
    {

        if (isComplete == false) return;

        if (isComplete)
        {
            StartCoroutine(AttackTarget());
            // The flag is cleared in the same frame StartCoroutine returns, and AttackTarget waits
            // one frame first, so the attack chain always runs with isComplete false.
            isComplete = false;
            btnAttack.gameObject.SetActive(false);
        }
    }
    private IEnumerator AttackTarget()
    {
        yield return null;
        StartCoroutine(ActionAttack1());
    }


    /// <summary>
    /// Plays the attack, starts the server request without waiting for it, and after 0.7s kills the
    /// enemy whatever the server answers. The enemy replacement and the server response then run in
    /// parallel.
    /// </summary>
    public IEnumerator ActionAttack1()
    {

        _hero.PlayAttack1();

        StartCoroutine(pushRaidData());
        yield return new WaitForSeconds(0.7f);
        KillEnemy();
    }

    /// <summary>
    /// Shows the level-up screen for lvlup_screen_timeout seconds, then hides it and shows the
    /// attack button again.
    /// </summary>
    IEnumerator ShowLevelUpEffect(string old_lvl, string new_lvl)
    {
        levelUpScreen.SetActive(true);

        yield return new WaitForSeconds(lvlup_screen_timeout);
        levelUpScreen.SetActive(false);
        btnAttack.gameObject.SetActive(true);

    }

    /// <summary>
    /// Copies the boss ids into PlayerStatus before switching to the boss scene, so the boss scene
    /// reads the ids from the last response that reported a boss.
    /// </summary>
    public void PlayBoss()
    {
        PlayerStatus.RAIDBOSS_UID = _boss_uid;
        PlayerStatus.RAIDBOSS_NUM = _boss_num;
        switchScene.OpenScene("sceneRaidBoss");
    }

    /// <summary>
    /// Posts the raid action behind a small spinner. On a success status it adds the rewards and
    /// then picks what to show next. Every other status, or a parse failure before success is
    /// reached, ends by showing the attack button again.
    /// </summary>
    public IEnumerator pushRaidData()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string errorEnergy = "error_energy";
        string errorHasboss = "has_boss";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string raid_num = "" + PlayerStatus.RAID_STAGE_NUM;

        string host = "/secure_api/events/raid/perform_raid.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("userid", uid);
        form.AddField("raid_num", raid_num);

        GameObject ob = ShowSpinnerSmall();
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        EndSpinnerSmall(ob);

        if (www.isError) //network error
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        // Runs for any response that arrives, error statuses included.
        UpdateNavBar();
        JsonData mData = null;

        bool isSuccess = false;
        try
        {
            mData = JsonMapper.ToObject(www.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string err = (string)mData["error"];
                if (err == errorInvaildUser) //there is an error
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                }
                else if (err == errorEnergy)
                {
                    // For an energy error isSuccess stays false, so the attack button comes back
                    // at the end while the restore screen is up.
                    LoadEnegryScreen();
                }
                else if (err == errorHasboss)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Failed", "Please defeat the boss to play quest", passCanvas,
                         (string son) =>
                         {
                             switchScene.OpenScene("sceneEventRaidHome");
                         });
                }
                else if (err == errorServer)
                {
                    string title = mData["s_title"].ToString();
                    string body = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }
                else if (err == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid access, try again", passCanvas, null);
                }
                else if (err == successSuccess)
                {
                    isSuccess = true;
                    //all values
                    int new_mp = int.Parse(mData["mp"].ToString());
                    int new_xp = int.Parse(mData["xp"].ToString());
                    int new_coins = int.Parse(mData["coins"].ToString());
                    int new_sb = int.Parse(mData["sb"].ToString());

                    cur_xp += (long)new_xp;
                    cur_sb += (long)new_sb;
                    cur_mp += (long)new_mp;
                    cur_coins += (long)new_coins;

                    SetValuesReloadHud();

                }
                else
                {
                    //show host error message
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Host Error, please exit and restart the game", passCanvas, null);
                }

            }

        }
        catch (System.Exception err)
        {
            Debug.Log("err: " + err.ToString());

        }

        //success action
        if (isSuccess)
        {

            Debug.Log("success");

            // Concatenation reads each field as text for the substring checks below.
            string is_lvl_up = "" + mData["is_lvl_up"];
            string _info = "" + mData["info"];

            string old_lvl = "" + mData["old_lvl"];
            string new_lvl = "" + mData["new_lvl"];
            string boss = "" + mData["boss"];
            string time_lvl = "" + mData["time_lvl"];

            //progress bar
            string _pp = "" + mData["pro"];
            // The server's new progress updates the bar whatever branch follows.
            pro_cur = long.Parse(_pp);
            proBar.fillAmount = pro_cur / pro_max;

            //time
            int tm = int.Parse(time_lvl);

            int ppp = int.Parse(_pp);
            // At 100 or more, it waits until the replacement enemy is placed and then ends. The
            // attack button stays hidden, so no further attacks start from this screen.
            if (ppp >= 100)
            {
                while (isComplete == false) yield return new WaitForSeconds(0.5f);
                yield break;
            }

            // A boss appeared when the value has no "0" in it: "1" shows the popup, while "0" or
            // "10" fall through.
            if (!boss.Contains("0"))
            {
                //show boss screen

                while (isComplete == false) yield return new WaitForSeconds(0.5f);

                _boss_uid = mData["boss_uid"].ToString();
                _boss_num = mData["boss_num"].ToString();
                string _boss_jars = mData["boss_jars"].ToString();
                // The attack button is not shown again on this path.
                ShowBossPopUp(_boss_jars);

            }
            else if (is_lvl_up.Contains("1"))
            {
                while (isComplete == false) yield return new WaitForSeconds(0.5f);
                // The level-up coroutine shows the button again after its timeout.
                StartCoroutine(ShowLevelUpEffect(old_lvl, new_lvl));
            }
            else
            {
                btnAttack.gameObject.SetActive(true);
            }
        }
        else
        {
            btnAttack.gameObject.SetActive(true);
        }
    }

    private void KillEnemy()
    {
        StartCoroutine(FinishEnemy());
    }

    /// <summary>
    /// Turns on the enemy's hit effect, destroys the enemy 0.2s later, then spawns a replacement;
    /// only that spawn sets isComplete again.
    /// </summary>
    IEnumerator FinishEnemy()
    {
        if (_mEnemy != null)
        {
            PlayEffectHit();
        }

        yield return new WaitForSeconds(0.2f);
        if (_mEnemy != null)
        {
            Destroy(_mEnemy);
        }

        StartCoroutine(LoadAndPlaceEnemy(false));

    }

    private void PlayEffectHit()
    {
        if (_mEnemy == null) return;
        GameObject ob = null;
        // Elements 1, 2 and 3 turn on the hit_wind, hit_water and hit_fire child; any other value
        // shows no effect.
        switch (element)
        {

            case 1:
                ob = _mEnemy.transform.Find("hit_wind").gameObject;
                if (ob != null)
                {
                    ob.SetActive(true);
                }
                break;
            case 2:
                ob = _mEnemy.transform.Find("hit_water").gameObject;
                if (ob != null)
                {
                    ob.SetActive(true);
                }
                break;
            case 3:
                ob = _mEnemy.transform.Find("hit_fire").gameObject;
                if (ob != null)
                {
                    ob.SetActive(true);
                }
                break;

        }
    }

    /// <summary>
    /// After 0.1s it instantiates the stage enemy at the spawn point and uses DOTween to move it to
    /// enemyParent in 0.3s. The 0.5s wait covers the tween, and only spawns after an attack then
    /// set isComplete, which lets the next attack start and releases the waits in pushRaidData.
    /// </summary>
    IEnumerator LoadAndPlaceEnemy(bool isStart)
    {


        yield return new WaitForSeconds(0.1f);
        GameObject newparent = Instantiate<GameObject>(EnemyPrefab);
        newparent.transform.position = enemyMakeLocation.transform.position;
        newparent.SetActive(true);
        // The new instance is not parented; only this reference tracks it for FinishEnemy.
        _mEnemy = newparent;
        _mEnemy.transform.DOMove(enemyParent.transform.position,0.3f);
        yield return new WaitForSeconds(0.5f);
        if (isStart == false) isComplete = true;


    }


    private void ShowBossPopUp(string pJars)
    {
        StartCoroutine(ViewBossPopUp(pJars));
    }

    /// <summary>
    /// Fills the boss popup with the boss background and the image for _boss_num, and bounces the
    /// image up from half scale over 0.2s with iTween. The jars text shows only when it is at least
    /// 3 characters. After three one-second waits it reveals the continue element.
    /// </summary>
    IEnumerator ViewBossPopUp(string pJars)
    {


        int secs = 3;
        bossPopup.SetActive(true);

        Text txtInfo = bossPopup.transform.Find("TextInfo").GetComponent<Text>();
        Image imgBoss = bossPopup.transform.Find("ImageBoss").GetComponent<Image>();

        Image img_bg = bossPopup.GetComponent<Image>();
        img_bg.sprite = _DataLoader.dataload.GetBossBackground();
        imgBoss.sprite = FastDataManager.fastData.GetBossImage(_boss_num);
        Hashtable ht = new Hashtable();
        ht.Add("time", 0.2f);
        ht.Add("scale", new Vector3(0.5f, 0.5f, 1.0f));
        ht.Add("easeType", iTween.EaseType.easeInOutBounce);
        iTween.ScaleFrom(imgBoss.gameObject, ht);

        // A value shorter than 3 characters counts as no info, so a 2-character value clears the
        // text and leaves its background hidden.
        if (pJars.Length < 3)
        {
            txtInfo.text = "";
        }
        else
        {
            txtInfo.text = "" + pJars;
            bossPopup.transform.Find("imgTxtBg").gameObject.SetActive(true);
        }

        while (secs > 0)
        {
            secs--;
            yield return new WaitForSeconds(1);
        }

        bossPopup.transform.Find("img_continue").gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        Debug.Log("on destory, _raidplay.cs");

        // Frees assets that are no longer referenced once this screen is torn down.
        Resources.UnloadUnusedAssets();
    }

    private void LoadEnegryScreen()
    {
        // The nav bar is found by the object name TopNavBar. The restore callback returns to raid
        // home only when it gets "1"; any other value keeps this scene.
        _nav_bar _navbar = GameObject.Find("TopNavBar").GetComponent<_nav_bar>();
        _navbar.ShowEnergyRestore(
            (string close) =>
            {
                if (close == "1")
                {
                    //send back to the raid home
                    switchScene.OpenScene("sceneEventRaidHome");
                }
            });
    }

    private GameObject ShowSpinnerSmall()
    {
        GameObject ob = Instantiate<GameObject>(mSpinerSmall);
        ob.SetActive(true);
        // Passing false keeps the spinner's local layout under the canvas instead of its world
        // position.
        ob.transform.SetParent(passCanvas.transform, false);
        return ob;
    }
    private void EndSpinnerSmall(GameObject pGameObject)
    {
        Destroy(pGameObject);
    }

}
