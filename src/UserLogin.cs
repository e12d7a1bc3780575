/*
 * Drives the login screen and a three-step password recovery flow. Each step checks its input
 * fields locally, sends them to an endpoint under FastLinks.fastLink.HOST from a coroutine, parses
 * the JSON reply with LitJson, and then shows a message box or switches to another scene or panel.
 * Login runs LoginUser, DoLogin, processData and processSuccessData, and the next scene depends on
 * the returned element value. Recovery runs SendForGotPass to request a code, RequestCodeCheck to
 * verify it, then RequestResetPassword to set the password. The verified code is kept in
 * CODE_VAILD between the last two steps.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserLogin : MonoBehaviour {
    /// <summary>
    /// Filled by LoginUser and read later by DoLogin, so the request sends the values that were in
    /// the fields when the button was pressed.
    /// </summary>
    private string email;
    private string pass;

    public InputField textEmail;
    public InputField textPassword;
    /// <summary>
    /// Read only by SendForGotPass; kept apart from textEmail so recovery does not change the login
    /// form.
    /// </summary>
    public InputField inputRecoverEmail;

    /// <summary>
    /// Cleared each time OpenCodeEnter shows the code panel, so an earlier attempt never carries
    /// over.
    /// </summary>
    public InputField inputCodeField;

    /// <summary>
    /// New password and its repeat; RequestResetPassword compares them with string.Equals, which is
    /// case-sensitive.
    /// </summary>
    public InputField inputResetNew; 
    public InputField inputResetNewAgain;

    /// <summary>
    /// Parent object for every message box and spinner this class shows.
    /// </summary>
    public Transform passCanvasObject;

    /// <summary>
    /// Panels for the recovery email, the new password and the code entry; Start hides all of them
    /// and the Open and Close methods toggle them.
    /// </summary>
    public GameObject passRecoverScene;
    public GameObject passResetPass;

    public GameObject passCodePrefab;

    /// <summary>
    /// Taken from the same GameObject in Start; every scene change in this class goes through it,
    /// so a SwitchScene component must sit beside this one.
    /// </summary>
    private SwitchScene switchScene;

    /// <summary>
    /// Holds the code the server accepted in DoCheckCode; empty means no code has been verified
    /// yet. RequestResetPassword stops while it is shorter than 3 characters, and closing the
    /// recovery or reset panel empties it.
    /// </summary>
    private string CODE_VAILD = string.Empty;

    private void Start () {
        // Throws before any panel is touched if an inspector reference is unassigned, so a scene
        // that is wired up wrongly fails at load instead of on the first button press.
        if (inputCodeField == null) { throw new Exception("inputCodeField can't be null"); }
        if (passCodePrefab == null) { throw new Exception("passCodePrefab can't be null"); }

        if (inputResetNew == null) { throw new Exception("inputResetNew can't be null"); }
        if (inputResetNewAgain == null) { throw new Exception("inputResetNewAgain can't be null"); }
        if (passResetPass == null) { throw new Exception("passResetPass can't be null"); }

        if (passRecoverScene == null) { throw new Exception("passRecoverScene can't be null"); }
        if (inputRecoverEmail == null) { throw new Exception("inputRecoverEmail can't be null"); }

        if (textEmail == null) {
            throw new Exception("Text Username can't be null, pass in text");
        }

        if (textPassword == null) {
            throw new Exception("text password field can't be null, pass in text");
        }

        if (passCanvasObject == null) {
            throw new Exception("Please pass a canvas object");
        }

        // Written after each login reply, so the email from the last attempt is prefilled; the
        // default is an empty string when nothing has been saved.
        string tmpNamed = PlayerPrefs.GetString("tmpName", string.Empty);
        this.switchScene = GetComponent<SwitchScene>();

        // Hiding all three panels leaves only the login form visible when the scene opens.
        passCodePrefab.SetActive(false); //important must
        passRecoverScene.SetActive(false);
        passResetPass.SetActive(false);

        textEmail.text = string.Empty + tmpNamed;
    }

    public void LoginUser() {
        email = textEmail.text;
        pass = textPassword.text;

        // Checks are local and happen before any request. For example, "ab" stops here with a
        // message and "abc" with a 5-character password stops at the next check.
        if (email.Length < 3) {
            string title = "Username";
            string msg = "Username is too short, min 3 characters long, please try again";
            FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
            return;
        }

        if (pass.Length < 6) {
            string title = "Password";
            string msg = "Password is too short, min 6 characters long, please try again";
            FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
            return;
        }

        // Returns at once; the result arrives later through processData.
        StartCoroutine(DoLogin());
    }

    private System.Collections.IEnumerator DoLogin() {
        string host = "/secure_api/auth/authlogin.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        // Starts as "android", so every platform other than iPhone reports "android"; the Android
        // check leaves the value unchanged.
        string pf = "android";
        if (Application.platform == RuntimePlatform.Android) {
            pf = "android";
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            pf = "iphone";
        }
        int gv = PlayerStatus.game_version;

        WWWForm form = new WWWForm();
        form.AddField("password", pass);
        form.AddField("email", email);
        form.AddField("auth", "login");
        form.AddField("gameversion", gv);
        form.AddField("pf", pf);
        // The spinner covers the canvas while the request is in flight and is ended right after
        // Send returns, whatever the outcome.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // Suspends the coroutine until the request completes or PlayerStatus.TIMEOUT runs out.
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        // On a transport error the reply is not parsed and the email is not saved.
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        } else {
            string ttrData = www1.downloadHandler.text;
            processData(ttrData);
            // Runs after processData, so the email is remembered even when the server answered
            // with an error such as a wrong login.
            PlayerPrefs.SetString("tmpName", email);
        }
    }

    /// <summary>
    /// Checks the reply's "error" key first, then "success". Any other shape, and any text that
    /// makes JsonMapper.ToObject or a string cast throw, ends with the generic host error box.
    /// </summary>
    private void processData(string pJsonData) {
        string error_banned = "account_banned";
        string error_deleted = "account_deleted";
        string error_invaild = "invaild_login";
        string error_noaccess = "no_access";

        string success_success = "success";
        // Runs before parsing, so the tutorial flag is reset for every login reply, including
        // failures.
        if (FastLinks.fastLink.tutorial != null) {
            FastLinks.fastLink.tutorial.hasDataApplied = false;
        }

        LitJson.JsonData mData = null;

        try {
            mData = LitJson.JsonMapper.ToObject(pJsonData);
            
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string err = (string)mData["error"];
                // Four known error codes are matched; "no_access" and any unknown code both show
                // the generic host error box.
                if (err == error_banned) {
                    string title = "Account Banned";
                    string msg = "This account is banned";
                    FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
                } else if (err == error_deleted) {
                    string title = "Account Deleted";
                    string msg = "This account is deleted";
                    FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
                } else if (err == error_invaild) {
                    string title = "Wrong Login";
                    string msg = "Invalid login details, please try again!";
                    FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
                } else if (err == error_noaccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
                }
            } else if (FMessageBox.mb.JsonDataContainsKey(mData, "success")) {
                // Only the exact value "success" continues to processSuccessData; any other string
                // shows the host error box.
                string sucess = (string)mData["success"];
                if (sucess == success_success) {
                    processSuccessData(mData);
                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
                }

            } else {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
            }
        } catch (Exception e) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);

            Debug.Log("expection: " + e.ToString());
        }
    }

    public void showRegisterScreen() {
        this.switchScene.OpenScene("sceneRegister");
    }

    /// <summary>
    /// Reads six keys from the reply. A missing key or a non-string value throws, and because this
    /// runs inside processData's try block, that ends in the host error box before anything is
    /// saved.
    /// </summary>
    private void processSuccessData(LitJson.JsonData pData) {
        string userToken = (string)pData["userToken"];
        string userGameid = (string)pData["userGameId"];
        string userGameName = (string)pData["userGameName"];
        string userElement = (string)pData["userElement"];
        string userGender = (string)pData["userGender"];
        string rep_card = (string)pData["rep_card"];

        // Stores the rep card and the login data before any scene switch, so the next scene can
        // read them.
        FastDataManager.fastData.SetRepCard(rep_card);
        FastDataManager.fastData.saveDataLogin(userToken, userGameName, userElement, userGameid, userGender);

        //here we need to load up the mainmenu with character select or main game home screen

        int gameElementType = 0;
        // TryParse leaves gameElementType at 0 when it fails. For example, "3" gives 3 and opens
        // sceneLoadData, while "0", "" or "abc" give 0 and open sceneCharacterSelect.
        if (Int32.TryParse(userElement, out gameElementType)) {
        } else {
            gameElementType = 0;
        }

        if (gameElementType == 0) {
            this.switchScene.OpenScene("sceneCharacterSelect");
        } else {
            userHome();
        }
    }

    private void userHome() {
        this.switchScene.OpenScene("sceneLoadData");
    }

    //recover and change password when the user is resseting password

    public void DoRecoverPassword() {
        //this will show the recovery form
        ShowForgotPass();
    }

    /// <summary>
    /// Both social login buttons only show a placeholder box and send no request.
    /// </summary>
    public void DoGoogleLogin() {
        FMessageBox.mb.Show_MessageBoxInfo("Not Implemented", "This is a planned feature, coming soon", passCanvasObject.gameObject);
    }

    public void DoFacebookLogin() {
        FMessageBox.mb.Show_MessageBoxInfo("Not Implemented", "This is a planned feature, coming soon", passCanvasObject.gameObject);
    }

    /// <summary>
    /// First recovery step: asks the server to issue a code for the email and, on success, swaps
    /// the email panel for the code panel.
    /// </summary>
    private System.Collections.IEnumerator DoSendForgetPass(string p_email) {
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        string host = "/secure_api/profile/request_recovery.php?";
        // The email goes in the query string of a GET request and is URL-escaped, so characters
        // such as "+" or "@" arrive intact.
        string pUrl = FastLinks.fastLink.HOST + host + "email=" + WWW.EscapeURL(p_email);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        LitJson.JsonData mData = null;

        // On a transport error it shows a message and ends the coroutine without parsing.
        if (www1.isError) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error, try again", passCanvasObject.gameObject);
            yield break;
        }

        try {
            mData = LitJson.JsonMapper.ToObject(www1.downloadHandler.text);

            // Only the "error" key is examined, so a reply without it produces no visible result.
            // The value "success" arrives through this key and moves the flow on.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string err = (string)mData["error"];
                if (err == errorServer) {
                    // A "server_error" reply carries its own title and text in s_title and s_text,
                    // and these are shown as sent.
                    string title = mData["s_title"].ToString();
                    string msg = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
                } else if (err == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject);
                } else if (err == successSuccess) {
                    //this means the user has recovered password we opein a box to enter code
                    CloseRecovery();
                    OpenCodeEnter();
                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
                }
            }
        } catch (Exception e) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
            Debug.Log("failed : " + e.ToString());
        }
    }


    public void SendForGotPass() {
        string email = inputRecoverEmail.text;
        // Only the length is checked, from 3 to 40 characters; the format is left to the server.
        if(email.Length < 3) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Please enter a email address", passCanvasObject.gameObject);
            return;
        }

        if(email.Length > 40) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Please enter a valid email address", passCanvasObject.gameObject);
            return;
        }

        StartCoroutine(DoSendForgetPass(email));
    }

    public void ShowForgotPass() {
        passRecoverScene.SetActive(true);
    }

    public void CloseRecovery() {
        passRecoverScene.SetActive(false);
        // Emptying the code means reopening the reset step requires a new code check.
        CODE_VAILD = string.Empty;
    }

    private void OpenResetPass() {
        passResetPass.SetActive(true);
    }

    public void CloseResetPass() {
        passResetPass.SetActive(false);
        // Cancelling the reset throws away the verified code, so a later reset needs a new code
        // check.
        CODE_VAILD = string.Empty;
    }

    public void RequestResetPassword() {
        string pNew = inputResetNew.text;
        string pNewAgain = inputResetNewAgain.text;

        string code = CODE_VAILD;

        // Checks run in this order: code, length, then match. If no code has been verified, the
        // panel closes without a message before the passwords are looked at.
        if (CODE_VAILD.Length < 3) {
            //this means we did not do the validation set for password reset so we close and reset
            CloseResetPass();
            return;
        }

        if (pNew.Length < 6) {
            string title = "Password";
            string msg = "Password is too short, min 6 characters long, please try again";
            FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
            return;
        }

        if (pNew.Equals(pNewAgain) == false) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Entered passwords do not match please try again", passCanvasObject.gameObject);
            return;
        }

        // Both entries are sent so that the server receives the repeat as well.
        StartCoroutine(DoResetPassword(pNew, pNewAgain, code));
    }

    /// <summary>
    /// Final recovery step: posts the verified code together with the new password and its repeat
    /// to the reset endpoint.
    /// </summary>
    private System.Collections.IEnumerator DoResetPassword(string pNew, string pNewAgain, string p_code) {
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        string host = "/secure_api/profile/do_password_reset.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("code", p_code);
        form.AddField("pnew", pNew);
        form.AddField("pnewagain", pNewAgain);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        LitJson.JsonData mData = null;

        if (www1.isError) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error, try again", passCanvasObject.gameObject);
            yield break;
        }

        try {
            mData = LitJson.JsonMapper.ToObject(www1.downloadHandler.text);

            // Same error dispatch as the other recovery replies, but here "success" only shows a
            // confirmation box; the panels are left as they are.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string err = (string)mData["error"];
                if (err == errorServer) {
                    string title = mData["s_title"].ToString();
                    string msg = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
                } else if (err == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject);
                } else if (err == successSuccess) {
                    FMessageBox.mb.Show_MessageBoxInfo("Password Changed", "Your password has been changed. You can now login using your new password, press ok to continue", passCanvasObject.gameObject);
                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
                }
            } else {
                // A reply without an "error" key is passed raw to GameOffManage instead of being
                // shown here.
                GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
            }
        } catch (Exception e) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
            Debug.Log("failed : " + e.ToString());
        }
    }



    //code entry 

    public void OpenCodeEnter() {
        // Hides the other two panels so that only the code panel is visible, then empties the
        // field for a new entry.
        passRecoverScene.SetActive(false);
        passResetPass.SetActive(false);
        passCodePrefab.SetActive(true);
        inputCodeField.text = string.Empty;
    }

    public void CloseCodeEnter() {
        passCodePrefab.SetActive(false);
    }

    public void RequestCodeCheck() {
        // Cleared before the length check and the request, so a rejected or failed check leaves no
        // earlier code behind.
        CODE_VAILD = string.Empty;
        string code = inputCodeField.text;
        // Accepts 2 to 15 characters. For example, "A" and a 16-character string are both rejected
        // here without a request.
        if(code.Length <2 || code.Length > 15) {
            FMessageBox.mb.Show_MessageBoxInfo("Code Error", "Please enter a valid code", passCanvasObject.gameObject);
            return;
        }

        StartCoroutine(DoCheckCode(code));
    }

    /// <summary>
    /// Second recovery step: asks the server whether the code is valid and, if so, keeps it and
    /// moves to the new password panel.
    /// </summary>
    private System.Collections.IEnumerator DoCheckCode(string pcode) {
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        string host = "/secure_api/profile/code_checker.php?";
        string pUrl = FastLinks.fastLink.HOST + host + "code=" + pcode;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        LitJson.JsonData mData = null;
        
        try {
            mData = LitJson.JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string err = (string)mData["error"];
                if (err == errorServer) {
                    string title = mData["s_title"].ToString();
                    string msg = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, msg, passCanvasObject.gameObject);
                } else if (err == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject);
                } else if (err == successSuccess) {
                    // Stored before the panels are swapped so that RequestResetPassword, which can
                    // run only from the reset panel, finds the verified code.
                    CODE_VAILD = pcode;
                    CloseCodeEnter();
                    OpenResetPass();
                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
                }
            }
        } catch (Exception e) {
            // Covers parse and cast failures as well as replies whose s_title or s_text is
            // missing.
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject);
            Debug.Log("failed code : " + e.ToString());
        }
    }
}
