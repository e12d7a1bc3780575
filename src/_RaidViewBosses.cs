/*
 * Drives the raid event screen that lists the player's raid bosses and incoming aid requests.
 * FetchBosses or ReloadBosses start a coroutine that posts the session credentials to the server,
 * then processData routes the JSON by its error field; on success the data array feeds
 * processListData, which builds boss rows, and the aid_data array feeds proHelpData, which builds
 * invite rows with accept buttons. Accepting an invite asks for confirmation, posts to a second
 * endpoint, and on success stores the boss uid in PlayerStatus before switching scene. The
 * listItems and listItemsAid lists own the spawned rows so each refresh can destroy them, and
 * hasBoss, set while building rows, gates ShowQuestScreen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class _RaidViewBosses : MonoBehaviour {
    /// <summary>
    /// Parent for boss rows; clones are attached with worldPositionStays false so they take this
    /// layout's local space.
    /// </summary>
    public RectTransform scrollBody;
    public RectTransform scrollBodyAid;
    /// <summary>
    /// Template row cloned once per boss; Start hides it so only the clones are visible.
    /// </summary>
    public GameObject passBossUi;
    /// <summary>
    /// Template cloned per aid request; proHelpData expects children named ButtonAccept,
    /// _PlayerName/Text, _BossNAme/Text and icon on it.
    /// </summary>
    public GameObject passAidItem;
    public GameObject passCanvas;
    public GameObject sceneEventStart;
    /// <summary>
    /// Badge whose child Text shows how many aid requests arrived; hidden when the server reports
    /// none.
    /// </summary>
    public GameObject aidCounterUi;
    public GameObject NoBossesUi;
    public GameObject aidNoInvites;
    public GameObject sceneAidRequests;
    /// <summary>
    /// Set true when any listed boss has an own value containing 1; ShowQuestScreen refuses to open
    /// quests while it is set.
    /// </summary>
    bool hasBoss;
    private SwitchScene switchScene;
    /// <summary>
    /// Rows spawned by processListData, kept so the next fetch can destroy them before building new
    /// ones.
    /// </summary>
    List<GameObject> listItems = new List<GameObject>();
    List<GameObject> listItemsAid = new List<GameObject>();

    // Use this for initialization
    void Start() {
        passBossUi.SetActive(false);
        // SwitchScene must sit on the same GameObject; the error callbacks and the accept flow use
        // it to change scenes.
        switchScene = GetComponent<SwitchScene>();
    }

    public void FetchBosses() {
        StartCoroutine(GetBosses());
    }

    /// <summary>
    /// Coroutine that clears the old boss rows, posts userid and token, and hands the response text
    /// to processData. The spinner is removed before the error check so it closes on both outcomes.
    /// </summary>
    IEnumerator GetBosses() {
        //clean up items
        for (int i = 0; i < listItems.Count; i++) {
            GameObject old = listItems[i];
            Destroy(old);
        }
        listItems.Clear();
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/raid/view_all_bosses.php?";
        string pUrl = FastLinks.fastLink.HOST + (host);
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        // Yields until the request completes or reaches PlayerStatus.TIMEOUT.
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        // A transport failure stops here; nothing is rebuilt, so the boss list stays empty after
        // the cleanup above.
        if (www.isError) {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        string _json = www.downloadHandler.text;
        processData(_json);
    }
    /// <summary>
    /// Only a reply whose error field equals success reaches the list builders; a reply with no
    /// error key at all builds nothing and shows no message.
    /// </summary>
    private void processData(string pJsonData) {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        JsonData mData = null;
        bool hasOk = false;
        // Parsing and key lookups sit in the try so malformed JSON or a non-string error value
        // shows the host error box instead of ending the call with an exception.
        try {
            mData = JsonMapper.ToObject(pJsonData);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string error_str = (string)mData["error"];
                if (error_str == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (error_str == errorServer) {
                    // server_error carries its own title and text, shown with a callback that does
                    // nothing, so the player stays on this screen.
                    string s_title = mData["s_title"].ToString();
                    string s_text = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, (string a) => {
                        return;
                    });
                }
                else if (error_str == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
                else if (error_str == successSuccess) {
                    hasOk = true;
                }
                else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        }
        catch (System.Exception e) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) => {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("expection: " + e.ToString());
        }
        // Runs after the try block, so exceptions from reading data or aid_data, or from the two
        // builders, are not caught by the handler above.
        if (hasOk) {
            JsonData d = mData["data"];
            JsonData a_mData = mData["aid_data"];

            processListData(d);
            proHelpData(a_mData);
        }
    }
    /// <summary>
    /// Builds one row per boss from the data array. An object holding an error key means no bosses:
    /// the empty-state panel is shown and no rows are created.
    /// </summary>
    private void processListData(JsonData mData) {
        foreach (GameObject ob in listItems) {
            Destroy(ob);
        }
        if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
            Debug.Log("no bosses");
            if (NoBossesUi != null) {
                NoBossesUi.SetActive(true);
            }
            return;
        }
        if (NoBossesUi != null) {
            NoBossesUi.SetActive(false);
        }
        listItems.Clear();
        // mData is read as a JSON array; each element needs every key read below, or the indexer
        // throws.
        for (int i = 0; i < mData.Count; i++) {
            GameObject ob = Instantiate(passBossUi);
            ob.SetActive(true);
            _RaidBossUiScript bossUi = ob.GetComponent<_RaidBossUiScript>();

            string name = mData[i]["name"].ToString();
            string boss_uid = mData[i]["boss_uid"].ToString();
            string hp_cur = mData[i]["hp_cur"].ToString();
            string hp_max = mData[i]["hp_max"].ToString();
            string own = mData[i]["own"].ToString();
            string boss_id = mData[i]["boss_id"].ToString();
            string time_s = mData[i]["time"].ToString();
            string is_dead = mData[i]["is_dead"].ToString();
            string form = mData[i]["form"].ToString();
            Sprite icon = FastDataManager.fastData.GetBossImage(boss_id);

            // own is compared as text, so any value containing the character 1, e.g. 1 or 10,
            // marks the boss as the player's own.
            if (own.Contains("1")) {
                hasBoss = true;
            }
            // time must parse as a long; a non-numeric value throws FormatException and stops
            // building the remaining rows.
            bossUi.SetUp(icon, boss_uid, boss_id, name, long.Parse(time_s), hp_cur, hp_max, is_dead, own);
            ob.transform.SetParent(scrollBody.transform, false);
            listItems.Add(ob);
        }
    }

    public void ReloadBosses() {
        StartCoroutine(GetBosses());
    }
    /// <summary>
    /// Rebuilds the aid invite list from aid_data and sets the counter badge to the number of
    /// entries. An error key means no invites: the badge is hidden and the empty notice shown.
    /// </summary>
    private void proHelpData(JsonData mData) {
        foreach (GameObject ob in listItemsAid) {
            Destroy(ob);
        }
        listItemsAid.Clear();
        if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
            Debug.Log("no invites");
            aidCounterUi.SetActive(false);
            if (aidNoInvites != null) {
                aidNoInvites.SetActive(true);
            }
            return;
        }
        if (aidNoInvites != null) {
            aidNoInvites.SetActive(false);
        }
        aidCounterUi.SetActive(true);
        // Expects a child named Text holding a legacy UI Text component on the badge.
        Text counter = aidCounterUi.transform.Find("Text").GetComponent<Text>();
        // Shows the array length, e.g. three invites display 3.
        counter.text = "" + mData.Count;
        for (int i = 0; i < mData.Count; i++) {
            GameObject ob = Instantiate(passAidItem);
            ob.SetActive(true);

            string from_id = mData[i]["from_id"].ToString();
            string name = mData[i]["name"].ToString();
            string bossname = mData[i]["bossname"].ToString();
            string boss_id = mData[i]["boss_id"].ToString();
            string boss_uid = mData[i]["boss_uid"].ToString();

            string form = mData[i]["form"].ToString();
            Button b_accept = null;
            TextMeshProUGUI tname = null;
            TextMeshProUGUI tbossname = null;
            Image icon = null;
            // A missing child makes Find return null and the following GetComponent throw; it is
            // rethrown with a message naming the aid parse so the broken template can be traced.
            try {
                b_accept = ob.transform.Find("ButtonAccept").GetComponent<Button>();
                tname = ob.transform.Find("_PlayerName").gameObject.transform.Find("Text").GetComponent<TextMeshProUGUI>();
                tbossname = ob.transform.Find("_BossNAme").gameObject.transform.Find("Text").GetComponent<TextMeshProUGUI>();
                icon = ob.transform.Find("icon").GetComponent<Image>();
            }
            catch (System.Exception e) {
                throw new System.Exception("Some fields are missing, boss aids parse: " + e.Message);
            }
            icon.sprite = FastDataManager.fastData.GetBossImage(boss_id);
            tname.text = "" + name;
            tbossname.text = "" + bossname;

            // The lambda captures this iteration's from_id, boss_uid and ob because they are
            // declared inside the loop body; the row itself is passed so a no_boss reply can
            // remove it.
            b_accept.onClick.AddListener(() => {
                OnAcceptBoss(from_id, boss_uid, ob);
            });
            ob.transform.SetParent(scrollBodyAid.transform, false);
            listItemsAid.Add(ob);
        }
    }
    /// <summary>
    /// Nothing is sent until the player confirms; the request starts only from the confirm
    /// callback, and null is passed for the other callback.
    /// </summary>
    private void OnAcceptBoss(string from_id, string pBossuid, GameObject pOb) {
        FMessageBox.mb.Show_ConfirmMessageBox("Accept Boss Fight?", "Are you sure you want to accept this boss request and battle the boss?", passCanvas, (string s) => {
            StartCoroutine(FAcceptInvites(from_id, pBossuid, pOb));
        }, null);
    }
    /// <summary>
    /// Posts userid, token, f_id (the from_id of the invite) and b_id (the boss uid) to accept one
    /// invite, then routes the reply as processData does, with an extra no_boss case.
    /// </summary>
    IEnumerator FAcceptInvites(string from_id, string pBossuid, GameObject pOb) {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string errorNoBoss = "no_boss";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/raid/raid_accept_invite.php?";
        string pUrl = FastLinks.fastLink.HOST + (host);
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("f_id", from_id);
        form.AddField("b_id", pBossuid);
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;
        // The spinner was already closed above, so a failed request leaves no spinner behind.
        if (www.isError) {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        try {
            mData = JsonMapper.ToObject(www.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string error_str = (string)mData["error"];
                if (error_str == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                }
                else if (error_str == errorServer) {
                    string s_title = mData["s_title"].ToString();
                    string s_text = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, (string a) => {
                        return;
                    });
                }
                else if (error_str == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
                else if (error_str == errorNoBoss) {
                    // When the boss is gone, the row is removed from listItemsAid and destroyed
                    // only after the player dismisses the box.
                    FMessageBox.mb.Show_MessageBoxInfo("Failed To Accept", "This boss is no longer active, press ok to continue", passCanvas, (string a) => {
                        listItemsAid.Remove(pOb);
                        Destroy(pOb);
                    });
                }
                else if (error_str == successSuccess) {
                    // The boss uid is stored in PlayerStatus.RAIDBOSS_UID before the switch to
                    // sceneRaidBoss.
                    PlayerStatus.RAIDBOSS_UID = pBossuid;
                    switchScene.OpenScene("sceneRaidBoss");
                }
                else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        }
        catch (System.Exception e) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) => {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("err: " + e.ToString());
        }
    }


    /// <summary>
    /// Slides the panel in from x = -1000 to 0 over 0.3 s with linear easing, and starts a boss
    /// fetch immediately rather than after the tween.
    /// </summary>
    public void ShowPlayEventScene() {
        sceneEventStart.transform.localPosition = new Vector2(-1000, sceneEventStart.transform.localPosition.y);
        sceneEventStart.SetActive(true);
        sceneEventStart.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.Linear).OnComplete(() => {
            // Snaps to exactly 0 when the tween ends.
            sceneEventStart.transform.localPosition = new Vector2(0, sceneEventStart.transform.localPosition.y);
        });
        FetchBosses();
    }
    public void HidePlayEventScene() {
        // Slides out to -1000 with Ease.InBack and deactivates only when the tween finishes, so
        // the panel stays visible during the motion.
        sceneEventStart.transform.DOLocalMoveX(-1000, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
            sceneEventStart.transform.localPosition = new Vector2(-1000, sceneEventStart.transform.localPosition.y);
            sceneEventStart.SetActive(false);
        });
    }
    //aid requests
    public void ShowAidList() {
        // Mirrors ShowPlayEventScene from the right, starting at x = 1000 and sliding to 0; it
        // does not fetch, so it shows whatever proHelpData last built.
        sceneAidRequests.transform.localPosition = new Vector2(1000, sceneAidRequests.transform.localPosition.y);
        sceneAidRequests.SetActive(true);
        sceneAidRequests.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.Linear).OnComplete(() => {
            sceneAidRequests.transform.localPosition = new Vector2(0, sceneAidRequests.transform.localPosition.y);
        });
    }
    public void HideAidList() {
        // Slides back to 1000 and deactivates the panel at the end of the tween.
        sceneAidRequests.transform.DOLocalMoveX(1000, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
            sceneAidRequests.transform.localPosition = new Vector2(1000, sceneAidRequests.transform.localPosition.y);
            sceneAidRequests.SetActive(false);
        });
    }


    public void ShowQuestScreen() {
        // Quests open only while hasBoss is false, that is while no row built so far had an own
        // value containing 1; the stage number 4 is set before loading sceneEventRaidPlay.
        if (!hasBoss) {
            PlayerStatus.RAID_STAGE_NUM = 4;
            switchScene.OpenScene("sceneEventRaidPlay");
        }
        else {
            FMessageBox.mb.Show_MessageBoxInfo("Boss Active", "Please defeat the boss to do quests.", passCanvas, (string a) => {
                return;
            });
        }
    }
    private void OnDestroy() {
        Debug.Log("on destory, raid view boss.cs");
        // Frees assets no longer referenced once this screen is destroyed; the unload runs
        // asynchronously.
        Resources.UnloadUnusedAssets();
    }

}
