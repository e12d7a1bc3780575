/*
 * Drives the Dark Dragon event home screen. On Start it plays menu music and requests dk_home.php,
 * whose "success" reply supplies the countdown value, its label and whether the event has ended.
 * Update then lowers timeleft by one each time FTimer.isTickDarkDragonHome is set, redraws the
 * countdown through TimeHelper, and clears the flag itself. Buttons open or close the boss fight
 * and tomb panels; opening the tomb also asks the _DarkDragonCardFeed on the same object for stone
 * data. Error paths here return to sceneHome rather than the event scene.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;


//Date: 2022-09-12
public class _DeckDragonHome : MonoBehaviour {


    public GameObject passCanvas;
    public GameObject sceneBossFight;


    public GameObject sceneTomb;

    public GameObject sceneEnd;


    public Text txtEndinfo;


    /// <summary>
    /// Taken from the same GameObject in Start; ShowTombScene depends on it.
    /// </summary>
    _DarkDragonCardFeed darkDragonCardFeed;



    public Text TextTime;

    /// <summary>
    /// This countdown value comes from settings.time_end and is passed as-is to
    /// TimeHelper.GetTimeLeft, which decides how it is formatted.
    /// </summary>
    private long timeleft;

    private SwitchScene switchScene;

    private TimeHelper timehelp;
    /// <summary>
    /// Replaced by settings.time_text when the home request succeeds.
    /// </summary>
    string timelabel = "Ends in: ";
    void Start()
    {

        timehelp = new TimeHelper();
        darkDragonCardFeed = GetComponent<_DarkDragonCardFeed>();
        switchScene = GetComponent<SwitchScene>();


        TextTime.text = "";
        _DataLoader.dataload.PlayMenuMusic();

        
        GetHomeData();




    }


    void Update()
    {


        // The flag is reset after every check, so each time it is raised the count drops by at
        // most one. Once the count reaches zero, the text stops changing.
        if (FTimer.isTickDarkDragonHome)
        {

            if (timeleft > 0)
            {
                timeleft--;
                // The countdown text is written only after a decrement, so it stays blank from
                // Start until the first tick that follows a successful reply.
                UpdateTimeTexts();

            }

            FTimer.isTickDarkDragonHome = false;
        }

    }
    void UpdateTimeTexts()
    {

        // A second space is added after the label here, so the default label "Ends in: " is
        // followed by one more space before the formatted time.
        TextTime.text = timelabel + " " + timehelp.GetTimeLeft(timeleft);


    }

    public void ShowFightBoss()
    {
        sceneBossFight.SetActive(true);
    }
    public void HideFightBoss()
    {
        sceneBossFight.SetActive(false);
    }


    public void ShowTombScene()
    {
        sceneTomb.SetActive(true);
        darkDragonCardFeed.GetStonesData();
    }
    public void HideTombScene()
    {
        sceneTomb.SetActive(false);
    }



    public void GetHomeData()
    {
        StartCoroutine(DoGetHomeData());
    }

    IEnumerator DoGetHomeData()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/dk_home.php";
     
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
       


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


            string strBack = www1.downloadHandler.text;


            JsonData json = null;

            try
            {
                json = JsonMapper.ToObject(strBack);



                if (FMessageBox.mb.JsonDataContainsKey(json, "error"))
                {
                    string error = (string)json["error"];

                    //A. INVAILD USER, LOGOUT USER
                    if (error == "invaild_user")
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(strBack);
                    }
                    else if (error == "no_access")
                    {

                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                    }
                    else if (error == "server_error")
                    {

                        string title = json["s_title"].ToString();
                        string text = json["s_text"].ToString();
                        string s_control = json["s_control"].ToString();

                        FMessageBox.mb.Show_MessageBoxInfo(title, text, passCanvas, (string yesno) =>
                        {
                            if (s_control.Equals("1"))
                            {
                                switchScene.OpenScene("sceneHome");
                            }
                        });

                    }
                    else if (error == "success")
                    {
                        isSuccss = true;
                    }

                    else
                    {

                        FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string yesno) =>
                        {

                            switchScene.OpenScene("sceneHome");


                        });
                    }





                }
            }
            catch (Exception ex)
            {

                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string yesno) =>
                {
                    switchScene.OpenScene("sceneHome");



                });

                Debug.Log("expection: " + ex.ToString());
            }


            if (isSuccss)
            {

                JsonData settings = json["settings"];

                string timeEnd = settings["time_end"].ToString();
                string title_time = settings["time_text"].ToString();
               
                string end = settings["end"].ToString();
               
                // time_end must be an integer string. long.Parse throws on anything else, and this
                // runs outside the try.
                timeleft = long.Parse(timeEnd);
                timelabel = title_time;
                // end is treated as a flag that counts if it contains "1". The countdown values
                // above are stored first; then the end panel opens and endinfo is read and shown.
                if (end.Contains("1")) {
                    EndScene();
                    string endinfo = settings["endinfo"].ToString();
                    txtEndinfo.text = endinfo;
                }
            }

        }
    }


    void EndScene()
    {
        sceneEnd.SetActive(true);
    }
   

    public void GoHome() {
        switchScene.OpenScene("sceneHome");
    }



}
