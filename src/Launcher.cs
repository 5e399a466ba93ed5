/*
 * Drives the update cycle at startup. When AutoUpdate is on, it compares the version string from
 * the Client with the contents of the local version file; if they differ, or there is no local
 * file, it downloads through the Client, installs through the Installer, then may launch the game
 * and quit. A failed version fetch, download or install is logged and passed to OnLauncherFailed,
 * which ends the run. With no network it logs an error without raising OnLauncherFailed and may
 * still launch the installed game. Subclasses supply only how the game is started.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace AutoUpdater
{
    public abstract class Launcher : MonoBehaviour
    {
        [Header("Launcher Settings")]
        public Client Client;
        [Tooltip("The installer that will be used when installing the game.")]
        public Installer Installer;
        [Tooltip("The download location. You can leave this empty if you want.")]
        public string DownloadLocation = "Temp.zip";
        [Tooltip("The path to the folder where the application is/will be installed. This should be the relative path from the launcher root folder.")]
        public string InstallFolder = "Game";
        [Tooltip("The relative path from the installation folder to the version file.")]
        public string LocalVersionFilepath = "Version.txt";
        [Tooltip("If the game should be automatically updated.")]
        public bool AutoUpdate = true;
        [Tooltip("If the game should be automatically launched when it's up to date.")]
        public bool AutoLaunchGame = true;
        [Tooltip("If the launched should quit when game is started.")]
        public bool QuitOnLaunchGame = true;
        public UnityEvent OnDownloadingGame;
        public UnityEvent<string> OnLauncherFailed;
        public UnityEvent OnLaunchingGame;

        public abstract Task LaunchGame();

        /// <summary>
        /// Unity calls Start as a message, so this is async void and no caller can await it or
        /// observe its exceptions; on the no-update path LaunchGame is called directly, so
        /// OnLaunchingGame is not raised there.
        /// </summary>
        protected virtual async void Start()
        {
            if (!AutoUpdate)
            {
                if (AutoLaunchGame)
                {
                    await LaunchGame();
                    if (QuitOnLaunchGame)
                    {
                        Application.Quit();
                    }
                }
                
                return;
            }
            
            await Run();
        }
        
        /// <summary>
        /// Runs one check-and-update pass and can be called on its own, whatever AutoUpdate is set
        /// to.
        /// </summary>
        public async Task Run()
        {
            if (!NetworkChecker.IsInternetAvailable())
            {
                Logger.Error("Failed to update game, no internet connection.");
                if (AutoLaunchGame)
                {
                    await LaunchGameAndQuit();
                }
                
                return;
            }
            
            string remoteVersion = await Client.GetRemoteVersion();
            if (remoteVersion == null)
            {
                string error = Messages.LauncherFailed("Failed to get the latest version.");
                Logger.Error(error);
                OnLauncherFailed?.Invoke(error);
                return;
            }
            
            Logger.Info(Messages.RemoteVersionInfo(remoteVersion));
            
            // With the defaults this is Game/Version.txt, joined with the platform separator and
            // resolved against the current working directory.
            string localVersionFile = Path.Combine(InstallFolder, LocalVersionFilepath);
            string localVersion = null;
            if (File.Exists(localVersionFile))
            {
                localVersion = File.ReadAllText(localVersionFile);
                if (localVersion == null)
                {
                    var error = Messages.FileNotFound(localVersionFile);
                    Logger.Error(error);
                    OnLauncherFailed?.Invoke(error);
                    return;
                }
            }

            Logger.Info(Messages.LocalVersionInfo(localVersion));
            
            // The whole file content must equal the remote string apart from letter case, so for
            // example "1.2" and "1.2\n" count as different versions and lead to a new download.
            if (localVersion != null && string.Equals(localVersion, remoteVersion, StringComparison.OrdinalIgnoreCase))
            {
                if (AutoLaunchGame)
                {
                    await LaunchGameAndQuit();
                }
            }
            else
            {
                OnDownloadingGame?.Invoke();
                
                // The same DownloadLocation is then passed to the Installer as its source, so the
                // two steps must agree on that path.
                if (!await Client.Download(DownloadLocation))
                {
                    string error = Messages.LauncherFailed("The download failed.");
                    Logger.Error(error);
                    OnLauncherFailed?.Invoke(error);
                    return;
                }

                if (!await Installer.Install(DownloadLocation, InstallFolder))
                {
                    string error = Messages.LauncherFailed("The installation failed.");
                    Logger.Error(error);
                    OnLauncherFailed?.Invoke(error);
                    return;
                }
                
                Logger.Info($"Installed game {DownloadLocation} into {InstallFolder}");
                if (AutoLaunchGame)
                {
                    await LaunchGameAndQuit();
                }
            }
        }

        /// <summary>
        /// Shared by the no-network, up-to-date and just-installed paths; raises OnLaunchingGame
        /// first and quits only after LaunchGame completes, and Application.Quit has no effect
        /// inside the Unity editor.
        /// </summary>
        private async Task LaunchGameAndQuit()
        {
            OnLaunchingGame?.Invoke();
            await LaunchGame();
            if (QuitOnLaunchGame)
            {
                Application.Quit();
            }
        }
    }
}
