/*
 * Runs the arena points shop. Show opens the panel and loads the shop list and the player's point
 * balance from the server, then builds one row per entry from a hidden template. Each row's
 * details button opens an animated popup, and its buy button asks for confirmation before posting
 * the pack id. A successful purchase updates the balance both here and on ArenaHome.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ArenaPointsShop : MonoBehaviour
{
    private JsonData mData;

    public GameObject passCanvas;

    public GameObject rowDesign;

    public GameObject scrollView;

    public GameObject boxPopupDesign;

    public GameObject sceneShop;

    private SwitchScene switchScene;
    private ArenaHome arenaHome;

    public TMPro.TextMeshProUGUI textPoints;

    private FSpellInfo spellinfo;
    private FInventoryHelper inven;

    // Use this for initialization
    void Start()
    {
        // FSpellInfo and FInventoryHelper supply spell data and item icons when rows are built.
        spellinfo = new FSpellInfo();
        inven = new FInventoryHelper();

        switchScene = GetComponent<SwitchScene>();
        arenaHome = GetComponent<ArenaHome>();
        // The template row stays inactive; SetArenaData activates each copy it makes. The points
        // label starts at "0" until the server replies.
        rowDesign.SetActive(false);
        sceneShop.SetActive(false);
        boxPopupDesign.SetActive(false);

        UpdateTexts("0");
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Rows built by the last SetArenaData call, kept so the next load can destroy them.
    /// </summary>
    private List<GameObject> arrayObjects = new List<GameObject>();

    public void Show()
    {
        // Data is fetched on every Show, so the list and balance are reloaded each time the shop
        // opens.
        sceneShop.SetActive(true);
        GetData();
    }

    public void Hide()
    {
        sceneShop.SetActive(false);
    }

    private void UpdateTexts(String pPoints)
    {
        textPoints.text = "Arena Points: " + pPoints;
    }

    public void GetData()
    {
        StartCoroutine(DoGetData());
    }


    /// <summary>
    /// Posts userid and token. Only an error key equal to "success" leads to the shop list; other
    /// values show messages as in ArenaHome.
    /// </summary>
    IEnumerator DoGetData()
    {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/thearena/shop/getshop_points.php";

        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();

        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = null;

        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);

        www.timeout = PlayerStatus.TIMEOUT;

        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string ss_back = www.downloadHandler.text;

            JsonData json_back = null;
            try
            {
                json_back = JsonMapper.ToObject(ss_back);

                if (FMessageBox.mb.JsonDataContainsKey(json_back, "error"))
                {
                    string s_error = (String)json_back["error"];

                    switch (s_error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(ss_back);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                            break;
                        case "server_error":
                            string s_title = json_back["s_title"].ToString();
                            string s_text = json_back["s_text"].ToString();
                            string s_control = json_back["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, delegate (string result)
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
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, delegate (string result)
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;
                    }
                }

            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string result)
                {
                    switchScene.OpenScene("sceneHome");
                });
                Debug.Log("expection: " + e.ToString());
            }

            // The reply's shop array and ap balance are read outside the try, so the catch does
            // not cover a missing key here.
            if (isSuccss)
            {
                JsonData json_arr = json_back["shop"];

                String mAP = json_back["ap"].ToString();

                UpdateTexts(mAP);

                SetArenaData(json_arr);
            }
        }
    }

    void SetArenaData(JsonData mData)
    {
        // Previous rows are destroyed and the list cleared first, so reopening the shop does not
        // duplicate entries.
        foreach (GameObject ob in arrayObjects)
        {
            Destroy(ob);
        }
        arrayObjects.Clear();

        // Each entry must carry all six keys read below; a missing one throws and stops the build
        // partway.
        for (int i = 0, fCount = mData.Count; i < fCount; i++)
        {
            string spackid = mData[i]["packid"].ToString();
            string sxname = mData[i]["xname"].ToString();
            string sxinfo = mData[i]["xinfo"].ToString();
            string sitem_id = mData[i]["item_id"].ToString();
            string stag = mData[i]["tag"].ToString();
            string sprice = mData[i]["price"].ToString();

            GameObject khov = Instantiate(rowDesign);
            khov.SetActive(true);

            Image iconItem = khov.transform.Find("icon").GetComponent<Image>();
            Button btnBuy = khov.transform.Find("ButtonBuy").GetComponent<Button>();
            Button btnDetails = khov.transform.Find("ButtonDetails").GetComponent<Button>();
            TMPro.TextMeshProUGUI buytext = btnBuy.gameObject.transform.Find("text").GetComponent<TMPro.TextMeshProUGUI>();
            TMPro.TextMeshProUGUI texttitle = khov.transform.Find("textTitle").GetComponent<TMPro.TextMeshProUGUI>();

            // The tag decides how a row is filled. For "card", the card's attack, defense and info
            // are appended to xinfo, and the title becomes name(rarity), e.g. cardName "X" and
            // cardRareType "Y" give "X(Y)".
            switch (stag)
            {
                case "card":
                    FCard mCard = CardManager.cardManager.getFCard(sitem_id);
                    iconItem.sprite = CardManager.cardManager.getFCardSpriteThumbnail(sitem_id);
                    sxinfo = sxinfo + "\nAttack: " + mCard.cardAtk;
                    sxinfo = sxinfo + "\nDefense: " + mCard.cardDef;
                    sxinfo = sxinfo + "\n" + mCard.cardInfo;

                    sxname = mCard.cardName + "(" + mCard.cardRareType + ")";
                    break;
                case "spell":
                    // For "spell", the spell's name replaces xname and its info is appended to
                    // xinfo.
                    ArenaSpell mSpell = spellinfo.GetSpell(sitem_id, 1);
                    iconItem.sprite = CardManager.cardManager.getFSpellSprite(sitem_id);
                    sxname = mSpell.SpellName;
                    sxinfo = sxinfo + mSpell.SpellInfo;
                    break;
                case "item":
                    // For "item", only the icon comes from the inventory helper; title and info
                    // stay as the server sent them.
                    iconItem.sprite = inven.GetItemIcon(sitem_id, stag);
                    break;
                default:
                    // An unknown tag skips the rest of this loop body, so no title, buttons or
                    // parent are set for that copy.
                    continue;
            }

            buytext.text = EW.GetFontIcon(EW.ICON.ARENAPOINTS) + " " + sprice;
            texttitle.text = sxname;

            // sxinfo and spackid are declared inside the loop body, so each lambda captures that
            // row's own values rather than the last entry's.
            btnBuy.onClick.RemoveAllListeners();
            btnDetails.onClick.RemoveAllListeners();

            btnDetails.onClick.AddListener(() =>
            {
                ShowInfo(sxinfo);
            });

            btnBuy.onClick.AddListener(() =>
            {
                PeformBuy(spackid);
            });

            // Passing false keeps the copy's local layout values relative to the scroll content
            // rather than its world position.
            khov.transform.SetParent(scrollView.transform, false);
            arrayObjects.Add(khov);
        }
    }

    void ShowInfo(String info)
    {
        // Each call rebinds the popup's text and close button, so one popup object serves every
        // row.
        boxPopupDesign.SetActive(true);

        GameObject contentObject = boxPopupDesign.transform.Find("content").gameObject;
        TMPro.TextMeshProUGUI textInfo = contentObject.transform.Find("textInfo").GetComponent<TMPro.TextMeshProUGUI>();
        Button btnClose = contentObject.transform.Find("ButtonClose").GetComponent<Button>();

        textInfo.text = info;

        // The content starts invisible at local (0, 82) before the slide and fade run.
        contentObject.GetComponent<CanvasGroup>().alpha = 0;
        contentObject.transform.localPosition = new Vector2(0, 82);
        contentObject.SetActive(true);
        Juice.Instance.Tween(contentObject.GetComponent<RectTransform>(), 0.2f, new Vector3(0, -82), Juice.Instance.Linear);
        Juice.Instance.FadeGroup(contentObject.GetComponent<CanvasGroup>(), 0.6f, 1, true, () => {
            contentObject.SetActive(true);
        });

        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.AddListener(() =>
        {
            CloseInfo();
        });
    }

    void CloseInfo()
    {
        boxPopupDesign.SetActive(false);
    }

    void PeformBuy(String pPackid)
    {
        // The purchase request is started only from the confirm box's callback.
        FMessageBox.mb.Show_ConfirmMessageBox(string.Empty, "Are you sure you want buy?", passCanvas, delegate (string result)
        {
            StartCoroutine(DoPeformBuy(pPackid));
        });
    }

    /// <summary>
    /// Posts userid, token and the pack id; errors are handled the same way as in DoGetData.
    /// </summary>
    IEnumerator DoPeformBuy(String pPackid)
    {
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/thearena/shop/shoppointbuy.php";

        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();

        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("packid", pPackid);

        GameObject ob_spinner = null;

        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www = UnityWebRequest.Post(pUrl, form);

        www.timeout = PlayerStatus.TIMEOUT;

        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        if (www.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string ss_back = www.downloadHandler.text;

            JsonData json_back = null;

            try
            {
                json_back = JsonMapper.ToObject(ss_back);

                if (FMessageBox.mb.JsonDataContainsKey(json_back, "error"))
                {
                    string s_error = (String)json_back["error"];

                    switch (s_error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(ss_back);
                            break;
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas);
                            break;
                        case "server_error":
                            string s_title = json_back["s_title"].ToString();
                            string s_text = json_back["s_text"].ToString();
                            string s_control = json_back["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, delegate (string result)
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
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, delegate (string result)
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;
                    }
                }

            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string result)
                {
                    switchScene.OpenScene("sceneHome");
                });
                Debug.Log("expection: " + e.ToString());
            }

            // The reply's data object carries the new balance and a message; it is read outside
            // the try.
            if (isSuccss)
            {
                JsonData jdata = json_back["data"];

                String item_id = jdata["item_id"].ToString();

                String tag = jdata["tag"].ToString();

                String mAP = jdata["ap"].ToString();

                String mMsg = jdata["msg"].ToString();

                // The new balance goes to both this label and ArenaHome's label so they agree. The
                // row list is not rebuilt.
                UpdateTexts(mAP);

                arenaHome.UpdateTextArenaPoints(mAP);

                FMessageBox.mb.Show_MessageBoxInfo("Success", string.Empty + mMsg, passCanvas);
            }
        }
    }
}
