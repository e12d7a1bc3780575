/*
 * Shows the player's inventory as a three-column grid of item cards and lets the player use items
 * through a popup. Start checks the inspector references, then DoInventoryFetch clears old cards,
 * requests the list and hands the JSON to processData, which shows an error box or builds cards in
 * processListData and sizes scrollBody in setListLayout. Each card's button opens
 * OnItemSelectPopup, whose use button goes through onClickItemUse to FItemUse; that asks the
 * server to consume the item, then decrements or removes the card and may reveal a won card with
 * ShowCard. listItems and rowH are shared across these steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewInventory : MonoBehaviour {

    // scrollBody is the panel that holds the cards
    public RectTransform scrollBody;
    // passPrefab holds the prefab with the card data
    public GameObject passPrefab;
    // passUsePopUp is the prefab popup with the use button
    public GameObject passUsePopUp;
    /// <summary>
    /// Canvas larger than screen area
    /// used to show the card image in maximum size
    /// </summary>
    public GameObject invCardView;

    // passCanvasObject is the object to display data on this view
    public Transform passCanvasObject;

    /// <summary>
    /// Row height used by setListLayout; processListData replaces it with each built card's rect
    /// height plus rowPadding, so the 200 default holds only until the first card is built.
    /// </summary>
    float rowH = 200; // get the hight of the prefab
    float rowPadding = 15; // the padding from each row

    /// <summary>
    /// Cards currently parented under scrollBody; its count drives the grid height, and it is
    /// emptied before every refetch.
    /// </summary>
    List<GameObject> listItems = new List<GameObject>();

	// Use this for initialization
	void Start () {

        // check inspector data
        if(invCardView == null)
        {
            // Each missing inspector reference throws here, stopping Start before any request is
            // made.
            throw new System.Exception("invCardView can't be null");
        }

        // check if prefab exists
        if (passPrefab == null)
        {
            throw new System.Exception("Please provide prefab for result data");
        }

        if(scrollBody == null)
        {
            throw new System.Exception("Scroll body is null, please set!");
        }

        if(passUsePopUp == null)
        {
            throw new System.Exception("Slelect items popup is missing");
        }

        if(passCanvasObject == null)
        {
            throw new System.Exception("Please pass a canvas object");
        }

        ViewInventoryBegin();

	}

    public void ViewInventoryBegin()
    {
        // Can be called again to reload; each call starts its own fetch coroutine.
        StartCoroutine(DoInventoryFetch());
    }

    #region fetch and process
    IEnumerator DoInventoryFetch()
    {

        // Removes the cards from the previous fetch so a reload does not stack duplicates under
        // scrollBody.
        for (int i = 0; i < listItems.Count; i++)
        {
            GameObject g = listItems[i];
            Destroy(g);
        }
        listItems.Clear();

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/inventory/inventory_view.php?";

        // Builds a GET URL with the user id and session token as query parameters, appended to the
        // configured host.
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token;

        // The spinner covers the request and ends as soon as the response arrives, whether or not
        // it failed.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);

        // Transport failures go to the shared host-error handler, and no cards are built.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonData = www1.downloadHandler.text;

            processData(jsonData);
        }



    }

    /// <summary>
    /// Maps the reply to UI: a reply with an error key shows the matching message, or hands invalid
    /// users to the login handler; otherwise the whole reply is treated as an array of items. Any
    /// parse or lookup exception ends in the generic data error box.
    /// </summary>
    void processData(string pJsonData)
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string errorNoItems = "no_items";

        JsonData mData = null;

        try
        {
            mData = JsonMapper.ToObject(pJsonData);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string errorType = (string)mData["error"];

                if (errorType == errorInvaildUser)
                {
                    // play login view out
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }
                else if (errorType == errorNoAccess)
                {
                    string s_title = "No Access";
                    string s_des = "Please relogin and try again";

                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
                }
                else if (errorType == errorNoItems)
                {
                    string s_title = "No Items";
                    string s_des = "You're inventory is empty!";

                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
                }
                else
                {
                    string s_title = "Error";
                    string s_des = "Please exit game and try again";

                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
                }
            }
            else
            {
                // process list data
                processListData(mData);
            }

           
        }
        catch (System.Exception e)
        {
            Debug.Log("expection: " + e.ToString());

            string s_title = "Error With Data";
            string s_des = "Please exit game and try again";

            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
        }
    }

    /// <summary>
    /// Creates one card per array element, each read for its id and amount fields, parents it under
    /// scrollBody and records it in listItems before the grid height is recomputed.
    /// </summary>
    void processListData(JsonData mData)
    {
        for (int i = 0; i < mData.Count; i++)
        {

            // create the prefab
            GameObject g = Instantiate(passPrefab);

            // get prefab data
            RectTransform rt = (RectTransform)g.transform;

            // Each card overwrites rowH, so the layout uses the last card's height plus padding;
            // for example, a 185-high card gives 200.
            rowH = rt.rect.height;
            rowH += rowPadding;

            // prepare to fill item information
            // the names of the gameobject children
            Text textItemId = null;
            Text textItemCount = null;
            Text textItemName = null;
            Button btnItem = null;

            try
            {
                // The card prefab needs children named exactly objectID, textCount, textName and
                // ButtonItem; a missing one throws here and is rethrown, which processData turns
                // into the data error box.
                textItemId = g.transform.Find("objectID").GetComponent<Text>() as Text;
                textItemCount = g.transform.Find("textCount").GetComponent<Text>() as Text;
                textItemName = g.transform.Find("textName").GetComponent<Text>() as Text;
                btnItem = g.transform.Find("ButtonItem").GetComponent<Button>() as Button;

            }
            catch(System.Exception e)
            {
                Debug.Log("Failed to get some text objects!" + e.ToString());
                throw new System.Exception("Trying to find objects not inside the view");
            }

            // Concatenating with an empty string turns the JSON value into text, so numeric and
            // string ids both work.
            string itemId = "" + mData[i]["id"];
            string itemAmount = "" + mData[i]["amount"];

            textItemCount.text = "" + itemAmount;
            textItemId.text = "" + itemId;
            // The name is looked up from the id text just written, not read from the JSON.
            textItemName.text = "" + DataInventory.dataInventory.GetItemName(textItemId.text);

            /// apply item icon through item id 
            Image img = btnItem.GetComponent<Image>();
            // The button keeps its prefab image when no icon is found for this id.
            Sprite spr = DataInventory.dataInventory.ApplyItemIcon(itemId);
            if (spr != null)
            {
                img.sprite = spr;
            }

            // These locals are declared inside the loop body, so each listener captures its own
            // id, count text and card, and every button acts on its own card.
            btnItem.onClick.AddListener(() => { OnItemSelectPopup(textItemId.text,textItemCount, g); });
            // set transform parent
            g.transform.SetParent(scrollBody.transform, false);
            listItems.Add(g);
        }

        // scrollbody height must be determined by the result data
        setListLayout();
    }

    /// <summary>
    /// Set the list layout based on the number of cards/items
    /// we want 3 columns
    /// </summary>
    void setListLayout()
    {
        // Rows are the item count divided by three and rounded up, with a minimum of one: 7 cards
        // give 7/3 = 2.33, so 3 rows; 2 cards or none give 1 row.
        float rows = listItems.Count;
        int rowsRounded = 0;
        if (rows > 3)
        {
            rows /= 3;
            rowsRounded = (int)System.Math.Ceiling((double)rows);
        }
        else
        {
            rows = 1;
            rowsRounded = 1;
        }

        // Only the height changes; with rowH 200 and 3 rows the body becomes 600 high and keeps
        // its width.
        scrollBody.sizeDelta = new Vector2(scrollBody.sizeDelta.x, rowsRounded * rowH);
    }


    #endregion

    #region item process
    /// <summary>
    /// Builds a popup for one item, filled with its name and description, whose use button passes
    /// the card's count text and card object on to onClickItemUse.
    /// </summary>
    void OnItemSelectPopup(string pItemId, Text textAmount, GameObject pGridPrefab)
    {
        Debug.Log("item clicked, item id: " + pItemId);

        // instantiate prefab
        GameObject popUp = Instantiate(passUsePopUp);

        // The popup prefab must contain WindowBox, which holds textTitle, textBody, ButtonUse and
        // ButtonX.
        GameObject windowBox = popUp.transform.Find("WindowBox").gameObject;

        Text title = null;
        Text body = null;
        Button btnUse = null;
        Button btnCancel = null;


        try
        {
            title = windowBox.transform.Find("textTitle").GetComponent<Text>() as Text;
            body =  windowBox.transform.Find("textBody").GetComponent<Text>() as Text;
            btnUse = windowBox.transform.Find("ButtonUse").GetComponent<Button>() as Button;
            btnCancel = windowBox.transform.Find("ButtonX").GetComponent<Button>() as Button;
        }
        catch (System.Exception e)
        {
            Debug.Log("Failed to get some componets from popup" + e.ToString());
            throw new System.Exception("Failed to get some componets from popup");
        }

        title.text = "" + DataInventory.dataInventory.GetItemName(pItemId);
        body.text = "" + DataInventory.dataInventory.GetItemDes(pItemId);

        btnUse.onClick.AddListener(() => { onClickItemUse(pItemId,textAmount,pGridPrefab,popUp); });
        btnCancel.onClick.AddListener(() => { OnItemSelectPopupCancel(popUp); });

        // Parented last, after the texts are set and the listeners are wired.
        popUp.transform.SetParent(passCanvasObject, false);
    }

    void OnItemSelectPopupCancel(GameObject pGameObject)
    {
        Destroy(pGameObject);
    }

    /// <summary>
    /// Closes the popup and either explains that the key item cannot be used here or starts the
    /// server request for any other item.
    /// </summary>
    void onClickItemUse(string pItemId, Text textAmount, GameObject pGridPrefab,GameObject pGameObject)
    {
        Debug.Log(" clicked use, item id: " + pItemId);

        // call http request
        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        // The key item never reaches the server, so its count on the card is not changed.
        if(pItemId.Equals(DataInventory.ITEM_KEY))
        {
            Destroy(pGameObject);

            string s_title = "" + DataInventory.dataInventory.GetItemName(pItemId);
            string s_des = "Key can only be used to open chests from events";

            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
        }
        else
        {
            StartCoroutine(FItemUse(uid, token, textAmount, pItemId, pGridPrefab, pGameObject));
        }


    }

    /// <summary>
    /// Asks the server to consume one unit of the item and applies the reply. The server reports
    /// every outcome, success included, through the error field; a reply without that key leaves
    /// the UI unchanged.
    /// </summary>
    public IEnumerator FItemUse(string pUserid, string pToken, Text textAmount, string pItemId, GameObject pGridPrefab, GameObject pGameObject)
    {
        // The popup closes as soon as the coroutine starts; only the spinner shows while the
        // request runs.
        Destroy(pGameObject);

        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string errorNoItem = "no_item";
        string successSuccess = "success";
        string errorServer = "server_error";

        string host = "/secure_api/inventory/inventory_use.php?";

        // Uses the same user id and token query as the list fetch, plus the item id.
        string pUrl = FastLinks.fastLink.HOST + host + "userid=" + pUserid + "&token=" + pToken + "&itemid=" + pItemId;

        GameObject ob_spin = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);

        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spin);

        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            JsonData mData = null;

            try
            {
                mData = JsonMapper.ToObject(www1.downloadHandler.text);

                if(FMessageBox.mb.JsonDataContainsKey(mData,"error"))
                {
                    string errorType = (string)mData["error"];

                    if (errorType == errorInvaildUser)
                    {
                        // play login view out
                        GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                    }
                    else if (errorType == errorServer)
                    {
                        // On server_error the reply supplies its own title and text in s_title and
                        // s_text.
                        string title = mData["s_title"].ToString();
                        string body = mData["s_text"].ToString();

                        FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvasObject.gameObject);
                    }
                    else if (errorType == errorNoItem)
                    {
                        string s_title = "No Item";
                        string s_des = "You do not have this item to use";

                        FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
                        Debug.Log(errorNoItem);
                    }
                    else if (errorType == errorNoAccess)
                    {
                        string s_title = "No Access";
                        string s_des = "Please relogin and try again";

                        FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
                    }
                    else if (errorType == successSuccess)
                    {
                        // update navigation bar
                        UpdateNavBar();

                        // By this point the navigation bar reload has already been triggered,
                        // before the local count changes.
                        Debug.Log("success");

                        Debug.Log("amount: " + textAmount.text);

                        // The new count comes from the card's displayed text, not from the reply:
                        // a card showing 3 becomes 2. Text that is not an integer throws and ends
                        // in the data error box.
                        int amount = int.Parse(textAmount.text);
                        amount--;

                        // id is the awarded card for the ticket items below; msg is the text shown
                        // for every other item.
                        string uMsg = mData["msg"].ToString();
                        string uId = mData["id"].ToString();

                        // reduce the item amount
                        if (amount <= 0)
                        {
                            // At zero the card is destroyed, dropped from listItems and the grid
                            // recomputed; for example, 4 cards becoming 3 shrink the body from 2
                            // rows to 1.
                            Destroy(pGridPrefab);
                            listItems.Remove(pGridPrefab);
                            // scrollbody height must be determined by the result data
                            setListLayout();
                        }
                        else
                        {
                            textAmount.text = "" + amount;
                        }

                        string s_title = "Item Used";
                        string s_des = "" + uMsg;

                        // The four ticket items open the card view with the awarded card id
                        // instead of the message box.
                        if (pItemId.Equals(DataInventory.ITEM_R_TICKET))
                        {
                            ShowCard(uId, "You got following card by using R ticket");

                        }
                        else if (pItemId.Equals(DataInventory.ITEM_UC_TICKET))
                        {
                            ShowCard(uId, "You got following card by using UC ticket");
                        }
                        else if (pItemId.Equals(DataInventory.ITEM_SR_TICKET))
                        {
                            ShowCard(uId, "You got following card by using SR ticket");
                        }
                        else if (pItemId.Equals(DataInventory.ITEM_HR_TICKET))
                        {
                            ShowCard(uId, "You got following card by using HR ticket");
                        }
                        else
                        {
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
                        }
                    }
                    else
                    {
                        string s_title = "Error";
                        string s_des = "There was a error, please try again";

                        FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("exception: " + e.ToString());

                string s_title = "Error With Data";
                string s_des = "Please exit game and try again";

                FMessageBox.mb.Show_MessageBoxInfo(s_title, s_des, passCanvasObject.gameObject);
            }
        }
    }

    /// <summary>
    /// Reloads player data through a PlayerServerDataLoad on this same object if one is attached;
    /// if none is found it only logs, and any exception from the reload is logged rather than
    /// passed on.
    /// </summary>
    public void UpdateNavBar()
    {
        try
        {
            PlayerServerDataLoad g = this.gameObject.GetComponent<PlayerServerDataLoad>();

            if(g != null)
            {
                g.DoLoadData();
            }
            else
            {
                Debug.Log("PlayerServerDataLoad is null");
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("" + e.ToString());
        }
    }


    /// <summary>
    /// Change the visibility of card image
    /// </summary>
    /// <param name="pCardPath"></param>
    /// <param name="pSubText"></param>
    public void ShowCard(string pCardPath, string pSubText)
    {

        // Activates the full-size card overlay, then fills its rarity, name, subtitle and image
        // from the card manager's data for pCardPath.
        invCardView.SetActive(true);

        Button btnClose = null;
        Text textRareType = null;
        Text textTitle = null;
        Text textSubTitle = null;
        Image imgCardImage = null;

        FCard s = CardManager.cardManager.getFCard(pCardPath);

        try
        {
            // The overlay must contain ButtonClose, TextRareType, TextTitle, TextSubTitle and
            // CardImage; lookup failures here are only logged.
            btnClose = invCardView.transform.Find("ButtonClose").GetComponent<Button>() as Button;
            textRareType = invCardView.transform.Find("TextRareType").GetComponent<Text>() as Text;
            textTitle = invCardView.transform.Find("TextTitle").GetComponent<Text>() as Text;
            textSubTitle = invCardView.transform.Find("TextSubTitle").GetComponent<Text>() as Text;
            imgCardImage = invCardView.transform.Find("CardImage").GetComponent<Image>() as Image;
        }
        catch (System.Exception e)
        {
            Debug.Log("Error: missing elements in show card: " + e.ToString());
        }

        textRareType.text = "" + s.cardRareType;
        textTitle.text = "" + s.cardName;
        textSubTitle.text = "" + pSubText;
        imgCardImage.sprite = CardManager.cardManager.getFCardSprite(pCardPath);
    }

    public void HideCard()
    {
        // Only deactivates the overlay; the filled texts and image stay until the next ShowCard.
        invCardView.SetActive(false);
    }

    #endregion

}
