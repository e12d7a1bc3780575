/*
 * Registers a new account from four input fields. RegisterUser copies the fields into the m_
 * strings and checks them locally, stopping with a message box at the first failure. Only when
 * every check passes does DoRegister post the values, with the device id, to the register
 * endpoint. processData maps the reply's error codes to messages. A reg_success reply stores the
 * returned name and, once the box is confirmed, opens the login scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using System.Collections;


public class UserRegister : MonoBehaviour {
	public InputField textUsername;
	public InputField textEmail;
	public InputField textPassword;
	public InputField textRetypePassword;

	public Transform passCanvasObject;

	/// <summary>
	/// RegisterUser fills these and DoRegister reads them, so the coroutine posts the values that
	/// passed validation.
	/// </summary>
	string m_name;
	string m_email;
	string m_pass;
	string m_retypepass;


	private SwitchScene switchScene;
	// Use this for initialization
	void Start () {

		if(passCanvasObject == null){
			throw new System.Exception("Please pass a canvas object");
		}

		switchScene = this.GetComponent<SwitchScene> ();
	}

	public void RegisterUser(){
		 m_email = textEmail.text;
		 m_name = textUsername.text;
		 m_pass = textPassword.text;
		 m_retypepass = textRetypePassword.text;

		// Checks run in this order and the first failure wins: name 3 to 13 characters, email 6 to
		// 60, password 6 to 30, then both passwords equal. For example, the name Jo has length 2
		// and shows Invalid Name even if the email is also empty.
		if (m_name.Length < 3 || m_name.Length > 13) {
			string err_title = "Invalid Name";
			string err_body = "Please enter a valid name, min 3 characters and max 13 characters";
			FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
			return;
		}

		if (m_email.Length < 6 || m_email.Length > 60) {
			string err_title = "Invalid Email";
			string err_body = "Please enter a valid email address, min 6 characters and max 60 characters";
			FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
			return;
		}

		if (m_pass.Length < 6 || m_pass.Length > 30) {
			string err_title = "Invalid Password";
			string err_body = "Please enter a valid password, min 6 characters and max 30 characters";
			FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
			return;
		}

		// Compared after the length check, so a short password is reported as short rather than as
		// mismatched.
		if (m_pass != m_retypepass) {
			string err_title = "Invalid Passwords";
			string err_body = "The passwords you typed do not match. Type the new password in both text boxes.";
			FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
			return;
		}

		StartCoroutine( DoRegister () );
	}
	IEnumerator DoRegister(){
		string host = "/secure_api/auth/authregister.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		// The device id goes with the form, alongside the cmd field set to register.
		string device_id = SystemInfo.deviceUniqueIdentifier;
		WWWForm form = new WWWForm();
		form.AddField ("name", m_name);
		form.AddField ("password", m_pass);
		form.AddField ("retypepassword", m_retypepass);
		form.AddField ("email", m_email);
		form.AddField ("cmd", "register");
		form.AddField ("device_id", device_id);


		GameObject ob_spinner = 
			FMessageBox.mb.ShowSpinner (this.passCanvasObject.gameObject);
		// The fields travel in a POST body rather than the query string.
		UnityWebRequest www1 = UnityWebRequest.Post (pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send ();
		FMessageBox.mb.EndSpinner(ob_spinner);
		// Failures reported by isError go to OnHostError. Any received text is parsed by
		// processData.
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError();
		} else {
			string pJsonData = www1.downloadHandler.text;
			processData (pJsonData);
		}
	}

	/// <summary>
	/// Each known error code maps to a fixed message, and short_email and invaild_email share the
	/// same text.
	/// </summary>
	void processData(string pJsonData){
		string none_access = "no_access";
		string invaild_name_short = "short_name";
		string invaild_name = "invaild_name";

		string invaild_email_short = "short_email";
		string invaild_email = "invaild_email";

		string invaild_password_short = "short_password";
		string invaild_password_mismatch = "mismatch_password";

		string invaild_email_taken = "email_taken";
		string invaild_name_taken = "name_taken";

		string is_success = "reg_success";
		string server_error = "server_error";

		JsonData jData1 = null;
		try{
			jData1 = JsonMapper.ToObject (pJsonData);
			// error is checked before success, so a reply carrying both keys is handled as an
			// error.
			if (FMessageBox.mb.JsonDataContainsKey (jData1, "error")) {
				string error_data = (string)jData1 ["error"];
				if (error_data == invaild_email_taken) {
					string err_title = "Email Taken";
					string err_body = "This Email address is already registered";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}

				if (error_data == invaild_email) {
					string err_title = "Invalid Email";
					string err_body = "Please enter a valid email address, min 6 characters and max 60 characters";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}

				if (error_data == invaild_email_short) {
					string err_title = "Invalid Email";
					string err_body = "Please enter a valid email address, min 6 characters and max 60 characters";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}

				// server_error is the one code whose title and body come from the reply itself, in
				// s_title and s_text.
				if(error_data == server_error){
					string s_title = jData1 ["s_title"].ToString();
					string s_body = jData1 ["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo (s_title, s_body, passCanvasObject.gameObject,null);
					return;
				}

				if (error_data == invaild_name_taken) {
					string err_title = "Name Taken";
					string err_body = "This name is taken please enter a new name";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}

				if (error_data == invaild_name) {
					string err_title = "Invalid Name";
					string err_body = "Please enter a valid name, letters and numbers only";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}
				if (error_data == invaild_name_short) {
					string err_title = "Invalid Name";
					string err_body = "Please enter a valid name, min 3 characters and max 13 characters";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}

				if (error_data == invaild_password_mismatch) {
					string err_title = "Invalid Passwords";
					string err_body = "The passwords you typed do not match. Type the new password in both text boxes.";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}

				if (error_data == invaild_password_short) {
					string err_title = "Invalid Password";
					string err_body = "Please enter a valid password, min 6 characters and max 30 characters";
					FMessageBox.mb.Show_MessageBoxInfo (err_title, err_body, passCanvasObject.gameObject,null);
					return;
				}
				// no_access and any unlisted code both show the shared host error box.
				if(error_data == none_access){
					FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
						DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject,null);
					return;
				}
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
					DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject,null);

			} else if (FMessageBox.mb.JsonDataContainsKey (jData1, "success")) {
				string reg_success = (string)jData1 ["success"];
				if (reg_success == is_success) {
					string tName = (string)jData1 ["name"];
					// The registered name is stored under the tmpName preference key.
					PlayerPrefs.SetString ("tmpName", tName);

					// The login scene opens only from the box's callback, once the player confirms
					// it.
					FMessageBox.mb.Show_MessageBoxInfo("Registration Successful", 
						"Congratulations your account registration has been successful. Press ok to open login screen", 
						passCanvasObject.gameObject,delegate (string st) {
						showLoginScreen();
					});
					return;
				}
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
					DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject,null);
			}else{
				// A reply with neither key hands its raw text to the shared invalid-login handler.
				GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
			}
		}catch(System.Exception exception){
			// Parse errors and failed casts, such as a non-string error value, all end in the host
			// error box.
			Debug.Log("expection: " + exception.ToString());
			FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle, 
				DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject,null);
		}
	}

	void showLoginScreen(){
		switchScene.OpenScene ("sceneLogin");
	}
}
