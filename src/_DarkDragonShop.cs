/*
 * Runs the Dark Dragon event shop: it lists packs, previews a pack's cards, and buys one. ShowShop
 * starts GetShopDataX, which posts the user id and session token. On a "success" reply it sets the
 * info text from settings and builds one shop row per pack through SetShopRows. Each row's buy
 * button opens the buy panel with that pack's card preview and rebinds the panel's btnBuy to
 * DoBuyPack for that pack id. Confirming starts PerformDoBuyItem, which posts the id and, on
 * success, rebuilds the shop list from the returned shopdata and plays the obtained cards in a
 * summon scene.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;


//Date: 2022-09-12
public class _DarkDragonShop : MonoBehaviour {


    public GameObject passParentCanvas;
    public GameObject sceneShop;
    /// <summary>
    /// These templates are hidden in Start; their clones are activated after they are filled.
    /// </summary>
    public GameObject rowDesignShop;
    public GameObject rowDesignCard;
    public GameObject rowDesignCardDrop;
    /// <summary>
    /// This is the buy panel shown by LoadPackCardData; btnBuy inside it is rebound to the selected
    /// pack each time a row is clicked.
    /// </summary>
    public GameObject sceneBuy;
    public Button btnBuy;
    public Button btnClose;
    /// <summary>
    /// This shop-level info line is filled from settings.info. The TextInfo in SetShopRows is a
    /// separate local variable with the same name.
    /// </summary>
    public Text textInfo;
    public GameObject scrollBody;
    public GameObject scrollBodyShop;
     public GameObject scrollDrop;

    public GameObject no_shop_itemui;


    private SwitchScene switchScene;
    /// <summary>
    /// These lists hold the objects created for the buy preview, the shop list and the drop result.
    /// Each builder destroys and clears its own list at the start of a rebuild.
    /// </summary>
    private List<GameObject> arraycards = new List<GameObject>();
      private List<GameObject> arrayshop = new List<GameObject>();
    private List<GameObject> arraydrop = new List<GameObject>();
 
    void Start()
    {
        switchScene = GetComponent<SwitchScene>();
        rowDesignCard.SetActive(false);
        rowDesignShop.SetActive(false);


        rowDesignCardDrop.SetActive(false);




    }


     void Update()
    {


    }


    public void GetShopData()
    {
        StartCoroutine(GetShopDataX());
    }

    IEnumerator GetShopDataX()
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/shop/dk_shop.php";
     
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
       


        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passParentCanvas);

        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // The coroutine resumes after the request completes or times out, and the spinner is ended
        // before the result is examined.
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



                // As in the other event requests, every status, including success, arrives under
                // "error". A reply without that key does nothing.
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
                        // If s_control is "1", closing the message returns to the event scene;
                        // other values just close it.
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

                // Parsing failures and missing keys show the generic host error, and closing it
                // reloads the event scene.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passParentCanvas, (string yesno) =>
                {
                    switchScene.OpenScene("sceneDarkDragon");



                });

                Debug.Log("expection: " + ex.ToString());
            }


            if (isSuccss)
            {

                // On success, both shopdata and settings.info must be present; these reads run
                // outside the try block.
                JsonData bodyData = json["shopdata"];
                JsonData settings = json["settings"];

                string info = settings["info"].ToString();

                textInfo.text = "" + info;
                SetShopRows(bodyData);

             
            }

        }
    }

    void SetShopRows(JsonData mData)
    {
        foreach (GameObject o in arrayshop)
        {
            Destroy(o);
        }
        arrayshop.Clear();


        // The placeholder starts visible and is hidden only when at least one pack is present.
        no_shop_itemui.SetActive(true);

        if (mData == null)
        {
            return; //EMPTY LIST
        }
        int ncount = mData.Count;
        if (ncount <= 0)
        {
            //EMPTY LIST  
            return;
        }
        no_shop_itemui.SetActive(false);
        for (int prow = 0; prow < ncount; prow++)
        {



            string ptitle = mData[prow]["title"].ToString();
            string pinfo = mData[prow]["info"].ToString();
            // The price string is not shown on the row; it becomes the buy button caption in the
            // buy panel.
            string btn_text = mData[prow]["price"].ToString();
            string pack_id = mData[prow]["id"].ToString();
            JsonData card_data = mData[prow]["cards"];




            GameObject row = (GameObject)GameObject.Instantiate(rowDesignShop);
            // The row is parented before its texts are set, and passing false keeps the template's
            // local layout values.
            row.transform.SetParent(scrollBodyShop.transform, false);
            TextMeshProUGUI textTitle = row.transform.Find("TextTitle").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI textInfo = row.transform.Find("TextInfo").GetComponent<TextMeshProUGUI>();
            Button btnbuy = row.transform.Find("ButtonBuy").GetComponent<Button>();


            textInfo.text = pinfo;



            textTitle.text = ptitle;


            // card_data, btn_text and pack_id are declared inside the loop body, so each lambda
            // captures its own pack's values rather than those of the last iteration.
            btnbuy.onClick.AddListener(() => { OnBuyClicked(card_data, btn_text,pack_id); });

            row.SetActive(true);
            arrayshop.Add(row);
        }




    }
    /// <summary>
    /// Forwards the clicked row's data, so the buy panel is rebuilt on every click.
    /// </summary>
    void OnBuyClicked(JsonData mData, string btnTxt,string pid)
    {
        LoadPackCardData(mData, btnTxt,pid);
    }

    void LoadPackCardData(JsonData mData, string ptxt,string pid)
    {
        foreach (GameObject o in arraycards)
        {
            Destroy(o);
        }
        arraycards.Clear();
        // The panel opens and the button is rebound even when the pack has no cards, so a pack can
        // still be bought from an empty preview.
        sceneBuy.SetActive(true);

        Text litextbutton = btnBuy.transform.Find("Text").GetComponent<Text>();
        litextbutton.text = ptxt;
        // Clearing old listeners first means only the most recently selected pack id is bought.
        // Without this step, one click would start a purchase for every pack previewed before.
        btnBuy.onClick.RemoveAllListeners();
        btnBuy.onClick.AddListener(() => {DoBuyPack(pid); });

        if (mData == null)
        {
            return; //EMPTY LIST
        }
        int ncount = mData.Count;
        if (ncount <= 0)
        {
            //EMPTY LIST  

            return;
        }
        for (int prow = 0; prow < ncount; prow++)
        { 
            // cardimg is the key passed to CardManager.getFCard. hunt is treated as a flag: any
            // string containing "1" counts.
            string cardimg = mData[prow]["cardimg"].ToString();
            string hunt = mData[prow]["hunt"].ToString();




          
            GameObject row = (GameObject)GameObject.Instantiate(rowDesignCard);
            row.transform.SetParent(scrollBody.transform, false);
            Text textInfo = row.transform.Find("TextInfo").GetComponent<Text>();
            Text textRarity = row.transform.Find("TextRarity").GetComponent<Text>();
            Image iconImage = row.GetComponent<Image>();

           
            FCard cardf = CardManager.cardManager.getFCard(cardimg);
            // The thumbnail is looked up by the card's cardId, not by the cardimg string used to
            // find the card.
            iconImage.sprite = CardManager.cardManager.getFCardSpriteThumbnail(cardf.cardId);
            textRarity.text = cardf.cardRareType.ToUpper();


            string herotext = "";
            if (hunt.Contains("1")) {
                herotext = "HUNTER";
            }

            string strAtk = "";
            string strDef = "";
            // The ATK and DEF lines appear only when the value is positive. For a card with ATK 0,
            // DEF 5 and hunt "1", the text becomes the yellow DEF label, 5 and a line break,
            // followed by HUNTER in lime. Without the hunter flag, the lime span holds just a
            // space.
            if (cardf.GetATK() > 0)
            {
                strAtk = "<color=yellow>ATK: </color>" + cardf.cardAtk + "\r\n";
            }
            if (cardf.GetDEF() > 0)
            {
                strDef = "<color=yellow>DEF: </color>" + cardf.cardDef + "\r\n";
            }

            string strattributes = "";
            strattributes += strAtk;
            strattributes += strDef;
            strattributes += "<color=lime>" + herotext + " </color>";

            textInfo.text = "" + strattributes;



            row.SetActive(true);
            arraycards.Add(row);
        }




    }


    public void CloseBuyScene()
    {
        sceneBuy.SetActive(false);
    }

    public void ShowShop()
    {
        // The request starts before the panel is activated; rows land in the panel's scroll body
        // once the reply arrives.
        GetShopData();
        sceneShop.SetActive(true);
    }
    public void CloseShop()
    {
        sceneShop.SetActive(false);
    }


    public void DoBuyPack(string pid)
    {
        // The callback ignores the yes/no value passed to it and starts the purchase directly; the
        // last argument is passed as null.
        FMessageBox.mb.Show_ConfirmMessageBox("", "Are you sure?", passParentCanvas, (string yesno) =>
        {
            StartCoroutine(PerformDoBuyItem(pid));
        }, null);




    }


    IEnumerator PerformDoBuyItem(string pid)
    {
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/events/darkdragon/shop/dk_shop_buy.php";
     
        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        // The pack id is the only field added beyond the user id and token sent with every event
        // request.
        form.AddField("id", pid);


        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passParentCanvas);

        UnityEngine.Networking.UnityWebRequest www1 = UnityEngine.Networking.UnityWebRequest.Post(pUrl, form);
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


            string strBack = www1.downloadHandler.text;


            JsonData json = null;

            try
            {
                json = JsonMapper.ToObject(strBack);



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

                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passParentCanvas, (string yesno) =>
                {
                    switchScene.OpenScene("sceneDarkDragon");



                });

                Debug.Log("expection: " + ex.ToString());
            }


            if (isSuccss)
            {

                // A success reply here needs msg, title, cards and shopdata keys. The shop list is
                // refreshed from shopdata before the dropped cards are shown.
                string msg = json["msg"].ToString();
                string title = json["title"].ToString();
                JsonData carddata = json["cards"];
                JsonData shopdata = json["shopdata"];

                SetShopRows(shopdata);

                ShowCardDropped(carddata);
            }

        }
    }



    /// <summary>
    /// Turns the cards returned by a purchase into FCard objects and plays them in a new summon
    /// scene instance. A null or empty list returns before anything is created. Otherwise, each
    /// card whose hunt string contains "1" has isHunter set before the list is handed over.
    /// </summary>
    public void ShowCardDropped(JsonData mData)
    {
        foreach (GameObject o in arraydrop)
        {
            Destroy(o);
        }
        arraydrop.Clear();


       

        if (mData == null)
        {
            return; //EMPTY LIST
        }
        int ncount = mData.Count;
        if (ncount <= 0)
        {
            //EMPTY LIST
          
            return;
        }
        List<FCard> cardList = new List<FCard>();
        for (int prow = 0; prow < ncount; prow++)
        { 
            string cardimg = mData[prow]["cardimg"].ToString();
            string hunt = mData[prow]["hunt"].ToString();

            var cardf = CardManager.cardManager.getFCard(cardimg);
         
            if(hunt.Contains("1"))
            {
                cardf.isHunter = true;
            }
            cardList.Add(cardf);
        }



        // A new summon scene is created from the FMessageBox template on every purchase and
        // started with the card list. It is then placed under the parent canvas with its local
        // layout kept.
        GameObject fsummon = (GameObject)GameObject.Instantiate(FMessageBox.mb.SceneSummon);
        FSummon fs = fsummon.GetComponent<FSummon>();
        fs.mStart(null, cardList);

        fsummon.transform.SetParent(passParentCanvas.transform, false);

    }







}
