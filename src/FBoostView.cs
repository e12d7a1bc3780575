/*
 * Shows the active boost's icon and remaining time, and counts that time down. Update lowers
 * PlayerStatus.boost_time by one each time FTimer.isBoostTime is raised and then clears the flag,
 * so the countdown's pace follows whatever raises it. At zero it ends the boost and deactivates
 * this object, and a click shows the boost's name and info.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FBoostView : MonoBehaviour {

	public Image icon;
	public TextMeshProUGUI textTime;
	public GameObject pBG;
	private bool isImage = false;
	private TimeHelper th;
	private FInventoryHelper inv;
	private Canvas passCanvas;

	// Use this for initialization
	void Start () {
		th = new TimeHelper ();
		inv = new FInventoryHelper ();
		// The first Canvas found is used as the message box parent; with none, OnClick does
		// nothing.
		passCanvas = FindObjectOfType (typeof(Canvas)) as Canvas;
		enableElements (false);
	}

	private void enableElements(bool pV){
		icon.gameObject.SetActive (pV);
		textTime.gameObject.SetActive (pV);
		this.pBG.SetActive (pV);
	}

	public void OnClick(){
		if (passCanvas == null) {
			return;
		}
		if (PlayerStatus.has_boost_active) {
			FMessageBox.mb.Show_MessageBoxInfo (PlayerStatus.boost_name + string.Empty, PlayerStatus.boost_info, passCanvas.gameObject, null);
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (FTimer.isBoostTime) {
			if (PlayerStatus.has_boost_active) {
				enableElements (true);
				PlayerStatus.boost_time--;
				if (PlayerStatus.boost_time <= 0) {
					PlayerStatus.has_boost_active = false;
					this.gameObject.SetActive(false);
					return;
				}
				textTime.text = " <color=yellow>" + th.GetTimeLeft (PlayerStatus.boost_time) + "</color>";
				if (!isImage) {
					Sprite sp = inv.GetItemIcon(PlayerStatus.boost_item_id, "item");
					if(sp != null){
						icon.sprite = sp;
					}
				}
				// This is set even when no sprite was found, so the icon lookup runs only once.
				isImage = true;
			} else {
				enableElements (false);
			}
			FTimer.isBoostTime = false;
		}
	}
}
