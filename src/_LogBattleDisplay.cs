/*
 * Shows one page of the player's battle log as a single text block with a page label. Start checks
 * the two text references and requests the current page, while NextPage and PreviousPage move page
 * within 1 to max and request again. DoLogData posts the credentials and page number, and
 * processData reads the reply. Even a successful reply is signalled through the error field with
 * the value success, and it carries the page and max values that replace the local ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class _LogBattleDisplay : MonoBehaviour
{
    public Transform passCanvasObject;
    public GameObject no_item_ui;
    /// <summary>
    /// One-based page to request next; overwritten by the page number the server returns.
    /// </summary>
    int page = 1;
    /// <summary>
    /// Upper page bound until the first successful reply replaces it with max_pages.
    /// </summary>
    int max = 10;

    public TextMeshProUGUI textData;
    public Text textPages;

    void Start()
    {
        if (textData == null)
        {
            throw new Exception("textData can't be null");

        }

        if (textPages == null)
        {
            throw new Exception("textPages can't be null");
        }

        textPages.text = "...";

        GetLogData();
    }

    void Update()
    {
    }

    public void GetLogData()
    {
        StartCoroutine(DoLogData());
    }
    
    public void NextPage()
    {
        // Clamped at max but still refetched: with max 10 and page 10, the same page is requested
        // again.
        page = page + 1;
        if (page >= max)
        {
            page = max; 
        }
        
        GetLogData();
    }

    public void PreviousPage()
    {
        page = page - 1;
        if (page <= 1)
        {
            page = 1; 
        }
        
        GetLogData();
    }

    IEnumerator DoLogData()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;


        string host = "/secure_api/thebattle/view_log.php?";
        string link = FastLinks.fastLink.HOST + host;


        WWWForm form = new WWWForm();
        form.AddField("userid", "" + uid);
        form.AddField("token", token);
        form.AddField("page", page);


        var ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);

        UnityWebRequest www1 = UnityWebRequest.Post(link, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // The spinner is ended before the error check, so it is removed on both outcomes.
        yield return www1.Send();


        FMessageBox.mb.EndSpinner(ob_spinner);

        if (www1.isError)
        {
            // Transport failures go to the shared host-error handler rather than a local message
            // box.
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        var receive = www1.downloadHandler.text;
        processData(receive);
    }

    private void processData(string pJsonData)
    {
        string ErrorServerError = "server_error";
        string ErrorInvalidUser = "invaild_user";
        string ErrorNoAccess = "no_access";
        string Success = "success";


        JsonData mData = null;

        try
        {
            mData = JsonMapper.ToObject(pJsonData);

            // Every reply, success included, is expected to carry an error field; a reply without
            // one changes nothing on screen.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string e = (string)mData["error"];


                if (e == ErrorInvalidUser)
                {
                    // The raw reply is passed on to the shared login handler.
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                    return;
                }
                else if (e == ErrorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(
                        DataErrors.dataError.ErrorNoAccessTitle,
                        DataErrors.dataError.ErrorNoAccessBody,
                        this.passCanvasObject.gameObject, null);

                    return;
                }
                else if (e == Success)
                {
                    no_item_ui.SetActive(false);

                    string d = mData["data"].ToString();
                    
                    // If Int32.Parse fails on page or max_pages, the catch below shows the generic
                    // host error, and no_item_ui has already been hidden by then.
                    page = Int32.Parse(mData["page"].ToString());
                    // page_num is displayed exactly as received, so the label's wording comes from
                    // the server.
                    var data_page = mData["page_num"].ToString();
                    
                    int maxpage = Int32.Parse(mData["max_pages"].ToString());
                    max = maxpage;

                    textData.text = d;
                    textPages.text = data_page;
                    
                    return;
                }

                else if (e == ErrorServerError)
                {
                    string title = mData["s_title"].ToString();
                    string body = mData["s_text"].ToString();

                    FMessageBox.mb.Show_MessageBoxInfo(title, body, this.passCanvasObject.gameObject, null);
                    return;
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(
                        DataErrors.dataError.ErrorHostTitle,
                        DataErrors.dataError.ErrorHostBody,
                        this.passCanvasObject.gameObject, null);
                }
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(
                DataErrors.dataError.ErrorHostTitle,
                DataErrors.dataError.ErrorHostBody,
                this.passCanvasObject.gameObject, null);

            Debug.Log("expection: " + ex.ToString());
        }
    }
}
