// Does the Unity engine's part and no more: creates the components as a scene would,
// sets their inspector fields from the arguments and calls their Start as Unity does.
using System;
using System.Reflection;
using AutoUpdater;

static void Start(Type type, object component)
{
    type.GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(component, null);
}

if (args.Length == 4 && args[0] == "server")
{
    var server = new WebServer { Port = int.Parse(args[1]), VersionFilepath = args[2], BuildFilepath = args[3] };
    Start(typeof(Server), server);
    Console.ReadLine();
    server.StopServer();
}
else if (args.Length == 3 && args[0] == "launcher")
{
    var launcher = new GameLauncher { Client = new WebClient { Url = args[1] }, Installer = new ZipInstaller(), GameFilepath = args[2] };
    Start(typeof(Launcher), launcher);
    Console.ReadLine();
}
else
{
    Console.Error.WriteLine("Usage: server PORT VERSIONFILE BUILDZIP | launcher URL GAMEFILEPATH");
}
