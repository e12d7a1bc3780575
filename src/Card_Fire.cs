/*
 * Fills a CardManager's shared card table with every Fire card, one entry per card name and
 * evolution level. The constructor takes the dictionary from cm.array_C and then repeats one
 * pattern 180 times: it sets eight reusable string locals, creates a new FCard, passes the locals
 * to CardInit in a fixed argument order, and stores the card under its id. The locals are shared
 * by all blocks, so a block that skips an assignment silently takes the value left by the block
 * before it, which makes block order matter in the places that do this. Nothing is returned; the
 * only lasting result is the entries added to the dictionary, and a repeated id stops the run with
 * an exception.
 */
using System.Collections.Generic;

//This is the proto type for Card setup.
public class Card_Fire
{
    /// <summary>
    /// Needs a CardManager whose array_C is an existing dictionary. A null cm throws at the very
    /// first statement; a null dictionary throws at the first Add, after the first angelmon card
    /// has already been built and initialised. The class declares no fields, so the Card_Fire
    /// object itself keeps nothing once the constructor ends. Callers create it only for its effect
    /// on the manager's dictionary.
    /// </summary>
    public Card_Fire(CardManager cm)
    {
        // Every card below is stored through this local, so all of them end up in whatever
        // dictionary cm.array_C returned at this point, next to any entries it already held.
        // Because the local is read once, the constructor never looks at cm again after this line.
        Dictionary<string, FCard> __C__ = cm.array_C; 
        // Declared without values. C# requires each of these to be assigned before it is first
        // read, and the first angelmon block sets all five before its CardInit call, which is what
        // allows these declarations to stay empty.
        string _name, _statValue, _desc, _imgDir;
        // Starts as the empty string, and the angelmon blocks never assign it, so all four
        // angelmon cards are built with an empty hint. The grand cleric block is the first to
        // overwrite it. From the cave imp onward, cards with no skill get the literal text "none"
        // instead, so two different values stand for "no hint" in this table.
        string _passiveHint = string.Empty;
        // Seeded with FCard.FIRE and FCard.C, the same values the first card block assigns again
        // right away. Every block in the constructor either sets _element to FCard.FIRE or
        // inherits it from the block before, so every card registered here has that element.
        string _element = FCard.FIRE;
        string _rarity = FCard.C;
        // Used both as the dictionary key and as the id argument to CardInit, so a card's stored
        // id and the key it is filed under are always the same string. _id and _imgDir are the
        // only two locals that every single block assigns; all others are skipped in at least one
        // block.
        string _id;
    
        // The four angelmon cards are created together before any of them is filled in. Later
        // families create each FCard just before its own block instead. Either way, every
        // dictionary entry holds its own new instance, and the local variables serve only to hold
        // a card while it is filled in and added.
        FCard __angelmon_fire_evo1 = new FCard();
        FCard __angelmon_fire_evo2 = new FCard();
        FCard __angelmon_fire_evo3 = new FCard();
        FCard __angelmon_fire_evo4 = new FCard();
    
    
    
        //Common fire card angelmon fire.
        _name = "Angelmon Fire";
        // The name set just above is not reassigned by the next three blocks, so all four angelmon
        // levels share it. The experience amount is plain text inside the description and doubles
        // per level: 200, 400, 800, then 1600. The "+50% if same element type" part is also text
        // only; nothing in this constructor computes an experience value.
        _desc = "Grants experience to cards. 200 experience points (+50% if same element type)";
        // Key for the first level. The other three angelmon keys differ only in the trailing
        // digit, and that same digit is the last segment of each image path.
        _id = "angelmon_fire_evo1";
        // The stat is the string "1", far below the range of 20 to 80 that every other card here
        // gets. Levels two to four never reassign _statValue, so they receive "1" as well. The
        // value is passed as text; nothing in this constructor turns it into a number.
        _statValue = "1";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        // This folder keeps the "_evo" part of the id and drops only the digit, so the id
        // "angelmon_fire_evo1" pairs with "cards/C/Fire/angelmon_fire_evo/1". The other families
        // drop the whole "_evoN" suffix instead, as grand_cleric_fire does below.
        _imgDir = "cards/C/Fire/angelmon_fire_evo/1";
        // CardInit takes name, id, description, stat, element, rarity, hint and image path in that
        // order, which is not the order the locals are assigned above; when editing, match each
        // local to its slot in this call. All eight values are read at the moment of the call, so
        // reassigning a local afterwards does not change what this card was given.
        __angelmon_fire_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        // Dictionary.Add throws ArgumentException when the key is already present. A repeated id,
        // whether it repeats one from this constructor or matches an entry already in the
        // dictionary, stops the constructor at that Add; the cards added before it remain in the
        // dictionary and the ones after it are never built.
        __C__.Add(_id, __angelmon_fire_evo1);
    
        // From here to the end of the angelmon cards only _id, _desc and _imgDir change. Name,
        // stat "1", element, rarity and the empty hint are the values left by the first block, so
        // these three blocks must stay directly after it; placing another card between them would
        // pass that card's values on instead.
        _id = "angelmon_fire_evo2";
        // Second level text: 400 points, twice the 200 stated for the first level.
        _desc = "Grants experience to cards. 400 experience points (+50% if same element type)";
        // The level digit in the path matches the digit in the id, so evo2 reads its image from
        // the folder ending in /2.
        _imgDir = "cards/C/Fire/angelmon_fire_evo/2";
        __angelmon_fire_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __angelmon_fire_evo2);
    
