// Stand-in for the game's server: helpers of the card, trade, shop, mission, war, dungeon and armory areas
// (card lists sent by the client, a blank pack image).
namespace GameServer;

static class CardHelpers
{
	/// <summary>The ids of a list sent as ",,id1,id2" (empty parts skipped).</summary>
	public static List<string> Ids(string list) => list.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

	/// <summary>The owned cards named by a ",,uid1,uid2" list, or null when one of them is not the player's.</summary>
	public static List<OwnedCard> OwnCards(World w, World.Player p, string list)
	{
		var res = new List<OwnedCard>();
		foreach (var s in Ids(list))
		{
			var c = int.TryParse(s, out var uid) ? w.FindCard(p, uid) : null;
			if (c == null || res.Contains(c)) return null;
			res.Add(c);
		}
		return res;
	}

	/// <summary>A 1x1 PNG as base64 (pack images).</summary>
	public const string PngB64 = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";
}
