/*
 * Shows the one pack sold in the raid event's normal shop, lets the player buy it, and switches
 * between the normal, Mit and chest shop panels. Opening the normal panel calls StartCustom. Its
 * GetPacks coroutine posts the session to the view endpoint and hands the JSON reply to
 * processData, which stores the pack id and price and starts downloadImg. downloadImg fills
 * imgPack from the local store or the network, and only then is the buy button shown. BuyPack asks
 * for confirmation; FBuyPack then posts packID to the buy endpoint, and DisplayCardsDropped opens
 * the summon scene with the returned cards before player data is reloaded.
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
/// Needs a SwitchScene component on the same GameObject, because every fatal error path calls it to
/// return to "sceneEventRaidHome". A PlayerServerDataLoad on the same GameObject is optional.
/// </summary>
public class _RaidNormalShop : MonoBehaviour
{
    public GameObject passItemUi;
    public Transform passCanvasObject;

    public GameObject sceneNormalShop;
    public GameObject sceneMitShop;
    public GameObject sceneChestShop;

    public Image imgPack;
    public Button buttonBuy;
    public Text textBuy;

    /// <summary>
    /// Must carry _RaidChestShop and _RaidMitShop components; they are looked up once in Start.
    /// </summary>
    public GameObject passScriptsObject;

    private _RaidChestShop _raidChestShop;
    private _RaidMitShop _raidMitShop;

    /// <summary>
    /// Every object in this list is destroyed, and the list cleared, both before each shop fetch
    /// and before dropped cards are shown.
    /// </summary>
    List<GameObject> listItems = new List<GameObject>();
    /// <summary>
    /// Stays "0" until a view response with "success" sets it; FBuyPack posts whatever value it
    /// holds as item_id.
    /// </summary>
    string packID = "0";

    /// <summary>
    /// Set only when the view request finishes without a network error, even if the reply carries
    /// an error code. After that StartCustom skips the fetch, while FetchPacks always fetches
    /// again.
    /// </summary>
    bool isLoaded = false;
    SwitchScene switchScene;

    private void Start()
    {
        switchScene = GetComponent<SwitchScene>();

        // The buy button is activated in this class only inside downloadImg, which runs after
        // processData has set packID, so a purchase normally carries a real item id.
        buttonBuy.gameObject.SetActive(false);

        // These lookups happen in Start, so ShowSceneShopMit and ShowSceneShopChest depend on
        // Start having run first.
        _raidChestShop = passScriptsObject.GetComponent<_RaidChestShop>();
        _raidMitShop = passScriptsObject.GetComponent<_RaidMitShop>();
    }

    public void UpdateNavBar()
    {
        try
        {
            // Looks for PlayerServerDataLoad on this GameObject, not on passScriptsObject. If it
            // is missing, that is only logged, and exceptions thrown by DoLoadData are caught and
            // logged.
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
    /// Posts userid and token and keeps a spinner over the canvas for the length of the request. A
    /// network error is handed to OnHostError and leaves isLoaded false, so the next StartCustom
    /// tries again.
    /// </summary>
    IEnumerator GetPacks()
    {
        //delete stuff
        for (int i=0; i<listItems.Count; i++)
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

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        // Only transport failures take this branch; error codes from the server arrive as a normal
        // reply and are handled in processData.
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
    /// The server reports its outcome in the "error" field, and "success" is one of its values.
    /// invaild_user goes to OnLoginInvaild with the raw text. no_access, unknown codes and JSON
    /// that fails to parse all show a message that returns to the raid home scene. A reply with no
    /// "error" key shows nothing and loads no pack.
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

                    // A server_error shows the server's own title and text, and the empty callback
                    // leaves the player in the shop.
                    FMessageBox.mb.Show_MessageBoxInfo(tit, txt, passCanvasObject.gameObject, delegate (string a){return;});
                }
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, delegate (string a)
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
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, delegate (string a)
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }

        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, delegate (string a)
            {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("expection: " + e.ToString());
        }

        // The pack is read after the try block, so the "data" object must hold image_cache,
        // pack_logo_url, item_img_version, item_price, item_info, item_id and item_name.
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
            // The price is displayed exactly as the server sent it.
            textBuy.text = "" + item_price;
            //for buying the pack end

            string mImageCache = PlayerPrefs.GetString("gem_image_cache", "-1");
            // With nothing saved yet the default "-1" never matches, so the stored image for
            // item_img_version is deleted and downloaded fresh. For example, saved "3" and server
            // "4" deletes the file; the download then saves "4".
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
    /// Looks up the store by URL plus version name. On a hit it builds the sprite from the stored
    /// bytes and shows the buy button without any network request. On a miss it shows a spinner on
    /// the pack image, waits half a second, and downloads.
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
        // The button is shown before the error check, so it appears even when the image download
        // fails.
        buttonBuy.gameObject.SetActive(true);

        // check for errors
        if (!string.IsNullOrEmpty(www.error))
        {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was an error downloading the pack image, please try again!", passCanvasObject.gameObject, null);

            yield break;
        }
        www.LoadImageIntoTexture(texture);

        // Covers the whole texture with a centred pivot.
        Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5F, .5F));
        pImage.sprite = image;

        Debug.Log("got image");

        //store data into local database
        FastDataManager.fastData.DoStoreData(urlx, itemName, www.bytes);
        // The version is saved only after a successful download and store, so a failed download
        // keeps the old value and the next load compares again.
        PlayerPrefs.SetString("gem_image_cache", pImageCache);
    }

    public void BuyPack()
    {
        // The callback passed here is what starts FBuyPack.
        FMessageBox.mb.Show_ConfirmMessageBox("Buy Pack", "Are you sure you want to buy this pack?", passCanvasObject.gameObject, delegate (string a) 
        {
            StartCoroutine(FBuyPack());
        });
    }

    /// <summary>
    /// A network error stops here without parsing anything. Server codes are routed as in
    /// processData, but on "success" the reply's "cards" array drives the result.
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
        form.AddField("item_id", packID);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);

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

                    FMessageBox.mb.Show_MessageBoxInfo(tit, txt, passCanvasObject.gameObject, delegate (string a) { return; });
                }
                else if (mError == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvasObject.gameObject, delegate (string a)
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
                else if (mError == successSuccess)
                {
                    //success
                    JsonData gData = mData["cards"];
                    // The dropped cards are shown first, and then player data is reloaded so the
                    // displayed totals follow the purchase.
                    DisplayCardsDropped(gData);
                    UpdateNavBar();
                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, delegate (string a)
                    {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
                }
            }
        }
        catch (Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvasObject.gameObject, delegate (string a)
            {
                switchScene.OpenScene("sceneEventRaidHome");
            });
            Debug.Log("err: " + e.ToString());
        }
    }

    /// <summary>
    /// Expects an array whose entries each have card_id and is_hunt. Each card id is resolved
    /// through CardManager, and the summon scene is instantiated and given the list.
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

            // This is a substring test: "1" and "10" both set isHunter, while "0" does not.
            if (mIsHunt.Contains("1"))
            {
                card.isHunter = true;
            }

            mCards.Add(card);
        }

        GameObject ob2 = Instantiate(FMessageBox.mb.SceneSummon);
        FSummon sun = ob2.GetComponent<FSummon>();
        sun.mStart(null, mCards);
        // worldPositionStays is false, so the summon scene keeps its own local layout under the
        // canvas.
        ob2.transform.SetParent(passCanvasObject, false);
    }

    /*
     * SHOP NORMAL
     */
    public void ShowSceneShopNormal()
    {
        // Hides the other two panels and calls StartCustom, which fetches only once. It then grows
        // the panel from half size to full over 0.1 s and sets the scale to exactly 1 when the
        // tween completes.
        HideSceneShopMit();
        HideSceneShopChest();

        StartCustom();

        sceneNormalShop.SetActive(true);
        sceneNormalShop.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        sceneNormalShop.transform.DOScale(1f, 0.1f).OnComplete(delegate ()
        {
            sceneNormalShop.transform.localScale = new Vector3(1f, 1f, 1f);
        });
    }

    /// <summary>
    /// Shrinks the panel to half size and deactivates it only when the tween completes, so it stays
    /// visible for 0.1 s.
    /// </summary>
    public void HideSceneShopNormal()
    {
        sceneNormalShop.transform.DOScale(0.5f, 0.1f).OnComplete(delegate ()
        {
            sceneNormalShop.SetActive(false);
        });
    }

    /// <summary>
    /// Deactivates the panel at once, without the shrink animation.
    /// </summary>
    void SceneShopNormalHidden()
    {
        sceneNormalShop.SetActive(false);
    }

    /*
     * SHOP MITYC
     */
    public void ShowSceneShopMit()
    {
        // Unlike the normal panel, this one is activated before its shop's StartCustom is called.
        HideSceneShopNormal();
        HideSceneShopChest();

        sceneMitShop.SetActive(true);
        sceneMitShop.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

        _raidMitShop.StartCustom();

        sceneMitShop.transform.DOScale(1f, 0.1f).OnComplete(delegate ()
        {
            sceneMitShop.transform.localScale = new Vector3(1f, 1f, 1f);
        });
    }

    public void HideSceneShopMit()
    {
        sceneMitShop.transform.DOScale(0.5f, 0.1f).OnComplete(delegate ()
        {
            sceneMitShop.SetActive(false);
        });
    }

    void SceneShopNormalMitHidden()
    {
        sceneMitShop.SetActive(false);
    }

    /*
     * SHOP CHEST
     */
    public void ShowSceneShopChest()
    {
        // The chest shop's StartCustom runs before the panel is activated, in the same order as
        // the normal panel.
        HideSceneShopNormal();
        HideSceneShopMit();

        _raidChestShop.StartCustom();

        sceneChestShop.SetActive(true);
        sceneChestShop.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        sceneChestShop.transform.DOScale(1f, 0.1f).OnComplete(delegate ()
        {
            sceneChestShop.transform.localScale = new Vector3(1f, 1f, 1f);
        });
    }

    public void HideSceneShopChest()
    {
        sceneChestShop.transform.DOScale(0.5f, 0.1f).OnComplete(delegate ()
        {
            sceneChestShop.SetActive(false);
        });
    }

    void SceneShopChestHidden()
    {
        sceneChestShop.SetActive(false);
    }

    /// <summary>
    /// Starts the shrink tween on all three panels, whichever one is open.
    /// </summary>
    public void CloseShop()
    {
        HideSceneShopChest();
        HideSceneShopMit();
        HideSceneShopNormal();
    }
}
