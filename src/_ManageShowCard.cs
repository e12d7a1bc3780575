/*
 * Drives the detail panel for a single card. Show slides and flips the panel in and fills it from
 * an FCard, and Hide slides it back out and deactivates it. The lock, unlock and showcase buttons
 * each start a coroutine that sends a GET request with the user id, session token and card UID.
 * The coroutine then reads the reply's "error" field to choose a message box. On success, the
 * panel's buttons, the card's isLocked flag and the owning _ManageViewCards are updated together.
 * Every later button handler acts on the card and list script stored by Show, so Show must run
 * before any of them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine.Networking;
using TMPro;

public class _ManageShowCard : MonoBehaviour {

    public Image CardImage;
    public Button btnShowCase;
    public Button btnProtect;
    public Button btnUnProtect;
    public Button btnEnshir;

    public TextMeshProUGUI textCardTitle;
    public TextMeshProUGUI textCardInfo;

    /// <summary>
    /// Set by Show and read by every click handler; it stays null until the first Show.
    /// </summary>
    FCard card;
    public ScrollRect mScrollRect;
    public  GameObject passCanvas;

    public GameObject sceneCardView;
    SwitchScene switchScene;
    
    
    /// <summary>
    /// The list screen that opened this panel; it is told about lock changes so its own card data
    /// stays in step.
    /// </summary>
    _ManageViewCards _manageViewCardScript;

	void Start ()
	{
	    switchScene = GetComponent<SwitchScene>();
	    // Both lock buttons start hidden; Show later enables exactly one of them to match the
	    // card.
	    btnProtect.gameObject.SetActive(false);
	    btnUnProtect.gameObject.SetActive(false);

	}

   public void OnClickZoom () {
       // Passes the template cardId, not the owned copy's cardUID, to the zoomed card display.
       FMessageBox.mb.ShowCardDisplay(card.cardId, passCanvas, null);
   }

    /// <summary>
    /// Starts the slide-and-flip animation before the sprite lookup; when the sprite is missing
    /// the panel still shows this card's title, buttons and text, with no image.
    /// </summary>
    public void Show (FCard pCard, _ManageViewCards pScript) {
        card = pCard;
        _manageViewCardScript = pScript;
       
       
        sceneCardView.SetActive(true);
        // Starts off-screen to the left so that the slide below moves it in from x = -1000.
        sceneCardView.transform.localPosition = new Vector2(-1000, 0);
        sceneCardView.SetActive(true);

        Sequence seq = DOTween.Sequence();
        seq.Append(sceneCardView.transform.DORotate(new Vector3(0, 90, 0), 0.2f).SetEase(Ease.Linear));
        seq.Append(sceneCardView.transform.DORotate(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.Linear));
        // seq.Duration() is read after both 0.2 s rotations are appended, so the slide lasts 0.4 s
        // and runs from time 0 alongside the whole flip. Halfway through the slide, the card is
        // edge-on at 90 degrees.
        seq.Insert(0f, sceneCardView.transform.DOLocalMoveX(0f, seq.Duration()));
        seq.Play();

        seq.OnComplete(() => {
            // Snaps the panel to exactly the origin once the tweens finish.
            sceneCardView.transform.localPosition = new Vector2(0, 0);
        });


        Sprite sp = CardManager.cardManager.getFCardSprite(pCard.cardId);
        if (sp == null) {
            Debug.Log("sprite is null returned");
        }

        // For example, a rarity of "sr" produces the title "Name (SR)".
        textCardTitle.text = card.cardName + " (" + card.cardRareType.ToUpper() + ")";

        // Exactly one of the two buttons is shown: unprotect for a locked card and protect for any
        // other card.
        if ( card.isLocked ) {
            btnProtect.gameObject.SetActive(false);
            btnUnProtect.gameObject.SetActive(true);
        }else{
            btnProtect.gameObject.SetActive(true);
            btnUnProtect.gameObject.SetActive(false);
        }

        CardImage.sprite = sp;


        textCardInfo.text = string.Empty;
        // The text uses TextMeshPro rich-text color tags: the description is light grey and each
        // value is white after its default-colored label. Blank lines separate the groups of
        // stats.
        textCardInfo.text += "<color=#cccccc>" + card.cardInfo + "</color>\n\n";
        textCardInfo.text += "LEVEL: <color=white> " + card.cardLevel + "/" + card.cardMaxLevel + " </color>\n";
        textCardInfo.text += "ATTACK: <color=white> " + card.cardAtk + " </color>\n";
        textCardInfo.text += "DEFENSE: <color=white> " + card.cardDef + " </color>\n";
        textCardInfo.text += "SPEED: <color=white> " + card.cardSpeed + " </color>\n";
        textCardInfo.text += "SELL VALUE: <color=white> " + card.cardValue + " Coins </color>\n\n";

        textCardInfo.text += "ELEMENT TYPE: <color=white> " + card.cardType + " </color>\n";
        textCardInfo.text += "CARD RARITY: <color=white> " + card.cardRareType + " </color>\n\n";

        textCardInfo.text += "PARTY COST: <color=white> " + card.cardPartyCost + " </color>\n";
        // The MP line shows cardMpSpent, not cardMpCost.
        textCardInfo.text += "MP COST: <color=white> " + card.cardMpSpent + "</color>\n\n";

        textCardInfo.text += "SKILL NAME: <color=white> " + card.cardSkillName + " </color>\n";
        textCardInfo.text += "SKILL EFFECT: <color=white> " + card.cardSkillInfo + " </color>\n";

        // Scrolls the info text back to the top, because the same ScrollRect is reused for every
        // card shown.
        mScrollRect.verticalNormalizedPosition = 1;

    }

    public void Hide () {
        // Reverses the entrance by sliding to x = -1000 over 0.3 s. The panel is deactivated only
        // after it arrives, so it stays visible while moving out.
        sceneCardView.transform.DOLocalMoveX(-1000, 0.3f, false).OnComplete( () => {
            sceneCardView.transform.localPosition = new Vector2(-1000, 0);
            sceneCardView.SetActive(false);
        });
    }

    public void OnClickLockCard () {
        string user = string.Empty + FastDataManager.fastData.USERGAMEID;
        // The server identifies the owned copy by cardUID, not by the template cardId.
        string cardId = card.cardUID;
        string token = FastDataManager.fastData.SESSION;
        StartCoroutine( FLockCard(user, token, cardId) );
    }

    public IEnumerator FLockCard (string pUserid,
                                   string pToken,
                                   string pCardId) {

        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorInvaildCard = "invaild_card";



        string host = "/secure_api/cards/manage/action_lock_card.php?";

        string hostTotal = FastLinks.fastLink.HOST;

        // Builds the URL as HOST, then the endpoint path, then the userid, card_uid and token
        // query parameters, in that order.
        string pUrl = hostTotal + host
                    + "userid=" + pUserid
                    + "&card_uid=" + pCardId
                    + "&token=" + pToken;

        // The spinner appears before the request and is removed as soon as the request finishes,
        // whatever the result.
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);

        www1.timeout = PlayerStatus.TIMEOUT;

        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
        // A transport failure goes to the global host-error handler, and the coroutine ends
        // without parsing the reply.
        if (www1.isError) {
           
            GameOffManage.gamemanage.OnHostError();
            yield break;
        } else {

            JsonData mData = null;
            try {
                // check for errors
                mData = JsonMapper.ToObject(www1.downloadHandler.text);

                // The server reports every outcome, success included, through the "error" key, so
                // the chain below handles both failures and success. A reply without that key
                // shows nothing.
                if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {

                    string error = (string) mData["error"];
                 

                    if (error == errorInvaildUser) {
                            GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                    } else if (error == errorNoAccess) {
                            string title = DataErrors.dataError.ErrorNoAccessTitle;
                            string body = DataErrors.dataError.ErrorNoAccessBody;
                        FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                    }else if (error == errorInvaildCard) {
                        string title = "Invaild Card";
                        string body = "There was a error trying to protect the card";
                        FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                    } else if (error == successSuccess) {

                            // On success, the buttons, the card's flag and the list screen are all
                            // updated before the confirmation box opens, so the panel already
                            // shows the locked state.
                            btnProtect.gameObject.SetActive(false);
                            btnUnProtect.gameObject.SetActive(true);
                            

                            card.isLocked = true;
                            _manageViewCardScript.OnCardLockChange(card.cardUID, card.isLocked);

                            Debug.Log("success");

                        FMessageBox.mb.Show_MessageBoxInfo("Card Locked", "Card was locked successfully!", passCanvas, null);

                    } else {
                        // Any error value not matched above falls back to the generic host error
                        // box.
                        FMessageBox.mb.Show_MessageBoxInfo( DataErrors.dataError.ErrorHostTitle,  DataErrors.dataError.ErrorHostBody, passCanvas, null);
                    }

                    yield break;
                }
            } catch(System.Exception e) {
                // Malformed JSON, or an "error" value that is not a string so the cast fails,
                // lands here and shows the generic host error box.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                Debug.Log("failed to parse json: " + e.ToString());
            }

        }


    }

    public void OnClickUnLockCard () {

        string user = string.Empty + FastDataManager.fastData.USERGAMEID;
        string cardId = card.cardUID;
        string token = FastDataManager.fastData.SESSION;

        StartCoroutine(FUnLockCard(user, token, cardId));
    }

    public IEnumerator FUnLockCard (string pUserid,
                                   string pToken,
                                   string pCardId) {

        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorInvaildCard = "invaild_card";

        // Unlock has one outcome that lock lacks: the server refuses while this card is the
        // showcase card.
        string errorShowcase = "selected_showcase";

        string host = "/secure_api/cards/manage/action_unlock_card.php?";

        string hostTotal = FastLinks.fastLink.HOST;

        string pUrl = hostTotal + host
                    + "userid=" + pUserid
                    + "&card_uid=" + pCardId
                    + "&token=" + pToken;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);


        www1.timeout = PlayerStatus.TIMEOUT;


        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        }

        JsonData mData = null;
        try {
            // check for errors
            mData = JsonMapper.ToObject(www1.downloadHandler.text);

            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {

                string error = (string) mData["error"];
             

                if (error == errorInvaildUser) {
                        GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);

                } else if (error == errorShowcase) {
                    string title = "Showcased Card";
                    // Tells the player to pick a different showcase card before unlocking this
                    // one.
                    string body = "This card can't be unlocked as it's set as showcase card. please change showcase card";

                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                } else if (error == errorNoAccess) {

                        string title = DataErrors.dataError.ErrorNoAccessTitle;
                        string body = DataErrors.dataError.ErrorNoAccessBody;

                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }else if (error == errorInvaildCard) {

                    FMessageBox.mb.Show_MessageBoxInfo("Invlid Card", "There was an error trying to lock the card", passCanvas, null);
                } else if (error == successSuccess) {

                        // Mirrors the lock success path: the protect button returns, the flag is
                        // cleared and the list screen is updated.
                        btnProtect.gameObject.SetActive(true);
                        btnUnProtect.gameObject.SetActive(false);
                        card.isLocked = false;

                        _manageViewCardScript.OnCardLockChange(card.cardUID, card.isLocked);

                        Debug.Log("success");




                    FMessageBox.mb.Show_MessageBoxInfo("Card Unlocked", "Card was unlocked successfully!", passCanvas, null);

                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }

                yield break;
            }
        } catch(System.Exception e) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("failed to parse json: " + e.ToString());
        }


    }


    public void OnClickShowcase () {

        string user = string.Empty + FastDataManager.fastData.USERGAMEID;
     
        string cardUID = card.cardUID;
        string token = FastDataManager.fastData.SESSION;
        string cardId = card.cardId;

        // Sends both ids: cardUID as card_uid and the template cardId as card_path_id.
        StartCoroutine(FShowcaseCard(user, token, cardUID, cardId));
    }

    public IEnumerator FShowcaseCard (string pUserid,
                                   string pToken,
                                   string pCardId, string pCardImgPathID) {

        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorInvaildCard = "invaild_card";


        string host = "/secure_api/cards/manage/action_make_rep_card.php?";

        string hostTotal = FastLinks.fastLink.HOST;

        string pUrl = hostTotal + host
                    + "userid=" + pUserid
                    + "&card_uid=" + pCardId
                    + "&token=" + pToken
                     + "&card_path_id=" + pCardImgPathID;



        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);


        www1.timeout = PlayerStatus.TIMEOUT;


        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        if(www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
        }

        try {
            var mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {

                string error = (string) mData["error"];
               
                if(error == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                } else if (error == errorNoAccess) {

                    string title = DataErrors.dataError.ErrorNoAccessTitle;
                    string body = DataErrors.dataError.ErrorNoAccessBody;

                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                }else if (error == errorInvaildCard) {
                    string title = "Invalid Card";
                    string body = "There was an error trying to set the card as showcase";
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);
                } else if (error == successSuccess) {
                    // On success, the new showcase card is recorded locally by its template id.
                    FastDataManager.fastData.SetRepCard(pCardImgPathID);

                    // Setting a showcase also marks the card locked, with the same button, flag
                    // and list updates that a lock makes.
                    btnProtect.gameObject.SetActive(false);
                    btnUnProtect.gameObject.SetActive(true);

                    card.isLocked = true;
                    _manageViewCardScript.OnCardLockChange(card.cardUID, card.isLocked);

                    Debug.Log("success");

                    string title = "Showcased Card";
                    string body = "Card was set as showcase successfully!";
                    FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, null);

                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }

                yield break;
            }

           

        } catch(System.Exception e) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
            Debug.Log("failed to parse json: " + e.ToString());
        }

    }

    public void GoEnshrine () {

        // Hands the chosen card to the sacrifice scene through the static
        // CardManager.SelectedEnshirCard, which must be set before OpenScene runs.
        CardManager.SelectedEnshirCard = card;

        switchScene.OpenScene("sceneSacrifice");

    }

}
