// Stand-in for the game's server: the dungeons (DungeonHome, FDungeonOther, FDungeonTile, FDungeonBattle):
// the map, enemy and boss fights (paid before, reported after: the fight itself runs on the client),
// chests, the mine and the deck the dungeon fights with.
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class DungeonsApi
{
	static JsonObject Tile(World.DTile t) => Obj(("id", t.Id), ("num", "" + t.Num), ("enemy", t.Enemy), ("type", t.Type),
		("locked", "" + (t.Locked ? 1 : 0)), ("chest", "" + t.Chest), ("cost", "" + t.Cost), ("item", t.Item), ("tag", t.Tag),
		("minedata", Obj(("lvl", "" + t.MineLvl), ("rate", "" + t.MineRate), ("storge", "" + t.MineStorage), ("cost", "" + t.MineCost),
			("current", "" + t.MineCurrent))),
		("en_cards", Arr(t.EnCards, c => Obj(("cardid", c.CardId), ("cardhp", "" + c.Hp), ("cardatk", "" + c.Atk), ("cardlvl", "" + c.Lvl)))));

	public static void Map(WebApplication app, World w)
	{
		On(app, w, "/secure_api/dungeons/getdata.php", (r, p) =>
		{
			var d = w.DungeonOf(p);
			var deck = w.DeckCards(p, d.Deck);
			return Ok(("tiles", Arr(d.Tiles, t => Tile(t))),
				("ranklist", string.Join("\\n", w.Players.Values.Select(x => (x, w.Ext(x).Dungeon?.Level ?? 1)).OrderByDescending(x => x.Item2)
					.Take(10).Select((x, i) => $"#{i + 1} {x.x.Name} Lv.{x.Item2}"))),
				("reward_data", "Defeat the boss for shards and keys.\\nChests need a key of their colour."),
				("bossData", Obj(("boss", d.Boss), ("hp", "" + d.BossHp), ("maxhp", "" + d.BossMaxHp), ("atk", "" + d.BossAtk),
					("complete", d.BossHp <= 0 ? "Defeated" : $"{d.BossHp}/{d.BossMaxHp}"), ("cost", "" + d.BossCost))),
				("udata", Obj(("key_bronze", "" + d.KeyBronze), ("key_sliver", "" + d.KeySilver), ("key_gold", "" + d.KeyGold),
					("shards", "" + d.Shards), ("ore", "" + d.Ore), ("deckx", "" + d.Deck), ("xp", "" + d.Xp), ("xpmax", "" + d.XpMax),
					("level", "" + d.Level), ("enegry", "" + d.Energy), ("maxenegry", "" + d.MaxEnergy),
					("owndeck", Arr(deck, c => Obj(("cardid", c.CardId), ("cardhp", "" + World.CardDef(c) * 2), ("cardatk", "" + World.CardAtk(c))))))));
		});

		On(app, w, "/secure_api/dungeons/checkbattle.php", (r, p) =>
		{
			var d = w.DungeonOf(p);
			var t = d.Tiles.FirstOrDefault(x => x.Type == "enemy" && !x.Locked && x.Enemy == r["id"]);
			if (t == null) return Err("no_access");
			if (w.DeckCards(p, d.Deck).Count == 0) return ServerError("Empty Deck", "You can't fight with empty deck!");
			if (d.Energy < t.Cost) return Err("no_energy");
			d.Energy -= t.Cost;
			d.Pending = t.Enemy;
			return Ok();
		});
		On(app, w, "/secure_api/dungeons/battledone.php", (r, p) =>
		{
			var d = w.DungeonOf(p);
			var t = d.Tiles.FirstOrDefault(x => x.Type == "enemy" && x.Enemy == r["id"]);
			if (t == null || d.Pending != t.Enemy) return Err("no_access");
			d.Pending = "";
			t.Type = "question"; t.Enemy = "0"; t.EnCards.Clear();
			foreach (var n in d.Tiles.Where(x => x.Locked).Take(2)) n.Locked = false;
			d.Shards += 20; d.KeyBronze++;
			World.DungeonXp(d, 30);
			return Ok(("rewards", "+20 Shards, +1 Bronze Key, +30 XP"), ("boss", "0"));
		});

		On(app, w, "/secure_api/dungeons/checkbossbattle.php", (r, p) =>
		{
			var d = w.DungeonOf(p);
			if (d.Boss == "0" || r["id"] != d.Boss || d.BossHp <= 0) return Err("no_access");
			if (w.DeckCards(p, d.Deck).Count == 0) return ServerError("Empty Deck", "You can't fight with empty deck!");
			if (d.Energy < d.BossCost) return Err("no_energy");
			d.Energy -= d.BossCost;
			d.BossKey = Guid.NewGuid().ToString("N")[..12];
			return Ok(("key", d.BossKey));
		});
		On(app, w, "/secure_api/dungeons/battlebossdone.php", (r, p) =>
		{
			var d = w.DungeonOf(p);
			if (d.BossKey.Length == 0 || r["k"] != d.BossKey || r["id"] != d.Boss) return Err("no_access");
			d.BossKey = "";
			long dps = double.TryParse(r["tdps"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? (long)Math.Max(0, v) : 0;
			d.BossHp = Math.Max(0, d.BossHp - dps);
			int shards = (int)Math.Min(100, dps / 50);
			d.Shards += shards;
			World.DungeonXp(d, 20);
			string text = $"You dealt {dps} damage, +{shards} Shards";
			if (d.BossHp <= 0) { d.KeyGold++; d.KeySilver++; text += "\nThe boss is defeated! +1 Gold Key, +1 Silver Key"; }
			return Ok(("rewards", text));
		});

		On(app, w, "/secure_api/dungeons/collectchest.php", (r, p) =>
		{
			var d = w.DungeonOf(p);
			var t = d.Tiles.FirstOrDefault(x => x.Type == "chest" && !x.Locked && x.Id == r["id"]);
			if (t == null) return Err("no_access");
			string[] names = { "", "Bronze", "Silver", "Gold" };
			long keys = t.Chest switch { 1 => d.KeyBronze, 2 => d.KeySilver, _ => d.KeyGold };
			if (keys <= 0) return ServerError("No Key", "You need a " + names[t.Chest] + " key to open this chest");
			if (t.Chest == 1) d.KeyBronze--; else if (t.Chest == 2) d.KeySilver--; else d.KeyGold--;
			if (t.Tag == "card") w.GiveCard(p, t.Item); else w.AddItem(p, t.Item, 1);
			var res = Ok(("msg", "You found " + World.ItemName(t.Item) + "!"), ("rewards", Obj(("tag", t.Tag), ("item", t.Item))));
			t.Type = "question"; t.Item = ""; t.Tag = "item";
			return res;
		});

		On(app, w, "/secure_api/dungeons/collectmine.php", (r, p) =>
		{
			var d = w.DungeonOf(p);
			var t = d.Tiles.FirstOrDefault(x => x.Type == "mine" && x.Id == r["id"]);
			if (t == null) return Err("no_access");
			int n = t.MineCurrent;
			d.Ore += n;
			t.MineStored = 0; t.MineSince = DateTime.UtcNow;
			return Ok(("msg", "Collected " + n + " ore"), ("ore", "" + d.Ore));
		});
		On(app, w, "/secure_api/dungeons/mineupgrade.php", (r, p) =>
		{
			var d = w.DungeonOf(p);
			var t = d.Tiles.FirstOrDefault(x => x.Type == "mine" && x.Id == r["id"]);
			if (t == null) return Err("no_access");
			if (d.Shards < t.MineCost) return ServerError("Not Enough Shards", "Upgrading the mine needs " + t.MineCost + " shards");
			d.Shards -= t.MineCost;
			t.MineStored = t.MineCurrent; t.MineSince = DateTime.UtcNow;
			t.MineLvl++; t.MineRate++; t.MineStorage += 50; t.MineCost += 50;
			return Ok(("up", Obj(("lvl", t.MineLvl), ("storage", t.MineStorage), ("rate", t.MineRate), ("cost", t.MineCost))), ("shards", "" + d.Shards));
		});

		On(app, w, "/secure_api/dungeons/setdeck.php", (r, p) =>
		{
			int n = r.Int("decknum");
			if (!w.Ext(p).Decks.ContainsKey(n)) return Err("no_access");
			w.DungeonOf(p).Deck = n;
			return Ok(("deck", "" + n));
		});
	}
}
