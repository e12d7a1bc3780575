/*
 * Shows the trades fetched from listed_trades.php for the current user id and lets the user cancel
 * one. ShowList opens the panel and starts a coroutine that posts the user id and session token.
 * On a success reply the rows are rebuilt from trade_items, each with a cancel button bound to its
 * trade id. Cancelling asks for confirmation, posts that trade id, and on success destroys the
 * row, sets didCancel and refetches the list once the message is dismissed. HideList uses that
 * flag to make the sibling _ViewTrade component reload only when something was cancelled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using LitJson;
using DG.Tweening;

public class _ViewTradeAddedItems : MonoBehaviour
{

    public GameObject passCanvas;
    public GameObject sceneListedItems;
    public GameObject rowDesignLiseditem;
    public GameObject no_items_ui;

    public GameObject scrollListed;

    /// <summary>
    /// A successful cancel sets this and nothing here clears it, so every later HideList on this
    /// component reloads _ViewTrade.
    /// </summary>
    private bool didCancel = false;

    /// <summary>
    /// Rows currently under scrollListed. ApplyTradeItems destroys all of them before building new
    /// ones, so a refetch does not stack duplicate rows.
    /// </summary>
    private List<GameObject> listitems = new List<GameObject>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The panel scales in first and is filled only when the request returns, so the old rows stay
    /// visible until then.
    /// </summary>
    public void ShowList()
    {
        FMessageBox.mb.doAnimateScaleUp(sceneListedItems);
        StartCoroutine(GetTradeList());
    }

    public void HideList()
    {
        // GetComponent searches this same GameObject, so a _ViewTrade must sit beside this
        // component once a cancel has happened.
        if (didCancel)
        {
            _ViewTrade vt = this.GetComponent<_ViewTrade>();
            vt.ReloadData();
        }
        sceneListedItems.SetActive(false);
    }

    private IEnumerator GetTradeList()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/trade/listed_trades.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        var form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        //spinner
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        var www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // Yields until the request finishes or reaches PlayerStatus.TIMEOUT. The spinner is
        // removed right after, whatever the outcome.
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        // Stays false unless the reply has an error key equal to success. A reply without that key
        // shows nothing and leaves the rows unchanged.
        bool isSuccss = false;
        //json
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonString = www1.downloadHandler.text;
            JsonData jsonvale = null;
            try
            {
                jsonvale = JsonMapper.ToObject(jsonString);
                // The server reports every outcome, success included, through the error field. A
                // parse or lookup exception inside the try lands in the catch and shows the
                // generic host error.
                if (FMessageBox.mb.JsonDataContainsKey(jsonvale, "error"))
                {
                    string error = (string)jsonvale["error"];
                    switch (error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(jsonString);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid Request: please try again!", passCanvas);
                            break;
                        case "server_error":
                            // server_error replies carry their own title and text, which are shown
                            // as given.
                            string s_title = jsonvale["s_title"].ToString();
                            string s_text = jsonvale["s_text"].ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas);
                            break;
                        case "success":
                            isSuccss = true;
                            break;

                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                Debug.Log("expection: " + e.ToString());
            }

            // trade_items is read only after a confirmed success and outside the try, so the
            // rebuild is skipped on every failure path.
            if (isSuccss)
            {
                JsonData trade_items = jsonvale["trade_items"];

                ApplyTradeItems(trade_items);
            }

        }
    }

    private void ApplyTradeItems(JsonData mData)
    {
        // The empty-state view is hidden first and shown again only when the new list has no
        // entries.
        no_items_ui.SetActive(false);
        foreach (GameObject go in listitems)
        {

            Destroy(go);
        }
        listitems.Clear();
        // An empty array returns after the old rows are gone, leaving only the empty-state view.
        if (mData.Count <= 0)
        {
            no_items_ui.SetActive(true);
            return;
        }



        int count = mData.Count;
        for (int i = 0; i < count; i++)
        {

            //row design setup
            GameObject sceneRow = Instantiate(rowDesignLiseditem) as GameObject;
            sceneRow.SetActive(true);

            //row item required item data
            Image mIcon = sceneRow.transform.Find("icon").GetComponent<Image>();
            // Each row template needs children named icon, TextInfo and ButtonCancel. If one is
            // missing, Find returns null and the GetComponent call on it throws.
            TextMeshProUGUI mInfo = sceneRow.transform.Find("TextInfo").GetComponent<TextMeshProUGUI>();
            Button cancel_btn = sceneRow.transform.Find("ButtonCancel").GetComponent<Button>();


            string trade_id = mData[i]["trade_id"].ToString();
            string item_id = mData[i]["item_id"].ToString();
            string seller_id = mData[i]["seller_id"].ToString();
            string time_left = mData[i]["time_left"].ToString();
            // time_left must be integer text, otherwise long.Parse throws.
            long time_left_ = long.Parse(time_left);

            string card_img = mData[i]["card_img"].ToString();
            string card_info = mData[i]["card_info"].ToString();



            Sprite mIconX = CardManager.cardManager.getFCardSprite(card_img);
            mIcon.sprite = mIconX;
            mInfo.text = card_info;

            cancel_btn.gameObject.SetActive(true);
            // The listener captures this row's GameObject and trade id, so each cancel button acts
            // on its own entry.
            string trade_id_copy = trade_id;

            cancel_btn.onClick.AddListener(() => { CancelTrade(sceneRow, trade_id_copy); });


            listitems.Add(sceneRow);

            // draw row to screen
            sceneRow.transform.SetParent(scrollListed.transform.transform, false);
        }

    }

    //trade cancel

    private void CancelTrade(GameObject ob, string trade_id)
    {
        // The request is started only from the confirmation callback, and the callback's argument
        // is not read.
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to cancel?", passCanvas, (_x) =>
        {
            processCancel(ob, trade_id);
        });
    }

    /// <summary>
    /// The form is built here and handed to the coroutine, so DoCancelTrade only knows the endpoint
    /// and the row to remove.
    /// </summary>
    private void processCancel(GameObject ob, string trade_id)
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        var form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("trade_id", trade_id);

        StartCoroutine(DoCancelTrade(ob, form));
    }

    private IEnumerator DoCancelTrade(GameObject ob, WWWForm form)
    {

        string host = "/secure_api/trade/cancel_trade.php";
        string pUrl = FastLinks.fastLink.HOST + host;



        //spinner
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        var www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        //json
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonString = www1.downloadHandler.text;
            JsonData jsonvale = null;
            try
            {
                jsonvale = JsonMapper.ToObject(jsonString);
                if (FMessageBox.mb.JsonDataContainsKey(jsonvale, "error"))
                {
                    string error = (string)jsonvale["error"];
                    switch (error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(jsonString);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                            break;
                        case "server_error":
                            string s_title = jsonvale["s_title"].ToString();
                            string s_text = jsonvale["s_text"].ToString();
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas);
                            break;
                        // A sold reply says the item is no longer available and refetches the list
                        // once the message closes, so the stale row is replaced.
                        case "sold":
                            

                                FMessageBox.mb.Show_MessageBoxInfo("Error", "This item is no longer available",
                                passCanvas, (_x) =>
                                {
                                   this.StartCoroutine(GetTradeList()); 
                                });

                            break;

                        case "success":

                            string msg = jsonvale["msg"].ToString();
                            // Server messages under 10 characters are replaced by the default
                            // text. For example, an empty msg or ok shows the giftbox message
                            // instead.
                            if (msg.Length < 10)
                                msg = "Cancel successful, items adeed to your giftbox";

                            //remove from list

                            Destroy(ob);


                            // The row is destroyed just before this. The flag makes HideList
                            // reload _ViewTrade, and the refetch after the message rebuilds
                            // listitems.
                            didCancel = true;
                            FMessageBox.mb.Show_MessageBoxInfo("Success", msg, passCanvas,
                                         (_x) =>
                                         {
                                             this.StartCoroutine(GetTradeList());
                                         });


                            break;

                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas);
                Debug.Log("expection: " + e.ToString());
            }

        }
    }
}
