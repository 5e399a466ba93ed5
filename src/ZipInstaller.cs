/*
 * Unpacks the downloaded zip into the install folder, overwriting files already there, and returns
 * the result as a completed task. A missing source file, or data that isn't a valid zip, is logged
 * and gives false.
 */
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace AutoUpdater
{
    public class ZipInstaller : Installer
    {
        public override Task<bool> Install(string source, string target)
        {
            OnInstallingGame?.Invoke();
            if (!File.Exists(source))
            {
                Logger.Error(Messages.FileNotFound(source));
                return Task.FromResult(false);
            }

            try
            {
                ZipFile.ExtractToDirectory(source, target, true);
            }
            catch (InvalidDataException e)
            {
                Logger.Error(Messages.FileReadException(source, e.Message));
                return Task.FromResult(false);
            }

            return Task.FromResult(true);
        }
    }
}
