/*
 * Drives the raid personal-rank reward dialog. ShowCliamScene opens the panel and starts
 * GetRewardData, which fetches the player's rank, the number of cards they may pick and the
 * offered cards. ApplyCardsUi builds one tile per offered card, and each tile's add and remove
 * buttons update arraycards and the m_selected counter against the max_selected limit.
 * DoClaimReward then sends the picked ids as one #-separated string, and a successful claim
 * returns to the raid home scene. The no-reward and already-claimed panels are hidden on open and
 * close and shown from the fetch reply.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class _RaidRewardClaim : MonoBehaviour {
	public GameObject scrollBody;
	public GameObject cardItemUi;
	public GameObject passCanvas;
	public GameObject passNoReward;
	public GameObject passAlreadyClaimed;
    public TextMeshProUGUI txtSelected;
    public TextMeshProUGUI txtOthers;
    public TextMeshProUGUI txtRanked;
    /// <summary>
    /// Count of picks made. onAdd and OnRemove keep it in step with arraycards, and it is capped by
    /// max_selected, which comes from the reply's choose_num.
    /// </summary>
    private int m_selected = 0;
    private int max_selected = 0;
	private List<GameObject> listitems = new List<GameObject>();
	/// <summary>
	/// Chosen card ids with one entry per pick, so an id appears once for each time it was added.
	/// </summary>
	private List<string> arraycards = new List<string>();
    private SwitchScene switchScene;

    void Start() {
		switchScene = GetComponent<SwitchScene>();
	}
    /// <summary>
    /// Besides success, the reply may flag no_reward or already_claim, which only reveal their
    /// panels. Parse exceptions are only logged, which leaves the dialog without cards.
    /// </summary>
    public IEnumerator GetRewardData() {
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";
		string errorNoReward = "no_reward";
		string errorAlready = "already_claim";
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/raid/rewards/view_personalrank_reward.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		WWWForm form = new WWWForm();
		form.AddField("token", token);
		form.AddField("userid", uid);
		GameObject ob = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		FMessageBox.mb.EndSpinner(ob);
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}
		JsonData mData = null;
		bool isload = false;
		try {
			mData = JsonMapper.ToObject(www1.downloadHandler.text);
			if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
				string errormsg = (string)mData["error"];
				if (errormsg == errorInvaildUser) {
					GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
				}
				else if (errormsg == errorServer) {
					string theadme = mData["s_title"].ToString();
					string texterror = mData["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo(theadme, texterror, passCanvas, null);
				}
				else if (errormsg == errorNoAccess) {
					FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a error with request, press ok to continue"
						, passCanvas, (string a) => {
							switchScene.OpenScene("sceneEventRaidHome");
						});
				}
                else if (errormsg == successSuccess) {
                    Debug.Log("success");
                    isload = true;
                }
                else if (errormsg == errorNoReward) {
                    passNoReward.SetActive(true);
                }
                else if (errormsg == errorAlready) {
                    passAlreadyClaimed.SetActive(true);
                }
                else {
					FMessageBox.mb.Show_MessageBoxInfo("Error", "Host Error, please exit and restart the game"
						, passCanvas, null);
				}
			}
		}
		catch(System.Exception e)
        {
			Debug.Log("err: " + e.ToString());
		}
        // choose_num, others and rank sit under "data", while the card list and is_claim are
        // top-level fields.
        if(isload)
        {
            m_selected = 0;
            string maxSelect = "" + mData["data"]["choose_num"];
            string pOther = "" + mData["data"]["others"];
            string pRank = "" + mData["data"]["rank"];
            string hasClaimed = "" + mData["is_claim"];
            max_selected = int.Parse(maxSelect);
            txtOthers.text = "" + pOther;
            txtRanked.text = "You Ranked #" + pRank;
            // When zero or fewer picks are allowed, no card list is built, so the player can only
            // claim.
            if(max_selected <= 0)
            {
                txtSelected.text = "You have no choice of cards, click claim";
            }
            else
            {
                JsonData cards = mData["cards"];
                ApplyCardsUi(cards);
                // Example: choose_num 3 gives "Select cards[3 MR]: (0/3) selected".
                txtSelected.text = "Select cards[" + max_selected + " MR]: (" + m_selected + "/" + max_selected + ") selected";
            }
        }
	}
	/// <summary>
	/// Destroys the previous tiles and clears the picks before building one tile per card entry, so
	/// a reload starts from an empty selection. Each tile's buttons capture that tile's own object,
	/// id, counter and text, which onAdd and OnRemove then update.
	/// </summary>
	void ApplyCardsUi(JsonData mData) {
		foreach (var pOb in listitems) {
			Destroy(pOb);
		}
		listitems.Clear();
		arraycards.Clear();
        m_selected = 0;
		for (int i = 0; i < mData.Count; i++) {
			GameObject ob = Instantiate(cardItemUi);
            ob.SetActive(ob);
			string _id = "" + mData[i]["id"];
			Text txtName = ob.transform.Find("Text").GetComponent<Text>();
			Text txtSub = ob.transform.Find("Image_type").gameObject.transform.Find("Text")
				.GetComponent<Text>();
			Text txtType = ob.transform.Find("Image_element").gameObject.transform.Find("Text")
				.GetComponent<Text>();
            GameObject ob_count = ob.transform.Find("selected_ui").gameObject;
            Text txtCount = ob.transform.Find("selected_ui").gameObject.transform.Find("Text")
                .GetComponent<Text>();
            Image icon = ob.transform.Find("icon").GetComponent<Image>();
            ob_count.SetActive(false);
			Button btn = ob.transform.Find("ButtonTouch").GetComponent<Button>();
            Button btnX = ob.transform.Find("ButtonX").GetComponent<Button>();
            // The remove button stays hidden until the card has been picked at least once.
            btnX.gameObject.SetActive(false);
			btn.onClick.AddListener(() => onAdd(ob, _id, ob_count, btnX.gameObject, txtCount));
            btnX.onClick.AddListener(() => OnRemove(ob, _id, ob_count, btnX.gameObject, txtCount));
            Sprite card_sprite = CardManager.cardManager.getFCardSprite(_id);
			icon.sprite = card_sprite;
			FCard c = CardManager.cardManager.getFCard(_id);
			txtName.text = "" + c.cardName;
			txtSub.text = "" + c.cardRareType.ToUpper();
			txtType.text = "" + c.cardType.ToUpper();
			ob.transform.SetParent(scrollBody.transform, false);
			listitems.Add(ob);
		}
	}
	/// <summary>
	/// Counts how many times an id occurs in arraycards; this is the number shown on a tile's
	/// counter.
	/// </summary>
	int checkCount(string pid) {
		int count = 0;
		foreach (var v in arraycards) {
			if (v == pid) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Rejects a pick once m_selected reaches max_selected; otherwise it appends the id, so the
	/// same card can be picked again. Example: with max 3, tapping card A twice gives arraycards
	/// [A, A], a counter of 2 and "(2/3) selected".
	/// </summary>
	void onAdd(GameObject pOb, string pid, GameObject pCounter, GameObject pBtnx, Text pCountText) {
        if(m_selected >= max_selected)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Max", "You already selected max cards allowed", passCanvas, null);
            return;
        }
        arraycards.Add(pid);
        m_selected += 1;
        pOb.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 1), 0.2f, 2, 1);
		int count = checkCount(pid);
		if(count >= 1) {
			pBtnx.SetActive(true);
            pCounter.SetActive(true);
            pCountText.text = "" + count;
		} else { 
            pCounter.SetActive(false);
		}
        txtSelected.text = "Select cards[" + max_selected + " MR]: (" + m_selected + "/" + max_selected + ") selected";
        Debug.Log("on add: " + pid);
	}
	/// <summary>
	/// Removes every pick of the id, not just one, and decrements m_selected once for each copy
	/// removed. Example: with [A, B, A], removing A leaves [B], m_selected goes from 3 to 1, and
	/// the tile's counter and X button are hidden.
	/// </summary>
	void OnRemove(GameObject pOb, string pid, GameObject pCounter, GameObject pBtnx, Text pCountText) {
		for(int i = arraycards.Count - 1; i >= 0; i--) {
			string xval = arraycards[i];
            if (xval == pid)
            {
                arraycards.Remove(xval);
                m_selected -= 1;
            }
		}
		pOb.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 1), 0.2f, 2, 1);
		int count = checkCount(pid);
		if(count >= 1) {
			pBtnx.SetActive(true);
			pCounter.SetActive(true);
			pCountText.text = "" + count;
		} else {
				pBtnx.SetActive(false);
				pCounter.SetActive(false);
		}
        if(m_selected <= 0)
        {
            m_selected = 0;
        }
        txtSelected.text = "Select cards[" + max_selected + " MR]: (" + m_selected + "/" + max_selected + ") selected";
        Debug.Log("on remove: " + pid);
	}
    /// <summary>
    /// show the reward modal
    /// </summary>
	public void ShowCliamScene() {
		// Hides both result panels before the fetch so a state left from an earlier opening does
		// not show.
		passAlreadyClaimed.SetActive(false);
		passNoReward.SetActive(false);
		passCanvas.SetActive(true);
		StartCoroutine(GetRewardData());
	}
    /// <summary>
    /// close the reward modal
    /// </summary>
	public void CloseCliamScene() {
		passAlreadyClaimed.SetActive(false);
		passNoReward.SetActive(false);
		passCanvas.SetActive(false);
	}
	public void DoClaimReward() {
		StartCoroutine(AcceptRewardPerosnalRank());
	}
	/// <summary>
	/// Sends the picks as "none#" followed by each id and a "#". Example: picks [12, 12, 40] send
	/// "none#12#12#40#", and no picks send "none#". On no_access, success and unlisted codes,
	/// pressing OK returns to the raid home scene.
	/// </summary>
	public IEnumerator AcceptRewardPerosnalRank() {
		string errorInvaildUser = "invaild_user";
		string errorNoAccess = "no_access";
		string successSuccess = "success";
		string errorServer = "server_error";
		string uid = "" + FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/events/raid/rewards/accept_personalrank_reward.php?";
		string pUrl = FastLinks.fastLink.HOST + host;
		string dd = "none#";
        foreach (string xx in arraycards)
        {
            dd += xx + "#";
        }
        WWWForm form = new WWWForm();
		form.AddField("token", token);
		form.AddField("userid", uid);
        form.AddField("dataz", dd);
        Debug.Log("data: " + dd);
		GameObject ob = FMessageBox.mb.ShowSpinner(passCanvas);
		UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
		www1.timeout = PlayerStatus.TIMEOUT;
		yield return www1.Send();
		FMessageBox.mb.EndSpinner(ob);
		if (www1.isError) {
			GameOffManage.gamemanage.OnHostError();
			yield break;
		}
		JsonData mData = null;
		try {
			mData = JsonMapper.ToObject(www1.downloadHandler.text);
			if (FMessageBox.mb.JsonDataContainsKey(mData, "error")) {
				string errormsg = (string)mData["error"];
				if (errormsg == errorInvaildUser) {
					GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
				}
				else if (errormsg == errorServer) {
					string theadme = mData["s_title"].ToString();
					string texterror = mData["s_text"].ToString();
					FMessageBox.mb.Show_MessageBoxInfo(theadme, texterror, passCanvas, null);
				}
				else if (errormsg == errorNoAccess) {
					FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a problem, press to continue"
						, passCanvas, (string a) => {
							switchScene.OpenScene("sceneEventRaidHome");
						});
				}
				else if (errormsg == successSuccess) {
					// success
                    FMessageBox.mb.Show_MessageBoxInfo("Success", "You accepted the rewards, all added to your giftbox!"
						, passCanvas, (string a) => {
                        switchScene.OpenScene("sceneEventRaidHome");
                    });
				} else {
					FMessageBox.mb.Show_MessageBoxInfo("Error", "There was a problem trying connecting. press ok to continue"
						, passCanvas, (string a) => {
					switchScene.OpenScene("sceneEventRaidHome");
					});
				}
			}
		}
		catch(System.Exception e)
        {
			Debug.Log("err: " + e.ToString());
		}
	}
}
