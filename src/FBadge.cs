/*
 * Shows text on a badge label: SetText writes it, except that the string 0 hides sceneBadge
 * instead. AddToObject reparents sceneBadge and keeps its local position, rotation and scale.
 */
using UnityEngine;
using TMPro;

public class FBadge : MonoBehaviour {
	public TextMeshProUGUI textBody;
	public GameObject sceneBadge;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

	}

	public void AddToObject(GameObject pbB){ 

		sceneBadge.transform.SetParent (pbB.transform, false);

	}
	public void SetText(string pTxt){
		if (textBody == null) {
			return;
		}
		if (pTxt == "0") {
			Hide ();
			return;
		}
		textBody.text = pTxt;
	}
	public void Hide(){
		sceneBadge.SetActive (false);
	}
	public void Show(){
		sceneBadge.SetActive (true);
	}
}
