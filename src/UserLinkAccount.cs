/*
 * Links the current session's account to an email and password. AccountLinkUser copies the three
 * input fields into member fields, checks their lengths and that the passwords match, then starts
 * a coroutine that posts them with the stored token and user id. processData maps each server
 * error code in the reply to a message box on the passed canvas. On "reg_success" it shows a
 * confirmation whose OK opens the home scene, and a reply with neither an error nor a success key
 * is passed to GameOffManage.OnLoginInvaild.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;

public class UserLinkAccount : MonoBehaviour {
	public InputField textEmail;
	public InputField textPassword;
	public InputField textRetypePassword;
	public Transform passCanvasObject;

	/// <summary>
	/// Set by AccountLinkUser and read later by the coroutine, so the form carries the values as
	/// they were validated.
	/// </summary>
	string m_email;
	string m_pass;
	string m_retypepass;

	SwitchScene switchScene;
	
	void Start () {
		if(passCanvasObject == null) {
			throw new System.Exception("Please pass a canvas object");
		}

		switchScene = GetComponent<SwitchScene>();
		
	}
	
	public void AccountLinkUser() {
		m_email = textEmail.text;
		m_pass = textPassword.text;
		m_retypepass = textRetypePassword.text;

		// Bounds are inclusive, so 5 characters is rejected and 60 is accepted, and the email
		// format is not checked beyond its length.
		if(m_email.Length < 6 || m_email.Length > 60) {
			string title = "Invalid Email";
			string msg = "Please enter a valid email address, min 6 characters and max 60 characters";

			FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, null);
			return;
		}

		// The password must be 6 to 30 characters, counted the same way as the email.
		if(m_pass.Length < 6 || m_pass.Length > 30) {
			string title = "Invalid Password";
			string msg = "Please enter a valid password, min 6 characters and max 30 characters";

			FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, null);
			return;
		}


		// The comparison is ordinal, so case and trailing spaces must match.
		if(m_pass != m_retypepass) {
			string title = "Invalid Passwords";
			string msg = "The passwords you typed do not match. Type the new password in both text boxes.";

			FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, null);
			return;
		}

		StartCoroutine(DoAccountLinkRegister());
	}
	
	IEnumerator DoAccountLinkRegister () {
		string host = "/secure_api/auth/authaccountlink.php?";
		string pUrl = FastLinks.fastLink.HOST + host;

		string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;

		WWWForm form = new WWWForm();
		form.AddField("password", m_pass);
		form.AddField("retypepassword", m_retypepass);
		form.AddField("email", m_email);
		form.AddField("token", token);
		form.AddField("userid", uid);

		// A spinner covers the canvas while the POST is pending and is removed before the result
		// is examined.
		GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		FMessageBox.mb.EndSpinner(ob_spinner);

		// Transport failures show the host error popup, and any body that was received is parsed.
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError();
			
		} else {
			
			string pJsonData = www1.downloadHandler.text;
			processData(pJsonData);
		}
		
	}

	/// <summary>
	/// "name_taken", "invaild_name" and "short_name" have empty branches, so those replies show no
	/// message. The early returns only skip the rest of this method.
	/// </summary>
	void processData(string pJsonData) {
		string err_a = "no_access";
		string err_b = "short_name";
		string err_c = "invaild_name";
		string err_d = "short_email";
		string err_e = "invaild_email";
		string err_f = "short_password";
		string err_g = "mismatch_password";
		string err_h = "email_taken";
		string err_i = "name_taken";
		string succes = "reg_success";
		string server_error = "server_error";
		JsonData jsonMess = null;
		try {
			jsonMess = JsonMapper.ToObject(pJsonData);
			
			if(FMessageBox.mb.JsonDataContainsKey(jsonMess, "error")) {
				string json_error = (string)jsonMess["error"];
			
				//Show Messages
				if(json_error == err_h ) {
					string title = "Email Taken";
					string msg = "This Email address is already registered";

					FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, null);
					return;
				}else if(json_error == err_e ) {
					string title = "Invalid Email";
					string msg = "Please enter a valid email address, min 6 characters and max 60 characters";

					FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, null);
					return;
				}else if(json_error == err_d ) {
					string title = "Invalid Email";
					string msg = "Please enter a valid email address, min 6 characters and max 60 characters";

					FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, null);
					return;
				}else if(json_error == server_error ) {

					// s_title and s_text are read without a key check, and a missing key lands in
					// the catch, which shows the generic host message.
					string pTitle = jsonMess["s_title"].ToString();
				    string pText = jsonMess["s_text"].ToString();

					FMessageBox.mb.Show_MessageBoxInfo(pTitle,pText,passCanvasObject.gameObject, null);
					return;

				}else if(json_error == err_i ) {
				}else if(json_error == err_c ) {
				}else if(json_error == err_b ) {
				}else if(json_error == err_g ) {

					string title = "Invalid Passwords";
					string msg = "The passwords you typed do not match. Type the new password in both text boxes.";

					FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, null);
					
				}else if(json_error == err_f ) {

					string title = "Invalid Password";
					string msg = "Please enter a valid password, min 6 characters and max 30 characters";

					FMessageBox.mb.Show_MessageBoxInfo(title,msg,passCanvasObject.gameObject, null);
				} else {
					// "no_access" shows the same generic host message as any unknown code.
					if(json_error == err_a) {
						FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvasObject.gameObject, null);
						return;
					}
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvasObject.gameObject, null);
				}
			} else if(FMessageBox.mb.JsonDataContainsKey(jsonMess, "success")) {
				string jsonSucess = (string)jsonMess["success"];
				if(jsonSucess == succes) {
					// The scene changes only after the player presses OK.
					FMessageBox.mb.Show_MessageBoxInfo("Account Linked","Congratulations your account has been Linked. press ok to continue",passCanvasObject.gameObject, delegate(string p) {
						showLoginScreen();
					});
				} else {
					FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvasObject.gameObject, null);
				}
			}else {
				// The raw reply goes to OnLoginInvaild, which may open the maintenance, error or
				// update scene or log out, depending on its keys.
				GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
			}
			
		}catch (System.Exception e){
			Debug.Log("expection: " + e);
			FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody,passCanvasObject.gameObject, null);
		}
	}

	

	public void showLoginScreen () {
		switchScene.OpenScene("sceneHome");
	}
}
