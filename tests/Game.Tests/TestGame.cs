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

	/// <summary>Boots with the seeded player's saved login, passes the start-up check and opens scene.</summary>
	public TestGame LogIn(string scene)
	{
		Boot();
		FastDataManager.fastData.saveDataLogin("demotoken1", "Demo", "1", "1", "f");
		UnityEngine.SceneManagement.SceneManager.LoadScene(Host.FirstScene);
		Host.Settle();
		Host.Command("scene " + scene);
		return this;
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
