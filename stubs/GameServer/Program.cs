// Stand-in for the game's server: a small world in memory answering the paths the client requests.
// Start: dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080 [--chat http://127.0.0.1:5081]
// (the options that set the start-up answers and the raid's end are listed in the README)
var app = GameServer.ServerApp.Create(args);
app.Run();
