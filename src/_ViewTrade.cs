/*
 * Runs a trading screen: it fetches the player's trade listings and limits from the server, pages
 * them into pooled rows, builds new trade offers with up to max_allowed requirement rows, and
 * keeps a local wish list that can filter the listings. GetDataTrade turns the response into FCard
 * objects held in two lists: listTradeData_real is the full set, and listTradeData is the
 * currently shown, possibly filtered, set that DoReloadTradeList pages through. The card and item
 * pickers share the _selector field. ShowCardsSelectUi or ShowItemsSelectUi must set it before
 * OnSelectCard or OnSelectItem runs, because its value decides whether a pick becomes the offered
 * card, a requirement row or a wish-list entry. InsertNewItem reads the requirement rows back
 * through their attached _TradeItemClass components and posts them. Every server call shows a
 * spinner and treats a response as successful only when its "error" key reads "success".
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using LitJson;


public class _ViewTrade : MonoBehaviour
{
    /// <summary>
    /// Canvas that every spinner, message box and instantiated card picker in this class is
    /// attached to.
    /// </summary>
    public GameObject passCanvas;
    public GameObject sceneNewItem;
    public GameObject sceneItems, sceneTradeBrowse, rowNewItemDesignReq, itemSelectDesign;

    public GameObject sceneWishList, rowWishList;
    public GameObject scrollNewItemReq, scrollItemSelect, scrollTradeList, scrollWishList;
    public GameObject no_items_ui;
    public GameObject no_items_wishlist;
 

    private List<GameObject> list_trades = new List<GameObject> ();
    /// <summary>
    /// Requirement rows of the offer being built; its Count is checked against max_allowed, and
    /// InsertNewItem posts the rows in list order.
    /// </summary>
    private List<GameObject> listnewitemreq = new List<GameObject> ();
    /// <summary>
    /// Rows of the item picker; SetUpItemsOtherView destroys and rebuilds them on each call.
    /// </summary>
    private List<GameObject> list_itemsOther = new List<GameObject> ();


    /// <summary>
    /// Active picker flow, set by ShowCardsSelectUi or ShowItemsSelectUi and read when the pick
    /// comes back: OnSelectCard handles 1 (offered card), 2 (card requirement) and 3 (wish list);
    /// OnSelectItem acts only on 2.
    /// </summary>
    private int _selector;

    /// <summary>
    /// The offered card's UID and its flag, posted as card_uid and is_card. ShowListNewItem resets
    /// them to "none" and "0", and OnNewItemAddCard sets them when a card is picked.
    /// </summary>
    private string offer_newItemItemId = "none";
    private string offer_is_card = "0";
    public GameObject sceneCardSelectPrefab;
    /// <summary>
    /// Cached result of get_trade_cards; null means SetUpCardsInView fetches it before building the
    /// picker. [NonSerialized] keeps Unity from serialising this public field.
    /// </summary>
    [NonSerialized]
    public JsonData cards_data;

    /// <summary>
    /// Defaults until a successful GetDataTrade overwrites both from the server settings:
    /// max_allowed caps the number of requirement rows, and item_limit caps the amount in one item
    /// row.
    /// </summary>
    private int max_allowed = 4;
    private int item_limit = 100000;

    /// <summary>
    /// 1-based page of listTradeData; DoReloadTradeList clamps it down to the last page.
    /// </summary>
    private int current_trade_page = 1;
    private int trade_per_page = 20;

    /// <summary>
    /// Cards handed to the card picker; rebuilt on every SetUpCardsInView pass that has data.
    /// </summary>
    private List<FCard> listcards = new List<FCard>();
    private List<FCard> listcards_real = new List<FCard>();

    /// <summary>
    /// PlayerPrefs key of the wish list, stored as card ids joined with commas and ending with a
    /// trailing comma.
    /// </summary>
    private const string WISH_LIST_TAG = "wishlist";



    /// <summary>
    /// Item catalogue from viewtrade's items_data; it stays null until the first successful
    /// GetDataTrade, so the item picker shows nothing before then.
    /// </summary>
    private JsonData items_dataOther;
    public  Image imgNewItemIcon;
    public Sprite defaultImage;

    /// <summary>
    /// Amount typed for an item requirement; OnSelectItem parses it only when an item is chosen.
    /// </summary>
    public InputField inputAmount;


    /// <summary>
    /// Receives settings.trade_left as the server sends it, without parsing.
    /// </summary>
    public TextMeshProUGUI txtLeft;
    public TextMeshProUGUI textMaxAllowItem;
    private FInventoryHelper invenHelper;
    private _ViewTradeListItem viewTradeListItem;
    private TimeHelper timeHelper;
    private _TradePool tradePool;

    /// <summary>
    /// The helpers and sibling components are fetched before the coroutine starts, because
    /// ApplyTradeItems, run after the request returns, draws rows through tradePool and reads no
    /// other setup.
    /// </summary>
    void Start()
    {
        invenHelper = new FInventoryHelper();
        timeHelper = new TimeHelper();
        viewTradeListItem = GetComponent<_ViewTradeListItem>();
        tradePool = GetComponent<_TradePool>();

        StartCoroutine(GetDataTrade());

        inputAmount.text = "1";

        textMaxAllowItem.text = "/"+item_limit;


    }
   
    /// <summary>
    /// Refreshes the "/limit" label after item_limit changes; txtLeft is set separately in
    /// GetDataTrade.
    /// </summary>
    private void UpdateTexts()
    {
        textMaxAllowItem.text = "/"+item_limit;
    }

    /// <summary>
    /// Refetches listings and settings. DoInsertNewItem calls this after a successful listing so
    /// the new trade shows up.
    /// </summary>
    public void ReloadData()
    {
        StartCoroutine(GetDataTrade());
    }
    /// <summary>
    /// Clearing the cache makes the next SetUpCardsInView fetch the card list again before opening
    /// the picker.
    /// </summary>
    public void InvalidateCardsNull()
    {
        cards_data = null;
    }

    /// <summary>
    /// Posts the session to viewtrade.php. On success it stores the settings and item catalogue and
    /// rebuilds the trade lists through ApplyTradeItems. Every failure path only shows a message,
    /// and the current lists and view stay as they were.
    /// </summary>
    private IEnumerator GetDataTrade()
	{

        // Session credentials; they are sent with every trade request in this class.
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;


        string host = "/secure_api/trade/viewtrade.php";
        string pUrl = FastLinks.fastLink.HOST+host;

       

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
     

        // The spinner is ended as soon as the request returns, before any branching, so no path
        // below leaves it on screen.
        var ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas); 
        using (UnityWebRequest www = UnityWebRequest.Post(pUrl, form))
        {
            www.timeout = PlayerStatus.TIMEOUT;
            yield return www.Send();
            FMessageBox.mb.EndSpinner(ob_spinner);

            // Only the "success" branch sets this. A response without an "error" key leaves it
            // false, so nothing is applied and no message is shown.
            bool isSuccss = false;

            // Request errors go to the shared host-error handler, and the view is not touched.
            if (www.isError)
            {
                GameOffManage.gamemanage.OnHostError();
            }
            else
            {
                string str = www.downloadHandler.text;
                JsonData jsonvale = null;
                // Any exception in this block, including malformed JSON, lands in the catch below
                // and shows the generic host error; isSuccss then stays false.
                try
                {
                    jsonvale = JsonMapper.ToObject(str);
                    if (FMessageBox.mb.JsonDataContainsKey(jsonvale, "error"))
                    {
                        string mError = jsonvale["error"].ToString();
                        switch (mError)
                        {
                            // The raw response text is handed to the login handler as it was
                            // received.
                            case "invaild_user":
                                GameOffManage.gamemanage.OnLoginInvaild(str);
                                break;
                            case "no_access":
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                                break;
                            case "server_error":
                                // The server supplies its own title and text for this case.
                                string s_title = jsonvale["s_title"].ToString();
                                string s_text = jsonvale["s_text"].ToString();

                                FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, null);

                                break;
                            case "success":

                                isSuccss = true;
                                break;
                            default:
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, null);
                                break;

                        }
                    }
                }
                catch (Exception ex)
                {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                    Debug.Log("expection: " + ex.ToString());
                }

                // The settings and lists are read outside the try, so this runs only after a
                // response reporting "success".
                if (isSuccss)
                {
                    JsonData settings = jsonvale["settings"];
                    items_dataOther = jsonvale["items_data"];
                    JsonData trade_items = jsonvale["trade_items"];

                    //pase settings
                    string _max_allowed = settings["max_allowed"].ToString();
                    string _trade_left = settings["trade_left"].ToString();
                    string _item_limit = settings["item_limit"].ToString();

                    //update texts
                    txtLeft.text = _trade_left;

                    //apply
                    max_allowed = int.Parse(_max_allowed);
                    item_limit = int.Parse(_item_limit);
                    UpdateTexts();

                  

                    //load items in view
                    ApplyTradeItems(trade_items);

                }


                }
            }
    }


    /// <summary>
    /// Trades the browser pages through; a filter replaces this reference with a subset list.
    /// </summary>
    private List<FCard> listTradeData = new List<FCard>();
    /// <summary>
    /// Full set from the last fetch. Both filters start from this list, so a new filter never
    /// narrows an earlier filtered result.
    /// </summary>
    private List<FCard> listTradeData_real = new List<FCard>(); //original

    /// <summary>
    /// Clears both lists, then converts each trade_items entry into an FCard taken from CardManager
    /// by cardimgid. The card's stats and id are overwritten with the entry's card values, and a
    /// TradeData holding the listing fields is attached. The same FCard reference goes into both
    /// lists, so the filtered and full lists share card objects.
    /// </summary>
    private void ApplyTradeItems(JsonData mData)
    {
        listTradeData.Clear();
        listTradeData_real.Clear();

        for (int i = 0; i < mData.Count; i++)
        {

            string trade_id = mData[i]["trade_id"].ToString();
            string item_id = mData[i]["item_id"].ToString();
            string requ_info = mData[i]["requ_info"].ToString();
            string seller_id = mData[i]["seller_id"].ToString();
            string time_left = mData[i]["time_left"].ToString();
            // time_left must be a whole number; a non-numeric value throws here and stops the
            // rebuild partway.
            long sll = long.Parse(time_left);

            string card_img = mData[i]["card_img"].ToString();
            string card_info = mData[i]["card_info"].ToString();

            JsonData card_data = mData[i]["card"];
            string atk = card_data["atk"].ToString();
            string def = card_data["def"].ToString();
            string lvl = card_data["lvl"].ToString();
            string skill_lvl = card_data["skill_lvl"].ToString();
            string cardimgid = card_data["cardimgid"].ToString();

            // Card looked up by its image id; the lines below overwrite its stats with this
            // listing's values.
            FCard crd = CardManager.cardManager.getFCard(cardimgid);

            crd.cardId = cardimgid;
            crd.cardAtk = atk;
            crd.cardDef = def;
            crd.cardLevel = lvl;
            crd.cardSkillLevel = skill_lvl;

            TradeData td = new TradeData();
            td.xitem_id = item_id;
            td.xrequirements = requ_info;
            td.xseller_id = seller_id;
            td.xtime_left = time_left;
            td.xtrade_id = trade_id;
            td.xcard_info = card_info;

            crd.tradeData = td;

            listTradeData.Add(crd);
            listTradeData_real.Add(crd);

        }
        // Passing false keeps the current page, so a refresh stays on the page the user was
        // viewing. The page is clamped down if the list shrank.
        DoReloadTradeList(false);

    }
    

    /// <summary>
    /// Draws one page of listTradeData into pooled rows. pFilter resets to page 1 whenever the list
    /// has just been replaced by a filter.
    /// </summary>
    private void DoReloadTradeList(bool pFilter)
    {
       
        // Rows from the previous draw are deactivated first, so only this page's rows stay
        // visible.
        tradePool.SetTradeObjectsInActive();
        no_items_ui.SetActive(false);

        // With an empty list, only the no-items panel shows, and the page label keeps its old
        // text.
        if (listTradeData.Count <= 0)
        {
            no_items_ui.SetActive(true);
            return;
        }


        //reset view page so it doesnt hang when j diferrent filter
        if(pFilter)
        {
            // A new filter can leave fewer pages than before, so the view restarts at page 1.
            current_trade_page = 1;
        }


        //about the page
        float tpages = (float)listTradeData.Count / trade_per_page;
        // For example, 45 trades at 20 per page gives 45 / 20 = 2.25, which rounds up to 3 pages.
        int total_pages = (int)System.Math.Ceiling(tpages);

        if (total_pages < 1)
        {
            total_pages = 1;
        }
        // Clamps the page to the last one; for example, page 5 becomes page 3 after the list drops
        // to 45 trades.
        if (current_trade_page >= total_pages)
        {
            current_trade_page = total_pages;
        }
        textCurrentTradePage.text = "Page: " + current_trade_page + " / " + total_pages;

        // Page 3 of 20 per page covers indexes 40 up to 60 (exclusive).
        float current_from = (current_trade_page - 1) * trade_per_page;
        int current_from_index = (int)current_from;
        int current_to = current_from_index + trade_per_page;


        // On a partial last page the index runs past the end; for 45 trades, indexes 45 to 59
        // raise out-of-range exceptions that are logged and skipped, so only 5 rows are drawn.
        for (int i = current_from_index; i < (current_to); i++)
        {
            FCard tcrd = null;
    
            try
            {
                tcrd = listTradeData[i];
            }
            catch(Exception e)
            {
                Debug.Log("er: "+ e.Message);
                continue; //out of range index exception,
            }
      

            // return from pool
            GameObject newTrade = tradePool.GetTrade();
            // Rows come from the pool and are reactivated and refilled, never created here.
            newTrade.SetActive(true);


            Image icon = newTrade.transform.Find("icon").GetComponent<Image>();
            TextMeshProUGUI textinfo = newTrade.transform.Find("TextInfo").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI textReq = newTrade.transform.Find("TextRequirementInfo").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI textTime = newTrade.transform.Find("TextTime").GetComponent<TextMeshProUGUI>();
            Button selectBtn = newTrade.transform.Find("ButtonSelect").GetComponent<Button>();

            // td and tsp are declared inside the loop, so each button's closure keeps its own
            // trade's values.
            TradeData td = tcrd.tradeData;


         
            Sprite tsp = CardManager.cardManager.getFCardSprite(tcrd.cardId);
            icon.sprite = tsp;

            // Builds the text block: name and level, ATK and DEF in yellow, uppercased type and
            // rarity, and the trade id as a reference.
            string textInfor = "" + tcrd.cardName + " lv." + tcrd.cardLevel;
            textInfor += "\r\n<color=yellow>ATK:</color> " + tcrd.cardAtk;
            textInfor += "\r\n<color=yellow>DEF:</color> " + tcrd.cardDef;
            textInfor += "\r\n" + tcrd.cardType.ToUpper() + " - " + tcrd.cardRareType.ToUpper();
            textInfor += "\r\nRef: " + tcrd.tradeData.xtrade_id;

            textinfo.text = textInfor;
            textReq.text = td.xrequirements;
            // time_left is stored as text and parsed again for display; TimeHelper formats the
            // remaining time.
            textTime.text = "Ends in: " + timeHelper.GetTimeLeft(long.Parse(td.xtime_left));

            // Pooled buttons keep their listeners from earlier draws, so these are removed first;
            // otherwise one click would open several trades.
            selectBtn.onClick.RemoveAllListeners();
            selectBtn.onClick.AddListener(() => {
                viewTradeListItem._ShowViewList(td.xtrade_id, tsp, td.xcard_info, td.xseller_id, this);
            });

            // worldPositionStays false makes the row take the list's layout instead of keeping its
            // old world position.
            newTrade.transform.SetParent(scrollTradeList.transform, false);

        }
    }
    
    public Text textCurrentTradePage;
    /// <summary>
    /// Moves forward one page, clamped to the last; for example, at page 3 of 3 it stays on 3.
    /// DoReloadTradeList then repeats the clamp and label update from the current list.
    /// </summary>
    public void TradeNext()
    {
        current_trade_page++;
        float tpages = (float)listTradeData.Count / trade_per_page;
        int total_pages = (int)System.Math.Ceiling(tpages);

        if(total_pages < 1)
        {
            total_pages = 1;
        }

        if(current_trade_page >= total_pages)
        {
            current_trade_page = total_pages;
        }
        textCurrentTradePage.text = "Page: "+current_trade_page + " / " + total_pages;

        DoReloadTradeList(false);

    }
    /// <summary>
    /// Moves back one page, never below 1, and redraws.
    /// </summary>
    public void TradeBack()
    {

        current_trade_page--;
        if(current_trade_page <= 1) {
            current_trade_page = 1;
        }

        float tpages = (float)listTradeData.Count / trade_per_page;
        int total_pages = (int)System.Math.Ceiling(tpages);

        if (total_pages < 1)
        {
            total_pages = 1;
        }

        textCurrentTradePage.text = "Page: "+current_trade_page + " / " + total_pages;
        DoReloadTradeList(false);
    }

    public void HideTradeBrowse()
    {

        sceneTradeBrowse.SetActive(false);
    }
    /// <summary>
    /// Opening the browser always restarts at page 1 of the current, possibly filtered, list.
    /// </summary>
    public void ShowTradeBrowse()
    {

        sceneTradeBrowse.SetActive(true);

        //reset
        current_trade_page = 1;
        DoReloadTradeList(false);
    }


    /// <summary>
    /// The filter scene always receives the full list. Its callback replaces the shown list with
    /// the result and redraws from page 1.
    /// </summary>
    public void ShowTradeBrowseFilter()
    {

        FMessageBox.mb.ShowFilterScene(passCanvas, listTradeData_real, (List<FCard> mLst) =>
        {
            listTradeData = mLst;
            DoReloadTradeList(true);


        });
    }



    /// <summary>
    /// Posts the session and a cmd ("wish" or "other", chosen in ShowCardsSelectUi) to
    /// get_trade_cards.php. On success it caches cards_data and re-enters SetUpCardsInView. Error
    /// handling matches GetDataTrade.
    /// </summary>
    private IEnumerator GetDataCards(string pCmd)
    {

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;


        string host = "/secure_api/trade/get_trade_cards.php";
        string pUrl = FastLinks.fastLink.HOST + host;



        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("cmd", pCmd);

        var ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        using (UnityWebRequest www = UnityWebRequest.Post(pUrl, form))
        {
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
                string str = www.downloadHandler.text;
                JsonData jsonvale = null;
                try
                {
                    jsonvale = JsonMapper.ToObject(str);
                    if (FMessageBox.mb.JsonDataContainsKey(jsonvale, "error"))
                    {
                        string mError = jsonvale["error"].ToString();
                        switch (mError)
                        {
                            case "invaild_user":
                                GameOffManage.gamemanage.OnLoginInvaild(str);
                                break;
                            case "no_access":
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                                break;
                            case "server_error":
                                string s_title = jsonvale["s_title"].ToString();
                                string s_text = jsonvale["s_text"].ToString();

                                FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, null);

                                break;
                            case "success":

                                isSuccss = true;
                                break;
                            default:
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, null);
                                break;

                        }
                    }
                }
                catch (Exception ex)
                {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                    Debug.Log("expection: " + ex.ToString());
                }

                if (isSuccss)
                {
                    // With cards_data now set, the second SetUpCardsInView pass skips the fetch
                    // and builds the picker. A failed fetch never calls it, so no request loop can
                    // form.
                    cards_data = jsonvale["cards_data"];

                    SetUpCardsInView(pCmd);

                }


            }
        }
    }

    /// <summary>
    /// Two-pass entry point. With no cached cards it starts GetDataCards and returns. With cards,
    /// it rebuilds listcards from each entry's uid and stats, then opens a new card picker whose
    /// selection goes to OnSelectCard.
    /// </summary>
    private void SetUpCardsInView(string pCmd)
    {

        if(cards_data == null)
        {
            StartCoroutine(GetDataCards(pCmd));
            return;
        }


        //set view
        listcards.Clear();
        listcards_real.Clear();

        for(int i = 0, ii = cards_data.Count; i < ii; i++)
        {

            string uid = cards_data[i]["card_uid"].ToString();
            string icon = cards_data[i]["card_img"].ToString();
            string info = cards_data[i]["card_info"].ToString();

            JsonData jdd = cards_data[i]["data"];
            // The entry's atk and def are read into hp and rty and stored below as cardAtk and
            // cardDef.
            string hp = jdd["atk"].ToString();
            string rty = jdd["def"].ToString();
            string lvl = jdd["lvl"].ToString();
            string slvl = jdd["skill_lvl"].ToString();
            string cardimgid = jdd["cardimgid"].ToString();

            FCard crd = CardManager.cardManager.getFCard(cardimgid);
            crd.cardUID = uid;
            crd.cardAtk = hp;
            crd.cardDef = rty;
            crd.cardLevel = lvl;
            crd.cardSkillLevel = slvl;
            crd.cardId = cardimgid;

  
            listcards.Add(crd);

            listcards_real.Add(crd);

        }


        //launch
        GameObject newCardSelect2 = Instantiate(sceneCardSelectPrefab);
        newCardSelect2.transform.SetParent(passCanvas.transform, false);
        _FTradeCardSelect cardSelectScript = newCardSelect2.GetComponent<_FTradeCardSelect>();
        cardSelectScript.init(listcards);
        cardSelectScript.RegisterCallback((FCard fc) =>
        {
            OnSelectCard(fc);
        });

        


    }
   

    /// <summary>
    /// Records the caller for OnSelectCard and picks the card set: callers 2 and 3 request "wish",
    /// and any other value requests "other".
    /// </summary>
    public void ShowCardsSelectUi(int pCaller)
    {
        _selector = pCaller;
        // The cache is cleared on every opening, so the picker always shows a fresh server list.
        cards_data = null;
        if(_selector == 3)
        {
            //wist list
            SetUpCardsInView("wish");
        }else if(_selector == 2)
        {
            //add new item (requirement)
            SetUpCardsInView("wish");
        }else
        {
            SetUpCardsInView("other");
        }

       

    }



    /// <summary>
    /// Resets the offer form: it destroys the old requirement rows, restores the default icon and
    /// the "none"/"0" offer values, then shows the scene.
    /// </summary>
    public void ShowListNewItem()
    {
        foreach (GameObject g in listnewitemreq)
        {
            Destroy(g);
        }
        listnewitemreq.Clear();

        imgNewItemIcon.sprite = defaultImage;
        offer_newItemItemId = "none";
        offer_is_card = "0";

        sceneNewItem.SetActive(true);
    }

    /// <summary>
    /// Makes the picked card the offered item; is_card "1" tells the server that card_uid names a
    /// card.
    /// </summary>
    private void OnNewItemAddCard(string carduid, Sprite pImg)
    {
        offer_newItemItemId = carduid;
        offer_is_card = "1";
        imgNewItemIcon.sprite = pImg;
    }
    /// <summary>
    /// Adds an item requirement row unless max_allowed rows already exist. The row carries a
    /// _TradeItemClass with the item id, amount and is_card "0", which InsertNewItem reads back.
    /// </summary>
    private void OnNewItemAddItemRequ(string item_id, string pName, int am, Sprite pImg)
    {

        //check max allowed
        if(listnewitemreq.Count >= max_allowed){
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Max allowed items added", passCanvas, null);
            return;
        }

        GameObject newItemReq = (GameObject)Instantiate(rowNewItemDesignReq);
        
        newItemReq.SetActive(true);

        Image icon = newItemReq.transform.Find("icon").GetComponent<Image>();
        TextMeshProUGUI title = newItemReq.transform.Find("title").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI amount = newItemReq.transform.Find("amount").GetComponent<TextMeshProUGUI>();
        Button removeBtn = newItemReq.transform.Find("ButtonRemove").GetComponent<Button>();


        icon.sprite = pImg;
        title.text = pName;
        amount.text = "Amount: " + am;
        // The data component is added at runtime and fetched back to fill it in; InsertNewItem
        // finds it through GetComponent.
        newItemReq.AddComponent<_TradeItemClass>();
        _TradeItemClass tradeData = newItemReq.GetComponent<_TradeItemClass>();
        tradeData.item_id = item_id;
        tradeData.amount = am;
        tradeData.is_card = "0";


        // The closure captures this row, so its button removes only its own entry from
        // listnewitemreq.
        removeBtn.onClick.AddListener(() => {
            RemoveRequrimentItem(newItemReq);
        });


        newItemReq.transform.SetParent(scrollNewItemReq.transform, false);

        listnewitemreq.Add(newItemReq);
    }
    /// <summary>
    /// Adds a card requirement row under the same max_allowed cap; the amount is fixed at 1.
    /// </summary>
    private void OnNewItemAddRequirementCard(string carduid, string cardimgid, Sprite pImg)
    {
        //check max allowed
        if (listnewitemreq.Count >= max_allowed)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Max allowed items added", passCanvas, null);
            return;
        }

        //get card name
        FCard crd = CardManager.cardManager.getFCard(cardimgid);

        GameObject newItemReq = (GameObject)Instantiate(rowNewItemDesignReq);

        newItemReq.SetActive(true);

        Image icon = newItemReq.transform.Find("icon").GetComponent<Image>();
        TextMeshProUGUI title = newItemReq.transform.Find("title").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI amount = newItemReq.transform.Find("amount").GetComponent<TextMeshProUGUI>();
        Button removeBtn = newItemReq.transform.Find("ButtonRemove").GetComponent<Button>();


        icon.sprite = pImg;
        title.text = crd.cardName;
        amount.text = "Amount: x1";
        newItemReq.AddComponent<_TradeItemClass>();
        _TradeItemClass tradeData = newItemReq.GetComponent<_TradeItemClass>();
        // The stored item_id is the card's image id, not its UID, and is_card "1" marks the row as
        // a card when it is posted.
        tradeData.item_id = cardimgid;
        tradeData.amount = 1;
        tradeData.is_card = "1";


        removeBtn.onClick.AddListener(() => {
            RemoveRequrimentItem(newItemReq);
        });


        newItemReq.transform.SetParent(scrollNewItemReq.transform, false);

        listnewitemreq.Add(newItemReq);
    }

    /// <summary>
    /// Listing happens only from the confirm callback; a cancelled dialog sends nothing.
    /// </summary>
    public void WarnAddNewItem()
    {
        FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure you want to list? added card will not be available once listed", passCanvas,
            (string a) => {
                InsertNewItem();
            }, null);

    }


    /// <summary>
    /// Builds the insert form from the offer fields and each requirement row, then hands it to
    /// DoInsertNewItem. The current rows are read at confirm time.
    /// </summary>
    private void InsertNewItem()
    {

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;


        string host = "/secure_api/trade/inserttrade.php";
        string pUrl = FastLinks.fastLink.HOST + host;



        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        // If no card was picked, the defaults "none" and "0" are sent.
        form.AddField("card_uid", offer_newItemItemId);
        form.AddField("is_card", offer_is_card);
        // Each row becomes three indexed fields; for example, the first row sends
        // item_data[0][item_id], item_data[0][amount] and item_data[0][is_card].
        for (int i = 0; i < listnewitemreq.Count; i++)
        {
            GameObject ob = listnewitemreq[i];
            _TradeItemClass item = ob.GetComponent<_TradeItemClass>();
            form.AddField("item_data[" + i + "][item_id]", item.item_id);
            form.AddField("item_data[" + i + "][amount]", "" + item.amount);
            form.AddField("item_data[" + i + "][is_card]", item.is_card);
        }

        StartCoroutine(DoInsertNewItem(form));


    }

    /// <summary>
    /// Sends the prepared form, which already carries userid and token. Error handling matches the
    /// other requests; only the success branch differs.
    /// </summary>
    private IEnumerator DoInsertNewItem(WWWForm form)
    {


        string host = "/secure_api/trade/inserttrade.php";
        string pUrl = FastLinks.fastLink.HOST + host;


        var ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        using (UnityWebRequest www = UnityWebRequest.Post(pUrl, form))
        {
            www.timeout = PlayerStatus.TIMEOUT;
            yield return www.Send();
            FMessageBox.mb.EndSpinner(ob_spinner);


            if (www.isError)
            {
                GameOffManage.gamemanage.OnHostError();
            }
            else
            {
                string str = www.downloadHandler.text;
                JsonData jsonvale = null;
                try
                {
                    jsonvale = JsonMapper.ToObject(str);
                    if (FMessageBox.mb.JsonDataContainsKey(jsonvale, "error"))
                    {
                        string mError = jsonvale["error"].ToString();
                        switch (mError)
                        {
                            case "invaild_user":
                                GameOffManage.gamemanage.OnLoginInvaild(str);
                                break;
                            case "no_access":
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                                break;
                            case "server_error":
                                string s_title = jsonvale["s_title"].ToString();
                                string s_text = jsonvale["s_text"].ToString();

                                FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, null);

                                break;
                            case "success":

                                string msg = jsonvale["msg"].ToString();
                                // A server message shorter than 10 characters is replaced with the
                                // default text; for example, "ok" becomes "Item listed for trade".
                                if(msg.Length < 10)
                                {
                                    msg = "Item listed for trade";
                                }
                                // The reload and form close run from the message box callback, not
                                // right away.
                                FMessageBox.mb.Show_MessageBoxInfo("Success", msg, passCanvas, (string a)=>
                                {
                                //reload 
                                    ReloadData();
                                    CloseListNewItem();
                                });
                                // Clears the card cache immediately, so the next card picker
                                // fetches again.
                                cards_data = null; //invalidate
                                break;
                            default:
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, null);
                                break;

                        }
                    }
                }
                catch (Exception ex)
                {
                   
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                    Debug.Log("expection: " + ex.ToString());
                }



            }
        }
    }



    /// <summary>
    /// Hides the offer form; its rows and offer values stay until ShowListNewItem resets them.
    /// </summary>
    public void CloseListNewItem()
    {
        sceneNewItem.SetActive(false);
    }


    /// <summary>
    /// Routes a picked card by _selector. Case 1 sets the offered card, case 2 adds a card
    /// requirement row, and case 3 appends the card id to the PlayerPrefs wish list. Any other
    /// value does nothing beyond the log.
    /// </summary>
    public void OnSelectCard(FCard pCard)
    {
        Debug.Log("on select card: "+pCard.cardUID);
        switch (_selector)
        {
            case 1:
                //new item
                OnNewItemAddCard(pCard.cardUID, CardManager.cardManager.getFCardSprite(pCard.cardId));
                break;
            case 2:
                //add itemReq as card
                OnNewItemAddRequirementCard(pCard.cardUID, pCard.cardId, CardManager.cardManager.getFCardSprite(pCard.cardId));
                break;
            case 3:
                //wist list
                string wishCodes = PlayerPrefs.GetString(WISH_LIST_TAG, ",");
                string[] arrid = wishCodes.Split(',');
                List<string> arrlist = new List<string>();
                foreach (string s in arrid)
                {
                    if (s.Equals(string.Empty))
                    {
                        continue;
                    }
                    if (s.Length < 2)
                    {
                        continue;
                    }
                    arrlist.Add(s);
                }
                // Up to five entries are kept; a sixth add is rejected with a message.
                if (arrlist.Count >= 5)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "You can only add 5 cards to wish list", passCanvas, null);
                }
                else
                {

                    // The card id, not the UID, is stored. An id already in the list is added
                    // again, and it counts toward the five.
                    arrlist.Add(pCard.cardId);


                    // Rejoined with a trailing comma; for example, ["ab", "cd", "ef"] is saved as
                    // "ab,cd,ef,".
                    string fnCode = string.Empty;
                    foreach (string s in arrlist)
                    {
                        fnCode += s + ",";
                    }
                    PlayerPrefs.SetString(WISH_LIST_TAG, fnCode);
                    DoWishListLoad();
                }
                break;
        }
    }
    /// <summary>
    /// The row is removed from the list before it is destroyed, so later Count checks and
    /// InsertNewItem no longer see it.
    /// </summary>
    private void RemoveRequrimentItem(GameObject ob)
    {
        Debug.Log("remove item");
        listnewitemreq.Remove(ob);
        Destroy(ob);
    }
    /// <summary>
    /// Compares item_id across every requirement row, including card rows, whose item_id holds a
    /// card image id.
    /// </summary>
    private bool isItemExists(string item_id)
    {
        foreach (GameObject ob in listnewitemreq)
        {
            _TradeItemClass item = ob.GetComponent<_TradeItemClass>();
            if (item.item_id.Equals(item_id))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Records the caller for OnSelectItem, animates the item scene open and rebuilds its rows.
    /// </summary>
    public void ShowItemsSelectUi(int pCaller)
    {
        _selector = pCaller;
        FMessageBox.mb.doAnimateScaleUp(sceneItems);
        SetUpItemsOtherView();
    }
    public void CloseItemsSelectUi()
    {
        sceneItems.SetActive(false);
    }
    /// <summary>
    /// Rebuilds one picker row per catalogue entry, showing its icon and info text. A row's button
    /// passes that entry's id, name and sprite to OnSelectItem.
    /// </summary>
    private void SetUpItemsOtherView()
    {
        // With no catalogue, or an empty one, it returns early and leaves any rows from an earlier
        // build in place.
        if(items_dataOther == null)
        {
            return;
        }

        if (items_dataOther.Count <= 0)
        {
            Debug.Log("no items");
            return;
        }


        foreach (GameObject g in list_itemsOther)
        {
            Destroy(g);
        }
        list_itemsOther.Clear();

        for (int i = 0, ii = items_dataOther.Count; i < ii; i++)
        {
            GameObject newItemImage = (GameObject)Instantiate(itemSelectDesign);
            newItemImage.SetActive(true);

            //data
            Image icon = newItemImage.transform.Find("icon").GetComponent<Image>();
            TextMeshProUGUI title = newItemImage.transform.Find("title").GetComponent<TextMeshProUGUI>();
            Button selectBtn = newItemImage.transform.Find("ButtonSelect").GetComponent<Button>();

            string item_id = items_dataOther[i]["item_id"].ToString();
            string info = items_dataOther[i]["info"].ToString();
            string tag = items_dataOther[i]["tag"].ToString();
            string _name = items_dataOther[i]["name"].ToString();
            Sprite sp = invenHelper.GetItemIcon(item_id, tag);
            icon.sprite = sp;
            title.text = info;

            // The captured locals are declared inside the loop, so each button reports its own
            // entry.
            selectBtn.onClick.AddListener(() => {
                OnSelectItem(item_id, _name, sp);
            });

            //add to list
            list_itemsOther.Add(newItemImage);

            newItemImage.transform.SetParent(scrollItemSelect.transform, false);
        }
    }


    /// <summary>
    /// Only caller 2 adds a requirement, after checking for duplicates, parsing the amount and
    /// checking it against item_limit. Any failure returns early and keeps the picker open;
    /// otherwise the picker closes.
    /// </summary>
    private void OnSelectItem(string item_id, string pName, Sprite pImg)
    {
        Debug.Log("on select item: "+item_id);
        switch (_selector)
        {
            case 2:
                //add itemReq
                if(isItemExists(item_id) == true)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Item Invaild", "This item is already added, please select another", passCanvas, null);
                    return;
                }
                // Empty or non-numeric input fails int.Parse and shows the amount prompt instead.
                int am = 0;
                try
                {
                    string newStr = inputAmount.text;
                    am = int.Parse(newStr);
                }catch(Exception)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Please input item amount!", passCanvas, null);
                    return;
                }
                // With item_limit 100000, an amount of 100000 passes and 100001 is rejected.
                if(am > item_limit)
                {
                    FMessageBox.mb.Show_MessageBoxInfo("Error", "Entered amount exceeds allowed limit", passCanvas, null);
                    return;
                }
                OnNewItemAddItemRequ(item_id, pName, am, pImg);
                break;
            default:
                break;
        }
        CloseItemsSelectUi();
    }

    /// <summary>
    /// Opens the wish list scene and rebuilds its rows from PlayerPrefs.
    /// </summary>
    public void ShowWishlist()
    {
       
        sceneWishList.SetActive(true);
        DoWishListLoad();
    }
    
    /// <summary>
    /// Destroys the old rows, parses the stored ids as OnSelectCard does, and creates one row per
    /// id with the card's sprite and name. An empty list shows only the no-items panel.
    /// </summary>
    private void DoWishListLoad()
    {
        foreach (GameObject g in listWishList)
        {
            Destroy(g);
        }
        listWishList.Clear();

        string wishCodes = PlayerPrefs.GetString(WISH_LIST_TAG, ",");
        string[] arrid = wishCodes.Split(',');
        List<string> arrlist = new List<string>();

        no_items_wishlist.SetActive(false);
        foreach (string s in arrid)
        {
            if (s.Equals(string.Empty))
            {
                continue;
            }
            if (s.Length < 2)
            {
                continue;
            }
            arrlist.Add(s);
        }


        if (arrlist.Count <= 0)
        {
            no_items_wishlist.SetActive(true);
            return;
        }
        for (int i = 0; i < arrlist.Count; i++)
        {


            GameObject newTrade = (GameObject)Instantiate(rowWishList);
           
            newTrade.SetActive(true);

            Image icon = newTrade.transform.Find("icon").GetComponent<Image>();
            TextMeshProUGUI textinfo = newTrade.transform.Find("TextInfo").GetComponent<TextMeshProUGUI>();
            Button selectBtn = newTrade.transform.Find("ButtonCancel").GetComponent<Button>();

            //data
            string carduid = arrlist[i];

            // Each stored id is passed to CardManager as a card image id, matching what
            // OnSelectCard saves.
            FCard tcrd = CardManager.cardManager.getFCard(carduid);
            Sprite tsp = CardManager.cardManager.getFCardSprite(carduid);
            icon.sprite = tsp;

            textinfo.text = tcrd.cardName;

            listWishList.Add(newTrade);

            newTrade.transform.SetParent(scrollWishList.transform, false);

        }

    }
    /// <summary>
    /// After confirmation, resets the stored string to the same "," default that GetString returns,
    /// which parses to an empty list.
    /// </summary>
    public void ClearWishList()
    {
        FMessageBox.mb.Show_ConfirmMessageBox(string.Empty, "Are you sure?", passCanvas,
            (string a) => {
                PlayerPrefs.SetString(WISH_LIST_TAG, ",");
                DoWishListLoad();

            }, null);
    }

    public void HideWishlist()
    {
        sceneWishList.SetActive(false);
    }

    /// <summary>
    /// Rows currently in the wish list scene; DoWishListLoad destroys and rebuilds them.
    /// </summary>
    private List<GameObject> listWishList = new List<GameObject>();

    /// <summary>
    /// Keeps the trades whose card id contains any wish-list id, ignoring case, and shows them from
    /// page 1. An empty wish list shows a message and leaves the shown list unchanged.
    /// </summary>
    public void ApplyWishListFilter()
    {
        string wishCodes = PlayerPrefs.GetString(WISH_LIST_TAG, ",");
        string[] arrid = wishCodes.Split(',');
        List<string> arrlist = new List<string>();

        no_items_wishlist.SetActive(false);
        foreach (string s in arrid)
        {
            if (s.Equals(string.Empty))
            {
                continue;
            }
            if (s.Length < 2)
            {
                continue;
            }
            arrlist.Add(s);
        }


        if (arrlist.Count <= 0)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Empty Wish list", "Your wish list is empty", passCanvas, null);
            return;
        }

        // Filters the full list, not the shown one. The match is a substring test; for example,
        // the wish id "ab" matches card ids "AB12" and "xab".
        var filter_list = listTradeData_real.Where((file) => {
            return arrlist.Any((folder) => file.cardId.ToLower().Contains(folder.ToLower()));
        }).ToList();

        listTradeData = filter_list;

        

        // true resets the view to page 1, because the filtered list can have fewer pages.
        DoReloadTradeList(true);


    }


    

}
