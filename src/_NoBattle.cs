/*
 * Shows the result of the guild's last battle and counts down to the next one. Start checks its
 * required references, hides the three result panels, starts CountCd once per second and fetches
 * the result. processData then either marks that no battle is active, switches scene, or fills the
 * panels, reward and times and stores the countdown in time_next. CountCd lowers time_next,
 * refetches once around 45 or 30 seconds while the last reply is flagged valid, and writes the
 * remaining time. The isNoBattle and isDataVaild flags are the state shared between the reply
 * handler and the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;


    public class _NoBattle : MonoBehaviour
    {

        public GameObject ui_won;
        public GameObject ui_lost;
        public GameObject ui_draw;
        public GameObject passCanvas;

        public TextMeshProUGUI txtNextBattleTime;
        public TextMeshProUGUI txtReward;
    public TextMeshProUGUI txtGuildTimes;

    public TextMeshProUGUI txtServerTime;
    public TextMeshProUGUI txtPlayer;
    public TextMeshProUGUI txtEnemy;
        public GameObject rewardPop;

        /// <summary>
        /// Seconds until the next battle; set from next_battle and lowered by one on each CountCd
        /// call.
        /// </summary>
        long time_next = 0;
        /// <summary>
        /// Set when a reply gives a positive countdown and cleared by the first timed refetch
        /// check, so each reply triggers at most one timed refetch.
        /// </summary>
        bool isDataVaild = false;
        /// <summary>
        /// Nothing here resets it, so once set, CountCd does nothing for the rest of this
        /// component's life.
        /// </summary>
        bool isNoBattle = false;
        TimeHelper timerHelper;
        SwitchScene switchScene;
		
		float rowH = 172f;



        // Use this for initialization
        void Start()
        {
        // Eight references are checked here; txtPlayer and txtEnemy are first used inside
        // processData's try block, so a missing one shows the generic host error there.
        if(txtGuildTimes == null)
        {
            throw new Exception("txtGuildTimes can't be null");
        }
        
        if(txtServerTime == null)
        {
            throw new Exception("txtServerTime can't be null");
        }
            if (rewardPop == null)
            {
                throw new Exception("rewardPop can't be null");
            }

            if (txtReward == null)
            {
                throw new Exception("txtReward can't be null");
            }
            if (ui_won == null)
            {
                throw new Exception("ui_won can't be null");
            }

            if (ui_lost == null)
            {
                throw new Exception("ui_lost can't be null");
            }

            if (ui_draw == null)
            {
                throw new Exception("ui_draw can't be null");

            }

            if (txtNextBattleTime == null)
            {
                throw new Exception("txtNextBattleTime can't be null");

            }

            timerHelper = new TimeHelper();
            switchScene = GetComponent<SwitchScene>();

            ui_won.SetActive(false);
            ui_lost.SetActive(false);
            ui_draw.SetActive(false);

            // rewardPop starts visible, and a successful reply shows it again.
            rewardPop.SetActive(true);

            // Ticks every second, decrementing one second per tick.
            InvokeRepeating("CountCd", 0.0f, 1.0f);
            // CountCd starts before this request returns. While time_next is still 0, its ticks
            // only clear the countdown text, since isDataVaild is false and no refetch can fire.
            Fetchdata();

            _DataLoader.dataload.PlayBattleEndMusic();
        }

        public void GoLog()
        {
            switchScene.OpenScene("sceneBattleLog");
        }


        public void Fetchdata()
        {
            StartCoroutine(GetData());
        }

        IEnumerator GetData()
        {
            // get the data from the server first

            string uid = "" + FastDataManager.fastData.USERGAMEID;
            string token = FastDataManager.fastData.SESSION;


            string host = "/secure_api/thebattle/view_win_lose.php?";
            string hostPath = FastLinks.fastLink.HOST + host + "cmd=true"+"&userid="+ uid+"&token="+token;

            var ob_spinner = FMessageBox.mb.ShowSpinner(this.passCanvas);

            UnityWebRequest www2 = UnityWebRequest.Get(hostPath);
            www2.timeout = PlayerStatus.TIMEOUT;
            yield return www2.Send();

            // The spinner is closed before the error check, so both outcomes remove it.
            FMessageBox.mb.EndSpinner(ob_spinner);

            if (www2.isError)
            {
            GameOffManage.gamemanage.OnHostError();

                yield break;
            }

            var receive = www2.downloadHandler.text;
            processData(receive);
        }

        void processData(string pJsonData)
        {
            string ErrorServerError = "server_error";
            string ErrorInvalidUser = "invaild_user";
            string ErrorNoAccess = "no_access";
            string Success = "success";
            string NoBattle = "no_battle";


            JsonData mData = null;

            try
            {
                mData = JsonMapper.ToObject(pJsonData);


                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string e = (string)mData["error"];

                    if (e == ErrorInvalidUser)
                    {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                        return;
                    }
                    else if (e == NoBattle)
                    {


                        // This stops CountCd for good, so the countdown text keeps the message set
                        // below.
                        isNoBattle = true;
                        txtNextBattleTime.text = "No battle active for this guild, please wait for next battle.";


                    string hmT = string.Empty + mData["is_cot"];
                    string myServerTime = string.Empty + mData["server_time"];
                    string times = string.Empty + mData["times"];
                    txtGuildTimes.text = "" + times;

                    // This is a substring test, so any is_cot text containing the digit 1, such as
                    // 1 or 10, switches to sceneEventCot.
                    if (hmT.Contains("1"))
                    {
                        switchScene.OpenScene("sceneEventCot");
                        return;
                    }




                    return;
                    }
                    else if (e == ErrorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(
                            DataErrors.dataError.ErrorNoAccessTitle,
                            DataErrors.dataError.ErrorNoAccessBody,
                            this.passCanvas, null);

                        return;
                    }
                    else if (e == ErrorServerError)
                    {
                        string title = mData["s_title"].ToString();
                        string body = mData["s_text"].ToString();

                        FMessageBox.mb.Show_MessageBoxInfo(title, body, this.passCanvas, null);
                        return;
                    }
                    else if (e == Success)
                    {
                       
                        string wo = string.Empty + mData["won"];

                    string p = string.Empty + mData["player"];
                    string en = string.Empty + mData["enemy"];

                    txtPlayer.text = "" + p;
                    txtEnemy.text = "" + en;




                        // The three checks run in order, and each later match overrides an earlier
                        // one. A won value of 12 ends up showing the lost panel, and a value
                        // containing none of the digits leaves the panels as they were.
                        if (wo.Contains("1"))
                        {
                            ui_won.SetActive(true);
                            ui_lost.SetActive(false);
                            ui_draw.SetActive(false);

                        }

                        if (wo.Contains("2"))
                        {
                            ui_lost.SetActive(true);
                            ui_won.SetActive(false);
                            ui_draw.SetActive(false);
                        }


                        if (wo.Contains("3"))
                        {
                            ui_draw.SetActive(true);
                            ui_won.SetActive(false);
                            ui_lost.SetActive(false);
                        }

                        string timeNext = string.Empty + mData["next_battle"];
                        // long.Parse throws on a missing or non-numeric next_battle; the catch
                        // then shows the host error, while the panels and names already set
                        // remain.
                        time_next = long.Parse(timeNext);
                        // The countdown is also stored in the shared PlayerStatus.TIME_TIL_BATTLE.
                        PlayerStatus.TIME_TIL_BATTLE = time_next;

                        string reward = string.Empty + mData["reward"];
                        txtReward.text = reward;

                        rewardPop.SetActive(true);


                    string hmX = string.Empty + mData["server_time"];
                    string ss_Time = string.Empty + mData["server_time_n"];

                    string times = string.Empty + mData["times"];
                    txtGuildTimes.text = "" + times;

                    // server_time_n is displayed exactly as received.
                    txtServerTime.text = ss_Time;

                    // A reply with under 71 seconds left opens sceneHome straight away; for
                    // example, next_battle 70 switches, while 300 stays and starts the countdown.
                    if (time_next < 71)
                        {
                            switchScene.OpenScene("sceneHome");
                        }

                        if (time_next > 0)
                        {
                            isDataVaild = true;
                        }


                        return;

                    }


                    // Reached only for an error value outside the handled ones.
                    FMessageBox.mb.Show_MessageBoxInfo(
                            DataErrors.dataError.ErrorHostTitle,
                            DataErrors.dataError.ErrorHostBody,
                            this.passCanvas, null);
                }
            }
            catch (Exception ex)
            {
                FMessageBox.mb.Show_MessageBoxInfo(
                    DataErrors.dataError.ErrorHostTitle,
                    DataErrors.dataError.ErrorHostBody,
                    this.passCanvas, null);

                Debug.Log("expection: " + ex.ToString());
            }
        }

        void CountCd()
        {
            if (isNoBattle)
            {
                return;
            }

            // Starting from 300, the text shows TimeHelper output down to 60 and the one-minute
            // message from 59. A refetch happens at 45 if the flag is set, and the text is empty
            // at 0, where the value is held.
            time_next--;
            if (time_next <= 0)
            {
                time_next = 0;
            }

            // Exact comparison, reached only when counting down through 45; the check for 30 or
            // less covers countdowns that never land on 45.
            if (time_next == 45)
            {
                if(isDataVaild)
                {
                    Fetchdata();
                }
                
                isDataVaild = false;
            }


        if (time_next <= 30)
        {
            if (isDataVaild)
            {
                Fetchdata();
            }

            isDataVaild = false;
        }
        
        // 0 secs left to fight
        if (time_next <= 0)
            {
                txtNextBattleTime.text = string.Empty;
                return;
            }

        if (time_next < 60)
        {
            txtNextBattleTime.text = "Next Battle starts within one minutes, please visit battle page";
            return;
        }

        // From 60 seconds up, the remaining time is formatted by TimeHelper.
        string next = timerHelper.GetTimeLeft(time_next);
            txtNextBattleTime.text = "Next Battle in: "+ next;
        }

    }
