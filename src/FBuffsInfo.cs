/*
 * Shows a scrollable reference panel that describes the 25 buff and debuff effects. Start fills
 * arrayInfo with each effect's name, numeric code and description. Show turns the panel on and,
 * the first time only, has SetDatax build one row per entry from rowDesign under passScroll, with
 * GetBuffIcon choosing each row's sprite by code. Built rows stay in arrayOb and are reused by
 * later Show calls, since Hide only deactivates the panel.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FBuffsInfo: MonoBehaviour
{

	public GameObject passCanvas;
	public GameObject sceneBuff;
	public GameObject passScroll;
	public GameObject rowDesign;

	/// <summary>
	/// Rows built by SetDatax; an empty list is what tells Show that rows still need building, and
	/// nothing here removes rows.
	/// </summary>
	private List<GameObject> arrayOb = new List<GameObject> ();
	/// <summary>
	/// One reference entry: a display name, the effect code used to choose the icon, and a
	/// description; the constructor takes them in the order name, code, description.
	/// </summary>
	private class BuffDebuffData
	{
		public BuffDebuffData (string pn,int p,string infox)
		{
			this.current = p;
			this.info = infox;
			this.dname = pn;
		}

		public  int current { get; set; }

		public  string info { get; set; }

		public  string dname { get; set; }
	}

	private List<BuffDebuffData> arrayInfo = new List<BuffDebuffData> ();

	// Use this for initialization
	void Start ()
	{

		// Codes 1 to 12 are buffs and 13 to 25 are debuffs, matching the numbering in FBuff and
		// the cases of GetBuffIcon; list order is also the row order on screen.
		arrayInfo.Add (new BuffDebuffData("Attack Up", 1, "Attack Power is increased"));
		arrayInfo.Add (new BuffDebuffData("Defense Up", 2, "Defense is increased"));
		arrayInfo.Add (new BuffDebuffData("Recovery", 3, "Some health is healed for every turn this is active (a percentage of Max HP)"));
		arrayInfo.Add (new BuffDebuffData("Lifesteal", 4, "Restores HP equal to damage dealt."));
		arrayInfo.Add (new BuffDebuffData("Increase Critical Hit Rate", 5, "Critical Hit Rate is increased."));
		arrayInfo.Add (new BuffDebuffData("Grave Shield", 6, "Blessed with grave shield, no matter how close to death, cannot be killed as HP cannot go below 1"));
		arrayInfo.Add (new BuffDebuffData("Immunity", 7, "Card is immune to all negative status effects / Harmful Effects / Weakening Effects / Debuffs."));
		arrayInfo.Add (new BuffDebuffData("Invincible", 8, "All incoming damage is reduced to zero."));
		arrayInfo.Add (new BuffDebuffData("Rage", 9, "Deals and takes increased damage"));
		arrayInfo.Add (new BuffDebuffData("Reflect DMG", 10, "A portion of incoming damage is reflected back at the attacker. This does not nullify any Status Effects."));
		arrayInfo.Add (new BuffDebuffData("Reincarnation", 11, "After death revives the target"));
		arrayInfo.Add (new BuffDebuffData("Shield", 12, "A shield is created to absorb a fixed amount of damage."));

		arrayInfo.Add (new BuffDebuffData("Stun", 13, "Enemy is stunned and immobilized for a number of turns"));
		arrayInfo.Add (new BuffDebuffData("Freeze", 14, "Enemy is frozen and immobilized for a number of turns"));
		arrayInfo.Add (new BuffDebuffData("Buffs Blocked", 15, "Prevents target from receiving any buff effects from all spells."));
		arrayInfo.Add (new BuffDebuffData("Continuous DMG", 16, "Deals damage proportionate to the card's max HP every turn."));
		arrayInfo.Add (new BuffDebuffData("Bomb", 17, "A bomb is planted on a card, which is set to detonate in a fixed number of turns. Inflicts damage proportional to attack, and stuns the target for 1 turn. (Ignores defense.)"));
		arrayInfo.Add (new BuffDebuffData("Sleep", 18, "The card is put to sleep and cannot attack unless awakened, either after a fixed number of turns or after taking damage"));

		arrayInfo.Add (new BuffDebuffData("Unrecoverable", 19, "Healing effects are blocked for a number of turns."));
		arrayInfo.Add (new BuffDebuffData("Blind", 20, "Blinds the attacker, causing it to miss attacks."));
		arrayInfo.Add (new BuffDebuffData("Attack Down", 21, "Attack Power is reduced."));
		arrayInfo.Add (new BuffDebuffData("Defense Down", 22, "Defense is reduced."));
		arrayInfo.Add (new BuffDebuffData("Curse", 23, "Prevents passives from functioning while the debuff is in effect."));
		arrayInfo.Add (new BuffDebuffData("Silence", 24, "Skills with cooltime are blocked for a number of turns (passive spells are not effected)."));
		arrayInfo.Add (new BuffDebuffData("Weakness", 25, "Causes the enemy to take increased damage."));

	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void Show ()
	{

		sceneBuff.SetActive (true);

		// If Show runs before this component's Start has filled arrayInfo, SetDatax adds no rows,
		// arrayOb stays empty and the next Show tries again; once rows exist they are never
		// rebuilt, so later changes to arrayInfo do not appear.
		if (arrayOb.Count <= 0)
			SetDatax ();


	}

	public void Hide ()
	{
		sceneBuff.SetActive (false);
	}


	void SetDatax ()
	{
		



		foreach (BuffDebuffData arInfo in arrayInfo) {

			GameObject ob = (GameObject)GameObject.Instantiate (rowDesign);
			ob.SetActive (true);
			// rowDesign must have direct children named textInfo with a TextMeshProUGUI and icon
			// with an Image; Transform.Find returns null for a missing name, and the GetComponent
			// call on it then throws.
			TextMeshProUGUI textinfo = ob.transform.Find ("textInfo").GetComponent<TextMeshProUGUI> ();
			Image bg = ob.transform.Find ("icon").GetComponent<Image> ();

			// TextMeshPro rich text shows the name in yellow with the description on the next
			// line; for example, code 9 gives "<color=yellow>Rage</color>\nDeals and takes
			// increased damage".
			string info = "<color=yellow>" + arInfo.dname + "</color>";
			info += "\n"+arInfo.info;
			textinfo.text = info;
			bg.sprite = GetBuffIcon (arInfo.current);

			// worldPositionStays false keeps the template's local layout under passScroll; each
			// row is appended last, so rows follow arrayInfo order.
			ob.transform.SetParent (passScroll.transform, false);

			arrayOb.Add (ob);

		}


	}

	/// <summary>
	/// Loads the sprite for an effect code from Resources on every call; any code outside 1 to 25
	/// skips the switch and returns null, as does a path with no matching asset.
	/// </summary>
	public Sprite GetBuffIcon (int cur)
	{
		Sprite icon = null;

		switch (cur) {
		case 1:
			icon = Resources.Load<Sprite> ("bufficons/buffatkup");
			break;
		case 2:
			icon = Resources.Load<Sprite> ("bufficons/buffdefup");
			break;
		case 3:
			icon = Resources.Load<Sprite> ("bufficons/buffrecover");
			break;
		case 4:
			icon = Resources.Load<Sprite> ("bufficons/buff_lifesteal");
			break;
		case 5:
			icon = Resources.Load<Sprite> ("bufficons/buffcritup");
			break;
		case 6:
			icon = Resources.Load<Sprite> ("bufficons/buffgrave");
			break;
		case 7:
			icon = Resources.Load<Sprite> ("bufficons/buffimmunity");
			break;
		case 8:
			icon = Resources.Load<Sprite> ("bufficons/buffinvincible");
			break;
		case 9:
			icon = Resources.Load<Sprite> ("bufficons/buff_rage");
			break;
		case 10:
			icon = Resources.Load<Sprite> ("bufficons/buffreflect");
			break;
		case 11:
			icon = Resources.Load<Sprite> ("bufficons/buffrevive");
			break;
		case 12:
			icon = Resources.Load<Sprite> ("bufficons/buffshield");
			break;

		case 13:
			icon = Resources.Load<Sprite> ("bufficons/debuff_stun");
			break;
		case 14:
			icon = Resources.Load<Sprite> ("bufficons/debuff_freeze");
			break;
		case 15:
			icon = Resources.Load<Sprite> ("bufficons/debuff_buffblocked");
			break;
		case 16:
			icon = Resources.Load<Sprite> ("bufficons/debuff_dmgovertime");
			break;
		case 17:
			icon = Resources.Load<Sprite> ("bufficons/debuff_bomb");
			break;
		case 18:
			icon = Resources.Load<Sprite> ("bufficons/debuff_sleep");
			break;

		case 19:
			icon = Resources.Load<Sprite> ("bufficons/debuffunrecoverable");
			break;
		case 20:
			icon = Resources.Load<Sprite> ("bufficons/debuffblind");
			break;
		case 21:
			icon = Resources.Load<Sprite> ("bufficons/debuffatkdown");
			break;
		case 22:
			icon = Resources.Load<Sprite> ("bufficons/debuffdefdown");
			break;
		case 23:
			icon = Resources.Load<Sprite> ("bufficons/debuff_passiveblocked");
			break;
		case 24:
			icon = Resources.Load<Sprite> ("bufficons/debuff_silence");
			break;
		case 25:
			icon = Resources.Load<Sprite> ("bufficons/buff_weakness");
			break;
		}

		return icon;

	}
}
