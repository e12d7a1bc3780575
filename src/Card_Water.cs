/*
 * Loads every Water card stage into the CardManager's shared card dictionary when the constructor
 * runs. It builds forty families of four stages each. For every stage it creates a fresh FCard,
 * calls CardInit with eight strings and adds the card under its key, 160 entries in all. A few
 * local variables carry the name, description, cost, element, rare value, extra text and path from
 * one stage to the next, so later stages only reassign what differs. The sequence depends on
 * order: a value stays in effect for every following call until it is reassigned, and a duplicate
 * key stops the run partway.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// The class has no fields and no members other than the constructor. Creating an instance is what
/// loads the cards; the object itself holds nothing afterwards, and all results live in the
/// dictionary passed in through the manager.
/// </summary>
public class Card_Water {

	/// <summary>
	/// Needs cm and cm.array_C to be non-null; either being null raises a NullReferenceException at
	/// first use, before any card is added. Dictionary&lt;TKey,TValue&gt;.Add throws
	/// ArgumentException when the key is already present. Running this constructor twice on the
	/// same manager, or after any other code has added one of these keys, therefore stops at the
	/// first clash, and every card registered before it stays in the dictionary.
	/// </summary>
	public Card_Water(CardManager cm){

		// array is a second reference to the manager's dictionary, not a copy. Each Add below
		// writes straight into cm.array_C and is visible to any other code holding that manager.
		Dictionary<string,FCard> array = cm.array_C;
		// These locals are the state shared by the whole constructor. cost starts as "1", and all
		// four Angelmon stages receive that value because none of them assigns cost. C# strings
		// are immutable and the locals are only ever reassigned, so giving a local a new value
		// after a CardInit call cannot change what that call already received.
		string name, key, des, cost = "1";
		string t1 = FCard.FIRE;
		string rare = FCard.C;
		// extra stays string.Empty for all four Angelmon stages because none of them sets it.
		// Every later family assigns extra at its first stage before calling CardInit.
		string extra = string.Empty;
		// path has no initial value. The compiler accepts this only because path is assigned
		// before its first use, so any new use added above the first assignment would fail to
		// compile.
		string path;

		// All four Angelmon objects are created together here, but each is initialised and added
		// separately further down. Each FCard is its own instance, so the four dictionary entries
		// are distinct objects even though most of their arguments match.
		FCard Angelmon1 = new FCard();
		FCard Angelmon2 = new FCard();
		FCard Angelmon3 = new FCard();
		FCard Angelmon4 = new FCard();

		//Angelmon Water-------


		name = "Angelmon Water";
		// Among the Angelmon stages only key, des and path change. The figures 200, 400, 800 and
		// 1600 in the four descriptions double at each step, but they exist only as text; nothing
		// in this constructor computes or stores them as numbers.
		des = "Grants experience to cards. 200 experience points (+50% if same element type)";

		// Keys follow the pattern family name, then _evo, then the stage digit. The key is what
		// Add stores under, so it must be unique across the whole of array_C, not just within this
		// file.
		key = "angelmon_water_evo1";
		// t1 is set to FCard.WATER here, before the first CardInit call, and is never given any
		// other value afterwards. Every card this constructor registers therefore receives
		// FCard.WATER as its element argument.
		t1 = FCard.WATER;
		rare = FCard.C;
		// The path puts the rare value's folder first, then Water, then the family folder, then
		// the stage number. This family's folder is angelmon_water_evo, so stage 1 gives
		// cards/C/Water/angelmon_water_evo/1.
		path = "cards/C/Water/angelmon_water_evo/1";


		// CardInit takes name, key, des, cost, t1, rare, extra and path by position, and all eight
		// are strings. Swapping two arguments would still compile, so any edit must keep this
		// exact order.
		Angelmon1.CardInit (name, key, des, cost, t1, rare, extra, path);
		// Add runs after CardInit, so the stored entry is already initialised. If CardInit threw,
		// the exception would end the constructor before this key was added.
		array.Add (key, Angelmon1);




		// Stage 2 keeps the name, cost, t1, rare and extra left by stage 1 and overrides only key,
		// des and path. Inserting another family's block between these stages would change what
		// this card receives.
		key = "angelmon_water_evo2";
		des = "Grants experience to cards. 400 experience points (+50% if same element type)";
		path = "cards/C/Water/angelmon_water_evo/2";

		// For example, this call passes name "Angelmon Water", cost "1", rare FCard.C and extra
		// string.Empty, all inherited from the stage 1 setup, together with the new key, des and
		// path.
		Angelmon2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Angelmon2);


		key = "angelmon_water_evo3";
		des = "Grants experience to cards. 800 experience points (+50% if same element type)";
		path = "cards/C/Water/angelmon_water_evo/3";

		// Stage 3 inherits the same way. Its description names 800, twice the 400 of stage 2.
		Angelmon3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Angelmon3);


		key = "angelmon_water_evo4";
		// Unlike most families, the Angelmon fourth stage gets no cost increase; it still passes
		// "1", the initial value of cost.
		des = "Grants experience to cards. 1600 experience points (+50% if same element type)";
		path = "cards/C/Water/angelmon_water_evo/4";

		Angelmon4.CardInit (name, key, des, cost, t1, rare, extra, path);
		// The Angelmon family ends here with extra still empty. The next family reassigns name,
		// des, cost, rare and extra before its first call, so none of the Angelmon values reach
		// it.
		array.Add (key, Angelmon4);

		//Grand Cleric Genma Water------

		FCard Cleric1 = new FCard();
		// From this family on, each family sets all shared locals before its first stage. Without
		// that, the previous family's name, description or cost would carry straight into the new
		// cards.
		FCard Cleric2 = new FCard();
		FCard Cleric3 = new FCard();
		FCard Cleric4 = new FCard();

		name = "Grand Cleric Genma Water";
		des = "Highest order of Clerics, and destroyer of all that is evil that crosses her path.";
		// The Grand Cleric's first three stages cost "70" and its fourth "80". Every later family
		// given FCard.MR uses the same pair.
		cost = "70";

		key = "grand_cleric_water_evo1";
		t1 = FCard.WATER;
		// rare is FCard.MR here, and the path puts the MR folder first. The folder segment and the
		// rare argument are written separately for each family, so changing one does not change
		// the other.
		rare = FCard.MR;
		// extra is free-form text passed straight to CardInit. Nothing here splits it into an
		// ability name, size or awakening condition, so its wording carries no meaning for this
		// constructor.
		extra = "Holy Smite, Medium + Large, Awakens with another water card.";
		path = "cards/MR/Water/grand_cleric_water/1";



		Cleric1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Cleric1);


		key = "grand_cleric_water_evo2";
		// Stages 2 and 3 change only key and path, so they share this family's description, cost
		// "70" and extra text with stage 1.
		path = "cards/MR/Water/grand_cleric_water/2";

		Cleric2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Cleric2);


		key = "grand_cleric_water_evo3";
		path = "cards/MR/Water/grand_cleric_water/3";

		Cleric3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Cleric3);


		key = "grand_cleric_water_evo4";
		path = "cards/MR/Water/grand_cleric_water/4";
		// This cost change comes after the evo3 call and before evo4, so only the fourth stage
		// gets "80". Moving it above the evo3 CardInit would raise the third stage's cost too.
		cost = "80";


		Cleric4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Cleric4);

		//Arobasta------

		FCard Arobasta1 = new FCard();
		FCard Arobasta2 = new FCard();
		FCard Arobasta3 = new FCard();
		FCard Arobasta4 = new FCard();


		// Each Arobasta stage reassigns all eight locals, even when a value is unchanged. Each of
		// its stages is therefore self-contained and could be moved within the family without
		// taking values from a neighbouring stage.
		name = "Arobasta";
		key = "arobasta_evo1";
		des = "Giant camel with a pirate ship on its back, destroying its enemies with a cannon barrage.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		// extra here is the literal text "none", not the empty string the Angelmon stages keep.
		// Any comparison of extra values treats these as two different strings.
		extra = "none";
		path = "cards/C/Water/arobasta/1";



		Arobasta1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Arobasta1);


		//Arobasta-------

		FCard Arobasta12 = new FCard();

		name = "Arobasta";
		key = "arobasta_evo2";
		des = "Giant camel with a pirate ship on its back, destroying its enemies with a cannon barrage.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		// Stage 2 differs from stage 1 only in key and path; every other argument is reassigned to
		// the same text.
		path = "cards/C/Water/arobasta/2";



		Arobasta12.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Arobasta12);

		//Arobasta ------

		FCard Arobasta13 = new FCard();

		name = "Arobasta";
		key = "arobasta_evo3";
		des = "Giant camel with a pirate ship on its back, destroying its enemies with a cannon barrage.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/arobasta/3";



		Arobasta13.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Arobasta13);


		//Arobasta---------

		FCard Arobasta14 = new FCard();

		name = "Arobasta";
		key = "arobasta_evo4";
		des = "Giant camel with a pirate ship on its back, destroying its enemies with a cannon barrage.";
		// In the C families that set cost themselves, stages 1 to 3 cost "20" and stage 4 costs
		// "30". Here the fourth stage's block sets "30" directly, since each Arobasta stage
		// assigns its own cost.
		cost = "30";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/arobasta/4";



		Arobasta14.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Arobasta14);

		//Laylah-------
		FCard Laylah1 = new FCard();


		// Laylah uses the same fully repeated layout as Arobasta. All four stages pass the same
		// name, des, rare and extra, and only key, path and the fourth-stage cost differ.
		name = "Laylah";
		key = "laylah_evo1";
		des = "Laylah born with superhuman abilities. She has the ability to manipulate water, turning it to ice allowing her to attack her enemies. ";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/laylah/1";



		Laylah1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Laylah1);

		//Laylah-----

		FCard Laylah12 = new FCard();

		name = "Laylah";
		key = "laylah_evo2";
		des = "Laylah born with superhuman abilities. She has the ability to manipulate water, turning it to ice allowing her to attack her enemies. ";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/laylah/2";



		Laylah12.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Laylah12);


		//Laylah Water------
		FCard Laylah13 = new FCard();


		name = "Laylah";
		key = "laylah_evo3";
		des = "Laylah born with superhuman abilities. She has the ability to manipulate water, turning it to ice allowing her to attack her enemies. ";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/laylah/3";



		Laylah13.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Laylah13);


		//Laylah-------
		FCard Laylah14 = new FCard();


		name = "Laylah";
		key = "laylah_evo4";
		des = "Laylah born with superhuman abilities. She has the ability to manipulate water, turning it to ice allowing her to attack her enemies. ";
		// cost "30" belongs to this stage's own block. The stages before it are already registered
		// with "20", so this assignment cannot affect them.
		cost = "30";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/laylah/4";



		Laylah14.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Laylah14);

		//Medusa------
		FCard Medusa1 =  new FCard();


		// Medusa follows the same self-contained four-stage pattern, with costs "20", "20", "20"
		// and "30" and extra "none" throughout.
		name = "Medusa";
		key = "medusa_evo1";
		des = "Medusa is a monster, a Gorgon, generally described as a human female with a hideous face, and living venomous snakes for hair. Gazers on her face would turn to stone.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/medusa/1";



		Medusa1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Medusa1);


		//Medusa-------
		FCard Medusa12 = new FCard();


		name = "Medusa";
		key = "medusa_evo2";
		des = "Medusa is a monster, a Gorgon, generally described as a human female with a hideous face, and living venomous snakes for hair. Gazers on her face would turn to stone.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/medusa/2";



		Medusa12.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Medusa12);

		//Medusa-------
		FCard Medusa13 = new FCard();


		name = "Medusa";
		key = "medusa_evo3";
		des = "Medusa is a monster, a Gorgon, generally described as a human female with a hideous face, and living venomous snakes for hair. Gazers on her face would turn to stone.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/medusa/3";



		Medusa13.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Medusa13);

		//Medusa------
		FCard Medusa14 = new FCard();


		name = "Medusa";
		key = "medusa_evo4";
		des = "Medusa is a monster, a Gorgon, generally described as a human female with a hideous face, and living venomous snakes for hair. Gazers on her face would turn to stone.";
		// Because every Medusa stage reassigns all locals, this fourth-stage cost of "30" would
		// still apply to this stage alone even if the stages were reordered.
		cost = "30";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/medusa/4";



		Medusa14.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Medusa14);

		//Mora Willow------
		FCard MoraWillow1 = new FCard();


		// The Mora Willow Blossom name has spaces, while key and path use mora_willowblossom.
		// Lookups must use the key exactly as written: mora_willowblossom_evo1 to evo4.
		name = "Mora Willow Blossom";
		key = "mora_willowblossom_evo1";
		des = "She is very active and a sporty woman, loves the outdoors, using her agility and keen senses in combat.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/mora_willowblossom/1";



		MoraWillow1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, MoraWillow1);

		//Mora Willow------

		FCard MoraWillow12 = new FCard();


		name = "Mora Willow Blossom";
		key = "mora_willowblossom_evo2";
		des = "She is very active and a sporty woman, loves the outdoors, using her agility and keen senses in combat.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/mora_willowblossom/2";



		MoraWillow12.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, MoraWillow12);

		//Mora Willow-------
		FCard MoraWillow13 = new FCard();


		name = "Mora Willow Blossom";
		key = "mora_willowblossom_evo3";
		des = "She is very active and a sporty woman, loves the outdoors, using her agility and keen senses in combat.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/mora_willowblossom/3";



		MoraWillow13.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, MoraWillow13);


		//Mora Willow------
		FCard MoraWillow14 = new FCard();


		name = "Mora Willow Blossom";
		key = "mora_willowblossom_evo4";
		des = "She is very active and a sporty woman, loves the outdoors, using her agility and keen senses in combat.";
		// Fourth stage of this C family: cost goes from "20" to "30" while every other argument
		// except key and path stays the same.
		cost = "30";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/mora_willowblossom/4";



		MoraWillow14.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, MoraWillow14);
		//Seraphina------
		FCard Simulacrum1 = new FCard();


		name = "Seraphina";
		key = "seraphina_evo1";
		des = "She has inner need for calm and a desire to understand and analyse the world, focusing on the deeper truth.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/seraphina/1";



		Simulacrum1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Simulacrum1);


		//Seraphina-------
		FCard Simulacrum12 = new FCard();


		name = "Seraphina";
		key = "seraphina_evo2";
		des = "She has inner need for calm and a desire to understand and analyse the world, focusing on the deeper truth.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/seraphina/2";



		Simulacrum12.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Simulacrum12);

		//Seraphina-------
		FCard Simulacrum13 = new FCard();


		name = "Seraphina";
		key = "seraphina_evo3";
		des = "She has inner need for calm and a desire to understand and analyse the world, focusing on the deeper truth.";
		cost = "20";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/seraphina/3";



		Simulacrum13.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Simulacrum13);

		//Seraphina-------
		FCard Simulacrum14 = new FCard();


		name = "Seraphina";
		key = "seraphina_evo4";
		des = "She has inner need for calm and a desire to understand and analyse the world, focusing on the deeper truth.";
		// Last stage of the last fully repeated C family. The next family starts with a full reset
		// and then, from stage 2 on, relies on inherited values instead of repeating them.
		cost = "30";
		t1 = FCard.WATER;
		rare = FCard.C;
		extra = "none";
		path = "cards/C/Water/seraphina/4";



		Simulacrum14.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Simulacrum14);



		//Eve Milkyfrost-------

		FCard EveMilkyfrost = new FCard();

		// Eve Milkyfrost begins the families given FCard.UC, which pass "30" for stages 1 to 3 and
		// "40" for stage 4. Most families from here set every local only at stage 1 and change
		// just key and path for stages 2 and 3.
		name = "Eve Milkyfrost";
		key = "eve_milkyfrost_evo1";
		des = "Looks kind and gentle, but always have a trick up her sleeve hidden in her present she so kindly hands out.";
		cost = "30";

		t1 = FCard.WATER;
		rare = FCard.UC;
		extra = "none";
		path = "cards/UC/Water/eve_milkyfrost/1";



		EveMilkyfrost.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, EveMilkyfrost);

		//Eve Milkyfrost-------

		FCard EveMilkyfrost2 = new FCard();

		// This stage needs name, des, cost, t1, rare and extra to still hold the stage 1 values.
		// It keeps working only while no other code runs between the stage 1 Add and this call.
		key = "eve_milkyfrost_evo2";
		path = "cards/UC/Water/eve_milkyfrost/2";
		EveMilkyfrost2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, EveMilkyfrost2);


		//Eve Milkyfrost-------

		FCard EveMilkyfrost3 = new FCard();

		key = "eve_milkyfrost_evo3";
		path = "cards/UC/Water/eve_milkyfrost/3";
		EveMilkyfrost3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, EveMilkyfrost3);


		//Eve Milkyfrost-------

		FCard EveMilkyfrost4 = new FCard();

		key = "eve_milkyfrost_evo4";
		path = "cards/UC/Water/eve_milkyfrost/4";
		// cost rises to "40" before the fourth call. Stages 1 to 3, already added, keep "30".
		cost = "40";
		extra = "none";
		EveMilkyfrost4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, EveMilkyfrost4);



		//Executioner-------

		FCard Executionar1 = new FCard();

		// The Executioner resets all locals. Its extra text is the first in the UC group that is
		// not "none", and it stays the same through all four stages because no later stage changes
		// it.
		name = "Executioner";
		key = "executioner_evo1";
		des = "Strolls through the castle at night, waiting for his next victim as his axe thirsts for blood. ";
		cost = "30";


		t1 = FCard.WATER;
		rare = FCard.UC;
		extra = "Dark blood, small, awakens with one water card";
		path = "cards/UC/Water/executioner/1";



		Executionar1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Executionar1);

		//Executioner-------

		FCard Executionar2 = new FCard();

		// As with Eve Milkyfrost, stages 2 and 3 reuse the stage 1 des, cost "30" and extra text.
		key = "executioner_evo2";
		path = "cards/UC/Water/executioner/2";

		Executionar2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Executionar2);

		//Executioner-------

		FCard Executionar3 = new FCard();

		key = "executioner_evo3";
		path = "cards/UC/Water/executioner/3";

		Executionar3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Executionar3);

		//Executioner-------

		FCard Executionar4 = new FCard();

		key = "executioner_evo4";
		path = "cards/UC/Water/executioner/4";
		// The fourth Executioner stage costs "40", ten more than the first three, following the
		// same UC step as the family before.
		cost = "40";

		Executionar4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Executionar4);

		//Maid Delacrox-------

		FCard Delacrox1 = new FCard();

		// Lookups for this family must use the key as written, maud_delacroix_evo1 to evo4, not a
		// form built from name; the path folder uses that same spelling.
		name = "Maid Delacrox";
		key = "maud_delacroix_evo1";
		des = "Friendly witch that loves using her magic for good. Her long silky hair with dark brown eyes, should not fool anyone that tries to cross paths with her.";
		cost = "30";

		t1 = FCard.WATER;
		rare = FCard.UC;
		extra = "Magical wave, small, awakens with one water card";
		path = "cards/UC/Water/maud_delacroix/1";



		Delacrox1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Delacrox1);

		//Maid Delacrox-------

		FCard Delacrox2 = new FCard();

		key = "maud_delacroix_evo2";
		path = "cards/UC/Water/maud_delacroix/2";
		Delacrox2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Delacrox2);

		//Maid Delacrox-------

		FCard Delacrox3 = new FCard();

		key = "maud_delacroix_evo3";
		path = "cards/UC/Water/maud_delacroix/3";
		Delacrox3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Delacrox3);

		//Maid Delacrox-------

		FCard Delacrox4 = new FCard();

		key = "maud_delacroix_evo4";
		path = "cards/UC/Water/maud_delacroix/4";
		// Fourth stage: cost "40", with the same extra text as the earlier stages.
		cost = "40";
		Delacrox4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Delacrox4);

		//Ruby Queen-------

		FCard Ruby1 = new FCard();

		// Ruby Queen repeats the UC layout: full setup at stage 1, key and path only for stages 2
		// and 3, then cost "40" with stage 4.
		name = "Ruby Queen";
		key = "ruby_queen_evo1";
		des = "Vampire Queen born with Demon blood, she is to be feared. Rumoured to not leave a single victim alive when she strikes.";
		cost = "30";

		t1 = FCard.WATER;
		rare = FCard.UC;
		extra = "Red moon, small, awakens with one water card";
		path = "cards/UC/Water/ruby_queen/1";



		Ruby1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Ruby1);

		//Ruby Queen-------

		FCard Ruby2 = new FCard();

		key = "ruby_queen_evo2";
		path = "cards/UC/Water/ruby_queen/2";
		Ruby2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Ruby2);
		//Ruby Queen-------

		FCard Ruby3 = new FCard();

		key = "ruby_queen_evo3";
		path = "cards/UC/Water/ruby_queen/3";
		Ruby3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Ruby3);
		//Ruby Queen-------

		FCard Ruby4 = new FCard();

		key = "ruby_queen_evo4";
		path = "cards/UC/Water/ruby_queen/4";
		cost = "40";
		Ruby4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Ruby4);

		//Sophia-------

		FCard Sophia1 = new FCard();

		// Sophia sets extra back to "none". This reset matters: without it, Sophia's stages would
		// pass the Ruby Queen's ability text left over from the previous family.
		name = "Sophia";
		key = "sophia_evo1";
		des = "Well known battle strategist, that can turn the worst of battles into victory with her brilliant tactics.";
		cost = "30";

		t1 = FCard.WATER;
		rare = FCard.UC;
		extra = "none";
		path = "cards/UC/Water/sophia/1";




		Sophia1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Sophia1);

		//Sophia-------

		FCard Sophia2 = new FCard();

		key = "sophia_evo2";
		path = "cards/UC/Water/sophia/2";
		Sophia2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Sophia2);

		//Sophia-------

		FCard Sophia3 = new FCard();

		key = "sophia_evo3";
		path = "cards/UC/Water/sophia/3";
		Sophia3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Sophia3);
		//Sophia-------

		FCard Sophia4 = new FCard();

		key = "sophia_evo4";
		path = "cards/UC/Water/sophia/4";
		// For example, Sophia stages 1, 2 and 3 each pass "30". This assignment runs after the
		// evo3 Add, so only the evo4 card passes "40".
		cost = "40";
		Sophia4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Sophia4);



		//Destined Lovers------
		FCard Lovers1 = new FCard();

		// Destined lovers begins the families given FCard.R, which pass "40" for stages 1 to 3 and
		// "50" for stage 4, with paths under the R folder.
		name = "Destined lovers";
		key = "destined_lovers_evo1";
		des = "a Couple that finds strength in the love they have for each other, if one is in danger, be sure to find their partner close by.";
		cost = "40";



		t1 = FCard.WATER;
		rare = FCard.R;
		extra = "Eternal Love, Small,  Awakens with another water card.";
		path = "cards/R/Water/destined_lovers/1";



		Lovers1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Lovers1);

		//Destined Lovers------
		FCard Lovers2 = new FCard();


		key = "destined_lovers_evo2";
		// Inherits des, cost "40", rare and extra from stage 1; only the key and the path's stage
		// digit change.
		path = "cards/R/Water/destined_lovers/2";



		Lovers2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Lovers2);


		//Destined Lovers------
		FCard Lovers3 = new FCard();


		key = "destined_lovers_evo3";
		path = "cards/R/Water/destined_lovers/3";



		Lovers3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Lovers3);


		//Destined Lovers------
		FCard Lovers4 = new FCard();


		key = "destined_lovers_evo4";
		path = "cards/R/Water/destined_lovers/4";
		// The fourth stage's cost goes from "40" to "50". The same ten-point step appears in each
		// family's last stage except Angelmon.
		cost = "50";


		Lovers4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Lovers4);

		//Musician Bella------

		FCard Bella1 = new FCard();

		// Musician Bella resets all locals and repeats the R layout. The leading space in des is
		// part of the string and is passed to CardInit unchanged.
		name = "Musician Bella";
		key = "musician_bella_evo1";
		des = " Well known songstress that can control the minds of her listener should she need to .";
		cost = "40";


		t1 = FCard.WATER;
		rare = FCard.R;
		extra = "Oceans Grace, Small,  Awakens with another water card.";
		path = "cards/R/Water/musician_bella/1";



		Bella1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Bella1);

		//Musician Bella------
		FCard Bella2 = new FCard();


		key = "musician_bella_evo2";
		path = "cards/R/Water/musician_bella/2";



		Bella2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Bella2);


		//Musician Bella------
		FCard Bella3 = new FCard();


		key = "musician_bella_evo3";
		path = "cards/R/Water/musician_bella/3";



		Bella3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Bella3);


		//Musician Bella------
		FCard Bella4 = new FCard();


		key = "musician_bella_evo4";
		path = "cards/R/Water/musician_bella/4";
		cost = "50";


		Bella4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Bella4);

		//Ocean Halo-------

		FCard Halo1 = new FCard();

		// Ocean Halo follows the same R pattern: "40" for three stages, then "50", with a single
		// extra text shared by all four stages.
		name = "Ocean Halo";
		key = "ocean_halo_evo1";
		des = "Desire to share the beauty and love of the oceans. And all that lives within it. The creatures that live within the ocean serve and protect her as one of their own.";
		cost = "40";


		t1 = FCard.WATER;
		rare = FCard.R;
		extra = "Eastern Tides, Small, Awakens with another Water Card.";
		path = "cards/R/Water/ocean_halo/1";



		Halo1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Halo1);

		//Ocean Halo-------

		FCard Halo2 = new FCard();

		key = "ocean_halo_evo2";
		path = "cards/R/Water/ocean_halo/2";



		Halo2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Halo2);


		//Ocean Halo-------

		FCard Halo3 = new FCard();

		key = "ocean_halo_evo3";
		path = "cards/R/Water/ocean_halo/3";



		Halo3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Halo3);

		//Ocean Halo-------

		FCard Halo4 = new FCard();

		key = "ocean_halo_evo4";
		path = "cards/R/Water/ocean_halo/4";
		cost = "50";


		Halo4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Halo4);



		//Scarlet Dragon Heart-------

		FCard Scarlet1 = new FCard();

		name = "Scarlet dragonheart";
		key = "scarlet_dragonheart_evo1";
		des = "Eastern Tides, Small, Awakens with another Water Card.";
		cost = "40";


		t1 = FCard.WATER;
		rare = FCard.R;
		extra = "Dragons Bay, Medium, Awakens with another Water Card";
		path = "cards/R/Water/scarlet_dragonheart/1";



		Scarlet1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Scarlet1);

		//Scarlet Dragon Heart-------

		FCard Scarlet2 = new FCard();


		// des is reassigned at stage 2 and never again within this family, so stages 2, 3 and 4
		// share this text while stage 1 keeps the text it was given.
		des = "Scarlet befriends the last of the dragons that she now lives and rides with, the bond between them is greater than anything and everything.";
		key = "scarlet_dragonheart_evo2";
		path = "cards/R/Water/scarlet_dragonheart/2";



		Scarlet2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Scarlet2);


		//Scarlet Dragon Heart-------

		FCard Scarlet3 = new FCard();


		key = "scarlet_dragonheart_evo3";
		path = "cards/R/Water/scarlet_dragonheart/3";



		Scarlet3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Scarlet3);

		//Scarlet Dragon Heart-------

		FCard Scarlet4 = new FCard();


		key = "scarlet_dragonheart_evo4";
		path = "cards/R/Water/scarlet_dragonheart/4";
		// Fourth Scarlet stage: cost "50", with the stage 2 description still in effect.
		cost = "50";


		Scarlet4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Scarlet4);


		//Seductive Maya------

		FCard Maya1 = new FCard();

		// Seductive Maya resets every local, so Scarlet's stage 2 description does not carry into
		// these cards.
		name = "Seductive Maya";
		key = "seductive_maya_evo1";
		des = "Maya uses her charm and good looks to make men do her bidding.";
		cost = "40";


		t1 = FCard.WATER;
		rare = FCard.R;
		extra = "Hypnotize, Medium, Awakens with another Water Card";
		path = "cards/R/Water/seductive_maya/1";



		Maya1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Maya1);

		//Seductive Maya------

		FCard Maya2 = new FCard();


		key = "seductive_maya_evo2";
		path = "cards/R/Water/seductive_maya/2";



		Maya2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Maya2);


		//Seductive Maya------

		FCard Maya3 = new FCard();


		key = "seductive_maya_evo3";
		path = "cards/R/Water/seductive_maya/3";



		Maya3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Maya3);

		//Seductive Maya------

		FCard Maya4 = new FCard();


		key = "seductive_maya_evo4";
		// For the fourth stage only, des and extra both receive new text here, together with cost
		// "50". Stages 1 to 3 keep the values they were given at stage 1.
		des = "Hypnotize, Medium, Awakens with another Water Card";
		path = "cards/R/Water/seductive_maya/4";
		cost = "50";
		extra = "Hypnotize, medium, awakens with one water card";

		Maya4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Maya4);

		//She Devil Lilith------

		FCard Lilith1 = new FCard();

		// She-devil Lilith reassigns des and extra at stage 1, which stops Maya's fourth-stage
		// texts from spreading into this family.
		name = "She-devil Lilith";
		key = "she_devil_lilith_evo1";
		des = "Dark evil angel that causes havoc wherever she goes, with her dark crow like wings carrying a sickle like weapon.";
		cost = "40";


		t1 = FCard.WATER;
		rare = FCard.R;
		extra = "Devil Stream, Medium, Awakens with another Water Card";
		path = "cards/R/Water/she_devil_lilith/1";



		Lilith1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Lilith1);

		//She Devil Lilith------

		FCard Lilith2 = new FCard();


		key = "she_devil_lilith_evo2";
		path = "cards/R/Water/she_devil_lilith/2";



		Lilith2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Lilith2);

		//She Devil Lilith------

		FCard Lilith3 = new FCard();


		key = "she_devil_lilith_evo3";
		path = "cards/R/Water/she_devil_lilith/3";



		Lilith3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Lilith3);

		//She Devil Lilith------

		FCard Lilith4 = new FCard();


		key = "she_devil_lilith_evo4";
		path = "cards/R/Water/she_devil_lilith/4";
		// Last R stage of this family, raised from "40" to "50" like the others.
		cost = "50";


		Lilith4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Lilith4);

		//Cardwitch Chloe--------

		FCard Chloe1 = new FCard();

		// Cardwitch Chloe begins the families given FCard.HR, which pass "50" for stages 1 to 3
		// and "60" for stage 4, with paths under the HR folder.
		name = "Cardwitch Chloe";
		key = "cardwitch_chloe_evo1";
		des = "Uses cards to do all her magic, she is cute and small but don’t let that fool you she is a master of what she does.";
		cost = "50";


		t1 = FCard.WATER;
		rare = FCard.HR;
		extra = "Enchanting Rain, Medium, Awakens with another Water Card.";
		path = "cards/HR/Water/cardwitch_chloe/1";



		Chloe1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Chloe1);

		//Cardwitch Chloe--------

		FCard Chloe2 = new FCard();

		key = "cardwitch_chloe_evo2";
		path = "cards/HR/Water/cardwitch_chloe/2";



		Chloe2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Chloe2);


		//Cardwitch Chloe--------

		FCard Chloe3 = new FCard();

		key = "cardwitch_chloe_evo3";
		path = "cards/HR/Water/cardwitch_chloe/3";



		Chloe3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Chloe3);

		//Cardwitch Chloe--------

		FCard Chloe4 = new FCard();

		key = "cardwitch_chloe_evo4";
		path = "cards/HR/Water/cardwitch_chloe/4";
		// For example, Chloe stages 1, 2 and 3 pass "50" and stage 4 passes "60".
		cost = "60";


		Chloe4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Chloe4);

		//Krystal------

		FCard Krystal1 = new FCard();

		// Krystal repeats the HR layout, with one extra text shared by every stage.
		name = "Krystal";
		key = "krystal_evo1";
		des = "You can only see her riding her legendary unicorn, in the distance on a misty day the closer you get the further she appears.";
		cost = "50";


		t1 = FCard.WATER;
		rare = FCard.HR;
		extra = "Flowing Mist, Medium, Awakens with another Water Card";
		path = "cards/HR/Water/krystal/1";



		Krystal1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Krystal1);

		//Krystal------

		FCard Krystal2 = new FCard();

		key = "krystal_evo2";
		path = "cards/HR/Water/krystal/2";



		Krystal2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Krystal2);


		//Krystal------

		FCard Krystal3 = new FCard();

		key = "krystal_evo3";
		path = "cards/HR/Water/krystal/3";



		Krystal3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Krystal3);

		//Krystal------

		FCard Krystal4 = new FCard();

		key = "krystal_evo4";
		path = "cards/HR/Water/krystal/4";
		cost = "60";


		Krystal4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Krystal4);

		//Nagasawa Matsuyo--------

		FCard Nagasawa1 = new FCard();

		// Nagasawa Matsuyo resets all locals; stages 2 and 3 then change only key and path.
		name = "Nagasawa Matsuyo";
		key = "nagasawa_matsuyo_evo1";
		des = "Talented Musician that uses musical magic to destroy her opponents in any confrontation.";
		cost = "50";


		t1 = FCard.WATER;
		rare = FCard.HR;
		extra = "Musical Wave, Medium, Awaken with another Water Card.";
		path = "cards/HR/Water/nagasawa_matsuyo/1";



		Nagasawa1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Nagasawa1);

		//Nagasawa Matsuyo--------

		FCard Nagasawa2 = new FCard();

		key = "nagasawa_matsuyo_evo2";
		path = "cards/HR/Water/nagasawa_matsuyo/2";



		Nagasawa2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Nagasawa2);


		//Nagasawa Matsuyo--------

		FCard Nagasawa3 = new FCard();

		key = "nagasawa_matsuyo_evo3";
		path = "cards/HR/Water/nagasawa_matsuyo/3";



		Nagasawa3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Nagasawa3);

		//Nagasawa Matsuyo--------

		FCard Nagasawa4 = new FCard();

		key = "nagasawa_matsuyo_evo4";
		path = "cards/HR/Water/nagasawa_matsuyo/4";
		cost = "60";


		Nagasawa4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Nagasawa4);


		//Rogue Warlock------

		FCard Rogue1 = new FCard();

		// Rogue Warlock follows the same HR pattern, with "50" for three stages and "60" for the
		// fourth.
		name = "Rogue Warlock";
		key = "rogue_warlock_evo1";
		des = "He was banished from his clan,only to become stronger and better than any other warrior. He now obtains super human powers.";
		cost = "50";


		t1 = FCard.WATER;
		rare = FCard.HR;
		extra = "Hells Passage, Medium, Awakens with another Water Card.";
		path = "cards/HR/Water/rogue_warlock/1";



		Rogue1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Rogue1);

		//Rogue Warlock------

		FCard Rogue2 = new FCard();

		key = "rogue_warlock_evo2";
		path = "cards/HR/Water/rogue_warlock/2";



		Rogue2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Rogue2);

		//Rogue Warlock------

		FCard Rogue3 = new FCard();

		key = "rogue_warlock_evo3";
		path = "cards/HR/Water/rogue_warlock/3";



		Rogue3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Rogue3);

		//Rogue Warlock------

		FCard Rogue4 = new FCard();

		key = "rogue_warlock_evo4";
		path = "cards/HR/Water/rogue_warlock/4";
		cost = "60";


		Rogue4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Rogue4);



		//Valantine Paradox------

		FCard Valentine1 = new FCard();

		// Valentine Paradox uses keys and paths spelled valentine_paradox, and lookups must match
		// that spelling.
		name = "Valentine Paradox";
		key = "valentine_paradox_evo1";
		des = "a Beautiful girl with a dark side to her. Harmless, until someone provokes her, revealing her dark side, making  her stronger and aggressive.";
		cost = "50";


		t1 = FCard.WATER;
		rare = FCard.HR;
		extra = "Monsoon Rush, Medium, Awaken with another Water Card.";
		path = "cards/HR/Water/valentine_paradox/1";



		Valentine1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Valentine1);

		//Valantine Paradox------

		FCard Valentine2 = new FCard();

		key = "valentine_paradox_evo2";
		path = "cards/HR/Water/valentine_paradox/2";



		Valentine2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Valentine2);

		//Valantine Paradox------

		FCard Valentine3 = new FCard();

		key = "valentine_paradox_evo3";
		path = "cards/HR/Water/valentine_paradox/3";



		Valentine3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Valentine3);

		//Valantine Paradox------

		FCard Valentine4 = new FCard();

		key = "valentine_paradox_evo4";
		path = "cards/HR/Water/valentine_paradox/4";
		cost = "60";


		Valentine4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Valentine4);

		//Whipmaster Rose------

		FCard Whipmaster1 = new FCard();

		// Whipmaster Rose is the last HR family in this run. Frost Witch, further down, is also
		// given FCard.HR.
		name = "Whipmaster Rose";
		key = "whipmaster_rose_evo1";
		des = "Being the master at whips, she has found a technique to manipulate elements to her will, using any whip handed to her.";
		cost = "50";


		t1 = FCard.WATER;
		rare = FCard.HR;
		extra = "Storm Smash, Medium, Awakens with another Water Card.";
		path = "cards/HR/Water/whipmaster_rose/1";



		Whipmaster1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Whipmaster1);

		//Whipmaster Rose------

		FCard Whipmaster2 = new FCard();

		key = "whipmaster_rose_evo2";
		path = "cards/HR/Water/whipmaster_rose/2";



		Whipmaster2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Whipmaster2);


		//Whipmaster Rose------

		FCard Whipmaster3 = new FCard();

		key = "whipmaster_rose_evo3";
		path = "cards/HR/Water/whipmaster_rose/3";



		Whipmaster3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Whipmaster3);

		//Whipmaster Rose------

		FCard Whipmaster4 = new FCard();

		key = "whipmaster_rose_evo4";
		path = "cards/HR/Water/whipmaster_rose/4";
		cost = "60";


		Whipmaster4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Whipmaster4);



		//Archangel Gabriel-------

		FCard Gabriel1 = new FCard();

		// Archangel Gabriel begins the families given FCard.SR, which pass "60" for stages 1 to 3
		// and "70" for stage 4, with paths under the SR folder.
		name = "Archangel Gabriel";
		key = "archangel_gabriel_evo1";
		des = "Gabriel has been called to protect the angelic forces of good against Satan and his demons.";
		cost = "60";


		t1 = FCard.WATER;
		rare = FCard.SR;
		extra = "Typhoon Blast, Medium, Awakens with another Water Card.";
		path = "cards/SR/Water/archangel_gabriel/1";



		Gabriel1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Gabriel1);

		//Archangel Gabriel-------

		FCard Gabriel2 = new FCard();

		key = "archangel_gabriel_evo2";
		path = "cards/SR/Water/archangel_gabriel/2";



		Gabriel2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Gabriel2);

		//Archangel Gabriel-------

		FCard Gabriel3 = new FCard();

		key = "archangel_gabriel_evo3";
		path = "cards/SR/Water/archangel_gabriel/3";



		Gabriel3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Gabriel3);

		//Archangel Gabriel-------

		FCard Gabriel4 = new FCard();

		key = "archangel_gabriel_evo4";
		path = "cards/SR/Water/archangel_gabriel/4";
		cost = "70";


		Gabriel4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Gabriel4);

		//Deathknight Ganryu------

		FCard Deathknight1 = new FCard();

		// Deathknight Ganryu repeats the SR layout; its extra text applies unchanged to all four
		// stages.
		name = "Deathknight Ganryu";
		key = "deathknight_ganryu_evo1";
		des = "Knight in the undead scourges ranks. He possesses many useful abilities including extreme speed.";
		cost = "60";


		t1 = FCard.WATER;
		rare = FCard.SR;
		extra = "Violent Crush, Large, Awakens with another Water Card.";
		path = "cards/SR/Water/deathknight_ganryu/1";



		Deathknight1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Deathknight1);

		//Deathknight Ganryu------

		FCard Deathknight2 = new FCard();

		key = "deathknight_ganryu_evo2";
		path = "cards/SR/Water/deathknight_ganryu/2";



		Deathknight2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Deathknight2);


		//Deathknight Ganryu------

		FCard Deathknight3 = new FCard();

		key = "deathknight_ganryu_evo3";
		path = "cards/SR/Water/deathknight_ganryu/3";



		Deathknight3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Deathknight3);

		//Deathknight Ganryu------

		FCard Deathknight4 = new FCard();

		key = "deathknight_ganryu_evo4";
		path = "cards/SR/Water/deathknight_ganryu/4";
		cost = "70";


		Deathknight4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Deathknight4);




		//Ethereal Tim-------

		FCard Ethereal1 = new FCard();

		// Ethereal Tim resets all locals. The trailing space in des is passed along as part of the
		// string.
		name = "Ethereal Tim";
		key = "ethereal_tim_evo1";
		des = "Warrior that possesses the ability to turn into ethereal form, making him a fierce opponent as he is hard to hit in the physical plane. ";
		cost = "60";



		t1 = FCard.WATER;
		rare = FCard.SR;
		extra = "Aurora Beam, Large, Awakens with another Water Card.";
		path = "cards/SR/Water/ethereal_tim/1";



		Ethereal1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Ethereal1);

		//Ethereal Tim-------

		FCard Ethereal2 = new FCard();

		key = "ethereal_tim_evo2";
		path = "cards/SR/Water/ethereal_tim/2";



		Ethereal2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Ethereal2);


		//Ethereal Tim-------

		FCard Ethereal3 = new FCard();

		key = "ethereal_tim_evo3";
		path = "cards/SR/Water/ethereal_tim/3";



		Ethereal3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Ethereal3);


		//Ethereal Tim-------

		FCard Ethereal4 = new FCard();

		key = "ethereal_tim_evo4";
		path = "cards/SR/Water/ethereal_tim/4";
		cost = "70";


		Ethereal4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Ethereal4);



		//Goddess Shiva------

		FCard Shiva1 = new FCard();

		// Goddess Shiva follows the same SR pattern of "60" three times, then "70".
		name = "Goddess Shiva";
		key = "goddess_shiva_evo1";
		des = "Goddess of the sea, only time she is seen is when leaving the waters to reunite with the other gods for important meetings.";
		cost = "60";


		t1 = FCard.WATER;
		rare = FCard.SR;
		extra = "Submerge, Large, Awakens with another Water Card.";
		path = "cards/SR/Water/goddess_shiva/1";



		Shiva1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Shiva1);

		//Goddess Shiva------

		FCard Shiva2 = new FCard();

		key = "goddess_shiva_evo2";
		path = "cards/SR/Water/goddess_shiva/2";



		Shiva2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Shiva2);


		//Goddess Shiva------

		FCard Shiva3 = new FCard();

		key = "goddess_shiva_evo3";
		path = "cards/SR/Water/goddess_shiva/3";



		Shiva3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Shiva3);

		//Goddess Shiva------

		FCard Shiva4 = new FCard();

		key = "goddess_shiva_evo4";
		path = "cards/SR/Water/goddess_shiva/4";
		cost = "70";


		Shiva4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Shiva4);



		//Horse Knight Seezar-------

		FCard Seezar1 = new FCard();

		// Horse knight Seezar resets every local before stage 1, as each family here does.
		name = "Horse knight Seezar";
		key = "horse_knight_seezar_evo1";
		des = "Fearsome leader with his light and durable armour, he has the strength of a thousand men, he is always seen travelling with his trusted horse.";
		cost = "60";



		t1 = FCard.WATER;
		rare = FCard.SR;
		extra = "Heavenly Touch, Large, Awakens with another Water Card.";
		path = "cards/SR/Water/horse_knight_seezar/1";



		Seezar1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Seezar1);

		//Horse Knight Seezar-------

		FCard Seezar2 = new FCard();

		key = "horse_knight_seezar_evo2";
		path = "cards/SR/Water/horse_knight_seezar/2";



		Seezar2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Seezar2);


		//Horse Knight Seezar-------

		FCard Seezar3 = new FCard();

		key = "horse_knight_seezar_evo3";
		path = "cards/SR/Water/horse_knight_seezar/3";



		Seezar3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Seezar3);

		//Horse Knight Seezar-------

		FCard Seezar4 = new FCard();

		key = "horse_knight_seezar_evo4";
		path = "cards/SR/Water/horse_knight_seezar/4";
		cost = "70";


		Seezar4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Seezar4);




		//Santas Little Helper-----

		FCard Helper1 = new FCard();

		// The apostrophe in this name appears only in name; the key and path use
		// santas_little_helper.
		name = "Santa's little helper";
		key = "santas_little_helper_evo1";
		des = "Helps Santa on giving gifts to all the children around the world, loving the holiday season, she has the powers to manipulate the snow so no one can see Santa coming.";
		cost = "60";


		t1 = FCard.WATER;
		rare = FCard.SR;
		extra = "Glacier Chill, Large, Awakens with another Water Card.";
		path = "cards/SR/Water/santas_little_helper/1";



		Helper1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Helper1);

		//Santas Little Helper-----

		FCard Helper2 = new FCard();

		key = "santas_little_helper_evo2";
		path = "cards/SR/Water/santas_little_helper/2";



		Helper2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Helper2);


		//Santas Little Helper-----

		FCard Helper3 = new FCard();

		key = "santas_little_helper_evo3";
		path = "cards/SR/Water/santas_little_helper/3";



		Helper3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Helper3);

		//Santas Little Helper-----

		FCard Helper4 = new FCard();

		key = "santas_little_helper_evo4";
		path = "cards/SR/Water/santas_little_helper/4";
		cost = "70";


		Helper4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Helper4);


		//Shinigami Irin------

		FCard Irin1 = new FCard();

		name = "Shinigami Irin";
		// Key and path both contain a capital I, and both must be written exactly this way
		// wherever this card is looked up or its path is used.
		key = "shinigami_Irin_evo1";
		des = "Death goddess and guardian of souls, she keeps balance between the living and the dead.";
		cost = "60";



		t1 = FCard.WATER;
		rare = FCard.SR;
		extra = "Cries of a Thousand Soul, Large, Awakens with another Water Card.";
		path = "cards/SR/Water/shinigami_Irin/1";



		Irin1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Irin1);

		//Shinigami Irin------

		FCard Irin2 = new FCard();

		key = "shinigami_Irin_evo2";
		path = "cards/SR/Water/shinigami_Irin/2";



		Irin2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Irin2);


		//Shinigami Irin------

		FCard Irin3 = new FCard();

		key = "shinigami_Irin_evo3";
		path = "cards/SR/Water/shinigami_Irin/3";



		Irin3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Irin3);

		//Shinigami Irin------

		FCard Irin4 = new FCard();

		key = "shinigami_Irin_evo4";
		path = "cards/SR/Water/shinigami_Irin/4";
		cost = "70";


		Irin4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Irin4);


		//Archangel Chelle------

		FCard Chelle1 = new FCard();

		// Archangel Chelle begins a run of families given FCard.MR. Like the Grand Cleric near the
		// top, they pass "70" for stages 1 to 3 and "80" for stage 4.
		name = "Archangel Chelle";
		key = "archangel_chelle_evo1";
		des = "Warrior angel, beautiful and fearsome,she has perfect wings that make her the fastest angel in the skies.";
		cost = "70";


		t1 = FCard.WATER;
		rare = FCard.MR;
		extra = "Hurricane Wave, Large, Awakens with anohter Water Card.";
		path = "cards/MR/Water/archangel_chelle/1";



		Chelle1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Chelle1);

		//Archangel Chelle------

		FCard Chelle2 = new FCard();

		key = "archangel_chelle_evo2";
		path = "cards/MR/Water/archangel_chelle/2";



		Chelle2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Chelle2);

		//Archangel Chelle------

		FCard Chelle3 = new FCard();

		key = "archangel_chelle_evo3";
		path = "cards/MR/Water/archangel_chelle/3";



		Chelle3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Chelle3);

		//Archangel Chelle------

		FCard Chelle4 = new FCard();

		key = "archangel_chelle_evo4";
		path = "cards/MR/Water/archangel_chelle/4";
		cost = "80";


		Chelle4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Chelle4);


		//Enchantress Jewels-------

		FCard Jewels1 = new FCard();

		// Enchantress Jewels repeats the MR pattern; its extra text applies to all four stages.
		name = "Enchantress Jewels";
		key = "enchantress_jewels_evo1";
		des = "Queen of the fox clan. They are a clan of thieves that only go out at night when everyone is sleeping.";
		cost = "70";


		t1 = FCard.WATER;
		rare = FCard.MR;
		extra = "Queens Hunt, Huge, Awakens with another Water Card.";
		path = "cards/MR/Water/enchantress_jewels/1";



		Jewels1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Jewels1);

		//Enchantress Jewels-------

		FCard Jewels2 = new FCard();

		key = "enchantress_jewels_evo2";
		path = "cards/MR/Water/enchantress_jewels/2";



		Jewels2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Jewels2);


		//Enchantress Jewels-------

		FCard Jewels3 = new FCard();

		key = "enchantress_jewels_evo3";
		path = "cards/MR/Water/enchantress_jewels/3";



		Jewels3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Jewels3);

		//Enchantress Jewels-------

		FCard Jewels4 = new FCard();

		key = "enchantress_jewels_evo4";
		path = "cards/MR/Water/enchantress_jewels/4";
		cost = "80";


		Jewels4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Jewels4);


		//Excalibur--------

		FCard Excalibur1 = new FCard();

		name = "Excalibur";
		// The key and path use tidal_excalibur while name is just Excalibur, so lookups must use
		// tidal_excalibur_evo1 to evo4.
		key = "tidal_excalibur_evo1";
		des = "She once was Arthur’s sword, she came to life when an evil wizard cast a spell on her, shooting water from the palm of her hands.";
		cost = "70";


		t1 = FCard.WATER;
		rare = FCard.MR;
		extra = "Ocean Blast, Medium + Large, Awakens with another Water Card.";
		path = "cards/MR/Water/tidal_excalibur/1";



		Excalibur1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Excalibur1);

		//Excalibur--------

		FCard Excalibur2 = new FCard();

		key = "tidal_excalibur_evo2";
		path = "cards/MR/Water/tidal_excalibur/2";



		Excalibur2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Excalibur2);


		//Excalibur--------

		FCard Excalibur3 = new FCard();

		key = "tidal_excalibur_evo3";
		path = "cards/MR/Water/tidal_excalibur/3";



		Excalibur3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Excalibur3);

		//Excalibur--------

		FCard Excalibur4 = new FCard();

		key = "tidal_excalibur_evo4";
		path = "cards/MR/Water/tidal_excalibur/4";
		cost = "80";


		Excalibur4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Excalibur4);



		//Jakoozi Water-------

		FCard Jakoozi1 = new FCard();

		// Jakoozi's keys and paths use jakoozi_water, which differs from its name; the key string
		// is the only lookup handle.
		name = "Jakoozi";
		key = "jakoozi_water_evo1";
		des = "He is feared by the living and the dead, all bad souls have a dealing with this god he decides the punishment suited for the souls.";
		cost = "70";


		t1 = FCard.WATER;
		rare = FCard.MR;
		extra = "Eternal Punisher, Medium + Large, Awakens with another Water Card.";
		path = "cards/MR/Water/jakoozi_water/1";



		Jakoozi1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Jakoozi1);

		//Jakoozi Water-------

		FCard Jakoozi2 = new FCard();

		key = "jakoozi_water_evo2";
		path = "cards/MR/Water/jakoozi_water/2";



		Jakoozi2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Jakoozi2);

		//Jakoozi Water-------

		FCard Jakoozi3 = new FCard();

		key = "jakoozi_water_evo3";
		path = "cards/MR/Water/jakoozi_water/3";



		Jakoozi3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Jakoozi3);

		//Jakoozi Water-------

		FCard Jakoozi4 = new FCard();

		key = "jakoozi_water_evo4";
		path = "cards/MR/Water/jakoozi_water/4";
		cost = "80";


		Jakoozi4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Jakoozi4);


		//Leviathan--------

		FCard Leviathan1 = new FCard();

		// Leviathan follows the MR pattern of "70" three times, then "80".
		name = "Leviathan";
		key = "leviathan_evo1";
		des = "Biggest and most dangerous sea dragon, also known as the king of the sea. Powers within this beast can cause tidal waves that can destroy cities.";
		cost = "70";


		t1 = FCard.WATER;
		rare = FCard.MR;
		extra = "Crasher Tsunami, Medium + Large, Awakens with another Water Card.";
		path = "cards/MR/Water/leviathan/1";



		Leviathan1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Leviathan1);

		//Leviathan--------

		FCard Leviathan2 = new FCard();

		key = "leviathan_evo2";
		path = "cards/MR/Water/leviathan/2";



		Leviathan2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Leviathan2);

		//Leviathan--------

		FCard Leviathan3 = new FCard();

		key = "leviathan_evo3";
		path = "cards/MR/Water/leviathan/3";



		Leviathan3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Leviathan3);

		//Leviathan--------

		FCard Leviathan4 = new FCard();

		key = "leviathan_evo4";
		path = "cards/MR/Water/leviathan/4";
		cost = "80";


		Leviathan4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Leviathan4);

		//Luna Goddess of Miracles-------

		FCard Miracles1 = new FCard();

		// The comma in name is only text; the key and path use underscores instead.
		name = "Luna, Goddess of Miracles";
		key = "luna_goddess_of_miracles_evo1";
		des = "Also known as goddess of life because she once brought a dying forest back to life, from a mere touch.";
		cost = "70";


		t1 = FCard.WATER;
		rare = FCard.MR;
		extra = "Talisman Beam, Medium + Large, Awakens with another Water Card.";
		path = "cards/MR/Water/luna_goddess_of_miracles/1";



		Miracles1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Miracles1);

		//Luna Goddess of Miracles-------

		FCard Miracles2 = new FCard();

		key = "luna_goddess_of_miracles_evo2";
		path = "cards/MR/Water/luna_goddess_of_miracles/2";



		Miracles2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Miracles2);


		//Luna Goddess of Miracles-------

		FCard Miracles3 = new FCard();

		key = "luna_goddess_of_miracles_evo3";
		path = "cards/MR/Water/luna_goddess_of_miracles/3";



		Miracles3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Miracles3);

		//Luna Goddess of Miracles-------

		FCard Miracles4 = new FCard();

		key = "luna_goddess_of_miracles_evo4";
		path = "cards/MR/Water/luna_goddess_of_miracles/4";
		cost = "80";


		Miracles4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Miracles4);


		//bluish------

		FCard bluish1 = new FCard();

		// The rest of the file is not grouped by rare: this SR family and the HR Frost Witch come
		// after the MR families. Dictionary<TKey,TValue> makes no promise about enumeration order,
		// so code reading array_C should not rely on the order cards are added here.
		name = "Bluish";
		key = "bluish_evo1";
		des = "Words most famous battle tactician, able to turn any war, in any direction";
		cost = "60";
		t1 = FCard.WATER;
		rare = FCard.SR;
		extra = "Imperial Tactics, Large, Awakens with another Water card";
		path = "cards/SR/Water/bluish/1";


		bluish1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, bluish1);

		// Stages 2 to 4 of Bluish have no section headers but work like the other families,
		// changing only key and path until the fourth stage.
		FCard bluish2 = new FCard();


		key = "bluish_evo2";
		path = "cards/SR/Water/bluish/2";


		bluish2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, bluish2);


		FCard bluish3 = new FCard();


		key = "bluish_evo3";
		path = "cards/SR/Water/bluish/3";


		bluish3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, bluish3);


		FCard bluish4 = new FCard();


		key = "bluish_evo4";
		path = "cards/SR/Water/bluish/4";
		// For example, Bluish stages 1, 2 and 3 pass "60" and stage 4 passes "70", the usual SR
		// step.
		cost = "70";


		bluish4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, bluish4);


		//Frost Witch----

		FCard Witch1 = new FCard();

		// Frost Witch sets rare back to FCard.HR and cost to "50", replacing the SR values left by
		// Bluish.
		name = "Frost Witch";
		key = "frost_witch_evo1";
		des = "Cold and deadly, Queen of the frozen northlands, she brings death to whomever opposes her";
		cost = "50";


		t1 = FCard.WATER;
		rare = FCard.HR;
		extra = "Frost Prison, small + Large, Awakens with another Water card";
		path = "cards/HR/Water/frost_witch/1";



		Witch1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Witch1);

		//Frost Witch----

		FCard Witch2 = new FCard();

		key = "frost_witch_evo2";
		path = "cards/HR/Water/frost_witch/2";



		Witch2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Witch2);


		//Frost Witch----

		FCard Witch3 = new FCard();

		key = "frost_witch_evo3";
		path = "cards/HR/Water/frost_witch/3";



		Witch3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Witch3);

		//Frost Witch----

		FCard Witch4 = new FCard();

		key = "frost_witch_evo4";
		path = "cards/HR/Water/frost_witch/4";
		// Last Frost Witch stage: cost goes from "50" to "60".
		cost = "60";


		Witch4.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Witch4);

		//Orcapandamaid-----

		FCard Orca1 = new FCard();

		// Orcapandamaid is the final family and uses the MR pattern, "70" for three stages and
		// "80" for the fourth.
		name = "Orcapandamaid";
		key = "orcapandamaid_evo1";
		des = "Little is known about this mystical creature, swimming through the waters, although it is said seeing her, brings good luck";
		cost = "70";


		t1 = FCard.WATER;
		rare = FCard.MR;
		extra = "Orca-charge , Medium + Large, Awakens with another Water Card";
		path = "cards/MR/Water/orcapandamaid/1";



		Orca1.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Orca1);

		//Orcapandamaid-----

		FCard Orca2 = new FCard();

		key = "orcapandamaid_evo2";
		path = "cards/MR/Water/orcapandamaid/2";



		Orca2.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Orca2);

		//Orcapandamaid-----

		FCard Orca3 = new FCard();

		key = "orcapandamaid_evo3";
		path = "cards/MR/Water/orcapandamaid/3";



		Orca3.CardInit (name, key, des, cost, t1, rare, extra, path);
		array.Add (key, Orca3);

		//Orcapandamaid-----

		FCard Orca4 = new FCard();

		key = "orcapandamaid_evo4";
		path = "cards/MR/Water/orcapandamaid/4";
		cost = "80";


		Orca4.CardInit (name, key, des, cost, t1, rare, extra, path);
		// This is the last Add. When the constructor returns, the locals go out of scope, and the
		// only lasting result is the 160 entries now in cm.array_C.
		array.Add (key, Orca4);
	}
}
