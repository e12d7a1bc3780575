/*
 * Runs a raid-event shop that lists cards bought with a "mit" balance and handles buying one.
 * StartCustom or FetchPacks start GetPacks, which posts the user id and session token to the view
 * endpoint under a spinner and passes the reply text to processData. On a "success" reply,
 * processData shows the balance and hands the "data" array to processListData, which builds one
 * row per card under scrollBody. A row's exchange button goes through OnClickBuyPack's confirm box
 * to FBuyPack, whose successful reply DisplayCardsDropped shows as a summon scene; when that scene
 * completes, DoContinue reloads the list. listItems holds the rows on screen and is emptied before
 * every rebuild.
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
public class _RaidMitShop : MonoBehaviour
{

    /// <summary>
    /// Template row, cloned once per card. Start throws if it is unassigned, so the component
    /// cannot run without it.
    /// </summary>
    public GameObject passItemUi;
    /// <summary>
    /// Parent for the spinner, every message box and the summon scene.
    /// </summary>
    public Transform passCanvasObject;
    /// <summary>
    /// Content transform that receives each built row.
    /// </summary>
    public RectTransform scrollBody;
    public GameObject NoPacksUi;
    public Sprite defaultImage;
    /// <summary>
    /// Shows the "mit" value from the last successful view reply.
    /// </summary>
    public Text txtMit;

    private float rowH = 195.0f;
    /// <summary>
    /// Set only by a view reply whose "error" field is "success". It lets StartCustom skip later
    /// reloads.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Rows created by processListData. They are destroyed and the list cleared before each reload,
    /// so rows never stack up.
    /// </summary>
    List<GameObject> listItems = new List<GameObject>();
    /// <summary>
    /// Found in Start on the same GameObject. The error callbacks use it to return to the raid home
    /// scene.
    /// </summary>
    private SwitchScene switchScene;

    // Use this for initialization
    void Start()
    {
        if (passItemUi == null)
        {
            throw new Exception("passItemUi is null, please add");
        }
        switchScene = GetComponent<SwitchScene>();
    }

    /// <summary>
    /// Loads the list only until a "success" view reply has arrived; after that, calls return at
    /// once. FetchPacks and DoContinue have no such guard.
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
    /// Reloads the list on every call, whether or not it was loaded before.
    /// </summary>
    public void FetchPacks()
    {
        StartCoroutine(GetPacks());
    }

    /// <summary>
    /// Old rows are destroyed before the request starts, so the list is empty while it is pending.
    /// A failed request leaves it empty.
    /// </summary>
    IEnumerator GetPacks()
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            GameObject rObject = listItems[i];
            Destroy(rObject);
        }

        listItems.Clear();

        // The user id and session token go as form fields. The trailing "?" on the path adds no
        // query parameters.
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/raid/shop/view_shop_mit.php?";
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        // The spinner covers only the request and is ended before either outcome is handled.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // Resumes when the request finishes or reaches the PlayerStatus.TIMEOUT limit in seconds.
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        // Transport errors go to the shared host-error handler, and the body is not read.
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
    /// Parses the view reply. The outcome is read from the "error" field, where "success" marks a
    /// good reply. A reply without that field does nothing: no message, no rows, and isLoaded
    /// unchanged. A parse failure or missing key lands in the catch, which shows the generic host
    /// error and opens the raid home scene once it is dismissed.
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
                    // "server_error" replies carry their own title and text. Dismissing that box
                    // keeps the player in the shop.
                    string title = mData["s_title"].ToString();
                    string message = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, message, passCanvasObject.gameObject, (string a) => { });
                }
                else if (errorMessage == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, (string a) =>
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
                else if (errorMessage == successSuccess)
                {
                    // isLoaded is set before "mit" is read. If "mit" is missing, the shop
                    // therefore counts as loaded while the catch shows the host error and IsOk
                    // stays false.
                    isLoaded = true;
                    string mit = mData["mit"].ToString();
                    txtMit.text = "" + mit;
                    IsOk = true;
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, (string a) =>
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, (string a) =>
            {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("expection: " + ex);
        }
        // Rows are built outside the try. An exception while building them is not turned into the
        // host-error box.
        if (IsOk)
        {
            JsonData aC = mData["data"];
            processListData(aC);
        }
    }

    /// <summary>
    /// Builds one row per element of the array. Each element must have "card_id", "is_hunt",
    /// "bought" and "price". The card name, rarity and icon come from CardManager by card id, not
    /// from the reply. Old rows are destroyed here as well, although GetPacks has already cleared
    /// them.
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

            // Both buttons start hidden, and exactly one is shown below depending on "bought".
            buttonBought.gameObject.SetActive(false);
            buttonExchange.gameObject.SetActive(false);

            // The price label is the "Text" child of the exchange button, so it is visible only
            // when that button is shown.
            Text Price = (Text)ui.transform.Find("ButtonExchange").gameObject.transform.Find("Text").GetComponent<Text>();

            string _id = mData[i]["card_id"].ToString();
            string isHunt = mData[i]["is_hunt"].ToString();
            string isBought = mData[i]["bought"].ToString();
            string price = mData[i]["price"].ToString();

            // The flags are tested by substring. For example, "bought" = "1" shows the bought
            // marker, while "0" shows the exchange button wired to buy this card.
            if (isBought.Contains("1"))
            {
                buttonBought.gameObject.SetActive(true);
            }
            else
            {
                buttonBought.gameObject.SetActive(false);
                buttonExchange.gameObject.SetActive(true);
                // _id is declared inside the loop, so each button's lambda captures its own card
                // id.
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
            // Rarity is shown in upper case, so "rare" becomes "RARE".
            packType.text = card.cardRareType.ToUpper();
            Price.text = price;

            // Passing false keeps the prefab's local layout inside the scroll content instead of
            // its world position.
            ui.transform.SetParent(scrollBody.transform, false);

            listItems.Add(ui);
        }
    }

    /// <summary>
    /// The purchase request starts only from the confirm callback.
    /// </summary>
    public void OnClickBuyPack(string pId)
    {
        FMessageBox.mb.Show_ConfirmMessageBox("Buy Card", "Are you sure you want to buy this pack?", passCanvasObject.gameObject, (string a) => 
        {
            StartCoroutine(FBuyPack(pId));
        });
    }

    /// <summary>
    /// Posts the card id as "item_id" along with the user id and token. The reply is handled like
    /// the view reply, except that "success" hands the "cards" object to DisplayCardsDropped
    /// instead of rebuilding the list. The list is refreshed only after the summon scene completes.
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

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        JsonData mData = null;

        // On a transport error the coroutine stops without parsing the body.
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
                    FMessageBox.mb.Show_MessageBoxInfo(title, message, passCanvasObject.gameObject, (string a) => { });
                }
                else if (errorMessage == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, (string a) =>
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
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, (string a) =>
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        }
        catch (Exception ex)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, (string a) =>
            {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("err: " + ex);
        }
    }

    /// <summary>
    /// Reads one card object, not an array, taking its "card_id" and "is_hunt". The FCard from
    /// CardManager gets isHunter set when the flag contains "1". That card is then passed in a
    /// one-item list to a new summon scene parented under the canvas, with null as the first
    /// argument to mStart.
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
        // When the summon scene reports completion, DoContinue fetches the shop list again.
        mSummonSceneClass.OnComplete(() =>
        {
            DoContinue();
        });
        mSummonScene.transform.SetParent(passCanvasObject.transform, false);
    }

    /// <summary>
    /// Reloads the list regardless of isLoaded. It also serves as the summon scene's completion
    /// callback.
    /// </summary>
    public void DoContinue()
    {
        StartCoroutine(GetPacks());
    }
}
