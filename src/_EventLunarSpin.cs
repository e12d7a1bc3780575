/*
 * Animates the reward wheel and its slot highlights. StartSpin starts two coroutines that share
 * state. SpinStart hides the buttons, sets isSpin and lets Update rotate the wheel, then clears
 * isSpin after SPINNER_DELAY seconds. Meanwhile SpinSlot steps a highlight around the slots with
 * growing waits until isSpin is false and the highlight reaches the drop index; it then stops the
 * wheel, announces the slot's itemName and brings the buttons back. SetUpSlots tags every slot
 * with an FSlot id at Start, and SetUpSlotsReal later fills the slots from server item data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class _EventLunarSpin : MonoBehaviour {

	public GameObject sceneItemInfo;
	public GameObject passCanvas;
	public GameObject btnSpin;
	public GameObject btnHome;
	public Image wheel;
	public GameObject[] slots;
	private int drop;
	
	/// <summary>
	/// Seconds the highlight is forced to keep moving; processData in _EventLunarHome overwrites it
	/// with the server's spin_delay.
	/// </summary>
	public static float SPINNER_DELAY = 5;
	/// <summary>
	/// True while no spin runs; it gates both the rotation in Update and new calls to StartSpin.
	/// </summary>
	private bool isStopWheel = true;
	private bool isSpin;
	private FInventoryHelper invenHelper;
	private int current_pos;

	/// <summary>
	/// Wait between highlight steps; StartSpin resets it to 0.02 and each step adds 0.007, so step
	/// 100 waits 0.72 s.
	/// </summary>
	private float item_spin_delay = 0.02f;
	private float spin_speed = 10f;

	// Use this for initialization
	void Start () {
		SetUpSlots ();
		invenHelper = new FInventoryHelper ();
	}
	IEnumerator SpinStart(){
		btnSpin.SetActive (false);
		btnHome.SetActive (false);
		isSpin = true;
		isStopWheel = false;
		yield return new WaitForSeconds(SPINNER_DELAY);
		isSpin = false;
	}
	// Update is called once per frame
	void Update () {

		if (!isStopWheel) {
			// Turns by roughly spin_speed degrees per frame (localRotation.z is a quaternion
			// component between -1 and 1), so the speed depends on the frame rate.
			wheel.transform.Rotate(new Vector3 (0, 0, wheel.transform.localRotation.z - spin_speed));
			// Speed falls by 0.03 per frame from 10; once it hits 2, the clamp and the subtraction
			// take turns, so it settles at 1.97.
			if (spin_speed <= 2) {
				spin_speed = 2;
			}
			spin_speed -= 0.03f;
			
		}
	}

	/**
	 * Start spin
	 */
	public void StartSpin(int pDrop){
		drop = pDrop;
		if (!isStopWheel) {
			return;
		}
		item_spin_delay = 0.02f;
		spin_speed = 10f;
		// SpinStart must start first: it sets isSpin before its first yield, which keeps
		// SpinSlot's first isDone check false even when current_pos already equals the drop.
		StartCoroutine (SpinStart ());
		StartCoroutine (SpinSlot ());
	}

	IEnumerator SpinSlot(){
		int _drop = drop;
		Debug.Log ("drop; " + _drop);
		bool iscom = isDone (_drop, current_pos);
		while (!iscom) {
			if (current_pos >= slots.Length) {
				current_pos = 0;
			}
			yield return new WaitForSeconds (item_spin_delay);
			item_spin_delay += 0.007f;
			clearOverlay ();
			// isDone tests the slot about to be lit, so the drop slot stays highlighted when the
			// loop ends; e.g. drop 3 exits after lighting slot 3 with current_pos at 4.
			iscom = isDone (_drop, current_pos);
			GameObject ob = slots [current_pos];
			current_pos++;

			GameObject ob_overy = ob.transform.Find ("overlay").gameObject;
			ob_overy.SetActive (true);
		}
		// Stops the rotation in Update and lets the next StartSpin through.
		isStopWheel = true;

		yield return new WaitForSeconds (0.2f);

		GameObject ob1 = slots [drop];
		FSlot f1 = ob1.GetComponent<FSlot> ();
		FMessageBox.mb.Show_MessageBoxInfo ("Won!", "You won <color=yellow>" + f1.itemName + " </color>", passCanvas, null);
		btnSpin.SetActive (true);
		btnHome.SetActive (true);
	}
	bool isDone(int pD, int pCur){
		if (pD == pCur  && !isSpin) {
			return true;
		} else {
			return false;
		}
	}
	void SetUpSlots(){
		for (int i = 0; i < slots.Length; i++) {
			GameObject ob = slots [i];
			// Each slot gets an FSlot whose _id is its index; SetUpSlotsReal skips a slot whose
			// _id differs from i_slot.
			ob.AddComponent<FSlot> ();
			GameObject ob_overy = ob.transform.Find ("overlay").gameObject;
			ob_overy.SetActive (false);
			FSlot f = ob.GetComponent<FSlot> ();
			f._id = i;
			Text txt = ob.transform.Find ("Text").GetComponent<Text> ();
			txt.text = string.Empty;
		}
	}
	public void SetUpSlotsReal(LitJson.JsonData mData){
		for (int i = 0; i < mData.Count; i++) {
			string i_name = mData [i] ["i_name"].ToString ();	
			string slot = mData [i] ["i_slot"].ToString ();
			string i_info = mData [i] ["i_info"].ToString ();	
			string amount = mData [i] ["i_amount"].ToString ();	
			string tag = mData [i] ["tag"].ToString ();	
			string item_id = mData [i] ["item_id"].ToString ();
			int _slot = int.Parse (slot);
			// i_slot selects the slot directly, so it must be below slots.Length.
			GameObject ob = slots [_slot];
			GameObject ob_overlay = ob.transform.Find ("overlay").gameObject;
			ob_overlay.SetActive (false);

			FSlot f = ob.GetComponent<FSlot> ();
			if (f._id != _slot) {
				continue;
			}






			Sprite sp = invenHelper.GetItemIcon (item_id, tag);
			// Card items take their name, rarity, info and thumbnail from CardManager instead of
			// from the server fields.
			if (tag == "card") {
				FCard fcCard = CardManager.cardManager.getFCard (item_id);
				i_info = string.Empty + fcCard.cardInfo;
				i_name = string.Empty + fcCard.cardName + " [" + fcCard.cardRareType.ToUpper ()+ "]";
				sp = CardManager.cardManager.getFCardSpriteThumbnail (item_id);
			}
			Text txt_name = ob.transform.Find ("name").GetComponent<Text> ();
			Text txt = ob.transform.Find ("Text").GetComponent<Text> ();
			txt.text = "x" + amount;
			Image img = ob.transform.Find ("icon").GetComponent<Image> ();
			// Without an icon the slot shows the item name as text.
			if (sp == null) {
				txt_name.text = i_name;
				img.gameObject.SetActive (false);
			} else {
				txt_name.text = string.Empty;
				img.gameObject.SetActive (true);
				img.sprite = sp;
			}

			// SpinSlot reads itemName for the win message.
			f.itemName = i_name;
			Button btn = ob.GetComponent<Button> ();
			// Clearing old listeners keeps a reload from stacking handlers; the delegate captures
			// this pass's own sp, i_info and i_name.
			btn.onClick.RemoveAllListeners ();
			btn.onClick.AddListener (delegate {
				ShowItemInfo(sp, i_info, i_name);
			});

		}
	}
	void ShowItemInfo(Sprite sp, string info, string title){
		// Looks up the panel's children by fixed paths, so the sceneItemInfo layout must keep
		// these names.
		TextMeshProUGUI txtTitle = sceneItemInfo.transform.Find ("content/header/textName").GetComponent<TextMeshProUGUI> ();
		TextMeshProUGUI txt = sceneItemInfo.transform.Find ("content/textInfo").GetComponent<TextMeshProUGUI> ();
		Image img = sceneItemInfo.transform.Find ("content/icon").GetComponent<Image> ();
		txtTitle.text = title;
		txt.text = info;
		img.sprite = sp;
		FMessageBox.mb.doAnimateScaleUp (sceneItemInfo);
	}
	public void HideItemInfo(){
		sceneItemInfo.SetActive (false);
	}
	void clearOverlay(){
		for (int i = 0; i < slots.Length; i++) {
			GameObject ob = slots [i];
			GameObject ob_overy = ob.transform.Find ("overlay").gameObject;
			ob_overy.SetActive (false);
		}
	}
	/// <summary>
	/// Per-slot data added at runtime by SetUpSlots; it is private, so only this class reads it.
	/// </summary>
	private class FSlot : MonoBehaviour{
		public int _id;
		public string itemName;
		public string itemInfo;
	}
}
