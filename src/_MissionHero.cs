/*
 * Runs the attack loop for one mission. Start reads the world, the saved progress and the attack
 * count from PlayerStatus, spawns the hero and an enemy, and fills in the cost and gain labels.
 * Each attack, from the button or from auto quest, goes through ActionPerformAtk and
 * ActionAttack1. ActionAttack1 plays the hero animation, tweens the shown progress, rolls loot on
 * every third attack and posts the attack to the server, while the enemy is hit, destroyed and
 * replaced. After the server reply is handled, onAttackFinishedx adds the world's increment to
 * pro_cur. It then either clears the stage and returns to the mission list, or re-enables
 * attacking and chains the next attack when auto quest is on. isOver and isRequest keep a new
 * attack from starting while one is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.Networking;

public class _MissionHero : MonoBehaviour {

    public GameObject playerParent;
    public GameObject enemyParent;
    public GameObject enemyMakeLocation;
    public GameObject passCanvas;

    public Sprite sb_sprite;
    public Sprite card_sprite;
    public Sprite mp_sprite;

    private GameObject player;
    public SpriteRenderer bgx;

    public Image proBar;
    private GameObject EnemyPrefab;
    private GameObject _mEnemy;

    /// <summary>
    /// Effect prefabs are cloned under passCanvas and destroyed after a short delay.
    /// </summary>
    public GameObject exEffect1l;
    public GameObject xpEffect1;
    public GameObject coinEffect;
    public GameObject lootEffect;
    public GameObject efLvl;
    public GameObject efStageClear;

    /// <summary>
    /// Starts from PlayerStatus.mAttacks and is incremented on every attack. Each multiple of 3
    /// rolls loot.
    /// </summary>
    private int attacks;

    /// <summary>
    /// The real progress toward pro_max (100). It is raised after each server reply, and reaching
    /// 100 clears the stage.
    /// </summary>
    public float pro_cur;
    /// <summary>
    /// The progress shown on the bar. It is driven by the tween in ProgressUp and is separate from
    /// pro_cur.
    /// </summary>
    private float fakepro_cur;
    /// <summary>
    /// 0 means no loot, 1 SpellBind points, 2 a card and 3 MP, as shown in showLootEffect. It is
    /// sent to the server as the "dx" field.
    /// </summary>
    private int drop;
    private int required_energy;
    private int gives_xp;

    public Text textGives;
    public Text textAutoQuest;

        private float atk_speed = 0.5f;
    private float enemy_dead_delay = 0.5f;
    public float screen_move_speed = 0.5f;
    private float animation_speed = 0.8f;
    private float level_up_destroy_delay = 1f;

    /// <summary>
    /// Starts true. It is cleared when an attack begins and set again after the attack finishes
    /// without clearing the stage.
    /// </summary>
    private bool isOver = true;

    private float pro_max = 100f;
    private float fakepro_max = 100f;

    private SwitchScene switchScene;
    private _TutManager _tutorial;

    private int element;
    private _FHero _hero;
    private bool isAutoQuest;

    private string AUTO_QUEST_ON = "AUTO QUESTING IS <color=lime>ENABLED</color>";
    private string AUTO_QUEST_OFF = "AUTO QUESTING IS <color=red>DISABLED</color>";

    /// <summary>
    /// True while the perform_mission request is outstanding. It blocks new attacks and duplicate
    /// requests.
    /// </summary>
    private bool isRequest;

    // Use this for initialization
    void Start() {
        switchScene = GetComponent<SwitchScene>();
        _tutorial = gameObject.AddComponent(typeof(_TutManager)) as _TutManager;

        element = FastDataManager.fastData.PLAYERELEMENT;

        // Both values come from the per-world table in GetRequiredEnergyOrXp.
        required_energy = GetRequiredEnergyOrXp(PlayerStatus.mWorld, "energy");
        gives_xp = GetRequiredEnergyOrXp(PlayerStatus.mWorld, "xp");
        
        player = getPlayer();
        EnemyPrefab = _DataLoader.dataload.GetEnemyMissionPrefab(PlayerStatus.mWorld);
        // The first enemy appears after LoadAndPlaceEnemy's 0.1 s delay.
        StartCoroutine(LoadAndPlaceEnemy(true));
        textGives.text =
            "Cost:\n <color=red>-" + required_energy + " energy </color>Gain:\n<color=lime>+"
            + gives_xp + " xp </color>\nLoot:\n<color=grey>Random</color>";
        player.SetActive(true);
        // The bar starts from the progress the mission list passed in, so earlier visits carry
        // over.
        pro_cur = PlayerStatus.mMissionCurrentProgress;
        attacks = PlayerStatus.mAttacks;
        fakepro_cur = pro_cur;
        SetBackgrounds();
        updateProgress();
        updateUi();
        CheckTutorialSteps(2);
    }  

    /// <summary>
    /// Same rule as on the mission list: an active task other than "mission" is run with step 0.
    /// </summary>
    private void CheckTutorialSteps(int step)
    {
        string current = FastLinks.fastLink.tutorial.GetCurrentTask();
        if (!current.Equals("0"))
        {
            if (!current.Equals("mission"))
            {
                step = 0;
            }
            _tutorial.DoTask(current, step);
        }
    }

    /// <summary>
    /// Energy cost and xp gain per world. For example, world 1 costs 2 and gives 7, and world 5
    /// costs 7 and gives 11. An unknown world falls back to energy 100 and xp 0. Any value of what
    /// other than "energy" returns the xp.
    /// </summary>
    private int GetRequiredEnergyOrXp(int pWorld, string what)
    {
        int energy = 100; 
        int exp = 0;

        switch (pWorld)
        {
            case 1:
                energy = 2; exp = 7;
                break;
            case 2:
                energy = 3; exp = 8;
                break;
            case 3:
                energy = 4; exp = 9;
                break;
            case 4:
                energy = 5; exp = 10;
                break;
            case 5:
                energy = 7; exp = 11;
                break;
            case 6:
                energy = 8; exp = 12;
                break;
            case 7:
                energy = 9; exp = 13;
                break;
            case 8:
                energy = 10; exp = 14;
                break;
        }

        if (what.Equals("energy"))
        {
            return energy;
        }
        else
        {
            return exp;
        }
    }

    public void UpdateNavBar()
    {
        try
        {
            PlayerServerDataLoad i = gameObject.GetComponent<PlayerServerDataLoad>();
            if (i != null)
            {
                i.DoLoadData();
            }
            else
            {
                Debug.Log("PlayerServerDataLoad is null");
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(string.Empty + ex);
        }
    }

    private void updateUi()
    {
        if(isAutoQuest)
        {
            textAutoQuest.text = AUTO_QUEST_ON;
        }
        else
        {
            textAutoQuest.text = AUTO_QUEST_OFF;
        }
    }

    /// <summary>
    /// Fills the bar with fakepro_cur / fakepro_max, clamped to 0..1. For example, 45 / 100 gives a
    /// fill of 0.45.
    /// </summary>
    private void updateProgress()
    {
        if (fakepro_cur >= fakepro_max)
        {
            proBar.fillAmount = 1f;
        }
        else
        {
            float ratio = fakepro_cur / fakepro_max;

            if (ratio <= 0)
            {
                ratio = 0;
            }
            proBar.fillAmount = ratio;
        }
    }

    /// <summary>
    /// Uses the same every-third-attack condition as the roll in ActionAttack1, so the loot popup
    /// matches the value that was sent.
    /// </summary>
    private void DropLoot()
    {
        if ((attacks % 3) == 0)
        {
            Debug.Log("Loot drop");
            showLootEffect();
            return;
        }
    }

    private void showLevelUp()
    {
        GameObject effect = (GameObject)Instantiate(efLvl);
        effect.transform.SetParent(passCanvas.transform, false);
        effect.SetActive(true);

        //make the level animation go away after ___ sec.
        Object.Destroy(effect, level_up_destroy_delay);
    }

    private void showStageClear()
    {
        GameObject effect = (GameObject)Instantiate(efStageClear);
        effect.transform.SetParent(passCanvas.transform, false);
        effect.SetActive(true);

        //make the level animation go away after ___ sec.
        Object.Destroy(effect, 2f);
    }

    private void showExplode()
    {
    }

    private void showXpEffect()
    {
        GameObject effect = (GameObject)Instantiate(xpEffect1);
        effect.transform.SetParent(passCanvas.transform, false);
        effect.SetActive(true);

        //make the level animation go away after ___ sec.
        Object.Destroy(effect, 0.8f);
    }

    private void showCoinEffect()
    {
        GameObject effect = (GameObject)Instantiate(coinEffect);
        effect.transform.SetParent(passCanvas.transform, false);
        effect.SetActive(true);

        //make the level animation go away after ___ sec.
        Object.Destroy(effect, 0.8f);
    }

    /// <summary>
    /// Picks the icon and label from drop. With drop 0, nothing is shown and the effect is
    /// destroyed.
    /// </summary>
    private void showLootEffect()
    {
        GameObject effect = (GameObject)Instantiate(lootEffect);
        effect.transform.SetParent(passCanvas.transform, false);
        effect.SetActive(true);

        Text text = effect.transform.Find("Text").GetComponent<Text>();
        text.text = string.Empty;

        Image anImage = effect.GetComponent<Image>();
        if (drop == 1)
        {
            anImage.sprite = sb_sprite;
            text.text = "SpellBind Points +";
        }
        else if (drop == 2)
        {
            anImage.sprite = card_sprite;
            text.text = "Random Card +1";
        }
        else if (drop == 3)
        {
            anImage.sprite = mp_sprite;
            text.text = "MP";
        }
        else
        {
            Destroy(effect);
        }

        //make the level animation go away after ___ sec.
        Object.Destroy(effect, 0.8f);
    }

    public int endValue;
    /// <summary>
    /// endValue is the per-attack increment for the world. For example, world 1 adds 25, so four
    /// attacks clear a stage from 0. World 3 at 30 tweens the bar from 30 to 45 over 0.5 s. An
    /// unknown world adds 0. This moves only the displayed value, while onAttackFinishedx adds the
    /// same amounts to pro_cur.
    /// </summary>
    private void ProgressUp()
    {
        endValue = 0;
        switch (PlayerStatus.mWorld)
        {
            case 1:
                endValue = 25;
                break;
            case 2:
                endValue = 20;
                break;
            case 3:
                endValue += 15;
                break;
            case 4:
                endValue += 10;
                break;
            case 5:
                endValue += 8;
                break;
            case 6:
                endValue += 6;
                break;
            case 7:
                endValue += 4;
                break;
            case 8:
                endValue += 2;
                break;
        }


        TweenHp((int)fakepro_cur, endValue, 0.5f);
    }

    /// <summary>
    /// iTween calls the method named in "onupdate" on the target for every step, so that string
    /// must match tweenOnUpdateCallBack exactly.
    /// </summary>
    public void TweenHp(int start, int plusValue, float pTime)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", (int)start, "to", start + plusValue,
            "time", pTime, "onupdatetarget", this.gameObject,
            "onupdate", "tweenOnUpdateCallBack", "easetype", iTween.EaseType.easeOutQuad));

    }

    /// <summary>
    /// Each tweened value replaces the shown progress and redraws the bar.
    /// </summary>
    private void tweenOnUpdateCallBack(int newValue)
    {
        this.fakepro_cur = newValue;
        updateProgress();
    }

    private void onAttackFinished()
    {
        StartCoroutine(onAttackFinishedx());
    }

    /// <summary>
    /// After a 1.4 s wait, the world's increment is added to pro_cur. For example, world 2 at 80
    /// reaches 100, which shows the stage clear and returns to the mission list 2 s later. Below
    /// 100, isOver is reset so another attack can start, and auto quest starts it right away.
    /// </summary>
    private IEnumerator onAttackFinishedx()
    {
        yield return new WaitForSeconds(1.4f);

        switch (PlayerStatus.mWorld)
        {
            case 1:
                //sneaky increase!
                pro_cur += 25f;
                break;
            case 2:
                //sneaky increase!
                pro_cur += 20f;
                break;
            case 3:
                //sneaky increase!
                pro_cur += 15f;
                break;
            case 4:
                //sneaky increase!
                pro_cur += 10f;
                break;
            case 5:
                //sneaky increase!
                pro_cur += 8f;
                break;
            case 6:
                //sneaky increase!
                pro_cur += 6f;
                break;
            case 7:
                //sneaky increase!
                pro_cur += 4f;
                break;
            case 8:
                //sneaky increase!
                pro_cur += 2f;
                break;

        }
        if (pro_cur >= pro_max)
        {
            showStageClear();
            StartCoroutine(sendMissionSelection());
        }
        else
        {
            isOver = true;
            if (isAutoQuest)
            {
                ActionPerformAtk();
            }
        }
    }

    private IEnumerator sendMissionSelection()
    {
        yield return new WaitForSeconds(2);
        switchScene.OpenScene("MissionChoose");
    }

    private void SetBackgrounds()
    {       
        bgx.sprite = _DataLoader.dataload.GetMissionStageBackgroundImage(PlayerStatus.mWorld);
    }

    /// <summary>
    /// Gets the hero for the player's element, places it at playerParent, and caches its _FHero so
    /// attacks can play its animation.
    /// </summary>
    private GameObject getPlayer()
    {
        GameObject ob = _DataLoader.dataload.GetHero(element);
        _hero = ob.GetComponent<_FHero>();
        ob.transform.SetParent(playerParent.transform, false);
        ob.transform.position = playerParent.transform.position;
        ob.SetActive(true);

        return ob;
    }

    /// <summary>
    /// A manual attack always turns auto quest off first.
    /// </summary>
    public void PerformAttackButton()
    {
        isAutoQuest = false;
        if(isRequest)
        {
            return;
        }
        updateUi();
        ActionPerformAtk();
    }

    /// <summary>
    /// Checks run in this order: an outstanding request, then energy (opening the restore screen
    /// when energy is short), then whether the previous attack has finished.
    /// </summary>
    public void ActionPerformAtk()
    {
        if (isRequest)
        {
            return;
        }

        if (PlayerStatus.CURRENT_ENERGY < required_energy)
        {
            LoadEnegryScreen();
            return;
        }

        if (!isOver)
        {
            Debug.Log("isOver");
            return;
        }

        if (PlayerStatus.CURRENT_ENERGY < required_energy)
        {
            LoadEnegryScreen();
            return;
        }

        if (PlayerStatus.CURRENT_ENERGY >= required_energy)
        {
            StartCoroutine(ActionAttack1());
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the maximum, so the roll is 1..14. A roll of 1–5
    /// gives drop 1 and 6–10 gives drop 2. 11–14 gives drop 3, or drop 1 if MP is already 100 or
    /// more. For example, attack 6 with a roll of 12 and MP 40 gives drop 3.
    /// </summary>
    private IEnumerator ActionAttack1()
    {
        isOver = false;

        attacks++;
        drop = 0;

        _hero.PlayAttack1();

        if (PlayerStatus.CURRENT_ENERGY >= required_energy)
        {
            ProgressUp();
        }

        if ((attacks % 3) == 0)
        {
            drop = UnityEngine.Random.Range(1, 15);
            if (drop > 0 && drop <= 5)
            {
                drop = 1;
            }
            else if (drop > 5 && drop <= 10)
            {
                drop = 2;
            }
            else
            {
                if (PlayerStatus.CURRENT_MP >= 100)
                {
                    drop = 1;
                }
                else
                {
                    drop = 3;
                }
            }
        }


        // The request starts after drop is decided so that "dx" carries this attack's roll. It
        // runs alongside the enemy sequence below.
        DoMission();

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(ActionEnemy());
    }

    /// <summary>
    /// After enemy_dead_delay, shows the xp, coin and loot effects and then removes the enemy.
    /// </summary>
    private IEnumerator ActionEnemy()
    {
        yield return new WaitForSeconds(enemy_dead_delay);
        showExplode();
        showXpEffect();
        showCoinEffect();
        DropLoot();
        StartCoroutine(FinishEnemy());
    }

    /// <summary>
    /// Plays the hit effect, waits 0.2 s, destroys the enemy and spawns its replacement.
    /// </summary>
    private IEnumerator FinishEnemy()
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

    /// <summary>
    /// Turns on the enemy child whose name matches the player's element: 1 is hit_wind, 2 is
    /// hit_water and 3 is hit_fire. Any other element shows no hit effect.
    /// </summary>
    private void PlayEffectHit()
    {
        if(_mEnemy == null)
        {
            return;
        }
        GameObject effect = null;
        switch(element)
        {
            case 1://wind - Space
                effect = _mEnemy.transform.Find("hit_wind").gameObject;
                if (effect != null) { effect.SetActive(true); }
                break;
            case 2://water - Time
                effect = _mEnemy.transform.Find("hit_water").gameObject;
                if (effect != null) { effect.SetActive(true); }
                break;
            case 3://fire - Elements
                effect = _mEnemy.transform.Find("hit_fire").gameObject;
                if (effect != null) { effect.SetActive(true); }
                break;
        }
    }

    /// <summary>
    /// Spawns the enemy at enemyMakeLocation and slides it to enemyParent over 0.3 s using DOTween.
    /// </summary>
    private IEnumerator LoadAndPlaceEnemy(bool isStart)
    {
        yield return new WaitForSeconds(0.1f);
        GameObject ob = (GameObject)Instantiate(EnemyPrefab);
        ob.transform.position = enemyMakeLocation.transform.position;
        ob.SetActive(true);
        _mEnemy = ob;
        _mEnemy.transform.DOMove(enemyParent.transform.position, 0.3f);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Toggles auto quest. Turning it on also tries to start an attack right away.
    /// </summary>
    public void SetAutoQuest()
    {
        if(isAutoQuest)
        {
            isAutoQuest = false;
        }
        else
        {
            isAutoQuest = true;
            ActionPerformAtk();
        }
        updateUi();
    }

    private void SetAutoQuestOFf()
    {
        isAutoQuest = false;
        updateUi();
    }

    private void DoMission()
    {
        if (isRequest)
        {
            return;
        }
        StartCoroutine(pushMissionData());
    }

    /// <summary>
    /// Posts userid, dx, token and mission as form fields. Success is reported through the "error"
    /// key holding "success", so a reply without that key leaves isSuccess false and turns auto
    /// quest off. On every path except a transport error, isRequest is cleared and onAttackFinished
    /// runs.
    /// </summary>
    public IEnumerator pushMissionData()
    {
        isRequest = true;
        string errorInvaildUser = "invaild_user", errorNoAccess = "no_access",
                successSuccess = "success", errorServer = "server_error",
                errorEnergy = "error_energy";
        string puid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string ptoken = FastDataManager.fastData.SESSION;

        WWWForm form = new WWWForm();
        form.AddField("userid", puid);
        form.AddField("dx", drop);
        form.AddField("token", ptoken);
        form.AddField("mission", PlayerStatus.mMission);

        string _host = "/secure_api/themission/perform/perform_mission.php?";
        string ourPostData = FastLinks.fastLink.HOST + _host;
        UnityWebRequest www = UnityWebRequest.Post(ourPostData, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        else
        {
            JsonData mData = null;
            bool isSuccess = false;
            // The nav bar is refreshed before the reply is parsed, so the energy shown reflects
            // this attack either way.
            UpdateNavBar();
            try
            {
                mData = JsonMapper.ToObject(www.downloadHandler.text);
                //is there an error value returned?
                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string err = (string)mData["error"];

                    if (err == errorInvaildUser)
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                    }

                    else if (err == errorEnergy)
                    {
                        LoadEnegryScreen();
                        SetAutoQuestOFf();
                    }

                    else if(err == errorServer)
                    {
                        string title = mData["s_title"].ToString();
                        string body = mData["s_text"].ToString();
                        SetAutoQuestOFf();
                        FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                    }

                    else if (err == errorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild user, please exit and restart the game", passCanvas, null);
                    }

                    else if (err == successSuccess)
                    {
                        isSuccess = true;
                        //Level Up
                        string lvlup = string.Empty + mData["time_lvl"];
                        int i = int.Parse(lvlup);
                        if (i > 0)//Level up is 1
                        {
                            showLevelUp();
                        }

                        CheckTutorialSteps(3);
                    }
                    
                    else
                    {
                        
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Host Error, please exit and restart the game", passCanvas, null);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("err: " + ex);
            }
            if(!isSuccess)
            {
                SetAutoQuestOFf();
            }     
            isRequest = false;
            onAttackFinished();
        }
    }

    private void OnDestroy()
    {
        Debug.Log("on destory, _missionhero.cs");
        Resources.UnloadUnusedAssets();
    }

    public void BackToChoose()
    {
        switchScene.OpenScene("MissionChoose");
    }

    /// <summary>
    /// Opens the energy restore dialog on the TopNavBar object. If it closes with "1", the player
    /// returns to the mission list.
    /// </summary>
    public void LoadEnegryScreen()
    {
        _nav_bar nb = GameObject.Find("TopNavBar").GetComponent<_nav_bar>();
        nb.ShowEnergyRestore(delegate (string close)
        {
            if (close == "1")
            {
                BackToChoose();
            }
        });
    }
}
