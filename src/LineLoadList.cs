/*
 * Loads the player's guild line-up from the server, builds one row per entry in a scroll list,
 * lets the player change each entry's role through a popup, and sends the whole line-up back on
 * save. Start checks references, hides the options template and save button, then starts the fetch
 * coroutine. The fetched rows are kept in listItems, which the role counter, layout sizing and
 * save payload all read. A role change updates the row's LineUpItem, recounts the role summary and
 * reveals the save button, which a successful save hides again. Server replies are parsed with
 * LitJson and routed on an "error" key to login handling, message boxes or list building.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.Networking;

public class LineLoadList : MonoBehaviour
{
    //prefab
    public RectTransform scrollBody;
    /// <summary>
    /// Template for one line-up row; each copy must carry a LineUpItem component and a child named
    /// "ButtonChange", or processListData throws.
    /// </summary>
    public GameObject passLineUpItemPrefab;
    /// <summary>
    /// Canvas that receives the role popup copies, spinners and message boxes.
    /// </summary>
    public GameObject passCanvas; //parent to upload ui
    /// <summary>
    /// Template for the role popup; Start deactivates it so only instantiated copies are shown, and
    /// each copy needs OpBg/ButtonStriker, OpBg/ButtonSupport and OpBg/ButtonSub children.
    /// </summary>
    public GameObject passOptions;
    /// <summary>
    /// Root toggled by Show and Hide.
    /// </summary>
    public GameObject sceneLineUp;

    //sceneLineUp related
    public TextMeshProUGUI textStriker;
    public TextMeshProUGUI textSupport;
    public TextMeshProUGUI textSubs;
    public Button btnSave;
    
    //const
    private const string role_striker = "striker";
    private const string role_support = "support";
    private const string role_sub = "sub";

    //view
    float rowH = 112;
    /// <summary>
    /// Rows currently under scrollBody, in server order; rebuilt by each fetch and read by the role
    /// count, the layout and Save.
    /// </summary>
    private List<GameObject> listItems = new List<GameObject>();
    
	void Start()
	{
		// Missing references fail fast here rather than at first use; passCanvas, sceneLineUp and
		// the three summary texts are not checked.
		if (passLineUpItemPrefab == null)
		{
			throw new Exception("Please provide prefab for passLineUpItemPrefab");
		}

        if (passOptions == null)
        {
            throw new Exception("passOptions can't null");
        }

        if (scrollBody == null)
        {
            throw new Exception("Scroll body is null, please set!");
        }

        if (btnSave == null)
        {
            throw new Exception("btnSave can't be null");
        }

        //local
        btnSave.gameObject.SetActive(false);
        // Hiding the template keeps only the instantiated popup copies visible; the save button
        // stays hidden until a role changes.
        passOptions.SetActive(false);

        // With listItems still empty this first call shows all three counts as 0; the counts are
        // refreshed again once the fetched rows are built.
        setUpdateTexts ();
        FetchUsers();
    }

    //called by util button
    public void Show () {
        sceneLineUp.SetActive(true);
    }
    
    public void Hide () {
        sceneLineUp.SetActive(false);
    }

    /// <summary>
    /// Each call makes a new popup copy, so the listeners added below belong to that copy alone and
    /// go away with it when CloseOptions destroys it; pItem is captured so the chosen role goes to
    /// the row whose button opened the popup.
    /// </summary>
    private void ShowOptions(LineUpItem pItem)
    {
        //bring up options for individual items
        GameObject ob = Instantiate (passOptions);
        ob.SetActive(true);

        Button btnStriker = ob.transform.Find("OpBg/ButtonStriker").GetComponent<Button>();
        Button btnSupport = ob.transform.Find("OpBg/ButtonSupport").GetComponent<Button>();
        Button btnSub = ob.transform.Find("OpBg/ButtonSub").GetComponent<Button>();

        // Passing false keeps the prefab's local layout under the canvas.
        ob.transform.SetParent(passCanvas.transform, false);
        

        btnStriker.onClick.AddListener(() =>
        {
            CloseOptions(ob, role_striker, pItem);
        });

        btnSupport.onClick.AddListener(() =>
        {
            CloseOptions(ob, role_support, pItem);
        });

        btnSub.onClick.AddListener(() =>
        {
            CloseOptions(ob, role_sub, pItem);
        });
    }

    /// <summary>
    /// The role must be set on the item before OnSetRole, because the recount reads roles from
    /// every row in listItems, including this one.
    /// </summary>
    private void CloseOptions (GameObject pOb, string pRole, LineUpItem pItem)
    {
        //quick changes effect directly
        pItem.role = pRole;
        OnSetRole (pRole);

        pItem.SetTexts();
        Destroy(pOb);
    }

    /// <summary>
    /// Counts roles with Contains, testing striker first and then support, so any role matching
    /// neither, including an empty one, counts as a sub; for roles striker, sub, support and "" the
    /// texts read 1/5, 1/15 and 2/5. The limits in the labels are display text only and nothing
    /// here caps the counts.
    /// </summary>
    private void setUpdateTexts ()
    {
        int passStrikers = 0;
        int passSupports = 0;
        int passSubs = 0;

        foreach (GameObject ob in listItems)
        {
            LineUpItem passItem = ob.GetComponent<LineUpItem>();
            if (passItem.role.Contains(role_striker))
            {
                passStrikers++;
            }
            else if (passItem.role.Contains(role_support))
            {
                passSupports++;
            }
            else
            {
                passSubs++;
            }
        }

        textStriker.text = "Strikers: " + passStrikers + "/5 selected";
        textSupport.text = "Supports: " + passSupports + "/15 selected";
        textSubs.text = "Subs: " + passSubs + "/5 selected";
    }

    /// <summary>
    /// Called after every role change; the save button is hidden again only by a successful save.
    /// </summary>
    private void OnSetRole (string pRole)
    {
        setUpdateTexts ();

        //show save button to let user know their setup is not saved yet
        btnSave.gameObject.SetActive(true);
    }
    
    //network calls
    public void FetchUsers()
    {
        StartCoroutine(GetUsers());
    }

    /// <summary>
    /// Rows from an earlier fetch are destroyed and the list cleared first, so calling FetchUsers
    /// again replaces the list instead of appending to it.
    /// </summary>
    IEnumerator GetUsers()
    {
        //check and delete previous users list
        for (int i = 0; i < listItems.Count; i++)
        {
            GameObject _ob = listItems[i];
            Destroy(_ob);
        }
        listItems.Clear();

        // Concatenating with string.Empty turns the user id into text; the id and session token
        // both go into the query string.
        string passUID_Str = string.Empty + FastDataManager.fastData.USERGAMEID;
        string passToken = FastDataManager.fastData.SESSION;

        string passHost = "/secure_api/guild/lineup/view_lineup.php?";
        string passUrlStr = FastLinks.fastLink.HOST + passHost + "cmd=true&userid=" + passUID_Str + "&token=" + passToken;

        // The spinner is ended right after the request finishes, whether it succeeded or not.
        GameObject _ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);

        UnityWebRequest mRequest = UnityWebRequest.Get(passUrlStr);
        mRequest.timeout = PlayerStatus.TIMEOUT;
        yield return mRequest.Send();

        FMessageBox.mb.EndSpinner (_ob_spinner);

        // Transport failures go to the game's host error handler; any reply that arrived is handed
        // to processData, which also handles error replies.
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
    /// Replies carrying an "error" key are dispatched by value: invalid user goes to login
    /// handling, no access and unknown codes show stock messages, and server_error shows the title
    /// and text supplied in s_title and s_text. Any other reply is treated as the line-up array.
    /// </summary>
    private void processData(string pJsonData)
    {
        string server_error = "server_error";
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";

        JsonData mData = null;

        try
        {
            mData = JsonMapper.ToObject(pJsonData);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string mS = (string)mData["error"];

                if (mS == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (mS == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(
                    DataErrors.dataError.ErrorNoAccessTitle, 
                    DataErrors.dataError.ErrorNoAccessBody, 
                    passCanvas);
                }
                else if (mS == server_error)
                {
                    string passErrorTitle = mData["s_title"].ToString();
                    string passErrorBody = mData["s_text"].ToString();
                    
                    FMessageBox.mb.Show_MessageBoxInfo(
                        passErrorTitle, 
                        passErrorBody, 
                        passCanvas
                    );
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
            // Parse failures, missing keys, failed casts and exceptions thrown while building rows
            // in processListData all land here and show the generic host error.
            FMessageBox.mb.Show_MessageBoxInfo(
                DataErrors.dataError.ErrorHostTitle, 
                DataErrors.dataError.ErrorHostBody, 
                passCanvas);
            Debug.Log("expection: " + e.ToString());
        }
    }

    /// <summary>
    /// Treats mData as an array of entries with id, name, role, atk and def, each converted to text
    /// and stored on the row's LineUpItem before SetTexts draws it.
    /// </summary>
    private void processListData (JsonData mData)
    {
        for (int i = 0; i < mData.Count; i++)
        {
            GameObject ob = Instantiate(passLineUpItemPrefab);
            ob.SetActive(true);

            Button btnSelect = null;

            try
            {
                btnSelect = ob.transform.Find("ButtonChange").GetComponent<Button>();
            }
            catch (Exception e)
            {
                Debug.Log("Failed to get some text objects!" + e.ToString());
                // This exception is caught by processData's handler, so a row prefab without
                // ButtonChange surfaces as the host error message.
                throw new Exception("Trying to find objects not inside the view");
            }
            
            string passCardID = string.Empty + mData[i]["id"];
            string passName = string.Empty + mData[i]["name"];
            string passRole = string.Empty + mData[i]["role"];
            string passAtk = string.Empty + mData[i]["atk"];
            string passDef = string.Empty + mData[i]["def"];

            LineUpItem item = ob.GetComponent<LineUpItem>();

            item.atk = passAtk;
            item.def = passDef;
            item.id = passCardID;
            item.role = passRole;
            item.m_name = passName;

            item.SetTexts();
            
            // item is declared inside the loop, so each listener opens the popup for its own row.
            btnSelect.onClick.AddListener(() => {
                ShowOptions(item);
            });

            ob.transform.SetParent(scrollBody.transform, false);
            listItems.Add(ob);
        }

        // Layout and role counts are refreshed once, after all rows are added.
        setListLayout();
        setUpdateTexts ();
    }

    private void setListLayout ()
    {
        // Only the height changes; the width set in the layout is kept.
        scrollBody.sizeDelta = new Vector2(scrollBody.sizeDelta.x, (listItems.Count * rowH));
    }

    /// <summary>
    /// Builds the payload before the confirmation, so the confirmed request sends the roles as they
    /// were when Save was pressed; rows with ids 7 (striker) and 9 (sub) give ",7_striker,9_sub,",
    /// and an empty list gives ",".
    /// </summary>
    public void Save()
    {
        //save button
        //build data to send to server
        string data = ",";
        foreach (GameObject ob in listItems)
        {
            LineUpItem item = ob.GetComponent<LineUpItem>();

            string str = item.id + "_" + item.role;

            data += str + ",";
        }
        
        string title = "Save";
        string body = "Are you sure you want to save current setup?";
        
        // The callback starts DoSaveData with the prepared string; its argument is not read.
        FMessageBox.mb.Show_ConfirmMessageBox(title, body, passCanvas, (s) =>
            {
                StartCoroutine(DoSaveData(data));
            }
            );
    }
    
    //data format: ",id_role,id_role,"
    public IEnumerator DoSaveData(string data)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        
        string host = "/secure_api/guild/lineup/lineup_save.php?";
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        // data goes into the query exactly as Save built it, commas and underscores included.
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&data=" + data + "&token=" + token;
        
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
                // The outcome, success included, is read from the "error" key; a reply without
                // that key shows no message and leaves the save button visible.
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
                    else if (mS == errorServer)
                    {
                        string passErrorTitle = mData["s_title"].ToString();
                        string passErrorBody = mData["s_text"].ToString();
                        
                        FMessageBox.mb.Show_MessageBoxInfo(
                            passErrorTitle, 
                            passErrorBody, 
                            passCanvas
                        );
                    }
                    else if (mS == successSuccess)
                    {
                        // Success confirms the save to the player and hides the save button until
                        // the next role change; the rows themselves are left as they are.
                        Debug.Log("success");
                        
                        FMessageBox.mb.Show_MessageBoxInfo(
                            "Saved!", 
                            "Saved new battle setup!", 
                            passCanvas
                        );

                        setListLayout ();
                        btnSave.gameObject.SetActive(false);
                    }
                    else
                    {
                        FMessageBox.mb.Show_MessageBoxInfo(
                            DataErrors.dataError.ErrorHostTitle, 
                            DataErrors.dataError.ErrorHostBody, 
                            passCanvas
                        );
                    }
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(
                    DataErrors.dataError.ErrorHostTitle, 
                    DataErrors.dataError.ErrorHostBody, 
                    passCanvas
                );
                Debug.Log("err: " + e.ToString());
            }
            
            
        }
    }
}
