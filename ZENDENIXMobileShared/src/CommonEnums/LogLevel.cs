/*
 * The two severities a log entry can be written at.
 */
namespace ZENDENIX.Mobile.Shared.CommonEnums
{
    public enum LogLevel
    {
        Debug,
        Error
    }
}
