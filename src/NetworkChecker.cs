/*
 * Reports whether any network interface is up, which does not prove that the internet can be
 * reached.
 */
using System.Net.NetworkInformation;

namespace AutoUpdater
{
    public class NetworkChecker
    {
        public static bool IsInternetAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
