/*
 * Runs the spell upgrade screen. DoShowUpgradeScene stores the target spell, wires the upgrade
 * button, clears the material slots and fetches the player's upgradeable spells. SetUpSpells turns
 * that response into rows, keeping only unused spells of the target's rarity. Tapping a row puts
 * its uid into the first empty slot, and tapping its selected badge frees that slot. Slot state
 * lives in UpgradeSlotData components on the slots array, which the selection checks and the
 * upgrade request all read. After confirmation, DoUpgradeSpell posts every filled slot plus the
 * target, then on success raises the level, capped at 5, and refreshes the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using LitJson; 
using DG.Tweening;

public class ArenaSpellUpgrade:MonoBehaviour {
	public GameObject passCanvas;
	public GameObject scrollView;
	public GameObject rowDesign;
	public GameObject sceneSpellSelect;
	public GameObject sceneUppgradeScene;
	public GameObject slotContainer;
	SwitchScene switchScene;
	ArenaHome arenaHome;
	FSpellInfo info;
	public TextMeshProUGUI textUpgrade1;
	public TextMeshProUGUI textUpgrade2;
	public Button btnUpgrade;
	public Sprite defaultSpellIcon;
	public GameObject target;
	public GameObject nextTarget;
	/// <summary>
	/// Each slot needs an UpgradeSlotData. Start adds one where missing so the later GetComponent
	/// calls find it.
	/// </summary>
	public GameObject[] slots;
	int selection_type;
	/// <summary>
	/// The spell being upgraded, set in DoShowUpgradeScene. SetUpSpells compares rarity against it,
	/// the select handlers refuse to pick it, and the upgrade form sends it with istarget "1".
	/// </summary>
	ArenaSpell currentSpell;
	/// <summary>
	/// The spells listed in the scroll view, each holding its row in gameOb. The list is cleared
	/// and rebuilt on every load.
	/// </summary>
	List<ArenaSpell> arraySpells = new List<ArenaSpell> ();
	

	/// <summary>
	/// rowDesign is a template cloned per row, so it is hidden here and each clone is activated
	/// explicitly.
	/// </summary>
	void Start () {
		this.switchScene = this.GetComponent<SwitchScene> ();
		this.arenaHome = this.GetComponent<ArenaHome> ();
		this.info = new FSpellInfo ();
		this.rowDesign.SetActive (false);

		foreach (GameObject ob in this.slots) {
			UpgradeSlotData ss = ob.GetComponent<UpgradeSlotData> ();
				if(ss == null){
					ob.AddComponent (typeof(UpgradeSlotData));
				}
			}
	}


	void Update () {
	}


	/// <summary>
	/// Looks the spell up again at its current level and shows that level's upgrade info under the
	/// target icon.
	/// </summary>
	void UpdateUpgradeText1(ArenaSpell pSpell){
		ArenaSpell asp = info.GetSpell (pSpell.SpellId,pSpell.spellLevel);

		string st = string.Empty;

		st += "Upgrade";
		st += "\n"+asp.SpellUpgradeInfo;
		this.textUpgrade1.text = st;
	}

	/// <summary>
	/// UpdateNextTargetUi calls this with the next-level spell. The text is an "Upgrade" heading
	/// followed by that spell's upgrade info.
	/// </summary>
	void UpdateUpgradeText2(ArenaSpell pSpell){
		ArenaSpell asp = info.GetSpell (pSpell.SpellId,pSpell.spellLevel);

		string lv = "Upgrade";
		string st = string.Empty;

		Debug.Log ("'' up2: maxlv : "+asp.spellLevel);
		if(pSpell.spellLevel >= pSpell.spellMaxLevel){
			st += string.Empty + lv;

		}else{
			st += "Upgrade";
		}
		st += "\n"+asp.SpellUpgradeInfo;

		this.textUpgrade2.text = st;
	}



	/// <summary>
	/// currentSpell must be set before LoadSpell, because SetUpSpells filters by its rarity. Slots
	/// are cleared first so no material from an earlier target carries over. Replacing the
	/// listeners leaves a single upgrade handler on the button.
	/// </summary>
	public void DoShowUpgradeScene(ArenaSpell pSpell){
		this.arenaHome.HideAllTabs();
		this.sceneUppgradeScene.SetActive (true);
		this.currentSpell = pSpell;

		btnUpgrade.onClick.RemoveAllListeners ();
		btnUpgrade.onClick.AddListener (() => {
			this.UpgradeSpell(pSpell);
		});
		this.UpdateTargetUi (pSpell);
		this.UpdateUiSlots (true);

		this.LoadSpell ();
	}

	void UpdateTargetUi(ArenaSpell pSpell){
		Image  icon  = this.target.transform.Find ("icon").GetComponent<Image> ();
		TextMeshProUGUI textLv  = this.target.transform.Find ("textLvl").GetComponent<TextMeshProUGUI> ();

		icon.sprite = CardManager.cardManager.getFSpellSprite (pSpell.SpellId);
		textLv.text = "Lv."+pSpell.spellLevel;
		this.UpdateUpgradeText1 (pSpell);
		this.UpdateNextTargetUi (pSpell);
	}

	/// <summary>
	/// The next level is the current level plus one, capped at 5. Example: level 3 shows level 4,
	/// and level 5 stays 5. When the current level has reached the spellMaxLevel of the looked-up
	/// spell, the label gets "MAX" and the slot container is hidden.
	/// </summary>
	void UpdateNextTargetUi(ArenaSpell pSpell){
		int nextId = pSpell.spellLevel;
		int oldid = nextId;
		nextId++;
		if (nextId > 5) {
			nextId = 5;
		}

		ArenaSpell asp = info.GetSpell (pSpell.SpellId,nextId);
		asp.spell_uid = pSpell.spell_uid;
		asp.spellLevel = nextId;
		Image  icon  = this.nextTarget.transform.Find ("icon").GetComponent<Image> ();
		TextMeshProUGUI textLv  = this.nextTarget.transform.Find ("textLvl").GetComponent<TextMeshProUGUI> ();

		icon.sprite = CardManager.cardManager.getFSpellSprite (pSpell.SpellId);
		if(oldid >= asp.spellMaxLevel){
			textLv.text = "Lv."+asp.spellLevel +" MAX";
			this.slotContainer.SetActive (false);
		}else{
			textLv.text = "Lv."+asp.spellLevel;
			this.slotContainer.SetActive (true);
		}

		this.UpdateUpgradeText2 (asp);
	}

	/// <summary>
	/// With isClean true, every slot is reset to empty with id "0". Afterwards any empty slot
	/// without an icon gets the default icon, and each slot's Image shows its stored sprite.
	/// </summary>
	void UpdateUiSlots(bool isClean){
		foreach (GameObject ob in this.slots) {
			var udata = ob.GetComponent<UpgradeSlotData> ();
			if(udata == null){
				ob.AddComponent (typeof(UpgradeSlotData));
			}

		var icon = ob.transform.Find ("icon").GetComponent<Image> ();
			if(isClean){
				udata.spell_id = "0";
				udata.isEmpty = true;
				udata .icon = null;
			}
			if(udata.icon == null && udata.isEmpty){
				udata.icon = this.defaultSpellIcon;
			}
			icon.sprite = udata.icon;
		}
	}

	/// <summary>
	/// Opens the selection panel only when at least one candidate spell has been loaded; otherwise
	/// it does nothing.
	/// </summary>
	public void ShowSelection(int pSelection){
		Debug.Log ("on select");
		this.selection_type = pSelection;
		if (this.arraySpells.Count > 0) {
			this.sceneSpellSelect.SetActive (true);
		} else {
			return;
		}



	}

	public void Hide(){
		this.sceneSpellSelect.SetActive (false);
	}

	public void LoadSpell(){
		StartCoroutine (this.DoLoadSpell ());
		Debug.Log ("do spell loading");
	}

	/// <summary>
	/// Follows the same request and response handling as the other server calls. On success, the
	/// "spells" array goes to SetUpSpells.
	/// </summary>
	IEnumerator DoLoadSpell(){
		string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/spells/getupgradespells.php";
		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form =new WWWForm ();
		form.AddField ("userid",uid);
		form.AddField ("token",token);

		var ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);

		UnityWebRequest www = UnityWebRequest.Post (pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();

		FMessageBox.mb.EndSpinner (ob_spinner);

		bool isSuccss = false;
		if (www.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string dd = www.downloadHandler.text;
			JsonData data = null;
			try{
				data= JsonMapper.ToObject (dd);
				if(FMessageBox.mb.JsonDataContainsKey(data,"error")){
					string str_error = (string)data ["error"];
					switch(str_error){
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild (dd);
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo ("Error","Invaild Request: please try again!", passCanvas, null);
						break;
					case "server_error":
						string ss_info = data["s_title"].ToString ();
						string body_info = data["s_text"].ToString ();
						string s_control= data["s_control"].ToString ();
						FMessageBox.mb.Show_MessageBoxInfo (ss_info,body_info, passCanvas, (a) => {
							if(s_control.Equals("1")){
								this.switchScene.OpenScene ("sceneHome");
							}
						});
						break;
					case "success":
						isSuccss = true;
						break;
					default:
						FMessageBox.mb.Show_MessageBoxInfo ("Error","There was problem with this request, try again!", passCanvas, (a) => {
							this.switchScene.OpenScene ("sceneHome");
						});
						break;
					}
				}
			}catch(Exception e){
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, (a) => {
					this.switchScene.OpenScene ("sceneHome");
				});
				Debug.Log ("expection: "+e.ToString ());		
			}

			if(isSuccss){
				JsonData mData = data ["spells"];
				this.SetUpSpells (mData);
			}

		}

	}


	/// <summary>
	/// Destroys the rows of the previous load, then adds a row for each entry that FSpellInfo
	/// resolves, whose rarity matches the target, and whose "used" flag is not "1". Levels come
	/// from int.Parse, so a non-numeric "level" field throws.
	/// </summary>
	void SetUpSpells(JsonData mData){
		foreach(ArenaSpell spell in this.arraySpells){
			if(spell.gameOb != null){
				Destroy(spell.gameOb);
			}
		}
		this.arraySpells.Clear ();
		FSpellInfo info = new FSpellInfo ();
		for(int i = 0; i < mData.Count; i++){
			GameObject ob = Instantiate (this.rowDesign)as GameObject;
			ob.SetActive (true);
			string spell_uid = mData [i] ["id"].ToString ();
			string spell_id = mData [i] ["spell_id"].ToString ();
			string spell_level = mData [i] ["level"].ToString ();
			string used = mData [i] ["used"].ToString ();
			ArenaSpell asp = info.GetSpell (spell_id,int.Parse(spell_level));
			if(asp == null){
				continue;
			}
			asp.spell_uid = spell_uid;
			asp.SpellId = spell_id;
			asp.spellLevel = int.Parse (spell_level);

			if(currentSpell.Rarity != asp.Rarity){
				continue;
			}
			if(used.Equals("1")){
				continue;
			}
			var txtLevel =	ob.transform.Find ("textLevel").GetComponent<TextMeshProUGUI> ();
			var icon = ob.transform.Find ("icon").GetComponent<Image> ();
			var btnSelected	= ob.transform.Find ("ButtonSelected").GetComponent<Button> ();
			var btn = ob.GetComponent<Button> ();

			var ob_used = ob.transform.Find ("used").gameObject;
			ob_used.SetActive (false);

			if(used.Equals("1")){
				ob_used.SetActive (true);

				btn.interactable =false;

			}

			btnSelected.gameObject.SetActive (false);
			txtLevel.text = "Lv."+asp.spellLevel;
			icon.sprite = CardManager.cardManager.getFSpellSprite (asp.SpellId);

			// A spell whose uid is the target or already sits in a slot starts with its selected
			// badge visible.
			if(this.isInList(asp.spell_uid)){
				btnSelected.gameObject.SetActive (true);
			}
			btnSelected.onClick.RemoveAllListeners ();
			btn.onClick.RemoveAllListeners ();

			// Tapping the badge unselects and tapping the row selects. Both lambdas capture this
			// row's spell and badge.
			btnSelected.onClick.AddListener (() => {
				this.OnSpellUnSelect(asp,btnSelected);	
			});
			btn.onClick.AddListener (() => {
				this.OnSpellSelect(asp,btnSelected);	
			});

			ob.transform.SetParent (this.scrollView.transform, false);
			asp.gameOb = ob;
			this.arraySpells.Add (asp);
		}
	}

	/// <summary>
	/// The target itself is ignored. A spell of another rarity is rejected with a message. A uid
	/// already in a slot re-shows its badge and is rejected. Anything else goes to AddSlot.
	/// </summary>
	void OnSpellSelect(ArenaSpell pArenaSpell, Button pBtn){

		if(currentSpell != null && currentSpell.spell_uid == pArenaSpell.spell_uid){
			return;
		}

		if(currentSpell != null && currentSpell.Rarity != pArenaSpell.Rarity){
			FMessageBox.mb.Show_MessageBoxInfo ("Error","Please select same rarity spell", passCanvas, null);
			return;
		}



		Debug.Log ("on select spell: "+pArenaSpell.SpellId);

		if(this.isInList(pArenaSpell.spell_uid)){
			pBtn.gameObject.SetActive (true);
			FMessageBox.mb.Show_MessageBoxInfo ("Error","This spell is already selected!", passCanvas, null);
			return;
		}




		this.AddSlot (pArenaSpell,pBtn);
	}

	/// <summary>
	/// Clicks on the target are ignored. Otherwise the badge is hidden and the slot holding this
	/// uid is cleared.
	/// </summary>
	void OnSpellUnSelect(ArenaSpell pArenaSpell, Button pBtn){

		if(currentSpell != null && currentSpell.spell_uid == pArenaSpell.spell_uid){
			return;
		}

		pBtn.gameObject.SetActive (false);
		Debug.Log ("on unselect spell: "+pArenaSpell.SpellId);

		this.RemoveSpellFromList (pArenaSpell);
	}

	/// <summary>
	/// Fills the first empty slot in array order. It stores the spell's uid in spell_id and takes
	/// the icon from SpellId. Example: with three slots and the first two filled, the third takes
	/// the spell. When no slot is empty, the badge stays hidden and the max message is shown.
	/// </summary>
	void AddSlot(ArenaSpell pSpell, Button pBtn){
		
		bool isAdded = false;
				foreach(GameObject ob in this.slots){
					var udata = ob.GetComponent<UpgradeSlotData> ();
					if(udata == null){
						ob.AddComponent (typeof(UpgradeSlotData));
					}
					if(udata.isEmpty){
						isAdded = true;
						udata.isEmpty = false;
						udata.spell_id = pSpell.spell_uid;
						udata.icon = CardManager.cardManager.getFSpellSprite (pSpell.SpellId);
						pBtn.gameObject.SetActive (true);
						this.UpdateUiSlots (false);
						break;
					}
				}

		if(!isAdded){
			FMessageBox.mb.Show_MessageBoxInfo ("Error","You already selected max spells allowed!", passCanvas, null);
		}
	}

	/// <summary>
	/// Returns true when the uid is the target's or is stored in any slot.
	/// </summary>
	bool isInList(string pid){
		if(currentSpell != null && currentSpell.spell_uid == pid){
			return true;
		}

		foreach(GameObject ob in this.slots){
			var udata = ob.GetComponent<UpgradeSlotData> ();
			if(udata == null){
				ob.AddComponent (typeof(UpgradeSlotData));
			}
			if(udata.spell_id == pid){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears only the first slot holding the uid, resets its icon and redraws the slots.
	/// </summary>
	void RemoveSpellFromList(ArenaSpell pSpell){

		foreach(GameObject ob in this.slots){
			var udata = ob.GetComponent<UpgradeSlotData> ();
			if(udata == null){
				ob.AddComponent (typeof(UpgradeSlotData));
			}
			if(udata.spell_id == pSpell.spell_uid){
				udata.spell_id = "0";
				udata.icon = this.defaultSpellIcon;
				udata.isEmpty = true;
				this.UpdateUiSlots (false);
				break;
			}

		}
	}

	/// <summary>
	/// Destroys the row objects whose uid matches. After a successful upgrade this removes the rows
	/// of consumed spells.
	/// </summary>
	void RemoveFromList(string pSpellid){
		foreach(ArenaSpell asp in this.arraySpells){
			if(asp.spell_uid == pSpellid){
				if(asp.gameOb != null){
					Destroy(asp.gameOb);
				}
			}
		}
	}

	/// <summary>
	/// Returns the uids of the filled slots in slot order.
	/// </summary>
	List<string> GetJsonDataUpgrade(){
		List<string> arrayJson = new List<string> ();

		foreach(GameObject ob in this.slots){
			var udata = ob.GetComponent<UpgradeSlotData> ();
			if(udata.isEmpty){
				continue;
			}
			arrayJson.Add (udata.spell_id);
		}
		return arrayJson;
	}

	/// <summary>
	/// Requires at least one filled slot and refuses a target already at level 5. listSpells is
	/// captured before confirmation, and after success those uids' rows are removed.
	/// </summary>
	public void UpgradeSpell(ArenaSpell pSpell){

		var listSpells = this.GetJsonDataUpgrade ();
		if(listSpells.Count <= 0){
			FMessageBox.mb.Show_MessageBoxInfo ("Error", "Please add all the spells required before you can upgrade", passCanvas, null);
			return;
		}

		if(currentSpell != null && currentSpell.spellLevel >= 5){
			FMessageBox.mb.Show_MessageBoxInfo ("Max", "This spell is already max level", passCanvas, null);
			return;
		}

		FMessageBox.mb.Show_ConfirmMessageBox ("Upgrade", "Are you sure? Note: Spells selected as target will be consumed!", passCanvas, (ax) => {
			StartCoroutine(this.DoUpgradeSpell(pSpell,listSpells));
		}, null);
	}

	IEnumerator DoUpgradeSpell(ArenaSpell pSpell ,List<string> pSpellList){
		string uid = string.Empty+FastDataManager.fastData.USERGAMEID;
		string token = FastDataManager.fastData.SESSION;
		string host = "/secure_api/thearena/spells/upgrade_spell.php";
		string pUrl = FastLinks.fastLink.HOST + host;

		WWWForm form =new WWWForm ();
		form.AddField ("userid",uid);
		form.AddField ("token",token);

		int cc = 0;
		// Filled slots are numbered densely from 0, and the target is appended last. Example:
		// slots [A, empty, B] send mdata[0]=A and mdata[1]=B with istarget "0", then
		// mdata[2]=target with istarget "1".
		for(int i = 0; i < this.slots.Length; i++){
			var ob = this.slots [i];
			var udata = ob.GetComponent<UpgradeSlotData> ();
			if(udata.isEmpty){
				continue;
			}
			form.AddField("mdata["+cc+"][spell_id]",udata.spell_id);
			form.AddField("mdata["+cc+"][istarget]",udata.istarget);
			cc++;
		}

		UpgradeSlotData udata2 = new UpgradeSlotData ();
		udata2.spell_id = this.currentSpell.spell_uid;
		udata2.istarget = "1";
		form.AddField("mdata["+cc+"][spell_id]",udata2.spell_id);
		form.AddField("mdata["+cc+"][istarget]",udata2.istarget);

		var ob_spinner = FMessageBox.mb.ShowSpinner (passCanvas);

		UnityWebRequest www = UnityWebRequest.Post (pUrl, form);
		www.timeout = PlayerStatus.TIMEOUT;
		yield return www.Send();

		FMessageBox.mb.EndSpinner (ob_spinner);

		bool isSuccss = false;
		if (www.isError) {
			GameOffManage.gamemanage.OnHostError ();
		} else {
			string dd = www.downloadHandler.text;
			JsonData data = null;
			try{
				data= JsonMapper.ToObject (dd);
				if(FMessageBox.mb.JsonDataContainsKey(data,"error")){
					string str_error = (string)data ["error"];
					switch(str_error){
					case "invaild_user":
						GameOffManage.gamemanage.OnLoginInvaild (dd);
						break;
					case "no_access":
						FMessageBox.mb.Show_MessageBoxInfo ("Error","Invaild Request: please try again!", passCanvas, null);
						break;
					case "server_error":
						string ss_info = data["s_title"].ToString ();
						string body_info = data["s_text"].ToString ();
						string s_control= data["s_control"].ToString ();
						FMessageBox.mb.Show_MessageBoxInfo (ss_info,body_info, passCanvas, (a) => {
							if(s_control.Equals("1")){
								this.switchScene.OpenScene ("sceneHome");
							}
						});
						break;
					case "success":
						isSuccss = true;
						break;
					default:
						FMessageBox.mb.Show_MessageBoxInfo ("Error","There was problem with this request, try again!", passCanvas, (a) => {
							this.switchScene.OpenScene ("sceneHome");
						});
						break;
					}
				}
			}catch(Exception e){
				FMessageBox.mb.Show_MessageBoxInfo (DataErrors.dataError.ErrorHostTitle,DataErrors.dataError.ErrorHostBody, passCanvas, (a) => {
					this.switchScene.OpenScene ("sceneHome");
				});
				Debug.Log ("expection: "+e.ToString ());		
			}

			if(isSuccss){
				// The level is raised locally only after the server reports success and never goes
				// past 5. Clearing the slots and redrawing the target then shows the new level and
				// its next step.
				if(pSpell.spellLevel < 5){
					pSpell.spellLevel ++;
				}

				foreach(string sid in pSpellList){
					this.RemoveFromList (sid);
				}


				this.UpdateUiSlots (true);
				this.UpdateTargetUi (pSpell);
				FMessageBox.mb.Show_MessageBoxInfo ("Success","Spell upgrade success", passCanvas, null);
			}
		}
	}



	/// <summary>
	/// Per-slot selection state. isEmpty true with spell_id "0" marks a free slot. Material slots
	/// keep istarget "0"; the target entry built in DoUpgradeSpell sends "1". icon and isEmpty
	/// carry NonSerialized, so Unity does not serialize them.
	/// </summary>
	private class UpgradeSlotData: MonoBehaviour{
		[System.NonSerialized]
		public Sprite icon;
		[System.NonSerialized]
		public bool isEmpty = true;
		public string istarget = "0";
		public string spell_id = "0";
	}
}
