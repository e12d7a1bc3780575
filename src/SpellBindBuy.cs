/*
 * Shows a shop list of packs loaded from the server, lets the player confirm and buy one, then
 * plays a summon scene with the cards that come back. Start creates the tutorial helper, finds
 * SwitchScene, hides the item template and calls GetHomeData. GetHomeData either posts to the
 * view-pack endpoint or reuses a response already held in the static mDataOld. LoadDataOld uses
 * that response to refresh the points label, rebuild the pack buttons and advance the tutorial,
 * then clears it. Each pack button opens a confirmation that starts DoBuyPacks; a successful buy
 * passes the returned card paths to processArrayCards, whose summon scene reports back through
 * OnCompleteSummon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using DG.Tweening;

public class SpellBindBuy : MonoBehaviour
{
    /// <summary>
    /// Canvas that spinners, message boxes and the summon scene are placed under.
    /// </summary>
    public GameObject passCanvas;
    /// <summary>
    /// Template for one pack entry, cloned once per pack. Its root needs Image and Button
    /// components and children named textInfo, textTitle and textPrice.
    /// </summary>
    public GameObject itemDesign;

    public GameObject scrollView;
    public TextMeshProUGUI textCurrentSb;
    /// <summary>
    /// Sent as the "tut" form field with every purchase and reset to 0 when the server answers
    /// "tut_done". It is static, so its value survives after this screen is destroyed.
    /// </summary>
    public static int isTut = 0;

    /// <summary>
    /// Points value as text; for example, if the server sends 250, the label reads the title
    /// followed by 250.
    /// </summary>
    private string sb_points = "0";
    private string sb_points_title = "<color=yellow>SB Points:</color> ";

    private _TutManager _tutorial;
    private SwitchScene switchScene;

    /// <summary>
    /// Static holder for a successful view-pack response. While it is non-null, GetHomeData skips
    /// the request. LoadDataOld sets it back to null at its end, so a held response serves one
    /// load.
    /// </summary>
    public static JsonData mDataOld;

    /// <summary>
    /// Pack entries made by the last ProcessPack call, kept so the next rebuild can destroy them.
    /// </summary>
    private List<GameObject> arrayObjects = new List<GameObject>();

    /// <summary>
    /// The tutorial component and SwitchScene are set up before GetHomeData because LoadDataOld and
    /// the error callbacks use them.
    /// </summary>
    void Start()
    {
        _tutorial = gameObject.AddComponent(typeof(_TutManager)) as _TutManager;
        switchScene = GetComponent<SwitchScene>();
        itemDesign.SetActive(false);
        UpdateUiTexts();
        GetHomeData();
    }

    /// <summary>
    /// Passes the current tutorial task to _TutManager. A task of "0" sends nothing. Any task other
    /// than "summon" is sent with step 0, so only "summon" receives the given step: 1 after the
    /// pack list loads, 2 after a summon ends.
    /// </summary>
    private void CheckTutorialSteps(int step)
    {
        string currentStep = FastLinks.fastLink.tutorial.GetCurrentTask();

        if (!currentStep.Equals("0"))
        {
            if (!currentStep.Equals("summon"))
            {
                step = 0;
            }

            _tutorial.DoTask(currentStep, step);
        }
    }

    private void UpdateUiTexts()
    {
        textCurrentSb.text = sb_points_title + sb_points;
    }

    public void GetHomeData()
    {
        if (mDataOld == null)
        {
            StartCoroutine(DoGetHomeData());
        }
        else
        {
            LoadDataOld();
        }
    }

    /// <summary>
    /// Posts userid and token to the view-pack endpoint. The outcome is read from the "error" key,
    /// and "success" is one of its values. A response without that key is parsed and then ignored.
    /// Any exception while handling the response lands in the catch, which shows a generic error
    /// and returns to sceneHome. That includes a missing s_title key or a failure inside
    /// LoadDataOld, which the success case calls.
    /// </summary>
    IEnumerator DoGetHomeData()
    {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/shop/spellbind/v1/viewpack.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        // The spinner is removed as soon as the send finishes, before the result is checked, so it
        // goes away on success and on error alike.
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonData = www.downloadHandler.text;
            JsonData mData = null;

            try
            {
                mData = JsonMapper.ToObject(jsonData);

                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string error = (string)mData["error"];
                    switch (error)
                    {
                        case "invaild_user": GameOffManage.gamemanage.OnLoginInvaild(jsonData); break;
                        case "no_access":
                            {
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                                break;
                            }
                        case "server_error":
                            {
                                string s_title = mData["s_title"].ToString();
                                string s_text = mData["s_text"].ToString();
                                // If s_control is "1", closing the box sends the player to
                                // sceneHome; any other value leaves them on this screen.
                                string s_control = mData["s_control"].ToString();

                                FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, delegate (string uName)
                                {
                                    if (s_control.Equals("1"))
                                    {
                                        switchScene.OpenScene("sceneHome");
                                    }
                                });

                                break;
                            }
                        case "success":
                            {
                                // The response is stored and used at once; LoadDataOld clears it
                                // again.
                                mDataOld = mData;
                                LoadDataOld();
                                break;
                            }
                        default:
                            {
                                // An unknown status always returns the player to sceneHome after
                                // the box is closed.
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, delegate (string uName)
                                {
                                    switchScene.OpenScene("sceneHome");
                                });
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string uName)
                {
                    switchScene.OpenScene("sceneHome");
                });

                Debug.Log("expection: " + ex.ToString());
            }
        }
    }

    /// <summary>
    /// Expects mDataOld to be non-null and to hold "sb" and a "pack" array. The clear on the last
    /// line only runs if every earlier step succeeds; otherwise mDataOld keeps its value for the
    /// next GetHomeData.
    /// </summary>
    private void LoadDataOld()
    {
        JsonData mData = mDataOld;
        sb_points = mData["sb"].ToString();
        UpdateUiTexts();

        JsonData pack = mData["pack"];
        ProcessPack(pack);

        CheckTutorialSteps(1);

        mDataOld = null;
    }

    /// <summary>
    /// Destroys the previous entries, then makes one clone per element of the pack array. Each
    /// clone gets the pack's texts, cover image and a click handler. The button is tagged when t
    /// contains "1" anywhere, so "10" also matches. If getBase64Image returns null, the template's
    /// own sprite stays.
    /// </summary>
    private void ProcessPack(JsonData mData)
    {
        foreach (GameObject o in arrayObjects)
        {
            Destroy(o);
        }

        arrayObjects.Clear();

        for (int i = 0; i < mData.Count; i++)
        {
            string packid = mData[i]["packid"].ToString();
            string packname = mData[i]["packname"].ToString();
            string packinfo = mData[i]["packinfo"].ToString();
            string price = mData[i]["price"].ToString();
            string t = mData[i]["t"].ToString();
            string img = mData[i]["img"].ToString();

            GameObject stamp = Instantiate(itemDesign) as GameObject;
            stamp.SetActive(true);

            TextMeshProUGUI textInfo = stamp.transform.Find("textInfo").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI textName = stamp.transform.Find("textTitle").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI textPrice = stamp.transform.Find("textPrice").GetComponent<TextMeshProUGUI>();

            Image coverArt = stamp.GetComponent<Image>();
            Button button = stamp.GetComponent<Button>();

            if (t.Contains("1"))
            {
                button.tag = "sb_pack_1000";
            }

            Sprite imageSprite = FMessageBox.mb.getBase64Image(img);

            if (imageSprite != null)
            {
                coverArt.sprite = imageSprite;
            }

            textInfo.text = packinfo;
            textName.text = packname;
            textPrice.text = price;

            button.onClick.RemoveAllListeners();

            // packid is declared inside the loop body, so each button's closure keeps its own pack
            // id.
            button.onClick.AddListener(delegate
            {
                WarnBuyPack(packid);
            });

            // worldPositionStays is false, so the clone takes its placement from the scroll view's
            // layout rather than keeping its world position.
            stamp.transform.SetParent(scrollView.transform, false);
            arrayObjects.Add(stamp);
        }
    }

    /// <summary>
    /// The confirm callback starts the purchase without looking at the action string it receives.
    /// </summary>
    private void WarnBuyPack(string packid)
    {
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to buy this pack?", passCanvas, delegate (string action)
        {
            StartCoroutine(DoBuyPacks(packid));
        });
    }

    /// <summary>
    /// Posts userid, token, packid and isTut to the buy endpoint. As with the view request, the
    /// outcome is read from the "error" key. "success" updates the points and passes the "pack"
    /// card array to processArrayCards. "tut_done" clears isTut and runs the tutorial completion
    /// without a summon. A transport error exits early; any exception while handling the response
    /// shows a danger box that returns to sceneHome.
    /// </summary>
    public IEnumerator DoBuyPacks(string packid)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorNoSb = "no_sb";
        string errorRequest = "invaild_request";
        string errortut_done = "tut_done";

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/shop/spellbind/v1/buy.php";

        /** If user is doing the summon tutorial */
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("packid", packid);
        // WWWForm.AddField has an int overload, so isTut is sent as its decimal text.
        form.AddField("tut", SpellBindBuy.isTut);
       
        string pUrl = FastLinks.fastLink.HOST + host;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            // Ends the coroutine so the failed response is never parsed.
            yield break;
        }

        try
        {
            mData = JsonMapper.ToObject(www.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string error = (string)mData["error"];

                if (error == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                }
                else if (error == errorRequest)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Invaild Request", "Invaild request please try again", passCanvas, delegate (string uName) { });
                }
                else if (error == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, delegate (string uName) { });
                }
                else if (error == errorNoSb)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Out Of SB Points", "You don't have enough SB points", passCanvas, delegate (string uName) { });
                }
                else if (error == errortut_done)
                {
                    SpellBindBuy.isTut = 0;
                    OnCompleteSummon(true);
                }
                else if (error == successSuccess)
                {
                    sb_points = mData["sb"].ToString();
                    JsonData pack = mData["pack"];
                    UpdateUiTexts();
                    processArrayCards(pack);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string uName) { });
                }
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string uName)
            {
                switchScene.OpenScene("sceneHome");
            });

            Debug.Log("failed to parse json: " + ex.ToString());
        }
    }

    /// <summary>
    /// Collects each element's card_path, in response order, into a list. It then creates the
    /// summon scene prefab held by FMessageBox, starts it with that list, and registers
    /// OnCompleteSummon(false) to run when it finishes. The scene is parented to passCanvas after
    /// this setup.
    /// </summary>
    private void processArrayCards(JsonData mData)
    {
        UpdateUiTexts();
        int dataLenth = mData.Count;
        List<string> arrayList = new List<string>();

        for (var i = 0; i < dataLenth; i++)
        {
            string card_path = mData[i]["card_path"].ToString();
            string is_new = mData[i]["is_new"].ToString();

            arrayList.Add(card_path);
        }

        GameObject scene = Instantiate(FMessageBox.mb.SceneSummon) as GameObject;
        FSummon fscene = scene.GetComponent<FSummon>();

        fscene.mStart(arrayList, null);
        fscene.skipEffects = true;
        fscene.OnComplete(delegate () {
            OnCompleteSummon(false);
        });

        scene.transform.SetParent(passCanvas.transform, false);
    }

    /// <summary>
    /// Advances the "summon" tutorial task to step 2. It is reached from the summon scene, from a
    /// "tut_done" response and from SpellBindRolledCards.PopUpClose; the flag is not read.
    /// </summary>
    public void OnCompleteSummon(bool isAlreadyBought)
    {
        CheckTutorialSteps(2);
    }
}
