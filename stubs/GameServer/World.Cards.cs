// Stand-in for the game's server: the card catalogue and the cards that players own (shared by every area).
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>One catalogue card (what the client's CardManager knows by id).</summary>
public class CardInfo
{
	public string Id, Name, Info, LvlMax, Element, Rarity, Skill, Img;
	public int Atk, Def, Speed, Stage, PartyCost, MpCost, Value;
	public bool HasSkill => Skill.Length > 0 && Skill != "none";
	public string SkillName => HasSkill ? Skill.Split(',')[0].Trim() : "none";
}

/// <summary>A card a player owns. Owner 0 = owned by nobody (in a gift box or a trade).</summary>
public class OwnedCard
{
	public int Uid;
	public int Owner;
	public string CardId = "";
	public int Level = 1;
	public int Xp;
	public bool Locked;
	public int SkillLevel = 1;
}

public partial class World
{
	public static readonly Dictionary<string, CardInfo> Catalogue = BuildCatalogue();
	/// <summary>Every owned card of every player (filter by Owner).</summary>
	public readonly List<OwnedCard> Cards = new();
	public int NextCardUid = 1000;
	/// <summary>The catalogue version sent as card_cache; change it to make the client download the card art again.</summary>
	public string CardCache = "1";

	static Dictionary<string, CardInfo> BuildCatalogue()
	{
		var rareBase = new Dictionary<string, int> { ["c"] = 100, ["uc"] = 180, ["r"] = 300, ["hr"] = 450, ["sr"] = 650, ["mr"] = 900 };
		var rareCost = new Dictionary<string, int> { ["c"] = 4, ["uc"] = 6, ["r"] = 9, ["hr"] = 12, ["sr"] = 16, ["mr"] = 20 };
		var d = new Dictionary<string, CardInfo>();
		// the client's own card data (Card_Fire, Card_Water, Card_Wind) fills a card registry
		var registry = new CardManager();
		new Card_Fire(registry);
		new Card_Water(registry);
		new Card_Wind(registry);
		foreach (var f in registry.array_C.Values)
		{
			var r = (Id: f.cardId, Name: f.cardName, Info: f.cardInfo, LvlMax: f.cardMaxLevel, Element: f.cardType, Rarity: f.cardRareType, Skill: f.cardSkillInfo, Img: f.cardImagePath);
			int stage = int.TryParse(r.Id[^1..], out var s) && r.Id.Contains("_evo") ? s : 1;
			int b = rareBase.GetValueOrDefault(r.Rarity, 100) * (2 + stage) / 3;
			d[r.Id] = new CardInfo
			{
				Id = r.Id, Name = r.Name, Info = r.Info, LvlMax = r.LvlMax, Element = r.Element, Rarity = r.Rarity, Skill = r.Skill, Img = r.Img,
				Stage = stage, Atk = b, Def = b * 4 / 5, Speed = 10 + stage * 5, PartyCost = rareCost.GetValueOrDefault(r.Rarity, 5),
				MpCost = rareCost.GetValueOrDefault(r.Rarity, 5) / 2 + 1, Value = b,
			};
		}
		// the dungeon boss's card, which the map's boss preview takes from the catalogue
		d[DungeonBossCard] = new CardInfo
		{
			Id = DungeonBossCard, Name = "Great Wyrm Draxsul", Info = "The wyrm that guards the dungeon's depths.", LvlMax = "100",
			Element = "fire", Rarity = "mr", Skill = "none", Img = "cards/MR/Fire/great_wyrm_draxsul/4", Stage = 4,
			Atk = 1200, Def = 960, Speed = 30, PartyCost = 20, MpCost = 11, Value = 1200,
		};
		return d;
	}

	public IEnumerable<OwnedCard> CardsOf(Player p) => Cards.Where(c => c.Owner == p.Id);
	public OwnedCard FindCard(Player p, int uid) => Cards.FirstOrDefault(c => c.Uid == uid && c.Owner == p.Id);

	/// <summary>The owned cards named by a ",,uid1,uid2" list (empty parts skipped), or null when one of them is not the player's.</summary>
	public List<OwnedCard> OwnCards(Player p, string list)
	{
		var res = new List<OwnedCard>();
		foreach (var s in list.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
		{
			var c = int.TryParse(s, out var uid) ? FindCard(p, uid) : null;
			if (c == null || res.Contains(c)) return null;
			res.Add(c);
		}
		return res;
	}

	/// <summary>Adds a new card (catalogue id) to the player's cards.</summary>
	public OwnedCard GiveCard(Player p, string cardId, int level = 1)
	{
		var c = new OwnedCard { Uid = NextCardUid++, Owner = p?.Id ?? 0, CardId = cardId, Level = level };
		Cards.Add(c);
		return c;
	}

	public static CardInfo Info(OwnedCard c) => Catalogue.TryGetValue(c.CardId, out var i) ? i : Catalogue.Values.First();
	public static int CardAtk(OwnedCard c) => Info(c).Atk + (c.Level - 1) * 12;
	public static int CardDef(OwnedCard c) => Info(c).Def + (c.Level - 1) * 10;
	public static int XpNeeded(OwnedCard c) => c.Level * 100;
	public static int MaxLevel(OwnedCard c) => int.TryParse(Info(c).LvlMax, out var m) ? m : 1;

	/// <summary>A random catalogue card of that rarity (a summon, a ticket).</summary>
	public string RandomCardId(string rarity)
	{
		var l = Catalogue.Values.Where(i => i.Rarity == rarity && i.Stage == 1).ToList();
		if (l.Count == 0) l = Catalogue.Values.ToList();
		return l[Rng.Next(l.Count)].Id;
	}

	/// <summary>The card row most card lists read (card_uid, card_path = catalogue id, stats as strings, flags "true"/"false").</summary>
	public static JsonObject CardRow(OwnedCard c)
	{
		var i = Info(c);
		return new JsonObject
		{
			["card_uid"] = "" + c.Uid, ["card_path"] = c.CardId, ["card_atk"] = "" + CardAtk(c), ["card_def"] = "" + CardDef(c),
			["card_lvl"] = "" + c.Level, ["card_maxlvl"] = "" + MaxLevel(c), ["card_skill_level"] = "" + c.SkillLevel, ["card_maxskill_lvl"] = "10",
			["card_has_skill"] = i.HasSkill ? "true" : "false", ["card_type"] = i.Element, ["card_rare_type"] = i.Rarity,
			["card_skill_id"] = i.HasSkill ? i.Id.Split("_evo")[0] : "none", ["card_skill_name"] = i.SkillName,
			["card_locked"] = c.Locked ? "true" : "false", ["card_cur_xp"] = "" + c.Xp, ["card_xp_needed"] = "" + XpNeeded(c),
			["card_mp_spent"] = "0", ["card_mp_cost"] = "" + i.MpCost, ["card_oty"] = "1", ["card_value"] = "" + i.Value,
			["card_party_cost"] = "" + i.PartyCost, ["stage"] = "" + i.Stage, ["speed"] = i.Speed,
		};
	}

	/// <summary>The catalogue as _getcarddata.php sends it.</summary>
	public static JsonArray CatalogueJson() => new(Catalogue.Values.Select(i => (JsonNode)new JsonObject
	{
		["card_imgid"] = i.Id, ["card_name"] = i.Name, ["card_info"] = i.Info, ["card_skill_info"] = i.Skill, ["lvl"] = "1",
		["lvl_max"] = i.LvlMax, ["image_path"] = i.Img, ["element_type"] = i.Element, ["rare_type"] = i.Rarity, ["img_path"] = i.Img,
		["a"] = "" + i.Atk, ["d"] = "" + i.Def, ["s"] = "" + i.Speed,
	}).ToArray());
}
