/*
 * Runs a battle royal event screen. Start posts the session token and user id to a view endpoint,
 * and processData turns the JSON reply into guild rank rows, reward text, the claim button state
 * and countdown settings. A one-second repeating CountCd counts down the timeleft field that
 * processData last stored, and only while the server asked for a countdown. Claiming posts to a
 * second endpoint; when the reply reports success, the view data is fetched again so the list,
 * reward and buttons refresh. Clicking a rank row opens a member popup for that guild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;

public class _EventRoyalHome : MonoBehaviour
{
    public GameObject passTabHome;
    public GameObject passTabRank;
    public GameObject passRewardPopup;
    public static string RANKLIST;

    public GameObject passRankRowDesign;
    public RectTransform passScoll;
    public GameObject passGuildMemberPrefab;
    public GameObject passCanvas;

    /// <summary>
    /// Prefix for the countdown text; processData replaces it with event_data "msg".
    /// </summary>
    private string time_msg = "Event: ";
    /// <summary>
    /// Gates CountCd. It is false until a reply with show_count 1 arrives, so ticks that run before
    /// then do nothing.
    /// </summary>
    private bool isShowCount;////switch
    private bool isActive;
    /// <summary>
    /// Remaining count, decremented by CountCd and overwritten from the server on each successful
    /// fetch.
    /// </summary>
    private long timeleft;

    /// <summary>
    /// Rows built by LoadRankList, kept so that the next load can destroy them first; without this,
    /// every refetch after a claim would append a second copy of the list.
    /// </summary>
    private List<GameObject> listItems = new List<GameObject>();
    private float rowH = 230.0f;

    public TextMeshProUGUI txtTimeLeft;
    public TextMeshProUGUI txtReward;
    public TextMeshProUGUI txtOwnRank;////own guild rank
    public TextMeshProUGUI txtPrizeInfo;
    public Button btnClaim;
    public Button btnClaimGray;

    private TimeHelper tm;
    private SwitchScene switchScene;

    public Sprite rankGold;
    public Sprite rankSilver;
    public Sprite rankBrozne;
    public Sprite rankDefault;

    // Use this for initialization
    void Start()
    {
        tm = new TimeHelper();
        switchScene = GetComponent<SwitchScene>();
        // The row design is only a template for Instantiate; each clone is activated on its own,
        // so the template stays hidden.
        passRankRowDesign.SetActive(false);

        // Starts ticking at once; early ticks return because isShowCount is still false.
        InvokeRepeating("CountCd", 0.0f, 1.0f);

        GetRoyalData();

        // This runs before the coroutine resumes, since the request yields first, so processData
        // later decides which of the two claim buttons is shown.
        btnClaimGray.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region reward view
    public void ShowRewardPop()
    {
        passRewardPopup.SetActive(true);
    }

    public void HideRewardPop()
    {
        passRewardPopup.SetActive(false);
    }
    #endregion

    #region royal request data to server
    public void GetRoyalData()
    {
        StartCoroutine(fetchRoyalData());
    }

    private IEnumerator fetchRoyalData()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/battle_royal/view_royal_data.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("userid", uid);

        // The spinner is removed once the request finishes, on both the error and success paths.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        // A failed request goes to the shared host-error handler; otherwise the body text is
        // parsed.
        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonData = www.downloadHandler.text;
            processData(jsonData);
        }
    }

    /// <summary>
    /// Dispatches on an "error" key, otherwise applies rank, reward and event data in that order. A
    /// missing key or non-numeric field throws into the catch, which shows the generic host error,
    /// but the UI updates made before the throw stay in place.
    /// </summary>
    private void processData(string pJsonData)
    {
        string strInvalid = "invaild_user";
        string strNoaccess = "no_access";
       
        JsonData json = null;

        try
        {
            json = JsonMapper.ToObject(pJsonData);

            if (FMessageBox.mb.JsonDataContainsKey(json, "error"))
            {
                string strErr = (string)json["error"];

                if (strErr == strInvalid)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (strErr == strNoaccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,
                                                    DataErrors.dataError.ErrorNoAccessBody, passCanvas);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
                    DataErrors.dataError.ErrorHostBody, passCanvas);
                }
            }
            else
            {
                JsonData rankData = json["rank_data"];
                JsonData rewardData = json["reward_data"];
                JsonData eventData = json["event_data"];

                LoadRankList(rankData);

                string strReward = rewardData["reward_info"].ToString();
                txtReward.text = "" + strReward;

                // A show_claim of 1 shows the active button. Any other number, such as 0, shows
                // only the gray one.
                int isShowClaim = int.Parse(rewardData["show_claim"].ToString());
                btnClaim.gameObject.SetActive(isShowClaim == 1);
                btnClaimGray.gameObject.SetActive(isShowClaim != 1);

                time_msg = eventData["msg"].ToString();
                // These locals shadow the fields of the same name, which is why the fields are
                // assigned through this below.
                int isShowCount = int.Parse(eventData["show_count"].ToString());
                long timeleft = long.Parse(eventData["timeleft"].ToString());
                string prize_info = eventData["prize_info"].ToString();
                txtPrizeInfo.text = prize_info;

                if (isShowCount == 1)
                {
                    this.isShowCount = true;
                }
                else
                {
                    this.isShowCount = false;
                }

                // Resynchronises the countdown with the server on every fetch, including the
                // refetch after a claim.
                this.timeleft = timeleft;
            }
        }
        catch (Exception pe)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
                                    DataErrors.dataError.ErrorHostBody, passCanvas);
            Debug.Log("expection: " + pe.ToString());
        }
    }
    #endregion

    //load ranks you can scroll means it will add gameobject for each count search for ScrollView how to work
    //load other guild members pop when click on a rank
    #region for load ranklist and show guild members
    private void LoadRankList(JsonData mData)
    {
        foreach (GameObject go in listItems)
        {
            GameObject.Destroy(go);
        }
        listItems.Clear();

        for (int i = 0; i < mData.Count; ++i)
        {
            GameObject goRow = Instantiate(passRankRowDesign) as GameObject;
            goRow.SetActive(true);

            TextMeshProUGUI txtName = null;
            TextMeshProUGUI txtRank = null;
            TextMeshProUGUI txtInfo = null;
            TextMeshProUGUI txtNormalrank = null;
            Image rankIcon = null;
            Image guildIcon = null;
            Button btnView = null;

            try
            {
                ////find objects in view
                txtName = goRow.transform.Find("TextName").GetComponent<TextMeshProUGUI>();
                txtRank = goRow.transform.Find("TextRank").GetComponent<TextMeshProUGUI>();
                txtNormalrank = goRow.transform.Find("TextRankNormal").GetComponent<TextMeshProUGUI>();
                txtInfo = goRow.transform.Find("TextInfo").GetComponent<TextMeshProUGUI>();
                rankIcon = goRow.transform.Find("rankIcon").GetComponent<Image>();
                guildIcon = goRow.transform.Find("icon").GetComponent<Image>();
                btnView = goRow.GetComponent<Button>();

            }
            catch (Exception pe)
            {
                Debug.Log("Failed to get some text objects!" + pe.ToString());
                throw new Exception("Trying to find objects not inside the view");
            }

            // Both rank fields are cleared so that only the one chosen below shows a number.
            txtRank.text = "";
            txtNormalrank.text = "";

            // A per-iteration local, so each row's click handler keeps its own guild id.
            string guild_id = "" + mData[i]["guild_id"];
            int rank = int.Parse(mData[i]["rank"].ToString());
            txtName.text = "" + mData[i]["guild_name"];
            txtInfo.text = "" + mData[i]["points"];

            // Only a row flagged own sets txtOwnRank; if no row is flagged, the text keeps
            // whatever it held before.
            int isOwnGuild = int.Parse("" + mData[i]["own"]);
            int iconid = int.Parse(mData[i]["icon_id"].ToString());

            if (isOwnGuild == 1)
            {
                txtOwnRank.text = "You Ranked " + rank;
            }

            // Ranks 1 to 3 get a medal sprite with the number in TextRank. For example, rank 5
            // gets rankDefault with "5" in TextRankNormal, while TextRank stays empty.
            if (rank == 1)
            {
                rankIcon.sprite = rankGold;
                txtRank.text = "" + rank;
            }
            else if (rank == 2)
            {
                rankIcon.sprite = rankSilver;
                txtRank.text = "" + rank;
            }
            else if (rank == 3)
            {
                rankIcon.sprite = rankBrozne;
                txtRank.text = "" + rank;
            }
            else
            {
                rankIcon.sprite = rankDefault;
                txtNormalrank.text = "" + rank;
            }

            // Null means no sprite exists at that Resources path, and then the guild icon is
            // hidden instead of left blank.
            Sprite icn = GetIconSprite(iconid);
            if(icn != null)
            {
                guildIcon.sprite = icn;
            }
            else
            {
                guildIcon.gameObject.SetActive(false);
            }

            // Clears runtime listeners so the row calls only ShowGuildMembers for its own guild.
            btnView.onClick.RemoveAllListeners();
            btnView.onClick.AddListener(() =>
            {////show all members
                ShowGuildMembers(guild_id);
            });

            // Passing false keeps the row's local layout as designed instead of preserving its
            // world position under the scroll content.
            goRow.transform.SetParent(passScoll.transform, false);
            listItems.Add(goRow);
        }
    }

    /// <summary>
    /// Each call creates a new popup under the canvas and hands it the guild id, so repeated clicks
    /// stack separate popups.
    /// </summary>
    public void ShowGuildMembers(string pid)
    {
        GameObject goGuldMember = Instantiate(passGuildMemberPrefab) as GameObject;
        goGuldMember.SetActive(true);
        _FactionOtherMembers factionMemberScript = goGuldMember.GetComponent<_FactionOtherMembers>();
        goGuldMember.transform.SetParent(passCanvas.transform, false);
        factionMemberScript.ViewGuildMembersBegin(pid);
    }

    /// <summary>
    /// Loads from Resources by id: icon_id 7 becomes "FactionIcons/7".
    /// </summary>
    private Sprite GetIconSprite(int pid)
    {
        string m_icon = "FactionIcons/" + pid;
        Sprite icn = Resources.Load<Sprite>("" + m_icon);
        return icn;
    }
    #endregion

    #region for reward claim
    public void ClaimReward()
    {
        StartCoroutine(DoClaimReward());
    }

    /// <summary>
    /// Uses the same request and spinner pattern as fetchRoyalData. Here a successful claim also
    /// arrives in the "error" field, as the value "success". A reply with no error key shows no
    /// message and does not refresh.
    /// </summary>
    private IEnumerator DoClaimReward()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/battle_royal/claim_royal_rewards.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("userid", uid);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonData = www.downloadHandler.text;
            string strInvalid = "invaild_user";
            string strNoaccess = "no_access";
            string success = "success";
            string server_error = "server_error";

            JsonData json = null;

            try
            {
                json = JsonMapper.ToObject(jsonData);
                if (FMessageBox.mb.JsonDataContainsKey(json, "error"))
                {
                    string strErr = (string)json["error"];

                    if (strErr == strInvalid)
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(jsonData);
                    }
                    else if (strErr == server_error)
                    {
                        // Server errors carry their own title and body, shown as they are instead
                        // of the shared texts.
                        string s_title = json["s_title"].ToString();
                        string s_text = json["s_text"].ToString();
                        FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas);
                    }
                    else if (strErr == strNoaccess)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle,
                                                        DataErrors.dataError.ErrorNoAccessBody, passCanvas);
                    }
                    else if (strErr == success)
                    {
                        string msg = json["msg"].ToString();

                        FMessageBox.mb.Show_MessageBoxInfo("Reward", "" + msg, passCanvas);
                        // Refetches so that the reward text, claim buttons and rank list show the
                        // state after the claim.
                        GetRoyalData();
                    }
                    else
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
                        DataErrors.dataError.ErrorHostBody, passCanvas);
                    }
                }
            }
            catch (Exception pe)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
                                        DataErrors.dataError.ErrorHostBody, passCanvas);
                Debug.Log("expection: " + pe.ToString());
            }
        }
    }
    #endregion

    /// <summary>
    /// Invoked once a second from Start. For example, a timeleft of 3 shows the formatted time for
    /// 2 and then 1, and on the next tick reads "Event Active".
    /// </summary>
    private void CountCd()
    {
        if (!isShowCount)
        {
            return;
        }

        // The counter is decremented once per CountCd call, one call a second.
        timeleft = timeleft - 1;

        // Clamps at zero so that later ticks cannot drive the counter negative.
        if (timeleft <= 0)
        {
            timeleft = 0;
        }

        // Once the counter is at zero, the fixed text replaces the formatted time and the method
        // returns early.
        if (timeleft <= 0)
        {
            txtTimeLeft.text = "Event Active";
            return;
        }

        // The TimeHelper formats the remaining count, which is appended to the message that the
        // server supplied.
        string result = tm.GetTimeLeft(timeleft);
        txtTimeLeft.text = time_msg + "" + result;
    }
}
