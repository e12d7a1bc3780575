using System.Net;
using System.Net.Sockets;
using GameServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests;

/// <summary>
/// One game for one test: the GameServer stand-in on a free loopback port with a fresh world, and the game
/// booted as the Player boots it, with its own data folder.
/// </summary>
public sealed class TestGame : IDisposable
{
	public readonly WebApplication Server;
	public readonly World World;
	public readonly Host Host = new Host();
	public readonly string Url;
	readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>Starts the server; the game is booted by Boot or LogIn.</summary>
	public TestGame(Action<World> setup = null)
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Url = "http://127.0.0.1:" + port;
		Server = ServerApp.Create(new[] { "--urls", Url });
		World = Server.Services.GetRequiredService<World>();
		setup?.Invoke(World);
		Server.StartAsync().GetAwaiter().GetResult();
	}

	public TestGame Boot(string scene = Host.FirstScene)
	{
		Host.Boot(Url + "/secure_api/server/gameconfig.php", data, scene);
		return this;
	}

	/// <summary>
	/// Boots with the seeded player's saved login, passes the start-up check, continues through the data load
	/// (card catalogue, art, icons) to the home screen, as the player does, and opens scene.
	/// </summary>
	public TestGame LogIn(string scene)
	{
		Boot();
		FastDataManager.fastData.saveDataLogin("demotoken1", "Demo", "1", "1", "f");
		// the start-up screen asks the game-config address again, as on a new start
		FastLinks.fastLink.HOST = Url + "/secure_api/server/gameconfig.php";
		UnityEngine.SceneManagement.SceneManager.LoadScene(Host.FirstScene);
		Host.Settle();
		Host.Command("call UserLoginCheck.userHome");
		if (scene == "sceneLoadData") return this;
		Host.Command("call FAssetLoad.DoDownloadData");
		for (int i = 0; i < 60 && Host.Loaded[^1] != "sceneHome"; i++) Host.Command("wait 1");
		if (scene != "sceneHome") Host.Command("scene " + scene);
		return this;
	}

	/// <summary>A game logged in as the seeded player and on scene (see LogIn).</summary>
	public static TestGame In(string scene, Action<World> setup = null) => new TestGame(setup).LogIn(scene);

	/// <summary>The seeded player, Demo (id 1), in the server's world.</summary>
	public World.Player Demo => World.Players[1];

	/// <summary>Opens a scene, as the game does by name.</summary>
	public TestGame Open(string scene)
	{
		Host.Command("scene " + scene);
		return this;
	}

	/// <summary>Closes the game and starts it again on the same data folder (a saved login stays).</summary>
	public void Restart()
	{
		Host.Shutdown();
		Host.Boot(Url + "/secure_api/server/gameconfig.php", data);
	}

	public string Text(string path) => Host.TextOf(Host.Get(path));

	public void Dispose()
	{
		Host.Shutdown();
		Server.StopAsync().GetAwaiter().GetResult();
		((IDisposable)Server).Dispose();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
