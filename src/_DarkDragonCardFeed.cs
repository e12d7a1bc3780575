/*
 * Runs a card-feeding screen in which the player picks cards from a paged list and sends them to
 * one of three stones (sun, moon or sea), then watches an animation. Four coroutines post the user
 * id and session token to server endpoints for stone state, the card list, feeding and claiming,
 * and each one handles the JSON reply the same way. SetDataUpdateTomb turns the stone state into
 * fragment sprites, points, claim buttons and the ticket countdown, which Update counts down once
 * per FTimer tick. The component keeps three lists: listcards holds every loaded card,
 * listcards_fake is the list that paging reads, and listselected holds the chosen UIDs. ShowScene
 * must set the stone before PerformSac sends it, and Start must build the row pool before any page
 * is built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using DG.Tweening;

/// <summary>
/// Start takes SwitchScene from the same GameObject, so that component must sit beside this one for
/// the error callbacks that change scene.
/// </summary>
public class _DarkDragonCardFeed : MonoBehaviour {
    /// <summary>
    /// Template row for the pool. SetUpCardsx and AutoAddCards look up children named TextElement,
    /// TextLvl, TextStage, TextPoints, Tick, ButtonSelect and ButtonUnSelect, and they read a
    /// Button and an Image on the root, so the template needs all of these.
    /// </summary>
    public GameObject rowDesign;
    /// <summary>
    /// The feed panel itself: ShowScene shows it, and both CloseScene and DoCardSacEffect hide it.
    /// </summary>
    public GameObject passCanvas;
    /// <summary>
    /// Parent of every visible card row while a page is shown.
    /// </summary>
    public GameObject scrollBody;
    /// <summary>
    /// Template for the feeding animation. It must contain content/card_holder with children
    /// rowSacDesign, start_point and end_point, plus content/points/Text, content/tomb and
    /// content/aura.
    /// </summary>
    public GameObject sceneFeedEffect;
    /// <summary>
    /// Parent for spinners, message boxes and the animation, so these stay visible while passCanvas
    /// is hidden.
    /// </summary>
    public GameObject passParentCanvas;
    public Text txtPage;
    public Text txtInfo1;
    public Text txtTimeTickets;
    public Text txtSelectedCards;

    private SwitchScene switchScene;
    private CardRecyleDK cardRecyleDK;
    /// <summary>
    /// Every card loaded from the server, minus those fed away. While it holds any card,
    /// GetDataLoadFeed skips the server request.
    /// </summary>
    private List<FCard> listcards = new List<FCard>();
    /// <summary>
    /// The list that paging reads. It is either the result returned by the filter or, after
    /// RemoveCardFromList, the same list object as listcards.
    /// </summary>
    private List<FCard> listcards_fake = new List<FCard>();
    /// <summary>
    /// UIDs of the selected cards. OnCardSelected and AutoAddCards both stop adding at
    /// max_cards_select.
    /// </summary>
    private List<string> listselected = new List<string>();
    private TimeHelper timeHelper;
    /// <summary>
    /// Each set of four sprites is picked by fragment count 0 to 3 in SetDataUpdateTomb, and the
    /// animation uses the 0 sprite as its tomb image.
    /// </summary>
    public Sprite sun0, sun1, sun2, sun3;
    public Sprite moon0, moon1, moon2, moon3;
    public Sprite water0, water1, water2, water3;
    public GameObject EffectSea, EffectSun, EffectMoon;
    public Image imgMoon, imgSun, imgWater;
    public Text txtMoon, txtSun, txtWater;
    public Button btnSunClaim, btnMoonClaim, btnSeaClaim;

    /// <summary>
    /// The stone chosen in ShowScene. It is posted with each feed request and picks the tomb sprite
    /// and aura colour in the animation.
    /// </summary>
    private string x_stone = "none";
    private int tickets = 0;
    private int tickets_max = 3;
    /// <summary>
    /// Countdown measured in FTimer ticks, not frames. It is replaced by the server's time_left and
    /// stays idle at 0.
    /// </summary>
    private long ticket_time = 0;
    /// <summary>
    /// The value the countdown restarts from after a ticket is earned. SetDataUpdateTomb overwrites
    /// it with the server's cooldown_time.
    /// </summary>
    private long defaulCountDown = 48000;
    private int max_cards_select = 20;

    /// <summary>
    /// Page count and 1-based current page are floats, so the page label shows them as the float's
    /// string form.
    /// </summary>
    private float pages = 0f;
    private float current_page = 1f;
    private float cards_per_page = 25;

    /// <summary>
    /// Pool of clones of the row template. A row counts as free when it is not active in the
    /// hierarchy, and the pool only grows and never destroys rows.
    /// </summary>
    class CardRecyleDK : MonoBehaviour {

        private GameObject RowD;
        public List<GameObject> arrayObjects = new List<GameObject>();
        /// <summary>
        /// Number of rows built up front. A 25-card page makes GetCard add 15 more, and those stay
        /// in the pool.
        /// </summary>
        private int amount = 10;

        public List<GameObject> GetArrayObjects() {
            return arrayObjects;
        }

        /// <summary>
        /// Stores the template so GetCard can clone more later. Each clone gets a CardInfoDataDk
        /// set to "0", which AutoAddCards reads as "no card".
        /// </summary>
        public void InitX(GameObject pRow) {
            this.RowD = pRow;
            for (int i = 0; i < amount; i++) {
                GameObject d = Instantiate(pRow);
                d.AddComponent<CardInfoDataDk>();
                CardInfoDataDk cc = d.GetComponent<CardInfoDataDk>();
                cc.card_uid = "0";
                d.SetActive(false);
                arrayObjects.Add(d);
            }
        }
        /// <summary>
        /// Frees every row before a page is rebuilt. It detaches each row from scrollBody, hides it
        /// and resets its UID, so no row keeps a card from the last page.
        /// </summary>
        public void SetObjectsInActive() {
            for (int i = 0, s = arrayObjects.Count; i < s; i++) {
                arrayObjects[i].transform.SetParent(null, false);
                arrayObjects[i].SetActive(false);
                CardInfoDataDk cc = arrayObjects[i].GetComponent<CardInfoDataDk>();
                cc.card_uid = "0";
            }
        }
        /// <summary>
        /// Returns the first free row without activating it. The caller must activate it before
        /// calling again, or the same row comes back; SetUpCardsx does this right away.
        /// </summary>
        public GameObject GetCard() {

            //reusing
            for (int i = 0, s = arrayObjects.Count; i < s; i++) {
                if (!arrayObjects[i].activeInHierarchy) {
                    return arrayObjects[i];
                }
            }
            //adding others
            GameObject d = Instantiate(RowD);
            d.AddComponent<CardInfoDataDk>();
            CardInfoDataDk cc = d.GetComponent<CardInfoDataDk>();
            cc.card_uid = "0";
            d.SetActive(false);
            arrayObjects.Add(d);
            return d;
        }
    }
    /// <summary>
    /// Attached to each pooled row to hold the UID of the card it shows, so AutoAddCards can read
    /// back which card a row holds.
    /// </summary>
    private class CardInfoDataDk : MonoBehaviour {

        public string card_uid = "0";
    }
    // Start is called before the first frame update
    void Start() {
        timeHelper = new TimeHelper();
        switchScene = GetComponent<SwitchScene>();
        rowDesign.SetActive(false);
        cardRecyleDK = new CardRecyleDK();
        cardRecyleDK.InitX(rowDesign);
        sceneFeedEffect.SetActive(false);
        btnMoonClaim.gameObject.SetActive(false);
        btnSeaClaim.gameObject.SetActive(false);
        btnSunClaim.gameObject.SetActive(false);
        EffectSun.SetActive(false);
        EffectSea.SetActive(false);
        EffectMoon.SetActive(false);
        txtMoon.text = string.Empty;
        txtSun.text = string.Empty;
        txtWater.text = string.Empty;
        txtTimeTickets.text = string.Empty;
        // Shows "Selected 0/20" until cards are picked.
        UpdateCardTexts();
    }

    // Update is called once per frame
    void Update() {
        if (FTimer.isTickDarkDragonCardFeed) {
            if (ticket_time > 0) {
                ticket_time--;
                // Rewrites the label each tick with the count and the time left formatted by
                // TimeHelper.
                UpdateTextsUi(" (" + timeHelper.GetTimeLeftNumber(ticket_time) + ")");
                if (ticket_time <= 0) {
                    tickets++;
                    if (tickets < tickets_max) {
                        ticket_time = defaulCountDown;
                        if (tickets >= tickets_max) {
                            tickets = tickets_max;
                        }
                        UpdateTextsUi(" (" + timeHelper.GetTimeLeftNumber(ticket_time) + ")");
                    }

                    if (tickets >= tickets_max) {
                        tickets = tickets_max;
                    }
                    UpdateTextsUi(string.Empty);
                }
            }
            // Clearing the flag makes each raised flag count as exactly one tick.
            FTimer.isTickDarkDragonCardFeed = false;
        }
    }
    /// <summary>
    /// pTime is appended after the coloured ticket count. An empty string gives a label with no
    /// time.
    /// </summary>
    private void UpdateTextsUi(string pTime) {
        txtTimeTickets.text = "<color=yellow>Stone Tickets " + tickets + "/" + tickets_max + "</color>" + (pTime);
    }

    private void UpdateCardTexts() {
        txtSelectedCards.text = "Selected " + listselected.Count + "/" + max_cards_select;
    }
    /// <summary>
    /// Public entry point, so a button or another script can start the stone-state request.
    /// </summary>
    public void GetStonesData() {
        StartCoroutine(GetStonesDataFeed());
    }

    /// <summary>
    /// Gets stone state. A network error goes to OnHostError. Otherwise the reply's "error" key
    /// carries the status, with "success" as the only status that goes on. A reply without that key
    /// does nothing.
    /// </summary>
    IEnumerator GetStonesDataFeed() {

        string host = "/secure_api/events/darkdragon/feed/dk_tombdata.php";
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passParentCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        // The spinner is removed before the reply is handled, so it is gone on every path,
        // including errors.
        FMessageBox.mb.EndSpinner(ob_spinner);
        bool isSuccss = false;
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        } else {
            string result = www1.downloadHandler.text;
            JsonData jsonData = null;
            try {
                jsonData = JsonMapper.ToObject(result);
                if (FMessageBox.mb.JsonDataContainsKey(jsonData, "error")) {
                    string error = (string)jsonData["error"];
                    switch (error) {
                        case "invaild_user": {
                            GameOffManage.gamemanage.OnLoginInvaild(result);
                        }
                        break;
                        case "no_access": {
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passParentCanvas, null);
                        }
                        break;
                        // After the box closes, the screen returns to sceneDarkDragon only when
                        // s_control is "1"; any other value keeps the player here.
                        case "server_error": {
                            string serror_title = jsonData["s_title"].ToString();
                            string serror_body = jsonData["s_text"].ToString();
                            string s_control = jsonData["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(serror_title, serror_body, passParentCanvas, (a) => {
                                if (s_control.Equals("1")) {
                                    switchScene.OpenScene("sceneDarkDragon");
                                }
                            });
                        }
                        break;
                        case "success": {
                            isSuccss = true;
                        }
                        break;
                        // Any status not listed sends the player back to sceneDarkDragon once the
                        // box is closed.
                        default: {
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passParentCanvas, (a) => {
                                switchScene.OpenScene("sceneDarkDragon");
                            });
                        }
                        break;
                    }
                }
            } catch (Exception err) {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passParentCanvas, (a) => {
                    switchScene.OpenScene("sceneDarkDragon");
                });
                Debug.Log("expection: " + err.ToString());
            }
            if (isSuccss) {
                // settings.info1 becomes the info text, and datax carries the fragments, points
                // and tickets.
                JsonData datax = jsonData["datax"];
                JsonData settingsx = jsonData["settings"];
                string info1 = settingsx["info1"].ToString();
                txtInfo1.text = info1;
                SetDataUpdateTomb(datax);
            }
        }
    }

    /// <summary>
    /// Values are read as string concatenation and then parsed, so JSON numbers and numeric strings
    /// both work; a value that is not a number throws. time_left replaces the running countdown, so
    /// Update counts down from the server's figure.
    /// </summary>
    private void SetDataUpdateTomb(JsonData _datax) {

        int sun_frag = int.Parse(string.Empty + _datax["sun_frag"]);
        int sun_points = int.Parse(string.Empty + _datax["sun_p"]);
        int sea_frag = int.Parse(string.Empty + _datax["sea_frag"]);
        int sea_points = int.Parse(string.Empty + _datax["sea_p"]);
        int moon_frag = int.Parse(string.Empty + _datax["moon_frag"]);
        int moon_points = int.Parse(string.Empty + _datax["moon_p"]);
        long timeleft = long.Parse(_datax["time_left"].ToString());
        ticket_time = timeleft;

        defaulCountDown = long.Parse(_datax["cooldown_time"].ToString());
        tickets = int.Parse(string.Empty + _datax["tickets"]);
        tickets_max = int.Parse(string.Empty + _datax["tickets_max"]);

        UpdateTextsUi(string.Empty);
        Debug.Log("Time left: " + timeleft);

        txtMoon.text = moon_points + " Points";
        txtSun.text = sun_points + " Points";
        txtWater.text = sea_points + " Points";

        // Counts 1 to 3 choose the matching sprite and anything else shows sprite 0. The check
        // below then forces sprite 3 for any count of 3 or more; for example, 5 shows sun3 and
        // turns on EffectSun.
        switch (sun_frag) {
            case 1: {
                imgSun.sprite = sun1;
            }
            break;
            case 2: {
                imgSun.sprite = sun2;
            }
            break;
            case 3: {
                imgSun.sprite = sun3;
            }
            break;
            default: {
                imgSun.sprite = sun0;
            }
            break;
        }

        if (sun_frag >= 3)
        {
            imgSun.sprite = sun3;
            EffectSun.SetActive(true);
        }
        else {
            EffectSun.SetActive(false);
        }

        switch (sea_frag) {
            case 1: {
                imgWater.sprite = water1;
            }
            break;
            case 2: {
                imgWater.sprite = water2;
            }
            break;
            case 3: {
                imgWater.sprite = water3;
            }
            break;
            default: {
                imgWater.sprite = water0;
            }
            break;
        }

        if (sea_frag >= 3)
        {
            imgWater.sprite = water3;
            EffectSea.SetActive(true);
        }
        else {
            EffectSea.SetActive(false);
        }


        switch (moon_frag) {
            case 1: {
                imgMoon.sprite = moon1;
            }
            break;
            case 2: {
                imgMoon.sprite = moon2;
            }
            break;
            case 3: {
                imgMoon.sprite = moon3;
            }
            break;
            default: {
                imgMoon.sprite = moon0;
            }
            break;
        }

        if (moon_frag >= 3)
        {
            imgMoon.sprite = moon3;
            EffectMoon.SetActive(true);
        }
        else {
            EffectMoon.SetActive(false);
        }

        // A claim button is shown at 3 or more fragments and hidden at 0 or fewer. Counts 1 and 2
        // leave the button as it was.
        if (sun_frag >= 3) {
            btnSunClaim.gameObject.SetActive(true);
        }
        if (moon_frag >= 3) {
            btnMoonClaim.gameObject.SetActive(true);
        }
        if (sea_frag >= 3) {
            btnSeaClaim.gameObject.SetActive(true);
        }
        if (sun_frag <= 0) {
            btnSunClaim.gameObject.SetActive(false);
        }
        if (moon_frag <= 0) {
            btnMoonClaim.gameObject.SetActive(false);
        }
        if (sea_frag <= 0) {
            btnSeaClaim.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The stone is stored before the cards load, so PerformSac sends the stone from the last call
    /// to this method.
    /// </summary>
    public void ShowScene(string pStone) {
        this.x_stone = pStone;
        passCanvas.SetActive(true);
        GetDataLoadFeed();
    }

    /// <summary>
    /// Cached cards are shown from page 1 without a request, and the selection from an earlier
    /// visit is kept. The server is asked again only once listcards is empty.
    /// </summary>
    public void GetDataLoadFeed() {
        if (listcards.Count > 0) {
            current_page = 1f;
            SetUpCards();
        } else {
            StartCoroutine(GetDataFeed());
        }
    }
    /// <summary>
    /// Requests the player's cards. The same status handling as GetStonesDataFeed runs, and on
    /// success each card is built from CardManager by path and given its per-player values.
    /// </summary>
    IEnumerator GetDataFeed() {

        string host = "/secure_api/events/darkdragon/feed/dk_getcards.php";
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passParentCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        bool isSuccss = false;
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        } else {
            string result = www1.downloadHandler.text;
            JsonData jsonData = null;
            try {
                jsonData = JsonMapper.ToObject(result);
                if (FMessageBox.mb.JsonDataContainsKey(jsonData, "error")) {
                    string error = (string)jsonData["error"];
                    switch (error) {
                        case "invaild_user": {
                            GameOffManage.gamemanage.OnLoginInvaild(result);
                        }
                        break;
                        case "no_access": {
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passParentCanvas, null);
                        }
                        break;
                        case "server_error": {
                            string serror_title = jsonData["s_title"].ToString();
                            string serror_body = jsonData["s_text"].ToString();
                            string s_control = jsonData["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(serror_title, serror_body, passParentCanvas, (a) => {
                                if (s_control.Equals("1")) {
                                    switchScene.OpenScene("sceneDarkDragon");
                                }
                            });
                        }
                        break;
                        case "success": {
                            isSuccss = true;
                        }
                        break;
                        default: {
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passParentCanvas, (a) => {
                                switchScene.OpenScene("sceneDarkDragon");
                            });
                        }
                        break;
                    }
                }
            } catch (Exception err) {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passParentCanvas, (a) => {
                    switchScene.OpenScene("sceneDarkDragon");
                });
                Debug.Log("expection: " + err.ToString());
            }
            if (isSuccss) {
                JsonData datax = jsonData["datax"];
                JsonData cards = jsonData["cards"];
                int len = cards.Count;
                // After RemoveCardFromList both fields point to the same list. Without this split,
                // each new card would be added twice to that one list.
                if (listcards_fake == listcards) {
                    listcards_fake = new List<FCard>();
                }
                for (int i = 0; i < len; i++) {
                    string cardUID = cards[i]["card_uid"].ToString();
                    string card_path = cards[i]["card_path"].ToString();
                    string card_atk = cards[i]["card_atk"].ToString();
                    string card_def = cards[i]["card_def"].ToString();
                    string card_level = cards[i]["card_lvl"].ToString();
                    string card_stage = cards[i]["stage"].ToString();
                    string card_point = cards[i]["pp"].ToString();

                    // The template comes from CardManager by card_path, and its attack, defence,
                    // level, stage, UID and points are then replaced with this player's values.
                    FCard mcard = CardManager.cardManager.getFCard(card_path);
                    mcard.cardAtk = card_atk;
                    mcard.cardDef = card_def;
                    mcard.cardLevel = card_level;
                    mcard.cardStage = card_stage;
                    mcard.cardUID = cardUID;
                    mcard.cardValue = card_point;

                    // Cards are appended to both lists, so a list the filter set earlier also
                    // receives them.
                    listcards.Add(mcard);
                    listcards_fake.Add(mcard);
                }
                // The freshly loaded list starts with nothing selected.
                listselected.Clear();
                SetUpCards();
            }
        }
    }

    /// <summary>
    /// Rejects an empty selection or more than 20 cards. The UID string is built only after the
    /// player confirms, with a comma before and after each UID; for example, "a" and "b" give
    /// ",a,b,".
    /// </summary>
    public void PerformSac() {
        string x_cards = ",";
        if (listselected.Count <= 0) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Please add cards", passParentCanvas, null);
        } else if (listselected.Count > 20) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "You can only select 20 cards", passParentCanvas, null);
        } else {
            FMessageBox.mb.Show_ConfirmMessageBox("Confirm", "Are you sure?", passParentCanvas, (a) => {
                foreach (string s in listselected) {
                    x_cards += s + ",";
                }
                StartCoroutine(_performSac(x_cards));
            }, null);
        }
    }

    /// <summary>
    /// Posts the UID string and x_stone. On success it refreshes the stone state, removes each fed
    /// card locally by its id, collects each imgid for the animation, and clears the selection.
    /// </summary>
    IEnumerator _performSac(string pcards) {

        string host = "/secure_api/events/darkdragon/feed/dk_feedcards.php";
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("cards", pcards);
        form.AddField("stone", x_stone);


        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passParentCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        bool isSuccss = false;
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        } else {
            string result = www1.downloadHandler.text;
            JsonData jsonData = null;
            try {
                jsonData = JsonMapper.ToObject(result);
                if (FMessageBox.mb.JsonDataContainsKey(jsonData, "error")) {
                    string error = (string)jsonData["error"];
                    switch (error) {
                        case "invaild_user": {
                            GameOffManage.gamemanage.OnLoginInvaild(result);
                        }
                        break;
                        case "no_access": {
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passParentCanvas, null);
                        }
                        break;
                        case "server_error": {
                            string serror_title = jsonData["s_title"].ToString();
                            string serror_body = jsonData["s_text"].ToString();
                            string s_control = jsonData["s_control"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(serror_title, serror_body, passParentCanvas, (a) => {
                                if (s_control.Equals("1")) {
                                    switchScene.OpenScene("sceneDarkDragon");
                                }
                            });
                        }
                        break;
                        case "success": {
                            isSuccss = true;
                        }
                        break;
                        default: {
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passParentCanvas, (a) => {
                                switchScene.OpenScene("sceneDarkDragon");
                            });
                        }
                        break;
                    }
                }
            } catch (Exception err) {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passParentCanvas, (a) => {
                    switchScene.OpenScene("sceneDarkDragon");
                });
                Debug.Log("expection: " + err.ToString());
            }
            if (isSuccss) {

                // updating
                JsonData datax = jsonData["datax"];
                SetDataUpdateTomb(datax);
                // points is passed as text and shown unchanged on the animation's points label.
                string points = jsonData["points"].ToString();
                int frag = int.Parse(jsonData["frag"].ToString());
                JsonData cards = jsonData["cards"];
                List<string> arrayimages = new List<string>();

                for (int i = 0; i < cards.Count; i++) {
                    string x_id = cards[i]["id"].ToString();
                    string x_cardimg = cards[i]["imgid"].ToString();
                    arrayimages.Add(x_cardimg);
                    //will remove it out
                    RemoveCardFromList(x_id);
                }
                listselected.Clear();
                UpdateCardTexts();
                DoCardSacEffect(arrayimages,points,frag);
            }
        }
    }
    /// <summary>
    /// The stone comes from the caller, not from x_stone, so a claim does not need ShowScene first.
    /// </summary>
    public void PerformClaim(string pStone) {
        StartCoroutine(_performClaimStone(pStone));
    }

    /// <summary>
    /// Posts a claim for one stone. On success it reloads the stone state from the returned datax
    /// and tells the player the stone went to the giftbox.
    /// </summary>
    IEnumerator _performClaimStone(string pStone)
    {

        string host = "/secure_api/events/darkdragon/feed/dk_claim.php";
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("stone", pStone);


        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passParentCanvas);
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
            string result = www1.downloadHandler.text;
            JsonData jsonData = null;
            try
            {
                jsonData = JsonMapper.ToObject(result);
                if (FMessageBox.mb.JsonDataContainsKey(jsonData, "error"))
                {
                    string error = (string)jsonData["error"];
                    switch (error)
                    {
                        case "invaild_user":
                            {
                                GameOffManage.gamemanage.OnLoginInvaild(result);
                            }
                            break;
                        case "no_access":
                            {
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passParentCanvas, null);
                            }
                            break;
                        case "server_error":
                            {
                                string serror_title = jsonData["s_title"].ToString();
                                string serror_body = jsonData["s_text"].ToString();
                                string s_control = jsonData["s_control"].ToString();

                                FMessageBox.mb.Show_MessageBoxInfo(serror_title, serror_body, passParentCanvas, (a) =>
                                {
                                    if (s_control.Equals("1"))
                                    {
                                        switchScene.OpenScene("sceneDarkDragon");
                                    }
                                });
                            }
                            break;
                        case "success":
                            {
                                isSuccss = true;
                            }
                            break;
                        default:
                            {
                                FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passParentCanvas, (a) =>
                                {
                                    switchScene.OpenScene("sceneDarkDragon");
                                });
                            }
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passParentCanvas, (a) =>
                {
                    switchScene.OpenScene("sceneDarkDragon");
                });
                Debug.Log("expection: " + err.ToString());
            }
            if (isSuccss)
            {

                // updating
                JsonData datax = jsonData["datax"];
                SetDataUpdateTomb(datax);
                FMessageBox.mb.Show_MessageBoxInfo("Success", "Stone sent to your giftbox", passParentCanvas, null);
            }
        }
    }

    /// <summary>
    /// Selects up to 10 more shown cards per call and never goes past max_cards_select. Pages take
    /// free rows from the start of the pool, so pool order matches page order. Example: with 15
    /// selected and a fresh page, the first 5 unselected rows are added.
    /// </summary>
    public void AutoAddCards() {
        List<GameObject> items = cardRecyleDK.GetArrayObjects();
        int max_x_auto = 10;
        int x_count = 0;
        foreach (GameObject ob in items) {
            if (x_count >= max_x_auto) {
                break;
            }
            if (listselected.Count >= max_cards_select) {
                break;
            }
            // Only rows on the current page are active; freed rows are inactive and are skipped.
            if (ob.activeInHierarchy) {
                GameObject tick = ob.transform.Find("Tick").gameObject;
                Button btnSelect = ob.transform.Find("ButtonSelect").GetComponent<Button>();
                Button btnUnSelect = ob.transform.Find("ButtonUnSelect").GetComponent<Button>();
                CardInfoDataDk cc = ob.GetComponent<CardInfoDataDk>();

                // "0" marks a pooled row with no card, and rows whose card is already chosen are
                // not counted toward the 10.
                if (cc.card_uid.Equals("0")) {
                    continue;
                }
                if (GetSelected(cc.card_uid)) {
                    continue;
                }

                x_count++;
                listselected.Add(cc.card_uid);
                btnSelect.gameObject.SetActive(false);
                btnUnSelect.gameObject.SetActive(true);
                tick.SetActive(true);
            }
        }
        UpdateCardTexts();
    }

    /// <summary>
    /// The filter always starts from the full listcards. Its result becomes the paged list and
    /// paging returns to page 1.
    /// </summary>
    public void ShowFilter() {
        FMessageBox.mb.ShowFilterScene(passParentCanvas, listcards, (list) => {
            listcards_fake = list;
            current_page = 1f;
            SetUpCards();
        });
    }

    public void CloseScene() {
        passCanvas.SetActive(false);
    }

    /// <summary>
    /// Example: with 3 pages and the current page 3, it returns early. With an empty list there are
    /// 0 pages and page 1 already returns.
    /// </summary>
    public void Next() {
        if (current_page >= pages) {
            return;
        }
        current_page++;

        if (current_page >= pages) {
            current_page = pages;
        }
        if (current_page <= 0) {
            current_page = 1;
        }
 
        SetUpCards();
    }

    /// <summary>
    /// Stops at page 1, and the clamp keeps the page from going below 1.
    /// </summary>
    public void Back() {
        if (current_page == 1) {
            return;
        }
        current_page--;

        if (current_page <= 0) {
            current_page = 1;
        }
        SetUpCards();
    }

    private void SetUpCards() {
        StartCoroutine(SetUpCardsx());
    }
    /// <summary>
    /// Example: 60 cards give 60/25 = 2.4, which rounds up to 3 pages. Page 3 covers indexes 50 to
    /// 74, and the loop ends at index 60 when reading past the end throws. An empty list gives
    /// "Page: 1/0" and no rows.
    /// </summary>
    IEnumerator SetUpCardsx() {
        GameObject loadx = FMessageBox.mb.ShowSpinner(passParentCanvas);
        float p = ((float)listcards_fake.Count / (float)cards_per_page);
        this.pages = (int)Math.Ceiling(p);
        float cur_p = ((current_page - 1) * cards_per_page);
        int from_ = (int)cur_p;
        int to_ = from_ + (int)cards_per_page;
        txtPage.text = "Page: " + current_page + "/" + pages;
        // Every row is freed first, so GetCard hands out rows from the start of the pool in page
        // order.
        cardRecyleDK.SetObjectsInActive();
        for (int i = from_; i < to_; i++) {

            FCard c1 = null;
            try {
                c1 = listcards_fake[i];
            } catch (Exception err) {
                Debug.Log("err: " + err.Message);
                break;
            }

            GameObject ob = cardRecyleDK.GetCard();
            if (ob != null) {
                Button mbutton = ob.GetComponent<Button>();
                Text txtRarity = ob.transform.Find("TextElement").GetComponent<Text>();
                Text txtLevel = ob.transform.Find("TextLvl").GetComponent<Text>();
                Text txtStage = ob.transform.Find("TextStage").GetComponent<Text>();
                Text txtPoints = ob.transform.Find("TextPoints").GetComponent<Text>();
                GameObject tick = ob.transform.Find("Tick").gameObject;
                Image mImage = ob.GetComponent<Image>();
                Button btnSelect = ob.transform.Find("ButtonSelect").GetComponent<Button>();
                Button btnUnSelect = ob.transform.Find("ButtonUnSelect").GetComponent<Button>();

                // Rows are reused, so texts, sprite and buttons are reset before the new card is
                // written.
                txtRarity.text = string.Empty;
                txtLevel.text = string.Empty;
                txtStage.text = string.Empty;
                txtPoints.text = string.Empty;
                mImage.sprite = null;

                btnSelect.gameObject.SetActive(false);
                btnUnSelect.gameObject.SetActive(false);
                tick.SetActive(false);

                // The tick and buttons come from listselected, so selections survive paging and
                // filtering.
                if (GetSelected(c1.cardUID)) {
                    tick.SetActive(true);
                    btnUnSelect.gameObject.SetActive(true);
                } else {
                    btnSelect.gameObject.SetActive(true);
                }

                mImage.sprite = CardManager.cardManager.getFCardSpriteThumbnail(c1.cardId);
                txtRarity.text = c1.cardRareType.ToUpper();
                txtLevel.text = "Lv." + c1.cardLevel;
                txtStage.text = "S" + c1.cardStage;
                txtPoints.text = "+" + c1.cardValue;

                CardInfoDataDk cc = ob.GetComponent<CardInfoDataDk>();
                cc.card_uid = c1.cardUID;

                ob.transform.SetParent(scrollBody.transform, false);
                ob.SetActive(true);
                // Old listeners are removed because the row may have shown another card; otherwise
                // its earlier handlers would also fire.
                btnSelect.onClick.RemoveAllListeners();
                btnUnSelect.onClick.RemoveAllListeners();
                // c1 is declared inside the loop, so each lambda keeps its own card.
                btnSelect.onClick.AddListener(() => { OnCardSelected(c1.cardUID, tick, btnSelect, btnUnSelect); });
                btnUnSelect.onClick.AddListener(() => { OnCardUnSelect(c1.cardUID, tick, btnSelect, btnUnSelect); });
            }

        }
        // All rows are built before this point. The spinner is removed one frame later.
        yield return null;
        FMessageBox.mb.EndSpinner(loadx);
    }

    /// <summary>
    /// Linear search of at most max_cards_select UIDs.
    /// </summary>
    private bool GetSelected(string pid) {
        foreach(string s in listselected) {
            if (s.Equals(pid)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Removes only the first match, and the loop stops right after changing the list.
    /// </summary>
    private void RemoveSelected(string pid) {
        for (int i = 0; i < listselected.Count; i++) {
            string s = listselected[i];
            if (s.Equals(pid)) {
                listselected.Remove(s);
                break;
            }
        }
        UpdateCardTexts();
    }

    /// <summary>
    /// Removes the first card with this UID and makes the paged list the full list, which drops any
    /// filter in use.
    /// </summary>
    private void RemoveCardFromList(string pid) {
        for (int i = 0; i < listcards.Count; i++) {
            FCard c = listcards[i];
            if (c.cardUID.Equals(pid)) {
                listcards.Remove(c);
                listcards_fake = listcards;
                break;
            }
        }
    }

    private void ClearSelectList() {
        listselected.Clear();
        UpdateCardTexts();
    }
    /// <summary>
    /// There is no duplicate check here. Once pressed, the select button is hidden, and rows for
    /// cards already selected only show the unselect button.
    /// </summary>
    private void OnCardSelected(string pid, GameObject pTick, Button pSelect, Button pUnSelect) {

        if (listselected.Count >= max_cards_select) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Max allowed cards selected", passParentCanvas, null);
            return;
        }

        listselected.Add(pid);
        pTick.SetActive(true);
        pSelect.gameObject.SetActive(false);
        pUnSelect.gameObject.SetActive(true);
        UpdateCardTexts();
    }

    private void OnCardUnSelect(string pid, GameObject pTick, Button pSelect, Button pUnSelect) {
        RemoveSelected(pid);
        pTick.SetActive(false);
        pUnSelect.gameObject.SetActive(false);
        pSelect.gameObject.SetActive(true);
        UpdateCardTexts();
    }

    /// <summary>
    /// The panel is hidden first so the animation plays over the parent canvas alone.
    /// </summary>
    public void DoCardSacEffect(List<string> arrayx,string _points,int xfrag) {
        passCanvas.SetActive(false);
        StartCoroutine(DoEffectsSacrifice(arrayx,_points,xfrag));
    }

    /// <summary>
    /// Each fed card is cloned at start_point. The list is reversed so the last returned card moves
    /// first. Every 0.2 s one card tweens to end_point over 0.4 s, punches the tomb and is
    /// destroyed. Example: 5 cards start at 0.2 to 1.0 s, the last lands near 1.4 s, and the whole
    /// effect is destroyed about 3 s after the points begin to grow.
    /// </summary>
    IEnumerator DoEffectsSacrifice(List<string> list_cards,string _points,int xfrag) {
        yield return null;

        GameObject ob = Instantiate(sceneFeedEffect);
        ob.transform.SetParent(passParentCanvas.transform,false);

        GameObject rowSacDesign = ob.transform.Find("content/card_holder/rowSacDesign").gameObject;
        rowSacDesign.SetActive(false);
        GameObject card_holer = ob.transform.Find("content/card_holder").gameObject;
        GameObject start_point = ob.transform.Find("content/card_holder/start_point").gameObject;
        GameObject end_point = ob.transform.Find("content/card_holder/end_point").gameObject;
        GameObject points_ob = ob.transform.Find("content/points").gameObject;
        Image img_tomb = ob.transform.Find("content/tomb").GetComponent<Image>();
        Image img_aura = ob.transform.Find("content/aura").GetComponent<Image>();
        Text txtP = points_ob.transform.Find("Text").GetComponent<Text>();
        txtP.text = _points;
        // Shrinks the points label at once so it can grow into view after the cards.
        points_ob.transform.DOScale(0f, 0.001f);

        // A stone outside these three leaves the tomb sprite and aura colour from the template.
        switch (x_stone) {
            case "sun": {
                    img_tomb.sprite = sun0;
                    img_aura.color = Color.white;
                }
                break;
            case "moon": {
                    img_tomb.sprite = moon0;
                    Color neoColor;
                    neoColor = new Color();
                    ColorUtility.TryParseHtmlString("#0095FFFF", out neoColor);
                    img_aura.color = neoColor;
                }
                break;
            case "sea": {
                    img_tomb.sprite = water0;
                    Color neoColor;
                    neoColor = new Color();
                    ColorUtility.TryParseHtmlString("#0055FFFF", out neoColor);
                    img_aura.color = neoColor;
                }
                break;
        }

        List<GameObject> arrayobs = new List<GameObject>();
        foreach (string card_img in list_cards) 
        {
            GameObject c = Instantiate(rowSacDesign);
            Image pimg = c.GetComponent<Image>();
            pimg.sprite = CardManager.cardManager.getFCardSpriteThumbnail(card_img);
            c.SetActive(true);
            c.transform.SetParent(card_holer.transform,false);
            c.transform.localPosition = start_point.transform.localPosition;
            arrayobs.Add(c);
        }
        ob.SetActive(true);
        // Reverse changes only the order of launch; every clone is already placed at start_point.
        arrayobs.Reverse();

        float delayx = 0.4f;
        for (int i = 0; i < arrayobs.Count; i++) {
            GameObject yo = arrayobs[i];
            yield return new WaitForSeconds(0.2f);
            yo.transform.DOLocalMove(end_point.transform.localPosition, delayx).OnComplete(()=> {
                img_tomb.gameObject.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f),0.2f,10,1f);
                Destroy(yo);
            });
        }
        // Clearing the list does not stop the tweens, because each callback holds its own card.
        arrayobs.Clear();

        yield return new WaitForSeconds(0.2f);
        // The points grow to 1.1 over 0.3 s, and the label stays on screen for the 3 s before the
        // effect is destroyed.
        points_ob.transform.DOScale(1.1f, 0.3f);
        yield return new WaitForSeconds(3f);
        Destroy(ob);

    }
}
