/*
 * Loads the player's own profile from the server into on-screen text and image fields when the
 * scene starts, and on request opens a detailed profile popup. FetchProfile and DetailsProfile
 * follow the same pattern: build a GET URL from the stored user id and session token, show a
 * spinner on passCanvas during the request, send transport failures to the host-error handler,
 * then branch on the reply's error field, which also carries success. Only the popup path builds
 * UI from a prefab, and ProfileButton_X destroys that popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using LitJson;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class viewuserprofile : MonoBehaviour {

    // Reverence the prefabos we use for this script
    public GameObject PassProfile;

    /// <summary>
    /// Targets for the summary profile: free-form profile text, the battle log line and the player
    /// name.
    /// </summary>
    public TextMeshProUGUI textProfileData;
    public TextMeshProUGUI textLog;
    public TextMeshProUGUI textPlayerName;
    /// <summary>
    /// Shows the sprite of the player's representative card.
    /// </summary>
    public Image imgProfile;
    public GameObject passCanvas;

	// Use this for initialization
	void Start () {

        LoadProfile();
	}

    public void LoadProfile()
    {
        // Can be called again to refresh the fields; each call starts a new request.
        StartCoroutine(FetchProfile());
    }

    public IEnumerator FetchProfile()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorNoProfile = "no_profile_found";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/profile/ownprofile.php?";

        // Sends the same user id and session token query used elsewhere to the own-profile
        // endpoint.
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token;


        GameObject ob_spin = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spin);

        // A transport error leaves the current fields unchanged.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            JsonData mData = null;
            try
            {
                mData = JsonMapper.ToObject(www1.downloadHandler.text);

                // A reply without an error key takes no branch, so nothing is displayed.
                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string errorType = (string)mData["error"];

                    if (errorType == errorInvaildUser)
                    {
                        // play login view out
                        GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                    }
                    else if (errorType == errorNoProfile)
                    {

                        FMessageBox.mb.Show_MessageBoxInfo("No Profile", "No profile was found, try again", passCanvas);
                    }
                    else if (errorType == errorNoAccess)
                    {

                        // Title and body text for access and host errors come from the shared
                        // DataErrors instance.
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);

                    }
                    else if (errorType == successSuccess)
                    {
                        Debug.Log("success");

                        // A failure reading any of these fields falls into the catch below, which
                        // only logs, so the previous text stays on screen.
                        string result_name = mData["name"].ToString();
                        string result_level = mData["level"].ToString();
                        string result_element = mData["element"].ToString();
                        string result_fp = mData["fp"].ToString();
                        string result_Progress = mData["progress"].ToString();

                        string result_battlewon = mData["wins"].ToString();
                        string result_losses = mData["loses"].ToString();
                        string result_winrate = mData["winrate"].ToString();
                        string result_repcard = mData["rep_card"].ToString();
                        // For example, wins "12", loses "4" and winrate "75" give "Battle log: 12
                        // won / 4 lost (win rate 75)".
                        string result_log = "Battle log: " + result_battlewon + " won / " + result_losses + " lost (win rate " + result_winrate + ")";
                        string profiledata = mData["profile_data"].ToString();



                        // rep_card is used as a card id for the sprite lookup; if no sprite comes
                        // back, the previous image stays.
                        Sprite spr = CardManager.cardManager.getFCardSprite(result_repcard);

                        if (spr != null)
                        {
                            imgProfile.sprite = spr;
                        }

                        textProfileData.text = profiledata;
                        textLog.text = "" + result_log;
                        textPlayerName.text = "" + result_name;

                    }
                    else
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Parse and field errors are only logged here; unlike DetailsProfile, no message
                // box is shown.
                Debug.Log("error loading profile: " + e.ToString());
            }

        }
    }

    public void ShowDetails()
    {
        StartCoroutine(DetailsProfile()); 
    }

    /// <summary>
    /// Requests the detailed profile and, on success, builds a popup from PassProfile filled with
    /// thirteen stat values.
    /// </summary>
    public IEnumerator DetailsProfile()
    {

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorNoProfile = "no_profile_found";

        // The query gives otherid the same id as userid.
        string host = "/secure_api/profile/userprofile_popup.php?";

        // to view other people's profile just add this in the url &otherid=
        string pUrl = FastLinks.fastLink.HOST + host + "&userid=" + uid + "&otherid=" + uid + "&token=" + token;

        // The spinner ends right after the response arrives, before any branch runs.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);

        www1.timeout = PlayerStatus.TIMEOUT;

        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            JsonData mData = null;

            try
            {
                mData = JsonMapper.ToObject(www1.downloadHandler.text);

                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    string errorType = (string)mData["error"];

                    if (errorType == errorInvaildUser)
                    {
                        // play login view out
                        GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                    }
                    else if (errorType == errorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas);
                    }
                    else if (errorType == errorNoProfile)
                    {
                        string s_title = "No Profile";
                        string s_des = "This user does not have a profile";

                        FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvas);
                    }
                    else if (errorType == successSuccess)
                    {
                        // Each value becomes text by concatenation, so numbers and strings both
                        // display as the server sent them.
                        string result_name = "" + mData["name"];
                        string result_level = "" + mData["level"];
                        string result_type = "" + mData["type"];
                        string result_fpG = "" + mData["fp_gained"];
                        string result_progress = "" + mData["progress"];
                        string result_battlelog = "" + mData["battlelog"];
                        string result_winrate = "" + mData["winrate"];
                        string result_sb = "" + mData["sb_points"];
                        string result_guildrecord = "" + mData["guild_record"];
                        string result_conwins = "" + mData["con_wins"];
                        string result_eternals = "" + mData["eternals"];
                        string result_maxetrnals = "" + mData["max_eternals"];
                        string result_erecharge = "" + mData["energy_recharge"];



                        // Show profile details
                        GameObject xxob = Instantiate(PassProfile);
                        // Parented under passCanvas with false, so the prefab keeps its local
                        // layout.
                        xxob.transform.SetParent(passCanvas.transform, false);

                        // The popup's fields live under its first child, so the prefab must keep
                        // that child first.
                        GameObject xxgob = xxob.transform.GetChild(0).gameObject;

                        try
                        {

                            // Each Find needs an exact child name under that first child;
                            // textConsecutiveWins reads the child named textConsecutiveWinsRecord.
                            Text textName = xxgob.transform.Find("textName").GetComponent<Text>() as Text;
                            Text textLevel = xxgob.transform.Find("textLevel").GetComponent<Text>() as Text;
                            Text textType = xxgob.transform.Find("textType").GetComponent<Text>() as Text;
                            Text textFpGained = xxgob.transform.Find("textFpGained").GetComponent<Text>() as Text;
                            Text textProgress = xxgob.transform.Find("textProgress").GetComponent<Text>() as Text;
                            Text textBattleLog = xxgob.transform.Find("textBattleLog").GetComponent<Text>() as Text;
                            Text textWinRate = xxgob.transform.Find("textWinRate").GetComponent<Text>() as Text;
                            Text textSBPoints = xxgob.transform.Find("textSBPoints").GetComponent<Text>() as Text;
                            Text textAffilitationRecord = xxgob.transform.Find("textAffilitationRecord").GetComponent<Text>() as Text;
                            Text textConsecutiveWins = xxgob.transform.Find("textConsecutiveWinsRecord").GetComponent<Text>() as Text;
                            Text textEternals = xxgob.transform.Find("textEternals").GetComponent<Text>() as Text;
                            Text textMaximumEternals = xxgob.transform.Find("textMaximumEternals").GetComponent<Text>() as Text;
                            Text textEnergyRecharge = xxgob.transform.Find("textEnergyRecharge").GetComponent<Text>() as Text;
                            Button btnX = xxgob.transform.Find("buttonX").GetComponent<Button>() as Button;

                            // The close button destroys the whole instantiated popup, not just the
                            // child holding the fields.
                            btnX.onClick.AddListener(() => { ProfileButton_X(xxob); });
                            textName.text = "" + result_name;
                            textLevel.text = "" + result_level;
                            textType.text = "" + result_type;
                            textFpGained.text = "" + result_fpG;
                            textProgress.text = "" + result_progress;
                            textBattleLog.text = "" + result_battlelog;
                            textWinRate.text = "" + result_winrate;
                            textSBPoints.text = "" + result_sb;
                            textAffilitationRecord.text = "" + result_guildrecord;
                            textConsecutiveWins.text = "" + result_conwins;
                            textEternals.text = "" + result_eternals;
                            textMaximumEternals.text = "" + result_maxetrnals;
                            textEnergyRecharge.text = "" + result_erecharge;




                        }
                        catch (System.Exception e)
                        {
                            // A missing element is rethrown with context and caught by the outer
                            // handler, which shows the host error box and logs the failure.
                            throw new System.Exception("There are missing texts on the prefab provided for popup ui: " + e.ToString());
                        }

                    }
                    else
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any failure in parsing or popup building ends here with the shared host error
                // message.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                Debug.Log("failed : " + e.ToString());
            }


        }
    }

    /// <summary>
    /// Called by a popup's close-button listener with the instance it should destroy.
    /// </summary>
    private void ProfileButton_X(GameObject pProfilePopup)
    {
        Destroy(pProfilePopup);
    }

}
