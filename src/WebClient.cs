/*
 * Fetches the version and the build from the update server over HTTP. Every request goes through
 * Get, which appends the path to Url. When an Authenticator is set, Get also adds the username and
 * the password, encrypted with that user's key, as query parameters. Any failure gives null.
 * Download asks for chunks by rising index and writes each one at the offset the server reports,
 * until the File-Size header is reached.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace AutoUpdater
{
    public class WebClient : Client
    {
        [Tooltip("The address of the update server, ending with a slash.")]
        public string Url = "http://localhost:80/";

        private readonly HttpClient http = new HttpClient();

        public override async Task<string> GetRemoteVersion()
        {
            HttpResponseMessage response = await Get("version");
            return response == null ? null : await response.Content.ReadAsStringAsync();
        }

        public override async Task<bool> Download(string downloadLocation)
        {
            OnDownloadStarted?.Invoke();
            // Creates the target or empties an existing one, so bytes from an older, longer
            // download can't remain past the new size.
            File.Create(downloadLocation).Dispose();
            long written = 0, size;
            int index = 0;
            do
            {
                HttpResponseMessage response = await Get("download?index=" + index++);
                if (response == null)
                {
                    return false;
                }

                byte[] data = await response.Content.ReadAsByteArrayAsync();
                long offset = long.Parse(response.Headers.GetValues("Chunk-Offset").First());
                size = long.Parse(response.Headers.GetValues("File-Size").First());
                if (!await ChunkyFile.WriteChunk(downloadLocation, data, offset))
                {
                    return false;
                }

                written += data.Length;
                // An empty build reports 100 at once. For example, 2500 bytes sent in 1000-byte
                // chunks report 40, 80 and then 100.
                int percentage = size == 0 ? 100 : (int) (written * 100 / size);
                OnDownloadProgress?.Invoke(percentage);
                Logger.Info(Messages.DownloadProgress(percentage, downloadLocation));
            }
            while (written < size);

            return true;
        }

        private async Task<HttpResponseMessage> Get(string path)
        {
            string url = Url + path;
            if (Authenticator != null)
            {
                (string username, string password) = await Authenticator.OnClientAuthenticate();
                string encrypted = Cryptographer.Encrypt(password, await Authenticator.GetEncryptionKey(username));
                // Uses & when the path already carries a query, as download?index=0 does.
                url += (path.Contains("?") ? "&" : "?") + $"username={Uri.EscapeDataString(username)}&password={Uri.EscapeDataString(encrypted)}";
            }

            try
            {
                HttpResponseMessage response = await http.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return response;
                }

                // The logged URL is built from Url and path again, so the credentials in the query
                // are left out of the log.
                Logger.Error(Messages.HttpRequestError(Url + path, ((int) response.StatusCode).ToString(), await response.Content.ReadAsStringAsync()));
            }
            catch (HttpRequestException e)
            {
                Logger.Error(Messages.CouldNotConnect(e.Message));
            }

            return null;
        }
    }
}
