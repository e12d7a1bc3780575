/*
 * Loads the gem store from the server and handles buying packs. Start caches its helpers and runs
 * GetStoreData, which posts the session token, user id and device name, then reads the server's
 * status from the response's error field. On success it shows support and bonus text and passes
 * the data array to ApplyStoreData, which rebuilds one row per pack under scrollBody. A row's buy
 * button asks for confirmation, runs the in-app purchase, and sends the purchase result to
 * IpaPurchase for server processing, after which UpdateNavBar reloads player data. Most failures
 * show a message box whose OK returns to sceneHome.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class _StoreView : MonoBehaviour {

    public GameObject scrollBody;
    public GameObject gemItemUi;
    public GameObject passCanvas;
    /// <summary>
    /// Rows created by the last ApplyStoreData call, kept so the next call can destroy them before
    /// rebuilding.
    /// </summary>
    List<GameObject> listitems = new List<GameObject>();
    public Text txtSupportInfo;
    public Text txtBonusInfo;
    public Button buttonSupportUrl;

    /// <summary>
    /// Support link from the server; stays empty unless a value longer than 20 characters arrives.
    /// </summary>
    string sup_url = string.Empty;

    /// <summary>
    /// Pack icons chosen by GetIcon from the server's icon name; icon_default covers any other
    /// name.
    /// </summary>
    public Sprite icon_1;
    public Sprite icon_2;
    public Sprite icon_3;
    public Sprite icon_4;
    public Sprite icon_5;
    public Sprite icon_6;
    public Sprite icon_7;
    public Sprite icon_8;
    public Sprite icon_default;

    /// <summary>
    /// Purchase handler taken from FMessageBox.mb in Start; OnClickBuyGem calls it.
    /// </summary>
    FInAppPurchase _iap;
    SwitchScene switchScene;

    // Use this for initialization
    void Start()
    {
        // SwitchScene must sit on the same GameObject, since every return-to-home callback uses
        // it.
        switchScene = GetComponent<SwitchScene>();
        txtSupportInfo.text = string.Empty;
        // The support button stays hidden until GetStoreData receives a long enough support link.
        buttonSupportUrl.gameObject.SetActive(false);
        _iap = FMessageBox.mb.inapp;
        StartCoroutine(GetStoreData());
    }

    /// <summary>
    /// Reloads player data through a PlayerServerDataLoad on this GameObject; a missing component
    /// or a thrown exception is only logged.
    /// </summary>
    public void UpdateNavBar()
    {
        try
        {
            var pd = gameObject.GetComponent<PlayerServerDataLoad>();
            if (pd != null)
            {
                pd.DoLoadData();
            }
            else
            {
                Debug.Log("PlayerServerDataLoad is null");
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(string.Empty + ex.ToString());
        }
    }


    /// <summary>
    /// Coroutine that fetches the store contents; Start runs it once.
    /// </summary>
    public IEnumerator GetStoreData()
	{
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorStore = "store_fail";
        string errorServer = "server_error";

        // The session token and user id identify the player to the server; the device name is
        // iphone, android or none.
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/thestore/view_store_data.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form = new WWWForm ();
        form.AddField ("token", token);
        form.AddField ("userid", uid);
        form.AddField ("device", GetDeviceName ());

        // The spinner ends as soon as the request completes, before any error check, so it also
        // closes on a network failure.
        var ob = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post (pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;

        yield return www.Send();
        
        FMessageBox.mb.EndSpinner(ob);

        // A transport failure goes to OnHostError and ends the coroutine without parsing.
        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        JsonData mData = null;
        bool is_data = false;
        try
        {
            // A parsing failure or any other exception in this block lands in the catch below,
            // which shows a host error and returns home.
            mData = JsonMapper.ToObject(www.downloadHandler.text);

            // The server reports its status in the error field, success included; a response with
            // no error field does nothing and draws no rows.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string error = (string)mData["error"];
                if (error == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                }
                else if (error == errorStore)
                {
                    string msg = mData["msg"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo("Error", string.Empty + msg, passCanvas, (string xs) =>
                    {
                        switchScene.OpenScene("sceneHome");
                    });
                }
                else if (error == errorServer)
                {
                    string s_title = mData["s_title"].ToString();
                    string s_text = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas);
                }
                else if(error == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a error with request, press ok to continue", passCanvas, (string xs) =>
                    {
                        switchScene.OpenScene("sceneHome");
                    });
                }
                else if (error == successSuccess)
                {
                    // Only this branch sets is_data, so ApplyStoreData runs for successful
                    // responses alone.
                    is_data = true;

                    // obtain data
                    Debug.Log("success");
                    string Mtr_sup_info = string.Empty + mData["sup_info"];
                    string Mtr_sup_url = string.Empty + mData["sup_url"];
                    string Mtr_text_bonus = string.Empty + mData["text_bonus"];

                    // A link of 20 characters or fewer is ignored, leaving the button hidden and
                    // sup_url unchanged.
                    if (Mtr_sup_url.Length > 20)
                    {
                        sup_url = Mtr_sup_url;
                        buttonSupportUrl.gameObject.SetActive(true);
                    }                             

                    txtSupportInfo.text = Mtr_sup_info;
                    txtBonusInfo.text = string.Empty + Mtr_text_bonus;
                }
                else
                {
                    // Any unrecognised status is treated as a host error.
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Host Error, press ok to continue", passCanvas, (string xs) =>
                    {
                        switchScene.OpenScene("sceneHome");
                    });
                }
            }

        }
        catch (System.Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Host Error, press ok to continue", passCanvas, (string xs) =>
            {
                switchScene.OpenScene("sceneHome");
            });
            Debug.Log("err: " + ex.ToString ());
        }

        // Rows are built after the try block, from the response's data array.
        if (is_data)
        {
            JsonData mDataItems = mData["data"];
            ApplyStoreData(mDataItems);
        }            
		
	}

    public void GoSupportPage()
    {
        // Links shorter than 20 characters are not opened, including the initial value.
        if (sup_url.Length < 20) return;
        Application.OpenURL(sup_url);
    }

    /// <summary>
    /// Rebuilds the pack list from a JSON array whose entries are read for amount, price, id,
    /// bonus, icon and extra.
    /// </summary>
    void ApplyStoreData(JsonData mData)
    {
        // Old rows are destroyed first so reloading the store does not stack duplicates.
        foreach (var item in listitems)
        {
            Destroy(item);
        }

        listitems.Clear();

        List<string> arrIdList = new List<string>();

        for (int i = 0; i < mData.Count; i++)
        {
            GameObject gemItem = Instantiate(gemItemUi);
            gemItem.SetActive(true);

            // The gemItemUi prefab must contain these child paths; if Find returns null, the
            // GetComponent call on it throws.
            Text textAmount = gemItem.transform.Find("TextAmount").GetComponent<Text>();
            Text textBonus = gemItem.transform.Find("TextBonus").GetComponent<Text>();
            Text textRealPrice = gemItem.transform.Find("price_bg/TextRealPrice").GetComponent<Text>();
            Text textExtra = gemItem.transform.Find("TextExtra").GetComponent<Text>();
            Button buttonBuy = gemItem.transform.Find("Button").GetComponent<Button>();
            Image iconPack = gemItem.transform.Find("ImagePackIcon").GetComponent<Image>();


            // Values are turned into text with ToString, so numeric fields are shown as their
            // digits.
            string amount = mData[i]["amount"].ToString();
            string price = mData[i]["price"].ToString();
            string _id = mData[i]["id"].ToString();
            string bonus = mData[i]["bonus"].ToString();
            string _icon = mData[i]["icon"].ToString();
            string extra = mData[i]["extra"].ToString();
            Debug.Log("price: " + price);

            Sprite packIcon = GetIcon(_icon);

            iconPack.sprite = packIcon;

            textAmount.text = string.Empty + amount;
            textBonus.text = string.Empty + bonus;
            textRealPrice.text = string.Empty + price;
            textExtra.text = string.Empty + extra;           

            // The lambda captures this iteration's _id, so each buy button sends its own pack id.
            buttonBuy.onClick.AddListener(() => 
            {
                OnClickBuyGem(_id);
            });

            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            gemItem.transform.SetParent(scrollBody.transform, false);

            listitems.Add(gemItem);
            arrIdList.Add(_id);
        }
    }

    /// <summary>
    /// Asks for confirmation, then starts the store purchase. Its success string goes to
    /// DoVerifyPurchase, and a failure shows an error and returns home. No cancel callback is
    /// passed.
    /// </summary>
    void OnClickBuyGem(string pId)
    {
        Debug.Log("pack id: " + pId);
        FMessageBox.mb.Show_ConfirmMessageBox("Buy Pack", "Are you sure you want to buy this pack?", passCanvas, (string dcb) =>
        {
            _iap.DoBuyPack(pId, (string success) => 
            {
                DoVerifyPurchase(success);
            }, (string fail) => 
            {
                FMessageBox.mb.Show_MessageBoxInfo("Error", "Purchase failed, please reload the store to try and buy again, press ok to continue", passCanvas, (string xs) =>
                {
                    switchScene.OpenScene("sceneHome");
                });
            });
        }, null);
    }

    /// <summary>
    /// Maps icon_1 to icon_8 to the matching sprite field; any other name, such as icon_9, yields
    /// icon_default.
    /// </summary>
    Sprite GetIcon(string pId)
    {
        Sprite packIcon = null;
        switch (pId)
        {
            case "icon_1":
                packIcon = icon_1;
                break;
            case "icon_2":
                packIcon = icon_2;
                break;
            case "icon_3":
                packIcon = icon_3;
                break;
            case "icon_4":
                packIcon = icon_4;
                break;
            case "icon_5":
                packIcon = icon_5;
                break;
            case "icon_6":
                packIcon = icon_6;
                break;
            case "icon_7":
                packIcon = icon_7;
                break;
            case "icon_8":
                packIcon = icon_8;
                break;
            default:
                packIcon = icon_default;
                break;
        }
        return packIcon;
    }


    /// <summary>
    /// Returns iphone or android on those players and none on every other platform, including the
    /// editor.
    /// </summary>
    string GetDeviceName()
    {
        string device_type = "none";

        if (Application.platform == RuntimePlatform.IPhonePlayer) return "iphone";
        if (Application.platform == RuntimePlatform.Android) return "android";

        return device_type;
    }


    /// <summary>
    /// Entry point for the purchase success callback; runs IpaPurchase as a coroutine so the caller
    /// is not blocked.
    /// </summary>
    public void DoVerifyPurchase(string pData)
    {
        StartCoroutine(IpaPurchase(pData));
    }

    /// <summary>
    /// Sends the purchase result string as the data field for the server to process, with a timeout
    /// 20 seconds longer than the store fetch.
    /// </summary>
    public IEnumerator IpaPurchase(string pData)
	{
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/thestore/ipa_process.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm ();
        form.AddField ("token", token);
        form.AddField ("userid", uid);
        form.AddField ("data", pData);

        var ob = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post (pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT + 20;

        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob);

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        JsonData mData = null;
        try
        {
            mData = JsonMapper.ToObject(www.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string error = (string)mData["error"];
                if (error == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                }
                else if (error == errorServer)
                {
                    string s_title = mData["s_title"].ToString();
                    string s_text = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas);
                }
                else if (error == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a problem, press to continue", passCanvas, (string xs) =>
                    {
                        switchScene.OpenScene("sceneHome");
                    });
                }
                else if (error == successSuccess)
                {
                    // On success, the server's message is shown and player data is reloaded
                    // through UpdateNavBar.
                    string msg = mData["msg"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo("Success", msg, passCanvas);
                    UpdateNavBar();
                }
                else
                {
                    // An unknown status shows the raw response text before returning home.
                    FMessageBox.mb.Show_MessageBoxInfo("Error", string.Empty + www.downloadHandler.text, passCanvas, (string xs) =>
                    {
                        switchScene.OpenScene("sceneHome");
                    });
                }
            }

        }
        catch (System.Exception ex)
        {
            // Any exception while parsing or reading the response shows the raw response text
            // appended to a network error message.
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Network error, press ok to continue" + www.downloadHandler.text, passCanvas, (string xs) =>
            {
                switchScene.OpenScene("sceneHome");
            });
            Debug.Log("err: " + ex.ToString());
        }
	}    
}
