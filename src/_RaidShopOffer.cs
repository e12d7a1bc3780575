/*
 * Shows a raid shop pack in a panel that slides in from the side, and lets the player buy it.
 * ShowShop activates passCanvasObject, moves it in, and always starts GetPacks. That coroutine
 * posts the session to the view endpoint and passes the reply to processData. processData stores
 * the pack id and price and starts downloadImg, which fills imgPack from the local store or the
 * network and then shows the buy button. BuyPack confirms, FBuyPack posts packID to the buy
 * endpoint, and DisplayCardsDropped opens the summon scene before the player data reload.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using DG.Tweening;

using LitJson;

/// <summary>
/// Needs a SwitchScene component on the same GameObject for the error paths that return to
/// "sceneEventRaidHome".
/// </summary>
public class _RaidShopOffer : MonoBehaviour
{
    public GameObject passItemUi;
    /// <summary>
    /// Both the panel that slides and the parent for spinners, message boxes and the summon scene.
    /// </summary>
    public GameObject passCanvasObject;

    public Sprite defaultImage;

    public Image imgPack;
    public Button buttonBuy;
    public Text textBuy;

    /// <summary>
    /// Destroyed and cleared before each fetch and before dropped cards are shown.
    /// </summary>
    List<GameObject> listItems = new List<GameObject>();
    string packID = "0";

    /// <summary>
    /// Becomes true after any view request without a network error. Only StartCustom checks it;
    /// ShowShop and FetchPacks fetch every time.
    /// </summary>
    bool isLoaded = false;
    SwitchScene switchScene;

    private void Start()
    {
        switchScene = GetComponent<SwitchScene>();
        // The buy button is activated in this class only by downloadImg, which runs after packID
        // is set.
        buttonBuy.gameObject.SetActive(false);
    }

    public void UpdateNavBar()
    {
        try
        {
            // Refreshes player data through a PlayerServerDataLoad on this same GameObject; a
            // missing component or a thrown exception is only logged.
            PlayerServerDataLoad getter2 = this.gameObject.GetComponent<PlayerServerDataLoad>();
            if (getter2 != null)
            {
                getter2.DoLoadData();
            }
            else
            {
                Debug.Log("PlayerServerDataLoad is null");
            }

        }
        catch (Exception e)
        {
            Debug.Log("" + e.ToString());
        }
    }

    public void StartCustom()
    {
        if (isLoaded)
        {
            return;
        }
        StartCoroutine(GetPacks());
    }

    public void FetchPacks()
    {
        StartCoroutine(GetPacks());
    }

    /// <summary>
    /// Uses the same view endpoint and the same userid and token fields as the normal raid shop,
    /// with a spinner over the panel during the request.
    /// </summary>
    IEnumerator GetPacks()
    {
        //delete stuff
        for (int i = 0; i < listItems.Count; i++)
        {
            GameObject ob = listItems[i];
            Destroy(ob);
        }
        listItems.Clear();
        //delete stuff end

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/events/raid/shop/view_shop_normal.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        // Transport failures only; server-side codes come back as a normal reply.
        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            isLoaded = true;

            string data = www.downloadHandler.text;
            processData(data);
        }
    }

    /// <summary>
    /// Routes on the "error" field, where "success" is also a value. invaild_user goes to
    /// OnLoginInvaild. no_access, unknown codes and unparsable JSON show a message that leads back
    /// to the raid home scene. A reply without "error" shows and loads nothing.
    /// </summary>
    void processData(string pJsonData)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";

        JsonData mData = null;
        bool doCheckStuff = false;
        try
        {
            var N = JsonMapper.ToObject(pJsonData);
            mData = N;

            if (FMessageBox.mb.JsonDataContainsKey(N, "error"))
            {
                string mError = (string)N["error"];
                if (mError == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (mError == errorServer)
                {
                    string tit = N["s_title"].ToString();
                    string txt = N["s_text"].ToString();

                    // The empty callback keeps the player on the offer after a server_error.
                    FMessageBox.mb.Show_MessageBoxInfo(tit, txt, passCanvasObject, delegate (string a) { return; });
                }
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject, delegate (string a)
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
                else if (mError == successSuccess)
                {
                    doCheckStuff = true;
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject, delegate (string a)
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }

        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject, delegate (string a)
            {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("expection: " + e.ToString());
        }

        // Read outside the try, so every one of these keys must be present in "data".
        if (doCheckStuff)
        {
            JsonData gData = mData["data"];

            string image_cache = gData["image_cache"].ToString();
            string pack_logo_url = gData["pack_logo_url"].ToString();
            string imageURL = FastLinks.fastLink.HOST + pack_logo_url;

            string item_img_version = gData["item_img_version"].ToString();
            string item_price = gData["item_price"].ToString();
            string item_info = gData["item_info"].ToString();
            string zitem_id = gData["item_id"].ToString();
            string item_name = gData["item_name"].ToString();

            //for buying the pack
            packID = zitem_id;
            // The displayed price is the server's value as sent.
            textBuy.text = "" + item_price;
            //for buying the pack end

            string mImageCache = PlayerPrefs.GetString("gem_image_cache", "-1");
            // The default "-1" makes a first run always mismatch and delete the stored image for
            // this version. The key "gem_image_cache" is also written by _RaidNormalShop, so each
            // class's saved value replaces the other's.
            if (!mImageCache.Equals(image_cache))
            {
                FastDataManager.fastData.DeleteStoredFile(item_img_version);
            }
            setPicture(imageURL, imgPack, item_img_version, image_cache);
        }
    }

    public void setPicture(string purl, Image pIm, string pName, string pImageCache)
    {
        Debug.Log("Loading from outside");
        StartCoroutine(downloadImg(purl, pIm, pName, pImageCache));
    }

    /// <summary>
    /// A store hit keyed by URL and version sets the sprite and shows the button without a request.
    /// A miss shows a spinner on the image, waits half a second, then downloads.
    /// </summary>
    IEnumerator downloadImg(string urlx, Image pImage, string pName, string pImageCache)
    {
        string itemName = "" + pName;
        FStoreData fs = FastDataManager.fastData.GetStoreData(urlx, itemName);
        if (fs != null)
        {
            //check cache
            Sprite mS = FastDataManager.fastData.MakeSpriteFromBytes(fs.bData);
            pImage.sprite = mS;

            Debug.Log("got data from cache");
            buttonBuy.gameObject.SetActive(true);
            yield break;
        }

        Texture2D texture = new Texture2D(1, 1);
        GameObject ob = FMessageBox.mb.ShowSpinner(imgPack.gameObject);
        yield return new WaitForSeconds(0.5f);
        WWW www = new WWW(urlx);
        yield return www;
        FMessageBox.mb.EndSpinner(ob);
        // Shown before the error check, so the button appears even if the image failed.
        buttonBuy.gameObject.SetActive(true);

        // check for errors
        if (!string.IsNullOrEmpty(www.error))
        {
            // passCanvasObject is already a GameObject, so .gameObject returns the same object.
            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error downloading the pack image, please try again!", passCanvasObject.gameObject, null);

            yield break;
        }
        www.LoadImageIntoTexture(texture);

        Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5F, .5F));
        pImage.sprite = image;

        Debug.Log("got image");

        //store data into local database
        FastDataManager.fastData.DoStoreData(urlx, itemName, www.bytes);
        // Saved only after the bytes are stored, so a failed download is compared again on the
        // next load.
        PlayerPrefs.SetString("gem_image_cache", pImageCache);
    }

    public void BuyPack()
    {
        // The confirm callback starts the purchase coroutine.
        FMessageBox.mb.Show_ConfirmMessageBox("Buy Pack", "Are you sure you want to buy this pack?", passCanvasObject,  delegate (string a)
        {
            StartCoroutine(FBuyPack());
        });
    }

    /// <summary>
    /// Posts userid, token and packID to the buy endpoint. A network error ends the coroutine;
    /// otherwise server codes are handled as in processData.
    /// </summary>
    IEnumerator FBuyPack()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/raid/shop/buy_shop_normal.php?";
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        // Posted as "0" if no successful view reply has set it yet.
        form.AddField("item_id", packID);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);

        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        try
        {
            var N = JsonMapper.ToObject(www.downloadHandler.text);
            mData = N;

            if (FMessageBox.mb.JsonDataContainsKey(N, "error"))
            {
                string mError = (string)N["error"];
                if (mError == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                }
                else if (mError == errorServer)
                {
                    string tit = N["s_title"].ToString();
                    string txt = N["s_text"].ToString();

                    FMessageBox.mb.Show_MessageBoxInfo(tit, txt, passCanvasObject, delegate (string a) { return; });
                }
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject, delegate (string a)
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
                else if (mError == successSuccess)
                {
                    //success
                    JsonData gData = mData["cards"];
                    // The cards are shown before player data is reloaded.
                    DisplayCardsDropped(gData);
                    UpdateNavBar();
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject, delegate (string a)
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject, delegate (string a)
            {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("err: " + e.ToString());
        }
    }

    /// <summary>
    /// Each entry of the array needs card_id and is_hunt; is_hunt is matched as a substring, so "1"
    /// and "10" both mark the card as a hunter.
    /// </summary>
    void DisplayCardsDropped(JsonData mData)
    {
        foreach (GameObject ob in listItems)
        {
            Destroy(ob);
        }
        listItems.Clear();

        List<FCard> mCards = new List<FCard>();
        for (int i = 0; i < mData.Count; i++)
        {
            string mId = mData[i]["card_id"].ToString();
            string mIsHunt = mData[i]["is_hunt"].ToString();

            FCard card = CardManager.cardManager.getFCard(mId);

            if (mIsHunt.Contains("1"))
            {
                card.isHunter = true;
            }

            mCards.Add(card);
        }

        GameObject ob2 = Instantiate(FMessageBox.mb.SceneSummon);
        FSummon sun = ob2.GetComponent<FSummon>();
        sun.mStart(null, mCards);
        // The summon scene is parented to the panel's transform and keeps its local layout.
        ob2.transform.SetParent(passCanvasObject.transform, false);
    }

    public void ShowShop()
    {
        passCanvasObject.SetActive(true);

        // Puts the panel at world x of -2 before tweening it to 0 over 0.2 s, so it slides in from
        // the left each time it opens.
        passCanvasObject.transform.position = new Vector3(-2f, passCanvasObject.transform.position.y, passCanvasObject.transform.position.z);
        passCanvasObject.transform.DOMoveX(0f, 0.2f).SetEase(Ease.InFlash);

        // Starts the coroutine directly, so the pack is fetched on every open regardless of
        // isLoaded.
        StartCoroutine(GetPacks());
    }

    /// <summary>
    /// Slides the panel back to x of -2 and deactivates it only when the tween completes.
    /// </summary>
    public void CloseShop()
    {
        passCanvasObject.transform.DOMoveX(-2f, 0.2f).SetEase(Ease.InFlash).OnComplete(delegate()
        {
            passCanvasObject.SetActive(false);
        });
    }
}
