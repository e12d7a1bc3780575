/*
 * Asks a server for the player's current boss-match state, shows the sun, moon and sea stone
 * stock, and then either opens the battle scene or fills a match panel showing which of three
 * stones have been added. While the panel is open, Update counts a timer down on each external
 * tick and re-requests the state when the counter reaches a multiple of ten. The panel is also
 * re-checked when the counter sits at zero. Only one automatic re-check happens per successful
 * response, because silence_load is set again only on success. Adding a stone posts to a second
 * endpoint and, on success, reloads through the same check path.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class _DarkDragonBossData : MonoBehaviour {
    public GameObject passCanvas;
    public GameObject sceneMatch;
    public GameObject pEffectSpinner;
    public Button btnReload;
    public Text textTimeLeft;
    SwitchScene switchScene;
    TimeHelper timeHelper;
    const string TimeLabelx = "Finding match... ";
    /// <summary>
    /// Set true by each successful check. Update clears it as soon as it fires an automatic
    /// re-check, so it allows at most one re-check per response.
    /// </summary>
    bool silence_load;
    /// <summary>
    /// When true, the next check runs without a spinner. It is reset to false after every check
    /// response.
    /// </summary>
    bool loadWithoutSpinner;
    /// <summary>
    /// Gates the countdown in Update. SetupMatch sets it and CloseSceneMatch clears it, so the
    /// timer only runs while the match panel is in use.
    /// </summary>
    bool isOpenMatchMaking;
    /// <summary>
    /// Blocks overlapping check requests. It is set when the coroutine starts and cleared once a
    /// response or error arrives.
    /// </summary>
    bool isRequest;

    public Text txtSunStock;
    public Text txtMoonStock;
    public Text txtSeaStock;

    /// <summary>
    /// Match id from the last successful check, sent with every add-stone request. It stays empty
    /// until the first success.
    /// </summary>
    string match_id = string.Empty;
    /// <summary>
    /// Countdown value, decremented once per FTimer tick. It starts at 1 and is replaced by the
    /// server's time_left on each successful check.
    /// </summary>
    long timeLeftMatch = 1;
    void Start () {
        timeHelper = new TimeHelper();
        switchScene = GetComponent<SwitchScene>();
        textTimeLeft.text = TimeLabelx + timeHelper.GetTimeLeft(timeLeftMatch);
        // With SetSpeedBased, 70 becomes a rotation speed rather than a duration. The huge angle
        // combined with infinite loops keeps the spinner turning at a constant rate indefinitely.
        pEffectSpinner.transform.DORotate(new Vector3(0, 0, 36000000), 70, RotateMode.LocalAxisAdd).SetSpeedBased().SetLoops(-1);
    }
    
    void Update () {
        if(!isOpenMatchMaking) { return; }
        // The shared tick flag is cleared at the end of this block, so each tick is handled once
        // here.
        if(FTimer.isTick) {
            // If the server returns time_left 0, the counter stays at 0, and a re-check still
            // fires as long as silence_load is armed.
            if (timeLeftMatch <= 0) {
                timeLeftMatch = 0;
                if (silence_load) {
                    BeginMathcMaking();
                    silence_load = false;
                }
            }
            if (timeLeftMatch > 0) {
                timeLeftMatch--;
                // Example: from 21 the counter drops to 20, and 20 % 10 == 0 triggers a re-check.
                // Going from 1 to 0 triggers one as well.
                if(timeLeftMatch % 10 == 0) {
                    if(silence_load) {
                        BeginMathcMaking();
                        silence_load = false;
                        Debug.Log("request load");
                    }
                }
                textTimeLeft.text = TimeLabelx + timeHelper.GetTimeLeft(timeLeftMatch);
            }
            FTimer.isTick = false;
        }
    }

    public void BeginMathcMaking() {
        // A call made while a check is in flight is dropped, not queued.
        if(isRequest) { return; }
        StartCoroutine(GetDataMatcher());
    }

    IEnumerator GetDataMatcher() {
        isRequest = true;
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/dk_check_match.php";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = null;
        if(!loadWithoutSpinner) {
            ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        }
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // The coroutine resumes here only after the request finishes or hits PlayerStatus.TIMEOUT.
        yield return www1.Send();
        if(!loadWithoutSpinner) {
            FMessageBox.mb.EndSpinner(ob_spinner);
        }
        loadWithoutSpinner = false;
        bool isSuccss = false;
        // Cleared before parsing, so a bad response cannot leave later checks blocked.
        isRequest = false;
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        } else {
            string result = www1.downloadHandler.text;
            JsonData data = null;
            try {
                data = JsonMapper.ToObject(result);
                // Success is reported through the "error" key itself, with the value "success". A
                // response without that key updates nothing and shows no message.
                if (FMessageBox.mb.JsonDataContainsKey(data, "error")) {
                    switch ((string)data["error"]) {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(result);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                            break;
                        case "server_error":
                            string message_title = data["s_title"].ToString();
                            string message_text = data["s_text"].ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(message_title, message_text, passCanvas, null);
                            break;
                        case "success":
                            isSuccss = true;
                            break;
                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, null);
                            break;
                    }
                }
            }
            catch (System.Exception e) {
                // JSON parse failures and missing s_title or s_text fields end up here. isSuccss
                // stays false, so no state changes.
                FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                Debug.Log("expection: " + e.ToString());
            }
            isRequest = false;
            // A successful response must carry stock (with moon, sea and sun), match_id, has,
            // bossuid and time_left.
            if(isSuccss) {  
                JsonData stockData = data["stock"];

                txtMoonStock.text = stockData["moon"].ToString();
                txtSeaStock.text = stockData["sea"].ToString();
                txtSunStock.text = stockData["sun"].ToString();


                string pMatchId = data["match_id"].ToString();
                match_id = pMatchId;
                string hasBoss = data["has"].ToString();
                string uid_boss = data["bossuid"].ToString();
                string pTimeLeft = data["time_left"].ToString();
                // The new countdown replaces the old one. Setting silence_load arms one automatic
                // re-check for it.
                timeLeftMatch = long.Parse(pTimeLeft);
                silence_load = true;

                // The boss uid is stored in a static field of _DarkDragonBattle before either
                // branch runs.
                _DarkDragonBattle.boss_uid = uid_boss;
                // This is a substring test. For example, "1" and "10" both open the battle scene,
                // while "0" builds the match panel from datax.
                if (hasBoss.Contains("1")) {
                    switchScene.OpenScene("sceneDarkDragonBattle");
                } else {
                    JsonData newData = data["datax"];
                    SetupMatch(newData);
                }
            }
        }
    }

    /// <summary>
    /// Re-runs the check (skipped if one is already running) and hides the reload button for a
    /// short while.
    /// </summary>
    public void DoREload() {
        BeginMathcMaking();
        StartCoroutine(EnableReloadButton());
    }

    IEnumerator EnableReloadButton() {
        // Waits one frame before hiding the button.
        yield return null;
        btnReload.gameObject.SetActive(false);
        // The button stays hidden for five seconds of scaled game time, then reappears.
        yield return new WaitForSeconds(5.0f);
        btnReload.gameObject.SetActive(true);
    }

    public void CloseSceneMatch() {
        sceneMatch.SetActive(false);
        isOpenMatchMaking = false;
    }
    /// <summary>
    /// Resets all three stone slots to 0/1 and "Add +1" with every button shown, then marks the
    /// stones listed in mData. Because of this reset, each call fully redraws the panel from the
    /// server's list rather than merging it with the earlier state.
    /// </summary>
    void SetupMatch(JsonData mData) {
        if (!sceneMatch.activeInHierarchy) {
            sceneMatch.SetActive(true);
        }
        isOpenMatchMaking = true;
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;

        Text sunText = sceneMatch.transform.Find("stone_con/TextSun").GetComponent<Text>();
        Text moonText = sceneMatch.transform.Find("stone_con/TextMoon").GetComponent<Text>();
        Text seaText = sceneMatch.transform.Find("stone_con/TextSea").GetComponent<Text>();
        sunText.text = "<color=red>0</color>/1";
        moonText.text = "<color=red>0</color>/1";
        seaText.text = "<color=red>0</color>/1";

        Text txtButtonSun = sceneMatch.transform.Find("stone_con/ButtonSunStone/Text").GetComponent<Text>();
        Text txtButtonMoon = sceneMatch.transform.Find("stone_con/ButtonMoonStone/Text").GetComponent<Text>();
        Text txtButtonSea = sceneMatch.transform.Find("stone_con/ButtonSeaStone/Text").GetComponent<Text>();

        Button btnSun = sceneMatch.transform.Find("stone_con/ButtonSunStone").GetComponent<Button>();
        Button btnSea = sceneMatch.transform.Find("stone_con/ButtonSeaStone").GetComponent<Button>();
        Button btnMoon = sceneMatch.transform.Find("stone_con/ButtonMoonStone").GetComponent<Button>();

        btnSun.gameObject.SetActive(true);
        btnSea.gameObject.SetActive(true);
        btnMoon.gameObject.SetActive(true);


        txtButtonSun.text = "Add +1";
        txtButtonSea.text = "Add +1";
        txtButtonMoon.text = "Add +1";

        // Each entry holds a userid and a stone. Any stone value other than the three handled
        // cases is ignored.
        for (int i = 0; i < mData.Count; i++) {
            JsonData getdt = mData[i];
            string userid = getdt["userid"].ToString();
            switch (getdt["stone"].ToString()) {
                case "i_sunstone":
                    txtButtonSun.text = "Added";
                    sunText.text = "1/1";

                    // When the current user added this stone, the other two stone buttons are
                    // hidden. Only the added stone's button stays visible, now reading "Added".
                    if (userid.Equals(uid)) {
                        btnSea.gameObject.SetActive(false);
                        btnMoon.gameObject.SetActive(false);
                    }
                    break;
                case "i_seastone":
                    txtButtonSea.text = "Added";
                    seaText.text = "1/1";
                    if (userid.Equals(uid)) {
                        btnSun.gameObject.SetActive(false);
                        btnMoon.gameObject.SetActive(false);
                    }
                    break;
                case "i_moonstone":
                    txtButtonMoon.text = "Added";
                    moonText.text = "1/1";
                    if (userid.Equals(uid)) {
                        btnSun.gameObject.SetActive(false);
                        btnSea.gameObject.SetActive(false);
                    }
                    break;
             
            }
        }

    }

    /// <summary>
    /// Sends passId as the "stone" field of the add request.
    /// </summary>
    public void AddStone(string passId) {
        StartCoroutine(DoAddStone(passId));
    }

    IEnumerator DoAddStone(string pid) {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/dk_add.php";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        // Uses the match_id kept from the last successful check. Before any success this is an
        // empty string.
        form.AddField("match_id", match_id);
        form.AddField("stone", pid);
        // Unlike the check request, this one always shows a spinner.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        bool isSuccss = false;
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        } else {
            string result = www1.downloadHandler.text;
            JsonData data = null;
            try {
                data = JsonMapper.ToObject(result);
                if (FMessageBox.mb.JsonDataContainsKey(data, "error")) {
                    switch ((string)data["error"]) {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(result);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                            break;
                        case "server_error":
                            string message_title = data["s_title"].ToString();
                            string message_text = data["s_text"].ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(message_title, message_text, passCanvas, null);
                            break;
                        case "success":
                            isSuccss = true;
                            break;
                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, null);
                            break;
                    }
                }
            }
            catch (System.Exception e) {
                FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                Debug.Log("expection: " + e.ToString());
            }

            // On success the panel refreshes through DoREload, which runs a new check and briefly
            // hides the reload button. On any failure the panel is left as it was.
            if (isSuccss) {
                DoREload();
            }

        }
    }


}
