/*
 * Shows PlayerStatus.MANINTENANCE_MSG on txtM at Start. When that message has fewer than 10
 * characters, the built-in maintenance text is shown instead.
 */
using UnityEngine;
using TMPro;
using System;

public class _MaintenanceScene : MonoBehaviour {
	public TextMeshProUGUI txtM;

	private string defaultmsg = "We are performing scheduled maintenance. We should be back online shortly.";

	// Use this for initialization
	void Start () {
		if (txtM == null) {
			throw new Exception ("txtM can't be null");
		}

		if (PlayerStatus.MANINTENANCE_MSG.Length < 10) {
			txtM.text = defaultmsg;
		} else {
			txtM.text = PlayerStatus.MANINTENANCE_MSG ;
		}
	}
	

}