        // Third level: key "angelmon_fire_evo3", 800 points in the text, path ending /3. Every
        // other argument is still carried over from the first block.
        _id = "angelmon_fire_evo3";
        _desc = "Grants experience to cards. 800 experience points (+50% if same element type)";
        _imgDir = "cards/C/Fire/angelmon_fire_evo/3";
        __angelmon_fire_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __angelmon_fire_evo3);
    
        // Final angelmon level, 1600 points in the text. The grand cleric block that follows
        // assigns all eight locals, so none of the angelmon values, including the stat "1" and the
        // empty hint, carry past this card.
        _id = "angelmon_fire_evo4";
        _desc = "Grants experience to cards. 1600 experience points (+50% if same element type)";
        _imgDir = "cards/C/Fire/angelmon_fire_evo/4";
        __angelmon_fire_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        // After this Add the dictionary holds the four angelmon keys "angelmon_fire_evo1" to
        // "angelmon_fire_evo4". The four angelmon variables are not used again.
        __C__.Add(_id, __angelmon_fire_evo4);
    
        
        // As with the angelmon cards, all four grand cleric cards are allocated up front, while
        // the locals that fill them are set once, in the evo1 block below.
        FCard __grand_cleric_fire_evo1 = new FCard();
        FCard __grand_cleric_fire_evo2 = new FCard();
        FCard __grand_cleric_fire_evo3 = new FCard();
        FCard __grand_cleric_fire_evo4 = new FCard();
    
        // This block assigns every local, so nothing from the angelmon cards leaks through. It is
        // the first block to give _passiveHint real text and the first to use FCard.MR as the
        // rarity.
        _name = "Grand Cleric Genma Fire";
        _desc = "Highest order of Clerics, and destroyer of all that is evil that crosses her path.";
        // Stat "70" reaches levels one to three unchanged, because neither of the next two blocks
        // reassigns it. The fourth block raises it to "80" just before its CardInit call.
        _statValue = "70";
        _id = "grand_cleric_fire_evo1";
        _element = FCard.FIRE;
        // The image folder segment is written with the same letters as this constant's name, as in
        // "cards/MR/..." below. Every block in the constructor pairs its rarity constant with
        // folder letters matching the constant's name in this way, so a new card's path segment
        // should follow its rarity.
        _rarity = FCard.MR;
        // Hint text is stored exactly as written; nothing here splits or checks it. No later grand
        // cleric block reassigns it, so all four levels share this one string.
        _passiveHint = "Holy Smite, Medium + Large, Awakens with another fire card.";
        _imgDir = "cards/MR/Fire/grand_cleric_fire/1";
        __grand_cleric_fire_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __grand_cleric_fire_evo1);
    
        // Levels two and three change only _id and _imgDir. Description, stat "70", element,
        // rarity and hint all come from the evo1 block, so moving these blocks away from it would
        // change what they receive.
        _id = "grand_cleric_fire_evo2";
        _imgDir = "cards/MR/Fire/grand_cleric_fire/2";
        __grand_cleric_fire_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __grand_cleric_fire_evo2);
    
        // Third level: key "grand_cleric_fire_evo3", image folder ending /3, stat still "70" from
        // the first block.
        _id = "grand_cleric_fire_evo3";
        _imgDir = "cards/MR/Fire/grand_cleric_fire/3";
        __grand_cleric_fire_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __grand_cleric_fire_evo3);
    
        _id = "grand_cleric_fire_evo4";
        _imgDir = "cards/MR/Fire/grand_cleric_fire/4";
        // Set after the image path but still before CardInit, which is all that matters, since the
        // call reads the locals at that point. The three earlier cards keep the "70" they were
        // given: C# passes the string reference by value, so changing the local now does not reach
        // them.
        _statValue = "80";
        __grand_cleric_fire_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __grand_cleric_fire_evo4);
    
    
        // From this family on, each card is allocated just before its own block, keeping the
        // object, its locals and its Add together.
        FCard __cave_imp_evo1 = new FCard();
        
        // Unlike the two families above, every cave imp block assigns all eight locals, so each
        // block stands on its own and does not depend on the block before it. The repeated values
        // are written out in full even where they match the previous block.
        _name = "Cave Imp";       
        _id = "cave_imp_evo1";
        _desc = "Dwells in a dark damp caves, and barely ever comes out. Travelling through the passage of the caves, hunting small creatures that live enters its territory.";
        // Stat "20" for levels one to three; level four gets "30". That ten-point step at level
        // four is used by every family here whose stat changes between levels.
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        // Resetting the hint here is required: without it, the grand cleric hint would carry into
        // this card. "none" is an ordinary four-character string, neither null nor empty, unlike
        // the angelmon hint.
        _passiveHint = "none";
        // Path shape used throughout: "cards/", the rarity letters, "/Fire/", the family folder,
        // then the level digit. For this card that gives "cards/C/Fire/cave_imp/1".
        _imgDir = "cards/C/Fire/cave_imp/1";
        __cave_imp_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __cave_imp_evo1);
    
        // A new FCard per level, so the four cave imp entries are separate objects even though
        // most of their arguments are equal.
        FCard __cave_imp_evo2 = new FCard();
        
        _name = "Cave Imp";       
        // Level two repeats level one's values except for the key and the image folder, which both
        // carry the digit 2.
        _id = "cave_imp_evo2";
        _desc = "Dwells in a dark damp caves, and barely ever comes out. Travelling through the passage of the caves, hunting small creatures that live enters its territory.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/cave_imp/2";
        __cave_imp_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __cave_imp_evo2);
    
        FCard __cave_imp_evo3 = new FCard();
        
        _name = "Cave Imp";       
        _id = "cave_imp_evo3";
        _desc = "Dwells in a dark damp caves, and barely ever comes out. Travelling through the passage of the caves, hunting small creatures that live enters its territory.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/cave_imp/3";
        __cave_imp_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __cave_imp_evo3);
    
        FCard __cave_imp_evo4 = new FCard();
        
        _name = "Cave Imp";       
        _id = "cave_imp_evo4";
        _desc = "Dwells in a dark damp caves, and barely ever comes out. Travelling through the passage of the caves, hunting small creatures that live enters its territory.";
        // Level four differs from level three in three places: key "cave_imp_evo4", path ending
        // /4, and stat "30" in place of "20".
        _statValue = "30";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/cave_imp/4";
        __cave_imp_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __cave_imp_evo4);
    
        //Start of Fire Fairy.
        FCard __fire_fairy_evo1 = new FCard();
        
        // Fire Fairy follows the cave imp layout exactly: hint "none", stats 20, 20, 20 and 30,
        // and each block setting all eight locals.
        _name = "Fire Fairy";       
        // Ids are the folder name plus "_evo" and the level, so "fire_fairy_evo2" pairs with
        // "cards/C/Fire/fire_fairy/2".
        _id = "fire_fairy_evo1";
        _desc = "Fae creature with blade like wings, that she draws fire from to attack her opponents.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/fire_fairy/1";
        __fire_fairy_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __fire_fairy_evo1);
    
        FCard __fire_fairy_evo2 = new FCard();
        
        _name = "Fire Fairy";       
        _id = "fire_fairy_evo2";
        _desc = "Fae creature with blade like wings, that she draws fire from to attack her opponents.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/fire_fairy/2";
        __fire_fairy_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __fire_fairy_evo2);
    
        FCard __fire_fairy_evo3 = new FCard();
        
        _name = "Fire Fairy";       
        _id = "fire_fairy_evo3";
        _desc = "Fae creature with blade like wings, that she draws fire from to attack her opponents.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/fire_fairy/3";
        __fire_fairy_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __fire_fairy_evo3);
    
        FCard __fire_fairy_evo4 = new FCard();
        
        _name = "Fire Fairy";       
        _id = "fire_fairy_evo4";
        _desc = "Fae creature with blade like wings, that she draws fire from to attack her opponents.";
        // Fourth-level stat "30"; the other three fire fairy cards received "20".
        _statValue = "30";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/fire_fairy/4";
        __fire_fairy_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __fire_fairy_evo4);
    
        FCard __katsumi_evo1 = new FCard();
        
        // Katsumi uses FCard.C, hint "none" and the same 20 and 30 stat pattern as the two
        // families above.
        _name = "Katsumi";       
        _id = "katsumi_evo1";
        // The description contains runs of several spaces. It is passed as written, so whatever
        // later displays it receives those spaces too.
        _desc = "Bright, beautiful and talented, she is famous for her various talents and deceiving  arts   of assassination.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/katsumi/1";
        __katsumi_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __katsumi_evo1);
    
        FCard __katsumi_evo2 = new FCard();
        
        _name = "Katsumi";       
        _id = "katsumi_evo2";
        _desc = "Bright, beautiful and talented, she is famous for her various talents and deceiving  arts   of assassination.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/katsumi/2";
        __katsumi_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __katsumi_evo2);
    
        FCard __katsumi_evo3 = new FCard();
        
        _name = "Katsumi";       
        // The third-level key and the path digit are both 3; every other value matches the two
        // earlier katsumi blocks.
        _id = "katsumi_evo3";
        _desc = "Bright, beautiful and talented, she is famous for her various talents and deceiving  arts   of assassination.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/katsumi/3";
        __katsumi_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __katsumi_evo3);
    
        FCard __katsumi_evo4 = new FCard();
        
        _name = "Katsumi";       
        _id = "katsumi_evo4";
        _desc = "Bright, beautiful and talented, she is famous for her various talents and deceiving  arts   of assassination.";
        // The only katsumi card given "30"; the first three levels received "20".
        _statValue = "30";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/katsumi/4";
        __katsumi_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __katsumi_evo4);
    
        FCard __lava_cockatrice_evo1 = new FCard();
        
        // Another FCard.C family with hint "none". Its long description is repeated word for word
        // in all four blocks, so a change to the text has to be made in each block to keep the
        // levels alike.
        _name = "Lava Cockatrice";      
        _id = "lava_cockatrice_evo1";
        _desc = "A Mythical creature, rumoured to have a deadly stare called the death-darting eye of Cockatrice, though no one dares test the rumours in fear of not living another day to tell about it.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/lava_cockatrice/1";
        __lava_cockatrice_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lava_cockatrice_evo1);
    
        FCard __lava_cockatrice_evo2 = new FCard();
        
        _name = "Lava Cockatrice";      
        // Key "lava_cockatrice_evo2" and folder ".../lava_cockatrice/2" share the level digit, as
        // they do in every family here.
        _id = "lava_cockatrice_evo2";
        _desc = "A Mythical creature, rumoured to have a deadly stare called the death-darting eye of Cockatrice, though no one dares test the rumours in fear of not living another day to tell about it.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/lava_cockatrice/2";
        __lava_cockatrice_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lava_cockatrice_evo2);
    
        FCard __lava_cockatrice_evo3 = new FCard();
        
        _name = "Lava Cockatrice";      
        _id = "lava_cockatrice_evo3";
        _desc = "A Mythical creature, rumoured to have a deadly stare called the death-darting eye of Cockatrice, though no one dares test the rumours in fear of not living another day to tell about it.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/lava_cockatrice/3";
        __lava_cockatrice_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lava_cockatrice_evo3);
    
        FCard __lava_cockatrice_evo4 = new FCard();
        
        _name = "Lava Cockatrice";      
        _id = "lava_cockatrice_evo4";
        _desc = "A Mythical creature, rumoured to have a deadly stare called the death-darting eye of Cockatrice, though no one dares test the rumours in fear of not living another day to tell about it.";
        // Besides the key and path, level four's stat "30" is the only value that differs from
        // level three.
        _statValue = "30";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/lava_cockatrice/4";
        __lava_cockatrice_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lava_cockatrice_evo4);
    
        FCard __zombie_evo1 = new FCard();
        
        // The last family built with FCard.C. The next block switches to FCard.HR, and because it
        // reassigns _rarity itself, the two families do not depend on each other's order.
        _name = "Zombie";        
        _id = "zombie_evo1";
        _desc = "Living dead, haunting the lands, refusing to go to rest, leaving a wake of destruction where ever they go.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/zombie/1";
        __zombie_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __zombie_evo1);
    
        FCard __zombie_evo2 = new FCard();
        
        _name = "Zombie";        
        // Zombie level two repeats level one apart from the key and the folder digit.
        _id = "zombie_evo2";
        _desc = "Living dead, haunting the lands, refusing to go to rest, leaving a wake of destruction where ever they go.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/zombie/2";
        __zombie_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __zombie_evo2);
    
        FCard __zombie_evo3 = new FCard();
        
        _name = "Zombie";        
        _id = "zombie_evo3";
        _desc = "Living dead, haunting the lands, refusing to go to rest, leaving a wake of destruction where ever they go.";
        _statValue = "20";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/zombie/3";
        __zombie_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __zombie_evo3);
    
        FCard __zombie_evo4 = new FCard();
        
        _name = "Zombie";        
        _id = "zombie_evo4";
        _desc = "Living dead, haunting the lands, refusing to go to rest, leaving a wake of destruction where ever they go.";
        // Stat "30" for the top zombie level.
        _statValue = "30";
        _element = FCard.FIRE;
        _rarity = FCard.C;
        _passiveHint = "none";
        _imgDir = "cards/C/Fire/zombie/4";
        __zombie_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __zombie_evo4);
    
        FCard __abraxas_evo1 = new FCard();
        
        // First family with FCard.HR. HR families here use stats 50, 50, 50 and 60, between the C
        // families at 20 to 30 and the MR families at 70 to 80.
        _name = "Abraxas";
        _desc = "A strong and powerful warrior, fights alone, slaughtering entire armies at his king’s command.";
        _statValue = "50";
        _id = "abraxas_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        // The hint holds a skill name, a size word and an awakening condition in one free-text
        // string, repeated in all four abraxas blocks. It is stored exactly as written, spacing
        // included.
        _passiveHint = "Warriors Blast, Medium,  awakens with one fire card.";
        // HR cards read images from "cards/HR/Fire/...", here "cards/HR/Fire/abraxas/1".
        _imgDir = "cards/HR/Fire/abraxas/1";
        __abraxas_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __abraxas_evo1);
    
        FCard __abraxas_evo2 = new FCard();
        
        _name = "Abraxas";
        _desc = "A strong and powerful warrior, fights alone, slaughtering entire armies at his king’s command.";
        _statValue = "50";
        _id = "abraxas_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Warriors Blast, Medium,  awakens with one fire card.";
        _imgDir = "cards/HR/Fire/abraxas/2";
        __abraxas_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __abraxas_evo2);
    
        FCard __abraxas_evo3 = new FCard();
        
        _name = "Abraxas";
        _desc = "A strong and powerful warrior, fights alone, slaughtering entire armies at his king’s command.";
        _statValue = "50";
        _id = "abraxas_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Warriors Blast, Medium,  awakens with one fire card.";
        _imgDir = "cards/HR/Fire/abraxas/3";
        __abraxas_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __abraxas_evo3);
    
        FCard __abraxas_evo4 = new FCard();
        
        _name = "Abraxas";
        _desc = "A strong and powerful warrior, fights alone, slaughtering entire armies at his king’s command.";
        // Abraxas level four steps the stat from "50" to "60".
        _statValue = "60";
        _id = "abraxas_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Warriors Blast, Medium,  awakens with one fire card.";
        _imgDir = "cards/HR/Fire/abraxas/4";
        __abraxas_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __abraxas_evo4);
    
        //Start of Adrym
        FCard __adrym_evo1 = new FCard();
        
        // Adrym follows the abraxas layout: FCard.HR, stats 50 to 60, and one hint repeated in all
        // four blocks.
        _name = "Adrym";
        _desc = "He is a skeleton that rides his horse with fiery eyes, he can capture the souls of others.";
        _statValue = "50";
        // Here _id is assigned after _statValue; the order of assignments inside a block is free,
        // because CardInit receives all eight values at once.
        _id = "adrym_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Soul Executor, Medium, Awakens with one fire card.";
        _imgDir = "cards/HR/Fire/adrym/1";
        __adrym_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __adrym_evo1);
    
        FCard __adrym_evo2 = new FCard();
        
        _name = "Adrym";
        _desc = "He is a skeleton that rides his horse with fiery eyes, he can capture the souls of others.";
        _statValue = "50";
        _id = "adrym_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Soul Executor, Medium, Awakens with one fire card.";
        _imgDir = "cards/HR/Fire/adrym/2";
        __adrym_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __adrym_evo2);
    
        FCard __adrym_evo3 = new FCard();
        
        _name = "Adrym";
        _desc = "He is a skeleton that rides his horse with fiery eyes, he can capture the souls of others.";
        _statValue = "50";
        _id = "adrym_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Soul Executor, Medium, Awakens with one fire card.";
        _imgDir = "cards/HR/Fire/adrym/3";
        __adrym_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __adrym_evo3);
    
        FCard __adrym_evo4 = new FCard();
        
        _name = "Adrym";
        _desc = "He is a skeleton that rides his horse with fiery eyes, he can capture the souls of others.";
        // The top Adrym level gets "60".
        _statValue = "60";
        _id = "adrym_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Soul Executor, Medium, Awakens with one fire card.";
        _imgDir = "cards/HR/Fire/adrym/4";
        __adrym_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __adrym_evo4);
    
        //Start of Lord drac
        FCard __lord_drac_evo1 = new FCard();
        
        // The display name keeps a lowercase "drac", while the key is "lord_drac_evo1". The two
        // strings are independent; the dictionary files the card under the id only.
        _name = "Lord drac";
        _desc = "King of the vampire army. Sends his army out at night to feed on the living.";
        _statValue = "50";
        _id = "lord_drac_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        // This hint names two sizes joined by "+"; like every hint here, it is passed through as
        // text.
        _passiveHint = "Blood Feast, Small + Medium, Awakens with one fire card.";
        _imgDir = "cards/HR/Fire/lord_drac/1";
        __lord_drac_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lord_drac_evo1);
    
        FCard __lord_drac_evo2 = new FCard();
        
        _name = "Lord drac";
        _desc = "King of the vampire army. Sends his army out at night to feed on the living.";
        _statValue = "50";
        _id = "lord_drac_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Blood Feast, Small + Medium, Awakens with one fire card.";
        _imgDir = "cards/HR/Fire/lord_drac/2";
        __lord_drac_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lord_drac_evo2);
    
        FCard __lord_drac_evo3 = new FCard();
        
        _name = "Lord drac";
        _desc = "King of the vampire army. Sends his army out at night to feed on the living.";
        _statValue = "50";
        _id = "lord_drac_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Blood Feast, Small + Medium, Awakens with one fire card.";
        _imgDir = "cards/HR/Fire/lord_drac/3";
        __lord_drac_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lord_drac_evo3);
    
        FCard __lord_drac_evo4 = new FCard();
        
        _name = "Lord drac";
        _desc = "King of the vampire army. Sends his army out at night to feed on the living.";
        // Fourth lord drac card: stat "60", key ending in evo4.
        _statValue = "60";
        _id = "lord_drac_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Blood Feast, Small + Medium, Awakens with one fire card.";
        _imgDir = "cards/HR/Fire/lord_drac/4";
        __lord_drac_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lord_drac_evo4);
    
        //Stars of Percival.
        FCard __percival_evo1 = new FCard();
        
        // Percival is another HR family with the 50 to 60 stat pattern and one hint for all four
        // levels.
        _name = "Percival";
        _desc = "One of the 12 knights of the round table. He is a fierce competitor and one of Arthur’s most trusted generals.";
        _statValue = "50";
        _id = "percival_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Fallen Kingdom, Small + Large, Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/percival/1";
        __percival_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __percival_evo1);
    
        FCard __percival_evo2 = new FCard();
        
        _name = "Percival";
        _desc = "One of the 12 knights of the round table. He is a fierce competitor and one of Arthur’s most trusted generals.";
        _statValue = "50";
        _id = "percival_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Fallen Kingdom, Small + Large, Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/percival/2";
        __percival_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __percival_evo2);
    
        FCard __percival_evo3 = new FCard();
        
        _name = "Percival";
        _desc = "One of the 12 knights of the round table. He is a fierce competitor and one of Arthur’s most trusted generals.";
        _statValue = "50";
        _id = "percival_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Fallen Kingdom, Small + Large, Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/percival/3";
        __percival_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __percival_evo3);
    
        FCard __percival_evo4 = new FCard();
        
        _name = "Percival";
        _desc = "One of the 12 knights of the round table. He is a fierce competitor and one of Arthur’s most trusted generals.";
        // Stat "60" at level four.
        _statValue = "60";
        _id = "percival_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Fallen Kingdom, Small + Large, Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/percival/4";
        __percival_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __percival_evo4);
    
        //Start of Soul Reaper
        FCard __soul_reaper_evo1 = new FCard();
        
        // The evo1 description is spelled slightly differently from the one passed to levels two
        // to four. Each card keeps exactly the string it was given, so the four levels do not all
        // share one text.
        _name = "Soul Reaper";
        _desc = "He is perhaps the most recognized entity of all time, neither ghost nor god the soul Reapers job is to conduct the souls of the recently dead into the afterlife.";
        _statValue = "50";
        _id = "soul_reaper_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Eternal Soul, Medium,  Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/soul_reaper/1";
        __soul_reaper_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __soul_reaper_evo1);
    
        FCard __soul_reaper_evo2 = new FCard();
        
        _name = "Soul Reaper";
        // Levels two to four share this version of the description.
        _desc = "He is perhaps the most recognised entity of all time, neither ghost nor god the soul reapers job is to conduct the souls of the recently dead into the afterlife.";
        _statValue = "50";
        _id = "soul_reaper_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Eternal Soul, Medium,  Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/soul_reaper/2";
        __soul_reaper_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __soul_reaper_evo2);
    
        FCard __soul_reaper_evo3 = new FCard();
        
        _name = "Soul Reaper";
        _desc = "He is perhaps the most recognised entity of all time, neither ghost nor god the soul reapers job is to conduct the souls of the recently dead into the afterlife.";
        _statValue = "50";
        _id = "soul_reaper_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Eternal Soul, Medium,  Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/soul_reaper/3";
        __soul_reaper_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __soul_reaper_evo3);
    
        FCard __soul_reaper_evo4 = new FCard();
        
        _name = "Soul Reaper";
        _desc = "He is perhaps the most recognised entity of all time, neither ghost nor god the soul reapers job is to conduct the souls of the recently dead into the afterlife.";
        // Soul reaper level four: "60".
        _statValue = "60";
        _id = "soul_reaper_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Eternal Soul, Medium,  Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/soul_reaper/4";
        __soul_reaper_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __soul_reaper_evo4);
    
        //Start of Vagabond.
        FCard __vagabond_evo1 = new FCard();
        
        // Vagabond repeats the HR layout. Every one of its blocks assigns all eight locals, as do
        // the blocks on either side, so the four vagabond blocks could be moved as a group without
        // changing any card's values.
        _name = "Vagabond";
        _desc = "A strong warrior well adept at using multiple weapons and magic to destroy any opponent.";
        _statValue = "50";
        _id = "vagabond_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Swords of Justice, Small + Medium,  Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/vagabond/1";
        __vagabond_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __vagabond_evo1);
    
        FCard __vagabond_evo2 = new FCard();
        
        _name = "Vagabond";
        _desc = "A strong warrior well adept at using multiple weapons and magic to destroy any opponent.";
        _statValue = "50";
        _id = "vagabond_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Swords of Justice, Small + Medium,  Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/vagabond/2";
        __vagabond_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __vagabond_evo2);
    
        FCard __vagabond_evo3 = new FCard();
        
        _name = "Vagabond";
        _desc = "A strong warrior well adept at using multiple weapons and magic to destroy any opponent.";
        _statValue = "50";
        _id = "vagabond_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Swords of Justice, Small + Medium,  Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/vagabond/3";
        __vagabond_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __vagabond_evo3);
    
        FCard __vagabond_evo4 = new FCard();
        
        _name = "Vagabond";
        _desc = "A strong warrior well adept at using multiple weapons and magic to destroy any opponent.";
        // Level four: "60".
        _statValue = "60";
        _id = "vagabond_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.HR;
        _passiveHint = "Swords of Justice, Small + Medium,  Awakens with another Fire Card.";
        _imgDir = "cards/HR/Fire/vagabond/4";
        __vagabond_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __vagabond_evo4);
    
        //Start of Dreadknight DG
        FCard __dreadknight_evo1 = new FCard();
        
        // Dreadknight DG switches to FCard.MR with stats 70, 70, 70 and 80. Its evo1 block is the
        // only one of the four that assigns _desc.
        _name = "Dreadknight DG";
        _desc = "Conqueror of a thousand cities. His power is said to have been derived from dark forces.";
        _statValue = "70";
        _id = "dreadknight_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Dark Moon, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/dreadknight/1";
        __dreadknight_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __dreadknight_evo1);
    
        FCard __dreadknight_evo2 = new FCard();
        
        // This block and the next two assign every local except _desc, so they pass the text set
        // in the evo1 block. Placing another card between them would hand that card's description
        // on instead.
        _name = "Dreadknight DG";
        _statValue = "70";
        _id = "dreadknight_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Dark Moon, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/dreadknight/2";
        __dreadknight_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __dreadknight_evo2);
    
        FCard __dreadknight_evo3 = new FCard();
        
        _name = "Dreadknight DG";
        _statValue = "70";
        _id = "dreadknight_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Dark Moon, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/dreadknight/3";
        __dreadknight_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __dreadknight_evo3);
    
        FCard __dreadknight_evo4 = new FCard();
        
        _name = "Dreadknight DG";
        // Stat "80" for the last dreadknight level; the description is still the evo1 text.
        _statValue = "80";
        _id = "dreadknight_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Dark Moon, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/dreadknight/4";
        __dreadknight_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __dreadknight_evo4);
    
        //Start of Excalibur.
        FCard __excalibur_evo1 = new FCard();
        
        // Excalibur sets its description once, here, and the three later blocks reuse it through
        // the shared local, the same arrangement as Dreadknight DG above.
        _name = "Excalibur";
        _desc = "She once was Arthur’s sword, she came to life when an evil wizard cast a spell on her, shooting fire from the palm of her hands.";
        _statValue = "70";
        _id = "excalibur_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Fiery Blast, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/excalibur/1";
        __excalibur_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __excalibur_evo1);
    
        FCard __excalibur_evo2 = new FCard();
        
        // No _desc assignment in this block, so the card gets the excalibur text set in the block
        // before. Every other local is set again.
        _name = "Excalibur";        
        _id = "excalibur_evo2";
        _statValue = "70";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Fiery Blast, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/excalibur/2";
        __excalibur_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __excalibur_evo2);
    
        FCard __excalibur_evo3 = new FCard();
        
        _name = "Excalibur";        
        _id = "excalibur_evo3";
        _statValue = "70";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Fiery Blast, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/excalibur/3";
        __excalibur_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __excalibur_evo3);
    
        FCard __excalibur_evo4 = new FCard();
        
        _name = "Excalibur";        
        _id = "excalibur_evo4";
        // Level four raises the stat from "70" to "80"; the description is still the one inherited
        // from level one.
        _statValue = "80";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Fiery Blast, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/excalibur/4";
        __excalibur_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __excalibur_evo4);
    
        //Start of Priestess
        FCard __high_priest_of_lselia_evo1 = new FCard();
        
        // The display name reads "Priestess" while the id and image folder read "high_priest". The
        // dictionary sees only the id, so changing the display name does not affect the key.
        _name = "High Priestess of lselia";        
        // Only this block sets the description; levels two to four inherit it.
        _desc = "The high priestess is well known for her healing powers,but, can also summon the powers of the angels when it is required.";
        _statValue = "70";
        _id = "high_priest_of_lselia_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Angels Touch, Huge, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/high_priest_of_lselia/1";
        __high_priest_of_lselia_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __high_priest_of_lselia_evo1);
    
        FCard __high_priest_of_lselia_evo2 = new FCard();
        
        // Levels two to four leave _desc untouched, so they take the priestess text from the evo1
        // block, not from any earlier family.
        _name = "High Priestess of lselia";        
        _id = "high_priest_of_lselia_evo2";
        _statValue = "70";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Angels Touch, Huge, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/high_priest_of_lselia/2";
        __high_priest_of_lselia_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __high_priest_of_lselia_evo2);
    
        FCard __high_priest_of_lselia_evo3 = new FCard();
        
        _name = "High Priestess of lselia";        
        _id = "high_priest_of_lselia_evo3";
        _statValue = "70";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Angels Touch, Huge, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/high_priest_of_lselia/3";
        __high_priest_of_lselia_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __high_priest_of_lselia_evo3);
    
        FCard __high_priest_of_lselia_evo4 = new FCard();
        
        _name = "High Priestess of lselia";        
        _id = "high_priest_of_lselia_evo4";
        // Level four: "80".
        _statValue = "80";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Angels Touch, Huge, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/high_priest_of_lselia/4";
        __high_priest_of_lselia_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __high_priest_of_lselia_evo4);
    
        //Start of Jakoozi
        FCard __jakoozi_evo1 = new FCard();
        
        // Jakoozi again assigns its description only in the evo1 block, so the three later blocks
        // depend on running right after it.
        _name = "Jakoozi";
        _desc = "He is feared by the living and the dead, all bad souls have a dealing with this god he decides the punishment suited for the souls.";
        _statValue = "70";
        _id = "jakoozi_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Eternal Punisher, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/jakoozi/1";
        __jakoozi_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __jakoozi_evo1);
    
        FCard __jakoozi_evo2 = new FCard();
        
        _name = "Jakoozi";
        // Apart from _desc, this block sets every local again, with stat "70" and key
        // "jakoozi_evo2".
        _statValue = "70";
        _id = "jakoozi_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Eternal Punisher, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/jakoozi/2";
        __jakoozi_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __jakoozi_evo2);
    
        FCard __jakoozi_evo3 = new FCard();
        
        _name = "Jakoozi";
        _statValue = "70";
        _id = "jakoozi_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Eternal Punisher, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/jakoozi/3";
        __jakoozi_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __jakoozi_evo3);
    
        FCard __jakoozi_evo4 = new FCard();
        
        _name = "Jakoozi";
        // Stat "80" for the top jakoozi level.
        _statValue = "80";
        _id = "jakoozi_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Eternal Punisher, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/jakoozi/4";
        __jakoozi_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __jakoozi_evo4);
    
        
        //Start of Lancelot.
        FCard __lancelot_evo1 = new FCard();
        
        // Lancelot sets _desc in every block. The evo1 text has a comma after "knight" that levels
        // two to four lack, so the first card's description differs from the others by that one
        // character.
        _name = "Lancelot";
        _desc = "Lancelot is one of the greatest knight, a knight of King Arthur's Round Table and lover to Queen Guinevere.";
        _statValue = "70";
        _id = "lancelot_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Golden Kingdom, Huge, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/lancelot/1";
        __lancelot_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lancelot_evo1);
    
        FCard __lancelot_evo2 = new FCard();
        
        _name = "Lancelot";
        // This text is the one shared by levels two to four.
        _desc = "Lancelot is one of the greatest knight a knight of King Arthur's Round Table and lover to Queen Guinevere.";
        _statValue = "70";
        _id = "lancelot_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Golden Kingdom, Huge, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/lancelot/2";
        __lancelot_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lancelot_evo2);
    
        FCard __lancelot_evo3 = new FCard();
        
        _name = "Lancelot";
        _desc = "Lancelot is one of the greatest knight a knight of King Arthur's Round Table and lover to Queen Guinevere.";
        _statValue = "70";
        _id = "lancelot_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Golden Kingdom, Huge, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/lancelot/3";
        __lancelot_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lancelot_evo3);
    
        FCard __lancelot_evo4 = new FCard();
        
        _name = "Lancelot";
        _desc = "Lancelot is one of the greatest knight a knight of King Arthur's Round Table and lover to Queen Guinevere.";
        // Top level: stat "80", key "lancelot_evo4".
        _statValue = "80";
        _id = "lancelot_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Golden Kingdom, Huge, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/lancelot/4";
        __lancelot_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lancelot_evo4);
    
        //Start of Morijade
       FCard __morijade_evo1 = new FCard();
        
        // Morijade goes back to one description set at level one and inherited by the next three
        // blocks.
        _name = "Morijade";
        _desc = "Trained to have self-discipline and a sense of duty, together with contempt for material goods and for fear, pain and especially death.";
        _statValue = "70";
        _id = "morijade_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Warrior’s Blade, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/morijade/1";
        __morijade_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __morijade_evo1);
    
        FCard __morijade_evo2 = new FCard();
        
        // No _desc here; the morijade text from the block before is passed on.
        _name = "Morijade";        
        _id = "morijade_evo2";
        _statValue = "70";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Warrior’s Blade, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/morijade/2";
        __morijade_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __morijade_evo2);
    
        FCard __morijade_evo3 = new FCard();
        
        _name = "Morijade";        
        _id = "morijade_evo3";
        _statValue = "70";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Warrior’s Blade, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/morijade/3";
        __morijade_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __morijade_evo3);
    
        FCard __morijade_evo4 = new FCard();
        
        _name = "Morijade";        
        _id = "morijade_evo4";
        // Stat "80" at level four.
        _statValue = "80";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Warrior’s Blade, Medium + Large, Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/morijade/4";
        __morijade_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __morijade_evo4);
    
        //Start of Phoenix
        FCard __phoenix_evo1 = new FCard();
        
        // Phoenix sets every local again in each block, including the repeated description, so
        // none of its blocks depends on the one before.
        _name = "Phoenix";
        _desc = "a Unique bird that lives for centuries in the Arabian desert, after this time burning itself on a funeral pyre and rising from the ashes with renewed youth to live through another cycle.";
        _statValue = "70";
        _id = "phoenix_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Supernova, Medium + Large, Awakens with another  Fire Card.";
        _imgDir = "cards/MR/Fire/phoenix/1";
        __phoenix_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __phoenix_evo1);
    
        FCard __phoenix_evo2 = new FCard();
        
        _name = "Phoenix";
        _desc = "a Unique bird that lives for centuries in the Arabian desert, after this time burning itself on a funeral pyre and rising from the ashes with renewed youth to live through another cycle.";
        _statValue = "70";
        _id = "phoenix_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Supernova, Medium + Large, Awakens with another  Fire Card.";
        _imgDir = "cards/MR/Fire/phoenix/2";
        __phoenix_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __phoenix_evo2);
    
        FCard __phoenix_evo3 = new FCard();
        
        _name = "Phoenix";
        _desc = "a Unique bird that lives for centuries in the Arabian desert, after this time burning itself on a funeral pyre and rising from the ashes with renewed youth to live through another cycle.";
        _statValue = "70";
        _id = "phoenix_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Supernova, Medium + Large, Awakens with another  Fire Card.";
        _imgDir = "cards/MR/Fire/phoenix/3";
        __phoenix_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __phoenix_evo3);
    
        FCard __phoenix_evo4 = new FCard();
        
        _name = "Phoenix";
        _desc = "a Unique bird that lives for centuries in the Arabian desert, after this time burning itself on a funeral pyre and rising from the ashes with renewed youth to live through another cycle.";
        // Phoenix level four: "80".
        _statValue = "80";
        _id = "phoenix_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Supernova, Medium + Large, Awakens with another  Fire Card.";
        _imgDir = "cards/MR/Fire/phoenix/4";
        __phoenix_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __phoenix_evo4);
    
        
        //Start of Salame
        FCard __salamander_lord_of_the_mountain_evo1 = new FCard();
        
        // The last MR family in the constructor; like Phoenix, each of its four blocks assigns all
        // eight locals.
        _name = "Salamander lord of the mountain";
        _desc = "Fierce crimson eyes, sit narrowly within the creature's thorny, bony skull, which gives the creature a very ominous looking appearance. Several central horns sit atop its head, just above its enormous, warped ears. Several rows of tendrils runs down the sides of each of its jaw lines.";
        _statValue = "70";
        _id = "salamander_lord_of_the_mountain_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Fiery Grave, Medium + Large,  Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/salamander_lord_of_the_mountain/1";
        __salamander_lord_of_the_mountain_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __salamander_lord_of_the_mountain_evo1);
    
        FCard __salamander_lord_of_the_mountain_evo2 = new FCard();
        
        _name = "Salamander lord of the mountain";
        _desc = "Fierce crimson eyes, sit narrowly within the creature's thorny, bony skull, which gives the creature a very ominous looking appearance. Several central horns sit atop its head, just above its enormous, warped ears. Several rows of tendrils runs down the sides of each of its jaw lines.";
        _statValue = "70";
        _id = "salamander_lord_of_the_mountain_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Fiery Grave, Medium + Large,  Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/salamander_lord_of_the_mountain/2";
        __salamander_lord_of_the_mountain_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __salamander_lord_of_the_mountain_evo2);
    
        FCard __salamander_lord_of_the_mountain_evo3 = new FCard();
        
        _name = "Salamander lord of the mountain";
        _desc = "Fierce crimson eyes, sit narrowly within the creature's thorny, bony skull, which gives the creature a very ominous looking appearance. Several central horns sit atop its head, just above its enormous, warped ears. Several rows of tendrils runs down the sides of each of its jaw lines.";
        _statValue = "70";
        _id = "salamander_lord_of_the_mountain_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Fiery Grave, Medium + Large,  Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/salamander_lord_of_the_mountain/3";
        __salamander_lord_of_the_mountain_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __salamander_lord_of_the_mountain_evo3);
    
        FCard __salamander_lord_of_the_mountain_evo4 = new FCard();
        
        _name = "Salamander lord of the mountain";
        _desc = "Fierce crimson eyes, sit narrowly within the creature's thorny, bony skull, which gives the creature a very ominous looking appearance. Several central horns sit atop its head, just above its enormous, warped ears. Several rows of tendrils runs down the sides of each of its jaw lines.";
        // Stat "80" at level four.
        _statValue = "80";
        _id = "salamander_lord_of_the_mountain_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.MR;
        _passiveHint = "Fiery Grave, Medium + Large,  Awakens with another Fire Card.";
        _imgDir = "cards/MR/Fire/salamander_lord_of_the_mountain/4";
        __salamander_lord_of_the_mountain_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __salamander_lord_of_the_mountain_evo4); 
        
        //Start of Agoon.
        FCard __agoon_evo1 = new FCard();
        
        // First family with FCard.R. R families use stats 40, 40, 40 and 50. From here _statValue
        // is set after _imgDir, which changes nothing, since CardInit reads every local at the
        // call.
        _name = "Agoon";                
        _desc = "A very agile warrior, said to be able to control the elements of fire.";                
        _id = "agoon_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;
        _passiveHint = "Ember Strike, Medium, Awakens with another Fire Card";
        // R cards read images from "cards/R/Fire/...", here "cards/R/Fire/agoon/1".
        _imgDir = "cards/R/Fire/agoon/1";
        _statValue = "40";
        __agoon_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __agoon_evo1);
    
        FCard __agoon_evo2 = new FCard();
        
        _name = "Agoon";                
        _desc = "A very agile warrior, said to be able to control the elements of fire.";                
        _id = "agoon_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;
        _passiveHint = "Ember Strike, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/agoon/2";
        _statValue = "40";
        __agoon_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __agoon_evo2);
    
        FCard __agoon_evo3 = new FCard();
        
        _name = "Agoon";                
        _desc = "A very agile warrior, said to be able to control the elements of fire.";                
        _id = "agoon_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;
        _passiveHint = "Ember Strike, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/agoon/3";
        _statValue = "40";
        __agoon_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __agoon_evo3);
    
        FCard __agoon_evo4 = new FCard();
        
        _name = "Agoon";                
        _desc = "A very agile warrior, said to be able to control the elements of fire.";                
        _id = "agoon_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;
        _passiveHint = "Ember Strike, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/agoon/4";
        // Agoon level four: "50".
        _statValue = "50";
        __agoon_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __agoon_evo4);
        
        //Start of athena.
        FCard __athena_evo1 = new FCard();
        
        // Athena uses the same R layout: four blocks that each set every local, and one hint that
        // names its size as "Small".
        _name = "Athena";                        
        _desc = "The goddess of wisdom. She is beautiful and wise, but also a very cunning battle strategist.";                        
        _id = "athena_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;
        _passiveHint = "Battle Charm, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/athena/1";
        _statValue = "40";
        __athena_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __athena_evo1);
    
        FCard __athena_evo2 = new FCard();
        
        _name = "Athena";                        
        _desc = "The goddess of wisdom. She is beautiful and wise, but also a very cunning battle strategist.";                        
        _id = "athena_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;
        _passiveHint = "Battle Charm, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/athena/2";
        _statValue = "40";
        __athena_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __athena_evo2);
    
        FCard __athena_evo3 = new FCard();
        
        _name = "Athena";                        
        _desc = "The goddess of wisdom. She is beautiful and wise, but also a very cunning battle strategist.";                        
        _id = "athena_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;
        _passiveHint = "Battle Charm, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/athena/3";
        _statValue = "40";
        __athena_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __athena_evo3);
    
        FCard __athena_evo4 = new FCard();
        
        _name = "Athena";                        
        _desc = "The goddess of wisdom. She is beautiful and wise, but also a very cunning battle strategist.";                        
        _id = "athena_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;
        _passiveHint = "Battle Charm, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/athena/4";
        // Top Athena level: "50".
        _statValue = "50";
        __athena_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __athena_evo4);
        
        //Start of Ember.
        FCard __ember_evo1 = new FCard();
        
        // The display name is "Ember Deity", while the id and folder use only "ember"; only the id
        // becomes the dictionary key.
        _name = "Ember Deity";         
        _desc = "Said to appear when at nights with a red moon, enchaining the souls of her victims.";     
        _id = "ember_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Tangled Execution, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/ember/1";
        _statValue = "40";
        _passiveHint = "Tangled Execution, Small, Awakens with another Fire Card.";
        __ember_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __ember_evo1);
    
        FCard __ember_evo2 = new FCard();
        
        _name = "Ember Deity";         
        _desc = "Said to appear when at nights with a red moon, enchaining the souls of her victims.";     
        _id = "ember_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Tangled Execution, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/ember/2";
        _statValue = "40";
        _passiveHint = "Tangled Execution, Small, Awakens with another Fire Card.";
        __ember_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __ember_evo2);
    
        FCard __ember_evo3 = new FCard();
        
        _name = "Ember Deity";         
        _desc = "Said to appear when at nights with a red moon, enchaining the souls of her victims.";     
        _id = "ember_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Tangled Execution, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/ember/3";
        _statValue = "40";
        _passiveHint = "Tangled Execution, Small, Awakens with another Fire Card.";
        __ember_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __ember_evo3);
    
        FCard __ember_evo4 = new FCard();
        
        _name = "Ember Deity";         
        _desc = "Said to appear when at nights with a red moon, enchaining the souls of her victims.";     
        _id = "ember_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Tangled Execution, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/ember/4";
        // Level four: "50".
        _statValue = "50";
        _passiveHint = "Tangled Execution, Small, Awakens with another Fire Card.";
        __ember_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __ember_evo4);
        //Eternal Flames
        FCard __eternal_flames_evo1 = new FCard();
        
        // Eternal Flames follows the R layout, with stats 40 to 50 and each block setting every
        // local.
        _name = "Eternal Flames";         
        _desc = "Wraith like creature and lethal assassin. Fingers like daggers, are used to kill its opponents.";     
        _id = "eternal_flames_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Molten Flare, Medium, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/eternal_flames/1";
        _statValue = "40";
        __eternal_flames_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __eternal_flames_evo1);
    
        FCard __eternal_flames_evo2 = new FCard();
        
        _name = "Eternal Flames";         
        _desc = "Wraith like creature and lethal assassin. Fingers like daggers, are used to kill its opponents.";     
        _id = "eternal_flames_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Molten Flare, Medium, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/eternal_flames/2";
        _statValue = "40";
        __eternal_flames_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __eternal_flames_evo2);
    
        FCard __eternal_flames_evo3 = new FCard();
        
        _name = "Eternal Flames";         
        _desc = "Wraith like creature and lethal assassin. Fingers like daggers, are used to kill its opponents.";     
        _id = "eternal_flames_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Molten Flare, Medium, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/eternal_flames/3";
        _statValue = "40";
        __eternal_flames_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __eternal_flames_evo3);
    
        FCard __eternal_flames_evo4 = new FCard();
        
        _name = "Eternal Flames";         
        _desc = "Wraith like creature and lethal assassin. Fingers like daggers, are used to kill its opponents.";     
        _id = "eternal_flames_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Molten Flare, Medium, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/eternal_flames/4";
        // Stat "50" at level four.
        _statValue = "50";
        __eternal_flames_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __eternal_flames_evo4);
        
        //Start of Fire Fox.
        FCard __fire_fox_evo1 = new FCard();
        
        // Fire Fox, another R family: keys "fire_fox_evo1" to "fire_fox_evo4" with folder
        // "fire_fox".
        _name = "Fire Fox";         
        _desc = "A cute and small warrior with a devious purpose. Stealing from anyone crossing paths with her.";     
        _id = "fire_fox_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Fiery Storm, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/fire_fox/1";
        _statValue = "40";
        __fire_fox_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __fire_fox_evo1);
    
        FCard __fire_fox_evo2 = new FCard();
        
        _name = "Fire Fox";         
        _desc = "A cute and small warrior with a devious purpose. Stealing from anyone crossing paths with her.";     
        _id = "fire_fox_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Fiery Storm, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/fire_fox/2";
        _statValue = "40";
        __fire_fox_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __fire_fox_evo2);
    
        FCard __fire_fox_evo3 = new FCard();
        
        _name = "Fire Fox";         
        _desc = "A cute and small warrior with a devious purpose. Stealing from anyone crossing paths with her.";     
        _id = "fire_fox_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Fiery Storm, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/fire_fox/3";
        _statValue = "40";
        __fire_fox_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __fire_fox_evo3);
    
        FCard __fire_fox_evo4 = new FCard();
        
        _name = "Fire Fox";         
        _desc = "A cute and small warrior with a devious purpose. Stealing from anyone crossing paths with her.";     
        _id = "fire_fox_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Fiery Storm, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/fire_fox/4";
        // Level four: "50".
        _statValue = "50";
        __fire_fox_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __fire_fox_evo4);
        
        //Start of Isaac
        FCard __Isaac_evo1 = new FCard();
        
        // Unlike every other id here, which is all lowercase, this family's ids and folder begin
        // with a capital letter. The stored keys are exactly "Isaac_evo1" to "Isaac_evo4", and the
        // images come from "cards/R/Fire/Isaac/...".
        _name = "Isaac";         
        _desc = "Forgotten warrior, protecting the lands of the fallen kingdom he once served many moons ago.";     
        _id = "Isaac_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Incinerating Blast, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/Isaac/1";
        _statValue = "40";
        __Isaac_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __Isaac_evo1);
    
        FCard __Isaac_evo2 = new FCard();
        
        _name = "Isaac";         
        _desc = "Forgotten warrior, protecting the lands of the fallen kingdom he once served many moons ago.";     
        _id = "Isaac_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Incinerating Blast, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/Isaac/2";
        _statValue = "40";
        __Isaac_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __Isaac_evo2);
    
        FCard __Isaac_evo3 = new FCard();
        
        _name = "Isaac";         
        _desc = "Forgotten warrior, protecting the lands of the fallen kingdom he once served many moons ago.";     
        _id = "Isaac_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Incinerating Blast, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/Isaac/3";
        _statValue = "40";
        __Isaac_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __Isaac_evo3);
    
        FCard __Isaac_evo4 = new FCard();
        
        _name = "Isaac";         
        _desc = "Forgotten warrior, protecting the lands of the fallen kingdom he once served many moons ago.";     
        _id = "Isaac_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Incinerating Blast, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/Isaac/4";
        // Isaac level four: "50".
        _statValue = "50";
        __Isaac_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __Isaac_evo4);
        
        //Start of Lich god.
        FCard __lich_god_evo1 = new FCard();
        
        // Lich god, another R family with the 40 to 50 stats; its hint is the same string in all
        // four blocks.
        _name = "Lich god";         
        _desc = "Making an oath, that he did not carry out, with Hades, Lord of the Underworld, he has been imprisoned along with his followers and now serve hades for eternity, as the price for breaking the pact.";     
        _id = "lich_god_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Shadowy Blaze, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/lich_god/1";
        _statValue = "40";
        __lich_god_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lich_god_evo1);
    
        FCard __lich_god_evo2 = new FCard();
        
        _name = "Lich god";         
        _desc = "Making an oath, that he did not carry out, with Hades, Lord of the Underworld, he has been imprisoned along with his followers and now serve hades for eternity, as the price for breaking the pact.";     
        _id = "lich_god_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Shadowy Blaze, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/lich_god/2";
        _statValue = "40";
        __lich_god_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lich_god_evo2);
    
        FCard __lich_god_evo3 = new FCard();
        
        _name = "Lich god";         
        _desc = "Making an oath, that he did not carry out, with Hades, Lord of the Underworld, he has been imprisoned along with his followers and now serve hades for eternity, as the price for breaking the pact.";     
        _id = "lich_god_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Shadowy Blaze, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/lich_god/3";
        _statValue = "40";
        __lich_god_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lich_god_evo3);
    
        FCard __lich_god_evo4 = new FCard();
        
        _name = "Lich god";         
        _desc = "Making an oath, that he did not carry out, with Hades, Lord of the Underworld, he has been imprisoned along with his followers and now serve hades for eternity, as the price for breaking the pact.";     
        _id = "lich_god_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Shadowy Blaze, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/lich_god/4";
        // Level four: "50".
        _statValue = "50";
        __lich_god_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __lich_god_evo4);
        
        //Start of Minotaur.
        FCard __minotaur_evo1 = new FCard();
        
        // Minotaur follows the same R layout, with its hint naming the size "Small".
        _name = "Minotaur";         
        _desc = "A powerful beast, half-man and half-bull. Luring and trapping his prey into mazes, toying with them, until he eventually kills them.";     
        _id = "minotaur_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Volcanic Rush, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/minotaur/1";
        _statValue = "40";
        __minotaur_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __minotaur_evo1);
    
        FCard __minotaur_evo2 = new FCard();
        
        _name = "Minotaur";         
        _desc = "A powerful beast, half-man and half-bull. Luring and trapping his prey into mazes, toying with them, until he eventually kills them.";     
        _id = "minotaur_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Volcanic Rush, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/minotaur/2";
        _statValue = "40";
        __minotaur_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __minotaur_evo2);
    
        FCard __minotaur_evo3 = new FCard();
        
        _name = "Minotaur";         
        _desc = "A powerful beast, half-man and half-bull. Luring and trapping his prey into mazes, toying with them, until he eventually kills them.";     
        _id = "minotaur_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Volcanic Rush, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/minotaur/3";
        _statValue = "40";
        __minotaur_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __minotaur_evo3);
    
        FCard __minotaur_evo4 = new FCard();
        
        _name = "Minotaur";         
        _desc = "A powerful beast, half-man and half-bull. Luring and trapping his prey into mazes, toying with them, until he eventually kills them.";     
        _id = "minotaur_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Volcanic Rush, Small, Awakens with another Fire Card.";
        _imgDir = "cards/R/Fire/minotaur/4";
        // Stat "50" at level four.
        _statValue = "50";
        __minotaur_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __minotaur_evo4);
        
        //Naomie
        FCard __naomi_evo1 = new FCard();
        
        // The ids and folder use "naomi", matching the display name "Naomi" apart from the capital
        // letter.
        _name = "Naomi";         
        _desc = "A mysterious warrior that uses butterflies to camouflage herself, when approaching opponents.";     
        _id = "naomi_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Flaming Butterflies, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/naomi/1";
        _statValue = "40";
        __naomi_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __naomi_evo1);
    
        FCard __naomi_evo2 = new FCard();
        
        _name = "Naomi";         
        _desc = "A mysterious warrior that uses butterflies to camouflage herself, when approaching opponents.";     
        _id = "naomi_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Flaming Butterflies, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/naomi/2";
        _statValue = "40";
        __naomi_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __naomi_evo2);
    
        FCard __naomi_evo3 = new FCard();
        
        _name = "Naomi";         
        _desc = "A mysterious warrior that uses butterflies to camouflage herself, when approaching opponents.";     
        _id = "naomi_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Flaming Butterflies, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/naomi/3";
        _statValue = "40";
        __naomi_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __naomi_evo3);
    
        FCard __naomi_evo4 = new FCard();
        
        _name = "Naomi";         
        _desc = "A mysterious warrior that uses butterflies to camouflage herself, when approaching opponents.";     
        _id = "naomi_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Flaming Butterflies, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/naomi/4";
        // Level four: "50".
        _statValue = "50";
        __naomi_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __naomi_evo4);
        
        //Start of Werewolf.
        FCard __werewolf_evo1 = new FCard();
        
        // Werewolf, the last R family before the SR cards; each block is self-contained.
        _name = "Werewolf";         
        _desc = "Once a man, now living a double life, as night draws near, so does the beast inside him, waiting to crawl out under the full moon.";     
        _id = "werewolf_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Beast Shadow, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/werewolf/1";
        _statValue = "40";
        __werewolf_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __werewolf_evo1);
    
        FCard __werewolf_evo2 = new FCard();
        
        _name = "Werewolf";         
        _desc = "Once a man, now living a double life, as night draws near, so does the beast inside him, waiting to crawl out under the full moon.";     
        _id = "werewolf_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Beast Shadow, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/werewolf/2";
        _statValue = "40";
        __werewolf_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __werewolf_evo2);
    
        FCard __werewolf_evo3 = new FCard();
        
        _name = "Werewolf";         
        _desc = "Once a man, now living a double life, as night draws near, so does the beast inside him, waiting to crawl out under the full moon.";     
        _id = "werewolf_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Beast Shadow, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/werewolf/3";
        _statValue = "40";
        __werewolf_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __werewolf_evo3);
    
        FCard __werewolf_evo4 = new FCard();
        
        _name = "Werewolf";         
        _desc = "Once a man, now living a double life, as night draws near, so does the beast inside him, waiting to crawl out under the full moon.";     
        _id = "werewolf_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.R;        
        _passiveHint = "Beast Shadow, Medium, Awakens with another Fire Card";
        _imgDir = "cards/R/Fire/werewolf/4";
        // Stat "50" at level four.
        _statValue = "50";
        __werewolf_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __werewolf_evo4);
        
        //Start of Death dealer
        FCard __death_dealer_evo1 = new FCard();
        
        // First FCard.SR family. SR families use stats 60, 60, 60 and 70, and in these blocks
        // _statValue is set before the hint.
        _name = "Death dealer";         
        _desc = "Where there is death that’s where you would find the death dealer taking the souls of the innocent. Also known as the Angel of Death";     
        _id = "death_dealer_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        // Hints in this family name the size "Large", as they do in the SR families that follow
        // it, up to Talos.
        _passiveHint = "Dark Entity, Large, Awakens with another Fire Card";
        _imgDir = "cards/SR/Fire/death_dealer/1";
        __death_dealer_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __death_dealer_evo1);
    
        FCard __death_dealer_evo2 = new FCard();
        
        _name = "Death dealer";         
        _desc = "Where there is death that’s where you would find the death dealer taking the souls of the innocent. Also known as the Angel of Death";     
        _id = "death_dealer_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Dark Entity, Large, Awakens with another Fire Card";
        _imgDir = "cards/SR/Fire/death_dealer/2";
        __death_dealer_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __death_dealer_evo2);
    
        FCard __death_dealer_evo3 = new FCard();
        
        _name = "Death dealer";         
        _desc = "Where there is death that’s where you would find the death dealer taking the souls of the innocent. Also known as the Angel of Death";     
        _id = "death_dealer_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Dark Entity, Large, Awakens with another Fire Card";
        _imgDir = "cards/SR/Fire/death_dealer/3";
        __death_dealer_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __death_dealer_evo3);
    
        FCard __death_dealer_evo4 = new FCard();
        
        _name = "Death dealer";         
        _desc = "Where there is death that’s where you would find the death dealer taking the souls of the innocent. Also known as the Angel of Death";     
        _id = "death_dealer_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        // Level four: "70".
        _statValue = "70";
        _passiveHint = "Dark Entity, Large, Awakens with another Fire Card";
        _imgDir = "cards/SR/Fire/death_dealer/4";
        __death_dealer_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __death_dealer_evo4);
        
        //Death Wings
        FCard __death_wings_evo1 = new FCard();
        
        // Death wings: SR, stats 60 to 70, one hint for all four levels.
        _name = "Death wings";         
        _desc = "Black wings that darkens the sky as she approaches, as she readies her scythe at the will of the Underworld.";     
        _id = "death_wings_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Death Beam, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/death_wings/1";
        __death_wings_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __death_wings_evo1);
    
        FCard __death_wings_evo2 = new FCard();
        
        _name = "Death wings";         
        _desc = "Black wings that darkens the sky as she approaches, as she readies her scythe at the will of the Underworld.";     
        _id = "death_wings_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Death Beam, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/death_wings/2";
        __death_wings_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __death_wings_evo2);
    
        FCard __death_wings_evo3 = new FCard();
        
        _name = "Death wings";         
        _desc = "Black wings that darkens the sky as she approaches, as she readies her scythe at the will of the Underworld.";     
        _id = "death_wings_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Death Beam, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/death_wings/3";
        __death_wings_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __death_wings_evo3);
    
        FCard __death_wings_evo4 = new FCard();
        
        _name = "Death wings";         
        _desc = "Black wings that darkens the sky as she approaches, as she readies her scythe at the will of the Underworld.";     
        _id = "death_wings_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        // Stat "70" at level four.
        _statValue = "70";
        _passiveHint = "Death Beam, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/death_wings/4";
        __death_wings_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __death_wings_evo4);
        
        //Start of Dragon Rider.
        FCard __dragon_rider_evo1 = new FCard();
        
        // Dragon rider follows the SR layout, with every local set in each block.
        _name = "Dragon rider";         
        _desc = "dragon warrior, that rides dragons into battle, feared throughout the lands.";     
        _id = "dragon_rider_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Burning Star, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/dragon_rider/1";
        __dragon_rider_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __dragon_rider_evo1);
    
        FCard __dragon_rider_evo2 = new FCard();
        
        _name = "Dragon rider";         
        _desc = "dragon warrior, that rides dragons into battle, feared throughout the lands.";     
        _id = "dragon_rider_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Burning Star, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/dragon_rider/2";
        __dragon_rider_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __dragon_rider_evo2);
    
        FCard __dragon_rider_evo3 = new FCard();
        
        _name = "Dragon rider";         
        _desc = "dragon warrior, that rides dragons into battle, feared throughout the lands.";     
        _id = "dragon_rider_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Burning Star, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/dragon_rider/3";
        __dragon_rider_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __dragon_rider_evo3);
    
        FCard __dragon_rider_evo4 = new FCard();
        
        _name = "Dragon rider";         
        _desc = "dragon warrior, that rides dragons into battle, feared throughout the lands.";     
        _id = "dragon_rider_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        // Level four: "70".
        _statValue = "70";
        _passiveHint = "Burning Star, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/dragon_rider/4";
        __dragon_rider_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __dragon_rider_evo4);
        
        //Start of jz
        FCard __jz_the_brute_evo1 = new FCard();
        
        // The name "Jz the brute" and the id and folder "jz_the_brute" are independent strings;
        // only the id is used as the key.
        _name = "Jz the brute";         
        _desc = "Exiled warrior that fights for his dignity and anyone that gets in his way.";     
        _id = "jz_the_brute_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Blood of Injustice, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/jz_the_brute/1";
        __jz_the_brute_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __jz_the_brute_evo1);
    
        FCard __jz_the_brute_evo2 = new FCard();
        
        _name = "Jz the brute";         
        _desc = "Exiled warrior that fights for his dignity and anyone that gets in his way.";     
        _id = "jz_the_brute_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Blood of Injustice, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/jz_the_brute/2";
        __jz_the_brute_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __jz_the_brute_evo2);
    
        FCard __jz_the_brute_evo3 = new FCard();
        
        _name = "Jz the brute";         
        _desc = "Exiled warrior that fights for his dignity and anyone that gets in his way.";     
        _id = "jz_the_brute_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Blood of Injustice, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/jz_the_brute/3";
        __jz_the_brute_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __jz_the_brute_evo3);
    
        FCard __jz_the_brute_evo4 = new FCard();
        
        _name = "Jz the brute";         
        _desc = "Exiled warrior that fights for his dignity and anyone that gets in his way.";     
        _id = "jz_the_brute_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        // Level four: "70".
        _statValue = "70";
        _passiveHint = "Blood of Injustice, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/jz_the_brute/4";
        __jz_the_brute_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __jz_the_brute_evo4);
        
        //Start of Shadow Djin.
        FCard __shadow_djin_evo1 = new FCard();
        
        // Shadow Djin: SR, stats 60 to 70, keys "shadow_djin_evo1" to "shadow_djin_evo4".
        _name = "Shadow Djin";         
        _desc = "Granting wishes of fools, but unlike a genie, the djins wishes comes with a severe price.";     
        _id = "shadow_djin_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Demon Crush, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/shadow_djin/1";
        __shadow_djin_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __shadow_djin_evo1);
    
        FCard __shadow_djin_evo2 = new FCard();
        
        _name = "Shadow Djin";         
        _desc = "Granting wishes of fools, but unlike a genie, the djins wishes comes with a severe price.";     
        _id = "shadow_djin_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Demon Crush, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/shadow_djin/2";
        __shadow_djin_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __shadow_djin_evo2);
    
        FCard __shadow_djin_evo3 = new FCard();
        
        _name = "Shadow Djin";         
        _desc = "Granting wishes of fools, but unlike a genie, the djins wishes comes with a severe price.";     
        _id = "shadow_djin_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Demon Crush, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/shadow_djin/3";
        __shadow_djin_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __shadow_djin_evo3);
    
        FCard __shadow_djin_evo4 = new FCard();
        
        _name = "Shadow Djin";         
        _desc = "Granting wishes of fools, but unlike a genie, the djins wishes comes with a severe price.";     
        _id = "shadow_djin_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        // Stat "70" at level four.
        _statValue = "70";
        _passiveHint = "Demon Crush, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/shadow_djin/4";
        __shadow_djin_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __shadow_djin_evo4);
        
        //Start of Talos.
        FCard __talos_evo1 = new FCard();
        
        // Talos, the last SR family until Tieger at the end, with the same self-contained blocks.
        _name = "Talos";         
        _desc = "a Giant warrior made of bronze to protect his land from any invaders. Wielding a giant sword that could sink any ship threatening the island.";     
        _id = "talos_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Volcanic Eruption, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/talos/1";
        __talos_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __talos_evo1);
    
        FCard __talos_evo2 = new FCard();
        
        _name = "Talos";         
        _desc = "a Giant warrior made of bronze to protect his land from any invaders. Wielding a giant sword that could sink any ship threatening the island.";     
        _id = "talos_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Volcanic Eruption, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/talos/2";
        __talos_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __talos_evo2);
    
        FCard __talos_evo3 = new FCard();
        
        _name = "Talos";         
        _desc = "a Giant warrior made of bronze to protect his land from any invaders. Wielding a giant sword that could sink any ship threatening the island.";     
        _id = "talos_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        _statValue = "60";
        _passiveHint = "Volcanic Eruption, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/talos/3";
        __talos_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __talos_evo3);
    
        FCard __talos_evo4 = new FCard();
        
        _name = "Talos";         
        _desc = "a Giant warrior made of bronze to protect his land from any invaders. Wielding a giant sword that could sink any ship threatening the island.";     
        _id = "talos_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.SR;        
        // Level four: "70".
        _statValue = "70";
        _passiveHint = "Volcanic Eruption, Large, Awakens with another Fire Card.";
        _imgDir = "cards/SR/Fire/talos/4";
        __talos_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __talos_evo4);
        
        //Start of Akiko
        FCard __akiko_evo1 = new FCard();
        
        // First FCard.UC family. UC families use 30, 30, 30 and 40. Akiko has no skill, so its
        // hint is "none".
        _name = "Akiko";
        _desc = "Gathering knowledge on all kinds of beasts, makes her a deadly opponent as she knows exactly where to strike for that final blow.";
        _statValue = "30";
        _id = "akiko_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.UC;
        _passiveHint = "none";
        // UC cards read images from "cards/UC/Fire/...", here "cards/UC/Fire/akiko/1".
        _imgDir = "cards/UC/Fire/akiko/1";
        __akiko_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __akiko_evo1);
    
        FCard __akiko_evo2 = new FCard();
        
        _name = "Akiko";
        _desc = "Gathering knowledge on all kinds of beasts, makes her a deadly opponent as she knows exactly where to strike for that final blow.";
        _statValue = "30";
        _id = "akiko_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.UC;
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/akiko/2";
        __akiko_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __akiko_evo2);
    
        FCard __akiko_evo3 = new FCard();
        
        _name = "Akiko";
        _desc = "Gathering knowledge on all kinds of beasts, makes her a deadly opponent as she knows exactly where to strike for that final blow.";
        _statValue = "30";
        _id = "akiko_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.UC;
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/akiko/3";
        __akiko_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __akiko_evo3);
    
        FCard __akiko_evo4 = new FCard();
        
        _name = "Akiko";
        _desc = "Gathering knowledge on all kinds of beasts, makes her a deadly opponent as she knows exactly where to strike for that final blow.";
        // Level four: "40".
        _statValue = "40";
        _id = "akiko_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.UC;
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/akiko/4";
        __akiko_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __akiko_evo4);
        
        //Cyclops.
        FCard __cyclops_evo1 = new FCard();
        
        // Cyclops is a UC family that does carry a skill hint, unlike Akiko before it, so rarity
        // alone does not decide whether a card gets a hint.
        _name = "Cyclops";
        _desc = "Giant one eyed monster, roaming from village to village, destroying anything and everything for a daily meal.";
        _statValue = "30";
        _id = "cyclops_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.UC;
        _passiveHint = "Volcanic Stomp, Small, Awakens with another Fire Card.";
        _imgDir = "cards/UC/Fire/cyclops/1";
        __cyclops_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __cyclops_evo1);
    
        FCard __cyclops_evo2 = new FCard();
        
        _name = "Cyclops";
        _desc = "Giant one eyed monster, roaming from village to village, destroying anything and everything for a daily meal.";
        _statValue = "30";
        _id = "cyclops_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.UC;
        _passiveHint = "Volcanic Stomp, Small, Awakens with another Fire Card.";
        _imgDir = "cards/UC/Fire/cyclops/2";
        __cyclops_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __cyclops_evo2);
    
        FCard __cyclops_evo3 = new FCard();
        
        _name = "Cyclops";
        _desc = "Giant one eyed monster, roaming from village to village, destroying anything and everything for a daily meal.";
        _statValue = "30";
        _id = "cyclops_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.UC;
        _passiveHint = "Volcanic Stomp, Small, Awakens with another Fire Card.";
        _imgDir = "cards/UC/Fire/cyclops/3";
        __cyclops_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __cyclops_evo3);
    
        FCard __cyclops_evo4 = new FCard();
        
        _name = "Cyclops";
        _desc = "Giant one eyed monster, roaming from village to village, destroying anything and everything for a daily meal.";
        // Stat "40" at level four.
        _statValue = "40";
        _id = "cyclops_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.UC;
        _passiveHint = "Volcanic Stomp, Small, Awakens with another Fire Card.";
        _imgDir = "cards/UC/Fire/cyclops/4";
        __cyclops_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __cyclops_evo4);
        
        //Emiko.
        FCard __emiko_evo1 = new FCard();
        
        // Emiko is UC with hint "none"; here _statValue is assigned last, just before CardInit.
        _name = "Emiko";         
        _desc = "An Enchantress, who lives alone, somewhere deep on mount Crelo.";     
        _id = "emiko_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/emiko/1";
        _statValue = "30";
        __emiko_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __emiko_evo1);
    
        FCard __emiko_evo2 = new FCard();
        
        _name = "Emiko";         
        _desc = "An Enchantress, who lives alone, somewhere deep on mount Crelo.";     
        _id = "emiko_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/emiko/2";
        _statValue = "30";
        __emiko_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __emiko_evo2);
    
        FCard __emiko_evo3 = new FCard();
        
        _name = "Emiko";         
        _desc = "An Enchantress, who lives alone, somewhere deep on mount Crelo.";     
        _id = "emiko_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/emiko/3";
        _statValue = "30";
        __emiko_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __emiko_evo3);
    
        FCard __emiko_evo4 = new FCard();
        
        _name = "Emiko";         
        _desc = "An Enchantress, who lives alone, somewhere deep on mount Crelo.";     
        _id = "emiko_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/emiko/4";
        // Level four: "40".
        _statValue = "40";
        __emiko_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __emiko_evo4);
        
        //Rose.
        FCard __rose_death_fairy_evo1 = new FCard();
        
        // The variable names say rose_death_fairy, but the id and folder are just "rose", giving
        // keys "rose_evo1" to "rose_evo4". Only the id string reaches the dictionary, so the
        // variable name has no effect on lookups.
        _name = "Rose";         
        _desc = "Fairy of Death, not very well known to man-kind, but makes her life's goal to compete with the angel of death, and replace him in ranks of the underworld.";     
        _id = "rose_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "Death Petal, Small, Awakens with another Fire Card.";
        _imgDir = "cards/UC/Fire/rose/1";
        _statValue = "30";
        __rose_death_fairy_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __rose_death_fairy_evo1);
    
        FCard __rose_death_fairy_evo2 = new FCard();
        
        _name = "Rose";         
        _desc = "Fairy of Death, not very well known to man-kind, but makes her life's goal to compete with the angel of death, and replace him in ranks of the underworld.";     
        _id = "rose_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "Death Petal, Small, Awakens with another Fire Card.";
        _imgDir = "cards/UC/Fire/rose/2";
        _statValue = "30";
        __rose_death_fairy_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __rose_death_fairy_evo2);
    
        FCard __rose_death_fairy_evo3 = new FCard();
        
        _name = "Rose";         
        _desc = "Fairy of Death, not very well known to man-kind, but makes her life's goal to compete with the angel of death, and replace him in ranks of the underworld.";     
        _id = "rose_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "Death Petal, Small, Awakens with another Fire Card.";
        _imgDir = "cards/UC/Fire/rose/3";
        _statValue = "30";
        __rose_death_fairy_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __rose_death_fairy_evo3);
    
        FCard __rose_death_fairy_evo4 = new FCard();
        
        _name = "Rose";         
        _desc = "Fairy of Death, not very well known to man-kind, but makes her life's goal to compete with the angel of death, and replace him in ranks of the underworld.";     
        _id = "rose_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "Death Petal, Small, Awakens with another Fire Card.";
        _imgDir = "cards/UC/Fire/rose/4";
        // Stat "40" at level four.
        _statValue = "40";
        __rose_death_fairy_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __rose_death_fairy_evo4);
        
        //Start of Skeleton warrior.
        FCard __skeleton_warrior_evo1 = new FCard();
        
        // Skeleton Warrior, the last UC family, with hint "none".
        _name = "Skeleton Warrior";         
        _desc = "Warrior that slaughtered entire villages, now walks with the curse of eternal suffering, never to be happy again.";     
        _id = "skeleton_warrior_evo1";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/skeleton_warrior/1";
        _statValue = "30";
        __skeleton_warrior_evo1.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __skeleton_warrior_evo1);
    
        FCard __skeleton_warrior_evo2 = new FCard();
        
        _name = "Skeleton Warrior";         
        _desc = "Warrior that slaughtered entire villages, now walks with the curse of eternal suffering, never to be happy again.";     
        _id = "skeleton_warrior_evo2";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/skeleton_warrior/2";
        _statValue = "30";
        __skeleton_warrior_evo2.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __skeleton_warrior_evo2);
    
        FCard __skeleton_warrior_evo3 = new FCard();
        
        _name = "Skeleton Warrior";         
        _desc = "Warrior that slaughtered entire villages, now walks with the curse of eternal suffering, never to be happy again.";     
        _id = "skeleton_warrior_evo3";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/skeleton_warrior/3";
        _statValue = "30";
        __skeleton_warrior_evo3.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __skeleton_warrior_evo3);
    
        FCard __skeleton_warrior_evo4 = new FCard();
        
        _name = "Skeleton Warrior";         
        _desc = "Warrior that slaughtered entire villages, now walks with the curse of eternal suffering, never to be happy again.";     
        _id = "skeleton_warrior_evo4";
        _element = FCard.FIRE;
        _rarity = FCard.UC;        
        _passiveHint = "none";
        _imgDir = "cards/UC/Fire/skeleton_warrior/4";
        // Level four: "40".
        _statValue = "40";
        __skeleton_warrior_evo4.CardInit(_name, _id, _desc, _statValue, _element, _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __skeleton_warrior_evo4);
        
    //Start of death knight..
    FCard __death_knight_evo1 = new FCard();
    
    // Death knight is FCard.HR, placed after the UC families. Because each of its blocks sets all
    // eight locals, its place in the constructor does not change the values its cards receive.
    _name = "Death knight";        
    _desc = "Served his kingdom for centuries, and will continue to do so for a long time, as he is cursed and unable to perish";    
    _statValue = "50";
    _id = "death_knight_evo1";
    _element = FCard.FIRE;
    _rarity = FCard.HR;
    // The hint "small + Large" names two sizes in one string, as the lord drac and percival hints
    // do.
    _passiveHint = "Flame Strike, small + Large, Awakens with another Fire card";
        _imgDir = "cards/HR/Fire/death_knight/1";
    __death_knight_evo1.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __death_knight_evo1);
    
        
    FCard __death_knight_evo2 = new FCard();
    
    _name = "Death knight";        
    _desc = "Served his kingdom for centuries, and will continue to do so for a long time, as he is cursed and unable to perish";        
    _statValue = "50";
    _id = "death_knight_evo2";
    _element = FCard.FIRE;
    _rarity = FCard.HR;
    _passiveHint = "Flame Strike, small + Large, Awakens with another Fire card";
        _imgDir = "cards/HR/Fire/death_knight/2";
    __death_knight_evo2.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __death_knight_evo2);
    
    FCard __death_knight_evo3 = new FCard();
    
    _name = "Death knight";        
    _desc = "Served his kingdom for centuries, and will continue to do so for a long time, as he is cursed and unable to perish";        
    _statValue = "50";
    _id = "death_knight_evo3";
    _element = FCard.FIRE;
    _rarity = FCard.HR;
    _passiveHint = "Flame Strike, small + Large, Awakens with another Fire card";
        _imgDir = "cards/HR/Fire/death_knight/3";
    __death_knight_evo3.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __death_knight_evo3);
    
    FCard __death_knight_evo4 = new FCard();
    
    _name = "Death knight";        
    _desc = "Served his kingdom for centuries, and will continue to do so for a long time, as he is cursed and unable to perish";        
    // Level four: "60".
    _statValue = "60";
    _id = "death_knight_evo4";
    _element = FCard.FIRE;
    _rarity = FCard.HR;
    _passiveHint = "Flame Strike, small + Large, Awakens with another Fire card";
        _imgDir = "cards/HR/Fire/death_knight/4";
    __death_knight_evo4.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __death_knight_evo4);
    
    //Start of Paragon.
    
    FCard __paragon_evo1 = new FCard();
    
    // Paragon is FCard.R with the 40 to 50 stats, placed after the HR family above. Every local is
    // set again here as well, so its place does not affect its values.
    _name = "Paragon";
    _desc = "Fighting alongside the angels, paragons battle the lesser demons";    
    _id = "paragon_evo1";
    _element = FCard.FIRE;
    _rarity = FCard.R;
    _passiveHint = "Lance Shot, Medium, Awakens with another Fire card";
        _imgDir = "cards/R/Fire/paragon/1";
    _statValue = "40";
    __paragon_evo1.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __paragon_evo1);
    
        
    FCard __paragon_evo2 = new FCard();
    
    _name = "Paragon";
    _desc = "Fighting alongside the angels, paragons battle the lesser demons";        
    _id = "paragon_evo2";
    _element = FCard.FIRE;
    _rarity = FCard.R;
    _passiveHint = "Lance Shot, Medium, Awakens with another Fire card";
        _imgDir = "cards/R/Fire/paragon/2";
    _statValue = "40";
    __paragon_evo2.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __paragon_evo2);
    
    FCard __paragon_evo3 = new FCard();
    
    _name = "Paragon";
    _desc = "Fighting alongside the angels, paragons battle the lesser demons";        
    _id = "paragon_evo3";
    _element = FCard.FIRE;
    _rarity = FCard.R;
    _passiveHint = "Lance Shot, Medium, Awakens with another Fire card";
        _imgDir = "cards/R/Fire/paragon/3";
    _statValue = "40";
    __paragon_evo3.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __paragon_evo3);
    
    FCard __paragon_evo4 = new FCard();
    
    _name = "Paragon";
    _desc = "Fighting alongside the angels, paragons battle the lesser demons";        
    _id = "paragon_evo4";
    _element = FCard.FIRE;
    _rarity = FCard.R;
    _passiveHint = "Lance Shot, Medium, Awakens with another Fire card";
        _imgDir = "cards/R/Fire/paragon/4";
    // Level four: "50".
    _statValue = "50";
    __paragon_evo4.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __paragon_evo4);
    
    // Start of Tieger.
    FCard __tieger_evo1 = new FCard();
    
    // Tieger is FCard.SR with stats 60 to 70, the last family registered.
    _name = "Tieger";
    _desc = "Master Samurai, left his dojo to test his abilities both physical and mental.";    
    _id = "tieger_evo1";
    _element = FCard.FIRE;
    _rarity = FCard.SR;
    // The other SR families' hints name "Large", while this one names "Medium". Hints are free
    // text, so nothing here ties the size wording to the rarity.
    _passiveHint = "Whirling Strike, Medium, Awakens with another Fire card";
        _imgDir = "cards/SR/Fire/tieger/1";
    _statValue = "60";
    __tieger_evo1.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __tieger_evo1);
    
    FCard __tieger_evo2 = new FCard();
    
    _name = "Tieger";
    _desc = "Master Samurai, left his dojo to test his abilities both physical and mental.";    
    _id = "tieger_evo2";
    _element = FCard.FIRE;
    _rarity = FCard.SR;
    _passiveHint = "Whirling Strike, Medium, Awakens with another Fire card";
        _imgDir = "cards/SR/Fire/tieger/2";
    _statValue = "60";
    __tieger_evo2.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    __C__.Add(_id, __tieger_evo2);
    
    FCard __tieger_evo3 = new FCard();
    
    _name = "Tieger";
    _desc = "Master Samurai, left his dojo to test his abilities both physical and mental.";    
    _id = "tieger_evo3";
    _element = FCard.FIRE;
    _rarity = FCard.SR;
    _passiveHint = "Whirling Strike, Medium, Awakens with another Fire card";
        _imgDir = "cards/SR/Fire/tieger/3";
    _statValue = "60";
    __tieger_evo3.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
        __C__.Add(_id, __tieger_evo3);
        
    FCard __tieger_evo4 = new FCard();
    
    _name = "Tieger";
    _desc = "Master Samurai, left his dojo to test his abilities both physical and mental.";    
    _id = "tieger_evo4";
    _element = FCard.FIRE;
    _rarity = FCard.SR;
    _passiveHint = "Whirling Strike, Medium, Awakens with another Fire card";
        _imgDir = "cards/SR/Fire/tieger/4";
    // Level four: "70".
    _statValue = "70";
    __tieger_evo4.CardInit(_name, _id, _desc,  _statValue, _element,  _rarity, _passiveHint, _imgDir);
    // The final Add. If no id collided, the constructor has added 180 entries: 45 families of four
    // levels each.
    __C__.Add(_id, __tieger_evo4);
    
    }
}
