/*
 * Builds a display-ready ArenaSpell from a spell id and a level. GetSpell clamps the level to 1..5
 * and picks one switch branch per known id. Each branch sets a base cooldown and percent, then
 * adds every level bonus up to the requested level. It then writes Unity rich-text strings for the
 * name, the description with the computed percent, a cooldown line, a rarity line coloured through
 * GetRarityColor, and an upgrade list where GetLvlColor marks reached levels green. Unknown ids
 * give null, and each call returns a new object with no state kept between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class FSpellInfo  {

	static Dictionary<string,int> skillDates;
	
	public FSpellInfo () {
	}

	/// <summary>
	/// Returns null for any id not matched by a case, including a null pid, since a C# string
	/// switch sends null to default; callers must check. pid is matched case-sensitively, so
	/// "Normal" does not hit "normal". pLv is clamped before use, so out-of-range levels still
	/// produce a valid spell.
	/// </summary>
	public ArenaSpell GetSpell(string pid,int pLv){
		// A new instance on every call, so callers can change cooldown or other fields on the
		// result without affecting later lookups.
		ArenaSpell s = new ArenaSpell ();
		// Colour names shared by every branch: color for the description body, color2 for the
		// spell name, color3 for the cooldown line and color4 for the "Rarity:" label. Changing
		// one recolours that part of every spell at once.
		string color = "white";
		string color2 = "white";
		string color3 = "green";
		string color4 = "white";
		
		// Clamping keeps every bonus chain below within its five defined steps: for example pLv 7
		// becomes 5 and gets exactly the Lv.5 totals, and pLv 0 or -2 becomes 1 and gets only the
		// base values.
		if(pLv > 5)
			pLv = 5;
		if (pLv <= 0) {
			pLv = 1;
		}
		// Declared outside the switch because all case sections share one scope in C#. Cases that
		// need their own text use distinct names such as sp, sp2 or strCalPercents to avoid
		// clashing with these.
		string strCalPercent = string.Empty;
		float floatCalPercent = 0.0f;
		switch (pid) {
		// The basic attack ignores pLv entirely: no level in the name, no cooldown or rarity lines
		// in SpellInfo, and no SpellUpgradeInfo. It is also the only branch that sets slot.
		case "normal":
			s.SpellId = "normal";
			s.SpellName = "<color="+color2+">Normal Strike</color>";			
			s.SpellInfo = "<color="+color+">Attack a enemy with quick strike, dealing 90% attack damage</color>";
			s.maxCooldown = 0;
			s.cooldown = 0;
			s.spellDuration = 0;
			s.Rarity = "common";
			s.slot = 0;			
			break;
		// Two kinds of bonus share one ladder here. Lv.2 and Lv.4 each cut the cooldown by one,
		// and Lv.3 and Lv.5 add chance. For example Lv.4 gives maxCooldown 5-1-1 = 3 and percent
		// 0.01+0.03 = 0.04.
		case "solid_orb":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.01f;				
			s.SpellName = "<color="+color2+">SOLID ORB Lv."+pLv+"</color>";
			string sp= "1%";
			// Each check uses >= rather than ==, so bonuses are cumulative. A Lv.4 spell passes
			// the Lv.2, Lv.3 and Lv.4 checks, and every branch below follows the same pattern.
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.percent += 0.03f;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.percent += 0.05f;
			// Casting to int truncates toward zero instead of rounding. If the float product lands
			// a hair under a whole number, the shown percent drops by one. Lv.5 nominally gives
			// 0.01+0.03+0.05 = 0.09, shown as 9%.
			float sp1 = s.percent*100;
			sp = ((int)sp1)+"%";
			s.SpellInfo = "<color="+color+">Increase your Defense Power and Critical Rate for 2 turns. Additionally, has "+sp+" chance to Curse the enemy.</color>";
			s.cooldown = 0;
			s.Rarity = "common";
			// The cooldown line is opened with color3 and closed by the separate "</color>" append
			// on the next line. Both appends must stay paired, or the rich text that follows
			// inherits the green colour.
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			// Rarity drives both the label colour, through GetRarityColor, and the upper-cased
			// text. A rarity string outside the five known values still renders, but in white.
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			// Every level row is built regardless of pLv; GetLvlColor only decides whether it
			// shows green (reached) or grey (not yet reached). The first row has no leading
			// newline, so it starts the text. If the field starts null, C# string concatenation
			// treats null as empty.
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">+3% Chance</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">+5% Chance</color>";
			break;
		// Cooldown stays at 3 at every level; each level past 1 adds 0.1, so Lv.3 gives 0.3 (about
		// 30%) and Lv.5 gives 0.5.
		case "deadly_spear":
			s.SpellId = pid;
			s.maxCooldown = 3;
			s.percent = 0.1f;				
			s.SpellName = "<color="+color2+">DEADLY SPEAR Lv."+pLv+"</color>";
			string sp2= "10%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.percent += 0.1f;
			float sp3 = s.percent*100;
			// Unlike solid_orb, the float is concatenated directly with its default string form
			// and no truncation or rounding. The later branches that use floatCalPercent do the
			// same, except magma_burst and mystic_frenzy.
			sp2 = sp3+"%";
			s.SpellInfo = "<color="+color+">Unleashes an accurately aimed deadly attack. This attack receives a "+sp2+" Critical Hit Chance.</color>";
			s.cooldown = 0;
			s.Rarity = "common";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">+10% Critical Hit Chance</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">+10% Critical Hit Chance</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">+10% Critical Hit Chance</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">+10% Critical Hit Chance</color>";
			break;
		// Chance rises by 0.03 at Lv.2 to Lv.4, reaching 0.12 at Lv.4, and only Lv.5 touches the
		// cooldown, taking it from 5 to 4.
		case "triple_attack":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.03f;				
			s.SpellName = "<color="+color2+">TRIPLE ATTACK Lv."+pLv+"</color>";
			string sp4= "3%";
			if (pLv >= 2)
				s.percent += 0.03f;
			if (pLv >= 3)
				s.percent += 0.03f;
			if (pLv >= 4)
				s.percent += 0.03f;
			if (pLv >= 5)
				s.maxCooldown--;
			float sp5 = s.percent*100;
			sp4 = sp5+"%";
			s.SpellInfo = "<color="+color+">Attacks the enemy 3 times, adding Continuous Damage for 1 turn and stun to each attack if you get a Critical Hit with a "+sp4+" Critical Hit Chance. </color>";
			s.cooldown = 0;
			s.Rarity = "common";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Critical Hit Chance +3%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Critical Hit Chance +3%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Critical Hit Chance +3%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Chance bonuses are uneven (+0.01, +0.03, +0.04, +0.05), so the total is 0.1 at Lv.1,
		// 0.14 at Lv.3 and 0.23 at Lv.5. Cooldown stays 4.
		case "crushing_stones":
			s.SpellId = pid;
			s.maxCooldown = 4;
			s.percent = 0.1f;			
			s.SpellName = "<color="+color2+">CRUSHING STONES Lv."+pLv+"</color>";
			string sp6= "10%";
			if (pLv >= 2)
				s.percent += 0.01f;
			if (pLv >= 3)
				s.percent += 0.03f;
			if (pLv >= 4)
				s.percent += 0.04f;
			if (pLv >= 5)
				s.percent += 0.05f;
			float sp7 = s.percent*100;
			sp6 = sp7+"%";
			s.SpellInfo = "<color="+color+">Attacks with 4 strong strikes. Each strike has a "+sp6+" chance to decrease the enemy's Defense for 2 turns.</color>";
			s.cooldown = 0;
			s.Rarity = "common";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +1%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +3%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +4%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Chance +5%</color>";

			break;
		// Lv.2 to Lv.4 add 0.01, 0.02 and 0.03 to the 0.02 base, giving 0.08 at Lv.4. Lv.5 adds no
		// percent and instead cuts the cooldown from 5 to 4.
		case "angry_roar":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.02f;			
			s.SpellName = "<color="+color2+">ANGRY ROAR Lv."+pLv+"</color>";
			string sp8= "2%";
			if (pLv >= 2)
				s.percent += 0.01f;
			if (pLv >= 3)
				s.percent += 0.02f;
			if (pLv >= 4)
				s.percent += 0.03f;
			if (pLv >= 5)
				s.maxCooldown--;
			float sp9 = s.percent*100;
			sp8 = sp9+"%";
			s.SpellInfo = "<color="+color+">Deals "+sp8+" more damage according to your MAX HP to all enemies and decreases their Attack Power for 2 turns.</color>";
			s.cooldown = 0;
			s.Rarity = "common";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Damage +1%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Damage +2%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Damage +3%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";

			break;
		// Cooldown stays 3. Percent goes 0.05, 0.10, 0.15, 0.20, then jumps by 0.1 at Lv.5 to
		// 0.30. The 30% stun chance in the text is fixed and does not scale with level.
		case "heavy_smash":
			s.SpellId = pid;
			s.maxCooldown = 3;
			s.percent = 0.05f;
			s.SpellName = "<color="+color2+">HEAVY SMASH Lv."+pLv+"</color>";
			string sp10= "5%";
			if (pLv >= 2)
				s.percent += 0.05f;
			if (pLv >= 3)
				s.percent += 0.05f;
			if (pLv >= 4)
				s.percent += 0.05f;
			if (pLv >= 5)
				s.percent += 0.1f;
			float sp11 = s.percent*100;
			sp10 = sp11+"%";
			s.SpellInfo = "<color="+color+">Attacks the enemy 2 times with a 30% chance to stun the enemy for 1 turn. This attack will deal "+sp10+" more damage according to your Defense.</color>";
			s.cooldown = 0;
			s.Rarity = "common";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo+= "Lv.2: <color="+GetLvlColor(pLv,2)+">Damage +5%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Damage +5%</color>";
			s.SpellUpgradeInfo+= "\nLv.4: <color="+GetLvlColor(pLv,4)+">Damage +5%</color>";
			s.SpellUpgradeInfo+= "\nLv.5: <color="+GetLvlColor(pLv,5)+">Damage +10%</color>";
			break;
		// Unlike the earlier branches, this one writes the shared strCalPercent and
		// floatCalPercent. Percent starts high at 0.7 and grows to 0.78 by Lv.4. Lv.5 cuts the
		// cooldown from 4 to 3.
		case "charge_attack":
			s.SpellId = pid;
			s.maxCooldown = 4;
			s.percent = 0.7f;
			s.SpellName = "<color="+color2+">CHARGE ATTACK Lv."+pLv+"</color>";
			strCalPercent= "70%";
			if (pLv >= 2)
				s.percent += 0.01f;
			if (pLv >= 3)
				s.percent += 0.03f;
			if (pLv >= 4)
				s.percent += 0.04f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent*100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Deals damage according to your MAX HP. This attack has a "+strCalPercent+" chance to stun the enemy for 1 turn.</color>";
			s.cooldown = 0;
			s.Rarity = "common";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo+= "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +1%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +3%</color>";
			s.SpellUpgradeInfo+= "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +4%</color>";
			s.SpellUpgradeInfo+= "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// First uncommon spell. percent is set to 0.05 but never changes with level or reaches the
		// text; only the cooldown scales, from 7 at Lv.1 down to 3 at Lv.5.
		case "hunter":
			s.SpellId = pid;
			s.maxCooldown = 7;
			s.percent = 0.05f;
			s.SpellName = "<color="+color2+">HUNTER Lv."+pLv+"</color>";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.maxCooldown--;
			s.SpellInfo = "<color="+color+">Increases the Attack Power and Critical Hit Rate of all allies for 3 turns.</color>";
			s.cooldown = 0;
			s.Rarity = "uncommon";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Percent goes 0.1, 0.2, 0.3, 0.4 across Lv.1 to Lv.4, shown as the bonus damage. Lv.5
		// keeps 0.4 and cuts the cooldown from 5 to 4.
		case "vampiric_rush":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.1f;
			s.SpellName = "<color="+color2+">VAMPIRIC RUSH Lv."+pLv+"</color>";
			strCalPercent= "70%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent*100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Attacks the enemy 2 times dealing "+strCalPercent+" bonus damage and applies Lifesteal for 3 turns.</color>";
			s.cooldown = 0;
			s.Rarity = "uncommon";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo+= "Lv.2: <color="+GetLvlColor(pLv,2)+">Damage  +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Damage  +10%</color>";
			s.SpellUpgradeInfo+= "\nLv.4: <color="+GetLvlColor(pLv,4)+">Damage  +10%</color>";
			s.SpellUpgradeInfo+= "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// All four level steps add chance (+0.1, +0.1, +0.2, +0.2), so Lv.5 reaches 0.8. Cooldown
		// stays 4.
		case "oversoul":
			s.SpellId = pid;
			s.maxCooldown = 4;
			s.percent = 0.2f;
			s.SpellName = "<color="+color2+">OVERSOUL Lv."+pLv+"</color>";
			strCalPercent= "20%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.2f;
			if (pLv >= 5)
				s.percent += 0.2f;
			floatCalPercent = s.percent*100;
			strCalPercent = floatCalPercent+"%";			
			s.SpellInfo = "<color="+color+">Attacks the enemy with an Energy Ball. The attack has a "+strCalPercent+" chance to land Blind for 2 turns.</color>";
			s.cooldown = 0;
			s.Rarity = "uncommon";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo+= "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +10%</color>";
			s.SpellUpgradeInfo+= "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +20%</color>";
			s.SpellUpgradeInfo+= "\nLv.5: <color="+GetLvlColor(pLv,5)+">Chance +20%</color>";

			break;
		// Recovery grows from 0.2 by 0.03, 0.04 and 0.05, giving 0.32 at Lv.4. Lv.5 only cuts the
		// cooldown from 5 to 4.
		case "remedy":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.2f;
			s.SpellName = "<color="+color2+">REMEDY Lv."+pLv+"</color>";
			strCalPercent= "20%";
			if (pLv >= 2)
				s.percent += 0.03f;
			if (pLv >= 3)
				s.percent += 0.04f;
			if (pLv >= 4)
				s.percent += 0.05f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent*100;
			strCalPercent = floatCalPercent+"%";			
			s.SpellInfo = "<color="+color+">Removes all harmful effects on the target ally and recovers both your HP and the target's HP by "+strCalPercent+".</color>";
			s.cooldown = 0;
			s.Rarity = "uncommon";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo+= "Lv.2: <color="+GetLvlColor(pLv,2)+">Recovery +3%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Recovery +4%</color>";
			s.SpellUpgradeInfo+= "\nLv.4: <color="+GetLvlColor(pLv,4)+">Recovery +5%</color>";
			s.SpellUpgradeInfo+= "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";

			break;
		// Cooldown falls from 7 to 4 over Lv.2 to Lv.4. Lv.5 adds 0.053, giving 0.253, which is
		// not a whole percent. The second 20% in the text is fixed and does not follow percent.
		case "healing_tide":
			s.SpellId = pid;
			s.maxCooldown = 7;
			s.percent = 0.2f;
			s.SpellName = "<color="+color2+">HEALING TIDE Lv."+pLv+"</color>";
			strCalPercent= "20%";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.percent += 0.053f;
			floatCalPercent = s.percent*100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Recovers the HP of all allies by "+strCalPercent+" and recovers the ally with the lowest HP by 20% one more time.</color>";
			s.cooldown = 0;
			s.Rarity = "uncommon";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Recovery +5.3%</color>";
			break;
		// percent is a multiplier above 1 here, so the text shows values over 100%: 2.5 gives
		// 250%, and Lv.5 gives 2.5+0.1+0.1+0.1+0.2 = 3.0, about 300%. Cooldown stays 5.
		case "maelstrom":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 2.5f;
			s.SpellName = "<color="+color2+">MAELSTROM Lv."+pLv+"</color>";
			strCalPercent = "250%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.percent += 0.2f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent + "%";
			s.SpellInfo = "<color="+color+">Attacks the enemy dealing "+strCalPercent+" damage and decreases their Attack Power for 2 turns with a 50% chance.</color>";
			s.cooldown = 0;
			s.Rarity = "uncommon";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Damage +20%</color>";
			break;
		// percent stays 2.5 at every level; only the cooldown scales, 7 down to 3. The description
		// text has no percent in it.
		case "fatal_shot":
			s.SpellId = pid;
			s.maxCooldown = 7;
			s.percent = 2.5f;
			s.SpellName = "<color="+color2+">FATAL SHOT Lv."+pLv+"</color>";
			strCalPercent = "250%";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent + "%";
			s.SpellInfo = "<color="+color+">Attacks an enemy, inflicting the amount of HP you've lost as damage. You gain another turn if the enemy dies.</color>";
			s.cooldown = 0;
			s.Rarity = "uncommon";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Percent goes 0.5, 0.6, 0.7, 0.8 across Lv.1 to Lv.4, and Lv.5 cuts the cooldown from 5
		// to 4.
		case "magma_burst":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.5f;
			s.SpellName = "<color="+color2+">MAGMA BURST Lv."+pLv+"</color>";
			string strCalPercents = "50%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.maxCooldown--;
			float floatCalPercents = s.percent*100;
			// System.Math.Round widens the float to double and rounds to the nearest whole number,
			// with midpoints going to the even neighbour by default. This removes any float
			// residue, so 0.8 shows as 80%.
			strCalPercents = System.Math.Round(floatCalPercents)+"%";
			s.SpellInfo = "<color="+color+">Performs a powerful attack to deal damage and decrease the target's Defense for 2 turns with a "+strCalPercents+" chance. This attack will deal more damage according to your MAX HP</color>";
			s.cooldown = 0;
			s.Rarity = "rare";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// One of four passive branches (with stronghold, heat_burst and mystic_shield):
		// maxCooldown is 0 and no cooldown line is appended, only the rarity line. Reduction grows
		// 0.05, 0.15, 0.30, 0.47, 0.66 across Lv.1 to Lv.5.
		case "steadfast":
			s.SpellId = pid;
			s.maxCooldown = 0;
			s.percent = 0.05f;
			s.isPassive = true;
			s.SpellName = "<color="+color2+">STEADFAST Lv."+pLv+"</color>";
			strCalPercent = "5%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.15f;
			if (pLv >= 4)
				s.percent += 0.17f;
			if (pLv >= 5)
				s.percent += 0.19f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent + "%";
			s.SpellInfo = "<color="+color+">When your HP is lower than 30%, the damage you receive is reduced by "+strCalPercent+". [Passive]</color>";
			s.cooldown = 0;
			s.Rarity = "rare";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Damage Reduce +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Damage Reduce +15%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Damage Reduce +17%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Damage Reduce +19%</color>";
			break;
		// Cooldown stays 4; each level adds 0.1 to the 0.25 base, so Lv.3 gives 0.45 and Lv.5
		// gives 0.65.
		case "hostile_strike":
			s.SpellId = pid;
			s.maxCooldown = 4;
			s.percent = 0.25f;
			s.SpellName = "<color="+color2+">HOSTILE STRIKE Lv."+pLv+"</color>";
			strCalPercent = "25%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.percent += 0.1f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent + "%";
			s.SpellInfo = "<color="+color+">Attacks an enemy with a hostile strike, stuns the target with an "+strCalPercent+" chance for 1 turn. This attack will deal more damage according to your MAX HP.</color>";
			s.cooldown = 0;
			s.Rarity = "rare";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Chance +10%</color>";

			break;
		// Alternating ladder: Lv.2 and Lv.5 cut the cooldown (6 to 5, then to 4), and Lv.3 and
		// Lv.4 each add 0.1 damage, so Lv.5 shows about 300% with a 4-turn cooldown.
		case "lunar_bolt":
			s.SpellId = pid;
			s.maxCooldown = 6;
			s.percent = 2.8f;
			s.SpellName = "<color="+color2+">LUNAR BOLT Lv."+pLv+"</color>";
			strCalPercent = "280%";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Performs a powerful lightning strike that deals "+strCalPercent+" damage. Additionally, All opponents are Cursed for 1 turn.</color>";
			s.cooldown = 0;
			s.Rarity = "rare";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// The 220% damage in the text is fixed. Only the Attack Bar chance scales: 0.5, 0.6, 0.7,
		// 0.8. Lv.5 cuts the cooldown from 6 to 5.
		case "mystic_frenzy":
			s.SpellId = pid;
			s.maxCooldown = 6;
			s.percent = 0.5f;
			s.SpellName = "<color="+color2+">MYSTIC FRENZY Lv."+pLv+"</color>";
			strCalPercent = "50%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			// Rounded with Math.Round and cast back to float before concatenation, so the text
			// shows a whole number such as 80 rather than any float residue.
			floatCalPercent = (float)System.Math.Round(floatCalPercent);
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Deals 220% damage to all enemies. This attack has a "+strCalPercent+" chance to decrease the Attack Bar by 25%.</color>";
			s.cooldown = 0;
			s.Rarity = "rare";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// No percent text at all; only the cooldown scales, going 7, 6, 5, 4, 3 across Lv.1 to
		// Lv.5.
		case "soul_eater":
			s.SpellId = pid;
			s.maxCooldown = 7;
			s.percent = 0.5f;
			s.SpellName = "<color="+color2+">SOUL EATER Lv."+pLv+"</color>";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.maxCooldown--;
			s.SpellInfo = "<color="+color+">Casts Rage on all allies and opponents on the field. Puts Defense down for 2 turns on all enemies.</color>";
			s.cooldown = 0;
			s.Rarity = "rare";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Passive, so no cooldown line. Reduction grows by 0.05 per level from 0.1, reaching 0.3
		// at Lv.5.
		case "stronghold":
			s.SpellId = pid;
			s.maxCooldown = 0;
			s.percent = 0.1f;
			s.isPassive = true;
			s.SpellName = "<color="+color2+">STRONGHOLD Lv."+pLv+"</color>";
			strCalPercent = "10%";
			if (pLv >= 2)
				s.percent += 0.05f;
			if (pLv >= 3)
				s.percent += 0.05f;
			if (pLv >= 4)
				s.percent += 0.05f;
			if (pLv >= 5)
				s.percent += 0.05f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent + "%";
			s.SpellInfo = "<color="+color+">Decreases the damage that your allies receive by "+strCalPercent+". This effect won't add up to other damage reduction effects. [Passive]</color>";
			s.cooldown = 0;
			s.Rarity = "rare";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Reduction +5%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Reduction +5%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Reduction +5%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Reduction +5%</color>";
			break;
		// First epic spell. Chance goes 0.5, 0.6, 0.7, then +0.15 to 0.85 at Lv.4. Lv.5 cuts the
		// cooldown from 5 to 4.
		case "disruption_rain":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.5f;
			s.SpellName = "<color="+color2+">DISRUPTION RAIN Lv."+pLv+"</color>";
			strCalPercent = "50%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.15f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent + "%";
			s.SpellInfo = "<color="+color+">Attacks all enemies with a "+strCalPercent+" chance to remove beneficial effects. Each removed effect is replaced with Stun that lasts for 1 turn.</color>";
			s.cooldown = 0;
			s.Rarity = "epic";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +15%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// percent is 0 and never changes; the only scaling is the cooldown, from 7 at Lv.1 to 3 at
		// Lv.5.
		case "angel_of_protection":
			s.SpellId = pid;
			s.maxCooldown = 7;
			s.percent = 0.0f;
			s.SpellName = "<color="+color2+">ANGEL OF PROTECTION Lv."+pLv+"</color>";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.maxCooldown--;
			s.SpellInfo = "<color="+color+">Removes all harmful effects on the ally and makes the ally invincible for 1 turn.</color>";
			s.cooldown = 0;
			s.Rarity = "epic";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Passive, with no cooldown line. Each level adds 0.05, so the Attack Bar gain is 0.05 at
		// Lv.1 and 0.25 at Lv.5.
		case "heat_burst":
			s.SpellId = pid;
			s.maxCooldown = 0;
			s.percent = 0.05f;
			s.isPassive = true;
			s.SpellName = "<color="+color2+">HEAT BURST Lv."+pLv+"</color>";
			strCalPercent = "5%";
			if (pLv >= 2)
				s.percent += 0.05f;
			if (pLv >= 3)
				s.percent += 0.05f;
			if (pLv >= 4)
				s.percent += 0.05f;
			if (pLv >= 5)
				s.percent += 0.05f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent + "%";
			s.SpellInfo = "<color="+color+">Your Attacks increase the Attack Bars of all allies by "+strCalPercent+". [Passive]</color>";
			s.cooldown = 0;
			s.Rarity = "epic";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Attack Bar +5%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Attack Bar +5%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Attack Bar +5%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Attack Bar +5%</color>";
			break;
		// Recovery goes 0.2, 0.3, 0.4, then +0.15 to 0.55 at Lv.4. Lv.5 cuts the cooldown from 5
		// to 4.
		case "arcane_aura":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.2f;
			s.SpellName = "<color="+color2+">ARCANE AURA Lv."+pLv+"</color>";
			strCalPercent = "20%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.15f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Recovers an ally's HP by "+strCalPercent+" and applies Reincarnation for 1 turns on all allies. </color>";
			s.cooldown = 0;
			s.Rarity = "epic";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">HP Recovery +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">HP Recovery +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">HP Recovery +15%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Longest base cooldown in the table: 10 at Lv.1, falling by one per level to 6 at Lv.5.
		// percent is formatted, but the description text does not include it.
		case "tranquility":
			s.SpellId = pid;
			s.maxCooldown = 10;
			s.percent = 0.2f;
			s.SpellName = "<color="+color2+">TRANQUILITY Lv."+pLv+"</color>";
			strCalPercent = "20%";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">All allies are invincible for 1 turn and gain Immunity for 2 turns.</color>";
			s.cooldown = 0;
			s.Rarity = "epic";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Lv.2 to Lv.4 cut the cooldown from 6 to 3. Lv.5 raises the Attack Bar percent from 0.1
		// to 0.3 and keeps the 3-turn cooldown.
		case "divine_soul":
			s.SpellId = pid;
			s.maxCooldown = 6;
			s.percent = 0.1f;
			s.SpellName = "<color="+color2+">DIVINE SOUL Lv."+pLv+"</color>";
			strCalPercent = "10%";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.percent += 0.2f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Randomly selects an enemy 4 times to grant one of the following effects: remove a beneficial effect, stun, decrease Defense, or disturb HP recovery. Additionally, the Attack Bar of all allies will be increased by "+strCalPercent+".</color>";
			s.cooldown = 0;
			s.Rarity = "epic";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Attack Bar +20%</color>";
			break;
		// Blind chance goes 0.6, 0.65, 0.7, 0.75 across Lv.1 to Lv.4. Lv.5 cuts the cooldown from
		// 5 to 4.
		case "aura_of_storm":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.6f;
			s.SpellName = "<color="+color2+">AURA OF STORM Lv."+pLv+"</color>";
			strCalPercent = "60%";
			if (pLv >= 2)
				s.percent += 0.05f;
			if (pLv >= 3)
				s.percent += 0.05f;
			if (pLv >= 4)
				s.percent += 0.05f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Attacks all enemies to decrease their Attack Power and increases the enemy's chance to miss attacks by placing Blind for 2 turns with a "+strCalPercent+" chance.</color>";
			s.cooldown = 0;
			s.Rarity = "epic";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +5%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +5%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +5%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// First legendary spell. percent grows 0.1, 0.2, 0.3, 0.4, then +0.2 to 0.6 at Lv.5, but
		// the description text does not show it. Cooldown stays 5.
		case "arcane_shower":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.1f;
			s.SpellName = "<color="+color2+">ARCANE SHOWER Lv."+pLv+"</color>";
			strCalPercent = "10%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.percent += 0.2f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Attacks all enemies with a deadly wrath, dealing damage proportionate to your MAX HP, and puts Weakness on them for 2 turns.</color>";
			s.cooldown = 0;
			s.Rarity = "legendary";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Damage +20%</color>";
			break;
		// Another multiplier above 1: 2.1 at Lv.1, rising by 0.1 to 2.4 at Lv.4, so the computed
		// text would read about 240%. Lv.5 cuts the cooldown from 5 to 4.
		case "chaos_storm":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 2.1f;
			s.SpellName = "<color="+color2+">CHAOS STORM Lv."+pLv+"</color>";
			strCalPercent = "10%";
			if (pLv >= 2)
				s.percent += 0.1f;
			if (pLv >= 3)
				s.percent += 0.1f;
			if (pLv >= 4)
				s.percent += 0.1f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Attacks all enemies with a frost attack, dealing damage proportionate to your Defense and has 50% chance of setting the Attack Bar to 0. Additionally, the enemies are frozen for 1 turn.</color>";
			s.cooldown = 0;
			s.Rarity = "legendary";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Damage +10%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Percent goes 0.2, 0.35, 0.5, 0.75, 1.0 across Lv.1 to Lv.5, so the top level shows about
		// 100%. Cooldown stays 6.
		case "time_dilation":
			s.SpellId = pid;
			s.maxCooldown = 6;
			s.percent = 0.2f;
			s.SpellName = "<color="+color2+">TIME DILATION Lv."+pLv+"</color>";
			strCalPercent = "40%";
			if (pLv >= 2)
				s.percent += 0.15f;
			if (pLv >= 3)
				s.percent += 0.15f;
			if (pLv >= 4)
				s.percent += 0.25f;
			if (pLv >= 5)
				s.percent += 0.25f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Attacks all enemies with the power of time manipulation and puts their spells on cooldown by "+strCalPercent+".</color>";
			s.cooldown = 0;
			s.Rarity = "legendary";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Spell Cooldown +15%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Spell Cooldown +15%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Spell Cooldown +25%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Spell Cooldown +25%</color>";
			break;
		// Silence chance goes 0.3, 0.45, 0.6, then +0.35 to 0.95 at Lv.4. Lv.5 cuts the cooldown
		// from 5 to 4.
		case "unholy_wand":
			s.SpellId = pid;
			s.maxCooldown = 5;
			s.percent = 0.3f;
			s.SpellName = "<color="+color2+">UNHOLY WAND Lv."+pLv+"</color>";
			strCalPercent = "30%";
			if (pLv >= 2)
				s.percent += 0.15f;
			if (pLv >= 3)
				s.percent += 0.15f;
			if (pLv >= 4)
				s.percent += 0.35f;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent + "%";
			s.SpellInfo = "<color="+color+">Summons a warrior that attacks the enemy 4 times, granting you invincibility for 1 turn and immunity for 2 turns. Additionally, has "+strCalPercent+" chance to Silence the target for 2 turns. </color>";
			s.cooldown = 0;
			s.Rarity = "legendary";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Chance +15%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Chance +15%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Chance +35%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Passive, with no cooldown line. It is the only branch that sets increaseTurn. Shield
		// percent goes 0.7, 0.73, 0.76, 0.8, 0.9 across Lv.1 to Lv.5. The 30% trigger chance in
		// the text is fixed.
		case "mystic_shield":
			s.SpellId = pid;
			s.maxCooldown = 0;
			s.percent = 0.7f;
			s.increaseTurn = 1;
			s.isPassive = true;
			s.SpellName = "<color="+color2+">MYSTIC SHIELD Lv."+pLv+"</color>";
			strCalPercent = "70%";
			if (pLv >= 2)
				s.percent += 0.03f;
			if (pLv >= 3)
				s.percent += 0.03f;
			if (pLv >= 4)
				s.percent += 0.04f;
			if (pLv >= 5)
				s.percent += 0.1f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Acquires a shield that absorbs "+strCalPercent+" damage for 2 turns when you’re attacked with a 30% chance. Additionally, the attacker is Blinded for 1 turn. [Passive]</color>";
			s.cooldown = 0;
			s.Rarity = "legendary";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Shield +3%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">Shield +3%</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">Shield +4%</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Shield +10%</color>";
			break;
		// Only the cooldown scales, 7 down to 3. percent stays 0.2 and is formatted, but the
		// description text does not include it.
		case "obliteration":
			s.SpellId = pid;
			s.maxCooldown = 7;
			s.percent = 0.2f;
			s.SpellName = "<color="+color2+">OBLITERATION Lv."+pLv+"</color>";
			strCalPercent = "40%";
			if (pLv >= 2)
				s.maxCooldown--;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.maxCooldown--;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Plants a bomb on all enemies to blow up after 2 turns and Inflicts Continuous Damage for 2 turns. Additionally, the enemies are Cursed for 1 turn.</color>";
			s.cooldown = 0;
			s.Rarity = "legendary";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">-1 Turn Cooldown</color>";
			break;
		// Mixed ladder: Lv.2 adds 0.05 (0.35), Lv.3 and Lv.4 cut the cooldown from 6 to 4, and
		// Lv.5 adds 0.1, so the top level has 0.45 and a 4-turn cooldown.
		case "wind_of_change":
			s.SpellId = pid;
			s.maxCooldown = 6;
			s.percent = 0.3f;
			s.SpellName = "<color="+color2+">WIND OF CHANGE Lv."+pLv+"</color>";
			strCalPercent = "30%";
			if (pLv >= 2)
				s.percent += 0.05f;
			if (pLv >= 3)
				s.maxCooldown--;
			if (pLv >= 4)
				s.maxCooldown--;
			if (pLv >= 5)
				s.percent += 0.1f;
			floatCalPercent = s.percent * 100;
			strCalPercent = floatCalPercent+"%";
			s.SpellInfo = "<color="+color+">Removes all harmful and beneficial effects of all allies and enemies and increases the Attack Bar of all allies by "+strCalPercent+".</color>";
			s.cooldown = 0;
			s.Rarity = "legendary";
			s.SpellInfo+="\n<color="+color3+">Cooldown: "+s.maxCooldown+" turn(s)";			
			s.SpellInfo+="</color>";
			s.SpellInfo+="\n<color="+color4+">Rarity:  </color><color="+GetRarityColor(s.Rarity)+">"+s.Rarity.ToUpper()+"";			
			s.SpellInfo+="</color>";
			s.SpellUpgradeInfo += "Lv.2: <color="+GetLvlColor(pLv,2)+">Attack Bar +5%</color>";
			s.SpellUpgradeInfo += "\nLv.3: <color="+GetLvlColor(pLv,3)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.4: <color="+GetLvlColor(pLv,4)+">-1 Turn Cooldown</color>";
			s.SpellUpgradeInfo += "\nLv.5: <color="+GetLvlColor(pLv,5)+">Attack Bar +10%</color>";
			break;
		// Any id not listed above, including null, ends here; no partially filled object is
		// returned.
		default:
			return null;
		}
		
		// Reached only through a matched case's break, so the returned spell always has SpellId
		// and SpellName set.
		return s;
	}

	/// <summary>
	/// Static and public, so other code can colour rarity labels without an FSpellInfo instance.
	/// Matching is exact and case-sensitive: "Rare" is not matched and falls to white.
	/// </summary>
	public static string GetRarityColor(string pRarity){
		switch (pRarity) {

		// Returns either a named colour or a #RRGGBB hex string, both of which Unity rich-text
		// color tags accept.
		case "common":
			return "#CCCCCC";
		case "uncommon":
			return "green";
		case "rare":
			return "#0080FF";
		case "epic":
			return "purple";
		case "legendary":
			return "orange";
		// Any unlisted or null rarity gives white instead of failing, so the rarity line still
		// renders.
		default:
			return "white";
		}
	}

	/// <summary>
	/// Marks whether an upgrade row is already unlocked. With pLvl 3, rows 2 and 3 come back green
	/// and rows 4 and 5 grey. Since GetSpell clamps pLvl to at least 1, row 2 is grey only at Lv.1.
	/// </summary>
	string GetLvlColor(int pLvl,int max){
		// Uses >=, which matches the cumulative bonus checks in GetSpell, so a row is green
		// exactly when its bonus was applied.
		if (pLvl >= max) {
			return "green";
		} else {
			return "#777777";
		}
	}

}
