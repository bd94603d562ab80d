// Stand-in for the game's server: starts GameServer on 127.0.0.1 (port: the argument, else GAME_SERVER_PORT, else 5080).
using System;
using System.Threading;
int port = args.Length > 0 ? int.Parse(args[0])
    : int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int p) ? p : 5080;
var server = new GameServer();
server.Start(port);
Console.WriteLine($"listening on {server.BaseUrl}");
Thread.Sleep(Timeout.Infinite);
