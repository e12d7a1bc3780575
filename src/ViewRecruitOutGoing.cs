/*
 * Shows the guild's outgoing recruit invites as a scroll list and lets the player cancel an invite
 * or open an invitee's profile popup. Start checks its references, then fetches the list;
 * processData routes error codes, and processListData builds one row per invite, storing the
 * invitee and guild ids in the row's own texts. Cancel asks for confirmation, calls the server and
 * removes the row on success; tapping the card icon fetches the profile and fills a popup copy
 * under passCanvas. A no_permission reply sends the player to the scene named in
 * mRedirectSceneName through the SwitchScene component on the same object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using UnityEngine.Networking;

public class ViewRecruitOutGoing : MonoBehaviour
{

    /// <summary>
    /// Content parent for the invite rows.
    /// </summary>
    public RectTransform scrollBody;
    /// <summary>
    /// Row template; each copy needs children textOtherId, textGuildId, textName, textLevel,
    /// textAtk, textDef, ButtonCancel and ButtonCardIcon.
    /// </summary>
    public GameObject rowDesign;
    /// <summary>
    /// Turned on when the server reports no outgoing invites; Start doesn't check it.
    /// </summary>
    public GameObject no_item_ui;

    /// <summary>
    /// Popup template whose first child is the panel holding the named profile texts and buttonX.
    /// </summary>
    public GameObject passProfilePopup;
    public GameObject passCanvas;

    /// <summary>
    /// Taken from this GameObject in Start and used only by the no_permission callback.
    /// </summary>
    private SwitchScene switchScene;

    /// <summary>
    /// The default "none" is rejected in Start, so a real scene name must be set on the component.
    /// </summary>
    public string mRedirectSceneName = "none";
    /// <summary>
    /// Rows now shown; a successful cancel removes its own row from here, and each refetch destroys
    /// the rest.
    /// </summary>
    private List<GameObject> listItems = new List<GameObject>();

    void Start()
    {
        if (mRedirectSceneName == "none")
        {
            throw new Exception("Please enter a vaiild scene to redirect to");
        }

        if (passProfilePopup == null)
        {
            throw new Exception("Please provide prefab for profile view");
        }

        if (rowDesign == null)
        {
            throw new Exception("Please provide prefab for result data");
        }

        if (scrollBody == null)
        {
            throw new Exception("Scroll body is null, please set!");
        }

        // SwitchScene must sit on the same GameObject for the no_permission redirect to work.
        switchScene = GetComponent<SwitchScene> ();

        ViewRecruitOutBegin();
    }

    public void ViewRecruitOutBegin ()
    {
        StartCoroutine (DoViewOutRecruit ());
    }

    /// <summary>
    /// Old rows are destroyed and the list cleared before the request, so a repeated call replaces
    /// the list.
    /// </summary>
    IEnumerator DoViewOutRecruit ()
    {
        //check and delete previous cards
        for (int i = 0; i < listItems.Count; i++)
        {
            GameObject _ob = listItems[i];
            Destroy(_ob);
        }
        listItems.Clear();

        string passUID_Str = string.Empty + FastDataManager.fastData.USERGAMEID;
        string passToken = FastDataManager.fastData.SESSION;

        string passHost = "/secure_api/guild/view_recruit_outgoing.php?";
        // The user id and session token travel in the query string.
        string passUrlStr = FastLinks.fastLink.HOST + passHost + "userid=" + passUID_Str + "&token=" + passToken;

        // The spinner is ended once the request completes, in every outcome.
        GameObject _ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest mRequest = UnityWebRequest.Get(passUrlStr);
        mRequest.timeout = PlayerStatus.TIMEOUT;
        yield return mRequest.Send();

        FMessageBox.mb.EndSpinner(_ob_spinner);

        if (mRequest.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string webData = mRequest.downloadHandler.text;
            processData(webData);
        }
    }

    /// <summary>
    /// no_users_found only turns on the empty-list ui; no_permission shows a message whose callback
    /// opens the redirect scene; invalid user goes to login handling; no access gets its stock
    /// message and other codes the generic host message. A reply without an "error" key is treated
    /// as the invite array.
    /// </summary>
    private void processData(string pJsonData)
    {
        string NO_USERS_FOUND = "no_users_found";
        string invaild_user = "invaild_user";
        string no_access = "no_access";
        string no_permission = "no_permission";

        JsonData mData = null;

        try
        {
            mData = JsonMapper.ToObject(pJsonData);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string mS = (string)mData["error"];

                if (mS == invaild_user)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (mS == no_access)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(
                    DataErrors.dataError.ErrorNoAccessTitle, 
                    DataErrors.dataError.ErrorNoAccessBody, 
                    passCanvas);
                }
                else if (mS == NO_USERS_FOUND)
                {
                    //no outgoing invites, show the empty list ui
                    no_item_ui.SetActive(true);
                }
                else if (mS == no_permission)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(
                        DataErrors.dataError.ErrorPermissionTitle, 
                        DataErrors.dataError.ErrorPermissionBody, 
                        passCanvas, 
                        (s) => 
                        {
                            switchScene.OpenScene (mRedirectSceneName);
                        });
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(
                    DataErrors.dataError.ErrorHostTitle, 
                    DataErrors.dataError.ErrorHostBody, 
                    passCanvas);
                }
            }
            else
            {
                processListData(mData);
            }
        }
        catch (Exception e)
        {
            // Malformed JSON, failed casts and any exception from processListData, including the
            // missing-child one, end here as the generic host error.
            FMessageBox.mb.Show_MessageBoxInfo(
                DataErrors.dataError.ErrorHostTitle, 
                DataErrors.dataError.ErrorHostBody, 
                passCanvas);
            Debug.Log("expection: " + e.ToString());
        }
    }

    /// <summary>
    /// Each array entry supplies id, guild_id, name, atk, def, level and profile_img; the ids are
    /// written into the row's texts so the listeners read them back at click time.
    /// </summary>
    private void processListData (JsonData mData)
    {
        for (int i = 0; i < mData.Count; i++)
        {
            GameObject ob = Instantiate(rowDesign);
            ob.SetActive(true);

            Text textOtherId = null;
            Text textGuildId = null;
            TextMeshProUGUI textName = null;
            TextMeshProUGUI textLevel = null;
            TextMeshProUGUI textAtk = null;
            TextMeshProUGUI textDef = null;

            Button buttonCancelInvite = null;
            Button btnCardIcon = null;

            try
            {
                textOtherId = ob.transform.Find("textOtherId").GetComponent<Text>();
                textGuildId = ob.transform.Find("textGuildId").GetComponent<Text>();
                textName = ob.transform.Find("textName").GetComponent<TextMeshProUGUI>();
                textLevel = ob.transform.Find("textLevel").GetComponent<TextMeshProUGUI>();
                textAtk = ob.transform.Find("textAtk").GetComponent<TextMeshProUGUI>();
                textDef = ob.transform.Find("textDef").GetComponent<TextMeshProUGUI>();

                buttonCancelInvite = ob.transform.Find("ButtonCancel").GetComponent<Button>();
                btnCardIcon = ob.transform.Find("ButtonCardIcon").GetComponent<Button>();
            }
            catch (Exception e)
            {
                Debug.Log("Failed to get some text objects!" + e.ToString());
                // Caught by processData, which turns it into the host error message.
                throw new Exception("Trying to find objects not inside the view");
            }

            textOtherId.text = string.Empty + mData[i]["id"];
            textGuildId.text = string.Empty + mData[i]["guild_id"];
            textName.text = string.Empty + mData[i]["name"];

            textAtk.text = "<color=yellow>ATK: </color>" + mData[i]["atk"];
            textDef.text = "<color=yellow>DEF: </color>" + mData[i]["def"];
            textLevel.text = "<color=yellow>LEVEL: </color>" + mData[i]["level"];

            // profile_img is a card id; CardManager supplies its thumbnail sprite for the icon
            // button.
            string pFCardID = string.Empty + mData[i]["profile_img"];

            Image _image = btnCardIcon.GetComponent<Image>();
            Sprite _sprite = CardManager.cardManager.getFCardSpriteThumbnail(pFCardID);
            _image.sprite = _sprite;

            // These locals are declared inside the loop, so each listener sees only its own row's
            // texts and GameObject; passing ob lets a successful cancel remove exactly this row.
            buttonCancelInvite.onClick.AddListener(() => {
                onClickCancelInvite(textOtherId.text, textGuildId.text, ob);
            });

            btnCardIcon.onClick.AddListener(() => {
                onClickViewProfile(textOtherId.text, btnCardIcon);
            });

            ob.transform.SetParent(scrollBody.transform, false);
            listItems.Add(ob);
        }
    }

    /// <summary>
    /// Reads the user id and session when the button is pressed, then asks for confirmation; the
    /// callback starts the cancel request with those values, the guild id and the row.
    /// </summary>
    private void onClickCancelInvite (string pOtherId, string pGuildId, GameObject pGameObject) 
    {
        string passUserid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string passOtherid = pOtherId;
        string passToken = FastDataManager.fastData.SESSION;

        FMessageBox.mb.Show_ConfirmMessageBox(
            string.Empty, 
            "Are you sure?", 
            passCanvas, 
            (s) => {
                StartCoroutine(FCancelInvite(
                    passUserid, 
                    passOtherid, 
                    passToken,
                    pGuildId,
                    pGameObject
                ));
            });
    }

    /// <summary>
    /// The reply must carry an "error" key: "success" there removes the row, invalid user goes to
    /// login handling, and a reply without the key shows the host error.
    /// </summary>
    public IEnumerator FCancelInvite(string pUserid, string pOtherid, string pToken, string pGuildId, GameObject pGameObject)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";

        string host = "/secure_api/guild/cancel_guild_invite.php?";
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken + "&guildid=" + pGuildId;

        GameObject _ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);
        
        UnityWebRequest mRequest = UnityWebRequest.Get(pUrl);
        mRequest.timeout = PlayerStatus.TIMEOUT;
        yield return mRequest.Send();
        
        FMessageBox.mb.EndSpinner (_ob_spinner);
        
        JsonData mData = null;
        
        if (mRequest.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            try
            {
                mData = JsonMapper.ToObject(mRequest.downloadHandler.text);

                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string mS = (string)mData["error"];

                    if (mS == errorInvaildUser)
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(mRequest.downloadHandler.text);
                    }
                    else if (mS == errorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(
                        DataErrors.dataError.ErrorNoAccessTitle, 
                        DataErrors.dataError.ErrorNoAccessBody, 
                        passCanvas);
                    }
                    else if (mS == successSuccess)
                    {
                        // Destroy takes effect at the end of the frame, while Remove takes the row
                        // out of listItems at once so a later refresh no longer sees it.
                        Destroy(pGameObject);
                        listItems.Remove(pGameObject);
                    }
                    else
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(
                        DataErrors.dataError.ErrorHostTitle, 
                        DataErrors.dataError.ErrorHostBody, 
                        passCanvas);
                    }
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(
                    DataErrors.dataError.ErrorHostTitle, 
                    DataErrors.dataError.ErrorHostBody, 
                    passCanvas);
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(
                DataErrors.dataError.ErrorHostTitle, 
                DataErrors.dataError.ErrorHostBody, 
                passCanvas);
                Debug.Log("failed to parse json: " + e.ToString());
            }
        }
    }
        
    /// <summary>
    /// pIndex is the invitee id read from the row's textOtherId when the icon was tapped.
    /// </summary>
    private void onClickViewProfile (string pIndex, Button pButtonProfile)
    {
        string pUserid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string pOtherid = pIndex;
        string pToken = FastDataManager.fastData.SESSION;

        StartCoroutine(FShowProfile(pUserid, pOtherid, pToken));
    }
    
    /// <summary>
    /// Here invalid_user only shows a message box instead of going to login handling, and
    /// no_profile_found gets a fixed notice. Success also arrives under the "error" key; a reply
    /// without that key shows nothing.
    /// </summary>
    public IEnumerator FShowProfile(string pUserid, string pOtherid, string pToken)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorNoProfile = "no_profile_found";
        
        string host = "/secure_api/profile/userprofile_popup.php?";
        string pUrl = FastLinks.fastLink.HOST + host + "&userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;
        
        GameObject _ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);
        
        UnityWebRequest mRequest = UnityWebRequest.Get(pUrl);
        mRequest.timeout = PlayerStatus.TIMEOUT;
        yield return mRequest.Send();
        
        FMessageBox.mb.EndSpinner (_ob_spinner);
        
        JsonData mData = null;
        
        if (mRequest.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            try
            {
                mData = JsonMapper.ToObject(mRequest.downloadHandler.text);
                
                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string mS = (string)mData["error"];
                    
                    if (mS == errorInvaildUser)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(
                            DataErrors.dataError.ErrorInvaildTitle, 
                            DataErrors.dataError.ErrorInvaildBody, 
                            passCanvas);
                    }
                    else if (mS == errorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(
                            DataErrors.dataError.ErrorNoAccessTitle, 
                            DataErrors.dataError.ErrorNoAccessBody, 
                            passCanvas);
                    }
                    else if (mS == errorNoProfile)
                    {
                        string passTitle = "No Profile";
                        string passBody = "This user does not have a profile yet";
                        
                        FMessageBox.mb.Show_MessageBoxInfo(passTitle, passBody, passCanvas);
                    }
                    else if (mS == successSuccess)
                    {
                        // Each value is turned into text with string.Empty before the popup is
                        // built.
                        string passName = string.Empty + mData["name"];
                        string passLevel = string.Empty + mData["level"];
                        string passType = string.Empty + mData["type"];
                        string passFP = string.Empty + mData["fp_gained"];
                        string passProgress = string.Empty + mData["progress"];
                        string passBLog = string.Empty + mData["battlelog"];
                        string passTotalBattleWinrate = string.Empty + mData["winrate"];
                        string passSBPoints = string.Empty + mData["sb_points"];
                        string passAR = string.Empty + mData["guild_record"];
                       string passCW = string.Empty + mData["con_wins"];
                        string passEternals = string.Empty + mData["eternals"];
                        string passMaxEternals = string.Empty + mData["max_eternals"];
                        string passEnergyRecharge = string.Empty + mData["energy_recharge"];
                        
                        // Parented with its local layout kept; ProfileButton_X later destroys this
                        // root, not only the panel.
                        GameObject xxob = Instantiate(passProfilePopup);
                        xxob.transform.SetParent(passCanvas.transform, false);
                        //child(0) is the panel inside the popup root
                        GameObject thePanel = xxob.transform.GetChild(0).gameObject;
                        
                        try
                        {
                            Text textName = thePanel.transform.Find("textName").GetComponent<Text>();
                            Text textLevel = thePanel.transform.Find("textLevel").GetComponent<Text>();
                            Text textType = thePanel.transform.Find("textType").GetComponent<Text>();
                            Text textFP = thePanel.transform.Find("textFpGained").GetComponent<Text>();
                            Text textProgress = thePanel.transform.Find("textProgress").GetComponent<Text>();
                            Text textBLog = thePanel.transform.Find("textBattleLog").GetComponent<Text>();
                            Text textTotalBattleWinrate = thePanel.transform.Find("textWinRate").GetComponent<Text>();
                            Text textSBPoints = thePanel.transform.Find("textSBPoints").GetComponent<Text>();
                            Text textGR = thePanel.transform.Find("textAffilitationRecord").GetComponent<Text>();
                            Text textCW = thePanel.transform.Find("textConsecutiveWinsRecord").GetComponent<Text>();
                            Text textEternals = thePanel.transform.Find("textEternals").GetComponent<Text>();
                            Text textMaxEternals = thePanel.transform.Find("textMaximumEternals").GetComponent<Text>();
                            Text textEnergyRecharge = thePanel.transform.Find("textEnergyRecharge").GetComponent<Text>();
                            
                            Button ButtonX = thePanel.transform.Find("buttonX").GetComponent<Button>();
                            
                            // The listener captures xxob so the close button removes the whole
                            // popup it belongs to.
                            ButtonX.onClick.AddListener(() => {
                                ProfileButton_X(xxob);
                            });
                          
                            textName.text = passName;
                            textLevel.text = passLevel;
                            textType.text = passType;
                            textFP.text = passFP;
                            textProgress.text = passProgress;
                            textBLog.text = passBLog;
                            textTotalBattleWinrate.text = passTotalBattleWinrate;
                            textSBPoints.text = passSBPoints;
                            textGR.text = passAR;
                            textCW.text = passCW;
                            textEternals.text = passEternals;
                            textMaxEternals.text = passMaxEternals;
                            textEnergyRecharge.text = passEnergyRecharge;
                        }
                        catch (Exception e)
                        {
                            // A missing named child is rethrown here and caught by the outer
                            // handler, which shows the host error message.
                            throw new Exception("There are missing texts on the prefab provided for popup ui: " + e.ToString());
                        }
                    }
                    else
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(
                            DataErrors.dataError.ErrorHostTitle, 
                            DataErrors.dataError.ErrorHostBody, 
                            passCanvas);
                    }
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(
                DataErrors.dataError.ErrorHostTitle, 
                DataErrors.dataError.ErrorHostBody, 
                passCanvas);
                Debug.Log("failed to parse json: " + e.ToString());
            }
        }
    }

    /// <summary>
    /// Called from a profile popup's close button with that popup's root.
    /// </summary>
    void ProfileButton_X (GameObject pProfilePopup)
    {
        Destroy(pProfilePopup);
    }
}
