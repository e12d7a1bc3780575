/*
 * Runs the same raid-event "mit" shop as a panel that slides in and out, with the same request
 * flow: GetPacks posts user id and token to the view endpoint, and processData reads the balance
 * and passes the "data" array to processListData to build rows under scrollBody. A row's exchange
 * button goes through OnClickBuyPack and FBuyPack to the buy endpoint, and a successful buy shows
 * the card in a summon scene whose completion reloads the list. ShowShop slides passCanvas in
 * along world x and always refetches, while CloseShop slides it out and deactivates it. listItems
 * holds the rows on screen and is emptied before every rebuild.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// My shop
/// </summary>
public class _RaidMitShopOffer : MonoBehaviour
{

    /// <summary>
    /// Template row, cloned once per card. Unlike the other shop component, Start does not check
    /// that it is assigned.
    /// </summary>
    public GameObject passItemUi;
    /// <summary>
    /// Panel that slides in and out. It also parents the spinner, message boxes and summon scene.
    /// </summary>
    public GameObject passCanvas;
    /// <summary>
    /// Content transform that receives each built row.
    /// </summary>
    public RectTransform scrollBody;
    /// <summary>
    /// Shows the "mit" value from the last successful view reply.
    /// </summary>
    public Text txtMit;

    private float rowH = 195.0f;
    /// <summary>
    /// Set only when the view reply's "error" field is "success". StartCustom checks it, but
    /// ShowShop does not.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Rows created by processListData. They are destroyed and cleared before every reload.
    /// </summary>
    List<GameObject> listItems = new List<GameObject>();
    /// <summary>
    /// Looked up in Start on this GameObject. Error callbacks use it to open the raid home scene.
    /// </summary>
    private SwitchScene switchScene;

    // Use this for initialization
    void Start()
    {
        switchScene = GetComponent<SwitchScene>();
    }

    /// <summary>
    /// Loads once: after a "success" reply, further calls return without a request.
    /// </summary>
    public void StartCustom()
    {
        if (isLoaded)
        {
            return;
        }
        StartCoroutine(GetPacks());
    }

    /// <summary>
    /// Reloads on every call, ignoring isLoaded.
    /// </summary>
    public void FetchPacks()
    {
        StartCoroutine(GetPacks());
    }

    /// <summary>
    /// Rows are removed before the request, so the list stays empty while waiting and after a
    /// failed request.
    /// </summary>
    IEnumerator GetPacks()
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            GameObject rObject = listItems[i];
            Destroy(rObject);
        }

        listItems.Clear();

        // The user id and session token are sent as form fields. The trailing "?" adds nothing to
        // the query.
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/raid/shop/view_shop_mit.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        // The spinner is shown on the panel and ended before either outcome is handled.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // Resumes once the request completes or reaches the PlayerStatus.TIMEOUT limit in seconds.
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        // On a transport error the shared host-error handler runs, and the body is ignored.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string roww = www1.downloadHandler.text;
            processData(roww);
        }
    }

    /// <summary>
    /// Parses the view reply. "success" arrives in the "error" field. A reply with no "error" field
    /// takes no action at all. Parse failures or missing keys reach the catch, which shows the
    /// generic host error; dismissing it opens the raid home scene.
    /// </summary>
    void processData(string pJsonData)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        JsonData mData = null;
        bool IsOk = false;
        try
        {
            mData = JsonMapper.ToObject(pJsonData);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errorMessage = (string)mData["error"];
                if (errorMessage == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (errorMessage == errorServer)
                {
                    // "server_error" replies supply their own title and text. Dismissing that box
                    // leaves the player on the panel.
                    string title = mData["s_title"].ToString();
                    string message = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, message, passCanvas, (string a) => { });
                }
                else if (errorMessage == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, (string a) =>
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
                else if (errorMessage == successSuccess)
                {
                    // Because isLoaded is set before "mit" is read, a reply missing "mit" still
                    // marks the shop loaded, while the catch shows the host error.
                    isLoaded = true;
                    string mit = mData["mit"].ToString();
                    txtMit.text = "" + mit;
                    IsOk = true;
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) =>
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) =>
            {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("expection: " + ex);
        }
        // Rows are built after the try, so an exception during building bypasses the host-error
        // box.
        if (IsOk)
        {
            JsonData aC = mData["data"];
            processListData(aC);
        }
    }

    /// <summary>
    /// Creates one row per array element from "card_id", "is_hunt", "bought" and "price". The name,
    /// rarity and icon are looked up in CardManager by card id. Rows are destroyed here again even
    /// though GetPacks already removed them.
    /// </summary>
    void processListData(JsonData mData)
    {
        foreach (var rListItem in listItems)
        {
            Destroy(rListItem);
        }
        listItems.Clear();
        for (int i = 0; i < mData.Count; i++)
        {
            GameObject ui = UnityEngine.Object.Instantiate(passItemUi) as GameObject;
            ui.SetActive(true);

            GameObject imageHunter = ui.transform.Find("hunter").gameObject;
            imageHunter.gameObject.SetActive(false);

            Text packName = ui.transform.Find("TextName").GetComponent<Text>();
            Text packType = ui.transform.Find("TextType").GetComponent<Text>();
            Image packImage = ui.transform.Find("icon").GetComponent<Image>();

            Button buttonBought = ui.transform.Find("ButtonBought").GetComponent<Button>();
            Button buttonExchange = ui.transform.Find("ButtonExchange").GetComponent<Button>();

            // Both buttons start hidden; the "bought" flag then shows exactly one of them.
            buttonBought.gameObject.SetActive(false);
            buttonExchange.gameObject.SetActive(false);

            // The price label sits inside the exchange button and is only visible with it.
            Text Price = (Text)ui.transform.Find("ButtonExchange").gameObject.transform.Find("Text").GetComponent<Text>();

            string _id = mData[i]["card_id"].ToString();
            string isHunt = mData[i]["is_hunt"].ToString();
            string isBought = mData[i]["bought"].ToString();
            string price = mData[i]["price"].ToString();

            // Substring tests: a "bought" value of "1" shows the bought marker, and "0" shows the
            // exchange button bound to this card id.
            if (isBought.Contains("1"))
            {
                buttonBought.gameObject.SetActive(true);
            }
            else
            {
                buttonBought.gameObject.SetActive(false);
                buttonExchange.gameObject.SetActive(true);
                // _id is a loop-body local, so each listener captures the id of its own row.
                buttonExchange.onClick.AddListener(() =>
                {
                    OnClickBuyPack(_id);
                });
            }

            if (isHunt.Contains("1"))
            {
                imageHunter.SetActive(true);
            }

            Sprite sprite = CardManager.cardManager.getFCardSprite(_id);
            packImage.sprite = sprite;
            FCard card = CardManager.cardManager.getFCard(_id);
            packName.text = card.cardName;
            // Rarity is upper-cased for display, so "epic" becomes "EPIC".
            packType.text = card.cardRareType.ToUpper();
            Price.text = price;

            // false keeps the prefab's local position and size under the scroll content.
            ui.transform.SetParent(scrollBody.transform, false);

            listItems.Add(ui);
        }
    }

    /// <summary>
    /// Nothing is sent until the player confirms.
    /// </summary>
    public void OnClickBuyPack(string pId)
    {
        FMessageBox.mb.Show_ConfirmMessageBox("Buy Card", "Are you sure you want to buy this pack?", passCanvas, (string a) =>
        {
            StartCoroutine(FBuyPack(pId));
        });
    }

    /// <summary>
    /// Sends "item_id" with the user id and token to the buy endpoint. Errors are handled as in
    /// processData, but "success" passes the "cards" object to DisplayCardsDropped. The list
    /// reloads only after the summon scene finishes.
    /// </summary>
    IEnumerator FBuyPack(string pId)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/raid/shop/buy_shop_mit.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("item_id", pId);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        // A transport error ends the coroutine before any parsing.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try
        {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errorMessage = (string)mData["error"];
                if (errorMessage == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (errorMessage == errorServer)
                {
                    string title = mData["s_title"].ToString();
                    string message = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, message, passCanvas, (string a) => { });
                }
                else if (errorMessage == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, (string a) =>
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
                else if (errorMessage == successSuccess)
                {
                    JsonData mC = mData["cards"];
                    DisplayCardsDropped(mC);
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) =>
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (string a) =>
            {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("err: " + ex);
        }
    }

    /// <summary>
    /// Expects a single card object with "card_id" and "is_hunt". If the flag contains "1", the
    /// CardManager FCard gets isHunter set. That card is wrapped in a one-item list and started in
    /// a new summon scene under passCanvas.
    /// </summary>
    void DisplayCardsDropped(JsonData mData)
    {
        string _cardId = mData["card_id"].ToString();
        string isHunt = mData["is_hunt"].ToString();
        FCard pCard = CardManager.cardManager.getFCard(_cardId);
        List<FCard> rCard = new List<FCard>();
        if (isHunt.Contains("1"))
        {
            pCard.isHunter = true;
        }
        rCard.Add(pCard);

        GameObject mSummonScene = UnityEngine.Object.Instantiate(FMessageBox.mb.SceneSummon) as GameObject;
        FSummon mSummonSceneClass = (FSummon)mSummonScene.GetComponent<FSummon>();
        mSummonSceneClass.mStart(null, rCard);
        // On summon completion, DoContinue refetches the list.
        mSummonSceneClass.OnComplete(() =>
        {
            DoContinue();
        });
        mSummonScene.transform.SetParent(passCanvas.transform, false);
    }

    /// <summary>
    /// Reloads without checking isLoaded. It is used as the summon scene's completion callback.
    /// </summary>
    public void DoContinue()
    {
        StartCoroutine(GetPacks());
    }

    /// <summary>
    /// Tweens passCanvas to world x 2.0 over 0.2 seconds. It is deactivated only in the tween's
    /// completion callback, so it stays visible while sliding out.
    /// </summary>
    public void CloseShop()
    {
        passCanvas.transform.DOMoveX(2.0f, 0.2f).SetEase(Ease.Flash).OnComplete(() => 
        {
            passCanvas.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The panel is activated first so the tween runs on a visible object. It is then placed at
    /// world x 2.0, keeping y and z, and slid to x 0.0 over 0.2 seconds. GetPacks starts every
    /// time, so each opening refetches even when isLoaded is true.
    /// </summary>
    public void ShowShop()
    {
        passCanvas.gameObject.SetActive(true);
        passCanvas.gameObject.SetActive(true);
        passCanvas.transform.position = new Vector3(2.0f, passCanvas.transform.position.y, passCanvas.transform.position.z);
        passCanvas.gameObject.transform.DOMoveX(0.0f, 0.2f).SetEase(Ease.InFlash);
        StartCoroutine(GetPacks());
    }
}
