/*
 * Tests WebClient and WebServer together over loopback. PasswordAuthenticator serves both sides:
 * as client it claims the user player with its Password, and as server it accepts only that user
 * with its own Password. Each test gets a fresh folder with a 2500-byte build of seeded random
 * bytes and Version.txt set to 1.2. The build is served in 1000-byte chunks, so a download takes
 * three requests. NewFolder and StartServer are shared with LauncherTests.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using AutoUpdater;
using Xunit;

public class PasswordAuthenticator : AutoUpdaterAuthenticator
{
    public string Password;

    public override Task<(string username, string password)> OnClientAuthenticate()
    {
        return Task.FromResult(("player", Password));
    }

    public override Task<bool> OnServerAuthenticate(string username, string password)
    {
        return Task.FromResult(username == "player" && password == Password);
    }
}

public sealed class WebTests : IDisposable
{
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static WebServer StartServer(string versionFilepath, string buildFilepath)
    {
        // Binding to port 0 lets the system pick a free port. It is read and released, then given
        // to WebServer.
        var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint) listener.LocalEndpoint).Port;
        listener.Stop();
        var server = new WebServer { Port = port, VersionFilepath = versionFilepath, BuildFilepath = buildFilepath, ChunkSize = 1000 };
        server.StartServer();
        return server;
    }

    private readonly string folder = NewFolder();
    private readonly byte[] build = new byte[2500];
    private readonly WebServer server;
    private readonly WebClient client;

    public WebTests()
    {
        // The fixed seed gives the same bytes in every run. The file needn't be a real zip here,
        // since only the download is compared.
        new Random(1).NextBytes(build);
        File.WriteAllBytes(Path.Combine(folder, "Build.zip"), build);
        File.WriteAllText(Path.Combine(folder, "Version.txt"), "1.2");
        server = StartServer(Path.Combine(folder, "Version.txt"), Path.Combine(folder, "Build.zip"));
        client = new WebClient { Url = $"http://127.0.0.1:{server.Port}/" };
    }

    public void Dispose()
    {
        server.StopServer();
    }

    [Fact]
    public async Task ClientGetsTheVersionAndDownloadsTheBuildInChunks()
    {
        int lastProgress = 0;
        client.OnDownloadProgress = new DownloadProgressEvent();
        client.OnDownloadProgress.AddListener(percentage => lastProgress = percentage);
        string download = Path.Combine(folder, "Download.zip");

        Assert.Equal("1.2", await client.GetRemoteVersion());
        Assert.True(await client.Download(download));
        Assert.Equal(build, File.ReadAllBytes(download));
        // Progress is 40, 80 and then 100 over the three chunks.
        Assert.Equal(100, lastProgress);
    }

    [Theory]
    [InlineData("secret", true)]
    [InlineData("wrong", false)]
    [InlineData(null, false)]
    public async Task ServerAuthenticatorLetsOnlyTheRightCredentialsThrough(string clientPassword, bool accepted)
    {
        server.Authenticator = new PasswordAuthenticator { Password = "secret" };
        // A null password leaves the client without an Authenticator, so it sends no credentials
        // and the server refuses it as missing them. The 401 makes both the version and the
        // download fail.
        client.Authenticator = clientPassword == null ? null : new PasswordAuthenticator { Password = clientPassword };

        Assert.Equal(accepted ? "1.2" : null, await client.GetRemoteVersion());
        Assert.Equal(accepted, await client.Download(Path.Combine(folder, "Download.zip")));
    }

    [Fact]
    public async Task MissingVersionFileGivesNoVersion()
    {
        // With the file gone, the server answers 404, which Get logs and turns into null.
        File.Delete(Path.Combine(folder, "Version.txt"));

        Assert.Null(await client.GetRemoteVersion());
    }
}
