/*
 * Fills the card lookup of a CardManager with every Wind card. All the work happens in the
 * Card_Wind constructor. It takes the manager's array_C dictionary and, for each card, fills a new
 * FCard through CardInit with eight strings, then adds it under its id. Cards come in families of
 * four evolution stages, with ids ending _evo1 to _evo4: 41 families and 164 entries in total. A
 * few reused local strings carry values from one statement to the next, so the first two families
 * depend on statement order, while every later line sets all eight values itself. The object keeps
 * no state of its own; its only effect is the set of entries left in the manager's dictionary.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// A plain class with no fields and no base type, so it is created with new. Building it is the
/// whole job: after the constructor returns, the instance holds nothing that a caller needs, and
/// the cards live on only in the manager's dictionary.
/// </summary>
public class Card_Wind
{

	
	/// <summary>
	/// Preconditions: cm and cm.array_C must both be non-null, and none of the 164 ids added here
	/// may already be in that dictionary. A null cm fails on the first statement, and a null
	/// dictionary fails on the first Add. A repeated id makes Dictionary.Add throw
	/// ArgumentException. When that happens, the entries added before it stay in the dictionary and
	/// the remaining cards are never added, so running this constructor twice on the same manager
	/// throws at the first card. On every card, CardInit runs before Add.
	/// </summary>
	public Card_Wind(CardManager cm)
	{
		// Dictionary is a reference type, so this local points at the manager's own dictionary
		// rather than a copy, and every Add below changes cm.array_C directly. Despite the name,
		// the collection is keyed by the id string, and Add fails instead of overwriting when an
		// id is reused.
		Dictionary<string,FCard> array =cm.array_C;

		// These are shared scratch variables that every card reads. The name variable starts
		// unassigned, and C# rejects its use until it is set, which happens when the first
		// family's values are assigned. The element value FIRE set here is replaced by WIND before
		// any CardInit call, so no card stores it. The damage "1", the ability C and this starting
		// skill value are never reassigned before the four angelmon cards are built, so those
		// cards keep them. Because all eight arguments are strings, the compiler cannot catch two
		// arguments passed in the wrong order.
		string name ;                        string id,damage = "1",element = FCard.FIRE,ability = FCard.C,description = string.Empty,skill = string.Empty,path;
		// Four separate objects are needed because the dictionary stores references. If one FCard
		// were reused for all four stages, all four angelmon ids would refer to the same object.
		// Each stage therefore needs its own new instance before its CardInit call.
		FCard c0=new FCard();FCard c1=new FCard();FCard c2=new FCard();FCard c3=new FCard();
		

		// The first family is the only one whose damage stays "1" at all four stages, because
		// damage is not reassigned until the grand cleric family. The element switches here from
		// the FIRE default to WIND, and that value carries into the next three stages. The path
		// folder is angelmon_wind_evo, which is not the id stem angelmon_wind, so the id and path
		// are not built from a shared stem.
		name="Angelmon Wind";description="Grants experience to cards. 200 experience points (+50% if same element type)";id="angelmon_wind_evo1";element=FCard.WIND;ability=FCard.C;path="cards/C/Wind/angelmon_wind_evo/1";
		// CardInit fills c0 with the eight current local values before c0 becomes reachable
		// through the dictionary. Add then stores the reference under angelmon_wind_evo1.
		c0.CardInit(name,id,description,damage,element,ability,skill,path);     array.Add(id,c0);
		// Only the id, description and path change for stage 2. Name, damage, element, ability and
		// skill are read back from the values left by the stage-1 statements. If another family's
		// assignments were placed between these lines, stage 2 would pick up that family's name
		// and numbers instead.
		id="angelmon_wind_evo2";description="Grants experience to cards. 400 experience points (+50% if same element type)"; path="cards/C/Wind/angelmon_wind_evo/2";
		c1.CardInit(name,id,description,damage,element,ability,skill,path);     array.Add(id,c1);
		// The experience figure in each stage's description doubles the one before: 200, 400, then
		// 800 here. These numbers exist only as description text; nothing in this constructor
		// computes them, so changing one means editing its string.
		id="angelmon_wind_evo3";description="Grants experience to cards. 800 experience points (+50% if same element type)";path="cards/C/Wind/angelmon_wind_evo/3";
		c2.CardInit(name,id,description,damage,element,ability,skill,path);     array.Add(id,c2);
		// This stage's 1600 completes the doubling chain: 200 × 2 × 2 × 2 = 1600, eight times
		// stage 1 after three steps. Its damage is still the carried "1", the same as stages 1 to
		// 3.
		id="angelmon_wind_evo4";description="Grants experience to cards. 1600 experience points (+50% if same element type)";path="cards/C/Wind/angelmon_wind_evo/4";
		c3.CardInit(name,id,description,damage,element,ability,skill,path);     array.Add(id,c3);



        // This is a second set of four distinct instances for the grand cleric stages, for the
        // same reason as the angelmon set. They are declared before any values are assigned, and
        // each receives its values only at its own CardInit call.
        FCard mr0 = new FCard(); FCard mr1 = new FCard(); FCard mr2 = new FCard(); FCard mr3 = new FCard();

       // All eight scratch values are reassigned on this one line, so nothing from the angelmon
       // family leaks into this family. The damage "70", the MR ability and the skill text set
       // here are reused unchanged for stages 1 to 3. The MR folder in the path matches the
       // ability constant used.
       name = "Grand Cleric Genma Wind"; description = "Highest order of Clerics, and destroyer of all that is evil that crosses her path."; damage = "70"; id = "grand_cleric_wind_evo1"; element = FCard.WIND; ability = FCard.MR; skill = "Holy Smite, Medium + Large, Awakens with another wind card."; path = "cards/MR/Wind/grand_cleric_wind/1";
        mr0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mr0);
        // As with the angelmon stages, only the id and path change for stage 2, and the rest comes
        // from the stage-1 assignments. The description and skill strings are therefore shared by
        // all four stages of this family, unlike in later families, where each stage repeats its
        // own literals.
        id = "grand_cleric_wind_evo2"; path = "cards/MR/Wind/grand_cleric_wind/2";
        mr1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mr1);
        id = "grand_cleric_wind_evo3"; path = "cards/MR/Wind/grand_cleric_wind/3";
        mr2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mr2);
        // The damage rises to "80" here, after stage 3 has already been initialised with "70" and
        // before stage 4 is. The result is 70, 70, 70, 80. If this assignment were moved above the
        // stage-3 CardInit, stage 3 would also get 80.
        id = "grand_cleric_wind_evo4"; path = "cards/MR/Wind/grand_cleric_wind/4"; damage = "80";
        // This Add is the last one that reads carried-over values. From the next family on, every
        // stage line assigns all eight values itself.
        mr3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mr3);

        // From here each line sets every scratch value before its CardInit, so a family's lines
        // can be moved without picking up another family's values. This family uses ability C with
        // damage "20" at stages 1 to 3. The skill is the literal "none", which is a different
        // stored value from the angelmon cards' skill.
        FCard r0 = new FCard(); name = "Clumsy Monai"; id = "clumsy_monai_evo1"; description = "Clumsy girl in a big city, bringing disaster everywhere she goes."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/clumsy_monai/1";
        r0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, r0);
        // Every card gets a freshly named local. C# does not allow two locals with the same name
        // in one method scope, so a new card needs a name not used anywhere in this constructor,
        // even though each variable is only used for one CardInit and one Add.
        FCard r1 = new FCard(); name = "Clumsy Monai"; id = "clumsy_monai_evo2"; description = "Clumsy girl in a big city, bringing disaster everywhere she goes."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/clumsy_monai/2";
        r1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, r1);
        FCard r2 = new FCard(); name = "Clumsy Monai"; id = "clumsy_monai_evo3"; description = "Clumsy girl in a big city, bringing disaster everywhere she goes."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/clumsy_monai/3";
        r2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, r2);
        // Stage 4 adds 10 to the family's base damage: "20" becomes "30". Damage is a string, so
        // the +10 is typed by hand on each final stage rather than calculated.
        FCard r3 = new FCard(); name = "Clumsy Monai"; id = "clumsy_monai_evo4"; description = "Clumsy girl in a big city, bringing disaster everywhere she goes."; damage = "30"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/clumsy_monai/4";
        r3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, r3);

        // This is the second C family, with the same numbers as the one above: 20, 20, 20, 30 and
        // skill "none". The id stem grim_reaper is also the path folder, and the display name's
        // capitalisation does not affect the id.
        FCard gr0 = new FCard(); name = "Grim reaper"; id = "grim_reaper_evo1"; description = "Dark being, mysterious, only time seen is on the last breath."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/grim_reaper/1";
        gr0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, gr0);
        // Only the id suffix and the last path segment change between these stage lines. Both are
        // hand-typed literals, so grim_reaper_evo2 must be paired with cards/C/Wind/grim_reaper/2
        // by hand.
        FCard gr1 = new FCard(); name = "Grim reaper"; id = "grim_reaper_evo2"; description = "Dark being, mysterious, only time seen is on the last breath."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/grim_reaper/2";
        gr1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, gr1);
        FCard gr2 = new FCard(); name = "Grim reaper"; id = "grim_reaper_evo3"; description = "Dark being, mysterious, only time seen is on the last breath."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/grim_reaper/3";
        gr2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, gr2);
        FCard gr3 = new FCard(); name = "Grim reaper"; id = "grim_reaper_evo4"; description = "Dark being, mysterious, only time seen is on the last breath."; damage = "30"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/grim_reaper/4";
        gr3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, gr3);

        // This is the third C family, again with 20 × 3 then 30. The stage number appears twice on
        // each line: as the _evoN suffix of the id and as the final path segment. Changing one
        // without the other leaves an entry whose id and path name different stages.
        FCard mi0 = new FCard(); name = "Mitsuko"; id = "mitsuko_evo1"; description = "Independent school girl that stays out of trouble, as soon as she gets angry, it will be wise to stay out of her path."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/mitsuko/1";
        mi0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mi0);
        FCard mi1 = new FCard(); name = "Mitsuko"; id = "mitsuko_evo2"; description = "Independent school girl that stays out of trouble, as soon as she gets angry, it will be wise to stay out of her path."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/mitsuko/2";
        mi1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mi1);
        FCard mi2 = new FCard(); name = "Mitsuko"; id = "mitsuko_evo3"; description = "Independent school girl that stays out of trouble, as soon as she gets angry, it will be wise to stay out of her path."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/mitsuko/3";
        mi2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mi2);
        // Final C stage: 20 + 10 = 30, the same step as every other C family from here through the
        // sixth.
        FCard mi3 = new FCard(); name = "Mitsuko"; id = "mitsuko_evo4"; description = "Independent school girl that stays out of trouble, as soon as she gets angry, it will be wise to stay out of her path."; damage = "30"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/mitsuko/4";
        mi3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mi3);

        // This is the fourth C family. Its description literal is repeated in full on all four
        // lines, so any text change has to be made four times; no stage reads the previous stage's
        // text.
        FCard pe0 = new FCard(); name = "Pegasus"; id = "pegasus_evo1"; description = "Pegasus is a majestic and elegant creature, and are often used as war steeds."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/pegasus/1";
        pe0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, pe0);
        FCard pe1 = new FCard(); name = "Pegasus"; id = "pegasus_evo2"; description = "Pegasus is a majestic and elegant creature, and are often used as war steeds."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/pegasus/2";
        pe1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, pe1);
        FCard pe2 = new FCard(); name = "Pegasus"; id = "pegasus_evo3"; description = "Pegasus is a majestic and elegant creature, and are often used as war steeds."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/pegasus/3";
        pe2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, pe2);
        // The final stage changes only its damage ("30"), id and path segment compared with the
        // three lines above it.
        FCard pe3 = new FCard(); name = "Pegasus"; id = "pegasus_evo4"; description = "Pegasus is a majestic and elegant creature, and are often used as war steeds."; damage = "30"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/pegasus/4";
        pe3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, pe3);

        // This is the fifth and sixth-to-last C family: angelmon, clumsy monai, grim reaper,
        // mitsuko, pegasus and wendy are the six families here that use FCard.C, giving 24 C
        // entries. Apart from angelmon, all of them follow the 20, 20, 20, 30 damage pattern with
        // skill "none".
        FCard we0 = new FCard(); name = "Wendy"; id = "wendy_evo1"; description = "Photographer that is known to capture the souls of her enemies with her camera."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/wendy/1";
        we0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, we0);
        FCard we1 = new FCard(); name = "Wendy"; id = "wendy_evo2"; description = "Photographer that is known to capture the souls of her enemies with her camera."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/wendy/2";
        we1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, we1);
        FCard we2 = new FCard(); name = "Wendy"; id = "wendy_evo3"; description = "Photographer that is known to capture the souls of her enemies with her camera."; damage = "20"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/wendy/3";
        we2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, we2);
        // Stage 4 again adds 10 to the base (20 → 30). This is the last card here built with
        // ability C.
        FCard we3 = new FCard(); name = "Wendy"; id = "wendy_evo4"; description = "Photographer that is known to capture the souls of her enemies with her camera."; damage = "30"; element = FCard.WIND; ability = FCard.C; skill = "none"; path = "cards/C/Wind/wendy/4";
        we3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, we3);

        // This is the first UC family. The tier's base damage is "30", and stage 4 is "40", so UC
        // sits one step of 10 above C. The path folder changes to UC to match the ability
        // constant, and the family carries a named skill instead of "none".
        FCard ar0 = new FCard(); name = "Air elemental"; id = "air_elemental_evo1"; description = "Glides through the air like the wind. Very mysterious and fast."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Elemental Tundra, Small, Awakens with another Wind Card."; path = "cards/UC/Wind/air_elemental/1";
        ar0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ar0);
        FCard ar1 = new FCard(); name = "Air elemental"; id = "air_elemental_evo2"; description = "Glides through the air like the wind. Very mysterious and fast."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Elemental Tundra, Small, Awakens with another Wind Card."; path = "cards/UC/Wind/air_elemental/2";
        ar1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ar1);
        FCard ar2 = new FCard(); name = "Air elemental"; id = "air_elemental_evo3"; description = "Glides through the air like the wind. Very mysterious and fast."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Elemental Tundra, Small, Awakens with another Wind Card."; path = "cards/UC/Wind/air_elemental/3";
        ar2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ar2);
        // Worked through: stages 1 to 3 store "30" and this stage stores "40", 10 above the base,
        // like the C stage-4 step.
        FCard ar3 = new FCard(); name = "Air elemental"; id = "air_elemental_evo4"; description = "Glides through the air like the wind. Very mysterious and fast."; damage = "40"; element = FCard.WIND; ability = FCard.UC; skill = "Elemental Tundra, Small, Awakens with another Wind Card."; path = "cards/UC/Wind/air_elemental/4";
        ar3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ar3);

        // This is the second UC family, with the same 30, 30, 30, 40 numbers and a named skill.
        // The id stem cyclone and the path folder cyclone are the same string here.
        FCard cy0 = new FCard(); name = "Cyclone"; id = "cyclone_evo1"; description = "Untamed beast, that holds the power of a cyclone within, and could destroy cities once awakened."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Eye of the Storm, Small, Awaken with another Wind Card."; path = "cards/UC/Wind/cyclone/1";
        cy0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, cy0);
        FCard cy1 = new FCard(); name = "Cyclone"; id = "cyclone_evo2"; description = "Untamed beast, that holds the power of a cyclone within, and could destroy cities once awakened."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Eye of the Storm, Small, Awaken with another Wind Card."; path = "cards/UC/Wind/cyclone/2";
        cy1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, cy1);
        FCard cy2 = new FCard(); name = "Cyclone"; id = "cyclone_evo3"; description = "Untamed beast, that holds the power of a cyclone within, and could destroy cities once awakened."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Eye of the Storm, Small, Awaken with another Wind Card."; path = "cards/UC/Wind/cyclone/3";
        cy2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, cy2);
        // The final cyclone stage stores "40", keeping the UC pattern.
        FCard cy3 = new FCard(); name = "Cyclone"; id = "cyclone_evo4"; description = "Untamed beast, that holds the power of a cyclone within, and could destroy cities once awakened."; damage = "40"; element = FCard.WIND; ability = FCard.UC; skill = "Eye of the Storm, Small, Awaken with another Wind Card."; path = "cards/UC/Wind/cyclone/4";
        cy3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, cy3);

        // This is a UC family whose skill is "none", so whether a card has a skill does not depend
        // on its ability tier. Two of the five UC families (this one and sand tribe) use "none".
        // Each stage line carries its own description literal, so stages of one family can hold
        // different text.
        FCard ma0 = new FCard(); name = "Maiden Elf"; id = "maiden_elf_evo1"; description = "Carer of the forest, power of the forest comes to those who she befriends."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "none"; path = "cards/UC/Wind/maiden_elf/1";
        ma0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ma0);
        FCard ma1 = new FCard(); name = "Maiden Elf"; id = "maiden_elf_evo2"; description = "Carer of the forest, the magic of the woodlands protects anyone she befriends."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "none"; path = "cards/UC/Wind/maiden_elf/2";
        ma1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ma1);
        FCard ma2 = new FCard(); name = "Maiden Elf"; id = "maiden_elf_evo3"; description = "Carer of the forest, the magic of the woodlands protects anyone she befriends."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "none"; path = "cards/UC/Wind/maiden_elf/3";
        ma2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ma2);
        // The UC final-stage damage is again 30 + 10 = 40.
        FCard ma3 = new FCard(); name = "Maiden Elf"; id = "maiden_elf_evo4"; description = "Carer of the forest, the magic of the woodlands protects anyone she befriends."; damage = "40"; element = FCard.WIND; ability = FCard.UC; skill = "none"; path = "cards/UC/Wind/maiden_elf/4";
        ma3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ma3);

        // The id stem and path folder are both mary_poppin, while the display name is "Poppins".
        // Lookups through the dictionary need the id string exactly as written here, not the name.
        FCard mp0 = new FCard(); name = "Poppins"; id = "mary_poppin_evo1"; description = "Travels the world with her magical umbrella, very friendly and loves company of others."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Helping hand, small, awaken with a wind card"; path = "cards/UC/Wind/mary_poppin/1";
        mp0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, mp0);
        FCard mp1 = new FCard(); name = "Poppins"; id = "mary_poppin_evo2"; description = "Travels the word with her magical umbrella, very friendly and loves company of others."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Helping Hand, Small, Awaken with another Wind Card."; path = "cards/UC/Wind/mary_poppin/2";
        mp1.CardInit(name, id, description, damage, element,ability, skill, path); array.Add(id, mp1);
        FCard mp2 = new FCard(); name = "Poppins"; id = "mary_poppin_evo3"; description = "Travels the word with her magical umbrella, very friendly and loves company of others."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "Helping Hand, Small, Awaken with another Wind Card."; path = "cards/UC/Wind/mary_poppin/3";
        mp2.CardInit(name, id, description, damage, element,ability, skill, path); array.Add(id, mp2);
        // The final stage stores damage "40"; the skill and description are repeated verbatim
        // rather than inherited from the earlier stages.
        FCard mp3 = new FCard(); name = "Poppins"; id = "mary_poppin_evo4"; description = "Travels the word with her magical umbrella, very friendly and loves company of others."; damage = "40"; element = FCard.WIND; ability = FCard.UC; skill = "Helping Hand, Small, Awaken with another Wind Card."; path = "cards/UC/Wind/mary_poppin/4";
        mp3.CardInit(name, id, description, damage, element,ability, skill, path); array.Add(id, mp3);

        // This is the fifth and last UC family (air elemental, cyclone, maiden elf, mary_poppin,
        // sand tribe), giving 20 UC entries. Damage follows 30, 30, 30, 40, and the skill is
        // "none".
        FCard st0 = new FCard(); name = "Sand Tribe"; id = "sand_tribe_evo1"; description = "Posses the ability to manipulate the element of earth, for defensive and offensive purposes."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "none"; path = "cards/UC/Wind/sand_tribe/1";
        st0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, st0);
        FCard st1 = new FCard(); name = "Sand Tribe"; id = "sand_tribe_evo2"; description = "Posses the ability to manipulate the element of earth, for defensive and offensive purposes."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "none"; path = "cards/UC/Wind/sand_tribe/2";
        st1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, st1);
        FCard st2 = new FCard(); name = "Sand Tribe"; id = "sand_tribe_evo3"; description = "Posses the ability to manipulate the element of earth, for defensive and offensive purposes."; damage = "30"; element = FCard.WIND; ability = FCard.UC; skill = "none"; path = "cards/UC/Wind/sand_tribe/3";
        st2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, st2);
        FCard st3 = new FCard(); name = "Sand Tribe"; id = "sand_tribe_evo4"; description = "Posses the ability to manipulate the element of earth, for defensive and offensive purposes."; damage = "40"; element = FCard.WIND; ability = FCard.UC; skill = "none"; path = "cards/UC/Wind/sand_tribe/4";
        st3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, st3);

        // This is the first R family. The tier's base damage rises to "40", with "50" at stage 4,
        // and the path folder is R to match FCard.R. So far the base damage climbs by 10 per tier:
        // C 20, UC 30, R 40.
        FCard rr0 = new FCard(); name = "Amazon"; id = "amazon_evo1"; description = "Guardian of the animals and forests, controls the peace between man and animals, hunters beware, once the power of the animals is released, there is no stopping them."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Beast Call, Small, Awakens with another Wind Card."; path = "cards/R/Wind/amazon/1";
        rr0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, rr0);
        FCard rr1 = new FCard(); name = "Amazon"; id = "amazon_evo2"; description = "Guardian of the animals and forests, controls the peace between man and animals, hunters beware, once the power of the animals is released, there is no stopping them."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Beast Call, Small, Awakens with another Wind Card."; path = "cards/R/Wind/amazon/2";
        rr1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, rr1);
        FCard rr2 = new FCard(); name = "Amazon"; id = "amazon_evo3"; description = "Guardian of the animals and forests, controls the peace between man and animals, hunters beware, once the power of the animals is released, there is no stopping them."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Beast Call, Small, Awakens with another Wind Card."; path = "cards/R/Wind/amazon/3";
        rr2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, rr2);
        // Stage 4: 40 + 10 = 50.
        FCard rr3 = new FCard(); name = "Amazon"; id = "amazon_evo4"; description = "Guardian of the animals and forests, controls the peace between man and animals, hunters beware, once the power of the animals is released, there is no stopping them."; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Beast Call, Small, Awakens with another Wind Card."; path = "cards/R/Wind/amazon/4";
        rr3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, rr3);

        // This is the second R family, with damage 40, 40, 40, 50. Its id stem angel is a separate
        // key from the earlier angelmon_wind stem; each id is added as a whole string.
        FCard ro0 = new FCard(); name = "Angel"; id = "angel_evo1"; description = "Angel that comes to those in need, comforts and protects the needy, or destroys armies with the flap of his wings."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Cry for Help, Small, Awaken with another Wind Card."; path = "cards/R/Wind/angel/1";
        ro0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ro0);
        FCard ro1 = new FCard(); name = "Angel"; id = "angel_evo2"; description = "Angel that comes to those in need, comforts and protects the needy, or destroys armies with the flap of his wings."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Cry for Help, Small, Awaken with another Wind Card."; path = "cards/R/Wind/angel/2";
        ro1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ro1);
        FCard ro2 = new FCard(); name = "Angel"; id = "angel_evo3"; description = "Angel that comes to those in need, comforts and protects the needy, or destroys armies with the flap of his wings."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Cry for Help, Small, Awaken with another Wind Card."; path = "cards/R/Wind/angel/3";
        ro2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ro2);
        // The final stage keeps the R numbers: base "40", this stage "50".
        FCard ro3 = new FCard(); name = "Angel"; id = "angel_evo4"; description = "Angel that comes to those in need, comforts and protects the needy, or destroys armies with the flap of his wings."; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Cry for Help, Small, Awaken with another Wind Card."; path = "cards/R/Wind/angel/4";
        ro3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ro3);

        // This is the third R family, with the same damage pattern and a Small skill. The
        // description literal contains a double space, which is stored exactly as typed in every
        // stage.
        FCard ams0 = new FCard(); name = "Anubis"; id = "anubis_evo1"; description = "Powerful god worshiped by the Egyptians,  at the time of the pharaohs."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Egyptian God, Small, Awakens with another Wind Card."; path = "cards/R/Wind/anubis/1";
        ams0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ams0);
        FCard ams1 = new FCard(); name = "Anubis"; id = "anubis_evo2"; description = "Powerful god worshiped by the Egyptians,  at the time of the pharaohs."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Egyptian God, Small, Awakens with another Wind Card."; path = "cards/R/Wind/anubis/2";
        ams1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ams1);
        FCard ams2 = new FCard(); name = "Anubis"; id = "anubis_evo3"; description = "Powerful god worshiped by the Egyptians,  at the time of the pharaohs."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Egyptian God, Small, Awakens with another Wind Card."; path = "cards/R/Wind/anubis/3";
        ams2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ams2);
        FCard ams3 = new FCard(); name = "Anubis"; id = "anubis_evo4"; description = "Powerful god worshiped by the Egyptians,  at the time of the pharaohs."; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Egyptian God, Small, Awakens with another Wind Card."; path = "cards/R/Wind/anubis/4";
        ams3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ams3);

        // This is the fourth R family: 40, 40, 40, 50. The name, id stem elegant_chou and folder
        // elegant_chou are all literals on each line.
        FCard ecc0 = new FCard(); name = "Elegant Chou"; id = "elegant_chou_evo1"; description = "Chou got the name elegant Chou from her speed and agility. She is tiny but fast."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Elegant Charm, Small, Awakens with another Wind Card."; path = "cards/R/Wind/elegant_chou/1";
        ecc0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ecc0);
        FCard ecc1 = new FCard(); name = "Elegant Chou"; id = "elegant_chou_evo2"; description = "Chou got the name elegant Chou from her speed and agility. She is tiny but fast."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Elegant Charm, Small, Awakens with another Wind Card."; path = "cards/R/Wind/elegant_chou/2";
        ecc1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ecc1);
        FCard ecc2 = new FCard(); name = "Elegant Chou"; id = "elegant_chou_evo3"; description = "Chou got the name elegant Chou from her speed and agility. She is tiny but fast."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Elegant Charm, Small, Awakens with another Wind Card."; path = "cards/R/Wind/elegant_chou/3";
        ecc2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ecc2);
        // The stage-4 damage is "50"; nothing else in the line differs from stage 3 except the id
        // suffix and path segment.
        FCard ecc3 = new FCard(); name = "Elegant Chou"; id = "elegant_chou_evo4"; description = "Chou got the name elegant Chou from her speed and agility. She is tiny but fast."; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Elegant Charm, Small, Awakens with another Wind Card."; path = "cards/R/Wind/elegant_chou/4";
        ecc3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ecc3);

        // This is the fifth R family, with the usual 40 then 50 pattern. Each line reassigns the
        // element to WIND even though it already holds that value, which keeps every line
        // independent of the one before it.
        FCard matria0 = new FCard(); name = "Matriarch Demon"; id = "matriarch_demon_evo1"; description = "Queen of the demons, protected by evil, whom ever sees the queen, is said to get unlimited amount of power."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Demon Storm, Small, Awakens with another Wind Card."; path = "cards/R/Wind/matriarch_demon/1";
        matria0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, matria0);
        FCard matria1 = new FCard(); name = "Matriarch Demon"; id = "matriarch_demon_evo2"; description = "Queen of the demons, protected by evil, whom ever sees the queen, is said to get unlimited amount of power."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Demon Storm, Small, Awakens with another Wind Card."; path = "cards/R/Wind/matriarch_demon/2";
        matria1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, matria1);
        FCard matria2 = new FCard(); name = "Matriarch Demon"; id = "matriarch_demon_evo3"; description = "Queen of the demons, protected by evil, whom ever sees the queen, is said to get unlimited amount of power."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Demon Storm, Small, Awakens with another Wind Card."; path = "cards/R/Wind/matriarch_demon/3";
        matria2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, matria2);
        FCard matria3 = new FCard(); name = "Matriarch Demon"; id = "matriarch_demon_evo4"; description = "Queen of the demons, protected by evil, whom ever sees the queen, is said to get unlimited amount of power."; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Demon Storm, Small, Awakens with another Wind Card."; path = "cards/R/Wind/matriarch_demon/4";
        matria3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, matria3);

        // This is the sixth R family: damage 40 × 3 then 50, with a Small skill.
        FCard rs0 = new FCard(); name = "Siren"; id = "siren_evo1"; description = "Lives by the sea,having among the loudest of screams known to man. They use this to scare off attackers."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Ocean Cry, Small, Awakens with another Wind Card."; path = "cards/R/Wind/siren/1";
        rs0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, rs0);
        FCard rs1 = new FCard(); name = "Siren"; id = "siren_evo2"; description = "Lives by the sea,having among the loudest of screams known to man. They use this to scare off attackers."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Ocean Cry, Small, Awakens with another Wind Card."; path = "cards/R/Wind/siren/2";
        rs1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, rs1);
        FCard rs2 = new FCard(); name = "Siren"; id = "siren_evo3"; description = "Lives by the sea,having among the loudest of screams known to man. They use this to scare off attackers."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Ocean Cry, Small, Awakens with another Wind Card."; path = "cards/R/Wind/siren/3";
        rs2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, rs2);
        // Final stage: "50", the R tier's step of 10 over "40".
        FCard rs3 = new FCard(); name = "Siren"; id = "siren_evo4"; description = "Lives by the sea,having among the loudest of screams known to man. They use this to scare off attackers."; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Ocean Cry, Small, Awakens with another Wind Card."; path = "cards/R/Wind/siren/4";
        rs3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, rs3);

        // This is the seventh R family, with the same numbers. The description is stored exactly
        // as typed, trailing characters included, on each of the four lines.
        FCard toshi0 = new FCard(); name = "Toshiko"; id = "toshiko_evo1"; description = "This woman has been known for her intelligence and out smarts anyone in combat, being able to predict moves, before they are made. "; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Intelligent Burst, Small, Awakens with another Wind Card."; path = "cards/R/Wind/toshiko/1";
        toshi0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, toshi0);
        FCard toshi1 = new FCard(); name = "Toshiko"; id = "toshiko_evo2"; description = "This woman has been known for her intelligence and out smarts anyone in combat, being able to predict moves, before they are made. "; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Intelligent Burst, Small, Awakens with another Wind Card."; path = "cards/R/Wind/toshiko/2";
        toshi1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, toshi1);
        FCard toshi2 = new FCard(); name = "Toshiko"; id = "toshiko_evo3"; description = "This woman has been known for her intelligence and out smarts anyone in combat, being able to predict moves, before they are made. "; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Intelligent Burst, Small, Awakens with another Wind Card."; path = "cards/R/Wind/toshiko/3";
        toshi2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, toshi2);
        FCard toshi3 = new FCard(); name = "Toshiko"; id = "toshiko_evo4"; description = "This woman has been known for her intelligence and out smarts anyone in combat, being able to predict moves, before they are made. "; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Intelligent Burst, Small, Awakens with another Wind Card."; path = "cards/R/Wind/toshiko/4";
        toshi3.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, toshi3);

        // This is the eighth R family. Unlike the R families above, its skill text names Medium,
        // which shows that the skill string is free text not tied to tier. The variable names dsd
        // and dst0 to dst2 only need to be unique within this method.
        FCard dsd = new FCard(); name = "Valkyrie Halley"; id = "valkyrie_halley_evo1"; description = "Samurai warrior quick, agile and dangerous."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Way of the Warrior, Medium, Awakens with another Wind Card."; path = "cards/R/Wind/valkyrie_halley/1";
        dsd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dsd);
        FCard dst0 = new FCard(); name = "Valkyrie Halley"; id = "valkyrie_halley_evo2"; description = "Samurai warrior quick, agile and dangerous."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Way of the Warrior, Medium, Awakens with another Wind Card."; path = "cards/R/Wind/valkyrie_halley/2";
        dst0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dst0);
        FCard dst1 = new FCard(); name = "Valkyrie Halley"; id = "valkyrie_halley_evo3"; description = "Samurai warrior quick, agile and dangerous."; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Way of the Warrior, Medium, Awakens with another Wind Card."; path = "cards/R/Wind/valkyrie_halley/3";
        dst1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dst1);
        // The stage-4 damage is 50, completing 40, 40, 40, 50.
        FCard dst2 = new FCard(); name = "Valkyrie Halley"; id = "valkyrie_halley_evo4"; description = "Samurai warrior quick, agile and dangerous."; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Way of the Warrior, Medium, Awakens with another Wind Card."; path = "cards/R/Wind/valkyrie_halley/4";
        dst2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dst2);

        // This is the first HR family. The base damage rises to "50" with "60" at stage 4, and the
        // path folder switches to HR. So the tier ladder so far is C 20, UC 30, R 40, HR 50, each
        // tier +10.
        FCard sdf = new FCard(); name = "Assassin Saki"; id = "assassin_saki_evo1"; description = "Stealthy and dangerous, trained among the best school of assassins."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Way of the Warrior, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/assassin_saki/1";
        sdf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdf);
        FCard sdf0 = new FCard(); name = "Assassin Saki"; id = "assassin_saki_evo2"; description = "Stealthy and dangerous, trained among the best school of assassins."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Way of the Warrior, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/assassin_saki/2";
        sdf0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdf0);
        FCard sdf1 = new FCard(); name = "Assassin Saki"; id = "assassin_saki_evo3"; description = "Stealthy and dangerous, trained among the best school of assassins."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Way of the Warrior, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/assassin_saki/3";
        sdf1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdf1);
        // Worked for HR: 50 + 10 = 60 on the final stage.
        FCard sdf2 = new FCard(); name = "Assassin Saki"; id = "assassin_saki_evo4"; description = "Stealthy and dangerous, trained among the best school of assassins."; damage = "60"; element = FCard.WIND; ability = FCard.HR; skill = "Way of the Warrior, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/assassin_saki/4";
        sdf2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdf2);

        // This is the second HR family: 50, 50, 50, 60, with a Medium skill. The id stem
        // eternity_periculum matches its path folder.
        FCard vb = new FCard(); name = "Eternity Periculum"; id = "eternity_periculum_evo1"; description = "Evil Witch that controls an army of undead soldiers."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Burning Cauldron, Medium, Awaken with another Wind Card."; path = "cards/HR/Wind/eternity_periculum/1";
        vb.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, vb);
        FCard vb0 = new FCard(); name = "Eternity Periculum"; id = "eternity_periculum_evo2"; description = "Evil Witch that controls an army of undead soldiers."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Burning Cauldron, Medium, Awaken with another Wind Card."; path = "cards/HR/Wind/eternity_periculum/2";
        vb0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, vb0);
        FCard vb1 = new FCard(); name = "Eternity Periculum"; id = "eternity_periculum_evo3"; description = "Evil Witch that controls an army of undead soldiers."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Burning Cauldron, Medium, Awaken with another Wind Card."; path = "cards/HR/Wind/eternity_periculum/3";
        vb1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, vb1);
        // The final stage stores "60".
        FCard vb2 = new FCard(); name = "Eternity Periculum"; id = "eternity_periculum_evo4"; description = "Evil Witch that controls an army of undead soldiers."; damage = "60"; element = FCard.WIND; ability = FCard.HR; skill = "Burning Cauldron, Medium, Awaken with another Wind Card."; path = "cards/HR/Wind/eternity_periculum/4";
        vb2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, vb2);

        // This is the third HR family, with the same damage values. Its four locals (gfd, xasdf,
        // xsdf, xsfg) are separate variables, each holding a distinct FCard.
        FCard gfd = new FCard(); name = "Hawk Eye"; id = "hawk_eye_evo1"; description = "Half man, half hawk, sees everything and has the instincts of a predator."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Claw Slash, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/hawk_eye/1";
        gfd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, gfd);
        FCard xasdf = new FCard(); name = "Hawk Eye"; id = "hawk_eye_evo2"; description = "Half man, half hawk, sees everything and has the instincts of a predator."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Claw Slash, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/hawk_eye/2";
        xasdf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, xasdf);
        FCard xsdf = new FCard(); name = "Hawk Eye"; id = "hawk_eye_evo3"; description = "Half man, half hawk, sees everything and has the instincts of a predator."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Claw Slash, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/hawk_eye/3";
        xsdf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, xsdf);
        // Stage 4 damage is "60", again the HR base plus 10.
        FCard xsfg = new FCard(); name = "Hawk Eye"; id = "hawk_eye_evo4"; description = "Half man, half hawk, sees everything and has the instincts of a predator."; damage = "60"; element = FCard.WIND; ability = FCard.HR; skill = "Claw Slash, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/hawk_eye/4";
        xsfg.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, xsfg);

        // This is the fourth HR family: 50 × 3 then 60, with stage-specific ids kaze_evo1 to
        // kaze_evo4.
        FCard dsf = new FCard(); name = "Kaze"; id = "kaze_evo1"; description = "Spends her days on a Lilly pad singing, her voice can put the toughest of warriors to sleep."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Songs of Praise, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/kaze/1";
        dsf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dsf);
        FCard giw = new FCard(); name = "Kaze"; id = "kaze_evo2"; description = "Spends her days on a Lilly pad singing, her voice can put the toughest of warriors to sleep."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Songs of Praise, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/kaze/2";
        giw.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, giw);
        FCard giw0 = new FCard(); name = "Kaze"; id = "kaze_evo3"; description = "Spends her days on a Lilly pad singing, her voice can put the toughest of warriors to sleep."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Songs of Praise, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/kaze/3";
        giw0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, giw0);
        FCard giw1 = new FCard(); name = "Kaze"; id = "kaze_evo4"; description = "Spends her days on a Lilly pad singing, her voice can put the toughest of warriors to sleep."; damage = "60"; element = FCard.WIND; ability = FCard.HR; skill = "Songs of Praise, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/kaze/4";
        giw1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, giw1);

        // This is the fifth HR family, with the usual HR numbers. The description strings are long
        // literals repeated in full on each stage line.
        FCard gff = new FCard(); name = "Lycan"; id = "lycan_evo1"; description = "This creature travels in the night light, hunting and protecting its home has the power of 20 men, stay out of the forest at night if you want to live."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Dark Wolves, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/lycan/1";
        gff.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, gff);
        FCard tof = new FCard(); name = "Lycan"; id = "lycan_evo2"; description = "This creature travels in the night light, hunting and protecting its home has the power of 20 men, stay out of the forest at night if you want to live."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Dark Wolves, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/lycan/2";
        tof.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, tof);
        FCard sfd = new FCard(); name = "Lycan"; id = "lycan_evo3"; description = "This creature travels in the night light, hunting and protecting its home has the power of 20 men, stay out of the forest at night if you want to live."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Dark Wolves, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/lycan/3";
        sfd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sfd);
        // The final stage is "60"; the earlier three hold "50".
        FCard lcf = new FCard(); name = "Lycan"; id = "lycan_evo4"; description = "This creature travels in the night light, hunting and protecting its home has the power of 20 men, stay out of the forest at night if you want to live."; damage = "60"; element = FCard.WIND; ability = FCard.HR; skill = "Dark Wolves, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/lycan/4";
        lcf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, lcf);

        // This is the sixth and last HR family (assassin saki, eternity periculum, hawk eye, kaze,
        // lycan and this one), giving 24 HR entries. Damage is 50, 50, 50, 60.
        FCard ndf = new FCard(); name = "Nemesis"; id = "nemesis_evo1"; description = "Evil warlord feasts on the blood on his enemies."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Dripping Blood, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/nemesis/1";
        ndf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ndf);
        FCard dfg = new FCard(); name = "Nemesis"; id = "nemesis_evo2"; description = "Dripping Blood, Medium, Awakens with another Wind Card."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Dripping blood, medium + large, awakens with one wind card."; path = "cards/HR/Wind/nemesis/2";
        dfg.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dfg);
        FCard gfds = new FCard(); name = "Nemesis"; id = "nemesis_evo3"; description = "Evil warlord feasts on the blood on his enemies."; damage = "50"; element = FCard.WIND; ability = FCard.HR; skill = "Dripping Blood, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/nemesis/3";
        gfds.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, gfds);
        // This is the last HR card; the stage-4 value "60" follows the same +10 step.
        FCard fgd = new FCard(); name = "Nemesis"; id = "nemesis_evo4"; description = "Evil warlord feasts on the blood on his enemies."; damage = "60"; element = FCard.WIND; ability = FCard.HR; skill = "Dripping Blood, Medium, Awakens with another Wind Card."; path = "cards/HR/Wind/nemesis/4";
        fgd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fgd);

        // This is the first SR family. The base damage rises to "60" with "70" at stage 4, and the
        // path folder is SR. The id stem is godess_athena in both the id and the path folder, so
        // dictionary lookups must use that exact spelling and not the display name.
        FCard df = new FCard(); name = "Goddess Athena"; id = "godess_athena_evo1"; description = "Great Olympian goddess of the wise counsel, war and defence."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Battle Call, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/godess_athena/1";
        df.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, df);
        FCard fd = new FCard(); name = "Goddess Athena"; id = "godess_athena_evo2"; description = "Great Olympian goddess of the wise counsel, war and defence."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Battle Call, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/godess_athena/2";
        fd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fd);
        FCard dddddd = new FCard(); name = "Goddess Athena"; id = "godess_athena_evo3"; description = "Great Olympian goddess of the wise counsel, war and defence."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Battle Call, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/godess_athena/3";
        dddddd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dddddd);
        // Worked for SR: 60 + 10 = 70.
        FCard ggd = new FCard(); name = "Goddess Athena"; id = "godess_athena_evo4"; description = "Great Olympian goddess of the wise counsel, war and defence."; damage = "70"; element = FCard.WIND; ability = FCard.SR; skill = "Battle Call, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/godess_athena/4";
        ggd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ggd);

        // This is the second SR family: 60, 60, 60, 70, with a Large skill.
        FCard dfgs = new FCard(); name = "Merlin"; id = "merlin_evo1"; description = "Powerful magician and the adviser of King Arthur."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Mystic Spell, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/merlin/1";
        dfgs.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dfgs);
        FCard ddfgs = new FCard(); name = "Merlin"; id = "merlin_evo2"; description = "Powerful magician and the adviser of King Arthur."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Mystic Spell, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/merlin/2";
        ddfgs.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ddfgs);
        FCard sdfgd = new FCard(); name = "Merlin"; id = "merlin_evo3"; description = "Powerful magician and the adviser of King Arthur."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Mystic Spell, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/merlin/3";
        sdfgd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdfgd);
        // The final stage stores "70"; the local names dfgs to dfgsd only need to differ from
        // every other local here.
        FCard dfgsd = new FCard(); name = "Merlin"; id = "merlin_evo4"; description = "Powerful magician and the adviser of King Arthur."; damage = "70"; element = FCard.WIND; ability = FCard.SR; skill = "Mystic Spell, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/merlin/4";
        dfgsd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dfgsd);

        // This is the third SR family, with the usual SR numbers. The id stem raziel matches the
        // path folder raziel.
        FCard fsd = new FCard(); name = "Raziel"; id = "raziel_evo1"; description = "Horseman that travels at night, he has inhuman powers and shoots rays of light that can disintegrate any opponent it hits."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Sanctum of Light, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/raziel/1";
        fsd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fsd);
        FCard fsd0 = new FCard(); name = "Raziel"; id = "raziel_evo2"; description = "Horseman that travels at night, he has inhuman powers and shoots rays of light that can disintegrate any opponent it hits."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Sanctum of Light, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/raziel/2";
        fsd0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fsd0);
        FCard fsd1 = new FCard(); name = "Raziel"; id = "raziel_evo3"; description = "Horseman that travels at night, he has inhuman powers and shoots rays of light that can disintegrate any opponent it hits."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Sanctum of Light, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/raziel/3";
        fsd1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fsd1);
        FCard fsd2 = new FCard(); name = "Raziel"; id = "raziel_evo4"; description = "Horseman that travels at night, he has inhuman powers and shoots rays of light that can disintegrate any opponent it hits."; damage = "70"; element = FCard.WIND; ability = FCard.SR; skill = "Sanctum of Light, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/raziel/4";
        fsd2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fsd2);

        // This is the fourth SR family. Its id stem spring_flower_akina is longer than the display
        // name. Description literals are typed separately per stage, so stages 3 and 4 can hold
        // different text from stages 1 and 2, as they do here.
        FCard sfd0 = new FCard(); name = "Spring flower Akina"; id = "spring_flower_akina_evo1"; description = "Her flute playing exploits are legendary, her music can calm the hearts of the most battle hardened warriors."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Sunny Blossom, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/spring_flower_akina/1";
        sfd0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sfd0);
        FCard sfd00 = new FCard(); name = "Spring flower Akina"; id = "spring_flower_akina_evo2"; description = "Her flute playing exploits are legendary, her music can calm the hearts of the most battle hardened warriors."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Sunny Blossom, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/spring_flower_akina/2";
        sfd00.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sfd00);
        FCard xgds = new FCard(); name = "Spring flower Akina"; id = "spring_flower_akina_evo3"; description = "Her flute playing exploits are legendary. Her music can calm the hearts of the most battle hardened warriors."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Sunny Blossom, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/spring_flower_akina/3";
        xgds.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, xgds);
        // Stage 4: 60 + 10 = 70.
        FCard qa = new FCard(); name = "Spring flower Akina"; id = "spring_flower_akina_evo4"; description = "Her flute playing exploits are legendary. Her music can calm the hearts of the most battle hardened warriors."; damage = "70"; element = FCard.WIND; ability = FCard.SR; skill = "Sunny Blossom, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/spring_flower_akina/4";
        qa.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, qa);

        // This is the fifth SR family: 60, 60, 60, 70. The description starts with a lowercase
        // letter and is stored exactly as typed.
        FCard za123 = new FCard(); name = "Twin Blade Axis"; id = "twin_blade_axis_evo1"; description = "a Samurai from an era where the will of the sword rules all. Axis was feared for his dual blades that cut through his enemies."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Twin Death, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/twin_blade_axis/1";
        za123.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, za123);
        FCard asdf0 = new FCard(); name = "Twin Blade Axis"; id = "twin_blade_axis_evo2"; description = "a Samurai from an era where the will of the sword rules all. Axis was feared for his dual blades that cut through his enemies."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Twin Death, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/twin_blade_axis/2";
        asdf0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, asdf0);
        FCard werwe = new FCard(); name = "Twin Blade Axis"; id = "twin_blade_axis_evo3"; description = "a Samurai from an era where the will of the sword rules all. Axis was feared for his dual blades that cut through his enemies."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Twin Death, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/twin_blade_axis/3";
        werwe.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, werwe);
        // The final stage stores damage "70".
        FCard fd0 = new FCard(); name = "Twin Blade Axis"; id = "twin_blade_axis_evo4"; description = "a Samurai from an era where the will of the sword rules all. Axis was feared for his dual blades that cut through his enemies."; damage = "70"; element = FCard.WIND; ability = FCard.SR; skill = "Twin Death, Large, Awakens with another Wind Card."; path = "cards/SR/Wind/twin_blade_axis/4";
        fd0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fd0);

        // This MR family follows the same numbers as grand cleric: base "70" and "80" at stage 4,
        // with the MR path folder. The tier ladder therefore runs C 20, UC 30, R 40, HR 50, SR 60,
        // MR 70, and every family except angelmon adds 10 at stage 4.
        FCard dsdf = new FCard(); name = "Bahamut"; id = "bahamut_evo1"; description = "King of the dragons the flame it breaths is like a solar flare. Bahamut’s roar makes the mountains shake and tremble."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Solar Blast, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/bahamut/1";
        dsdf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dsdf);
        FCard dsdf0 = new FCard(); name = "Bahamut"; id = "bahamut_evo2"; description = "King of the dragons, the flames he breaths is like a solar flare. Bahamut’s roar makes the mountains shake and tremble."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Solar Blast, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/bahamut/2";
        dsdf0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dsdf0);
        FCard sdsd = new FCard(); name = "Bahamut"; id = "bahamut_evo3"; description = "King of the dragons, the flames he breaths is like a solar flare. Bahamut’s roar makes the mountains shake and tremble."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Solar Blast, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/bahamut/3";
        sdsd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdsd);
        // Worked for MR: 70 + 10 = 80.
        FCard sd2e = new FCard(); name = "Bahamut"; id = "bahamut_evo4"; description = "King of the dragons, the flames he breaths is like a solar flare. Bahamut’s roar makes the mountains shake and tremble."; damage = "80"; element = FCard.WIND; ability = FCard.MR; skill = "Solar Blast, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/bahamut/4";
        sd2e.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sd2e);



        // This is the third MR family: 70, 70, 70, 80 with a Medium + Large skill. Each id is
        // unique across the whole constructor, which Add requires.
        FCard dsdfds = new FCard(); name = "Deviant Slayer"; id = "deviant_slayer_evo1"; description = "Fights alongside dragons, fighting as one, it is said that the bond between the dragon and man is so strong, that they feel the same pain."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Dragon Heart, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/deviant_slayer/1";
        dsdfds.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dsdfds);
        FCard sdfaefasd = new FCard(); name = "Deviant Slayer"; id = "deviant_slayer_evo2"; description = "Fights alongside dragons, fighting as one, it is said that the bond between the dragon and man is so strong, that they feel the same pain."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Dragon Heart, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/deviant_slayer/2";
        sdfaefasd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdfaefasd);
        FCard adfs = new FCard(); name = "Deviant Slayer"; id = "deviant_slayer_evo3"; description = "Fights alongside dragons, fighting as one, it is said that the bond between the dragon and man is so strong, that they feel the same pain."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Dragon Heart, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/deviant_slayer/3";
        adfs.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, adfs);
        // The final stage stores "80".
        FCard sdfae = new FCard(); name = "Deviant Slayer"; id = "deviant_slayer_evo4"; description = "Fights alongside dragons, fighting as one, it is said that the bond between the dragon and man is so strong, that they feel the same pain."; damage = "80"; element = FCard.WIND; ability = FCard.MR; skill = "Dragon Heart, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/deviant_slayer/4";
        sdfae.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdfae);

        // This is the fourth MR family. The id stem force_excalibur and the path folder
        // force_excalibur differ from the display name "Excalibur". The skill text names Huge as
        // its size, still as a free string.
        FCard sd2ew = new FCard(); name = "Excalibur"; id = "force_excalibur_evo1"; description = "She once was Arthur’s sword, she came to life when an evil wizard cast a spell on her, shooting gusts from the palm of her hands."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Storm Blast, Huge, Awakens with another Wind Card."; path = "cards/MR/Wind/force_excalibur/1";
        sd2ew.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sd2ew);
        FCard sdfaef = new FCard(); name = "Excalibur"; id = "force_excalibur_evo2"; description = "She once was Arthur’s sword, she came to life when an evil wizard cast a spell on her, shooting gusts from the palm of her hands."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Storm Blast, Huge, Awakens with another Wind Card."; path = "cards/MR/Wind/force_excalibur/2";
        sdfaef.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdfaef);
        FCard sdfds = new FCard(); name = "Excalibur"; id = "force_excalibur_evo3"; description = "She once was Arthur’s sword, she came to life when an evil wizard cast a spell on her, shooting gusts from the palm of her hands."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Storm Blast, Huge, Awakens with another Wind Card."; path = "cards/MR/Wind/force_excalibur/3";
        sdfds.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdfds);
        // Stage 4 damage is "80", the MR base plus 10.
        FCard vxc = new FCard(); name = "Excalibur"; id = "force_excalibur_evo4"; description = "She once was Arthur’s sword, she came to life when an evil wizard cast a spell on her, shooting gusts from the palm of her hands."; damage = "80"; element = FCard.WIND; ability = FCard.MR; skill = "Storm Blast, Huge, Awakens with another Wind Card."; path = "cards/MR/Wind/force_excalibur/4";
        vxc.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, vxc);

        // This is the fifth MR family, with the usual 70 then 80 pattern and the same skill text
        // on all four lines.
        FCard fwe = new FCard(); name = "Friava"; id = "friava_evo1"; description = "This legendary warrior is said to appear at times of need. She has fearsome sword skills and is adept at using magic to defeat foes."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Magic Slash, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/friava/1";
        fwe.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fwe);
        FCard fgd0 = new FCard(); name = "Friava"; id = "friava_evo2"; description = "This legendary warrior is said to appear at times of need. She has fearsome sword skills and is adept at using magic to defeat foes."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Magic Slash, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/friava/2";
        fgd0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fgd0);
        FCard fgd1 = new FCard(); name = "Friava"; id = "friava_evo3"; description = "This legendary warrior is said to appear at times of need. She has fearsome sword skills and is adept at using magic to defeat foes."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Magic Slash, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/friava/3";
        fgd1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fgd1);
        FCard fgd2 = new FCard(); name = "Friava"; id = "friava_evo4"; description = "This legendary warrior is said to appear at times of need. She has fearsome sword skills and is adept at using magic to defeat foes."; damage = "80"; element = FCard.WIND; ability = FCard.MR; skill = "Magic Slash, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/friava/4";
        fgd2.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, fgd2);

        // This is the sixth MR family. Its long id stem jakoozi_god_of_the_underworld appears in
        // both the id and the path folder, while the display name is only "Jakoozi".
        FCard sf = new FCard(); name = "Jakoozi"; id = "jakoozi_god_of_the_underworld_evo1"; description = "He is feared by the living and the dead, all bad souls have a dealing with this god he decides the punishment suited for the souls."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Eternal Punisher, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/jakoozi_god_of_the_underworld/1";
        sf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sf);
        FCard sf0 = new FCard(); name = "Jakoozi"; id = "jakoozi_god_of_the_underworld_evo2"; description = "He is feared by the living and the dead, all bad souls have a dealing with this god he decides the punishment suited for the souls."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Eternal Punisher, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/jakoozi_god_of_the_underworld/2";
        sf0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sf0);
        FCard sdf4 = new FCard(); name = "Jakoozi"; id = "jakoozi_god_of_the_underworld_evo3"; description = "He is feared by the living and the dead, all bad souls have a dealing with this god he decides the punishment suited for the souls."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Eternal Punisher, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/jakoozi_god_of_the_underworld/3";
        sdf4.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sdf4);
        // The final stage stores "80".
        FCard gd = new FCard(); name = "Jakoozi"; id = "jakoozi_god_of_the_underworld_evo4"; description = "He is feared by the living and the dead, all bad souls have a dealing with this god he decides the punishment suited for the souls."; damage = "80"; element = FCard.WIND; ability = FCard.MR; skill = "Eternal Punisher, Medium + Large, Awakens with another Wind Card."; path = "cards/MR/Wind/jakoozi_god_of_the_underworld/4";
        gd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, gd);

        // This is the seventh MR family: 70, 70, 70, 80, with a Huge skill. Stage 1's description
        // literal is stored as typed and is independent of the strings on the other three stages.
        FCard ersdf = new FCard(); name = "Jupiter"; id = "jupiter_evo1"; description = "TQueen of the gods. She possesses vast knowledge of battles and can lead even a small army to victory against greater odds."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Fearsome Battle, Huge, Awakens with another Wind Card."; path = "cards/MR/Wind/jupiter/1";
        ersdf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ersdf);
        FCard ersdf0 = new FCard(); name = "Jupiter"; id = "jupiter_evo2"; description = "Queen of the gods. She possesses vast knowledge of battles and can lead even a small army to victory against greater odds."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Fearsome Battle, Huge, Awakens with another Wind Card."; path = "cards/MR/Wind/jupiter/2";
        ersdf0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ersdf0);
        FCard xsdf0 = new FCard(); name = "Jupiter"; id = "jupiter_evo3"; description = "Queen of the gods. She possesses vast knowledge of battles and can lead even a small army to victory against greater odds."; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Fearsome Battle, Huge, Awakens with another Wind Card."; path = "cards/MR/Wind/jupiter/3";
        xsdf0.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, xsdf0);
        // Stage 4: 70 + 10 = 80.
        FCard xds = new FCard(); name = "Jupiter"; id = "jupiter_evo4"; description = "Queen of the gods. She possesses vast knowledge of battles and can lead even a small army to victory against greater odds."; damage = "80"; element = FCard.WIND; ability = FCard.MR; skill = "Fearsome Battle, Huge, Awakens with another Wind Card."; path = "cards/MR/Wind/jupiter/4";
        xds.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, xds);

        // This is the sixth SR family, placed after several MR families. Families are not grouped
        // by tier in this file, so the position of a family's lines in the constructor does not
        // decide its tier; only the ability value on each line does.
        FCard asdf1 = new FCard(); name = "God of Thunder"; id = "god_of_thunder_evo1"; description = "Deity of all, roaming the skies and ruling with over all that exists."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Lightning Surge, Large, Awakens with another Wind card"; path = "cards/SR/Wind/god_of_thunder/1";
        asdf1.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, asdf1);
        FCard aszsdef = new FCard(); name = "God of Thunder"; id = "god_of_thunder_evo2"; description = "Deity of all, roaming the skies and ruling with over all that exists."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Lightning Surge, Large, Awakens with another Wind card"; path = "cards/SR/Wind/god_of_thunder/2";
        aszsdef.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, aszsdef);
        FCard sasader = new FCard(); name = "God of Thunder"; id = "god_of_thunder_evo3"; description = "Deity of all, roaming the skies and ruling with over all that exists."; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Lightning Surge, Large, Awakens with another Wind card"; path = "cards/SR/Wind/god_of_thunder/3";
        sasader.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, sasader);
        // Stage 4 stores "70", the SR base "60" plus 10.
        FCard aszvcesr = new FCard(); name = "God of Thunder"; id = "god_of_thunder_evo4"; description = "Deity of all, roaming the skies and ruling with over all that exists."; damage = "70"; element = FCard.WIND; ability = FCard.SR; skill = "Lightning Surge, Large, Awakens with another Wind card"; path = "cards/SR/Wind/god_of_thunder/4";
        aszvcesr.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, aszvcesr);

        // This is the ninth R family, added after the SR and MR families. It brings the R total to
        // nine families and 36 entries, with damage 40, 40, 40, 50 and a medium skill.
        FCard dzasf = new FCard(); name = "Living Armour"; id = "living_armour_evo1"; description = "Suit of armour, protecting its Keep, brought to life by strong magic"; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Metal Spike, medium, Awakens with another Wind card"; path = "cards/R/Wind/living_armour/1";
        dzasf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dzasf);
        FCard asdve = new FCard(); name = "Living Armour"; id = "living_armour_evo2"; description = "Suit of armour, protecting its Keep, brought to life by strong magic"; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Metal Spike, medium, Awakens with another Wind card"; path = "cards/R/Wind/living_armour/2";
        asdve.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, asdve);
        FCard asdvea = new FCard(); name = "Living Armour"; id = "living_armour_evo3"; description = "Suit of armour, protecting its Keep, brought to life by strong magic"; damage = "40"; element = FCard.WIND; ability = FCard.R; skill = "Metal Spike, medium, Awakens with another Wind card"; path = "cards/R/Wind/living_armour/3";
        asdvea.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, asdvea);
        // The final stage stores "50".
        FCard aszdvf = new FCard(); name = "Living Armour"; id = "living_armour_evo4"; description = "Suit of armour, protecting its Keep, brought to life by strong magic"; damage = "50"; element = FCard.WIND; ability = FCard.R; skill = "Metal Spike, medium, Awakens with another Wind card"; path = "cards/R/Wind/living_armour/4";
        aszdvf.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, aszdvf);

        // This is the eighth and last MR family (grand cleric, bahamut, deviant slayer,
        // force_excalibur, friava, jakoozi, jupiter and this one), giving 32 MR entries. Damage is
        // 70, 70, 70, 80.
        FCard asdvec = new FCard(); name = "Woodland Fae"; id = "woodland_fae_evo1"; description = "Beautiful Fae creature, guardian of the forest with immense magical powers"; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Entangle , Medium + Large, Awakens with another Wind Card"; path = "cards/MR/Wind/woodland_fae/1";
        asdvec.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, asdvec);
        FCard zadv = new FCard(); name = "Woodland Fae"; id = "woodland_fae_evo2"; description = "Beautiful Fae creature, guardian of the forest with immense magical powers"; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Entangle , Medium + Large, Awakens with another Wind Card"; path = "cards/MR/Wind/woodland_fae/2";
        zadv.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, zadv);
        FCard aszd = new FCard(); name = "Woodland Fae"; id = "woodland_fae_evo3"; description = "Beautiful Fae creature, guardian of the forest with immense magical powers"; damage = "70"; element = FCard.WIND; ability = FCard.MR; skill = "Entangle , Medium + Large, Awakens with another Wind Card"; path = "cards/MR/Wind/woodland_fae/3";
        aszd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, aszd);
        // Stage 4 damage is "80". The local is named ad, which is still distinct from every other
        // local in the method.
        FCard ad = new FCard(); name = "Woodland Fae"; id = "woodland_fae_evo4"; description = "Beautiful Fae creature, guardian of the forest with immense magical powers"; damage = "80"; element = FCard.WIND; ability = FCard.MR; skill = "Entangle , Medium + Large, Awakens with another Wind Card"; path = "cards/MR/Wind/woodland_fae/4";
        ad.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, ad);

        // This is the seventh and last SR family (godess_athena, merlin, raziel,
        // spring_flower_akina, twin_blade_axis, god_of_thunder and this one), giving 28 SR
        // entries. Damage is 60, 60, 60, 70. Adding the tiers together: 24 C + 20 UC + 36 R + 24
        // HR + 28 SR + 32 MR = 164 entries.
        FCard dsza = new FCard(); name = "Wyvern"; id = "wyvern_evo1"; description = "Dragon like being, used by armies in war to gain the upper hand on openents"; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Fire breath, Medium + Large, Awakens with another Wind card"; path = "cards/SR/Wind/wyvern/1";
        dsza.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, dsza);
        FCard asd = new FCard(); name = "Wyvern"; id = "wyvern_evo2"; description = "Dragon like being, used by armies in war to gain the upper hand on openents"; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Fire breath, Medium + Large, Awakens with another Wind card"; path = "cards/SR/Wind/wyvern/2";
        asd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, asd);
        FCard adsv = new FCard(); name = "Wyvern"; id = "wyvern_evo3"; description = "Dragon like being, used by armies in war to gain the upper hand on openents"; damage = "60"; element = FCard.WIND; ability = FCard.SR; skill = "Fire breath, Medium + Large, Awakens with another Wind card"; path = "cards/SR/Wind/wyvern/3";
        adsv.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, adsv);
        // This last card stores damage "70". After its Add the constructor ends with all 164 Wind
        // entries in the manager's dictionary, unless an earlier Add threw.
        FCard aszfd = new FCard(); name = "Wyvern"; id = "wyvern_evo4"; description = "Dragon like being, used by armies in war to gain the upper hand on openents"; damage = "70"; element = FCard.WIND; ability = FCard.SR; skill = "Fire breath, Medium + Large, Awakens with another Wind card"; path = "cards/SR/Wind/wyvern/4";
        aszfd.CardInit(name, id, description, damage, element, ability, skill, path); array.Add(id, aszfd);

	}
}
