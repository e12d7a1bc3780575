/*
 * Builds the mission selection screen from a server-side mission list. Start fetches the list in a
 * coroutine, processData checks the reply for an error key, and processListData turns each JSON
 * entry into a MissionData record before SetupMissions paints the buttons. arrayButtons and
 * arrayMissionData are paired by index, so the list must hold at least as many records as there
 * are buttons. DoMission hands the chosen mission to the play scene through static PlayerStatus
 * fields. The scroll position is written to PlayerPrefs in OnDestroy and read back in Start.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class _MissionChoose : MonoBehaviour
{
    /// <summary>
    /// Canvas that the spinner and the message boxes are parented to.
    /// </summary>
    public GameObject passCanvas;
    /// <summary>
    /// One button per mission, in mission order. Button i is drawn from arrayMissionData[i], and
    /// every tenth button counted from 1 gets boss sprites.
    /// </summary>
    public List<GameObject> arrayButtons = new List<GameObject>();
    /// <summary>
    /// Cleared at the start of each fetch and filled by processListData.
    /// </summary>
    private List<MissionData> arrayMissionData = new List<MissionData>();
    public ScrollRect myScrollRect;
    /// <summary>
    /// Kept current by onScrollChange and saved under "cur_pos" when the object is destroyed.
    /// </summary>
    private float currentScroll;
    public Image mission_stage1;
    public Image mission_stage2;
    public Image mission_stage3;
    private SwitchScene switchScene;
    private _TutManager _tutorial;

    /// <summary>
    /// One mission row from the server. mission_pro and attacks are passed unchanged into the play
    /// scene by DoMission.
    /// </summary>
    private class MissionData
    {
        public int mission_num;
        public int mission_pro;
        public bool isComplete;
        public bool isCurrent;
        public int attacks;
    }

    // Use this for initialization
    private void Start()
    {
        switchScene = GetComponent<SwitchScene>();
        // A new tutorial component is added at runtime each time this screen starts.
        _tutorial = gameObject.AddComponent(typeof(_TutManager)) as _TutManager;
        FetchData();
        mission_stage1.sprite = _DataLoader.dataload.GetMissionSelectScreenBgs(1);
        mission_stage2.sprite = _DataLoader.dataload.GetMissionSelectScreenBgs(2);
        mission_stage3.sprite = _DataLoader.dataload.GetMissionSelectScreenBgs(3);
        // If the key is missing, GetFloat returns 0, which is the left edge.
        currentScroll = PlayerPrefs.GetFloat("cur_pos");
        myScrollRect.horizontalNormalizedPosition = currentScroll;
        _DataLoader.dataload.PlayMissionMusic();
        // CheckTutorialSteps ends by setting the scroll back to 0, after the restored value was
        // applied above.
        CheckTutorialSteps(1);
    }

    /// <summary>
    /// A task of "0" means no tutorial task is active. Any active task other than "mission" is run
    /// with step 0, so the step argument only reaches DoTask for the "mission" task. The scroll
    /// reset at the end happens whether or not a task runs.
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
        myScrollRect.horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Records the scroll position so that OnDestroy can persist it.
    /// </summary>
    public void onScrollChange()
    {
        currentScroll = myScrollRect.horizontalNormalizedPosition;
    }

    /// <summary>
    /// x is the 1-based button position and boss_x counts the boss slots seen so far. For example,
    /// i = 9 gives x = 10 and boss_x = 1, so boss1 sprites are used, and i = 19 gets boss2. The
    /// current mission's sprite always wins over the done or locked one. A tenth slot past the
    /// eighth boss matches no case and keeps its sprite.
    /// </summary>
    private void SetupMissions()
    {
        int x = 1;
        int boss_x = 1;

        for (int i = 0; i < arrayButtons.Count; i++)
        {
            GameObject o = arrayButtons[i];
            Image image = o.GetComponent<Image>();
            MissionData md = arrayMissionData[i];

            // The boss test uses the button position, not md.mission_num.
            if (x % 10 == 0)
            {
                switch (boss_x)
                {
                    case 1:
                        if (md.isCurrent)
                        {
                            image.sprite = PreLoadData.preData.spCurrentStage;
                        }
                        else
                        {
                            if (md.isComplete)
                            {
                                image.sprite = PreLoadData.preData.boss1Done;
                            }
                            else
                            {
                                image.sprite = PreLoadData.preData.boss1Locked;
                            }
                        }
                        break;

                    case 2:
                        if (md.isCurrent)
                        {
                            image.sprite = PreLoadData.preData.spCurrentStage;
                        }
                        else
                        {
                            if (md.isComplete)
                            {
                                image.sprite = PreLoadData.preData.boss2Done;
                            }
                            else
                            {
                                image.sprite = PreLoadData.preData.boss2Locked;
                            }
                        }
                        break;

                    case 3:
                        if(md.isCurrent)
                        {
                            image.sprite = PreLoadData.preData.spCurrentStage;
                        }
                        else
                        {
                            if (md.isComplete)
                            {
                                image.sprite = PreLoadData.preData.boss3Done;
                            }
                            else
                            {
                                image.sprite = PreLoadData.preData.boss3Locked;
                            }
                        }
                        break;

                    case 4:
                        if (md.isCurrent)
                        {
                            image.sprite = PreLoadData.preData.spCurrentStage;
                        }
                        else
                        {
                            if (md.isComplete)
                            {
                                image.sprite = PreLoadData.preData.boss4Done;
                            }
                            else
                            {
                                image.sprite = PreLoadData.preData.boss4Locked;
                            }
                        }
                        break;

                    case 5:
                        if (md.isCurrent)
                        {
                            image.sprite = PreLoadData.preData.spCurrentStage;
                        }
                        else
                        {
                            if (md.isComplete)
                            {
                                image.sprite = PreLoadData.preData.boss5Done;
                            }
                            else
                            {
                                image.sprite = PreLoadData.preData.boss5Locked;
                            }
                        }
                        break;

                    case 6:
                        if (md.isCurrent)
                        {
                            image.sprite = PreLoadData.preData.spCurrentStage;
                        }
                        else
                        {
                            if (md.isComplete)
                            {
                                image.sprite = PreLoadData.preData.boss6Done;
                            }
                            else
                            {
                                image.sprite = PreLoadData.preData.boss6Locked;
                            }
                        }
                        break;

                    case 7:
                        if (md.isCurrent)
                        {
                            image.sprite = PreLoadData.preData.spCurrentStage;
                        }
                        else
                        {
                            if (md.isComplete)
                            {
                                image.sprite = PreLoadData.preData.boss7Done;
                            }
                            else
                            {
                                image.sprite = PreLoadData.preData.boss7Locked;
                            }
                        }
                        break;

                    case 8:
                        if (md.isCurrent)
                        {
                            image.sprite = PreLoadData.preData.spCurrentStage;
                        }
                        else
                        {
                            if (md.isComplete)
                            {
                                image.sprite = PreLoadData.preData.boss8Done;
                            }
                            else
                            {
                                image.sprite = PreLoadData.preData.boss8Locked;
                            }
                        }
                        break;
                }
                // Advances only on boss slots, so the next multiple of ten maps to the next boss
                // sprite pair.
                boss_x++;
            }
            else
            {
                if (md.isCurrent)
                {
                    image.sprite = PreLoadData.preData.spCurrentStage;
                }
                else
                {
                    if (md.isComplete)
                    {
                        image.sprite = PreLoadData.preData.spCompleted;
                    }
                    else
                    {
                        image.sprite = PreLoadData.preData.spUnCompleted;
                    }
                }
            }
            x++;
        }
    }

    /// <summary>
    /// Asks a PlayerServerDataLoad on the same object to reload the player's data. A missing
    /// component or an exception is only logged.
    /// </summary>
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
        catch (Exception ex)
        { 
            Debug.Log(string.Empty + ex);
        }
    }

    public void FetchData()
    {
        StartCoroutine(GetMissionData());
    }

    /// <summary>
    /// Sends a GET request with userid and token in the query string, showing a spinner while it
    /// runs. A transport error is handed to OnHostError and the coroutine stops. Otherwise the body
    /// text goes to processData.
    /// </summary>
    IEnumerator GetMissionData()
    {
        // Cleared before the request so that a second fetch does not append to the old list.
        arrayMissionData.Clear();

        string puid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string ptoken = FastDataManager.fastData.SESSION;
       
        string _host = "/secure_api/themission/view_missions.php?";
        string ourPostData = FastLinks.fastLink.HOST +
            _host + "showfriends=true"
              + "&" +
              "userid=" +
              puid +
              "&" +
              "token=" +
              ptoken;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);//show spinner

        UnityWebRequest www = UnityWebRequest.Get(ourPostData);
        // UnityWebRequest.timeout is measured in seconds.
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();

        // The spinner is closed before the result is checked, so both the error path and the
        // success path remove it.
        FMessageBox.mb.EndSpinner(ob_spinner);//end spinner

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        else
        {
            string postdata = www.downloadHandler.text;
            processData(postdata);
        }
    }

    /// <summary>
    /// A reply object that has an "error" key is treated as a failure and is routed by its code.
    /// "server_error" shows the server's own s_title and s_text. Any other code, and any parsing
    /// exception, shows the generic host error box. Only a reply without an "error" key sets
    /// isSuccess.
    /// </summary>
    private void processData(string pJsonData)
    {
        string errorServer = "server_error", errorInvaildUser = "invaild_user",
                errorNoAccess = "no_access";
        JsonData mData = null;
        bool isSuccess = false;
        try
        {
            mData = JsonMapper.ToObject(pJsonData);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string err = (string)mData["error"];
                if (err == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }

                else if (err == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }

                else if(err == errorServer)
                {
                    string title = mData["s_title"].ToString();
                    string body = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }

                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }

            //is it the response we exprect?
            else
            {
                isSuccess = true;
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("expection: " + ex);
        }

        // This runs outside the try block, so exceptions raised while building the list are not
        // caught here.
        if (isSuccess)
        {
            processListData(mData);
        }
    }

    /// <summary>
    /// Expects a JSON array. Each field goes through ToString before being parsed, so both native
    /// values and strings are accepted. bool.Parse ignores case, so "True" and "true" both work. A
    /// missing key or an unparsable value throws.
    /// </summary>
    void processListData(JsonData mData)
    {
        for(int i = 0; i < mData.Count; i++)
        {
            MissionData d = new MissionData();
            int mNum = int.Parse(mData[i]["mission_num"].ToString());
            int mPro = int.Parse(mData[i]["mission_pro"].ToString());
            bool isCom = bool.Parse(mData[i]["isCom"].ToString());
            bool isCur = bool.Parse(mData[i]["isCurrent"].ToString());
            int attacks = int.Parse(mData[i]["attacks"].ToString());
            d.isComplete = isCom;
            d.isCurrent = isCur;
            d.mission_num = mNum;
            d.mission_pro = mPro;
            d.attacks = attacks;
            arrayMissionData.Add(d);
        }

        // The buttons are painted only once the whole list has been read.
        SetupMissions();
    }

    /// <summary>
    /// Looks up the record whose mission_num matches. A match that is neither complete nor current
    /// is locked, and the method returns right away. If nothing matches, the method also returns.
    /// Otherwise it stores the mission in PlayerStatus and opens the boss scene or the normal
    /// scene.
    /// </summary>
    public void DoMission(int pMissionNumber)
    {
        MissionData md = null;

        for (int i = 0; i < this.arrayMissionData.Count; i++)
        {
            MissionData d = this.arrayMissionData[i];

            if (d.mission_num == pMissionNumber)
            {
                md = d;

                if ((!d.isComplete) && (!d.isCurrent))
                {
                    return;
                }
            }
        }

        if (md == null)
        {
            return;
        }

        // These static fields carry the mission into the play scene, which reads mWorld,
        // mMissionCurrentProgress and mAttacks in its Start.
        PlayerStatus.mMission = pMissionNumber;
        int world = missionWorld(pMissionNumber);
        PlayerStatus.mWorld = world;
        PlayerStatus.mMissionCurrentProgress = md.mission_pro;
        PlayerStatus.mAttacks = md.attacks;

        // Every tenth mission is a boss. For example, 20 % 10f = 0 opens MissionPlayBoss, while 23
        // gives 3 and opens MissionPlay.
        float mod = pMissionNumber % 10f;

        if (mod == 0f)//if boss
        {
            switchScene.OpenScene("MissionPlayBoss");
        }
        else
        {
            switchScene.OpenScene("MissionPlay");
        }
    }

    /// <summary>
    /// Ten missions make up a world: 1–10 maps to 1, 11–20 to 2, and so on up to 71–80, which maps
    /// to 8. For example, 35 maps to world 4. Numbers of 0 or less, and numbers above 80, return 0.
    /// </summary>
    private int missionWorld(int mission_num)
    {
        if ((mission_num > 0) && (mission_num <= 10))
        {
            return 1;
        }
        else if ((mission_num > 10) && (mission_num <= 20))
        {
            return 2;
        }
        else if ((mission_num > 20) && (mission_num <= 30))
        {
            return 3;
        }
        else if ((mission_num > 30) && (mission_num <= 40))
        {
            return 4;
        }
        else if ((mission_num > 40) && (mission_num <= 50))
        {
            return 5;
        }
        else if ((mission_num > 50) && (mission_num <= 60))
        {
            return 6;
        }
        else if ((mission_num > 60) && (mission_num <= 70))
        {
            return 7;
        }
        else if ((mission_num > 70) && (mission_num <= 80))
        {
            return 8;
        }

        return 0;
    }

    /// <summary>
    /// Saves the last recorded scroll position for the next visit, then unloads assets that are no
    /// longer referenced.
    /// </summary>
    private void OnDestroy()
    {
        PlayerPrefs.SetFloat("cur_pos", currentScroll);
        Debug.Log("on destory, _missionChoose.cs");
        Resources.UnloadUnusedAssets();
    }
}
