/*
 * Report kinds; Tenant is the only one, with value 0.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public enum ReportType
    {
        Tenant
    }
}
