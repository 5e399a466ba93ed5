/*
 * Polls a condition about once per millisecond until it returns true (result true) or the timeout
 * passes (result false); a timeout left at its default becomes five seconds.
 */
using System;
using System.Threading.Tasks;

namespace AutoUpdater
{
    public class AsyncUtils
    {
        public static async Task<bool> WaitUntilTrue(Func<bool> action, TimeSpan timeout = default(TimeSpan))
        {
            // TimeSpan.Zero equals the default, so a caller cannot ask for a zero timeout; it
            // becomes five seconds.
            if (timeout == default(TimeSpan))
            {
                timeout = TimeSpan.FromSeconds(5);
            }
            
            DateTime startTime = DateTime.Now;
            while (!action())
            {
                if (DateTime.Now - startTime > timeout)
                {
                    return false;
                }

                await Task.Delay(1);
            }

            return true;
        }
    }
}
