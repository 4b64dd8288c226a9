/*
 * Sends each message to the System.Diagnostics trace listeners under the ZENDENIX category,
 * prefixed with its level.
 */
using System.Diagnostics;
using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Shared
{
    public class LoggingService : ILoggingService
    {
        public void Log(LogLevel level, string message)
        {
            Trace.WriteLine($"{level}: {message}", "ZENDENIX");
        }
    }
}
