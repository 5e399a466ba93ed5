/*
 * Runs the whole launcher against a live WebServer on a loopback port. Each test gets a fresh
 * folder holding a build with Version.txt set to 2.0 and a shell script, game.sh, that creates a
 * file named started when run. The zip of this build is served, and the launcher downloads into
 * Temp.zip and installs into Game. The game runs as a separate process, so tests poll for the
 * started file rather than checking for it at once.
 */
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading.Tasks;
using AutoUpdater;
using Xunit;

public sealed class LauncherTests : System.IDisposable
{
    private readonly string folder = WebTests.NewFolder();
    private readonly WebServer server;
    private readonly GameLauncher launcher;
    private string Installed(string file) => Path.Combine(folder, "Game", file);

    public LauncherTests()
    {
        string build = Directory.CreateDirectory(Path.Combine(folder, "Build")).FullName;
        File.WriteAllText(Path.Combine(build, "Version.txt"), "2.0");
        File.WriteAllText(Path.Combine(build, "game.sh"), "#!/bin/sh\ntouch started\n");
        // 0b111_101_101 is rwxr-xr-x, so the extracted script can be run by Process.Start.
        File.SetUnixFileMode(Path.Combine(build, "game.sh"), (UnixFileMode) 0b111_101_101);
        ZipFile.CreateFromDirectory(build, Path.Combine(folder, "Build.zip"));
        server = WebTests.StartServer(Path.Combine(build, "Version.txt"), Path.Combine(folder, "Build.zip"));
        launcher = new GameLauncher
        {
            Client = new WebClient { Url = $"http://127.0.0.1:{server.Port}/" },
            Installer = new ZipInstaller(),
            DownloadLocation = Path.Combine(folder, "Temp.zip"),
            InstallFolder = Path.Combine(folder, "Game"),
            GameFilepath = "game.sh",
            QuitOnLaunchGame = false,
        };
    }

    public void Dispose()
    {
        // xUnit disposes the class after each test, so every test's server is closed.
        server.StopServer();
    }

    private Task<bool> GameStarted()
    {
        return AsyncUtils.WaitUntilTrue(() => File.Exists(Installed("started")));
    }

    [Fact]
    public async Task RunDownloadsInstallsAndStartsTheGame()
    {
        await launcher.Run();

        Assert.Equal("2.0", File.ReadAllText(Installed("Version.txt")));
        Assert.True(await GameStarted());
    }

    [Fact]
    public async Task RunStartsAnUpToDateGameWithoutDownloading()
    {
        // Extracting the served build first puts the same Version.txt in Game. Run is then
        // expected to start the game without downloading, which the missing Temp.zip shows.
        ZipFile.ExtractToDirectory(Path.Combine(folder, "Build.zip"), Path.Combine(folder, "Game"));

        await launcher.Run();

        Assert.True(await GameStarted());
        Assert.False(File.Exists(launcher.DownloadLocation));
    }

    [Fact]
    public async Task RunWithoutAutoLaunchLeavesAnUpToDateGameAlone()
    {
        ZipFile.ExtractToDirectory(Path.Combine(folder, "Build.zip"), Path.Combine(folder, "Game"));
        bool launching = false;
        launcher.OnLaunchingGame = new UnityEngine.Events.UnityEvent();
        launcher.OnLaunchingGame.AddListener(() => launching = true);
        // With the game already up to date and AutoLaunchGame off, Run is expected not to raise
        // OnLaunchingGame at all.
        launcher.AutoLaunchGame = false;

        await launcher.Run();

        Assert.False(launching);
    }

    [Fact]
    public async Task RunWithoutAServerFails()
    {
        string failure = null;
        launcher.OnLauncherFailed = new UnityEngine.Events.UnityEvent<string>();
        launcher.OnLauncherFailed.AddListener(error => failure = error);
        // Stopping the server makes the first request, the version check, fail.
        server.StopServer();

        await launcher.Run();

        Assert.Equal(Messages.LauncherFailed("Failed to get the latest version."), failure);
    }

    [Fact]
    public async Task StartWithoutAutoUpdateStartsTheGameWithoutAskingTheServer()
    {
        ZipFile.ExtractToDirectory(Path.Combine(folder, "Build.zip"), Path.Combine(folder, "Game"));
        // Points the client at port 1 so that any request would fail. The game still starts only
        // because AutoUpdate is off.
        launcher.Client = new WebClient { Url = "http://127.0.0.1:1/" };
        launcher.AutoUpdate = false;

        // Calls the non-public Start through reflection, the way Program does in place of Unity.
        typeof(Launcher).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(launcher, null);

        Assert.True(await GameStarted());
    }

    [Fact]
    public async Task ZipInstallerRefusesAFileThatIsNotAZip()
    {
        File.WriteAllText(Path.Combine(folder, "Temp.zip"), "not a zip");

        Assert.False(await new ZipInstaller().Install(Path.Combine(folder, "Temp.zip"), Path.Combine(folder, "Game")));
    }
}
