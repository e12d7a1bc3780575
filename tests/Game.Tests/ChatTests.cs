/*
 * Starts a Node chat server script for each test on a free loopback port and drives the home
 * scene's chat panel against it, with a socket.io client acting as a second user. The helpers poll
 * with Until, which advances engine frames and real time together, because socket traffic arrives
 * on real time while the UI updates on frames. OpenChat logs in, waits for the connection and
 * opens the panel, then clears the boxes so each test sees only the panel's own errors. Each test
 * disposes the server and clients, which stops the process.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The chat panel (FChatBridge) of the home scene, against the ChatServer stand-in that each test starts.</summary>
public class ChatTests
{
	/// <summary>The ChatServer stand-in (node stubs/ChatServer/server.js PORT) on a free loopback port.</summary>
	sealed class ChatServer : IDisposable
	{
		/// <summary>
		/// The Node process runs for the object's lifetime; Dispose kills it.
		/// </summary>
		readonly Process process;
		public readonly string Url;

		public ChatServer()
		{
			// The port comes from FreePort, which binds to port 0 and reads the port the system
			// assigned.
			Url = "http://127.0.0.1:" + FreePort();
			process = Process.Start(new ProcessStartInfo("node", new[] { Path.Combine(RepoRoot(), "stubs", "ChatServer", "server.js"), Url.Split(':')[2] })
				{ RedirectStandardOutput = true, UseShellExecute = false });
			// Blocks until the server's first output line, which must contain "listening", so no
			// test connects before the server is up.
			Assert.Contains("listening", process.StandardOutput.ReadLine());
		}

		public void Dispose() { process.Kill(); process.WaitForExit(); process.Dispose(); }
	}

	/// <summary>Another user of the chat: a plain socket.io client, logged in as name in guild gid.</summary>
	sealed class OtherUser : IDisposable
	{
		readonly SocketIOClient.SocketIO client;
		/// <summary>
		/// The raw text of every event is queued, so tests can search it for names and messages.
		/// </summary>
		public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();

		public OtherUser(string url, string name, string gid = "0")
		{
			client = new SocketIOClient.SocketIO(new Uri(url));
			client.OnAny((e, ctx) => { Received.Enqueue(ctx.RawText); return Task.CompletedTask; });
			client.ConnectAsync().GetAwaiter().GetResult();
			// Logging in as userid "9" with the given guild id, then waiting for a "joined" event,
			// makes sure the user is in the chat before the test goes on.
			Say("login", new Dictionary<string, string> { ["name"] = name, ["userid"] = "9", ["gid"] = gid });
			Until(() => Received.Any(r => r.Contains("joined")));
		}

		/// <summary>
		/// The send is awaited synchronously, so the message has been emitted before the next step.
		/// </summary>
		public void Say(string e, Dictionary<string, string> data) => client.EmitAsync(e, new object[] { data }).GetAwaiter().GetResult();
		public void Dispose() => client.Dispose();
	}

	static string RepoRoot([CallerFilePath] string source = "")
	{
		// Walks up from the test binary's folder to the first folder containing the server script.
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "stubs", "ChatServer", "server.js"))) return dir.FullName;
		// Otherwise the folder two levels above this source file's directory is used, from the
		// compile-time path.
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));
	}

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Runs frames (and real time, for the socket) until cond holds, at most ~10 real seconds.</summary>
	static void Until(Func<bool> cond)
	{
		// 500 rounds of 0.1 engine seconds plus a 20 ms sleep is the roughly ten second limit; the
		// final assert fails the test if cond never held.
		for (int i = 0; i < 500 && !cond(); i++) { EngineLoop.RunFor(0.1f); Thread.Sleep(20); }
		Assert.True(cond());
	}

	/// <summary>Logs in, opens home (which starts the chat), waits for the chat server's welcome and opens the panel.</summary>
	static TestGame OpenChat(ChatServer chat)
	{
		var game = new TestGame(w => w.ChatUrl = chat.Url).LogIn("sceneHome");
		// The home scene starts the chat, so this waits for the socket connection before the panel
		// opens.
		Until(() => FMessageBox.mb.fchat.isConnected);
		game.Host.Command("call FChatNotify.Show");
		game.Host.Boxes.Clear(); // only the panel's own boxes count
		return game;
	}

	static void Send(TestGame game, string text)
	{
		game.Host.Command("type Canvas/ChatPanel/textInput " + text);
		game.Host.Command("call FChatBridge.SendMessageX");
	}

	[Fact]
	public void GeneralChannelMessagesReachBothUsers()
	{
		using var chat = new ChatServer();
		using var game = OpenChat(chat);
		using var aria = new OtherUser(chat.Url, "Aria");
		Send(game, "hello all");
		// The sender sees its own message under its name, and the other user receives it as well.
		Until(() => game.Text("Canvas/ChatPanel/textNormal").Contains("<b>[Demo]</b> hello all"));
		Until(() => aria.Received.Any(r => r.Contains("hello all") && r.Contains("Demo")));
		aria.Say("chatmsg", new Dictionary<string, string> { ["msg"] = "hi Demo" });
		Until(() => game.Text("Canvas/ChatPanel/textNormal").Contains("<b>[Aria]</b> hi Demo"));
	}

	[Fact]
	public void ChangeChannelMovesToThatChannel()
	{
		using var chat = new ChatServer();
		using var game = OpenChat(chat);
		using var aria = new OtherUser(chat.Url, "Aria");
		// Switching to channel 3 is confirmed by the channel label; Aria stays in channel 1 and
		// never receives the message.
		game.Host.Command("type Canvas/ChatPanel/inputChannel 3");
		game.Host.Command("call FChatBridge.ChangeChannel");
		Until(() => game.Text("Canvas/ChatPanel/textCurrentChannel") == "Channel 3");
		Send(game, "in three");
		Until(() => game.Text("Canvas/ChatPanel/textNormal").Contains("[Demo]</b> in three"));
		Assert.DoesNotContain(aria.Received, r => r.Contains("in three")); // Aria stayed in channel 1
	}

	[Fact]
	public void ChangeChannelRejectsBadNumbers()
	{
		using var chat = new ChatServer();
		using var game = OpenChat(chat);
		// "abc" is not a number, while "11" and "0" are numbers outside 1 to 10, so each raises
		// one of the two errors in order.
		foreach (string bad in new[] { "abc", "11", "0" })
		{
			game.Host.Command("type Canvas/ChatPanel/inputChannel " + bad);
			game.Host.Command("call FChatBridge.ChangeChannel");
		}
		Assert.Equal(new[] { "Error: Please enter a correct channel number [1-10]", "Error: Allowed channel numbers [1-10]",
			"Error: Allowed channel numbers [1-10]" }, game.Host.Boxes);
	}

	[Fact]
	public void GuildPanelMessagesReachTheGuild()
	{
		using var chat = new ChatServer();
		using var game = OpenChat(chat); // Demo is in guild 1
		using var aria = new OtherUser(chat.Url, "Aria", "1");
		// DisplayChatPanel 1 switches to the guild panel, so the message goes to guild 1 and shows
		// in the guild text only.
		game.Host.Command("call FChatBridge.DisplayChatPanel 1");
		Send(game, "guild plan");
		Until(() => game.Text("Canvas/ChatPanel/textGuild").Contains("<b>[Demo]</b> guild plan"));
		Until(() => aria.Received.Any(r => r.Contains("guildMessage") && r.Contains("guild plan")));
		// The normal text may be null when nothing was posted, so it defaults to an empty string.
		Assert.DoesNotContain("guild plan", game.Text("Canvas/ChatPanel/textNormal") ?? "");
	}

	[Fact]
	public void EmptyAndTooLongMessagesAreNotSent()
	{
		using var chat = new ChatServer();
		using var game = OpenChat(chat);
		Send(game, "");
		// 301 characters is refused and 300 is sent, so 300 is the largest allowed length.
		Send(game, new string('x', 301));
		Send(game, new string('y', 300));
		Until(() => game.Text("Canvas/ChatPanel/textNormal").Contains(new string('y', 300)));
		Assert.Equal(new[] { "Error: Please enter a message", "Error: Message is too long" }, game.Host.Boxes);
		Assert.DoesNotContain("xxx", game.Text("Canvas/ChatPanel/textNormal"));
	}

	[Fact]
	public void SendingWithoutChatServerSaysNotConnected()
	{
		// The port comes free from FreePort and nothing listens on it, so the chat never connects.
		using var game = new TestGame(w => w.ChatUrl = "http://127.0.0.1:" + FreePort()).LogIn("sceneHome");
		game.Host.Command("call FChatNotify.Show");
		game.Host.Boxes.Clear();
		Send(game, "anyone?");
		Assert.Equal("Not connected: Not connected to chat server", Assert.Single(game.Host.Boxes));
	}

	// The closed panel's channel callback is cleared, so the next channel message still lands.
	[Fact]
	public void ChannelMessageAfterPanelClosedStillReachesChat()
	{
		using var chat = new ChatServer();
		using var game = OpenChat(chat);
		// Loading the scene again destroys the panel along with the scene's canvas.
		game.Host.Command("scene sceneHome"); // the panel sits under the scene's canvas: it goes with the scene
		// The channel change is sent through the chat object while no panel exists; reopening the
		// panel must show the notice it produced.
		FMessageBox.mb.fchat.SendChangeChannel(4);
		Until(() => FMessageBox.mb.fchat.GetCurrentChannel() == 4);
		game.Host.Command("call FChatNotify.Show");
		Assert.Contains("You are now in channel 4", game.Text("Canvas/ChatPanel/textNormal"));
	}

	// A request to a server that is down ends in GameOffManage's host-error box, not a hang.
	[Fact]
	public void LoginWithServerDownShowsHostError()
	{
		using var game = new TestGame().Boot();
		game.Host.Command("scene sceneLogin");
		// Stopping the game server before login makes the login request fail.
		game.Server.StopAsync().GetAwaiter().GetResult();
		game.Host.Boxes.Clear();
		game.Host.Command("type LoginScreen/textEmail demo@example.com");
		game.Host.Command("type LoginScreen/textPassword secret1");
		game.Host.Command("call UserLogin.LoginUser");
		// No work is left pending after the call, so the failed request has finished rather than
		// waiting.
		Assert.Equal(0, EngineLoop.PendingWork);
		Assert.Equal("Host Error: Server is currently down or maintenance, make sure you have working internet connection.", Assert.Single(game.Host.Boxes));
	}
}
