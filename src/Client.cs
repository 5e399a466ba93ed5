/*
 * Abstract Unity component for the download side: subclasses report the remote version string and
 * download the update to a given path, and can raise the start and progress events.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace AutoUpdater
{
    public abstract class Client : MonoBehaviour
    {
        [Header("Client Settings")]
        [Tooltip("Optional authenticator to be used when communicating with the server.")]
        public AutoUpdaterAuthenticator Authenticator;
        public UnityEvent OnDownloadStarted;
        public DownloadProgressEvent OnDownloadProgress;
        
        /// <summary>
        /// Launcher treats a null result as a failure to get the latest version.
        /// </summary>
        public abstract Task<string> GetRemoteVersion();
        public abstract Task<bool> Download(string downloadLocation);
    }
}
