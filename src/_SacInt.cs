/*
 * Runs a screen where the player picks one target card and up to ten other cards to consume into
 * it, shows the coin cost and the target's XP progress, and sends the consume request to the
 * server. Start builds ten selection slots and loads the coin balance from the server. Picking
 * cards goes through a shared pop-up: the static action_mode and ScreenTitle are set before it
 * opens, and the pop-up calls back into AddTargetCard or AddCard. StartConsume checks the
 * selection and asks for confirmation before DoConsume runs. A successful reply rewrites the
 * target card's stats, plays an effect for the consumed cards and empties every slot. Tutorial
 * steps 1 to 4 are reported along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class _SacInt : MonoBehaviour {
    /// <summary>
    /// Pop-up mode shared through a static: 1 while choosing cards to consume
    /// (ShowSelectionScreen), 2 while choosing the target (ShowSelectionScreenTaregt).
    /// </summary>
    [NonSerialized] public static int action_mode = 1;
    public GameObject SacSelectCardPrefab;
    public Transform SacGridView;
    /// <summary>
    /// When set, AddCard closes the pop-up after each pick and scrolls the container to the bottom.
    /// </summary>
    public static bool isTutoiral;
    public GameObject passCanvasObject;
    public ScrollRect pContainerScrollRect;
    public GameObject sceneEffect;
    public GameObject sceneSettings;
    public GameObject PopUpScreen;

    /// <summary>
    /// Current target card, or null until one is chosen. Consuming, opening the consume pop-up and
    /// showing progress all check it first.
    /// </summary>
    public FCard targetCard;
    public Image targetCardImage;

    public TextMeshProUGUI textCardName;
    public TextMeshProUGUI textCardLevel;
    public TextMeshProUGUI textCardXp;
    public TextMeshProUGUI textCardAttack;
    public TextMeshProUGUI textCardDefense;
    public TextMeshProUGUI textCardSkillLevel;
    public TextMeshProUGUI textCardElement;
    /// <summary>
    /// Static title that is swapped together with action_mode before the pop-up is shown.
    /// </summary>
    [NonSerialized] public static string ScreenTitle = "Select cards to consume";
    [NonSerialized] public static bool isDataLoaded;
    public TextMeshProUGUI textCoins;

    public Image imgProgress;
    /// <summary>
    /// The ten slot objects made in Start. Each carries a _SacCardData, and the slots are reused
    /// rather than destroyed.
    /// </summary>
    private readonly List<GameObject> listItems = new List<GameObject>();
    /// <summary>
    /// Path ids of the cards sent in the last consume request, gathered by DoConsume and passed to
    /// the effect.
    /// </summary>
    private readonly List<string> arrayEat = new List<string>();
    private bool isMax;
    private ulong coins;
    /// <summary>
    /// Cost of the current selection, which is targetPrice times the number of filled slots.
    /// </summary>
    private ulong coins_needed;
    private string target_id = string.Empty;
    /// <summary>
    /// Coin cost of each consumed card, parsed from the target card's cardValue.
    /// </summary>
    private int targetPrice;
    private float cur_xp;
    private float needed_xp;
    private Sprite defaultSprite;
    public GameObject[] arraySettings;
    private _TutManager _tutorial;

    /// <summary>
    /// The required references are checked up front so that a missing one fails at load, not in the
    /// middle of a request.
    /// </summary>
    private void Start() {
        if (sceneEffect == null) {
            throw new Exception("sceneEffect can't be null");
        }

        if (imgProgress == null) {
            throw new Exception("imgProgress can't be null");
        }

        if (textCoins == null) {
            throw new Exception("textCoins can't be null");
        }

        if (passCanvasObject == null) {
            throw new Exception("passCanvasObject can't be null");
        }

        if (PopUpScreen == null) {
            throw new Exception("PopUpScreen can't be null");
        }

        // Sprite used when a card has no thumbnail. A missing sprite stops start-up, because
        // AddTargetCard depends on it.
        defaultSprite = Resources.Load<Sprite>(string.Empty + CardManager.EmptyCardPath);
        if (defaultSprite == null) {
            throw new Exception("defaultSprite is null");
        }

        var max_cards = 10;
        // The tutorial component is added before AddTargetCard can run below, because that call
        // reports a tutorial step through _tutorial.
        _tutorial = gameObject.AddComponent(typeof(_TutManager)) as _TutManager;
        // Builds ten slots. Both the empty and the filled button of each slot open the consume
        // pop-up, so a filled slot is changed through the pop-up as well.
        for (var i = 0; i < max_cards; i++) {
            var newObj = Instantiate(SacSelectCardPrefab);
            newObj.SetActive(true);

            var btnAdd = newObj.transform.Find("ButtonAdd").GetComponent<Button>();
            var btnAdded = newObj.transform.Find("ButtonAdded").GetComponent<Button>();

            btnAdd.onClick.AddListener(() => {
                ShowSelectionScreen();
            });
            btnAdded.onClick.AddListener(() => {
                ShowSelectionScreen();
            });
            newObj.transform.SetParent(SacGridView, false);

            listItems.Add(newObj);
        }
        isDataLoaded = false;

        // A card preselected elsewhere becomes the target at once. It is then cleared so the next
        // visit does not pick it up again.
        if (CardManager.SelectedEnshirCard != null) {
            AddTargetCard(CardManager.SelectedEnshirCard, false);
            CardManager.SelectedEnshirCard = null;
        }

        // Shows the cost and progress with zero coins until GetCoinsFromServer returns and calls
        // UpdateUiTexts again.
        UpdateUiTexts();
        ProcessSettings();
        StartCoroutine(GetCoinsFromServer());
        CheckTutorialSteps(1);
    }

    /// <summary>
    /// Does nothing while the current tutorial task is "0". For "sacrifice" the given step is
    /// passed through. For any other task it becomes 0, except "evolve", which becomes 1; for
    /// example, step 3 during "evolve" is sent as 1.
    /// </summary>
    private void CheckTutorialSteps(int step) {
        var curTask = FastLinks.fastLink.tutorial.GetCurrentTask();
        if (!curTask.Equals("0")) {
            if (!curTask.Equals("sacrifice")) {
                step = 0;
            }

            if (curTask.Equals("evolve")) {
                step = 1;
            }

            _tutorial.DoTask(curTask, step);
        }
    }

    /// <summary>
    /// Wires each settings row's switch button to flip the PlayerPrefs value named by the row's
    /// "id" text.
    /// </summary>
    private void ProcessSettings() {
        foreach (var item in arraySettings) {
            var btnOn = item.transform.Find("ButtonOn").GetComponent<Button>();
            var btnOff = item.transform.Find("ButtonOff").GetComponent<Button>();
            var buttonSwitch = item.transform.Find("ButtonSwitch").GetComponent<Button>();
            var txtId = item.transform.Find("id").GetComponent<Text>();

            buttonSwitch.onClick.AddListener(delegate() { OnSettingsChange(true, txtId.text); });
        }
    }

    /// <summary>
    /// Toggles the stored value between 0 and 1, with a missing key counted as 0, then redraws
    /// every row.
    /// </summary>
    private void OnSettingsChange(bool isOnOff, string pid) {
        Debug.Log("settings");
        var setting = PlayerPrefs.GetInt(string.Empty + pid, 0);
        if (setting == 1)
            PlayerPrefs.SetInt(string.Empty + pid, 0);
        else
            PlayerPrefs.SetInt(string.Empty + pid, 1);
        UpdateSettingsUi();
    }

    /// <summary>
    /// A stored 1 shows ButtonOff and anything else shows ButtonOn. Both buttons are hidden first,
    /// so exactly one stays visible.
    /// </summary>
    private void UpdateSettingsUi() {
        foreach (var item in arraySettings) {
            var btnOn = item.transform.Find("ButtonOn").GetComponent<Button>();
            var btnOff = item.transform.Find("ButtonOff").GetComponent<Button>();
            var txtId = item.transform.Find("id").GetComponent<Text>();

            btnOn.gameObject.SetActive(false);
            btnOff.gameObject.SetActive(false);

            var setting = PlayerPrefs.GetInt(string.Empty + txtId.text, 0);
            if (setting == 1) {
                btnOn.gameObject.SetActive(false);
                btnOff.gameObject.SetActive(true);
            } else {
                btnOn.gameObject.SetActive(true);
                btnOff.gameObject.SetActive(false);
            }
        }
    }

    public void ShowSettings() {
        FMessageBox.mb.doAnimateScaleUp(sceneSettings);
        UpdateSettingsUi();
    }

    public void HideSettings() {
        sceneSettings.SetActive(false);
    }

    #region Get Coins

    /// <summary>
    /// Fetches the player's coin balance. Even the success case arrives under the "error" key with
    /// the value "success", so a reply without that key changes nothing.
    /// </summary>
    public IEnumerator GetCoinsFromServer() {
        var errorInvaildUser = "invaild_user";
        var errorNoAccess = "no_access";
        var successSuccess = "success";
        var host = "/secure_api/view_currency.php?";

        var uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        var token = FastDataManager.fastData.SESSION;

        var pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token;

        var ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);
        var www = UnityWebRequest.Get(pUrl);
        www.timeout = PlayerStatus.TIMEOUT;
        // The spinner is closed as soon as the request finishes, before the error check, so it
        // never stays on screen.
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;
        // A transport failure is handed to the game-wide host error handler and the coroutine ends
        // without parsing.
        if (www.isError) {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try {
            mData = JsonMapper.ToObject(www.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                var error = (string) mData["error"];
                if (error.Equals(errorInvaildUser)) {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                } else if (error.Equals(errorNoAccess)) {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle,
                        DataErrors.dataError.ErrorNoAccessBody,
                        passCanvasObject, null);
                } else if (error.Equals(successSuccess)) {
                    var strCoins = mData["coins"].ToString();

                    // ulong.Parse throws on a missing or negative value, and the catch below turns
                    // that into the host error box.
                    coins = ulong.Parse(strCoins);
                    UpdateUiTexts();
                } else {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                        DataErrors.dataError.ErrorHostBody,
                        passCanvasObject, null);
                }
            }
        } catch (Exception e) {
            FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                DataErrors.dataError.ErrorHostBody,
                passCanvasObject, null);
            Debug.Log("failed to parse json: " + e);
        }
    }

    /// <summary>
    /// Recomputes the cost and the progress bar. For example, a target priced at 50 with three
    /// filled slots gives coins_needed 150, shown as "Coins: 150/balance".
    /// </summary>
    private void UpdateUiTexts() {
        var count = SelectedCardsCount();
        coins_needed = (ulong) targetPrice * (ulong) count;
        textCoins.text = "Coins: <color=#ffffff>" + coins_needed + "</color>/" + coins;

        var prog = cur_xp / needed_xp;
        // With no target the bar stays empty, whatever XP values remain from earlier.
        if (targetCard == null) {
            imgProgress.fillAmount = 0;
        } else {
            imgProgress.fillAmount = prog;
        }

        // A max-level target always shows a full bar and "MAX", overriding the ratio above.
        if (isMax) {
            imgProgress.fillAmount = 1;
            textCardXp.text = "MAX";
        }
    }

    /// <summary>
    /// Checks the selection before the server is called: a target must be set and at least one slot
    /// must be filled. Only the confirmation callback starts DoConsume.
    /// </summary>
    public void StartConsume() {
        if (targetCard == null) {
            FMessageBox.mb.Show_MessageBoxInfo("Select Target", "Please select a target card",
                passCanvasObject, null);
            return;
        }

        arrayEat.Clear();
        // The target id is fixed here, so DoConsume uses the card that was confirmed.
        target_id = targetCard.cardUID;
        // Set to true once any filled slot is found. A false value after the loop means every slot
        // is empty.
        var allEmpty = false;

        for (var i = 0; i < listItems.Count; i++) {
            var data = listItems[i].transform.GetComponent<_SacCardData>();
            if (!data.isEmpty) {
                allEmpty = true;
                break;
            }
        }

        if (!allEmpty) {
            FMessageBox.mb.Show_MessageBoxInfo("Select Cards", "Please select cards to consume",
                passCanvasObject, null);
            return;
        }

        FMessageBox.mb.Show_ConfirmMessageBox("Confirm",
            "Are you sure you want to <color=red> consume </color> these cards? this can't be undone",
            passCanvasObject.gameObject, delegate { StartCoroutine(DoConsume()); }, null);
    }

    /// <summary>
    /// Sends the consume request and applies the reply. Each known error code shows its own message
    /// box, and any parse or lookup failure falls into the catch and shows the host error box.
    /// </summary>
    public IEnumerator DoConsume() {
        var errorInvaildUser = "invaild_user";
        var errorNoAccess = "no_access";
        var errorInvaildCardIDS = "invaild_card_ids";
        var errorCardMax = "card_max_level";
        var errorServer = "server_error";
        var errorLocked = "card_is_locked";
        var errorFailConsume = "fail_consume";
        var errorInvaildTarget = "invaild_target_card";
        var successSuccess = "success";

        var uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        var token = FastDataManager.fastData.SESSION;
        var host =
            "/secure_api/cards/sac/action_consume_sacrifice.php?";
        // Filled slots are joined onto a string that already starts with a comma. For example, ids
        // a and b give ",,a,b".
        var array_ids = ",";
        for (var i = 0; i < listItems.Count; i++) {
            var data = listItems[i].transform.GetComponent<_SacCardData>();
            // A slot that holds the target card itself is left out of the request and out of the
            // effect.
            if (data.card_uid == target_id) continue;
            if (!data.isEmpty) {
                array_ids = array_ids + "," + data.card_uid;
                arrayEat.Add(data.card_pathid);
            }
        }

        var pUrl = FastLinks.fastLink.HOST + host + "userid=" + uid + "&token=" + token + "&card_ids=" +
                   array_ids + "&target_card_id=" + target_id;

        var ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);
        var www = UnityWebRequest.Get(pUrl);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;
        if (www.isError) {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }

        try {
            mData = JsonMapper.ToObject(www.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                var error = (string) mData["error"];
                if (error.Equals(errorInvaildUser)) {
                    GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                } else if (error.Equals(errorServer)) {
                    // The server supplies the title and body shown for this error.
                    var s_title = mData["s_title"].ToString();
                    var s_text = mData["s_text"].ToString();

                    FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text,
                        passCanvasObject, null);
                } else if (error.Equals(errorInvaildTarget)) {
                    FMessageBox.mb.Show_MessageBoxInfo("Target Invalid", "Please select a valid target card",
                        passCanvasObject, null);
                } else if (error.Equals(errorFailConsume)) {
                    FMessageBox.mb.Show_MessageBoxInfo("Failed",
                        "There was a problem trying to sacrifice the cards, please try again",
                        passCanvasObject, null);
                } else if (error.Equals(errorLocked)) {
                    FMessageBox.mb.Show_MessageBoxInfo("Card Protected",
                        "Please remove protection to able to use this card here",
                        passCanvasObject, null);
                } else if (error.Equals(errorCardMax)) {
                    FMessageBox.mb.Show_MessageBoxInfo("Card Level",
                        "This card has reached the maximum level, please select another card.",
                        passCanvasObject, null);
                } else if (error.Equals(errorNoAccess)) {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle,
                        DataErrors.dataError.ErrorNoAccessBody,
                        passCanvasObject, null);
                } else if (error.Equals(errorInvaildCardIDS)) {
                    FMessageBox.mb.Show_MessageBoxDanger("Select Cards",
                        "Please select cards to consume, reload if you face this error multiple times",
                        passCanvasObject, null);
                } else if (error.Equals(successSuccess)) {
                    // On success the reply's values are written into the target card object, and
                    // it is then shown again through AddTargetCard.
                    Debug.Log("success");
                    isDataLoaded = false;
                    isMax = false;

                    var new_atk = mData["new_atk"].ToString();
                    var new_def = mData["new_def"].ToString();

                    var new_cur_xp = mData["new_cur_xp"].ToString();
                    var new_needed_xp = mData["new_needed_xp"].ToString();
                    var card_val = mData["card_value"].ToString();
                    var new_level = mData["new_level"].ToString();

                    var new_skill_lvl = mData["new_skill_lvl"].ToString();

                    var is_level_up = mData["is_level_up"].ToString();
                    var info = mData["info"].ToString();
                    var new_coins = mData["new_coins"].ToString();
                    // The balance comes back from the server rather than being reduced locally by
                    // coins_needed.
                    coins = ulong.Parse(new_coins);

                    // A level of "max", in any letter case, marks the target as maxed.
                    if (new_level.ToLower() == "max") isMax = true;

                    targetCard.cardAtk = new_atk;
                    targetCard.cardDef = new_def;

                    targetCard.cardCurXp = new_cur_xp;
                    targetCard.cardNeededXp = new_needed_xp;
                    targetCard.cardValue = card_val;
                    targetCard.cardLevel = new_level;
                    targetCard.cardSkillLevel = new_skill_lvl;

                    var is_skill_level_up = mData["is_skill_level_up"].ToString();
                    if (is_level_up == "true") {
                        // Passing true skips tutorial step 2, which is only reported when a target
                        // is picked by hand. AddTargetCard also reparses the price and XP from the
                        // updated fields.
                        AddTargetCard(targetCard, true);
                        UpdateUiTexts();
                    } else {
                        AddTargetCard(targetCard, true);
                        UpdateUiTexts();
                    }

                    if (arrayEat.Count <= 0) {
                        Debug.Log("empty arrayEat");
                    } else {
                        // The effect gets the consumed cards' path ids, the target's card id and
                        // the server's info text.
                        Show_Efftect(arrayEat, targetCard.cardId, info);
                    }

                    // Slots are emptied only after arrayEat has been handed to the effect, so the
                    // effect still receives the ids.
                    RemoveAllCards();
                    UpdateUiTexts();
                } else {
                    FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                        DataErrors.dataError.ErrorHostBody,
                        passCanvasObject, null);
                }
            }
        } catch (Exception e) {
            FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                DataErrors.dataError.ErrorHostBody,
                passCanvasObject, null);
            Debug.Log("failed to parse json: " + e);
        }
    }

    #endregion

    #region UI Controls

    #region Target Card

    /// <summary>
    /// Makes pCard the target and fills in every stat label. The numeric fields are parsed from the
    /// card's strings, so a non-numeric cardValue, cardCurXp or cardNeededXp throws here.
    /// </summary>
    public void AddTargetCard(FCard pCard, bool isServer) {
        // Reset first so that a previous maxed target does not carry over.
        isMax = false;
        targetCard = pCard;

        var pCardUI = CardManager.cardManager.getFCardSpriteThumbnail(pCard.cardId);
        // Falls back to the empty-card sprite when no thumbnail exists.
        targetCardImage.sprite = pCardUI == null ? defaultSprite : pCardUI;

        textCardXp.text = "XP " + pCard.cardCurXp + "/" + pCard.cardNeededXp;
        textCardName.text = pCard.cardName;
        textCardLevel.text = "Card Level: " + pCard.cardLevel + "/" + pCard.cardMaxLevel;
        textCardAttack.text = "Attack: " + pCard.cardAtk;
        textCardDefense.text = "Defense: " + pCard.cardDef;
        textCardSkillLevel.text = "Skill Level: " + pCard.cardSkillLevel + "/10";
        textCardElement.text = "Element: " + pCard.cardType.ToUpper() + " (" + pCard.cardRareType.ToUpper() + ")";

        if (pCard.cardLevel.ToLower() == "max") isMax = true;
        targetPrice = int.Parse(pCard.cardValue);
        cur_xp = float.Parse(pCard.cardCurXp);
        needed_xp = float.Parse(pCard.cardNeededXp);
        Debug.Log("target price: " + pCard.cardValue);
        UpdateUiTexts();
        // Closes the pop-up and scrolls to the bottom even when the call comes from a server reply
        // and no pop-up is open.
        ClosePopUpTarget();

        if (!isServer) {
            CheckTutorialSteps(2);
        }
    }

    #endregion

    #region Add Card

    /// <summary>
    /// Puts the card into the first empty slot and returns true, or returns false when all ten
    /// slots are full. It does not check for duplicates; CheckCardInList and isTargetCard are there
    /// for that.
    /// </summary>
    public bool AddCard(string pCard_UID, string pCardImgId) {
        for (var i = 0; i < listItems.Count; i++) {
            var data = listItems[i].transform.GetComponent<_SacCardData>();
            if (!data.isEmpty) continue;
            var pCardImage = listItems[i].transform.Find("CardImage").GetComponent<Image>();
            var btnAdd = listItems[i].transform.Find("ButtonAdd").GetComponent<Button>();
            var btnAdded = listItems[i].transform.Find("ButtonAdded").GetComponent<Button>();

            btnAdded.gameObject.SetActive(true);
            btnAdd.gameObject.SetActive(false);

            // The card is looked up by its path id, and its thumbnail by the resulting cardId.
            var card = CardManager.cardManager.getFCard(pCardImgId);

            data.card_uid = pCard_UID;
            data.card_pathid = pCardImgId;

            var pUI = CardManager.cardManager.getFCardSpriteThumbnail(card.cardId);
            data.UpdateCard(pUI);

            data.isEmpty = false;
            UpdateUiTexts();

            if (isTutoiral) {
                ClosePopUp();
                // A normalized position of 0 is the bottom of the scroll view, reached over 0.6
                // seconds.
                if (pContainerScrollRect != null) pContainerScrollRect.DOVerticalNormalizedPos(0, 0.6f);
            }

            return true;
        }

        return false;
    }

    public bool isTargetCard(string puid) {
        if (targetCard != null && targetCard.cardUID.Equals(puid))
            return true;
        return false;
    }

    /// <summary>
    /// Compares slot uids only, so a slot emptied by RemoveCard or RemoveAllCards holds an empty
    /// uid and matches an empty string.
    /// </summary>
    public bool CheckCardInList(string pCardUID) {
        for (var i = 0; i < listItems.Count; i++) {
            var data = listItems[i].transform.GetComponent<_SacCardData>();
            if (data.card_uid == pCardUID) {
                return true;
            }
        }

        return false;
    }

    public int SelectedCardsCount() {
        var count = 0;
        for (var i = 0; i < listItems.Count; i++) {
            var data = listItems[i].transform.GetComponent<_SacCardData>();
            if (data.isEmpty) continue;
            count++;
        }

        return count;
    }

    #endregion

    #region Remove Card

    /// <summary>
    /// Empties only the first filled slot holding this uid and then stops.
    /// </summary>
    public void RemoveCard(string pCard_UID) {
        for (var i = 0; i < listItems.Count; i++) {
            var data = listItems[i].transform.GetComponent<_SacCardData>();
            if (data.card_uid != pCard_UID) continue;
            if (data.isEmpty) continue;
            var btnAdd = listItems[i].transform.Find("ButtonAdd").GetComponent<Button>();
            var btnAdded = listItems[i].transform.Find("ButtonAdded").GetComponent<Button>();

            data.card_uid = string.Empty;
            data.card_pathid = string.Empty;
            data.UpdateCard(null);

            btnAdded.gameObject.SetActive(false);
            btnAdd.gameObject.SetActive(true);
            data.isEmpty = true;
            UpdateUiTexts();
            break;
        }
    }

    /// <summary>
    /// Empties every filled slot and refreshes the cost once at the end rather than once for each
    /// slot.
    /// </summary>
    private void RemoveAllCards() {
        for (var i = 0; i < listItems.Count; i++) {
            var data = listItems[i].transform.GetComponent<_SacCardData>();
            if (data.isEmpty) continue;
            var btnAdd = listItems[i].transform.Find("ButtonAdd").GetComponent<Button>();
            var btnAdded = listItems[i].transform.Find("ButtonAdded").GetComponent<Button>();

            data.card_uid = string.Empty;
            data.card_pathid = string.Empty;
            data.UpdateCard(null);

            btnAdded.gameObject.SetActive(false);
            btnAdd.gameObject.SetActive(true);
            data.isEmpty = true;
        }

        UpdateUiTexts();
    }

    #endregion

    #region PopUp Cards Selection

    /// <summary>
    /// Choosing a new target first clears the consume selection, because the cost and eligibility
    /// depend on the target.
    /// </summary>
    public void ShowSelectionScreenTaregt() {
        RemoveAllCards();
        action_mode = 2;
        ScreenTitle = "Select a target card";
        PopUpScreen.SetActive(true);
    }

    /// <summary>
    /// The consume pop-up needs a target, because the cost shown depends on its price.
    /// </summary>
    public void ShowSelectionScreen() {
        if (targetCard == null) {
            FMessageBox.mb.Show_MessageBoxInfo("Select Target", "Please select a target card first",
                passCanvasObject, null);
            return;
        }

        action_mode = 1;
        ScreenTitle = "Select cards to consume";
        PopUpScreen.SetActive(true);
    }

    public void ClosePopUpTarget() {
        PopUpScreen.SetActive(false);
        if (pContainerScrollRect != null) pContainerScrollRect.DOVerticalNormalizedPos(0, 0.6f);
    }

    /// <summary>
    /// Tutorial step 3 is reported only when at least one card was picked before closing.
    /// </summary>
    public void ClosePopUp() {
        PopUpScreen.SetActive(false);
        var count = SelectedCardsCount();
        if (count > 0) {
            CheckTutorialSteps(3);
        }
    }

    #endregion

    #endregion

    #region effect

    /// <summary>
    /// Stored "setting_animation" 1 turns animation off, and a missing key counts as 0, so
    /// animation is on. The effect object is built from the sceneEffect template and attached under
    /// the canvas.
    /// </summary>
    private void Show_Efftect(List<string> pCardIds, string targetCardID, string pInfo) {
        var sendCanAnim = true;
        var canAnim = PlayerPrefs.GetInt("setting_animation", 0);
        if (canAnim == 1) sendCanAnim = false;

        var pEffectObj = Instantiate(sceneEffect);
        pEffectObj.SetActive(true);
        var pObjEffect = pEffectObj.GetComponent<SacEffectCards>();
        // Without a SacEffectCards component the object is still shown, but it is not set up.
        if (pObjEffect != null) {
            pObjEffect.SetUp(pCardIds, targetCardID, pInfo, sendCanAnim);
        }

        pEffectObj.transform.SetParent(passCanvasObject.transform, false);
    }

    #endregion

    /// <summary>
    /// Reports the final tutorial step and then removes the "sacrifice" task. After that,
    /// CheckTutorialSteps no longer sees it as the current task.
    /// </summary>
    public void OnContinuePress() {
        CheckTutorialSteps(4);
        FastLinks.fastLink.tutorial.RemoveTask("sacrifice");
    }
}
