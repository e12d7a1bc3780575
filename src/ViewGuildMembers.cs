/*
 * Shows the signed-in player's guild members as rows in a scrolling panel. From each row the
 * player can open that member's profile, and can kick, promote or demote the member when their
 * rank allows it. Start checks the inspector references and then asks the server for the player's
 * own power. Only a "success" reply stores that power in mPower and starts the member-list
 * request. Each row is built from a prefab, with its action buttons shown or hidden by comparing
 * mPower against the member's power. Every action first asks for confirmation, then sends a GET
 * request carrying the user id and session token, and routes the reply's "error" field to a
 * message box, the login handler or a scene switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Meant to be placed once in the scene, on a GameObject that also has a SwitchScene component,
/// because Start fetches that component from the same object.
/// </summary>
public class ViewGuildMembers : MonoBehaviour
{
    //for 1 scene only script
    public RectTransform scrollBody;
    /// <summary>
    /// Template cloned once per member. It needs the children textOtherId, textGuildId, textName,
    /// textLevel, textAtk, textDef, textRole, textFp, textActive, textPower, ButtonKick,
    /// ButtonPromote, ButtonDemote and ButtonCardIcon. If one is missing, Find returns null and the
    /// chained GetComponent throws.
    /// </summary>
    public GameObject rowDesignItem;
    /// <summary>
    /// Popup cloned under passCanvas when a profile loads. Its first child must hold the named Text
    /// objects and the buttonX close button that FShowProfile looks up.
    /// </summary>
    public GameObject passProfilePopup;
    /// <summary>
    /// Shared parent for every spinner, message box and profile popup this script opens.
    /// </summary>
    public GameObject passCanvas;

    /// <summary>
    /// Thumbnail used on a row's card button when CardManager returns no sprite for the member's
    /// profile_img value.
    /// </summary>
    public Sprite defaultImage;

    /// <summary>
    /// Taken from this GameObject in Start. It is used only to leave the scene when the server
    /// reports no guild or no members.
    /// </summary>
    private SwitchScene switchScene;
    /// <summary>
    /// Rows currently shown in scrollBody. DoGuildMembers destroys and clears them before a reload,
    /// and a successful kick removes its own row, so the list matches what is on screen.
    /// </summary>
    private List<GameObject> listItems = new List<GameObject>();

    /// <summary>
    /// Stays "none" until get_power answers "success". processListData gives action buttons only
    /// when this is "leader" or "officer"; any other value hides all of them.
    /// </summary>
    private string mPower = "none";
    /// <summary>
    /// Must be changed from "none" in the inspector or Start throws. It is the scene opened when
    /// the player has no guild or the guild has no members.
    /// </summary>
    public string mRedirectSceneName = "none";

    // Use this for initialization
    void Start ()
    {
        // The checks run before any request, so a scene missing a reference stops here. An
        // exception thrown from Start also means the StartCoroutine call below never runs.
        if (mRedirectSceneName == "none")
        {
            throw new Exception("Enter a vaild scene name to redirect to");
        }

        if (passProfilePopup == null)
        {
            throw new Exception("Please provide prefab for profile view");
        }

        if (rowDesignItem == null)
        {
            throw new Exception("Please provide prefab for result data");
        }

        if (scrollBody == null)
        {
            throw new Exception("Scroll body is null, please set!");
        }

        // GetComponent gives null if no SwitchScene sits on this GameObject. The failure would
        // then only surface later, when a redirect is attempted.
        switchScene = GetComponent<SwitchScene>();

        // Loading the member list is chained behind this request, because the row buttons depend
        // on mPower being known first.
        StartCoroutine(FGetPower());
    }

    /// <summary>
    /// Asks the server what power the player holds in their guild. Only the "success" branch
    /// continues to ViewGuildMembersBegin; every other reply ends the flow here with a message, a
    /// login prompt or a redirect.
    /// </summary>
    public IEnumerator FGetPower()
    {
        const string errorInvaildUser = "invaild_user";
        const string errorNoAccess = "no_access";
        const string successSuccess = "success";
        const string errorNoGuild = "no_guild";
        const string host = "/secure_api/guild/get_power.php?";

        // Concatenating with "" turns the id into a string whatever its stored type.
        var uid = "" + FastDataManager.fastData.USERGAMEID;
        var token = FastDataManager.fastData.SESSION;
        var pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token;

        // The spinner is ended right after the request returns, before any branch runs, so every
        // outcome below removes it.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        // Suspends the coroutine until the request completes or PlayerStatus.TIMEOUT elapses.
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        // isError reports transport failures such as no connection or a timeout. A reply that
        // arrives but does not parse as JSON falls through to the catch below.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            // The server reports the outcome in the "error" field, "success" included. A reply
            // that lacks the field is treated as a host error.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                var message = (string)mData["error"];

                if (message == errorInvaildUser)
                {
                    // The raw reply text is handed over unchanged for the login handler to use.
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }

                else if (message == errorNoGuild)
                {
                    // A player without a guild has nothing to view here, so the scene is left.
                    switchScene.OpenScene(mRedirectSceneName);
                }

                else if (message == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }

                else if (message == successSuccess)
                {
                    // The cast throws if "power" is missing or not a string. The catch then shows
                    // a host error, and the member list is never requested.
                    mPower = (string)mData["power"];
              
                    // Only reached after mPower holds the server's value, which processListData
                    // needs in order to decide which buttons each row gets.
                    ViewGuildMembersBegin();
                }

                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
            else
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            }
        }
        catch (Exception e)
        {
            // Catches both JSON parse failures and any exception thrown inside the branches above,
            // such as a failed cast.
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            UnityEngine.Debug.Log("failed to parse json: " + e.ToString());
        }
    }

    /// <summary>
    /// Public entry that (re)loads the list. Calling it again is allowed because DoGuildMembers
    /// first removes the rows from the previous load.
    /// </summary>
    public void ViewGuildMembersBegin()
    {
        StartCoroutine(DoGuildMembers());
    }

    /// <summary>
    /// Fetches the guild's members and hands the raw reply to processData. Old rows are removed
    /// before the request is sent, so the panel stays empty while the spinner shows.
    /// </summary>
    IEnumerator DoGuildMembers()
    {
        //destroy the previous rows of data
        for (var a = 0; a < listItems.Count; a++)
        {
            var item = listItems[a];
            // Destroy takes effect at the end of the frame. The rows disappear before any new ones
            // arrive, because the new rows are only added after the request yields.
            Destroy(item);
        }
        // Clearing drops the references to the destroyed rows, so a later reload does not try to
        // destroy them again.
        listItems.Clear();

        var uid = "" + FastDataManager.fastData.USERGAMEID;
        var token = FastDataManager.fastData.SESSION;
        const string host = "/secure_api/guild/guild_members.php?";
        // Same query shape as get_power: the user id and session token only. The server works out
        // the guild from them.
        var pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token;
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        if (www1.isError)
        {
            // On a network failure the old rows are already gone and nothing replaces them; only
            // the host-error handler runs.
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            var pData = www1.downloadHandler.text;
            processData(pData);
        }
    }

    /// <summary>
    /// Parses the member-list reply. An "error" field means a status code; without one the payload
    /// is the member array itself and goes on to processListData.
    /// </summary>
    private void processData(string pJsonData)
    {
        const string errorNoGuild = "no_guild";
        const string errorNoMembers = "no_members";
        const string errorInvaildUser = "invaild_user";
        const string errorNoAccess = "no_access";

        JsonData mData = null;
        try
        {

            // A reply with no "error" key is assumed to be a JSON array with one object per
            // member.
            mData = JsonMapper.ToObject(pJsonData);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                var message = (string)mData["error"];
                if (message == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (message == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }
                else if (message == errorNoGuild)
                {
                    // The no_guild and no_members cases share the same exit, since either way
                    // there are no rows to show.
                    switchScene.OpenScene(mRedirectSceneName);
                }
                else if (message == errorNoMembers)
                {
                    switchScene.OpenScene(mRedirectSceneName);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
            else
            {
                //normal operation
                processListData(mData);
            }
        }
        catch (Exception e)
        {
            // This catch also covers exceptions from processListData, for example a row prefab
            // missing a named child. Rows finished before the failure remain in scrollBody and
            // listItems.
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            UnityEngine.Debug.Log("expection: " + e.ToString());
        }
    }

    /// <summary>
    /// Builds one row per element of mData, sets its texts and thumbnail, chooses its visible
    /// action buttons from mPower and the member's power, wires its click handlers, and then
    /// parents it under scrollBody.
    /// </summary>
    private void processListData(JsonData mData)
    {
        for (var a = 0; a < mData.Count; a++)
        {
            // The row is cloned without a parent and attached at the end of the loop, once all its
            // fields and listeners are set.
            var ob = Instantiate(rowDesignItem);
            // The row is activated explicitly, so an inactive template object in the scene still
            // yields visible rows.
            ob.SetActive(true);
            
            Text textOtherId = null;
            Text textGuildId = null;
            TextMeshProUGUI textName = null;
            TextMeshProUGUI textLevel = null;
            TextMeshProUGUI textAtk = null;
            TextMeshProUGUI textDef = null;
            TextMeshProUGUI textRole = null;
            TextMeshProUGUI textFp = null;
            TextMeshProUGUI textLastActive = null;
            TextMeshProUGUI textMemberType = null;
            Button buttonKick = null;
            Button btnPromote = null;
            Button btnDemote = null;
            Button btnCardIcon = null;

            // These two plain Text fields carry the member id and guild id. The click handlers
            // read them back when the button is pressed, so they act as the row's stored keys.
            textOtherId = ob.transform.Find("textOtherId").GetComponent<Text>();
            textGuildId = ob.transform.Find("textGuildId").GetComponent<Text>();
            textName = ob.transform.Find("textName").GetComponent<TextMeshProUGUI>();
            textLevel = ob.transform.Find("textLevel").GetComponent<TextMeshProUGUI>();
            textAtk = ob.transform.Find("textAtk").GetComponent<TextMeshProUGUI>();
            textDef = ob.transform.Find("textDef").GetComponent<TextMeshProUGUI>();
            textRole = ob.transform.Find("textRole").GetComponent<TextMeshProUGUI>();
            textFp = ob.transform.Find("textFp").GetComponent<TextMeshProUGUI>();
            textLastActive = ob.transform.Find("textActive").GetComponent<TextMeshProUGUI>();
            textMemberType = ob.transform.Find("textPower").GetComponent<TextMeshProUGUI>();
            buttonKick = ob.transform.Find("ButtonKick").GetComponent<Button>();
            btnPromote = ob.transform.Find("ButtonPromote").GetComponent<Button>();
            btnDemote = ob.transform.Find("ButtonDemote").GetComponent<Button>();
            btnCardIcon = ob.transform.Find("ButtonCardIcon").GetComponent<Button>();

            // All three action buttons start hidden. The permission branches below only switch on
            // the ones the player may use, so any unmatched case stays hidden.
            btnDemote.gameObject.SetActive(false);
            buttonKick.gameObject.SetActive(false);
            btnPromote.gameObject.SetActive(false);

            // Concatenating with "" renders each JSON value through its string form, whether the
            // server sent a number or a string.
            textName.text = "" + mData[a]["name"];
            // The color tags are rich text that TextMeshPro renders, so only the label appears
            // yellow.
            textAtk.text = "<color=yellow>ATK:</color> " + mData[a]["atk"];
            textDef.text = "<color=yellow>DEF:</color> " + mData[a]["def"];
            textLevel.text = "<color=yellow>LEVEL:</color> " + mData[a]["lvl"];
            textRole.text = "<color=yellow>ROLE:</color> " + mData[a]["role"];
            textFp.text = "<color=yellow>FP:</color> " + mData[a]["fp"];
            textLastActive.text = "" + mData[a]["lastlogin"];
            textOtherId.text = "" + mData[a]["id"];
            textGuildId.text = "" + mData[a]["guild_id"];
            textMemberType.text = "<color=yellow>RANK:</color> " + mData[a]["rank"];
            var image = "" + mData[a]["profile_img"];
            var buttonImage = btnCardIcon.GetComponent<Image>();
            // profile_img is passed to CardManager as a card key. A null result falls back to
            // defaultImage, so the button never shows an empty sprite.
            var imageSprite = CardManager.cardManager.getFCardSpriteThumbnail(image);
            buttonImage.sprite = imageSprite == null ? defaultImage : imageSprite;
            // The member's "power" decides the buttons, while the separate "rank" field is only
            // displayed.
            var memberType = "" + mData[a]["power"];

            // Example with mPower "leader": an "officer" row gets kick and demote, a "member" row
            // gets kick and promote, and a "leader" row or any other value keeps all three hidden
            // from the defaults above.
            if (mPower == "leader")
            {
                if (memberType == "officer")
                {
                    buttonKick.gameObject.SetActive(true);
                    btnDemote.gameObject.SetActive(true);
                    btnPromote.gameObject.SetActive(false);
                }

                if (memberType == "member")
                {
                    buttonKick.gameObject.SetActive(true);
                    btnDemote.gameObject.SetActive(false);
                    btnPromote.gameObject.SetActive(true);
                }
            }
            else if (mPower == "officer")
            {
                if (memberType == "leader")
                {
                    buttonKick.gameObject.SetActive(false);
                    btnDemote.gameObject.SetActive(false);
                    btnPromote.gameObject.SetActive(false);
                }
                else if(memberType == "officer")
                {
                    buttonKick.gameObject.SetActive(false);
                    btnDemote.gameObject.SetActive(false);
                    btnPromote.gameObject.SetActive(false);
                }
                else
                {
                    buttonKick.gameObject.SetActive(true);
                    btnDemote.gameObject.SetActive(false);
                    btnPromote.gameObject.SetActive(false);
                }
            }
            else
            {
                buttonKick.gameObject.SetActive(false);
                btnDemote.gameObject.SetActive(false);
                btnPromote.gameObject.SetActive(false);
            }

            // Each lambda captures this row's own components and GameObject, so a press acts on
            // its own row. The ids are read from the text fields at click time, not copied here.
            buttonKick.onClick.AddListener(() =>
            {
                onClickKickMember(textOtherId.text, textGuildId.text, ob);
            });

            btnPromote.onClick.AddListener(() =>
            {
                // Promote and demote receive both buttons and the rank text, so a success can
                // update this row in place without reloading the list.
                onClickPromote(textOtherId.text, textGuildId.text, btnPromote, btnDemote, textMemberType, ob);
            });

            btnDemote.onClick.AddListener(() =>
            {
                onClickDemote(textOtherId.text, textGuildId.text, btnPromote, btnDemote, textMemberType, ob);
            });

            btnCardIcon.onClick.AddListener(() =>
            {
                onClickViewProfile(textOtherId.text, btnCardIcon);
            });

            //set the list
            ob.transform.SetParent(scrollBody.transform, false);

            // Adding the row here lets the next reload or a kick find and destroy it.
            listItems.Add(ob);
        }
    }

    /// <summary>
    /// Reads the player's id and token at click time and asks for confirmation. Only the callback
    /// passed to the confirm box starts the kick request.
    /// </summary>
    private void onClickKickMember(string pOtherId, string pGuildId, GameObject pGameObject)
    {
        var uid = "" + FastDataManager.fastData.USERGAMEID;
        var oid = pOtherId;
        var token = FastDataManager.fastData.SESSION;

        const string title = "Kick Member";
        const string body = "Are you sure you want to kick this member?";

        FMessageBox.mb.Show_ConfirmMessageBox(title, body, passCanvas, xd =>
        {
            StartCoroutine(FKickMember(uid, oid, token, pGuildId, pGameObject));
        }, null);
    }

    /// <summary>
    /// Sends the kick for one member. On "success" it destroys that member's row and removes it
    /// from listItems; every other status only shows a message.
    /// </summary>
    public IEnumerator FKickMember(string pUserid, string pOtherid, string pToken, string pGuildId, GameObject pGameObject)
    {
        const string errorInvaildUser = "invaild_user";
        const string errorNoAccess = "no_access";
        const string successSuccess = "success";
        const string errorNoPermission = "no_permission";
        const string errorServer = "server_error";
        const string host = "/secure_api/guild/kick_member.php?";

        // otherid selects the member being kicked, and guildid comes from the row's textGuildId.
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid
            + "&token=" + pToken + "&guildid=" + pGuildId;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                var message = (string)mData["error"];

                if (message == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }

                else if (message == errorNoPermission)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorPermissionTitle, DataErrors.dataError.ErrorPermissionBody, passCanvas, null);
                }

                else if (message == errorServer)
                {
                    //get the error message from the host
                    var title = "" + mData["s_title"];
                    var body = "" + mData["s_text"];
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }

                else if (message == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }

                else if (message == successSuccess)
                {
                    UnityEngine.Debug.Log("success");
                    // Both steps are needed: Destroy clears the screen, and Remove stops a later
                    // reload from destroying the row again.
                    Destroy(pGameObject);
                    listItems.Remove(pGameObject);
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorKickedMemberTitle, DataErrors.dataError.ErrorKickedMemberBody, passCanvas, null);
                }

                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            UnityEngine.Debug.Log("failed to parse json: " + e.ToString());
        }
    }

    /// <summary>
    /// Same confirm-then-request pattern as the kick. The row's buttons and rank text are passed
    /// through so FPromoteMember can update them.
    /// </summary>
    private void onClickPromote(string pOtherId, string pGuildId, Button pBtnPromote, Button pBtnDemote, 
        TextMeshProUGUI textPower, GameObject pGameObject)
    {
        var uid = "" + FastDataManager.fastData.USERGAMEID;
        var oid = pOtherId;
        var token = FastDataManager.fastData.SESSION;

        const string title = "Promote Member";
        const string body = "Are you sure you want to promote this member?";

        FMessageBox.mb.Show_ConfirmMessageBox(title, body, passCanvas, xd =>
        {
            StartCoroutine(FPromoteMember(uid, oid, token, pGuildId, pBtnPromote, pBtnDemote, textPower, pGameObject));
        }, null);
    }

    /// <summary>
    /// Sends the promotion for one member. On "success" it swaps the row's promote button for
    /// demote and sets the rank text, without reloading the list.
    /// </summary>
    public IEnumerator FPromoteMember(string pUserid, string pOtherid, string pToken, string pGuildId, Button pBtnPromote, 
        Button pBtnDemote, TextMeshProUGUI textPower, GameObject pGameObject)
    {
        const string errorInvaildUser = "invaild_user";
        const string errorNoAccess = "no_access";
        const string successSuccess = "success";
        const string errorNoPersmission = "no_permission";
        // Sent when the guild already has as many officers as it allows; it gets its own message
        // from DataErrors.
        const string errorMaxOfficers = "guild_max_officers";
        const string errorServer = "server_error";
        const string host = "/secure_api/guild/promote_member.php?";

        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid
            + "&token=" + pToken + "&guildid=" + pGuildId;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        JsonData mData = null;
        try
        {

            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                var message = (string)mData["error"];
                if (message == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }

                else if (message == errorMaxOfficers)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorMaxOfficersTitle, DataErrors.dataError.ErrorMaxOfficersBody, passCanvas, null);
                }

                else if (message == errorServer)
                {
                    //get the error message from the host
                    var title = "" + mData["s_title"];
                    var body = "" + mData["s_text"];
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }

                else if (message == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }

                else if (message == errorNoPersmission)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorPermissionTitle, DataErrors.dataError.ErrorPermissionBody, passCanvas, null);
                }

                else if (message == successSuccess)
                {
                    UnityEngine.Debug.Log("success promote");
                    // The kick button is left as it is; only promote and demote swap.
                    pBtnPromote.gameObject.SetActive(false);
                    pBtnDemote.gameObject.SetActive(true);
                    // This replaces the whole rank text with the plain word, without the RANK
                    // prefix that processListData set.
                    textPower.text = "Officer";
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorPromoteMemberTitle, DataErrors.dataError.ErrorPromoteMemberBody, passCanvas, null);
                }

                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            UnityEngine.Debug.Log("failed to parse json: " + e.ToString());
        }
    }

    /// <summary>
    /// Mirror of onClickPromote: it confirms first and then starts FDemoteMember with the same row
    /// references.
    /// </summary>
    private void onClickDemote(string pOtherId, string pGuildId, Button pBtnPromote, Button pBtnDemote,
        TextMeshProUGUI textPower, GameObject pGameObject)
    {
        var uid = "" + FastDataManager.fastData.USERGAMEID;
        var oid = pOtherId;
        var token = FastDataManager.fastData.SESSION;

        const string title = "Demote Member";
        const string body = "Are you sure you want to demote this member?";

        FMessageBox.mb.Show_ConfirmMessageBox(title, body, passCanvas, xd =>
        {
            StartCoroutine(FDemoteMember(uid, oid, token, pGuildId, pBtnPromote, pBtnDemote, textPower, pGameObject));
        }, null);
    }

    /// <summary>
    /// Sends the demotion for one member. On "success" it swaps the buttons back to promote and
    /// sets the rank text to the plain word Member.
    /// </summary>
    public IEnumerator FDemoteMember(string pUserid, string pOtherid, string pToken, string pGuildId, 
        Button pBtnPromote, Button pBtnDemote, TextMeshProUGUI textPower, GameObject pGameObject)
    {
        const string errorInvaildUser = "invaild_user";
        const string errorNoAccess = "no_access";
        const string successSuccess = "success";
        const string errorNoPersmission = "no_permission";
        const string errorServer = "server_error";
        const string host = "/secure_api/guild/demote_member.php?";

        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&otherid=" + pOtherid
            + "&token=" + pToken + "&guildid=" + pGuildId;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        JsonData mData = null;
        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                var message = (string)mData["error"];

                if (message == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }

                else if (message == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }

                else if (message == errorServer)
                {
                    //get the error message from the host
                    var title = "" + mData["s_title"];
                    var body = "" + mData["s_text"];
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }

                else if (message == errorNoPersmission)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorPermissionTitle, DataErrors.dataError.ErrorPermissionBody, passCanvas, null);
                }

                else if (message == successSuccess)
                {
                    UnityEngine.Debug.Log("success demote");
                    // The inverse of the promote swap, so the same row can be promoted again
                    // without a reload.
                    pBtnPromote.gameObject.SetActive(true);
                    pBtnDemote.gameObject.SetActive(false);
                    textPower.text = "Member";
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorDemoteMemberTitle, DataErrors.dataError.ErrorDemoteMemberBody, passCanvas, null);
                }

                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
            else
            {
                // A reply without an "error" field shows a host error here.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            UnityEngine.Debug.Log("failed to parse json: " + e.ToString());
        }
    }

    /// <summary>
    /// pIndex holds the member id read from the row's textOtherId when the card button was pressed.
    /// </summary>
    private void onClickViewProfile(string pIndex, Button pButtonProfile)
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string oid = pIndex;
        string token = FastDataManager.fastData.SESSION;

        StartCoroutine(FShowProfile(uid, oid, token));
    }

    /// <summary>
    /// Loads one member's profile and fills a new popup from passProfilePopup. Each success adds
    /// another popup on passCanvas, and only its buttonX removes it.
    /// </summary>
    public IEnumerator FShowProfile(string pUserid, string pOtherid, string pToken)
    {
        const string errorInvaildUser = "invaild_user";
        const string errorNoAccess = "no_access";
        const string successSuccess = "success";
        const string errorNoProfile = "no_profile_found";
        const string host = "/secure_api/profile/userprofile_popup.php?";

        // The profile endpoint lives under a different path from the guild calls but takes the
        // same user id and token pair.
        string pUrl1 = FastLinks.fastLink.HOST + host + "&userid=" + pUserid + "&otherid=" + pOtherid + "&token=" + pToken;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl1);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                var message = (string)mData["error"];

                if (message == errorInvaildUser)
                {
                    // Here invaild_user shows a message box, while the other requests in this
                    // class hand that status to the login handler.
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle, DataErrors.dataError.ErrorInvaildBody, passCanvas, null);
                }

                else if (message == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }

                else if (message == errorNoProfile)
                {
                    const string title = "No Profile";
                    const string body = "This user does not have a profile yet";
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }

                else if (message == successSuccess)
                {
                    // All fields are read into strings before the popup exists, so the popup gets
                    // built only after these reads succeed.
                    var name = "" + mData["name"];
                    var level = "" + mData["level"];
                    var type = "" + mData["type"];
                    var fpGained = "" + mData["fp_gained"];
                    var progress = "" + mData["progress"];
                    var battleLog = "" + mData["battlelog"];
                    var winRate = "" + mData["winrate"];
                    var sbPoints = "" + mData["sb_points"];
                    var guildRecord = "" + mData["guild_record"];
                    var conWins = "" + mData["con_wins"];
                    var eternals = "" + mData["eternals"];
                    var maxEternals = "" + mData["max_eternals"];
                    var energyRecharge = "" + mData["energy_recharge"];


                    GameObject xxob = Instantiate(passProfilePopup);

                    // Passing false for worldPositionStays makes the popup take passCanvas's
                    // layout.
                    xxob.transform.SetParent(passCanvas.transform, false);

                    // The texts are looked up under the popup's first child, not its root.
                    GameObject ob7 = xxob.transform.GetChild(0).gameObject;

                    // A missing child rethrows with a prefab-specific message. The outer catch
                    // then shows it as a host error and logs the details.
                    try
                    {
                        Text tName = ob7.transform.Find("textName").GetComponent<Text>();
                        Text tLevel = ob7.transform.Find("textLevel").GetComponent<Text>();
                        Text tType = ob7.transform.Find("textType").GetComponent<Text>();
                        Text tFpGained = ob7.transform.Find("textFpGained").GetComponent<Text>();
                        Text tProgress = ob7.transform.Find("textProgress").GetComponent<Text>();
                        Text tBattleLog = ob7.transform.Find("textBattleLog").GetComponent<Text>();
                        Text tWinRate = ob7.transform.Find("textWinRate").GetComponent<Text>();
                        Text tSbPoints = ob7.transform.Find("textSBPoints").GetComponent<Text>();
                        Text tGuildRecord = ob7.transform.Find("textAffilitationRecord").GetComponent<Text>();
                        Text tConWins = ob7.transform.Find("textConsecutiveWinsRecord").GetComponent<Text>();
                        Text tEternals = ob7.transform.Find("textEternals").GetComponent<Text>();
                        Text tMaxEternals = ob7.transform.Find("textMaximumEternals").GetComponent<Text>();
                        Text tEnergyRecharge = ob7.transform.Find("textEnergyRecharge").GetComponent<Text>();

                        Button bX = ob7.transform.Find("buttonX").GetComponent<Button>();
                        // The listener closes over the popup's root object, so pressing X destroys
                        // the whole instance, not just its first child.
                        bX.onClick.AddListener(() =>
                        {
                            ProfileButton_X(xxob);
                        });

                        tName.text = name;
                        tLevel.text = level;
                        tType.text = type;
                        tFpGained.text = fpGained;
                        tProgress.text = progress;
                        tBattleLog.text = battleLog;
                        tWinRate.text = winRate;
                        tSbPoints.text = sbPoints;
                        tGuildRecord.text = guildRecord;
                        tConWins.text = conWins;
                        tEternals.text = eternals;
                        tMaxEternals.text = maxEternals;
                        tEnergyRecharge.text = energyRecharge;
                    }
                    catch (Exception e)
                    {
                        throw new Exception("There are missing texts on the prefab provided for popup ui: " + e.ToString());
                    }
                }

                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            UnityEngine.Debug.Log("failed to parse json: " + e.ToString());
        }
    }

    /// <summary>
    /// Close handler for one profile popup. Each popup passes its own root object, so closing one
    /// leaves any others open.
    /// </summary>
    private void ProfileButton_X(GameObject pProfilePopup)
    {
        Destroy(pProfilePopup);
    }
}
