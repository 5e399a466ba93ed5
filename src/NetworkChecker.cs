namespace AutoUpdater
{
    public class NetworkChecker
    {
    }
}
