/*
 * Drives a card evolution screen: it loads the player's cards and coin balance from the game
 * server, lets the player pick a target card and an offering card through a sliding popup, and
 * posts the pair to the server to evolve the target. Each server call is a coroutine that shows a
 * spinner and posts the user id and session token as a form. It then reads a JSON reply whose
 * "error" field carries either a failure code or the word "success". Cards flagged as XP cards are
 * sent away from the target slot into a separate upgrade panel, which has its own view and perform
 * requests. The chosen target and offer, the coin figures and the static selection mode are shared
 * state that the popup, the tutorial hooks and the server handlers all read and change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using TMPro;
using DG.Tweening;


public class _EvoInt : MonoBehaviour
{
    /// <summary>
    /// Canvas that spinners, message boxes and the evolution effect are attached to; Start refuses
    /// to run without it.
    /// </summary>
    public GameObject passCanvasObject;
    public GameObject sceneUpgrade;
    /// <summary>
    /// Shown in the upgrade panel only when the server says the XP card may be upgraded.
    /// </summary>
    public GameObject btnUpgrade;
    /// <summary>
    /// Card selection popup; it is parked at local x = -1000 while hidden and slid to x = 0 when
    /// shown.
    /// </summary>
    public GameObject PopUpScreen;
    public GameObject EvoEffect;
    /// <summary>
    /// Currently chosen target card; null until the player picks one, and replaced by the server's
    /// evolved card after a successful evolution.
    /// </summary>
    public FCard targetCard;
    /// <summary>
    /// Currently chosen offering card; cleared after each successful evolution and whenever a new
    /// target is being picked.
    /// </summary>
    public FCard offerCard;
    public ScrollRect pConatinerScroll;
    [System.NonSerialized]
    public static int select_mode = 1;
    /// <summary>
    /// Static tutorial flag; while true, XP cards are refused as targets and choosing a target
    /// scrolls the container to the bottom.
    /// </summary>
    public  static bool isTutorial;
    /// <summary>
    /// Static copy of the chosen target's cardId; it stays "none" until a target is picked.
    /// </summary>
    public static string tc_imgid = "none";
    public Image targetCardImage;
    public TextMeshProUGUI targetCardName;
    public TextMeshProUGUI targetCardLevel;
    public TextMeshProUGUI targetCardAttack;
    public TextMeshProUGUI targetCardDefense;
    public TextMeshProUGUI targetCardElement;
    public TextMeshProUGUI targetCardStage;
    public TextMeshProUGUI targetCardSkillLevel;

    public Image offerCardImage;
    public TextMeshProUGUI offerCardName;
    public TextMeshProUGUI offerCardLevel;
    public TextMeshProUGUI offerCardAttack;
    public TextMeshProUGUI offerCardDefense;
    public TextMeshProUGUI offerCardElement;
    public TextMeshProUGUI offerCardStage;
    public TextMeshProUGUI offerCardSkillLevel;

    private string defaultTargetName = "Select Target Card";
    private string defaultOfferName = "Select Offering Card";

    public Sprite defaultImg;

    public TextMeshProUGUI textCoins;
    public TextMeshProUGUI textTip;
    public GameObject objectTip;

    /// <summary>
    /// Coin balance as last reported by the server; it is 0 until the first data request succeeds.
    /// </summary>
    private ulong coins;
    /// <summary>
    /// Coin cost shown for the chosen target's rarity, or 0 when no target is chosen.
    /// </summary>
    private ulong coins_needed;

    public _EvoSelectCard _evoSelectCard;

    /// <summary>
    /// Cards built from the last server reply; rebuilt from scratch on every load and handed to the
    /// selection popup.
    /// </summary>
    public List<FCard> listItems_real = new List<FCard>();
    /// <summary>
    /// XP card whose upgrade panel is open; DoUpgradeCard sends this card's UID to the server.
    /// </summary>
    public FCard currentUpgradeCard;
    private _TutManager _tutorial;

    /// <summary>
    /// Optional sibling component used to reload the scene after an upgrade; it may be null, so
    /// every use is guarded.
    /// </summary>
    private SwitchScene switchScene;


    /// <summary>
    /// Checks required references, blanks the stat labels, then starts the data request.
    /// UpdateUiTexts runs right away, before the coroutine has a reply, so the coin label first
    /// reads 0/0.
    /// </summary>
    void Start()
    {

        // Throwing here aborts the rest of Start, so a missing reference stops the screen before
        // any request is sent.
        if(EvoEffect == null)
            throw new System.Exception("EvoEffect can't be null");

        if(textTip == null)
            throw new System.Exception("textTip can't be null");

        if(objectTip == null)
            throw new System.Exception("objectTip can't be null");

        if(passCanvasObject == null)
            throw new System.Exception("passCanvasObject can't be null");

        if(PopUpScreen == null)
            throw new System.Exception("PopUpScreen can't be null");


        targetCardLevel.text = string.Empty;
        targetCardAttack.text = string.Empty;
        targetCardDefense.text = string.Empty;
        targetCardElement.text = string.Empty;
        targetCardStage.text = string.Empty;
        targetCardSkillLevel.text = string.Empty;


        offerCardLevel.text = string.Empty;
        offerCardAttack.text = string.Empty;
        offerCardDefense.text = string.Empty;
        offerCardElement.text = string.Empty;
        offerCardStage.text = string.Empty;
        offerCardSkillLevel.text = string.Empty;

        switchScene = GetComponent<SwitchScene>();

        // The tutorial helper is added at runtime rather than assigned in the inspector, so each
        // instance gets its own.
        _tutorial = gameObject.AddComponent(typeof(_TutManager)) as _TutManager;

        // Passing false only hides the tip; the true branch reads targetCard, which is still null
        // at this point.
        SetCardTipText(false);

        GetEvoData();

        UpdateUiTexts();
    }


    /// <summary>
    /// Forwards a tutorial step to the helper. A task of "0" means there is nothing to do. For any
    /// task other than "evolve", the step is forced to 0, so step numbers only matter during the
    /// evolve task.
    /// </summary>
    void CheckTutorialSteps(int step)
    {
        string currentTask = FastLinks.fastLink.tutorial.GetCurrentTask();
        if(currentTask.Equals("0"))
            return;

        switch(currentTask)
        {
            case "evolve":break;
            default:step  = 0;break;
        }


        _tutorial.DoTask(currentTask, step);
    }


    /// <summary>
    /// Maps the target's rarity code, compared case-insensitively, to a coin cost that doubles per
    /// tier, from 400 for "c" up to 12800 for "mr". For example, a target with rarity "HR" becomes
    /// "hr" and costs 3200, so with 1500 coins the label shows the required amount highlighted,
    /// followed by /1500.
    /// </summary>
    void UpdateUiTexts()
    {

        if(targetCard != null)
        {
            string mRare = targetCard.cardRareType.ToLower();

            if(mRare == "c"){ coins_needed = 400; }
            if(mRare == "uc"){ coins_needed = 800; }
            if(mRare == "r"){ coins_needed = 1600; }
            if(mRare == "hr"){ coins_needed = 3200; }
            if(mRare == "sr"){ coins_needed = 6400; }
            if(mRare == "mr"){ coins_needed = 12800; }
        }
        else
        {
            coins_needed = 0;
        }


        // The required amount is wrapped in a TextMeshPro rich-text colour tag; the owned balance
        // follows after the slash.
        textCoins.text = "Coins: <color=#ffffff>" + coins_needed + "</color>/" + coins;


    }

    void GetEvoData()
    {
        StartCoroutine(GetDataX());
    }
    /// <summary>
    /// Fetches the player's evolvable cards and coin balance. On success it updates the coin label,
    /// builds the card list and advances the tutorial to step 2. A transport error goes to the
    /// global host-error handler instead.
    /// </summary>
    IEnumerator GetDataX()
    {

        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string host = "/secure_api/cards/evo/v1/getdataevo.php";
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token =  FastDataManager.fastData.SESSION;

        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);

        UnityWebRequest www = UnityWebRequest.Post(pUrl,form);

            www.timeout = PlayerStatus.TIMEOUT;

        // Send suspends the coroutine until the request finishes or hits the configured timeout;
        // the spinner is removed right after, whatever the outcome.
        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);



        
        #pragma warning disable CS0618 // Type or member is obsolete
                                    // Only transport-level failures land here; a server reply with
                                    // an error code still takes the else branch.
                                    if ( www.isError )
        #pragma warning restore CS0618 // Type or member is obsolete
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {

            LitJson.JsonData mData = null;

            // Stays false unless the reply's "error" field is exactly "success"; a reply without
            // an "error" key is silently ignored.
            bool isSuccess = false;

                        try{
                            mData = LitJson.JsonMapper.ToObject(www.downloadHandler.text);

                if(FMessageBox.mb.JsonDataContainsKey(mData,"error"))
                {

                    string error = (string)mData["error"];

                    // An invalid-user reply hands the raw response text to the login handler
                    // rather than showing a message here.
                    if(error == errorInvaildUser)
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                    }
                    else if(error == errorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle,
                         DataErrors.dataError.ErrorNoAccessBody,passCanvasObject,null);
                    }
                    else if(error == successSuccess)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                         FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                         DataErrors.dataError.ErrorHostBody,passCanvasObject,null);
                    }

                }

                        


                }
        catch(System.Exception e)
        {
             FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                         DataErrors.dataError.ErrorHostBody,passCanvasObject,null);

            Debug.Log("failed to parse json: " + e.ToString() );
        }

        if(isSuccess)
        {

            // Reads the nested other.coins value as text and parses it as an unsigned 64-bit
            // number. A negative or non-numeric value would throw here, outside the try block.
            string mCoins = mData["other"]["coins"].ToString();

            LitJson.JsonData cards = mData["cards"];

            coins = ulong.Parse(mCoins);

            UpdateUiTexts();

            make_cards(cards);
            CheckTutorialSteps(2);

        }
        
    }


    }


    /// <summary>
    /// Rebuilds listItems_real from the JSON array. Name, info, skill info and image path come from
    /// the local card template found by card_path, while every per-copy stat comes from the server
    /// as a string. The finished list is passed to the selection component.
    /// </summary>
    void make_cards(LitJson.JsonData mData)
    {
        // Clearing first keeps repeated loads from duplicating cards.
        listItems_real.Clear();

        int max_cards = mData.Count;

        for(int i =0; i < max_cards; i++)
        {


                    FCard newCard = new FCard();

                    string MCARDuid = mData[i]["card_uid"].ToString();
                    string MCARDpath = mData[i]["card_path"].ToString();
                    string MCARDatk = mData[i]["card_atk"].ToString();
                    string MCARDdef = mData[i]["card_def"].ToString();
                    string MCARDlvl = mData[i]["card_lvl"].ToString();
                    string MCARDmaxlv = mData[i]["card_maxlvl"].ToString();
                    string MCARDskill_lvl = mData[i]["card_skill_level"].ToString();
                    string MCARDmaxskill_lvl = mData[i]["card_maxskill_lvl"].ToString();
                    string MCARDhasskill = mData[i]["card_has_skill"].ToString();
                    string MCARDtype = mData[i]["card_type"].ToString();
                    string MCARDraretype = mData[i]["card_rare_type"].ToString();
                    string MCARDskillid = mData[i]["card_skill_id"].ToString();
                    string MCARDskillname = mData[i]["card_skill_name"].ToString();
                    string MCARDlocked = mData[i]["card_locked"].ToString();
                    string MCARDcurXp = mData[i]["card_cur_xp"].ToString();
                    string MCARDxpNeeded = mData[i]["card_xp_needed"].ToString();
                    string mMpSpent = mData[i]["card_mp_spent"].ToString();
                    string mOty = mData[i]["card_oty"].ToString();
                    string mValue = mData[i]["card_value"].ToString();
                    string mPartyCost = mData[i]["card_party_cost"].ToString();
                    string mStage = mData[i]["stage"].ToString();

                    string mXp = mData[i]["xp_card"].ToString();

                    // Looks up the static template for this card design; the per-copy values read
                    // above are then layered on top of it.
                    FCard realCard = CardManager.cardManager.getFCard(MCARDpath);

                    // Only the exact string "true" sets these flags; any other value leaves the
                    // FCard default in place.
                    if(MCARDhasskill == "true")
                    {
                        newCard.hasSkill = true;
                    }

                    newCard.CardInit(realCard.cardName,MCARDpath,realCard.cardInfo,
                     MCARDmaxlv,MCARDtype,MCARDraretype,realCard.cardSkillInfo,realCard.cardImagePath);

                    if(MCARDlocked == "true")
                    {
                        newCard.isLocked = true;
                    }

                    // Marks whether the card is an XP card; AddTargetCard uses this, through
                    // getIsXpCard, to divert such cards to the upgrade panel.
                    newCard.isCardXp = mXp;

                    newCard.cardStage = mStage;
                    newCard.cardUID = MCARDuid;
                    newCard.cardLevel = MCARDlvl;
                    newCard.cardCurXp = MCARDcurXp;
                    newCard.cardNeededXp = MCARDxpNeeded;
                    newCard.cardAtk = MCARDatk;
                    newCard.cardDef = MCARDdef;
                    newCard.cardSkillName = MCARDskillname;
                    newCard.cardSkillLevel = MCARDskill_lvl;
                    newCard.cardSkillID = MCARDskillid;
                    newCard.cardMaxSkillLevel = MCARDmaxskill_lvl;
                    newCard.cardMpSpent = mMpSpent;
                    newCard.cardOty = mOty;
                    newCard.cardValue = mValue;
                    newCard.cardPartyCost = mPartyCost;
                    listItems_real.Add(newCard);

        }


        // Called once after the loop, so the popup always receives the complete list.
        _evoSelectCard.SetLists(listItems_real);

    }

    /// <summary>
    /// Entry point for the evolve button. It requires both slots to be filled, then asks for
    /// confirmation; only the confirm callback starts the request.
    /// </summary>
    public void StartEvo()
    {
        if(targetCard == null)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Select Target","Please select a target card",
             passCanvasObject,null);
            return;
        }

        if(offerCard == null)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Select Offering","Please select a offering card",
             passCanvasObject,null);
            return;
        }




        FMessageBox.mb.Show_ConfirmMessageBox("Confirm","Are you sure want to evolve? This can't be undone",passCanvasObject.gameObject,(str)=>
        {

                StartCoroutine(DoEvo());

        },null);
    }

    /// <summary>
    /// Posts the target and offering UIDs to the evolve endpoint and handles each error code with
    /// its own message. On success it plays the effect, installs the evolved card as the new
    /// target, updates the coins, and drops the consumed offering from both the popup list and the
    /// offer slot.
    /// </summary>
    public IEnumerator DoEvo()
    {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string errorInvaildCardIDS = "invaild_cards";
        string successSuccess = "success";
        string errorNoCoins = "no_coins";
        string errorUnknownCard = "unknown_card";
        string errorNotSameType = "not_same_type";
        string errorMaxEvo = "max_evo";

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token =  FastDataManager.fastData.SESSION;
        string host = "/secure_api/cards/evo/v1/evo.php";

        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        // target1 is the card that evolves and target2 the card consumed as the offering.
        form.AddField("target1_card_id", targetCard.cardUID);
        form.AddField("target2_card_id", offerCard.cardUID);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);

        UnityWebRequest www = UnityWebRequest.Post(pUrl,form);

            www.timeout = PlayerStatus.TIMEOUT;

        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);



        #pragma warning disable CS0618 // Type or member is obsolete
                                if ( www.isError )
        #pragma warning restore CS0618 // Type or member is obsolete
        {
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {

            LitJson.JsonData mData = null;


                        try{
                            mData = LitJson.JsonMapper.ToObject(www.downloadHandler.text);

                if(FMessageBox.mb.JsonDataContainsKey(mData,"error"))
                {

                    string error = (string)mData["error"];

                    if(error == errorInvaildUser)
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(www.downloadHandler.text);
                    }else if(error == errorMaxEvo)
                    {

                        FMessageBox.mb.Show_MessageBoxInfo("MAX","This card is already max",passCanvasObject,null);

                    }else if(error == errorNotSameType)
                    {

                        FMessageBox.mb.Show_MessageBoxInfo("Wrong Offering Type","Offering card needs to be same type",passCanvasObject,null);

                    }
                    else if(error == errorUnknownCard)
                    {

                         FMessageBox.mb.Show_MessageBoxInfo("Unknown Card","This target card is unknown, please try again",passCanvasObject,null);

                    }
                    else if(error == errorNoAccess)
                    {
                        FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorNoAccessTitle,
                         DataErrors.dataError.ErrorNoAccessBody,passCanvasObject,null);

                    }else if(error == errorNoCoins)
                    {

                        FMessageBox.mb.Show_MessageBoxInfo("Out Of Coins","You don't have enough coins",passCanvasObject,null);

                    }else if(error == errorInvaildCardIDS)
                    {

                         FMessageBox.mb.Show_MessageBoxDanger("Failed",
                         "One or more card is invaild, please reload the game",passCanvasObject,null);

                    }
                    else if(error == successSuccess)
                    {
                        Debug.Log("success");
                        string newTargetCardPath = mData["card_path"].ToString();

                        
                        // Runs before processNewlyEvoCard replaces targetCard, so the effect
                        // receives the old target's id alongside the new card path.
                        Show_EvoEffect(offerCard.cardId,targetCard.cardId,newTargetCardPath);


                        // Rebuilds the target from the reply and re-adds it with isServer true, so
                        // tutorial step 3 is not triggered again here.
                        processNewlyEvoCard(mData);

                        string newCoins = mData["new_coins"].ToString();

                        // The server's new balance replaces the local one, rather than subtracting
                        // coins_needed locally.
                        coins = ulong.Parse(newCoins);



                        UpdateUiTexts();

                        // Must run before RemoveCardOffer, which sets offerCard to null and would
                        // make this read throw.
                        _evoSelectCard.RemoveOfferFromList(offerCard.cardUID);

                        RemoveCardOffer();

                    }
                    else
                    {
                         FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                         DataErrors.dataError.ErrorHostBody,passCanvasObject,null);
                    }

                }

                        


                }
        catch(System.Exception e)
        {
             FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                         DataErrors.dataError.ErrorHostBody,passCanvasObject,null);

            Debug.Log("failed to parse json: " + e.ToString() );
        }

        
        
    }


    }


    /// <summary>
    /// Builds one FCard from a single evolved-card JSON object, using the same field mapping as
    /// make_cards but without the xp_card field. It updates the card in the selection lists and
    /// shows it as the new target.
    /// </summary>
    void processNewlyEvoCard(LitJson.JsonData mData)
    {

        FCard newCard = new FCard();

                    string MCARDuid = mData["card_uid"].ToString();
                    string MCARDpath = mData["card_path"].ToString();
                    string MCARDatk = mData["card_atk"].ToString();
                    string MCARDdef = mData["card_def"].ToString();
                    string MCARDlvl = mData["card_lvl"].ToString();
                    string MCARDmaxlv = mData["card_maxlvl"].ToString();
                    string MCARDskill_lvl = mData["card_skill_level"].ToString();
                    string MCARDmaxskill_lvl = mData["card_maxskill_lvl"].ToString();
                    string MCARDhasskill = mData["card_has_skill"].ToString();
                    string MCARDtype = mData["card_type"].ToString();
                    string MCARDraretype = mData["card_rare_type"].ToString();
                    string MCARDskillid = mData["card_skill_id"].ToString();
                    string MCARDskillname = mData["card_skill_name"].ToString();
                    string MCARDlocked = mData["card_locked"].ToString();
                    string MCARDcurXp = mData["card_cur_xp"].ToString();
                    string MCARDxpNeeded = mData["card_xp_needed"].ToString();
                    string mMpSpent = mData["card_mp_spent"].ToString();
                    string mOty = mData["card_oty"].ToString();
                    string mValue = mData["card_value"].ToString();
                    string mPartyCost = mData["card_party_cost"].ToString();
                    string mStage = mData["stage"].ToString();



                    FCard realCard = CardManager.cardManager.getFCard(MCARDpath);

                    if(MCARDhasskill == "true")
                    {
                        newCard.hasSkill = true;
                    }

                    newCard.CardInit(realCard.cardName,MCARDpath,realCard.cardInfo,
                     MCARDmaxlv,MCARDtype,MCARDraretype,realCard.cardSkillInfo,realCard.cardImagePath);

                    newCard.cardStage = mStage;

                    if(MCARDlocked == "true")
                    {
                        newCard.isLocked = true;
                    }
                    newCard.cardUID = MCARDuid;
                    newCard.cardLevel = MCARDlvl;
                    newCard.cardCurXp = MCARDcurXp;
                    newCard.cardNeededXp = MCARDxpNeeded;
                    newCard.cardAtk = MCARDatk;
                    newCard.cardDef = MCARDdef;
                    newCard.cardSkillName = MCARDskillname;
                    newCard.cardSkillLevel = MCARDskill_lvl;
                    newCard.cardSkillID = MCARDskillid;
                    newCard.cardMaxSkillLevel = MCARDmaxskill_lvl;
                    newCard.cardMpSpent = mMpSpent;
                    newCard.cardOty = mOty;
                    newCard.cardValue = mValue;
                    newCard.cardPartyCost = mPartyCost;
                    // Replaces the stale copy in the selection lists so the popup shows the
                    // evolved stats.
                    _evoSelectCard.UpdateCardInLists(newCard);

                    AddTargetCard(newCard,true);

    }


    /// <summary>
    /// Puts a card in the target slot and fills its labels, or sends XP cards to the upgrade flow
    /// instead. isServer is true when the card comes from an evolve reply, which skips the tutorial
    /// step meant for a manual pick.
    /// </summary>
    public void AddTargetCard(FCard pCard, bool isServer)
    {

        // XP cards never become targets: they open the upgrade panel, or are refused with a
        // message while the tutorial is active.
        if(pCard.getIsXpCard())
        {
            if(isTutorial)
            {
                FMessageBox.mb.Show_MessageBoxInfo("Error","This card can't be used in tutorial",passCanvasObject,null);
                return;
            }

            ShowUpgradeUi(pCard);

            return;
        }

        targetCard = pCard;
        targetCardImage.sprite = CardManager.cardManager.getFCardSpriteThumbnail(pCard.cardId);
        targetCardName.text = pCard.cardName;
        targetCardLevel.text = "Level: " + pCard.cardLevel + "/" + pCard.cardMaxLevel;
        targetCardAttack.text = "Attack: " + pCard.cardAtk;
        targetCardDefense.text = "Defense: " + pCard.cardDef;
        // The skill-level maximum is shown as a fixed 10, not read from the card.
        targetCardSkillLevel.text = "Skill Level: " + pCard.cardSkillLevel + "/10";
        targetCardElement.text = "Element: " + pCard.cardType.ToUpper() + " (" + pCard.cardRareType.ToUpper() + ")";
        targetCardStage.text = "Stage: " + pCard.GetStage();

        tc_imgid = pCard.cardId;

        // Must come after targetCard is assigned, because the tip reads the target's level.
        SetCardTipText(true);
        // Recomputes coins_needed from the new target's rarity.
        UpdateUiTexts();
        ClosePopUp();

        if(!isServer)
        {
            CheckTutorialSteps(3);
        }


        if(isTutorial && pConatinerScroll != null)
        {
            // Scrolls the container to its bottom (normalized position 0) over half a second.
            pConatinerScroll.DOVerticalNormalizedPos(0,0.5f,false);
        }
    }


    /// <summary>
    /// Fills the offering slot and advances the tutorial to step 4. Unlike the target slot, no
    /// XP-card check is made here, and the skill level is shown without a maximum.
    /// </summary>
    public void AddOfferCard(FCard pCard)
    {

        offerCard = pCard;
        offerCardImage.sprite = CardManager.cardManager.getFCardSpriteThumbnail(pCard.cardId);
        offerCardName.text = pCard.cardName;
        offerCardLevel.text = "Level: " + pCard.cardLevel+ "/" + pCard.cardMaxLevel;
        offerCardAttack.text = "Attack: " + pCard.cardAtk;
        offerCardDefense.text = "Defense: " + pCard.cardDef;
        offerCardSkillLevel.text = "Skill Level: " + pCard.cardSkillLevel;
        offerCardElement.text = "Element: " + pCard.cardType.ToUpper() + " (" + pCard.cardRareType.ToUpper() + ")";
        offerCardStage.text = "Stage: " + pCard.GetStage();

        ClosePopUp();
        CheckTutorialSteps(4);

    }


    /// <summary>
    /// Hides the inheritance tip when v is false. Otherwise it shows 10% when the target's level
    /// text is "max", compared case-insensitively, and 5% in every other case.
    /// </summary>
    void SetCardTipText(bool v)
    {
        if(!v)
        {
            objectTip.SetActive(false);
            return;
        }

        string tipColor = "0";

        if(targetCard.cardLevel.ToLower() == "max")
        {
            tipColor = "<color=green>10%</color>";
        }
        else
        {
            tipColor = "<color=red>5%</color>";
        }


         textTip.text = "INHERIT " + tipColor + " OF ATK/DEF FROM THE TARGET";


        objectTip.SetActive(true);
    }


    /// <summary>
    /// Returns true when the UID matches the chosen offering or the chosen target, so a card
    /// already in a slot can be recognised.
    /// </summary>
    public bool CheckCardInList(string pCardUID)
    {


        if(offerCard != null)
        {
            if(offerCard.cardUID == pCardUID)
            {
                return true;
            }
        }

        if(targetCard != null)
        {
            if(targetCard.cardUID == pCardUID)
            {
                return true;
            }
        }
            


        return false;
    }

    /// <summary>
    /// Resets the offering slot to its placeholder image and name and blanks its stat labels.
    /// </summary>
    public void RemoveCardOffer()
    {
            offerCard = null;
            offerCardImage.sprite = defaultImg;
            offerCardName.text = defaultOfferName;
            offerCardLevel.text = string.Empty;
            offerCardAttack.text = string.Empty;
            offerCardDefense.text = string.Empty;
            offerCardSkillLevel.text = string.Empty;
            offerCardElement.text = string.Empty;
            offerCardStage.text = string.Empty;
    }


    /// <summary>
    /// Opens the popup listing target candidates. The offer is cleared first, since the offering
    /// list depends on which target is chosen.
    /// </summary>
    public void ShowSelectionScreenTarget()
    {

       
        RemoveCardOffer();
        select_mode = 1;
        // The popup starts off-screen to the left so the tween can slide it in.
        PopUpScreen.transform.localPosition = new Vector2(-1000,0);
        PopUpScreen.SetActive(true);
        
        _evoSelectCard.ShowCardEvoTarget(PopUpScreen);

        Sequence mySequence = DOTween.Sequence();
                // Two 0.2-second rotations, to 90 degrees and back, give a flip that lasts 0.4
                // seconds in total.
                mySequence.Append(PopUpScreen.transform.DORotate(new Vector3(0f, 90f, 0f), 0.2F).SetEase(Ease.Linear));
                mySequence.Append(PopUpScreen.transform.DORotate(new Vector3(0f, 0f, 0f), 0.2F).SetEase(Ease.Linear));
                // Duration() is read after both rotations are appended, so the slide is inserted
                // at time 0 and lasts the same 0.4 seconds as the flip, and the two play together.
                mySequence.Insert(0, PopUpScreen.transform.DOLocalMoveX(0, mySequence.Duration(), false));

                mySequence.Play();

                // Snaps the popup to its final position in case the tween stopped short.
                mySequence.OnComplete(()=>{
                    PopUpScreen.transform.localPosition = new Vector2(0,0);
                        });
        
    }


    /// <summary>
    /// Opens the popup listing offering candidates for the current target. It is refused when no
    /// target is chosen, because the list is filtered by the target's cardId.
    /// </summary>
    public void ShowSelectionScreenOffer()
    {

        if(targetCard == null)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Error","Please select a target card first",passCanvasObject,null);
            return;
        }


        select_mode = 2;
        PopUpScreen.transform.localPosition = new Vector2(-1000,0);
        PopUpScreen.SetActive(true);
        
        _evoSelectCard.ShowCardEvoOffer(targetCard.cardId, PopUpScreen);

        Sequence mySequence = DOTween.Sequence();
                mySequence.Append(PopUpScreen.transform.DORotate(new Vector3(0f, 90f, 0f), 0.2F).SetEase(Ease.Linear));
                mySequence.Append(PopUpScreen.transform.DORotate(new Vector3(0f, 0f, 0f), 0.2F).SetEase(Ease.Linear));
                mySequence.Insert(0, PopUpScreen.transform.DOLocalMoveX(0, mySequence.Duration(), false));

                mySequence.Play();

                mySequence.OnComplete(()=>{
                    PopUpScreen.transform.localPosition = new Vector2(0,0);
                        });
        
    }


    /// <summary>
    /// Slides the popup back off-screen in 0.3 seconds and deactivates it only when the slide ends.
    /// </summary>
    public void ClosePopUp()
    {

                PopUpScreen.transform.DOLocalMoveX(-1000, 0.3F, false).OnComplete(()=>{
                        PopUpScreen.transform.localPosition = new Vector2(-1000,0);
                        PopUpScreen.SetActive(false);
                });
        
    }


    /// <summary>
    /// Runs when the evolution effect reports completion: it sends tutorial step 5, then removes
    /// the "evolve" task.
    /// </summary>
    void OnEvoComplted()
    {
        CheckTutorialSteps(5);   
        FastLinks.fastLink.tutorial.RemoveTask("evolve");  
    }


    /// <summary>
    /// Spawns the evolution effect on the canvas. The completion callback is registered before
    /// SetUp, so completion is reported back to OnEvoComplted. A prefab without EvoEffectSc is
    /// still shown, but it never triggers the tutorial completion.
    /// </summary>
    public void Show_EvoEffect(string pOfferId, string pTargetId, string pNewTaretid)
    {

        GameObject mEffect = Instantiate(EvoEffect);

        EvoEffectSc _evo = mEffect.GetComponent<EvoEffectSc>();

        if(_evo != null)
        {
            _evo.OnCompletedCallback((ax)=>{

                    OnEvoComplted();

                });
            _evo.SetUp(pOfferId,pTargetId,pNewTaretid);
        }

        // Passing false keeps the prefab's local position and scale relative to the canvas.
        mEffect.transform.SetParent(passCanvasObject.transform,false);

    }





    /////////////// UPGRADE

    public void ShowUpgradeUi(FCard pCard)
    {

        Debug.Log("this is a upgrade xp card: " + pCard.cardId);
        StartCoroutine(GetUpgradeData(pCard));
    }


    /// <summary>
    /// Same slide-out as ClosePopUp, applied to the upgrade panel.
    /// </summary>
    public void HideUpgradeUi()
    {

                sceneUpgrade.transform.DOLocalMoveX(-1000, 0.3F, false).OnComplete(()=>{
                        sceneUpgrade.transform.localPosition = new Vector2(-1000,0);
                        sceneUpgrade.SetActive(false);
                });
        
    }


    /// <summary>
    /// Asks the server whether the given XP card can be upgraded and what it requires. On success
    /// it fills the upgrade panel, shows the upgrade button only if allowed, remembers the card for
    /// DoUpgradeCard, and slides the panel in.
    /// </summary>
    IEnumerator GetUpgradeData(FCard pCard)
    {

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token =  FastDataManager.fastData.SESSION;
        string host = "/secure_api/cards/evo/v1/view_upgrade.php";

        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("card_id", pCard.cardUID);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);

        UnityWebRequest www = UnityWebRequest.Post(pUrl,form);

            www.timeout = PlayerStatus.TIMEOUT;

        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        #pragma warning disable CS0618 // Type or member is obsolete
                                        if ( www.isError )
        #pragma warning restore CS0618 // Type or member is obsolete
        {
            GameOffManage.gamemanage.OnHostError();

        }
        else
        {
            string jsonText = www.downloadHandler.text;

            LitJson.JsonData mData = null;

                        try{
                            mData = LitJson.JsonMapper.ToObject(jsonText);

            if(FMessageBox.mb.JsonDataContainsKey(mData,"error"))
                {

                    string errorText = (string)mData["error"];

                    switch (errorText)
                    {
                        case "invaild_user":{

                            GameOffManage.gamemanage.OnLoginInvaild(jsonText);

                        }
                        break;

                         case "no_access":{

                            FMessageBox.mb.Show_MessageBoxInfo("Error",
                            "Invaild Request: please try again!",passCanvasObject,null);

                        }
                        break;

                        // server_error replies carry their own title and text, which are shown as
                        // sent.
                        case "server_error":{

                            string sTitle = (string)mData["s_title"].ToString();
                            string sText = (string)mData["s_text"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(sTitle,
                            sText,passCanvasObject,null);

                        }
                        break;


                        case "success":{

                            isSuccss = true;

                        }
                        break;

                        default:{


                            FMessageBox.mb.Show_MessageBoxInfo("Error",
                            "There was problem with this request, try again!",passCanvasObject,null);
                            

                        }
                        break;
                    }

                }

        }
        catch(System.Exception e)
        {
            FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                DataErrors.dataError.ErrorHostBody,passCanvasObject,null);

            Debug.Log("expection: " + e.ToString());
        }


        if(isSuccss)
        {

            string requirements = mData["requirements"].ToString();
            string allowUpgradeText = mData["isallowupgrade"].ToString();

            // The panel's children are looked up by hierarchy path, so renaming or moving them in
            // the scene breaks these lookups.
            Image cImage = sceneUpgrade.transform.Find("content/icon").GetComponent<Image>();
            TextMeshProUGUI mText = sceneUpgrade.transform.Find("content/re_bg/textRequirement").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI mCardInfo = sceneUpgrade.transform.Find("content/info_bg/textCardInfo").GetComponent<TextMeshProUGUI>();


            string strCardInfo = "Name: <color=yellow>" +  pCard.cardName.ToUpper() + "</color> \n";
            strCardInfo += "<color=#808080ff>" + pCard.cardInfo + "</color> \n";
            strCardInfo += "Stage: <color=yellow>" + pCard.cardStage + "</color> \n";

            

            cImage.sprite = CardManager.cardManager.getFCardSpriteThumbnail(pCard.cardId);

            mCardInfo.text = strCardInfo;
            // The server sends escaped newlines as the two characters backslash and n; they are
            // turned into real line breaks here.
            mText.text = requirements.Replace("\\n","\n");

            

            // Hidden first, so the button stays hidden unless the allow flag contains a "1".
            btnUpgrade.gameObject.SetActive(false);

            if(allowUpgradeText.Contains("1"))
            {
               btnUpgrade.gameObject.SetActive(true);
            }

            // Only set after a successful view, so DoUpgradeCard acts on a card whose requirements
            // were shown.
            currentUpgradeCard = pCard;

            
            sceneUpgrade.transform.localPosition = new Vector2(-1000,0);
            sceneUpgrade.SetActive(true);

            Sequence mySequence = DOTween.Sequence();
                        mySequence.Append(sceneUpgrade.transform.DORotate(new Vector3(0f, 90f, 0f), 0.2F).SetEase(Ease.Linear));
                        mySequence.Append(sceneUpgrade.transform.DORotate(new Vector3(0f, 0f, 0f), 0.2F).SetEase(Ease.Linear));
                        mySequence.Insert(0, sceneUpgrade.transform.DOLocalMoveX(0, mySequence.Duration(), false));

                        mySequence.Play();
                        mySequence.OnComplete(()=>{
                            
                            sceneUpgrade.transform.localPosition = new Vector2(0,0);

                            });

        }              
                
    }


    }


    /// <summary>
    /// Handles the upgrade button: it needs a remembered XP card, asks for confirmation, and then
    /// starts the upgrade request for that card.
    /// </summary>
    public void DoUpgradeCard()
    {
        if(currentUpgradeCard == null)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Error",
                            "Please select a card to upgrade!",passCanvasObject,null);
            return;
        }


        FMessageBox.mb.Show_ConfirmMessageBox("Confirm",
        "Are you sure you want to upgrade this card?",passCanvasObject,(str)=>
        {
            StartCoroutine(PerformUpgradeData(currentUpgradeCard));

        },null);
    }


     /// <summary>
     /// Posts the upgrade request for the card. On success it shows the server's message; when that
     /// message is dismissed, the upgrade panel and popup close and the evolution scene is reopened
     /// through SwitchScene, when present, so the card data is loaded fresh.
     /// </summary>
     IEnumerator PerformUpgradeData(FCard pCard)
    {

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token =  FastDataManager.fastData.SESSION;
        string host = "/secure_api/cards/evo/v1/do_upgrade.php";

        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("card_id", pCard.cardUID);

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject);

        UnityWebRequest www = UnityWebRequest.Post(pUrl,form);

            www.timeout = PlayerStatus.TIMEOUT;

        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        #pragma warning disable CS0618 // Type or member is obsolete
                                        if ( www.isError )
        #pragma warning restore CS0618 // Type or member is obsolete
        {
            GameOffManage.gamemanage.OnHostError();

        }
        else
        {
            string jsonText = www.downloadHandler.text;

            LitJson.JsonData mData = null;

                        try{
                            mData = LitJson.JsonMapper.ToObject(jsonText);

            if(FMessageBox.mb.JsonDataContainsKey(mData,"error"))
                {

                    string errorText = (string)mData["error"];

                    switch (errorText)
                    {
                        case "invaild_user":{

                            GameOffManage.gamemanage.OnLoginInvaild(jsonText);

                        }
                        break;

                         case "no_access":{

                            FMessageBox.mb.Show_MessageBoxInfo("Error",
                            "Invalid Request: please try again!",passCanvasObject,null);

                        }
                        break;

                        case "server_error":{

                            string sTitle = (string)mData["s_title"].ToString();
                            string sText = (string)mData["s_text"].ToString();

                            FMessageBox.mb.Show_MessageBoxInfo(sTitle,
                            sText,passCanvasObject,null);

                        }
                        break;

                        case "success":{

                            isSuccss = true;

                        }
                        break;

                        default:{


                            FMessageBox.mb.Show_MessageBoxInfo("Error",
                            "There was problem with this request, try again!",passCanvasObject,null);
                            

                        }
                        break;
                    }

                }

        }
        catch(System.Exception e)
        {
            FMessageBox.mb.Show_MessageBoxDanger(DataErrors.dataError.ErrorHostTitle,
                DataErrors.dataError.ErrorHostBody,passCanvasObject,null);

            Debug.Log("expection: " + e.ToString());
        }


        if(isSuccss)
        {

            string msg = mData["msg"].ToString();

            FMessageBox.mb.Show_MessageBoxInfo("Success",
            string.Empty + msg,passCanvasObject,(str)=>
            {

                HideUpgradeUi();

                ClosePopUp();

                if(switchScene != null)
                {
                    // Reopening the scene runs Start again, which refetches cards and coins after
                    // the upgrade.
                    switchScene.OpenScene("sceneEvo");
                }
                

            });


        }              
                
    }


    }
}
