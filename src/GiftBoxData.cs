/*
 * Holds one gift entry's display fields and binds them to a list row, whose accept button hands
 * the entry's id and the entry itself to the owning _ViewGiftBox. The string fields start empty
 * rather than null and _type starts as "item", so a half-filled entry still writes blank text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using LitJson;
using DG.Tweening;
using NSUListView;

public class GiftBoxData {
	public Sprite card;
	public string _name = string.Empty;
	public string _info = string.Empty;
	public string _id = string.Empty;
	public string _time = string.Empty;
	public string _type = "item";
	public string item_id = string.Empty;
}//class


public class GiftBoxListItem : IUListItemView {
	public TextMeshProUGUI textTitle;
	public TextMeshProUGUI textTime;
	public TextMeshProUGUI textInfo;
	public Image img;
	public Button btnAccept;


	public _ViewGiftBox _viewGb;

	private FInventoryHelper invenHelper;
	
	public override void SetData(object data){
		GiftBoxData gb = ((GiftBoxData)data) as GiftBoxData;
		// A null entry leaves the row untouched.
		if(gb == null){
			return;
		}

		if(invenHelper == null){
			invenHelper = new FInventoryHelper();
		}
		textTitle.text = gb._name;
		textTime.text = gb._time;
		textInfo.text = gb._info;
		img.sprite = gb.card;

		// Clearing first means each SetData call leaves one listener, bound to the latest entry,
		// instead of stacking handlers.
		btnAccept.onClick.RemoveAllListeners();
		btnAccept.onClick.AddListener(()=>{

			onClickAccept(gb._id,data);
		});
	}

	void onClickAccept(string id,object pOb){
		// With no _viewGb set, a click does nothing.
		if(_viewGb != null){
			_viewGb.onClickAcceptX(id,pOb);
		}
	}

}//class
