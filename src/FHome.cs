/*
 * Runs the home screen. On start it hides the UI templates, starts looping button animations and
 * posts the user id and session token to the home data endpoint. A successful reply carries a
 * base64 payload that sets the daily gift button and web event panel, then fills the promote
 * carousel, the event list, the raid buttons, the gift and email prompts and the tutorial, in that
 * order. Once ApplyPromoteData has armed the static frame counter va, Update pages the promote
 * carousel. Opening the reward scene rebuilds the daily gift rows from the cached reply and posts
 * a daily claim; a successful claim plays a popup and marks the current day's row.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FHome : MonoBehaviour
{
    public GameObject passCanvas;
    public GameObject passEventItem;
    public GameObject sceneListEvent;
    public GameObject no_active_ecents_ui;
    public RectTransform passScroll;
    public GameObject GiftAlertBox;
    public GameObject emailLinkObject;
    public GameObject activeBadge;
    public GameObject sceneWebEvInfo;
    public GameObject sceneReward;
    public GameObject dailyItemDesing;
    public GameObject dailyScrollView;
    public GameObject dailyClaimDesign;
    public GameObject scenePromoteBlock;
    public GameObject scrollPromote;
    public GameObject promoteDesign;
    public ScrollRect promoteScrollRect;
    public Text textGiftCount;
    public GameObject btnRaidOffer;
    public GameObject btnRaidEnded;
    public SwitchScene switchScene;

    /// <summary>
    /// Frame countdown for the promote carousel. It is static, so one value is shared by every
    /// instance. It stays 0, and Update does nothing, until ApplyPromoteData sets it to 300.
    /// </summary>
    static public int va = 0;

    _TutManager _tut = null;

    public Sprite _battleRoyalImage;
    public Sprite _raidImage;
    public Sprite _cotImage;
    public Sprite _lunarImage;
    public GameObject buttonDungeons;
    public GameObject buttonArena;
    public GameObject buttonDk;
    public GameObject buttonDailyGift;
    private FInventoryHelper inven;
    private TimeHelper timeHelper;
    private HomeSceneInit homeSceneinit;
    private FWebEvent fweb;
    /// <summary>
    /// Holds the event rows that ApplyEventData spawned.
    /// </summary>
    List<GameObject> arrayitemsevent = new List<GameObject>();
    /// <summary>
    /// Holds the daily gift rows spawned by ApplyDailyGift, so the next call can destroy them
    /// before building new ones.
    /// </summary>
    List<GameObject> arrayDaily = new List<GameObject>();
    /// <summary>
    /// The cached "dailygift" section of the last successful home reply. It stays null until a
    /// reply succeeds, and ShowSceneReward does nothing while it is null.
    /// </summary>
    JsonData dataDaily = null;
    /// <summary>
    /// Event ids that ApplyEventData will show. Any other e_id from the server is skipped.
    /// </summary>
    List<string> liststore = new List<string>();
    ScrollSnapRect sn;
    // Start is called before the first frame update
    void Start()
    {
        // Helpers are fetched, and _TutManager is added at runtime, before any request starts,
        // because the reply handlers use them.
        homeSceneinit = GetComponent<HomeSceneInit>();
        fweb = GetComponent<FWebEvent>();
        _tut = gameObject.AddComponent(typeof(_TutManager)) as _TutManager;
        inven = GetComponent<FInventoryHelper>();
        timeHelper = new TimeHelper();
        // liststore must be filled before ApplyEventData runs, or every event would be filtered
        // out.
        liststore.Add("battle_royal");
        liststore.Add("raid");
        liststore.Add("cot");
        liststore.Add("ev_lunar");

        sceneWebEvInfo.SetActive(false);
        FastLinks.fastLink.CleanUnusedAssets();

        // These designs are templates. They stay hidden, and each clone is activated one by one
        // when it is instantiated.
        emailLinkObject.SetActive(false);
        activeBadge.SetActive(false);
        dailyItemDesing.SetActive(false);
        dailyClaimDesign.SetActive(false);
        promoteDesign.SetActive(false);

        AnimateBuildings();
        _DataLoader.dataload.PlayMenuMusic();

        // sn is cached before the home request starts because ApplyPromoteData and Update both use
        // it.
        sn = promoteScrollRect.gameObject.GetComponent<ScrollSnapRect>();

        GetHomeData();
    }
    void SetUpTutorial()
    {
        // A task of "0" means there is nothing to run. Otherwise the task starts at step 0.
        string _task = FastLinks.fastLink.tutorial.GetCurrentTask();
        if (!_task.Equals("0"))
        {
            _tut.DoTask(_task, 0);
        }
    }
    public void ShowWebEventInfo(string pText)
    {
        // Expects a child named "textinfo" under the web event panel to hold the message text.
        TextMeshProUGUI ob1 = sceneWebEvInfo.transform.Find("textinfo").GetComponent<TextMeshProUGUI>();
        ob1.text = pText;
        sceneWebEvInfo.SetActive(true);
    }
    public void GoToDungeons()
    {
        switchScene.OpenScene("sceneDunegons");
    }
    /// <summary>
    /// Starts two endless yoyo loops. Each one raises a button 50.03 local units above its starting
    /// y over 15.01 seconds, then drops it back. The target is fixed from the position at call
    /// time.
    /// </summary>
    private void AnimateBuildings()
    {
        float moveUpSpeed = 50.03f;
        float durationSpeed = 15.01f;

        // Create a Sequence.
        var movingSequence = DOTween.Sequence();

        // Add the 'go up' animation
        movingSequence.Append(buttonArena.transform.DOLocalMoveY(buttonArena.transform.localPosition.y + moveUpSpeed, durationSpeed, false));

        // Loop it!
        movingSequence.SetLoops(-1, LoopType.Yoyo);



        var movingSequence1 = DOTween.Sequence();
        movingSequence1.Append(buttonDungeons.transform.DOLocalMoveY(buttonDungeons.transform.localPosition.y + moveUpSpeed, durationSpeed, false));
        movingSequence1.SetLoops(-1, LoopType.Yoyo);
    }
    public void ShowSceneListEvents()
    {
        sceneListEvent.SetActive(true);
    }
    public void HideSceneListEvents()
    {
        sceneListEvent.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        // Counts va down once per frame. Every 300 frames the carousel advances one page, or goes
        // back to page 0 when it is on the last page. Example: with 3 pages and current page 2, 2
        // >= 3-1, so it lerps to 0.
        if (va > 0)
        {
            va--;
            if (va <= 0)
            {
                va = 300;
                int cp = sn.GetPageCount();
                if (sn.GetCurrentPage() >= (cp - 1))
                {
                    // Errors from LerpToPage are logged, so the countdown keeps running.
                    try
                    {
                        sn.LerpToPage(0);
                    }
                    catch (Exception d)
                    {
                        Debug.Log("d: " + d.Message);
                    }
                }
                else
                {
                    sn.NextScreen();
                }
            }
        }

    }


    #region REGION HOME
    void GetHomeData()
    {
        StartCoroutine(DoGetHomeData());
    }
    IEnumerator DoGetHomeData()
    {
        // The request sends userid, token and req_pro as form fields. The spinner stays up until
        // Send finishes, whatever the outcome.
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/home/get_data.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        string rq = GetRequestPromoteData();

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("req_pro", rq);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;
        // A transport error goes to OnHostError and the body is never read.
        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string txt = www.downloadHandler.text;
            JsonData items = null;
            try
            {
                items = JsonMapper.ToObject(txt);
                // Only a reply with an "error" key can succeed. The value "success" is what sets
                // isSuccss. Any reply without that key leaves the flag false and nothing is
                // applied.
                if (FMessageBox.mb.JsonDataContainsKey(items, "error"))
                {
                    string w1 = (string)items["error"];
                    switch (w1)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(txt);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                            break;
                        case "server_error":
                            // For "server_error" the dialog text comes from the server. An
                            // s_control of "1" reloads the home scene when the dialog closes.
                            string s_title = items["s_title"].ToString();
                            string s_text = items["s_text"].ToString();
                            string s_control = items["s_control"].ToString();
                           FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text,passCanvas,new Action<string>((string a)=>
                            {
                            if (s_control.Equals("1")) {
                            switchScene.OpenScene ("sceneHome");
                            }
                            }));
                        
                            break;
                        case "success":
                            isSuccss = true;
                            break;

                        default:
							// Unknown error codes, and JSON that fails to parse, show a dialog
							// whose callback runs GetHomeData again. A retry therefore sends the
							// whole request again.
							FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error connecting to server, try again?", passCanvas, new Action<string>((string ax)  =>
							{
							GetHomeData();
							}));
							break;
                    }
                }
            }
            catch (Exception ex)
            {
				FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error connecting to server, try again?", passCanvas, new Action<string>((string ax) =>
				{
				GetHomeData();
				}));
				Debug.Log("expection: " + ex);

            }


            if (isSuccss)
            {
                // The "data" field is base64 text. It is decoded and then parsed as a second JSON
                // document holding all the home sections.
                string content = items["data"].ToString();
                string dc = FMessageBox.mb.GetDecodeBase64(content);
                JsonData dataVitem = JsonMapper.ToObject(dc);

                //opening the profile
                JsonData dataAccount = dataVitem["profile"];

                //opening the event
                JsonData dataEvent = dataVitem["events"]["event_list"];
                JsonData dataOtherEvent = dataVitem["events"]["event_data"];

                JsonData dataSetting = dataVitem["settings"];

                JsonData dataTut = dataVitem["tutorial"];
                JsonData web_ev_list = dataVitem["webevent_data"];

                JsonData _taskdata = dataVitem["taskdata"];
                JsonData pro_dats = dataVitem["pp"];
                dataDaily = dataVitem["dailygift"];
                string gid = dataVitem["gid"].ToString();
                // The "gid" value is kept in PlayerPrefs, so it lasts beyond this scene.
                PlayerPrefs.SetString("gid", gid);

                int ready_claim = int.Parse(dataDaily["claim"].ToString());
                JsonData dataGift = dataDaily["giftdata"];

                // The daily gift button is shown only when giftdata has entries. A claim value of
                // 0 turns on its badge.
                if (dataGift.Count <= 0)
                {
                    buttonDailyGift.gameObject.SetActive(false);
                }
                else
                {
                    buttonDailyGift.gameObject.SetActive(true);
                }

                if (ready_claim == 0)
                {
                    buttonDailyGift.transform.Find("badgeCount").gameObject.SetActive(true);
                }else
                {
                    buttonDailyGift.transform.Find("badgeCount").gameObject.SetActive(false);
                }

                string ws_show = web_ev_list["show"].ToString();
                // The web event panel opens only when "show" is exactly "1". Any other value
                // closes it.
                if (ws_show=="1")
                {
                    string ws_info = web_ev_list["info"].ToString();
                    ShowWebEventInfo(ws_info);
                    

                }
                else
                {
                    sceneWebEvInfo.SetActive(false);
                }

                // Chat is set up, then each section is applied. The tutorial goes last so that
                // SetUpTutorial reads the task list that was just updated.
                FMessageBox.mb.fchat.intChat();
                ApplyPromoteData(pro_dats);
                ApplyEventData(dataEvent);
                ApplyOtherEventData(dataOtherEvent);
                ApplySettingsData(dataSetting);
              
                ApplyTutorial(dataTut, _taskdata);
            }


        }
    }

    private string GetRequestPromoteData()
    {
        // Always asks the server for promote data by sending "1".
        string rq = "1";
        return rq;
    }
    private void ApplyPromoteData(JsonData mData)
    {
        // The promote block is hidden first and shown again only if the reply has at least one
        // entry.
        scenePromoteBlock.SetActive(false);

        if (mData.Count > 0)
        {
            scenePromoteBlock.SetActive(true);
        }

        for (int i=0;i<mData.Count;i++)
        {
            string name = mData[i]["name"].ToString();
            string info = mData[i]["info"].ToString();
            string action = mData[i]["action"].ToString();
            string action_url = mData[i]["action_url"].ToString();
            string hide = mData[i]["hide"].ToString();
            string img = mData[i]["img"].ToString();


            // Each entry clones the hidden promoteDesign. The clone is then filled with its title,
            // info text, background image and click action.
            GameObject ob1 = Instantiate(promoteDesign);
            ob1.SetActive(true);

            TextMeshProUGUI textName = ob1.transform.Find("header/title").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI textInfo = ob1.transform.Find("infocontainer/info").GetComponent<TextMeshProUGUI>();
            Button btnAction = ob1.transform.GetComponent<Button>();
            Image imageBack= ob1.transform.GetComponent<Image>();

            textName.text = name;
            textInfo.text = info;

            // A hide value of "1" leaves only the image, with the header and info containers
            // turned off.
            if (hide == "1")
            {
                textName.gameObject.SetActive(false);
                textInfo.gameObject.SetActive(false);
                ob1.transform.Find("header").gameObject.SetActive(false);
                ob1.transform.Find("infocontainer").gameObject.SetActive(false);

            }

            // The background is replaced only when the base64 image decodes to a sprite. Otherwise
            // the template's image stays.
            Sprite _img  = FMessageBox.mb.getBase64Image(img);
            if (_img != null)
            {
                imageBack.sprite = _img;
            }
                
            

            btnAction.onClick.RemoveAllListeners();
            // The lambda captures this entry's own action and action_url, so each card sends its
            // own values to OnClickPromote.
            btnAction.onClick.AddListener(() =>
            {
                OnClickPromote(action, action_url);
            });
            // worldPositionStays is false, so the clone keeps the template's local layout inside
            // the scroll content.
            ob1.transform.SetParent(scrollPromote.transform, false);

        }
        if (mData.Count>0)
        {
            // Once cards exist, the snap scroller starts and va = 300 begins the auto-advance in
            // Update.
            sn.intStatrt();
            va = 300;
        }
    }

    void OnClickPromote (string pV,string pUri)
    {
        // Picks what a promote card does. "scene" opens the scene named by the URL field. "link"
        // asks for confirmation before opening the URL. "msg" shows the URL field as message text.
        // Unknown actions do nothing.
        switch (pV)
        {
            case "scene":
                switchScene.OpenScene("" + pUri);
                break;
            case "moreevents":
                fweb.ShowWebEvents();
                break;
            case "forum":
                homeSceneinit.ShowWeb();
                break;
            case "link":
                FMessageBox.mb.Show_ConfirmMessageBox("Open Link", "This will open a web page, are you sure?", passCanvas, new Action<string>((string xx) =>
                {
                    Application.OpenURL(pUri);
                }),null);
                break;
            case "msg":
                FMessageBox.mb.Show_MessageBoxInfo("Info", pUri, passCanvas, null);
                break;
            default:
                break;
        }
    }


    void ApplyDailyGift(JsonData mData)
    {
        // Rows from an earlier opening are destroyed first, so reopening the reward scene does not
        // stack duplicates.
        foreach (GameObject ob in arrayDaily)
        {
            Destroy(ob);
        }
        arrayDaily.Clear();

        int cday = int.Parse(mData["cday"].ToString());
        int ready_claim = int.Parse(mData["claim"].ToString());
        JsonData dataGift = mData["giftdata"];
        // With no gifts it returns before any row is built and before the claim request.
        if (dataGift.Count <= 0)
        {
            Debug.Log("no gifts!");
            return;
        }


        int am = 0;
        Sprite pSpC = null;
        string strInfo = "";
        FDailyGiftClass pClass = null;

        for (int i = 0; i < dataGift.Count; i++)
        {
            GameObject ob = Instantiate(dailyItemDesing);
            ob.SetActive(true);
            FDailyGiftClass pScr = ob.GetComponent<FDailyGiftClass>();

            string id = dataGift[i]["id"].ToString();
            string cat = dataGift[i]["tag"].ToString();
            int mday = int.Parse(dataGift[i]["mday"].ToString());
            string reward_id = dataGift[i]["reward_id"].ToString();
            int amount = int.Parse(dataGift[i]["amount"].ToString());

            pScr.mStart();
            Sprite sp = null;
            // Gifts tagged "card" take their icon from the card manager. Every other tag is looked
            // up in the inventory by reward id and tag.
            if (cat == "card")
            {
                sp = CardManager.cardManager.getFCardSpriteThumbnail(reward_id);

            }
            else
            {
                sp = inven.GetItemIcon(reward_id, cat);
            }

            pScr.SetIcon(sp);


            // A row is marked done when its day is at or before the current day, and undone
            // otherwise. Example: with cday 3, days 1 to 3 show done and day 4 onward show undone.
            if (cday == mday && ready_claim==1)
            {
                //this is the day to give the reward!!!
                pScr.SetAsDone();
            }
            else if (cday >= mday)
            {
                pScr.SetAsDone();
            }
            else
            {
                pScr.SetAsUnDone();
            }



            pScr.SetAmount(amount);
            pScr.SetDay(mday);

            int intLog = cday;


            // The row whose day equals cday supplies the amount, icon, reward id and row script
            // that the claim popup uses.
            if (cday == mday)
            {
                am = amount;
                pSpC = sp;
                strInfo = "" + reward_id;
                pClass = pScr;
            }



            ob.transform.SetParent(dailyScrollView.transform, false);
            arrayDaily.Add(ob);
        }


        // A claim request is sent every time the rows are built. The server's isClaimed reply
        // decides whether the popup plays.
        ClaimDailyReward(pClass, am, strInfo, pSpC);

    }

    public void ShowSceneReward()
    {
        if (dataDaily == null)
        {
            return;
        }
        sceneReward.SetActive(true);
        ApplyDailyGift(dataDaily);
    }

    public void CloseSceneReward()
    {
        sceneReward.SetActive(false);
    }

    /// <summary>
    /// Shows a message box whose callback opens the given scene.
    /// </summary>
    public void ShowTask(string pTitle, string pInfo, string pSceneName)
    {

        FMessageBox.mb.Show_MessageBoxInfo("" + pTitle, pInfo, passCanvas, new Action<string>((string sa) =>
        {

            switchScene.OpenScene(pSceneName);


        }));


    }


    void ApplyTutorial(JsonData mData, JsonData _taskdata)
    {

        List<string> __main = new List<string>();
        List<string> __other = new List<string>();

        // list1 and list2 are turned into string lists and given to the tutorial manager before
        // SetUpTutorial reads the current task.
        JsonData dataMain = mData["list1"];
        JsonData dataOther = mData["list2"];
        for (int q = 0; q < dataMain.Count; q++)
        {
            string t = dataMain[q].ToString();
            __main.Add(t);
        }
        for (int q = 0; q < dataOther.Count; q++)
        {
            string t = dataOther[q].ToString();
            __other.Add(t);
        }
        FastLinks.fastLink.tutorial.UpdateData(__main, __other);

        // Task dialogs appear only when the main tutorial list is empty. Each entry in taskdata
        // opens its own dialog.
        if (__main.Count <= 0)
        {
            for (int i = 0; i < _taskdata.Count; i++)
            {
                string title = _taskdata[i]["title"].ToString();
                string pScen = _taskdata[i]["scene"].ToString();
                string pInfo = _taskdata[i]["info"].ToString();
                ShowTask(title, pInfo, pScen);

            }
        }

        SetUpTutorial();
    }

    void ApplySettingsData(JsonData mData)
    {
        // The gift alert box is always shown. Only its "ImageBade" badge and count text depend on
        // the number of gifts.
        GiftAlertBox.SetActive(true);
        emailLinkObject.SetActive(false);
        string emailLinked = mData["gifts"].ToString();

        // "gifts" must parse as an integer, or int.Parse throws. Example: "2" shows the badge with
        // text "2", and "0" hides it and clears the text.
        int gift_count = int.Parse(emailLinked);

        if (gift_count > 0)
        {
            GiftAlertBox.transform.Find("ImageBade").gameObject.SetActive(true);
            textGiftCount.text = "" + gift_count;
        }
        else
        {
            textGiftCount.text = "";
            GiftAlertBox.transform.Find("ImageBade").gameObject.SetActive(false);
        }



        // The same local is used again for "linked". A value of "0" shows the email link prompt.
        emailLinked = mData["linked"].ToString();
        if (emailLinked.Equals("0"))
        {
            emailLinkObject.SetActive(true);
        }


        // rep_card and all its keys are read here, so the settings payload must contain them.
        JsonData pRepCard = mData["rep_card"];
        string card_img = pRepCard["card_img"].ToString();
        string att = pRepCard["atk"].ToString();
        string def = pRepCard["def"].ToString();
        string level = pRepCard["level"].ToString();
        string level_max = pRepCard["level_max"].ToString();
        string rarityx = pRepCard["rarity"].ToString();
        string element = pRepCard["element"].ToString();
        string stage = pRepCard["stage"].ToString();

    }

    void ApplyEventData(JsonData mData)
    {
        // The empty-state UI is hidden first. It is shown again if the list is empty or if none of
        // its ids are in liststore.
        no_active_ecents_ui.SetActive(false);
        if (mData.Count <= 0)
        {
            no_active_ecents_ui.SetActive(true);
            return;
        }

        int num_of_active_event = 0;

        for (int i = 0; i < mData.Count; i++)
        {
            string e_id = mData[i]["e_id"].ToString();

            // Only ids found in liststore are counted and spawned. Example: a list of raid, an
            // unknown id and cot gives 2 rows and a badge of "2".
            if (!liststore.Contains(e_id))
            {
                continue;
            }
            num_of_active_event++;

            string e_displayname = mData[i]["e_displayname"].ToString();
            string e_enable = mData[i]["e_enable"].ToString();
            string e_timeleft = mData[i]["e_timeleft"].ToString();
            string e_showbtn = mData[i]["e_showbtn"].ToString();
            string e_offer = mData[i]["e_offer"].ToString();

            // e_timeleft must parse as a long, or long.Parse throws.
            long tLeft = long.Parse(e_timeleft);

            GameObject ob1 = Instantiate(passEventItem);
            ob1.SetActive(true);
            _EventItemScript pScript = ob1.GetComponent<_EventItemScript>();
            Sprite pSp = null;
            // Chooses the banner sprite by event id. Every id that reaches this point is in
            // liststore, so one of these cases always matches.
            switch (e_id)
            {
                case "battle_royal":
                    pSp = _battleRoyalImage;
                    break;
                case "raid":
                    pSp = _raidImage;
                    break;
                case "cot":
                    pSp = _cotImage;
                    break;
                case "ev_lunar":
                    pSp = _lunarImage;
                    break;
            }

            pScript.SetUp(e_displayname, tLeft, e_id,pSp);
            ob1.transform.SetParent(passScroll, false);
            arrayitemsevent.Add(ob1);
        }
        if (num_of_active_event <= 0)
        {
            no_active_ecents_ui.SetActive(true);

        }
        else
        {
            activeBadge.SetActive(true);
            TextMeshProUGUI tbadge = activeBadge.transform.Find("Text").GetComponent<TextMeshProUGUI>();
            tbadge.text = ""+num_of_active_event;

        }


    }

    private void ApplyOtherEventData(JsonData mData)
    {
        // Both raid buttons are hidden first. Each one is shown only when its flag is "1".
        btnRaidEnded.gameObject.SetActive(false);
        btnRaidOffer.SetActive(false);

        string is_end_closed_ev = mData["is_close_active"].ToString();
        string rOffer = mData["raid_offer"].ToString();
        if (rOffer.Equals("1"))
        {
            btnRaidOffer.SetActive(true);
        }

        if (is_end_closed_ev.Equals("1"))
        {
            // there are closed event
            btnRaidEnded.SetActive(true);
        }


    }
    #endregion

    #region REGION DAILY GIFT CLAIM
    private void ClaimDailyReward(FDailyGiftClass pDailyClass, int am, string info, Sprite pSp)
    {
        StartCoroutine(DoDailyClaim( pDailyClass, am, info, pSp));
    }

    /// <summary>
    /// Follows the same request and error pattern as DoGetHomeData, with different handling: an
    /// unknown error code or a parse failure closes the reward scene instead of offering a retry.
    /// </summary>
    IEnumerator DoDailyClaim( FDailyGiftClass pDailyClass, int am, string info, Sprite pSp)
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/home/dailyclaim.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;
        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string txt = www.downloadHandler.text;
            JsonData items = null;
            try
            {
                items = JsonMapper.ToObject(txt);
                if (FMessageBox.mb.JsonDataContainsKey(items, "error"))
                {
                    string w1 = (string)items["error"];
                    switch (w1)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(txt);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid Request: please try again!", passCanvas, null);
                            break;
                        case "server_error":
                            string s_title = items["s_title"].ToString();
                            string s_text = items["s_text"].ToString();
                            string s_control = items["s_control"].ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, new Action<string>((string a) =>
                            {
                                if (s_control.Equals("1"))
                                {
                                    switchScene.OpenScene("sceneHome");
                                }
                            }));

                            break;
                        case "success":
                            isSuccss = true;
                            break;

                        default:
                            CloseSceneReward();
                            break;


                    }
                    
                    
                    
                }
            }
            catch (Exception)
            {
                CloseSceneReward();
            }


            if (isSuccss)
            {
                string isClaimed = items["isClaimed"].ToString();
                // The popup plays only when the server reports isClaimed as "1". Otherwise the
                // reward scene stays open with no change.
                if (isClaimed.Equals("1"))
                {
                    buttonDailyGift.transform.Find("badgeCount").gameObject.SetActive(false);
                    GameObject ob = Instantiate(dailyClaimDesign);
                    // The popup starts at twice its size and shrinks to 1 over 0.7 seconds. A
                    // 2-second tween to 1.01 then works as a hold. After that the day's row plays
                    // its done animation and the popup is destroyed.
                    ob.transform.localScale = new Vector3(2, 2, 1);
                    ob.SetActive(true);

                    TextMeshProUGUI textAmount = ob.transform.Find("textAmount").GetComponent<TextMeshProUGUI>();
                    Image iconGift = ob.transform.Find("icon").GetComponent<Image>();

                    iconGift.sprite = pSp;

                    textAmount.text = "x" + am;
                    ob.transform.SetParent(passCanvas.transform, false);
                    ob.transform.DOScale(1, 0.7f).OnComplete(() =>
                    {
                        ob.transform.DOScale(1.01f, 2).OnComplete(() => {
                            pDailyClass.SetAsDoneAnimated();
                            Destroy(ob);
                        });
                    });

                }


            }


        }
    }
    #endregion

}
