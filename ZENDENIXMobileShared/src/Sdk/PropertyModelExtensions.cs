/*
 * Builds a tenant report request for a property, copying only its PropertyId.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static class PropertyModelExtensions
    {
        public static ReportRequestInputModel ToTenantReportRequestInputModel(this PropertySearchDetailViewModel property)
        {
            return new ReportRequestInputModel { PropertyId = property.PropertyId, ReportType = ReportType.Tenant };
        }
    }
}
