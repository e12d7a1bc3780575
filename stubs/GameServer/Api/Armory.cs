// Stand-in for the game's server: the armory (FArmoryHome: upgrades; FArmoryUpgrades: card enhance),
// paid with the dungeon's shards and ore.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class ArmoryApi
{
	static JsonObject Row(World.Extra e, World.ArmoryDef d)
	{
		int lvl = e.Armory.GetValueOrDefault(d.Id);
		var (s, o) = World.ArmoryPrice(d, lvl);
		return Obj(("id", d.Id), ("info", d.Info + "\\nLevel " + lvl + "/" + d.MaxLevel), ("title", d.Title), ("price_shards", "" + s),
			("price_ore", "" + o), ("max", lvl >= d.MaxLevel ? "1" : "0"));
	}

	public static void Map(WebApplication app, World w)
	{
		On(app, w, "/secure_api/armory/getarmorydata.php", (r, p) =>
		{
			var e = w.Ext(p);
			var d = w.DungeonOf(p);
			return Ok(("udata", Arr(World.ArmoryDefs, a => Row(e, a))), ("mShards", "" + d.Shards), ("mOre", "" + d.Ore));
		});
		On(app, w, "/secure_api/armory/upgradearmory.php", (r, p) =>
		{
			var e = w.Ext(p);
			var d = w.DungeonOf(p);
			var a = World.ArmoryDefs.FirstOrDefault(x => x.Id == r["id"]);
			if (a == null) return Err("no_access");
			int lvl = e.Armory.GetValueOrDefault(a.Id);
			if (lvl >= a.MaxLevel) return ServerError("Max Level", a.Title + " is already at its highest level");
			var (s, o) = World.ArmoryPrice(a, lvl);
			if (d.Shards < s || d.Ore < o) return ServerError("Not Enough", $"This upgrade needs {s} shards and {o} ore");
			d.Shards -= s; d.Ore -= o;
			e.Armory[a.Id] = lvl + 1;
			return Ok(("data", Row(e, a).With(("mShards", "" + d.Shards), ("mOre", "" + d.Ore))));
		});
		On(app, w, "/secure_api/armory/getarmorycards.php", (r, p) =>
		{
			var e = w.Ext(p);
			return Ok(("udata", Arr(w.CardsOf(p), c =>
			{
				int lvl = e.Enhance.GetValueOrDefault(c.Uid);
				return World.CardRow(c).With(("card_atk", "" + (World.CardAtk(c) + lvl * 10)), ("card_def", "" + (World.CardDef(c) + lvl * 10)),
					("enhancelevel", lvl), ("bonus_speed", lvl));
			})));
		});
		On(app, w, "/secure_api/armory/enhancecard.php", (r, p) =>
		{
			var e = w.Ext(p);
			var d = w.DungeonOf(p);
			var c = w.FindCard(p, r.Int("cid"));
			if (c == null) return Err("no_access");
			int lvl = e.Enhance.GetValueOrDefault(c.Uid);
			var (s, o) = World.EnhancePrice(lvl);
			if (d.Shards < s || d.Ore < o) return ServerError("Not Enough", $"Enhancing this card needs {s} shards and {o} ore");
			d.Shards -= (int)s; d.Ore -= (int)o;
			e.Enhance[c.Uid] = ++lvl;
			return Ok(("udata", Obj(("lvl", "" + lvl), ("speed", "" + (World.Info(c).Speed + lvl)), ("atk", "" + (World.CardAtk(c) + lvl * 10)),
				("def", "" + (World.CardDef(c) + lvl * 10)), ("mShards", "" + d.Shards), ("mOre", "" + d.Ore))));
		});
	}
}
