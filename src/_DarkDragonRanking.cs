/*
 * Fetches the Dark Dragon event leaderboard from the server and rebuilds it as UI rows.
 * ShowRanking opens the panel and starts the GetRankX coroutine. That coroutine posts the stored
 * user id and session token, shows a spinner while waiting, and then branches on the reply's
 * "error" field. Only the "success" value leads to SetRankingData, which first destroys the rows
 * kept in arrayrank from the previous call and then clones the hidden rank and reward templates
 * for each entry. Other error values show a message box, log the user out, or reopen the event
 * scene.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;


//Date: 2022-09-12
public class _DarkDragonRanking : MonoBehaviour {


    public GameObject passParentCanvas;
    public GameObject sceneRank;
    public GameObject rowDesignReward;
    /// <summary>
    /// These are hidden templates: Start deactivates both, and each clone is activated after it is
    /// filled, so the templates themselves never appear in the list.
    /// </summary>
    public GameObject rowDesignRank;
    public GameObject scrollBody;


    public GameObject no_rank_itemui;


    private SwitchScene switchScene;
    private FInventoryHelper inven;
    /// <summary>
    /// Holds the rank rows created by the last SetRankingData call. They are destroyed and the list
    /// is cleared at the start of the next call, so opening the ranking again does not stack rows.
    /// Reward sub-rows are children of these rows and are destroyed with them.
    /// </summary>
    private List<GameObject> arrayrank = new List<GameObject>();

 
    void Start()
    {
        switchScene = GetComponent<SwitchScene>();

        inven = new FInventoryHelper();
        rowDesignRank.SetActive(false);
        rowDesignReward.SetActive(false);
        no_rank_itemui.SetActive(false);

    }


     void Update()
    {


    }


    public void GetRankData()
    {
        StartCoroutine(GetRankX());
    }

    IEnumerator GetRankX()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/rank/dk_rank.php";
     
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
       


        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passParentCanvas);

        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // The coroutine resumes here once the request finishes or the PlayerStatus.TIMEOUT limit
        // passes. The spinner is removed before any outcome is handled.
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();

        }
        else
        {


            string strBack = www1.downloadHandler.text;


            JsonData json = null;

            try
            {
                json = JsonMapper.ToObject(strBack);



                // The server reports its status through the "error" key, including the success
                // case. A reply without that key leaves isSuccss false, so nothing is shown or
                // rebuilt.
                if (FMessageBox.mb.JsonDataContainsKey(json, "error"))
                {
                    string error = (string)json["error"];

                    //A. INVAILD USER, LOGOUT USER
                    if (error == "invaild_user")
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(strBack);
                    }
                    else if (error == "no_access")
                    {

                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passParentCanvas);
                    }
                    else if (error == "server_error")
                    {

                        string title = json["s_title"].ToString();
                        string text = json["s_text"].ToString();
                        // If s_control is "1", closing the message sends the player back to the
                        // event scene; any other value only closes the box.
                        string s_control = json["s_control"].ToString();

                        FMessageBox.mb.Show_MessageBoxInfo(title, text, passParentCanvas, (string yesno) =>
                        {
                            if (s_control.Equals("1"))
                            {
                                switchScene.OpenScene("sceneDarkDragon");
                            }
                        });

                    }
                    else if (error == "success")
                    {
                        isSuccss = true;
                    }

                    else
                    {

                        FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passParentCanvas, (string yesno) =>
                        {

                            switchScene.OpenScene("sceneDarkDragon");


                        });
                    }





                }
            }
            catch (Exception ex)
            {

                // Malformed JSON or a missing key lands here. A generic host error is shown, and
                // closing it reopens the event scene.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passParentCanvas, (string yesno) =>
                {
                    switchScene.OpenScene("sceneDarkDragon");



                });

                Debug.Log("expection: " + ex.ToString());
            }


            // This check sits outside the try, so only a parsed success reply reaches row
            // building, and an exception thrown while building rows is not caught by the handler
            // above.
            if (isSuccss)
            {

                JsonData bodyData = json["rankdata"];
                SetRankingData(bodyData);
            }

        }
    }

    void SetRankingData(JsonData mData)
    {
        foreach (GameObject o in arrayrank)
        {
            Destroy(o);
        }
        arrayrank.Clear();


        // The empty-list placeholder is shown first and hidden only once there is at least one
        // entry, so a null or zero-length rankdata leaves it visible.
        no_rank_itemui.SetActive(true);


        if (mData == null)
        {
            return; //EMPTY LIST
        }
        if (mData.Count <= 0)
        {
            //EMPTY LIST  
            return;
        }
        no_rank_itemui.SetActive(false);
        int ncount = mData.Count;
        for (int prow = 0; prow < ncount; prow++)
        {

            // Each entry must carry rank, name, dmg and a rewards array. Values are shown in their
            // JSON string form, so a dmg of 15200 becomes "Damage: 15200".
            string rank = mData[prow]["rank"].ToString();
            string pname = mData[prow]["name"].ToString();
            string dmg = mData[prow]["dmg"].ToString();

            JsonData rewards = mData[prow]["rewards"];



            GameObject row = (GameObject)GameObject.Instantiate(rowDesignRank);
            Text textTitle = row.transform.Find("TextInfo").GetComponent<Text>();
            Text texRank = row.transform.Find("bg/TextRank").GetComponent<Text>();
            Text textName = row.transform.Find("bg/TextTitle").GetComponent<Text>();


            textTitle.text = "Damage: " + dmg;


            textName.text = "" + pname;
            texRank.text = "" + rank;



            row.SetActive(true);

            //rewards





            GameObject scrollBodyReward = row.transform.Find("outline_lv/mListView/ScrollBody").gameObject;

            // Each reward becomes an icon clone inside this row's own nested scroll body. The icon
            // is looked up from item_id and tag, and the amount is used as its caption.
            for (int a = 0; a < rewards.Count; a++)
            {

                string itemid = rewards[a]["item_id"].ToString();

                string amount = rewards[a]["amount"].ToString();
                string tag = rewards[a]["tag"].ToString();


                Sprite img = inven.GetItemIcon(itemid,tag);


                GameObject subrow = (GameObject)GameObject.Instantiate(rowDesignReward);

                Text textInfo = subrow.transform.Find("Text").GetComponent<Text>();

                Image iconImage = subrow.GetComponent<Image>();
                iconImage.sprite = img;

                textInfo.text = amount;

                subrow.SetActive(true);

                // Passing false to SetParent keeps the template's local layout values instead of
                // adjusting them to preserve the world position.
                subrow.transform.SetParent(scrollBodyReward.transform, false);
            }
            row.transform.SetParent(scrollBody.transform, false);
            arrayrank.Add(row);

        }




    }


    public void ShowRanking()
    {
        sceneRank.SetActive(true);
        GetRankData();
    }
    public void HideRanking()
    {
        sceneRank.SetActive(false);
    }

   


}
