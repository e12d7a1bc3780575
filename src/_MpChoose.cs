/*
 * Loads the player's mission list from the server when the component starts, then lets a caller
 * start one mission by number in the "MpPlay" scene. Start caches SwitchScene and runs a coroutine
 * that sends a GET request carrying the user id and session token, shows a spinner while it waits,
 * and passes the response text to processData. processData sends an "error" reply to a login
 * handler or a message box. Otherwise processListData rebuilds arrayMissionData. DoMp searches
 * that list, so it finds a mission only after a fetch has filled it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class _MpChoose : MonoBehaviour
{
    /// <summary>
    /// Passed as the canvas argument to every spinner and message box call here.
    /// </summary>
    public GameObject passCanvas;
    private SwitchScene switchScene;
    /// <summary>
    /// Written only by processListData and read by DoMp. It is cleared at the start of each fetch,
    /// so it stays empty while a request is pending.
    /// </summary>
    private List<MissionData> arrayMissionData = new List<MissionData>();

	// Use this for initialization
    private void Start()
    {
        // Cached for DoMp, which dereferences it without a check.
        switchScene = this.GetComponent<SwitchScene>();
        ///Load Mission Data
        FetchData();
    }

    /// <summary>
    /// Any exception thrown while reloading is only logged, never rethrown.
    /// </summary>
    public void UpdateNavBar()
    {
        try
        {
            PlayerServerDataLoad pServerLoad = this.gameObject.GetComponent<PlayerServerDataLoad>();
            if(pServerLoad != null)
            {
                pServerLoad.DoLoadData();
            }
            else
            {
                Debug.Log("PlayerServerDataLoad is null");
            }

        }
        catch(System.Exception e)
        {
            Debug.Log(string.Empty + e.ToString());
        }

    }
    
    public void FetchData()
    {
        StartCoroutine(GetMissionData());
    }

    private IEnumerator GetMissionData()
    {

        // Cleared before sending, so a failed or error reply leaves an empty list rather than the
        // previous one.
        arrayMissionData.Clear();

        //Get userid and token
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        //Declare host file and query
        const string host = "/secure_api/themission/view_mp.php?";
        string pUrl = FastLinks.fastLink.HOST + host + "data=true&userid=" + uid + "&token="+token;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        //Declare web request.
        UnityWebRequest www = UnityWebRequest.Get(pUrl);

        //Set timeout
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();

        // Ended before the error check, so the spinner closes on both outcomes.
        FMessageBox.mb.EndSpinner(ob_spinner);
        // On a transport error processData is never called and the list stays empty.
        if(www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string _jsonData = www.downloadHandler.text;
            processData(_jsonData);
        }

    }

    private void processData(string pJsonData)
    {

        string DATA_ERROR_SERVER_ERROR = "server_error";
        string DATA_ERROR_INVALID_USER = "invaild_user";
        string DATA_ERROR_NOACCESS = "no_access";

        JsonData jMenu = null;
        // A parse failure, a missing key or a bad value inside processListData all land in the
        // catch below and show the generic host error.
        try
        {
            //Parse data to jsonmenu
            jMenu = JsonMapper.ToObject(pJsonData);
            ///Check for error
            if (FMessageBox.mb.JsonDataContainsKey(jMenu, "error"))
            {
                // The cast assumes the "error" value is a JSON string.
                string pError = (string)jMenu["error"];

                ///Data Error Invalid Login, redirect to main passcode
                if (pError == DATA_ERROR_INVALID_USER)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }

                ///Data Error no access
                else if (pError == DATA_ERROR_NOACCESS)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, this.passCanvas);
                }


                /// Data Error server error, 
                else if (pError == DATA_ERROR_SERVER_ERROR)
                {
                    // A server_error reply supplies its own title and text in s_title and s_text.
                    string pErrorTitle = jMenu["s_title"].ToString();
                    string pErrorBody = jMenu["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(pErrorTitle, pErrorBody, this.passCanvas);
                }

                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, this.passCanvas);
                }

            }
            else
            {
                //Process Data
                processListData(jMenu);
            }

        }
        catch (System.Exception e)
        {
            ///Error
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, this.passCanvas);
            Debug.Log("expection: " + e.ToString());
        }

    }

    /// <summary>
    /// Expects a JSON array of objects that each have mission_num, mission_pro, isCom, isCurrent
    /// and attacks, parsed from their string form. If one entry fails to parse, the entries before
    /// it stay in the list.
    /// </summary>
    private void processListData(JsonData mData)
    {

        for (int i = 0; i < mData.Count; i++)
        {
            MissionData mm = new MissionData();

            ///KEYS
			int pMissionNum = int.Parse(mData[i]["mission_num"].ToString());
            int pMissionPro = int.Parse(mData[i]["mission_pro"].ToString());
            bool pIsComplete = bool.Parse(mData[i]["isCom"].ToString());
            bool pIsCurrent = bool.Parse(mData[i]["isCurrent"].ToString());
            int pAttacks = int.Parse(mData[i]["attacks"].ToString());


            mm.isComplete = pIsComplete;
            mm.isCurrent = pIsCurrent;
            mm.mission_num = pMissionNum;
            mm.mission_pro = pMissionPro;
            mm.attacks = pAttacks;

            // add to list
            arrayMissionData.Add(mm);

        }

    }

    public void DoMp(int pMissionNumber)
    {

        //Max MP
        if(PlayerStatus.CURRENT_MP >= 100)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Max Mp", "Your MP is already full", this.passCanvas);
            return;
        }

        int _LevelStage = 0;
        MissionData pData = null;
        // The loop has no break, so if several entries share the number, the last one wins.
        for (int i = 0; i < arrayMissionData.Count; i++)
        {
            MissionData k = arrayMissionData[i];
            if (k.mission_num == pMissionNumber)
            {
                pData = k;
            }

        }


        // An unknown number, or a list that is not loaded yet, returns silently.
        if (pData == null)
        {
            return;
        }

        // For example, mission 9992 gives stage 2, and any number outside 9991–9995 gives 0.
        _LevelStage = getStageNum(pMissionNumber);

        // These are static fields, so they keep their values across the scene switch below.
        PlayerStatus.mMpStage = _LevelStage;
        PlayerStatus.mMpProgress = pData.mission_pro;
        PlayerStatus.mMpAttacks = pData.attacks;


        //Goto Mp play
        switchScene.OpenScene("MpPlay");
    }

    /// <summary>
    /// Maps 9991 through 9995 to 1 through 5; every other value returns 0.
    /// </summary>
    private int getStageNum(int pV)
    {
        const int _STAGE_1 = 9991;
        const int _STAGE_2 = 9992;
        const int _STAGE_3 = 9993;
        const int _STAGE_4 = 9994;
        const int _STAGE_5 = 9995;

        switch (pV)
        {
            case _STAGE_1:
                return 1;

            case _STAGE_2:
                return 2;

            case _STAGE_3:
                return 3;

            case _STAGE_4:
                return 4;

            case _STAGE_5:
                return 5;

        }

        return 0;

    }   // end stage num

    
    /// <summary>
    /// One row of the server list. DoMp reads only mission_num, mission_pro and attacks.
    /// </summary>
    private class MissionData
    {
        public int mission_num;
        public int mission_pro;
        public bool isComplete;
        public bool isCurrent;
        public int attacks;
    }


}
