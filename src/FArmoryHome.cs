/*
 * Loads the armory list from the server and lets the player upgrade its entries. Start caches
 * sibling components, hides the row template and starts the load coroutine. The coroutine posts
 * the user id and session token, builds one FArmoryItem row per array element under scrollView and
 * shows the currencies through FArmoryUpgrades. A row's click leads to a confirm box and then
 * DoUpgrade, which posts the item id and refreshes that same row and the currencies in place. Both
 * coroutines read an "error" field whose value "success" is the only path to using the data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using UnityEngine.UI;
using LitJson;

public class FArmoryHome : MonoBehaviour
{
    public GameObject passCanvas = null;
    /// <summary>
    /// Template row, hidden in Start and cloned once per entry; it must carry an FArmoryItem, and
    /// clones start with its serialized isMax.
    /// </summary>
    public GameObject rowDesign;
    public GameObject scrollView;

    SwitchScene switchScene;

    FArmoryUpgrades _upgrades;

    // Use this for initialization
    void Start ()
    {
        // Both must sit on this same GameObject: message box callbacks use switchScene and a
        // successful reply uses _upgrades.
        switchScene = GetComponent<SwitchScene>();
        _upgrades = GetComponent<FArmoryUpgrades>();

        // Keeps the template itself out of view; makeList activates each clone.
        rowDesign.SetActive(false);

        GetArmoryData();
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Each run appends rows under scrollView without removing earlier ones.
    /// </summary>
    public void GetArmoryData()
    {
        StartCoroutine(DoGetArmoryData());
    }

    IEnumerator DoGetArmoryData()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/armory/getarmorydata.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);


        GameObject ob_spinner = null;
        // The spinner object is kept so exactly this one is ended after the request, whatever the
        // outcome.
        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        // Set only when the error field reads "success". A reply with no error field, a parse
        // failure or any other value leaves it false and builds nothing.
        bool isSuccss = false;

        // Transport failures go to GameOffManage without a box from this class.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string responce = www1.downloadHandler.text;
            JsonData rdata = null;
            try
            {
                rdata = JsonMapper.ToObject(responce);
                if (FMessageBox.mb.JsonDataContainsKey(rdata, "error"))
                {
                    string errValue = (string)rdata["error"];
                    switch (errValue)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(responce);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                            break;
                        case "server_error":
                            // s_control sets the close action: "1" returns to sceneHome, and
                            // anything else just closes the box. A missing s_ key throws into the
                            // catch below.
                            string s_title = rdata["s_title"].ToString();
                            string s_text = rdata["s_text"].ToString();
                            string s_control = rdata["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, (string xff) =>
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
                        // Any unrecognised value sends the player to sceneHome once the box is
                        // closed.
                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string xff) =>
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
                DataErrors.dataError.ErrorHostBody, passCanvas, (string xff) =>
                {
                    switchScene.OpenScene("sceneHome");
                });
                Debug.Log("expection: " + ex.ToString());
            }

            // udata must be an array of row objects, with mShards and mOre at the top level;
            // ToString yields their text whether they are sent as strings or numbers.
            if (isSuccss)
            {
                JsonData mData = rdata["udata"];
                string mShards = rdata["mShards"].ToString();
                string mOre = rdata["mOre"].ToString();

                _upgrades.UpdateTextCurrancy(mShards, mOre);

                makeList(mData);
            }
        }
    }

    /// <summary>
    /// Rows are added in array order; each element needs all six keys, read as text through
    /// ToString.
    /// </summary>
    private void makeList(JsonData mData)
    {
        int max = mData.Count;
        for (int i = 0; i < max; i++)
        {
            string pID = mData[i]["id"].ToString();
            string info = mData[i]["info"].ToString();
            string pTitle = mData[i]["title"].ToString();
            string pPRice_sheards = mData[i]["price_shards"].ToString();
            string pPRice_Ore = mData[i]["price_ore"].ToString();
            string pMax = mData[i]["max"].ToString();

            GameObject ob = Instantiate(rowDesign);
            ob.SetActive(true);

            FArmoryItem fc = ob.transform.GetComponent<FArmoryItem>();

            fc.info = info;
            fc.title = pTitle;
            fc.priceOre = pPRice_Ore;
            fc.priceShard = pPRice_sheards;
            fc.SetID(pID);

            // Only the exact text "1" marks an entry maxed; "0" or "true" leave the cloned isMax
            // unchanged.
            if (pMax.Equals("1"))
            {
                fc.isMax = true;
            }

            // worldPositionStays false keeps the template's local layout under the scroll content.
            ob.transform.SetParent(scrollView.transform, false);

            // Must follow the field and id assignments, as mStart copies them into the labels and
            // decides whether the upgrade button shows.
            fc.mStart();

            // The row hands back its id and itself, so an upgrade refreshes that exact row.
            fc.RegisterListener((string itemid, FArmoryItem obitem) =>
            {
                DoArmoryGrade(itemid, obitem);
            });
        }
    }

    /// <summary>
    /// Nothing is sent until the player confirms; cancel has no action.
    /// </summary>
    public void DoArmoryGrade(string pid, FArmoryItem pItem)
    {
        FMessageBox.mb.Show_ConfirmMessageBox("Upgrade", "Are you sure?", passCanvas, (string xff) =>
        {
            StartCoroutine(DoUpgrade(pid, pItem));
        }, null);
    }

    /// <summary>
    /// Same request and reply handling as DoGetArmoryData, plus the item id; success updates the
    /// given row in place instead of rebuilding the list.
    /// </summary>
    IEnumerator DoUpgrade(string pid, FArmoryItem pitem)
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/armory/upgradearmory.php";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("id", pid);

        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string responce = www1.downloadHandler.text;
            JsonData rdata = null;
            try
            {
                rdata = JsonMapper.ToObject(responce);
                if (FMessageBox.mb.JsonDataContainsKey(rdata, "error"))
                {
                    string errValue = (string)rdata["error"];
                    switch (errValue)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(responce);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invalid Request: please try again!", passCanvas, null);
                            break;
                        case "server_error":
                            string s_title = rdata["s_title"].ToString();
                            string s_text = rdata["s_text"].ToString();
                            string s_control = rdata["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, (string xff) =>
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
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (string xff) =>
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle,
                DataErrors.dataError.ErrorHostBody, passCanvas, (string xff) =>
                {
                    switchScene.OpenScene("sceneHome");
                });
                Debug.Log("expection: " + ex.ToString());
            }

            if (isSuccss)
            {
                // Unlike the list reply, data is one object and the new currency totals sit inside
                // it.
                JsonData mData = rdata["data"];

                string pID = mData["id"].ToString();
                string info = mData["info"].ToString();
                string pTitle = mData["title"].ToString();
                string pPRice_sheards = mData["price_shards"].ToString();
                string pPRice_Ore = mData["price_ore"].ToString();
                string pMax = mData["max"].ToString();

                // isMax is only ever set here, never cleared.
                if (pMax.Equals("1"))
                {
                    pitem.isMax = true;
                }

                string mShards = mData["mShards"].ToString();
                string mOre = mData["mOre"].ToString();

                _upgrades.UpdateTextCurrancy(mShards, mOre);

                pitem.info = info;
                pitem.title = pTitle;
                pitem.priceOre = pPRice_Ore;
                pitem.priceShard = pPRice_sheards;

                // Refreshes labels and button visibility. mStart drops its earlier click handler
                // before adding one, so repeated upgrades don't stack handlers, and the
                // RegisterListener callback stays.
                pitem.mStart();
            }
        }
    }
}
