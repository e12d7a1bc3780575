// Stand-in for the game's server: friend requests and factions (members and their roles, join requests,
// invites, battle history, battle line-up). Friendships themselves are Player.Friends, membership Player.GuildId.
namespace GameServer;

public partial class World
{
	public record GuildBattle(string Against, int Points, DateTime Time, string Info);

	public class Guild
	{
		public string Id = "", Name = "", Info = "";
		public int IconId = 1, Wins, Losses, MaxMembers = 30, MaxOfficers = 3;
		public long Fp;
		/// <summary>Player id → "leader", "officer" or "member" (kept in step with Player.GuildId).</summary>
		public Dictionary<int, string> Roles = new();
		/// <summary>Players asking to join (incoming) and players the faction invited (outgoing).</summary>
		public HashSet<int> JoinRequests = new(), Invites = new();
		public List<GuildBattle> History = new();
		/// <summary>Player id → battle line-up role ("striker", "support", "sub").</summary>
		public Dictionary<int, string> Lineup = new();
	}

	public readonly Dictionary<string, Guild> Guilds = new();
	/// <summary>Friend requests sent and not yet answered: (from, to).</summary>
	public readonly HashSet<(int From, int To)> FriendRequests = new();
	public int MaxFriends = 50;
	public int NextGuildId = 1;

	public Guild GuildOf(Player p) => Guilds.TryGetValue(p.GuildId, out var g) && g.Roles.ContainsKey(p.Id) ? g : null;
	public IEnumerable<Player> MembersOf(Guild g) => g.Roles.Keys.Select(FindPlayer).Where(m => m != null);

	public Guild NewGuild(string name, Player leader)
	{
		var g = new Guild { Id = "" + NextGuildId++, Name = name };
		Guilds[g.Id] = g;
		if (leader != null) Join(g, leader, "leader");
		return g;
	}

	public void Join(Guild g, Player p, string role = "member")
	{
		if (Guilds.TryGetValue(p.GuildId, out var old)) { old.Roles.Remove(p.Id); old.Lineup.Remove(p.Id); }
		p.GuildId = g.Id;
		g.Roles[p.Id] = role;
		g.Lineup[p.Id] = "sub";
		foreach (var o in Guilds.Values) { o.JoinRequests.Remove(p.Id); o.Invites.Remove(p.Id); }
	}

	public void Leave(Guild g, Player p)
	{
		g.Roles.Remove(p.Id);
		g.Lineup.Remove(p.Id);
		if (p.GuildId == g.Id) p.GuildId = "0";
	}

	void SeedSocial()
	{
		var pl = Players;
		// Demo's faction "Demo Knights" (id 1): Demo leader, Aria officer, Borin member; Elwen asks to join; Fenna is invited
		var g1 = NewGuild("Demo Knights", pl[1]);
		g1.IconId = 3; g1.Fp = 12500; g1.Wins = 5; g1.Losses = 2; g1.Info = "Knights of the demo realm. Be active!";
		Join(g1, pl[2], "officer"); Join(g1, pl[3]);
		g1.Lineup[1] = "striker"; g1.Lineup[2] = "striker"; g1.Lineup[3] = "support";
		g1.JoinRequests.Add(6); g1.Invites.Add(7);
		g1.History.Add(new GuildBattle("Shadow Clan", 320, DateTime.UtcNow.AddDays(-1), "Demo Knights won against Shadow Clan"));
		g1.History.Add(new GuildBattle("Iron Wolves", -120, DateTime.UtcNow.AddDays(-3), "Demo Knights lost against Iron Wolves"));
		// other factions: "Shadow Clan" (id 2): Cyra leader, Dax member; "Iron Wolves" (id 3): no members
		var g2 = NewGuild("Shadow Clan", pl[4]);
		pl[4].Gems = 1500; // enough for a rename (1000 gems)
		g2.IconId = 5; g2.Fp = 9800; g2.Wins = 3; g2.Losses = 4; g2.Info = "We strike from the dark.";
		Join(g2, pl[5]);
		var g3 = NewGuild("Iron Wolves", null);
		g3.IconId = 2; g3.Fp = 4000; g3.Info = "Looking for members.";
		// friend requests: Cyra → Demo (incoming), Demo → Dax (sent)
		FriendRequests.Add((4, 1));
		FriendRequests.Add((1, 5));
	}
}
