/*
 * Writes a message at a given log level.
 */
using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Shared
{
    public interface ILoggingService
    {
        void Log(LogLevel level, string message);
    }
}
