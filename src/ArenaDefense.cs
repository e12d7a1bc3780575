/*
 * Shows and edits the player's arena lineup in defense or attack mode, where each row pairs one
 * card with three spell slots. Show sets the mode, fades the panel in and fetches the rows from
 * the server. RenderSlots rebuilds the rows from the JSON and wires each button to open a details
 * popup or a picker. Every edit goes through a coroutine that posts to an endpoint chosen by the
 * mode. Only when the reply's "error" field says "success" does it patch the row's
 * FArenaObjectInfo, its sprite and the two spell-id lists in place, so showType must be set before
 * any request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using System;

public class ArenaDefense : MonoBehaviour
{
    /// <summary>
    /// Row instances created by RenderSlots. isCardUsed scans them, and each render destroys them
    /// before drawing new ones.
    /// </summary>
    private List<GameObject> arrayObjects = new List<GameObject>();

    private JsonData mData;

    /// <summary>
    /// Templates cloned under passCanvas each time a filled card or spell slot is clicked; only the
    /// clone is shown and later destroyed.
    /// </summary>
    public GameObject popUpCardWindow;
    public GameObject popUpSpellWindow;

    /// <summary>
    /// Row template, hidden in Start. Each clone must have the children "card", "card/effect",
    /// "textAc", "s1", "s2", "s3" and their "effect" children, because RenderSlots looks them up by
    /// these paths.
    /// </summary>
    public GameObject rowDesign;

    /// <summary>
    /// Parent that receives every row clone.
    /// </summary>
    public GameObject contentBody;

    /// <summary>
    /// Panel that Show fades in; it must carry a CanvasGroup, whose alpha Show sets before the
    /// fade.
    /// </summary>
    public GameObject sceneDef;

    /// <summary>
    /// Spell uids currently placed in any slot of any row. isUsed checks this list; RenderSlots and
    /// doSpellUpdate keep it current.
    /// </summary>
    private List<string> listSpellIds = new List<string>();

    private ArenaHome arenaHome;

    public GameObject passCanvas;

    private SwitchScene switchScene;

    /// <summary>
    /// Image ids of the placed spells, kept in step with listSpellIds and returned by
    /// GetListSpellIds.
    /// </summary>
    private List<string> listSpellIds1 = new List<string>();

    /// <summary>
    /// At most one popup of each kind is tracked; opening another replaces the reference, and the
    /// Close methods destroy only the tracked one.
    /// </summary>
    private GameObject cardWindowPopUpIntance;
    private GameObject spellWindowPopUpIntance;

    /// <summary>
    /// Any value other than 2 is treated as defense when choosing endpoints and the JSON key.
    /// </summary>
    public int showType = 0; // 1 is defense, 2 atk

    public Sprite defaultCardImage;
    public Sprite defaultSpell;

    private static Action ang;

    // Start is called before the first frame update
    void Start()
    {
        // ArenaHome and SwitchScene must be on this same GameObject, or later tab, picker and
        // scene calls would hit null references.
        switchScene = GetComponent<SwitchScene>();
        arenaHome = GetComponent<ArenaHome>();
        rowDesign.SetActive(false);
        popUpCardWindow.SetActive(false);
        sceneDef.SetActive(false);
    }

    /// <summary>
    /// Returns the field itself, so callers see later changes made by RenderSlots and
    /// doSpellUpdate.
    /// </summary>
    public List<string> GetListSpellIds()
    {
        return listSpellIds1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Show calls this after setting showType, which decides whether defense or attack rows are
    /// requested.
    /// </summary>
    public void GetData()
    {
        StartCoroutine(DoGetData());
    }

    /// <summary>
    /// Posts the user id and session token. A network error goes to GameOffManage; otherwise the
    /// reply is parsed and, on success, the "atk" or "def" array is handed to RenderSlots.
    /// </summary>
    IEnumerator DoGetData()
    {

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        
        string host = "/secure_api/thearena/defatk/getdef.php";
        if (showType == 2)
        {
            host = "/secure_api/thearena/defatk/getatk.php";
        }
        string pUrl = FastLinks.fastLink.HOST + host;


        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);

        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);



        UnityWebRequest www;

        www = UnityWebRequest.Post(pUrl, form);

        www.timeout = PlayerStatus.TIMEOUT;
        // Suspends the coroutine until the request finishes or times out after
        // PlayerStatus.TIMEOUT seconds.
        yield return www.Send();

        // The spinner is removed before the result is checked, so it closes on the error and
        // success paths alike.
        FMessageBox.mb.EndSpinner(ob_spinner);

        bool isSuccss = false;

        if (www.isError)
        {
            // do nothing
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonInfo = www.downloadHandler.text;

            // Parse Json data
            JsonData myData = null;

            // A reply without an "error" key leaves isSuccss false, so no rows are drawn and no
            // message appears. A parse failure, or a missing s_title, s_text or s_control, lands
            // in the catch block.
            try
            {
                myData = JsonMapper.ToObject(jsonInfo);
                if (FMessageBox.mb.JsonDataContainsKey(myData, "error"))
                {

                    string server_error = (string)myData["error"];

                    // The server reports every outcome in the "error" field, including "success".
                    switch (server_error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(jsonInfo);
                            break;
                        
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                            break;

                        case "server_error":
                            string s_title = (myData["s_title"]).ToString();
                            string s_text = (myData["s_text"]).ToString();

                            var s_control = (myData["s_control"]).ToString();
                            // 0, when clicked, dismiss
                            // 1, when clicked, take to home scene!
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, delegate (string mresponse)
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




                        // Any unrecognised status shows a generic message and returns to the home
                        // scene when it is dismissed.
                        default:
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, delegate (string mresponse)
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;

                    }

                }
            }
            catch (Exception e)
            {
                // On dismissal the player is sent to the home scene.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string mresponse)
                {
                    switchScene.OpenScene("sceneHome");
                });

                Debug.Log("expection: " + e);
            }

            // isSuccss is set only after a successful parse, so myData is not null here.
            if (isSuccss)
            {
                JsonData dataArray = null;

                if (showType == 2)
                {
                    dataArray = myData["atk"];
                }
                else
                {
                    dataArray = myData["def"];
                }

                

                // RenderSlots runs outside the try block, so a malformed row, for example a
                // non-numeric slot_number, throws out of this coroutine and is not caught here.
                RenderSlots(dataArray);
            }


        }

    }

    /// <summary>
    /// True when the spell uid sits in any slot of any rendered row.
    /// </summary>
    public bool isUsed(string pSpell_uid)
    {
        if(listSpellIds.Contains (pSpell_uid))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Walks every rendered row and compares the card uid stored on its "card" child. After a
    /// removal, doCardUpdate stores "0" as the uid, so passing "0" matches cleared rows.
    /// </summary>
    public bool isCardUsed(string pid)
    {
        foreach (GameObject mObj in arrayObjects)
        {
            GameObject mCardObj = mObj.transform.Find("card").gameObject;
            FArenaObjectInfo fInfo = mCardObj.GetComponent<FArenaObjectInfo>();
            if (fInfo != null )
            {
                if (fInfo.card_uid.Equals(pid) )
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// pd 2 selects attack; any other value selects defense. The tabs are hidden, the matching
    /// button is highlighted and the panel fades in while the data loads.
    /// </summary>
    public void Show(int pd)
    {
        showType = pd;
        arenaHome.HideAllTabs();

        // change the focus of both buttons!
        if(pd == 2)
        {
            arenaHome.SetButton(ArenaHome.BTN_ATK);
        }
        else
        {
            arenaHome.SetButton(ArenaHome.BTN_DEF);
        }

        CanvasGroup cg = sceneDef.GetComponent<CanvasGroup>();
        // Alpha is zeroed before activation so the panel does not flash at full opacity before
        // Juice fades it in.
        cg.alpha = 0;
        sceneDef.SetActive(true);
        Juice.Instance.FadeGroup(sceneDef.GetComponent<CanvasGroup>(), 0.3f, 1, true, delegate ()
        {

        });

        // The fetch runs while the fade is still in progress.
        GetData();
    }

    public void HideTab()
    {
        // Only deactivates the panel; the rows stay until the next render.
        sceneDef.SetActive(false);
    }

    public void Hide()
    {
        // Closes only the card picker; the panel and any popup are left as they are.
        arenaHome.GetArenaCardSelect().Hide();
    }

    /// <summary>
    /// Destroys the previous rows and clears both spell lists, then builds one row per entry. Each
    /// entry needs "slot_number", "card_uid", "spells" and "card" keys; a "card" value with Count 0
    /// means the slot has no card.
    /// </summary>
    public void RenderSlots(JsonData mData)
    {
        foreach(GameObject mObj in arrayObjects)
        {
            Destroy(mObj);
        }
        arrayObjects.Clear();
        listSpellIds.Clear();
        listSpellIds1.Clear();


        for (int i = 0; i < mData.Count; i++)
        {
            string id = (mData[i]["id"]).ToString();
            string slot_number = (mData[i]["slot_number"]).ToString(); // in db it's the number, 1 or 2
            string card_uid = (mData[i]["card_uid"]).ToString(); // card uid

            JsonData _spelljs = mData[i]["spells"];
            JsonData _cardjs = mData[i]["card"]; 

            // header part!!!
            GameObject g = Instantiate(rowDesign) as GameObject;
            g.SetActive(true);
            // 1, card dsign reference
            Button btnCard = g.transform.Find("card").GetComponent<Button>();
            Image imgCard = g.transform.Find("card").GetComponent<Image>();
            
            var txtAch = g.transform.Find("textAc").GetComponent<TextMeshProUGUI>();
            FArenaObjectInfo objPointer = g.transform.Find("card").GetComponent<FArenaObjectInfo>();

            GameObject effect = g.transform.Find("card/effect").gameObject;

            txtAch.text = string.Empty;

            // int.Parse throws on a non-numeric slot_number, which stops the rendering of the
            // remaining rows.
            objPointer.slot = int.Parse(slot_number);
            objPointer.SetCardSet(false);
            objPointer.textAc = txtAch;
            objPointer.cardeffect = effect;

            // default card image
            imgCard.sprite = defaultCardImage;

            // Stays 0 for a row without a card. The click handler captures the value it has when
            // the row is drawn.
            int cardSpeed = 0;
            // card
            if (_cardjs.Count <= 0)
            {
                // do nothing, this is default card since no card is set yet
                objPointer.SetCardSet(false);

            }
            else
            {
                string card_imgid = (_cardjs["card_imgid"]).ToString();
                string atk_card = (_cardjs["atk"]).ToString();
                string def_card = (_cardjs["def"]).ToString();
                string cardlvl = (_cardjs["lvl"]).ToString();
                string cardmaxlvl = (_cardjs["maxlvl"]).ToString();
                cardSpeed = int.Parse((_cardjs["speed"]).ToString());

                // A card that is present replaces the default sprite with its thumbnail and stores
                // its uid, image id and speed on the row's info.
                imgCard.sprite = CardManager.cardManager.getFCardSpriteThumbnail(card_imgid);

                objPointer.card_uid = card_uid;
                objPointer.card_imgid = card_imgid;
                objPointer.SetCardSet(true);
                objPointer.speed = cardSpeed;

            }

            // Clears any listeners already on the clone's button before adding the one for this
            // row.
            btnCard.onClick.RemoveAllListeners();

            // The closure captures this row's text, image and info, so each button edits only its
            // own row.
            btnCard.onClick.AddListener( delegate {
                ChangeCard (txtAch, cardSpeed, imgCard, objPointer, false);
            });

            // Passing false keeps the template's local layout rather than its world position under
            // contentBody.
            g.transform.SetParent(contentBody.transform, false);

            // Every row has exactly three spell slots, s1 to s3, each with its own info, image,
            // effect and button.
            var slot1 = g.transform.Find("s1").GetComponent<FArenaObjectInfo>();
            var slot2 = g.transform.Find("s2").GetComponent<FArenaObjectInfo>();
            var slot3 = g.transform.Find("s3").GetComponent<FArenaObjectInfo>();

            Image slotimg1 = g.transform.Find("s1").GetComponent<Image>();
            Image slotimg2 = g.transform.Find("s2").GetComponent<Image>();
            Image slotimg3 = g.transform.Find("s3").GetComponent<Image>();

            GameObject effect1 = g.transform.Find("s1/effect").gameObject;
            GameObject effect2 = g.transform.Find("s2/effect").gameObject;
            GameObject effect3 = g.transform.Find("s3/effect").gameObject;

            slot1.effect = effect1;
            slot2.effect = effect2;
            slot3.effect = effect3;


            Button btn_s1 = g.transform.Find("s1").GetComponent<Button>();
            Button btn_s2 = g.transform.Find("s2").GetComponent<Button>();
            Button btn_s3 = g.transform.Find("s3").GetComponent<Button>();

            // reset the listeners
            btn_s1.onClick.RemoveAllListeners();
            btn_s2.onClick.RemoveAllListeners();
            btn_s3.onClick.RemoveAllListeners();

            // add the listeners
            btn_s1.onClick.AddListener(delegate {
                OnSpellChange(slotimg1, slot1, false, false, objPointer);
            });

            btn_s2.onClick.AddListener(delegate {
                 OnSpellChange(slotimg2, slot2, false, false, objPointer);
            });

            btn_s3.onClick.AddListener(delegate {
                 OnSpellChange(slotimg3, slot3, false, false, objPointer);
            });

            // Links the three slot infos to the row's card info, in slot order.
            objPointer.arrayObjects.Add(slot1);
            objPointer.arrayObjects.Add(slot2);
            objPointer.arrayObjects.Add(slot3);

            // Reassigned for each spell, so it always holds the speed of the spell currently being
            // placed.
            int _tspeed = 0;
            
            // SET SPELL DETAILS NOW!!! LOOP AGAIN!!!!! SPELLS!!!!!!!
            for (int x = 0; x < _spelljs.Count; x++)
            {

                string spellid = (_spelljs[x]["id"]).ToString();
                string spell_slot = (_spelljs[x]["slot_number"]).ToString();
                string spell_uid = (_spelljs[x]["_spell_uid"]).ToString();
                string spell_imgid = (_spelljs[x]["_spellimgid"]).ToString();
                string spell_level = (_spelljs[x]["_spelllvl"]).ToString();

                string _slotdata_id = (_spelljs[x]["slotdata_id"]).ToString();


                FSpellInfo m_info = new FSpellInfo();

                // A null result means no spell matches this image id and level; the slot then gets
                // the default sprite, is marked not set and has speed 0.
                ArenaSpell _t_ArenaSpell =  m_info.GetSpell(spell_imgid, int.Parse(spell_level));
                Sprite mSpell = CardManager.cardManager.getFSpellSprite(spell_imgid);

                bool isSpellSet = true;

                if (_t_ArenaSpell == null)
                {
                    isSpellSet = false;
                    mSpell = this.defaultSpell;
                    _tspeed = 0;
                }
                else
                {
                    // Speed comes from rarity; for example, "rare" gives 6.
                    _tspeed = GetSpeedPerSpell(_t_ArenaSpell.Rarity);
                }

                // The uid and image id are recorded even when the lookup failed, so isUsed still
                // reports them as placed.
                listSpellIds.Add(spell_uid);
                listSpellIds1.Add(spell_imgid);


                // A slot_number outside 1 to 3 matches no case: the spell is recorded in the lists
                // but shown in no slot.
                int index = int.Parse(spell_slot);
                switch (index)
                {
                    case 1:
                        slotimg1.sprite = mSpell;
                        slot1.bind_id = spellid;
                        slot1.spell_uid = spell_uid;
                        slot1.spell_imgid = spell_imgid;
                        slot1.spell_lvl = int.Parse(spell_level);
                        slot1.slotdata_id = _slotdata_id ;

                        slot1.slot = index;

                        if(isSpellSet)
                        {
                            slot1.SetSpellSet(true);
                        }
                        else
                        {
                            slot1.SetSpellSet(false);
                        }

                        slot1.speed = _tspeed;

                        break;

                    case 2:
                    slotimg2.sprite = mSpell;
                        slot2.bind_id = spellid;
                        slot2.spell_uid = spell_uid;
                        slot2.spell_imgid = spell_imgid;
                        slot2.spell_lvl = int.Parse(spell_level);
                        slot2.slotdata_id = _slotdata_id;

                        slot2.slot = index;

                        if (isSpellSet)
                        {
                            slot2.SetSpellSet(true);
                        }
                        else
                        {
                            slot2.SetSpellSet(false);
                        }

                        slot2.speed = _tspeed;

                        break;

                    case 3:
                        slotimg3.sprite = mSpell;
                        slot3.bind_id = spellid;
                        slot3.spell_uid = spell_uid;
                        slot3.spell_imgid = spell_imgid;
                        slot3.spell_lvl = int.Parse(spell_level);
                        slot3.slotdata_id = _slotdata_id;
                        slot3.slot = index;

                        if (isSpellSet)
                        {
                            slot3.SetSpellSet(true);
                        }
                        else
                        {
                            slot3.SetSpellSet(false);

                        }

                        slot3.speed = _tspeed;
                        break;

                }
            }

            // Called after all slots are filled, so the row's text reflects both the card and its
            // spells.
            objPointer.UpdateTexts();
            arrayObjects.Add(g);

        }

    }

    /// <summary>
    /// With a card set and isReq false, this opens a details popup with close, change and remove
    /// buttons. Otherwise, for an empty slot or after Change is pressed, it opens the card picker,
    /// and the chosen card is posted through UpdateDefCard.
    /// </summary>
    private void ChangeCard(TextMeshProUGUI textAc, int speed,Image pImage, FArenaObjectInfo pArenaOb, bool isReq)
    {
        // isReq is true only when Change is pressed in the popup, which is closed before the
        // picker opens.
        if(isReq)
        {
            ClosePopUpCardWindow();
        }
        if(pArenaOb.getIsCardSet() && !isReq)
        {
            // show the popup windw
            GameObject c = Instantiate(popUpCardWindow) as GameObject;
            c.SetActive(true);
            c.transform.SetParent(passCanvas.transform, false);
            Button btnDelCard = c.transform.Find("content/ButtonRemoveCard").GetComponent<Button>();
            Button btnChange = c.transform.Find("content/ButtonChange").GetComponent<Button>();
            Button btnX = c.transform.Find("content/ButtonX").GetComponent<Button>();

            Image imageCardBig = c.transform.Find("content/card").GetComponent<Image>();
            // The popup shows the same sprite the row currently displays.
            imageCardBig.sprite = pImage.sprite;

            btnX.onClick.AddListener( delegate() {
                ClosePopUpCardWindow();
            });

            btnChange.onClick.AddListener( delegate() {
                ChangeCard(textAc, speed, pImage, pArenaOb, true);
            });

            btnDelCard.onClick.AddListener( delegate() {
                // Removal posts card uid "0" and image id "0"; doCardUpdate treats uid "0" as
                // clearing the slot.
                this.UpdateDefCard (textAc, speed, "0", "" + pArenaOb.slot, "0" , pImage, pArenaOb);
            });


            cardWindowPopUpIntance = c;
            return;
        }

        // The picker supplies the chosen card's uid, speed and id; the id is stored as the row's
        // image id.
        arenaHome.GetArenaCardSelect().Show(delegate (FCard fCard)
        {
            Debug.Log("On card change: " + fCard.cardId);
            string pCardUid = fCard.cardUID;
            this.UpdateDefCard(textAc, fCard.cardSpeed, pCardUid, "" + pArenaOb.slot, fCard.cardId, pImage, pArenaOb);


        });
    }

    /// <summary>
    /// Does nothing when no card popup is open, so calling it repeatedly is harmless.
    /// </summary>
    private void ClosePopUpCardWindow()
    {
        if(this.cardWindowPopUpIntance == null)
        {
             return;
        }

        Destroy(cardWindowPopUpIntance);
        cardWindowPopUpIntance = null;
    }

    /// <summary>
    /// Works the same way as ChangeCard for a spell slot: a filled slot opens a details popup
    /// unless isReq is set; otherwise the spell picker opens. isRemove closes the popup and is
    /// passed on to ChangeSpell.
    /// </summary>
    private void OnSpellChange(Image pImage, FArenaObjectInfo pArenaObj, bool isReq, bool isRemove, FArenaObjectInfo pCardArenaOb)
    {
        Debug.Log("spell change requests! : " + pArenaObj.slot);

        if(isReq || isRemove)
        {
            this.ClosePopUpSpellWindow();
        }


        if(pArenaObj.getIsSpellSet() && !isReq)
        {
            // show the popup windw
            GameObject c = Instantiate(popUpSpellWindow) as GameObject;
            c.SetActive(true);
            c.transform.SetParent(passCanvas.transform, false);
            Button btnDelCard = c.transform.Find("content/ButtonRemoveSpell").GetComponent<Button>();
            Button btnChange = c.transform.Find("content/ButtonChange").GetComponent<Button>();
            Button btnX = c.transform.Find("content/ButtonX").GetComponent<Button>();

            Image imageCardBig = c.transform.Find("content/spellicon").GetComponent<Image>();
            imageCardBig.sprite = pImage.sprite;

            // spell icon
            GameObject spell_info_view = c.transform.Find("content/mPopUp").gameObject;
            FSpellInfo sinfo = new FSpellInfo();
            // Name and description are looked up from the image id and level stored on the slot.
            ArenaSpell spellFetch = sinfo.GetSpell(pArenaObj.spell_imgid, pArenaObj.spell_lvl);

            TextMeshProUGUI textTitle = spell_info_view.transform.Find("textTitle").GetComponent<TextMeshProUGUI>();;
            TextMeshProUGUI textData = spell_info_view.transform.Find("textData").GetComponent<TextMeshProUGUI>();;

            textTitle.text = spellFetch.SpellName;
            textData.text = spellFetch.SpellInfo;

            btnX.onClick.AddListener( delegate() {
                ClosePopUpSpellWindow();
            });

            btnChange.onClick.AddListener( delegate() {
                OnSpellChange(pImage, pArenaObj, true, false, pCardArenaOb);
            });

            btnDelCard.onClick.AddListener( delegate() {
                // Removal posts spell id "0" with a null spell; the "0" branch of doSpellUpdate
                // never reads the spell.
                this.UpdateDefSpell(pArenaObj.bind_id, "" + pArenaObj.slot, "0", pArenaObj.slotdata_id,  pImage, null, pArenaObj, pCardArenaOb);
            });


            spellWindowPopUpIntance = c;
            return;
        }

        
        // isReq is passed as false because the picker does not read it.
        ChangeSpell(pImage, pArenaObj, false, isRemove, pCardArenaOb);
    }

    /// <summary>
    /// Does nothing when no spell popup is open.
    /// </summary>
    private void ClosePopUpSpellWindow()
    {
        if(this.spellWindowPopUpIntance == null)
        {
             return;
        }

        Destroy(spellWindowPopUpIntance);
        spellWindowPopUpIntance = null;
    }

    /// <summary>
    /// Opens the spell picker. Its callback posts the choice and hides the picker at once, without
    /// waiting for the server's reply.
    /// </summary>
    public void ChangeSpell(Image pImage, FArenaObjectInfo pArenaOb, bool isReq, bool isRemove, FArenaObjectInfo pCardArenaOb)
    {
        arenaHome.GetArenaPickSelect().Show(delegate (ArenaSpell arenaSpell)
        {
            string pSpellud = arenaSpell.spell_uid;

            // With isRemove, whatever spell is picked is sent as "0", which clears the slot.
            if(isRemove)
            {
                pSpellud = "0";
            }

            this.UpdateDefSpell(pArenaOb.bind_id, "" + pArenaOb.slot, pSpellud, pArenaOb.slotdata_id,  pImage, arenaSpell, pArenaOb, pCardArenaOb);

            arenaHome.GetArenaPickSelect().Hide();
        });
    }

    public void UpdateDefSpell(string pid, string pSlot, string spell_id, string slotdata_id, Image pImage, ArenaSpell pArenaSpell, FArenaObjectInfo pArenaOb, FArenaObjectInfo pCardArenaOb)
    {
        // The slot's bind_id and slotdata_id are sent with the update.
        StartCoroutine(doSpellUpdate(
            pid, pSlot, spell_id, slotdata_id, pImage,  pArenaSpell, pArenaOb, pCardArenaOb
        ));
    }

    /// <summary>
    /// Waits one frame, then posts the row id, slot, slotdata_id and spell id to the defense or
    /// attack endpoint. It updates the slot only when the reply says "success"; error handling
    /// matches DoGetData.
    /// </summary>
    IEnumerator doSpellUpdate(string pid, string pSlot, string spell_id, string slotdata_id, Image pImage, ArenaSpell pArenaSpell, FArenaObjectInfo pArenaOb, FArenaObjectInfo pCardArenaOb)
    {
        yield return null;

        Debug.Log("spell id: " + spell_id);

        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        
        string host = "/secure_api/thearena/spells/update_spell_def.php";
        if (showType == 2)
        {
            host = "/secure_api/thearena/spells/update_spell_atk.php";
        }
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("id", "" + pid);
        form.AddField("slot", "" + pSlot);
        form.AddField("slotdata_id", "" + slotdata_id);
        form.AddField("spell_id", "" + spell_id);

        GameObject ob_spinner = null;

        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www;

        www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
        bool isSuccss = false;

        if (www.isError)
        {
            // do nothing
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonInfo = www.downloadHandler.text;

            // Parse Json data
            JsonData myData = null;

            try
            {
                myData = JsonMapper.ToObject(jsonInfo);
                if (FMessageBox.mb.JsonDataContainsKey(myData, "error"))
                {

                    string server_error = (string)myData["error"];

                    switch (server_error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(jsonInfo);
                            break;
                        
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                            break;

                        case "server_error":
                            string s_title = (myData["s_title"]).ToString();
                            string s_text = (myData["s_text"]).ToString();

                            var s_control = (myData["s_control"]).ToString();
                            // 0, when clicked, dismiss
                            // 1, when clicked, take to home scene!
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, delegate (string mresponse)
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
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, delegate (string mresponse)
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;

                    }

                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string mresponse)
                {
                    switchScene.OpenScene("sceneHome");
                });

                Debug.Log("expection: " + e);
            }

            if (isSuccss)
            {
                // Spell id "0" clears the slot: default sprite, old ids dropped from both lists,
                // speed 0, and the row text refreshed through the card's info.
                if(spell_id.Equals("0"))
                {
                    pImage.sprite = this.defaultSpell;
                    pArenaOb.SetSpellSet(false);
                    this.listSpellIds.Remove(pArenaOb.spell_uid);

                    this.listSpellIds1.Remove(pArenaOb.spell_imgid);

                    pArenaOb.speed = 0;

                    pCardArenaOb.UpdateTexts();

                    ClosePopUpSpellWindow();
                }
                else
                {
                    
                    pArenaOb.SetSpellSet(true);
                    pImage.sprite = CardManager.cardManager.getFSpellSprite(pArenaSpell.SpellId);
                    // The old ids are removed before the new ones are added, so the lists hold one
                    // entry per occupied slot. For example, replacing spell A with B leaves B
                    // listed and not A. List.Remove drops only the first match.
                    this.listSpellIds.Remove(pArenaOb.spell_uid);
                    this.listSpellIds1.Remove(pArenaOb.spell_imgid);

                    pArenaOb.spell_uid = pArenaSpell.spell_uid;
                    pArenaOb.spell_imgid = pArenaSpell.SpellId;
                    pArenaOb.spell_lvl = pArenaSpell.spellLevel;
                    this.listSpellIds.Add(pArenaSpell.spell_uid);

                    this.listSpellIds1.Add(pArenaOb.spell_imgid);

                    // The new speed comes from the picked spell's rarity; for example, "epic"
                    // gives 4.
                    pArenaOb.speed = GetSpeedPerSpell(pArenaSpell.Rarity);

                    // The card's info, not the slot's, refreshes the row text, since it holds all
                    // three slots.
                    pCardArenaOb.UpdateTexts();
                    
                }

            }


        }
    }

    /// <summary>
    /// pCarduid "0" removes the card; speed and cardImgid are applied only on success.
    /// </summary>
    public void UpdateDefCard(TextMeshProUGUI textAc, int speed,  string pCarduid, string pSlot,  string cardImgid, Image pImage, FArenaObjectInfo pArenaOb)
    {
        StartCoroutine(doCardUpdate(
            textAc, speed, pCarduid, pSlot, cardImgid, pImage, pArenaOb
        ));
    }

    /// <summary>
    /// Waits one frame, then posts the card uid and slot to the defense or attack endpoint. Error
    /// handling matches DoGetData.
    /// </summary>
    IEnumerator doCardUpdate(TextMeshProUGUI textAc, int speed,  string pCarduid, string pSlot,  string cardImgid, Image pImage, FArenaObjectInfo pArenaOb)
    {
        yield return null;


        string uid = "" + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;


        string host = "/secure_api/thearena/defatk/update_def.php";
        if (showType == 2) {
            host = "/secure_api/thearena/defatk/update_atk.php";
        }
        string pUrl = FastLinks.fastLink.HOST + host;

        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("carduid", "" + pCarduid);
        form.AddField("slot", "" + pSlot);

        GameObject ob_spinner = null;

        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www;

        www = UnityWebRequest.Post(pUrl, form);
        www.timeout = PlayerStatus.TIMEOUT;
        yield return www.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);
        bool isSuccss = false;

        if (www.isError)
        {
            // do nothing
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            string jsonInfo = www.downloadHandler.text;

            // Parse Json data
            JsonData myData = null;

            try
            {
                myData = JsonMapper.ToObject(jsonInfo);
                if (FMessageBox.mb.JsonDataContainsKey(myData, "error"))
                {

                    string server_error = (string)myData["error"];

                    switch (server_error)
                    {
                        case "invaild_user":
                            GameOffManage.gamemanage.OnLoginInvaild(jsonInfo);
                            break;
                        
                        case "no_access":
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                            break;

                        case "server_error":
                            string s_title = (myData["s_title"]).ToString();
                            string s_text = (myData["s_text"]).ToString();

                            var s_control = (myData["s_control"]).ToString();
                            // 0, when clicked, dismiss
                            // 1, when clicked, take to home scene!
                            FMessageBox.mb.Show_MessageBoxInfo(s_title, s_text, passCanvas, delegate (string mresponse)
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
                            FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, delegate (string mresponse)
                            {
                                switchScene.OpenScene("sceneHome");
                            });
                            break;

                    }

                }
            }
            catch (Exception e)
            {
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, delegate (string mresponse)
                {
                    switchScene.OpenScene("sceneHome");
                });

                Debug.Log("expection: " + e);
            }

            if (isSuccss)
            {
                // The uid and image id are stored even when they are "0", which is what isCardUsed
                // later compares against.
                pArenaOb.card_uid = pCarduid;
                pArenaOb.card_imgid = cardImgid;

                // The picker is hidden on both branches, including a removal started from the
                // popup.
                arenaHome.GetArenaCardSelect().Hide();

                if (pCarduid.Equals("0"))
                {
                    pImage.sprite = this.defaultCardImage;
                    pArenaOb.SetCardSet(false);
                    pArenaOb.speed = 0;
                    pArenaOb.UpdateTexts();

                    ClosePopUpCardWindow();
                }
                else
                {
                    
                    pArenaOb.SetCardSet(true);
                    pImage.sprite = CardManager.cardManager.getFCardSpriteThumbnail(cardImgid);
                    // The speed is the picked card's speed; a removal sets 0 instead.
                    pArenaOb.speed = speed;
                    pArenaOb.UpdateTexts();
                }
            }


        }
    }
    

    /// <summary>
    /// Rarer spells give a lower speed: common 10, uncommon 8, rare 6, epic 4, legendary 2. Any
    /// other value, including null, gives 0.
    /// </summary>
    int GetSpeedPerSpell(string pRarity)
    {
        int g = 0;

        switch (pRarity)
        {
            case "common": g = 10; break;
            case "uncommon": g = 8; break;
            case "rare": g = 6; break;
            case "epic": g = 4; break;
            case "legendary": g = 2; break;
            default: g = 0; break;
        }

        return g;
    }



    

}
