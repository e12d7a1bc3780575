/*
 * Runs the arena home screen. On start it finds its sibling arena components and posts the stored
 * user id and session token to the arena data endpoint. A successful reply fills the rank, points,
 * season and profile labels, publishes the reward text and the player's comment through static
 * fields, and passes the card list to the card selector before showing the battle list. After
 * that, the wing counter refills locally, one step each time the shared tick flag is raised.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ArenaHome : MonoBehaviour
{
    /// <summary>
    /// Reward text from the server with its {gem} and {mit} placeholders swapped for font icons. It
    /// is static so other code can read it without a reference, and it stays empty until the first
    /// successful load.
    /// </summary>
    public static string ARENA_REWARD = string.Empty;

    public GameObject passCanvas;

    private SwitchScene switchScene;
    private ArenaCardSelect arenaCardSelect;
    private ArenaPickSpellSelect arenaSpellSelect;
    private ArenaBattleList arenaBattleList;
    private ArenaDefense arenaDefense;

    public GameObject sceneProfile;
    public TMPro.TextMeshProUGUI textProfile;

    public Sprite spriteInActive;
    public Sprite spriteActive;
    public Image btnAtk;
    public Image btnDef;
    public Image btnSummon;
    public Image btnMenu;
    public Image btnSpells;
    public Image btnBattle;
    /// <summary>
    /// Tab ids accepted by SetButton; any int matching none of these cases leaves every tab button
    /// inactive.
    /// </summary>
    public const int BTN_ATK = 1;
    public const int BTN_DEF = 2;
    public const int BTN_SUMMON = 3;
    public const int BTN_MENU = 4;
    public const int BTN_SPELL = 5;
    public const int BTN_BATTLE = 7;


    /// <summary>
    /// wing_cur counts up to wingsmax, and secs counts down the ticks left until the next wing.
    /// SetUserInfo replaces wing_cur, wingsmax and secs with server values. sec_max stays 1800 and
    /// sets the length of every later cycle.
    /// </summary>
    private int wingsmax = 10;
    private int wing_cur = 0;
    private int secs = 1800;
    private int sec_max = 1800;

    /// <summary>
    /// The player's profile comment. SetUserInfo fills it from the server; ArenaMenu reads it to
    /// prefill its editor and overwrites it after a successful update.
    /// </summary>
    public static string comment;

    public GameObject[] scenes;

    public TMPro.TextMeshProUGUI textName;
    public TMPro.TextMeshProUGUI textRank;
    public TMPro.TextMeshProUGUI textWings;
    public TMPro.TextMeshProUGUI textArenaPoints;
    public TMPro.TextMeshProUGUI textSeason;

    private TimeHelper timehelper;

    private FSpellInfo spellinfo;

    // Use this for initialization
    void Start()
    {
        // All arena controllers sit on this same GameObject. These lookups must run before
        // GetArenaHomeData, because its success path calls arenaCardSelect and arenaBattleList.
        switchScene = GetComponent<SwitchScene>();
        arenaCardSelect = GetComponent<ArenaCardSelect>();
        arenaSpellSelect = GetComponent<ArenaPickSpellSelect>();
        arenaBattleList = GetComponent<ArenaBattleList>();
        arenaDefense = GetComponent<ArenaDefense>();

        timehelper = new TimeHelper();
        spellinfo = new FSpellInfo();

        textRank.text = string.Empty;
        textName.text = string.Empty + FastDataManager.fastData.PLAYERNAME;
        textArenaPoints.text = string.Empty;
        textWings.text = string.Empty;

        _DataLoader.dataload.PlayArenaMenuMusic();

        GetArenaHomeData();
    }

    // Update is called once per frame
    void Update()
    {
        // FTimer raises this flag and this block clears it after one step, so each raise moves the
        // countdown by exactly one unit.
        if (FTimer.isArenaHomeTimeTick)
        {
            secs--;

            // On expiry the counter restarts at sec_max - 1 (1799), and a wing is added only while
            // below the cap. For example, wing_cur 9 with wingsmax 10 becomes 10; later cycles
            // still restart the counter but add nothing.
            if (secs <= 0)
            {
                secs = sec_max - 1;

                if (wing_cur < wingsmax)
                {
                    wing_cur++;
                }
            }

            updateTimeUi();

            FTimer.isArenaHomeTimeTick = false;
        }

    }

    /// <summary>
    /// All six images are reset first, so exactly one tab ends up highlighted, or none for an
    /// unknown id.
    /// </summary>
    public void SetButton(int pButton)
    {
        btnAtk.sprite = spriteInActive;
        btnDef.sprite = spriteInActive;
        btnSummon.sprite = spriteInActive;
        btnMenu.sprite = spriteInActive;
        btnSpells.sprite = spriteInActive;
        btnBattle.sprite = spriteInActive;

        switch (pButton)
        {
            case BTN_ATK:
                btnAtk.sprite = spriteActive;
                break;
            case BTN_DEF:
                btnDef.sprite = spriteActive;
                break;
            case BTN_MENU:
                btnMenu.sprite = spriteActive;
                break;
            case BTN_SPELL:
                btnSpells.sprite = spriteActive;
                break;
            case BTN_BATTLE:
                btnBattle.sprite = spriteActive;
                break;
            case BTN_SUMMON:
                btnSummon.sprite = spriteActive;
                break;
        }
    }

    public void HideAllTabs()
    {
        foreach (GameObject scene in scenes)
        {
            scene.SetActive(false);
        }
    }

    public void ShowProfile()
    {
        sceneProfile.SetActive(true);
    }

    public void HideProfile()
    {
        sceneProfile.SetActive(false);
    }

    public void GetArenaHomeData()
    {
        StartCoroutine(DoGetArenaHomeData());
    }

    /// <summary>
    /// Posts userid and token as a form. A spinner stays on passCanvas while waiting and is removed
    /// before any result is handled.
    /// </summary>
    IEnumerator DoGetArenaHomeData()
    {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/thearena/getarenadata.php";

        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();

        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = null;

        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);

        www.timeout = PlayerStatus.TIMEOUT;

        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        // A transport failure goes to the global host-error handler, and nothing on this screen is
        // filled in.
        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string ss_back = www.downloadHandler.text;

            JsonData json_back = null;

            try
            {
                json_back = JsonMapper.ToObject(ss_back);

                // Success is signalled only by an error key whose value is "success". A reply
                // without an error key shows nothing and leaves isSuccss false.
                if (FMessageBox.mb.JsonDataContainsKey(json_back, "error"))
                {
                    string s_error = (String)json_back["error"];

                    switch (s_error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(ss_back);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                            break;
                        // The reply supplies its own title and text; s_control "1" sends the
                        // player to sceneHome once the box is closed.
                        case "server_error":
                            string s_title = json_back["s_title"].ToString();
                            string s_text = json_back["s_text"].ToString();
                            string s_control = json_back["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, delegate (string result)
                            {
                                if (s_control.Equals("1"))
                                {
                                    switchScene.OpenScene("sceneHome");
                                }
                            });
                            break;
                        case "success":
                            isSuccss = true;
                            break;
                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, delegate (string result)
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;
                    }
                }

            }
            catch (Exception e)
            {
                // Unparsable JSON or a missing key inside the try shows the host error and returns
                // to sceneHome on close.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string result)
                {
                    switchScene.OpenScene("sceneHome");
                });
                Debug.Log("expection: " + e.ToString());
            }

            // These reads come after the try block, so the catch above does not cover a missing
            // key or an unparsable number here.
            if (isSuccss)
            {
                JsonData json_arr = json_back["cards"];
                JsonData userinfo = json_back["userinfo"];
                JsonData arenatime = json_back["arenatime"];


                ARENA_REWARD = json_back["arena_rewards"].ToString();
                ARENA_REWARD = ARENA_REWARD.Replace("{gem}", string.Empty + EW.GetFontIcon(EW.ICON.GEM));
                ARENA_REWARD = ARENA_REWARD.Replace("{mit}", string.Empty + EW.GetFontIcon(EW.ICON.MIT));

                string s_arena_start = arenatime["delay"].ToString();
                string s_arena_end = arenatime["end"].ToString();

                long l_arena_end = long.Parse(s_arena_end);
                long l_arena_start = long.Parse(s_arena_start);

                // A positive delay means the season has not begun, so the start countdown is
                // shown. Otherwise the end value is used: delay 0 and end 5000 give "Season Ends "
                // plus GetTimeLeft(5000).
                if (l_arena_start > 0)
                {
                    textSeason.text = "Season Starts " + timehelper.GetTimeLeft(l_arena_start);
                }
                else
                {
                    textSeason.text = "Season Ends " + timehelper.GetTimeLeft(l_arena_end);
                }

                JsonData isnew = json_back["isnew"];

                string s_isnew = isnew["isnew"].ToString();
                string s_spelln = isnew["spelln"].ToString();

                // The nested isnew object's spelln text is shown in a welcome box only when its
                // isnew field is "1".
                if (s_isnew == "1")
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Welcome!",s_spelln, passCanvas);
                }

                SetUserInfo(userinfo);

                arenaCardSelect.intData(json_arr);
                arenaBattleList.Show();
            }
        }
    }

    private void updateTimeUi()
    {
        // At the cap only the count shows. Below it, the countdown for the next wing is added in
        // grey rich text, e.g. "Wings: 3" followed by GetTimeLeft(secs).
        if (wing_cur >= wingsmax)
        {
            textWings.text = "Wings: " + wing_cur;
        }
        else
        {
            textWings.text = "Wings: " + wing_cur + " (<color=#cccccc>" + timehelper.GetTimeLeft(secs) + ")</color>";
        }

    }

    /// <summary>
    /// ArenaPointsShop also calls this after a purchase so this label matches the new balance.
    /// </summary>
    public void UpdateTextArenaPoints(string points)
    {
        textArenaPoints.text = EW.GetFontIcon(EW.ICON.ARENAPOINTS) + " " + points;
    }

    /// <summary>
    /// Numeric fields go through int.Parse, so a non-integer value or a missing key throws here.
    /// </summary>
    private void SetUserInfo(JsonData mData)
    {
        string s_wings = mData["wings"].ToString();
        wing_cur = int.Parse(s_wings);

        wingsmax = int.Parse(mData["wingsmax"].ToString());

        string s_rank = mData["rank"].ToString();
        string s_arena_points = mData["arena_points"].ToString();
        string s_win_streak = mData["win_streak"].ToString();
        string s_season_mmr = mData["season_mmr"].ToString();
        string s_sec_cur = mData["time"].ToString();

        comment = mData["comment"].ToString();

        // The server's time replaces the local countdown; time 1200 leaves 1200 ticks before
        // wing_cur next rises.
        secs = int.Parse(s_sec_cur);

        string s_total_win = mData["total_wins"].ToString();
        string s_total_losses = mData["total_losses"].ToString();
        string s_total_mmr = mData["total_mmr"].ToString();
        string s_lose_streak = mData["lose_streak"].ToString();

        string text_profile = string.Empty;

        string s_color = "<color=yellow>";
        string s_color_end = "</color>";

        text_profile = text_profile + s_color + "Win Streak " + s_color_end + s_win_streak;
        text_profile = text_profile + s_color + "\nLose Streak " + s_color_end + s_lose_streak;
        text_profile = text_profile + s_color + "\nTotal Rank Points " + s_color_end + s_total_mmr;
        text_profile = text_profile + s_color + "\nTotal Wins: " + s_color_end + s_total_win;
        text_profile = text_profile + s_color + "\nTotal Losses: " + s_color_end + s_total_losses;

        textProfile.text = text_profile;
        // A red "New!" badge is added to the menu button on every successful load.
        FMessageBox.mb.AddBadgeRed(btnMenu.gameObject, "New!");

        textRank.text = "Rank: " + s_rank + " (Points " + s_season_mmr + ")";
        UpdateTextArenaPoints(s_arena_points);

        updateTimeUi();
    }

    /// <summary>
    /// These return null if called before Start has run.
    /// </summary>
    public ArenaCardSelect GetArenaCardSelect()
    {
        return arenaCardSelect;
    }

    public ArenaPickSpellSelect GetArenaPickSelect()
    {
        return arenaSpellSelect;
    }

    public ArenaDefense GetArenaDefense()
    {
        return arenaDefense;
    }

}
