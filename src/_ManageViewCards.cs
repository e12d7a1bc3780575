/*
 * Loads the player's owned cards from the server and feeds them to the list adaptor. Start sends a
 * POST with the user id and token. processData then either shows a message for a reported error or
 * hands the JSON array to make_cards, which merges each server entry with its locally known card
 * template into an FCard. Two lists hold the cards: listItems_real keeps the full loaded set, and
 * listItems holds what is currently displayed and is replaced when the filter screen returns.
 * Clicking a card opens the _ManageShowCard on the same GameObject, which reports lock changes
 * back through OnCardLockChange.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using System;

public class _ManageViewCards : MonoBehaviour {

    public GameObject passCanvas;
    public TextMeshProUGUI textTitleDisplay;

    public ManageEternalAdaptor mAdaptor;

    _ManageShowCard manageShowCard;


    /// <summary>
    /// The cards currently displayed; replaced as a whole by the filter result.
    /// </summary>
    private List<FCard> listItems = new List<FCard>();
    /// <summary>
    /// The full set from the last load. The filter screen always starts from this list rather than
    /// from the filtered one.
    /// </summary>
    private List<FCard> listItems_real = new List<FCard>();

    /// <summary>
    /// Holds this value until a load overwrites it with the max_slots field of the card entries.
    /// </summary>
    private int max_slots = 150;

  
    void Start () {
        manageShowCard = GetComponent<_ManageShowCard>();
        textTitleDisplay.text = "Cards owned: 0";

        StartCardLoading();

    }

 


    public void StartCardLoading () {
        StartCoroutine( GetCardsOwned() );
    }

    private IEnumerator GetCardsOwned ()
    {
        // Both lists are emptied before the request, so a reload never duplicates cards.
        listItems.Clear();
        listItems_real.Clear();

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/cards/manage/v1/vieweternals.php?";
        string pUrl = FastLinks.fastLink.HOST + host;


        WWWForm form = new WWWForm();
        // The credentials are sent as POST form fields rather than in the query string.
        form.AddField("userid", string.Empty + uid);
        form.AddField("token", string.Empty + token);


        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);


        www1.timeout = PlayerStatus.TIMEOUT;

        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);

        // A transport failure goes to the global host-error handler, and processData is skipped.
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        } else {
            string strRespJSON = www1.downloadHandler.text;

            processData(strRespJSON);
        }
    }

    
    private void processData(string pJsonData)
    {
        string keyNoCards = "no_cards";
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";


        
        JsonData mData = null;
        try
        {
            mData = JsonMapper.ToObject(pJsonData);
            // An "error" key means the reply has no card list. Every branch here ends at the
            // return, so make_cards runs only on a reply without that key.
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
            {
                string error = (string)mData["error"];
                if(error == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                }else if(error == errorNoAccess)
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorNoAccessTitle, DataErrors.dataError.ErrorNoAccessBody, passCanvas, null);
                }else if (error == keyNoCards)
                {
                    string titleError = "No Cards";
                    string error_body = "You do not have any cards";
                    FMessageBox.mb.Show_MessageBoxInfo(titleError, error_body, passCanvas, null);

                }
                else
                {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);
                }
                
                return;
            }

            // make_cards runs inside the try. A missing field, or a speed or max_slots that is not
            // a number, in any entry aborts the whole load and shows the host error box. Cards
            // built before the failure stay in the lists but never reach the adaptor.
            make_cards(mData);
        } catch(Exception e)
        {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, null);

            Debug.Log("expection: "+e.ToString());
        }
        
    }

    private void make_cards(JsonData mData)
    {
        // mData is read as a JSON array holding one object per owned card.
        int mItemCount = mData.Count;
        for (int i = 0; i < mItemCount; i++)
        {
       
            FCard fCard = new FCard();

            string CardUID = mData[i]["card_uid"].ToString();
            string card_path = mData[i]["card_path"].ToString();

            string card_atk = mData[i]["card_atk"].ToString();

            string card_def = mData[i]["card_def"].ToString();

            string card_level = mData[i]["card_lvl"].ToString();
            string card_maxlevel = mData[i]["card_maxlvl"].ToString();

            string card_skill_level = mData[i]["card_skill_level"].ToString();
            string card_skill_maxlevel = mData[i]["card_maxskill_lvl"].ToString();

            string card_has_skill = mData[i]["card_has_skill"].ToString();


            string card_type = mData[i]["card_type"].ToString();
            string card_rare_type = mData[i]["card_rare_type"].ToString();
            
            string card_skill_id = mData[i]["card_skill_id"].ToString();
            string card_skill_name = mData[i]["card_skill_name"].ToString();

            string card_is_locked = mData[i]["card_locked"].ToString();


            string card_cur_xp = mData[i]["card_cur_xp"].ToString();
            string card_xp_needed = mData[i]["card_xp_needed"].ToString();

            string card_mp_spent = mData[i]["card_mp_spent"].ToString();

            string card_oty = mData[i]["card_oty"].ToString();
            string card_value = mData[i]["card_value"].ToString();
            string card_party_cost = mData[i]["card_party_cost"].ToString();
            string card_stage = mData[i]["stage"].ToString();

            int card_speed = int.Parse(mData[i]["speed"].ToString());

            // Every entry carries max_slots, and each one overwrites the last, so the value from
            // the final entry is the one shown in the title.
            max_slots = int.Parse(mData[i]["max_slots"].ToString());

            // The name, description, skill text and image path come from the local template found
            // by card_path. The stats, level and lock state come from the server entry.
            FCard localCard = CardManager.cardManager.getFCard(card_path);
            if(null == localCard)
            {
                // An entry whose template is not found is logged and left out of both lists.
                Debug.Log("local card is null ID: " + card_path);
            }else{

                // Only the exact lowercase string "true" sets the flag; any other value leaves the
                // default of false.
                if (card_has_skill == "true")
                {
                    fCard.hasSkill = true;
                }
            

                fCard.CardInit(localCard.cardName, card_path, localCard.cardInfo, card_maxlevel, card_type, card_rare_type, localCard.cardSkillInfo, localCard.cardImagePath);

   
                if (card_is_locked == "true")
                {
                    fCard.isLocked = true;
                }

                fCard.cardStage = card_stage;
                fCard.cardUID = CardUID;
                fCard.cardLevel = card_level;
                fCard.cardCurXp = card_cur_xp;
                fCard.cardNeededXp = card_xp_needed;
                fCard.cardAtk = card_atk;
                fCard.cardDef = card_def;
                fCard.cardSpeed = card_speed;
                fCard.cardSkillName = card_skill_name;
                fCard.cardSkillLevel = card_skill_level;
                fCard.cardSkillID = card_skill_id;
                fCard.cardMaxSkillLevel = card_skill_maxlevel;
                fCard.cardMpSpent = card_mp_spent;
                fCard.cardOty = card_oty;
                fCard.cardValue = card_value;
                fCard.cardPartyCost = card_party_cost;


                listItems.Add(fCard);
                listItems_real.Add(fCard);
            }
        }


        AddNewCardData(listItems);
        // mItemCount counts every server entry, including any skipped for a missing template. For
        // 12 entries and 150 slots, the title reads "Cards owned: 12/150".
        textTitleDisplay.text = "Cards owned: " + mItemCount + "/" + max_slots;

    }



    private void AddNewCardData(List<FCard> pData) {
        var newData = new List<object>();


        // Unused assets are cleared before the adaptor receives each new batch of items.
        FastLinks.fastLink.CleanUnusedAssets();

        foreach (var c in pData) {
            var data = new ManageEnternalData();
            data.card = c;
            newData.Add(data);
            
        }

        mAdaptor.AddData(newData);
    }

    private void RemoveItem (object pOb) {
        mAdaptor.RemoveItem(pOb);
    }


    public void OnCardLockChange(string pCardUID, bool pChange) {

        // Changes only the first card in listItems whose UID matches, then stops.
        foreach(var item in listItems) {
            if (item.cardUID == pCardUID) {
                item.isLocked = pChange;
                break;
            }
        }
    }

    public void OnCardClick (FCard pCard) {
        Debug.Log("on card clicked");
        manageShowCard.Show(pCard, this);
    }



    public void Show_SortScreen() {

        // The filter always receives the full listItems_real. Its callback replaces listItems with
        // the result and sends that list to the adaptor again.
        FMessageBox.mb.ShowFilterScene(passCanvas, listItems_real, (lv) => {
            listItems = lv;

            AddNewCardData(listItems);
        });

    }
}
