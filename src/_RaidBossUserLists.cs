/*
 * Drives the raid reward reveal and the two damage ranking lists. SetRewardDisplayShow frees six
 * placement slots and starts DoPlayShow. DoPlayShow animates a chest, spawns one reward card per
 * JSON entry and flies each card to the first free slot. It then shows either a boss pop-up or the
 * continue button. SetNormalBossList and SetWonBossList rebuild their scroll lists from JSON rows
 * and size the content to 110 units per row. PlayBoss stores the boss id in PlayerStatus and opens
 * the raid scene through the SwitchScene that Start finds on the same object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

public class _RaidBossUserLists : MonoBehaviour {

	/// <summary>
	/// Created on the first SetRewardDisplayShow call.
	/// </summary>
	private FInventoryHelper invenHelper;
	public RectTransform scrollBodyBossWon;
	public RectTransform scrollBodyBossNormal;
	public GameObject passUiItemUser, passUiRewardUiItem, passRewardUiCanvas, passChestTarget;
	public GameObject bossPopUP;
	private List<GameObject> listItemsWon = new List<GameObject>();
	private List<GameObject> listItemsNormal = new List<GameObject>();

	//new layout
	public GameObject place1, place2, place3, place4, place5, place6, btnContinueRewards;
	public GameObject demoChest;
	private List<GameObject> listPlaces = new List<GameObject>();
	/// <summary>
	/// Holds the reward cards spawned by the last reveal, which are destroyed at the start of the
	/// next one.
	/// </summary>
	private List<GameObject> listGifts = new List<GameObject>();
	private string boss_uid = "0";
	SwitchScene switchScene;


	void Start () {

		// SwitchScene must sit on this same GameObject, because PlayBoss depends on it.
		switchScene = this.GetComponent<SwitchScene>();

	}
	
	// Update is called once per frame
	void Update () {
	
	}



	public void SetRewardDisplayShow(JsonData mData, bool isBoss, string _new_boss_id, string pJars, Sprite pBossimg) {
		if(invenHelper == null) {
			invenHelper = new FInventoryHelper();
		}
		// Old cards are destroyed and every slot is freed before a new reveal, so slots are handed
		// out from place1 again.
		foreach(GameObject gObj in listGifts) {
			Destroy(gObj);
		}
		boss_uid = _new_boss_id;
		listGifts.Clear();
		listPlaces.Clear();
		listPlaces.Add(place1);
		listPlaces.Add(place2);
		listPlaces.Add(place3);
		listPlaces.Add(place4);
		listPlaces.Add(place5);
		listPlaces.Add(place6);
		foreach(GameObject gObj in listPlaces) {
			_RaidVisualPlaces mPl = gObj.GetComponent<_RaidVisualPlaces>();
			mPl.isTaken = false;
		}
		btnContinueRewards.SetActive(false);
		// The continue button stays hidden until the coroutine finishes a non-boss reveal.
		StartCoroutine(DoPlayShow(mData, isBoss, _new_boss_id, pJars, pBossimg));
	}

	/// <summary>
	/// The chest scales to 1.8 over 0.6s and gets its "open" trigger at 0.2s. At 0.5s it scales
	/// back to 1 and moves to passChestTarget, and cards start 0.4s after that.
	/// </summary>
	IEnumerator DoPlayShow(JsonData mData, bool isBoss, string _new_boss_id, string pJars, Sprite pBossimg) {
		demoChest.SetActive(true);
		demoChest.transform.localScale = new Vector3(1F, 1F, 1F);
		Animator aniChest = demoChest.GetComponent<Animator>();
		Hashtable st = new Hashtable();
		st.Add("time", 0.6f);
		st.Add("scale", new Vector3(1.8F, 1.8F, 1F));
		iTween.ScaleTo(demoChest, st);
		yield return new WaitForSeconds(0.2f);
		aniChest.SetTrigger("open");

		yield return new WaitForSeconds(0.3f);
		Hashtable gt = new Hashtable();
		Hashtable gstr = new Hashtable();
		gt.Add("time", 0.6f);
		gstr.Add("time", 0.7f);
		gstr.Add("scale", new Vector3(1F, 1F, 1F));
		gt.Add("position", passChestTarget.transform.position);
		iTween.ScaleTo(demoChest, gstr);
		iTween.MoveTo(demoChest, gt);
		yield return new WaitForSeconds(0.4f);

		for (int i = 0; i < mData.Count; i++) {
			// A card is created and tracked before a slot is checked. With more than six entries,
			// the extra cards stay at the chest position and are still destroyed on the next
			// reset.
			GameObject obj = Instantiate(passUiRewardUiItem) as GameObject;
			obj.SetActive(true);
			obj.transform.SetParent(passRewardUiCanvas.transform, false);
			obj.transform.position = passChestTarget.transform.position;
			listGifts.Add(obj);

			// Returns the first slot in place1 to place6 order whose isTaken is false.
			GameObject mPlace = GetEmptyPlace();
			if(mPlace == null) {
				continue;
			}
			_RaidVisualPlaces mVPlc = mPlace.GetComponent<_RaidVisualPlaces>();
			mVPlc.isTaken = true;
			// The card takes the slot's sibling index as its own index under the reward canvas.
			obj.transform.SetSiblingIndex(mPlace.transform.GetSiblingIndex());

			string mName = string.Empty + mData[i]["name"].ToString();
			string item_id = string.Empty + mData[i]["item_id"].ToString();
			string tag_my = string.Empty + mData[i]["tag"].ToString();
			string is_key = string.Empty + mData[i]["is_key"].ToString();
			string am = string.Empty + mData[i]["am"].ToString();
			Text txtName = obj.transform.Find("title").GetComponent<Text>();
			Image img = obj.transform.Find("icon").GetComponent<Image>();
			Sprite imgsp = null;
			imgsp = invenHelper.GetItemIcon(item_id, tag_my);
			// "key" items skip the inventory icon and use the giftbox key sprite.
			if(item_id == "key") {
				imgsp = getItemIcon("keys");
			}
			// Card rewards are relabelled with the card name and amount, so an am of "3" shows
			// "<card name> x3".
			if(tag_my == "card") {
				FCard mCard = CardManager.cardManager.getFCard(item_id);
				mName = string.Empty + mCard.cardName + " x" + am;
			}
			img.sprite = imgsp;
			txtName.text = mName;

			Hashtable ht = new Hashtable();
			ht.Add("time", 1.0f);
			ht.Add("position", mPlace.transform.position);

			float pdur= 0.50F;
			obj.transform.localScale = new Vector3(0.1F, 0.1F, 0.1F);
			// Each card grows from 0.1 to 1, spins a full turn and moves linearly to its slot over
			// 0.5s. The next card starts 0.2s later, so the flights overlap.
			obj.transform.DOScale(1, pdur);
			obj.transform.DORotate(new Vector3(0, 0, 360), pdur, RotateMode.FastBeyond360);
			obj.transform.DOMove(mPlace.transform.position, pdur).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.2f);
		}
		// For a boss drop, the new boss id is stored in PlayerStatus, and after a 1s pause the
		// pop-up replaces the continue button.
		if(isBoss) {
			PlayerStatus.RAIDBOSS_UID = _new_boss_id;
			Debug.Log("boss drop 3");
			yield return new WaitForSeconds(1f);
			ShowBossPopUp(pJars, pBossimg);
		}else {
			btnContinueRewards.SetActive(true);
		}
	}

	/// <summary>
	/// A card id longer than four characters selects a card thumbnail, otherwise the fixed icon
	/// table is used.
	/// </summary>
	private Sprite GetIcon(string icon_id, string isCard) {
		if(isCard.Length > 4) {
			Sprite mCardImg = CardManager.cardManager.getFCardSpriteThumbnail(isCard);
			return mCardImg;
		}else {
			return getItemIcon(icon_id);
		}
	}

	/// <summary>
	/// Maps known reward ids to sprites under Resources/giftbox_icons. Both coin amounts share one
	/// sprite, and unknown ids return null.
	/// </summary>
	public Sprite getItemIcon(string icon_id) {
		string mLocalObj = "giftbox_icons/";
		if(icon_id == "full_jars") {
			mLocalObj += "giftbox_energy_jar_bound";
			return Resources.Load<Sprite>(mLocalObj);
		}else if(icon_id == "half_jar") {
			mLocalObj += "giftbox_halfbottle_bound";
			return Resources.Load<Sprite>(mLocalObj);
		}else if(icon_id == "keys") {
			mLocalObj += "gift_key";
			return Resources.Load<Sprite>(mLocalObj);
		}else if(icon_id == "200_coins" || icon_id == "500_coins") {
			mLocalObj += "giftbox_coing";
			return Resources.Load<Sprite>(mLocalObj);
		}else if(icon_id == "25_sb_points") {
			mLocalObj += "giftbox_spellbind_points";
			return Resources.Load<Sprite>(mLocalObj);
		}else if(icon_id == "r_ticket") {
			mLocalObj += "giftbox_r_ticket";
			return Resources.Load<Sprite>(mLocalObj);
		}
		return null;
	}







	GameObject GetEmptyPlace() {
		foreach(GameObject gObj in listPlaces) {
			_RaidVisualPlaces mPl = gObj.GetComponent<_RaidVisualPlaces>();
			if(!mPl.isTaken) {
				return gObj;
			}
		}
		return null;
	}

	public void PlayBoss() {
		PlayerStatus.RAIDBOSS_UID = boss_uid;
		switchScene.OpenScene("sceneRaidBoss");
	}



	void ShowBossPopUp(string pJars, Sprite pBossImg) {
		StartCoroutine(ViewBossPopUp(pJars, pBossImg));
	}

	/// <summary>
	/// The boss image scales in from half size with a bounce, and img_continue appears only after
	/// three one-second waits.
	/// </summary>
	IEnumerator ViewBossPopUp(string pJars, Sprite pBossImage) {
		int secs = 3;
		bossPopUP.SetActive(true);
		Text txtInfo= bossPopUP.transform.Find("TextInfo").GetComponent<Text>();
		Image imgBoss = bossPopUP.transform.Find("ImageBoss").GetComponent<Image>();
		Image imgA = bossPopUP.GetComponent<Image>();
		imgA.sprite = _DataLoader.dataload.GetBossBackground();
		imgBoss.sprite = pBossImage;
		Hashtable ht = new Hashtable();
		ht.Add("time", 0.2f);
		ht.Add("scale", new Vector3(0.5f, 0.5f, 1));
		ht.Add("easeType", iTween.EaseType.easeInOutBounce);
		iTween.ScaleFrom(imgBoss.gameObject, ht);
		// Text shorter than three characters is treated as empty, and imgTxtBg is then left as it
		// was.
		if(pJars.Length < 3) {
			txtInfo.text = string.Empty;
		}else {
			txtInfo.text = string.Empty + pJars;
			bossPopUP.transform.Find("imgTxtBg").gameObject.SetActive(true);
		}
		while(secs > 0) {
			secs--;
			yield return new WaitForSeconds(1);
		}
		bossPopUP.transform.Find("img_continue").gameObject.SetActive(true);
	}
		

	/// <summary>
	/// Existing rows are destroyed first, then one row per entry, with name, dps and rank, is
	/// parented under scrollBodyBossNormal.
	/// </summary>
	public void SetNormalBossList(JsonData mData) {
		foreach(GameObject gObj in listItemsNormal) {
			Destroy(gObj);
		}
		listItemsNormal.Clear();

		for (int i = 0; i < mData.Count; i++) {
			GameObject obj = Instantiate(passUiItemUser) as GameObject;
			obj.SetActive(true);
			string name = mData[i]["name"].ToString();
			string mRank = mData[i]["rank"].ToString();
			string mDps = mData[i]["dps"].ToString();
			Text txtName = null;
			Text txtDamage = null;
			Text txtRank = null;
			// If the row prefab lacks any of the three text children, Find returns null and
			// GetComponent throws. That error is rethrown with a clearer message, which stops the
			// rebuild partway.
			try {
				txtName = obj.transform.Find("TextName").GetComponent<Text>();
				txtDamage = obj.transform.Find("TextDamage").GetComponent<Text>();
				txtRank = obj.transform.Find("TextRank").GetComponent<Text>();
			}catch(System.Exception error) {
				throw new Exception("Some fields are missing, boss aids parse: " + error.Message);
			}
			txtName.text = string.Empty + name;
			txtDamage.text = string.Empty + mDps;
			txtRank.text = string.Empty + mRank;
			// Passing false keeps the prefab's local layout values instead of its world position.
			obj.transform.SetParent(scrollBodyBossNormal.transform,false);
			listItemsNormal.Add(obj);
		}
		setListLayoutNormal();
	}

	private void setListLayoutNormal() {
		float lineSpace = 110;
		// Content height is the row count times 110, so 7 rows give 770 and the scroll view covers
		// every row.
		scrollBodyBossNormal.sizeDelta =new Vector2(scrollBodyBossNormal.sizeDelta.x,listItemsNormal.Count*lineSpace);
	}

	/// <summary>
	/// Works the same way as SetNormalBossList, but fills listItemsWon under scrollBodyBossWon.
	/// </summary>
	public void SetWonBossList(JsonData mData) {
		foreach(GameObject gObj in listItemsWon) {
			Destroy(gObj);
		}
		listItemsWon.Clear();

		for (int i = 0; i < mData.Count; i++) {
			GameObject obj = Instantiate(passUiItemUser) as GameObject;
			obj.SetActive(true);
			string name = mData[i]["name"].ToString();
			string mRank = mData[i]["rank"].ToString();
			string mDps = mData[i]["dps"].ToString();
			Text txtName = null;
			Text txtDamage = null;
			Text txtRank = null;
			try {
				txtName = obj.transform.Find("TextName").GetComponent<Text>();
				txtDamage = obj.transform.Find("TextDamage").GetComponent<Text>();
				txtRank = obj.transform.Find("TextRank").GetComponent<Text>();
			}catch(System.Exception error) {
				throw new Exception("Some fields are missing, boss aids parse: " + error.Message);
			}
			txtName.text = string.Empty + name;
			txtDamage.text = string.Empty + mDps;
			txtRank.text = string.Empty + mRank;
			obj.transform.SetParent(scrollBodyBossWon.transform,false);
			listItemsWon.Add(obj);
		}
		setListLayoutWon();
	}

	private void setListLayoutWon() {
		float lineSpace = 110;
		scrollBodyBossWon.sizeDelta =new Vector2(scrollBodyBossWon.sizeDelta.x,listItemsWon.Count*lineSpace);
	}

	/// <summary>
	/// Returns true only for a non-null JSON object that has the key. Arrays and plain values
	/// return false.
	/// </summary>
	public bool JsonDataContainsKey(JsonData data, string key) {
		bool success = false;

		if (data == null)				  return success;
		if (!data.IsObject)				  return success;

		IDictionary dictionary = data;

		if (dictionary == null)			  return success;

		if (dictionary.Contains(key))
			success = true;

		return success;
	}
}
