namespace ZENDENIX.Mobile.Shared.CommonEnums
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
