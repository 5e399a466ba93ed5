/*
 * Serves a version file and a build, cut into chunks, over HttpListener on every host name at
 * Port. StartServer starts the listener and a listening loop that is not awaited. Each incoming
 * request is answered by its own task, so requests can run at the same time. Every request is
 * first checked with the Authenticator and then routed by path: /version returns the file's bytes,
 * and /download returns the chunk at the index query, with Chunk-Offset and File-Size headers.
 * Errors are logged and sent as UTF-8 text with their status.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace AutoUpdater
{
    public class WebServer : Server
    {
        [Header("Web Server Settings")]
        [Tooltip("The path to the file that holds the latest version.")]
        public string VersionFilepath = "Version.txt";
        [Tooltip("The path to the build that the clients download.")]
        public string BuildFilepath = "Build.zip";
        [Tooltip("The size in bytes of each chunk of the build that is sent.")]
        public int ChunkSize = 1000000;

        private HttpListener listener;

        public override void StartServer()
        {
            listener = new HttpListener();
            listener.Prefixes.Add($"http://*:{Port}/");
            listener.Start();
            Logger.Info(Messages.ConnectionStatus($"Listening on port {Port}"));
            // The loop is discarded rather than awaited, so StartServer returns at once while the
            // loop runs as long as the listener is listening.
            _ = Listen();
        }

        public override void StopServer()
        {
            listener?.Close();
            Logger.Info(Messages.ConnectionStatus("Stopped"));
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                // Answer is not awaited, so a slow reply doesn't hold up accepting the next
                // request.
                _ = Answer(await listener.GetContextAsync());
            }
        }

        private async Task Answer(HttpListenerContext context)
        {
            (int status, byte[] body) = await Respond(context.Request, context.Response);
            // The status has to be set before the body is written, because writing to the output
            // stream sends the headers.
            context.Response.StatusCode = status;
            await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
            context.Response.Close();
        }

        private async Task<(int, byte[])> Respond(HttpListenerRequest request, HttpListenerResponse response)
        {
            // Credentials come from the query string, where WebClient.Get puts them. A missing
            // parameter reads as null.
            string error = await Authenticate(request.QueryString["username"], request.QueryString["password"]);
            if (error != null)
            {
                return Fail(401, error);
            }

            if (request.Url.AbsolutePath == "/version")
            {
                if (!File.Exists(VersionFilepath))
                {
                    return Fail(404, Messages.VersionFileNotFound(VersionFilepath));
                }

                return (200, File.ReadAllBytes(VersionFilepath));
            }

            if (request.Url.AbsolutePath != "/download")
            {
                return Fail(404, Messages.InvalidArgument("path", request.Url.AbsolutePath));
            }

            if (!File.Exists(BuildFilepath))
            {
                return Fail(404, Messages.FileNotFound(BuildFilepath));
            }

            long size = new FileInfo(BuildFilepath).Length;
            if (!int.TryParse(request.QueryString["index"], out int index))
            {
                return Fail(400, Messages.InvalidArgument("index", request.QueryString["index"]));
            }

            (byte[] data, long offset) = await ChunkyFile.ReadChunk(BuildFilepath, index, ChunkSize);
            // Offsets follow index times ChunkSize. With a 2500-byte build and 1000-byte chunks,
            // index 3 gives offset 3000, past the end, so the server answers 400.
            if (data == null || offset > size)
            {
                return Fail(400, Messages.InvalidArgument("index", Messages.IndexOutOfRange("index", index)));
            }

            response.Headers["Chunk-Offset"] = offset.ToString();
            response.Headers["File-Size"] = size.ToString();
            return (200, data);
        }

        private async Task<string> Authenticate(string username, string encryptedPassword)
        {
            if (Authenticator == null)
            {
                return null;
            }

            // Only reached when an Authenticator is set, so a client without one is refused with
            // 401.
            if (username == null || encryptedPassword == null)
            {
                return Messages.AuthenticationError("The credentials are missing.");
            }

            string password;
            try
            {
                // The key is looked up for the claimed username. A password that fails to decrypt
                // with it is returned as an encryption error, which Respond sends as 401.
                password = Cryptographer.Decrypt(encryptedPassword, await Authenticator.GetEncryptionKey(username));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return Messages.EncryptionError(e.Message);
            }

            bool result = await Authenticator.OnServerAuthenticate(username, password);
            Logger.Info(Messages.AuthenticationMessage(result));
            return result ? null : Messages.AuthenticationError($"{username} was refused.");
        }

        private static (int, byte[]) Fail(int status, string error)
        {
            Logger.Error(error);
            // The same text is both logged here and sent to the client as the body.
            return (status, Encoding.UTF8.GetBytes(error));
        }
    }
}
