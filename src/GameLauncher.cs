/*
 * Starts the installed game as a new process whose working directory is the install folder. If the
 * executable is missing under InstallFolder, it logs the error and raises OnLauncherFailed
 * instead. Both paths return an already completed task, so callers never wait for the game to
 * exit.
 */
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace AutoUpdater
{
    public class GameLauncher : Launcher
    {
        [Tooltip("The relative path from the installation folder to the game's executable.")]
        public string GameFilepath = "Game.exe";

        public override Task LaunchGame()
        {
            string gameFile = Path.Combine(InstallFolder, GameFilepath);
            if (!File.Exists(gameFile))
            {
                string error = Messages.FileNotFound(gameFile);
                Logger.Error(error);
                OnLauncherFailed?.Invoke(error);
                return Task.CompletedTask;
            }

            Process.Start(new ProcessStartInfo(Path.GetFullPath(gameFile)) { WorkingDirectory = InstallFolder });
            return Task.CompletedTask;
        }
    }
}
