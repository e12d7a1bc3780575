/*
 * Runs a mission boss battle scene. On start it places the hero and a boss for the current world,
 * resets the three card slots, and requests the friend list. That response sets the boss's hit
 * points and the player's own card. Slots two and three are filled by picking friends from a
 * scrolling list, and each attack subtracts the summed attack of all three slots from the boss's
 * hit points. A chain of coroutines delays the outcome: a defeated boss rolls a potion drop and
 * reports to the server, while a surviving boss shows the lose screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class _MissionBoss : MonoBehaviour {
    public GameObject playerPos;
    public GameObject enemyPos;
    public GameObject passCanvas;
    private GameObject boss;
    public SpriteRenderer bg1;
    public Image proBar;
    /// <summary>
    /// Incremented once per accepted attack in ActionAttack; nothing in this class reads it back.
    /// </summary>
    private int attacks;
    /// <summary>
    /// Current boss hit points, set equal to hp_max when the friend list response arrives and
    /// lowered by each attack, never below zero.
    /// </summary>
    private float hp_cur;
    private float total_dps;
    public GameObject card1;
    public GameObject card2;
    public GameObject card3;
    public Sprite defaultCardImage;
    public GameObject passFriendsPrefab;
    public RectTransform scrollBody;
    public GameObject friendScreen;
    /// <summary>
    /// Which friend slot the open picker fills: 1 targets card2 and 2 targets card3, matching the
    /// numbering used by RemoveCard.
    /// </summary>
    private int card_pick_num;
    /// <summary>
    /// Becomes true only when the friend list response holds at least one entry; ShowFriendsPick
    /// refuses to open the picker until then.
    /// </summary>
    private bool hasFriends;
    /// <summary>
    /// Attack values of the three slots; an empty slot holds zero, so it adds nothing to the summed
    /// damage.
    /// </summary>
    private long card1_atk;
    private long card2_atk;
    private long card3_atk;
    public GameObject winScreen;
    public GameObject loseScreen;
    public Image imgPotion;
    public Text textPotion;
    public Sprite smallPotion;
    public Sprite largePotion;
    /// <summary>
    /// Potion drop code sent to the server as "dx": 0 for none, 1 for the small jar, 2 for the
    /// large jar.
    /// </summary>
    private int drop;
    private SwitchScene switchScene;
    private _FHero _hero;
    private int element;
    private List<GameObject> listItems = new List<GameObject>();
    /// <summary>
    /// Gate for ActionAttack: an attack proceeds only while this is true, and ActionAttack sets it
    /// false as soon as an attack is accepted.
    /// </summary>
    private float atk_speed = 0.5f;
    private float enemy_dead_delay = 0.5f;
    private bool isOver = true;
    /// <summary>
    /// Placeholder maximum used until processListData replaces it with the boss_hp value from the
    /// server.
    /// </summary>
    private float hp_max = 100f;
    /// <summary>
    /// Height in scroll units given to each friend row when sizing the scroll body.
    /// </summary>
    private float rowH = 183f;
    private string card1_path = string.Empty;
    private string card2_path = string.Empty;
    private string card2_id = string.Empty;
    private string card3_path = string.Empty;
    private string card3_id = string.Empty;

    /// <summary>
    /// The order matters: element must be read before getPlayer picks the hero. The screens are
    /// hidden and the progress bar drawn before FetchFriends starts the network request that fills
    /// in the real boss hit points.
    /// </summary>
    private void Start() {
        switchScene = GetComponent<SwitchScene>();
        element = FastDataManager.fastData.PLAYERELEMENT;
        getPlayer();
        boss = getEnemy();
        if (boss == null) {
            Debug.Log("boss is null");
        }
        SetCards();
        SetBackgrounds();
        winScreen.SetActive(false);
        loseScreen.SetActive(false);
        updateProgress();
        friendScreen.SetActive(false);
        FetchFriends();
    }

    /// <summary>
    /// Uses the hero object supplied by the data loader for the player's element rather than
    /// instantiating one. It keeps its _FHero component so ActionAttack can play the attack
    /// animation.
    /// </summary>
    private GameObject getPlayer() {
        GameObject hero = _DataLoader.dataload.GetHero(element);
        _hero = hero.GetComponent<_FHero>();
        hero.transform.position = playerPos.transform.position;
        hero.SetActive(true);
        return hero;
    }

    /// <summary>
    /// Instantiates a fresh copy of the boss prefab for the current world and moves it onto the
    /// enemy anchor.
    /// </summary>
    private GameObject getEnemy() {
        GameObject enemy = Instantiate<GameObject>(_DataLoader.dataload.GetMissionBossesPrefab(PlayerStatus.mWorld));
        enemy.SetActive(true);
        enemy.transform.position = enemyPos.transform.position;
        return enemy;
    }

    /// <summary>
    /// Turns on the boss child named "pw1" if it exists; a missing boss or child is skipped
    /// silently.
    /// </summary>
    private void PlayEffectHit() {
        if (boss == null) {
            return;
        }
        Transform effect = boss.transform.Find("pw1");
        if (effect != null) {
            effect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fill is the fraction of hit points left, for example 3000 of 5000 gives 0.6, tweened over
    /// 1.1 seconds. Only the lower end is clamped, at zero.
    /// </summary>
    private void updateProgress() {
        float fill = hp_cur / hp_max;
        if (fill <= 0f) {
            fill = 0f;
        }
        proBar.DOFillAmount(fill, 1.1f);
    }

    /// <summary>
    /// Asks a PlayerServerDataLoad on this same object to reload player data. A missing component
    /// or any exception is only logged.
    /// </summary>
    public void UpdateNavBar() {
        try {
            PlayerServerDataLoad dataLoad = gameObject.GetComponent<PlayerServerDataLoad>();
            if (dataLoad != null) {
                dataLoad.DoLoadData();
            } else {
                Debug.Log("PlayerServerDataLoad is null");
            }
        } catch (Exception ex) {
            Debug.Log(string.Empty + ex);
        }
    }

    /// <summary>
    /// Puts all three slots in their starting state. Slot one shows a fixed text and has neither
    /// button, since it holds the player's own card. Slots two and three are blank and show only
    /// their add button.
    /// </summary>
    private void SetCards() {
        card1.SetActive(true);
        card2.SetActive(true);
        card3.SetActive(true);

        Button addCard1 = card1.transform.Find("AddCard").GetComponent<Button>();
        Button removeCard1 = card1.transform.Find("RemoveCard").GetComponent<Button>();
        Image image1 = card1.transform.Find("outline/Image").GetComponent<Image>();
        Text text1 = card1.transform.Find("outline/Text").GetComponent<Text>();
        addCard1.gameObject.SetActive(false);
        removeCard1.gameObject.SetActive(false);
        image1.sprite = defaultCardImage;
        text1.text = "ATK: 5644454";

        Button addCard2 = card2.transform.Find("AddCard").GetComponent<Button>();
        Button removeCard2 = card2.transform.Find("RemoveCard").GetComponent<Button>();
        Image image2 = card2.transform.Find("outline/Image").GetComponent<Image>();
        Text text2 = card2.transform.Find("outline/Text").GetComponent<Text>();
        addCard2.gameObject.SetActive(true);
        removeCard2.gameObject.SetActive(false);
        image2.sprite = defaultCardImage;
        text2.text = string.Empty;

        Button addCard3 = card3.transform.Find("AddCard").GetComponent<Button>();
        Button removeCard3 = card3.transform.Find("RemoveCard").GetComponent<Button>();
        Image image3 = card3.transform.Find("outline/Image").GetComponent<Image>();
        Text text3 = card3.transform.Find("outline/Text").GetComponent<Text>();
        addCard3.gameObject.SetActive(true);
        removeCard3.gameObject.SetActive(false);
        image3.sprite = defaultCardImage;
        text3.text = string.Empty;
    }

    /// <summary>
    /// Fills slot one with the player's own card. The attack value is parsed as a long, so
    /// non-numeric text throws here and is caught by processData's handler. A missing sprite falls
    /// back to defaultCardImage.
    /// </summary>
    private void SetOwnCard(string pCardPath, string pAtk) {
        card1_atk = 0L;
        card1_path = string.Empty;
        Sprite cardSprite = CardManager.cardManager.getFCardSprite(pCardPath);
        Button addButton = card1.transform.Find("AddCard").GetComponent<Button>();
        Button removeButton = card1.transform.Find("RemoveCard").GetComponent<Button>();
        Image cardImage = card1.transform.Find("outline/Image").GetComponent<Image>();
        Text cardText = card1.transform.Find("outline/Text").GetComponent<Text>();
        addButton.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(false);
        cardImage.sprite = cardSprite == null ? defaultCardImage : cardSprite;
        card1_atk = long.Parse(pAtk);
        card1_path = pCardPath;
        cardText.text = "ATK: " + pAtk;
    }

    /// <summary>
    /// Fills slot two with a friend's card and keeps the friend id so onFriendSelect can reject the
    /// same friend twice. The remove button is shown so the slot can be cleared again.
    /// </summary>
    private void SetCard2(string pCardPath, string pAtk, string pId) {
        card2_atk = 0L;
        card2_path = string.Empty;
        card2_id = string.Empty;
        Sprite cardSprite = CardManager.cardManager.getFCardSprite(pCardPath);
        Button addButton = card2.transform.Find("AddCard").GetComponent<Button>();
        Button removeButton = card2.transform.Find("RemoveCard").GetComponent<Button>();
        Image cardImage = card2.transform.Find("outline/Image").GetComponent<Image>();
        Text cardText = card2.transform.Find("outline/Text").GetComponent<Text>();
        addButton.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(true);
        cardImage.sprite = cardSprite == null ? defaultCardImage : cardSprite;
        card2_atk = long.Parse(pAtk);
        card2_path = pCardPath;
        card2_id = pId;
        cardText.text = "ATK: " + pAtk;
    }

    /// <summary>
    /// Fills slot three with a friend's card; same steps as SetCard2 but for the third slot's
    /// fields.
    /// </summary>
    private void SetCard3(string pCardPath, string pAtk, string pId) {
        card3_atk = 0L;
        card3_path = string.Empty;
        Sprite cardSprite = CardManager.cardManager.getFCardSprite(pCardPath);
        Button addButton = card3.transform.Find("AddCard").GetComponent<Button>();
        Button removeButton = card3.transform.Find("RemoveCard").GetComponent<Button>();
        Image cardImage = card3.transform.Find("outline/Image").GetComponent<Image>();
        Text cardText = card3.transform.Find("outline/Text").GetComponent<Text>();
        addButton.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(true);
        cardImage.sprite = cardSprite == null ? defaultCardImage : cardSprite;
        card3_atk = long.Parse(pAtk);
        card3_path = pCardPath;
        card3_id = pId;
        cardText.text = "ATK: " + pAtk;
    }

    /// <summary>
    /// Clears a friend slot back to empty: 1 clears card2 and 2 clears card3, and any other value
    /// does nothing. Resetting the id lets that friend be picked again.
    /// </summary>
    public void RemoveCard(int pNum) {
        if (pNum == 1) {
            card2_atk = 0L;
            card2_path = string.Empty;
            card2_id = string.Empty;
            Button addButton = card2.transform.Find("AddCard").GetComponent<Button>();
            Button removeButton = card2.transform.Find("RemoveCard").GetComponent<Button>();
            Image cardImage = card2.transform.Find("outline/Image").GetComponent<Image>();
            Text cardText = card2.transform.Find("outline/Text").GetComponent<Text>();
            addButton.gameObject.SetActive(true);
            removeButton.gameObject.SetActive(false);
            cardImage.sprite = defaultCardImage;
            cardText.text = string.Empty;
        } else if (pNum == 2) {
            card3_atk = 0L;
            card3_path = string.Empty;
            card3_id = string.Empty;
            Button addButton = card3.transform.Find("AddCard").GetComponent<Button>();
            Button removeButton = card3.transform.Find("RemoveCard").GetComponent<Button>();
            Image cardImage = card3.transform.Find("outline/Image").GetComponent<Image>();
            Text cardText = card3.transform.Find("outline/Text").GetComponent<Text>();
            addButton.gameObject.SetActive(true);
            removeButton.gameObject.SetActive(false);
            cardImage.sprite = defaultCardImage;
            cardText.text = string.Empty;
        }
    }

    /// <summary>
    /// Opens the friend picker for the given slot number, with the same 1 or 2 meaning as
    /// RemoveCard.
    /// </summary>
    public void AddCard(int pNum) {
        Debug.Log("add card: " + pNum);
        ShowFriendsPick(pNum);
    }

    /// <summary>
    /// The slot number is stored before the picker opens, because onFriendSelect reads it later
    /// when a row's button is pressed.
    /// </summary>
    private void ShowFriendsPick(int pNum) {
        if (!hasFriends) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "You do not have any friends to choose a card from.", passCanvas, null);
            return;
        }
        card_pick_num = pNum;
        friendScreen.SetActive(true);
    }

    public void HideFriendsPick() {
        friendScreen.SetActive(false);
    }

    /// <summary>
    /// Runs after the attack coroutine chain ends. A boss with no hit points left gets a drop roll
    /// before the result is pushed to the server; otherwise the lose screen opens.
    /// </summary>
    private void onAttackFinished() {
        updateProgress();
        if (hp_cur <= 0f) {
            // The integer overload of Random.Range excludes its upper bound, so roll is 1 to 999.
            // Rolls 2 to 20 give the small jar (19 values) and 22 to 31 the large jar (10 values).
            // Everything else, including 1 and 21, gives no drop.
            int roll = UnityEngine.Random.Range(1, 1000);
            if (roll > 1 && roll <= 20) {
                drop = 1;
                imgPotion.sprite = smallPotion;
                textPotion.text = "x1 Small Energy Jar";
            } else if (roll > 21 && roll <= 31) {
                drop = 2;
                imgPotion.sprite = largePotion;
                textPotion.text = "x1 Large Energy Jar";
            } else {
                drop = 0;
                imgPotion.gameObject.SetActive(false);
                textPotion.text = string.Empty;
            }
            StartCoroutine(puhsMissionData());
        } else {
            loseScreen.SetActive(true);
        }
    }

    public void GoMissionChoose() {
        switchScene.OpenScene("MissionChoose");
    }

    /// <summary>
    /// Only worlds 1 to 8 get a stage background; any other world keeps the sprite already on bg1.
    /// </summary>
    private void SetBackgrounds() {
        int world = PlayerStatus.mWorld;
        if (world >= 1 && world <= 8) {
            bg1.sprite = _DataLoader.dataload.GetMissionStageBackgroundImage(world);
        }
    }

    /// <summary>
    /// Checks energy against the world's requirement without spending it here; the server request
    /// after a win reports energy errors on its own. Damage is the sum of the three slot attacks,
    /// converted to float. For example 1200 + 800 + 0 against 5000 hit points leaves 3000.
    /// </summary>
    public void ActionAttack() {
        if (!isOver) {
            return;
        }
        int energy = (int)PlayerStatus.CURRENT_ENERGY;
        int required = GetRequiredEnergy(PlayerStatus.mWorld);
        if (energy < required) {
            LoadEnegryScreen();
            return;
        }
        _hero.PlayAttack1();
        isOver = false;
        attacks++;
        total_dps = 0f;
        float damage = card1_atk + card2_atk + card3_atk;
        hp_cur -= damage;
        total_dps = damage;
        if (hp_cur <= 0f) {
            hp_cur = 0f;
        }
        Debug.Log("attack: " + damage);
        updateProgress();
        // The result is not decided here: the coroutine chain waits about 2 seconds in total
        // before onAttackFinished runs.
        StartCoroutine(ActionEnemy());
    }

    /// <summary>
    /// Waits enemy_dead_delay (0.5 s), shows the hit effect, then hands off to FinishEnemy.
    /// </summary>
    private IEnumerator ActionEnemy() {
        yield return new WaitForSeconds(enemy_dead_delay);
        PlayEffectHit();
        StartCoroutine(FinishEnemy());
    }

    /// <summary>
    /// Waits another second before the last step of the chain.
    /// </summary>
    private IEnumerator FinishEnemy() {
        yield return new WaitForSeconds(1f);
        StartCoroutine(LoadAndPlaceEnemy());
    }

    /// <summary>
    /// Waits a final half second and then decides win or lose in onAttackFinished.
    /// </summary>
    private IEnumerator LoadAndPlaceEnemy() {
        yield return new WaitForSeconds(0.5f);
        onAttackFinished();
    }

    /// <summary>
    /// Reports a boss win to the server with the mission number and the drop code. The nav bar is
    /// refreshed whatever the outcome. The win screen opens only when the error field holds the
    /// success value, with coins and points filled in when present.
    /// </summary>
    public IEnumerator puhsMissionData() {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorServer = "server_error";
        string errorEnergy = "error_energy";
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/themission/do_boss.php?";
        // The query carries user id, session token, mission and drop code as plain GET parameters.
        string pUrl = string.Concat(new object[] { FastLinks.fastLink.HOST, host, "userid=", uid, "&token=", token, "&mission=", PlayerStatus.mMission, "&dx=", drop });
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        }
        JsonData mData = null;
        UpdateNavBar();
        try {
            mData = JsonMapper.ToObject(www1.downloadHandler.text);
            if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
                string result = (string)mData["error"];
                if (result == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                } else if (result == errorEnergy) {
                    LoadEnegryScreen();
                } else if (result == errorServer) {
                    string title = mData["s_title"].ToString();
                    string text = mData["s_text"].ToString();
                    FMessageBox.mb.Show_MessageBoxInfo(title, text, passCanvas, null);
                } else if (result != errorNoAccess && result == successSuccess) {
                    Debug.Log("success");
                    Transform content = winScreen.transform.Find("content");
                    if (FMessageBox.mb.JsonDataContainsKey(mData, "coins")) {
                        string coins = mData["coins"].ToString();
                        Text textCoins = content.transform.Find("TextCoins").GetComponent<Text>();
                        textCoins.text = coins + " Coins";
                    }
                    if (FMessageBox.mb.JsonDataContainsKey(mData, "sb")) {
                        string spellbind = mData["sb"].ToString();
                        Text textSb = content.transform.Find("TextSb").GetComponent<Text>();
                        textSb.text = spellbind + " Spellbind Points";
                    }
                    winScreen.SetActive(true);
                }
            }
        } catch (Exception ex) {
            Debug.Log("err: " + ex);
        }
    }

    /// <summary>
    /// Energy cost grows by 2 per world, from 10 in world 1 to 24 in world 8. Any other world costs
    /// 0, so the energy check always passes there.
    /// </summary>
    private int GetRequiredEnergy(int pVal) {
        int required = 0;
        switch (pVal) {
        case 1:
            required = 10;
            break;
        case 2:
            required = 12;
            break;
        case 3:
            required = 14;
            break;
        case 4:
            required = 16;
            break;
        case 5:
            required = 18;
            break;
        case 6:
            required = 20;
            break;
        case 7:
            required = 22;
            break;
        case 8:
            required = 24;
            break;
        }
        return required;
    }

    /// <summary>
    /// Public entry point so the friend list can be reloaded from outside, for example by a UI
    /// button.
    /// </summary>
    public void FetchFriends() {
        StartCoroutine(GetFriends());
    }

    /// <summary>
    /// Destroys any rows from an earlier load before requesting again, so reloading does not
    /// duplicate entries. A spinner covers the screen until the request finishes.
    /// </summary>
    private IEnumerator GetFriends() {
        for (int i = 0; i < listItems.Count; i++) {
            GameObject item = listItems[i];
            Destroy(item);
        }
        listItems.Clear();
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;
        string host = "/secure_api/themission/view_friends_boss.php?";
        string pUrl = FastLinks.fastLink.HOST + host + "showfriends=true&userid=" + uid + "&token=" + token + "&world=" + PlayerStatus.mWorld;
        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();
        FMessageBox.mb.EndSpinner(ob_spinner);
        if (www1.isError) {
            GameOffManage.gamemanage.OnHostError();
        } else {
            string json = www1.downloadHandler.text;
            processData(json);
        }
    }

    /// <summary>
    /// Dispatches on the "error" field. An invalid user goes to the login handler, and the other
    /// errors show a box whose OK returns to mission selection. Without an error the payload is
    /// built into the list. Parse failures, including those thrown by processListData, show a box
    /// with an empty callback.
    /// </summary>
    private void processData(string pJsonData) {
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        JsonData data = null;
        try {
            data = JsonMapper.ToObject(pJsonData);
            if (FMessageBox.mb.JsonDataContainsKey(data, "error")) {
                string result = (string)data["error"];
                if (result == errorInvaildUser) {
                    GameOffManage.gamemanage.OnLoginInvaild(pJsonData);
                } else if (result == errorNoAccess) {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, "Invaild user, press ok to continue", passCanvas, new Action<string>(closed => {
                        switchScene.OpenScene("MissionChoose");
                    }));
                } else {
                    FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, "There was error connecting to the server, press ok to continue", passCanvas, new Action<string>(closed => {
                        switchScene.OpenScene("MissionChoose");
                    }));
                }
            } else {
                processListData(data);
            }
        } catch (Exception ex) {
            FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorInvaildTitle, "Invaild user, press ok to continue", passCanvas, new Action<string>(closed => {
            }));
            Debug.Log("expection: " + ex);
        }
    }

    /// <summary>
    /// Expects an array whose first element holds a "friends" array and an "own" object. The boss's
    /// hit points and the own card are set before the empty-friends return, so a player with no
    /// friends can still attack with slot one alone.
    /// </summary>
    private void processListData(JsonData mData) {
        JsonData friends = mData[0]["friends"];
        JsonData own = mData[0]["own"];
        string ownCard = string.Empty + own["own_card"];
        string ownAtk = string.Empty + own["own_atk"];
        string bossHp = string.Empty + own["boss_hp"];
        hp_max = float.Parse(bossHp);
        hp_cur = hp_max;
        updateProgress();
        SetOwnCard(ownCard, ownAtk);
        if (friends.Count <= 0) {
            Debug.Log("no friends");
            return;
        }
        for (int index = 0; index < friends.Count; index++) {
            // Set inside the loop so it turns true only when at least one friend row is built.
            hasFriends = true;
            GameObject item = Instantiate<GameObject>(passFriendsPrefab);
            item.SetActive(true);
            Image repImage = null;
            Image cardImage = null;
            Text textName = null;
            Text textAtk = null;
            Button button;
            try {
                repImage = item.transform.Find("Image").GetComponent<Image>();
                cardImage = item.transform.Find("ImageCard").GetComponent<Image>();
                textName = item.transform.Find("TextName").GetComponent<Text>();
                textAtk = item.transform.Find("TextAtk").GetComponent<Text>();
                button = item.transform.Find("Button").GetComponent<Button>();
            } catch (Exception ex) {
                Debug.Log("Failed to get some text objects!" + ex);
                // Rethrowing stops building the list; processData's catch then shows its message
                // box.
                throw new Exception("Trying to find objects not inside the view");
            }
            string mname = string.Empty + friends[index]["name"];
            string atk = string.Empty + friends[index]["atk"];
            textName.text = "Name: " + mname;
            textAtk.text = "ATK: " + atk;
            string repImagePath = string.Empty + friends[index]["player_rep_img"];
            string cardImagePath = string.Empty + friends[index]["player_card_img"];
            // These locals are declared inside the loop, so each row's click listener captures
            // that row's own path, attack, name and id.
            string _id = string.Empty + friends[index]["friend_id"];
            Sprite repSprite = CardManager.cardManager.getFCardSprite(repImagePath);
            repImage.sprite = repSprite == null ? defaultCardImage : repSprite;
            cardImage.sprite = repSprite == null ? defaultCardImage : repSprite;
            button.onClick.AddListener(() => {
                onFriendSelect(cardImagePath, atk, mname, _id);
            });
            // Passing false keeps the prefab's local layout instead of its world position when it
            // is attached to the scroll body.
            item.transform.SetParent(scrollBody.transform, false);
            listItems.Add(item);
        }
        setListLayout();
    }

    /// <summary>
    /// Makes the scroll body tall enough for every row while keeping its width; 4 rows give 4 × 183
    /// = 732.
    /// </summary>
    private void setListLayout() {
        scrollBody.sizeDelta = new Vector2(scrollBody.sizeDelta.x, listItems.Count * rowH);
    }

    /// <summary>
    /// Rejects a friend already in either slot, then fills the slot chosen in ShowFriendsPick and
    /// closes the picker. A pick number other than 1 or 2 fills nothing but still closes it.
    /// </summary>
    private void onFriendSelect(string pCardPath, string pAtk, string pName, string pId) {
        if (card3_id == pId || card2_id == pId) {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "This friends card is already added, please select another", passCanvas, null);
            return;
        }
        Debug.Log("On friend select: name: " + pName);
        if (card_pick_num == 1) {
            SetCard2(pCardPath, pAtk, pId);
        } else if (card_pick_num == 2) {
            SetCard3(pCardPath, pAtk, pId);
        }
        HideFriendsPick();
    }

    /// <summary>
    /// Finds the nav bar by the object name "TopNavBar" and opens its energy restore dialog. If the
    /// dialog reports "1" on close, the scene goes back to mission selection.
    /// </summary>
    private void LoadEnegryScreen() {
        _nav_bar navBar = GameObject.Find("TopNavBar").GetComponent<_nav_bar>();
        navBar.ShowEnergyRestore(new Action<string>(close => {
            if (close == "1") {
                switchScene.OpenScene("MissionChoose");
            }
        }));
    }
}
