/*
 * Runs the arena menu tab and its comment editor. Show hides the other arena tabs through
 * ArenaHome, highlights the menu button and fades the panel in. The comment editor is prefilled
 * from ArenaHome.comment and posts the edited text to the server. A successful reply writes the
 * text back into that shared static and closes the editor.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ArenaMenu : MonoBehaviour {

    private JsonData mData;

    private ArenaHome arenaHome;

    public GameObject passCanvas;

    public GameObject sceneMenu;

    private SwitchScene switchScene;

    public GameObject commentDesign;

    // Use this for initialization
    void Start () {

        // ArenaHome must be on the same GameObject, because Show calls it to switch tabs.
        switchScene = GetComponent<SwitchScene>();
        arenaHome = GetComponent<ArenaHome>();
        sceneMenu.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Show()
    {
        arenaHome.HideAllTabs();
        arenaHome.SetButton(ArenaHome.BTN_MENU);
        // Alpha is zeroed before activation so the panel fades in from invisible rather than
        // flashing at full opacity.
        sceneMenu.GetComponent<CanvasGroup>().alpha = 0;
        sceneMenu.SetActive(true);
        Juice.Instance.FadeGroup(sceneMenu.GetComponent<CanvasGroup>(), 0.3f, 1, true, () => {
        });
    }

    public void Hide()
    {
        sceneMenu.SetActive(false);
    }

    public void ShowCommentScene()
    {
        // The child objects are looked up by name inside commentDesign, so renaming them in the
        // scene breaks this method.
        Button btnUpdate = commentDesign.transform.Find("ButtonUpdate").GetComponent<Button>();
        Button btnCancel = commentDesign.transform.Find("ButtonCancel").GetComponent<Button>();

        InputField inputf = commentDesign.transform.Find("InputField").GetComponent<InputField>();

        // Concatenating with string.Empty turns a null comment into an empty field.
        inputf.text = string.Empty + ArenaHome.comment;

        // Existing listeners are removed before new ones are added, so reopening the editor does
        // not stack duplicate update or cancel handlers.
        btnCancel.onClick.RemoveAllListeners();
        btnUpdate.onClick.RemoveAllListeners();

        btnUpdate.onClick.AddListener(() => {
            // Reads inputf.text, not the text component, so what gets sent is the full comment
            // rather than only the visible portion.
            String ssComment = inputf.text;
            UpdateComment(ssComment);
        });

        btnCancel.onClick.AddListener(() => {
            HideCommentScene();
        });

        commentDesign.SetActive(true);
        commentDesign.GetComponent<CanvasGroup>().alpha = 0;
        commentDesign.SetActive(true);
        Juice.Instance.FadeGroup(commentDesign.GetComponent<CanvasGroup>(), 0.3f, 1, true, () => {
        });
    }

    public void HideCommentScene()
    {
        commentDesign.SetActive(false);
    }

    public void UpdateComment(string pComment)
    {
        StartCoroutine(DoUpdateComment(pComment));
    }

    /// <summary>
    /// Sends userid, token and the comment text. Reply handling mirrors ArenaHome's data load.
    /// </summary>
    IEnumerator DoUpdateComment(string pComment)
    {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/thearena/misc/updatecomment.php";

        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();

        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("comment", pComment);

        GameObject ob_spinner = null;

        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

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
            string ss_back = www.downloadHandler.text;

            JsonData json_back = null;

            try
            {
                json_back = JsonMapper.ToObject(ss_back);

                if (FMessageBox.mb.JsonDataContainsKey(json_back, "error"))
                {
                    string s_error = (String)json_back["error"];

                    switch (s_error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(ss_back);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                            break;
                        case "server_error":
                            string s_title = json_back["s_title"].ToString();
                            string s_text = json_back["s_text"].ToString();
                            string s_control = json_back["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, delegate (string result)
                            {
                                if (s_control.Equals("1"))
                                {
                                    switchScene.OpenScene("sceneHome");
                                }
                            });
                            break;
                        case "success":
                            isSuccss = true;
                            break;
                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, delegate (string result)
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;
                    }
                }

            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string result)
                {
                    switchScene.OpenScene("sceneHome");
                });
                Debug.Log("expection: " + e.ToString());
            }

            // Only on success is the shared comment replaced and the editor closed. After any
            // error the editor stays open with the typed text.
            if (isSuccss)
            {
                ArenaHome.comment = pComment;

                HideCommentScene();
            }
        }
    }

}
