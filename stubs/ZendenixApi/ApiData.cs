// Replacement of the product's web API: the records the server keeps (users, devices, properties, schools, traffic counts, sessions, reports, searches).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZendenixApi
{
    public enum PropertyMode { Agent, Web }

    public enum SignInStatus { Success, DeviceNotLinked }

    public class ApiUser
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public ApiProfile Profile { get; set; } = new ApiProfile();
        public List<ApiDevice> Devices { get; set; } = new List<ApiDevice>();
        // property mode → setting name → JSON value
        public Dictionary<PropertyMode, Dictionary<string, string>> Settings { get; set; } = new Dictionary<PropertyMode, Dictionary<string, string>>();
        public List<ApiBrokerVote> BrokerVotes { get; set; } = new List<ApiBrokerVote>();
    }

    public class ApiProfile
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PrimaryEmailAddress { get; set; }
        public bool UnlimitedDevices { get; set; }
        public PropertyMode? PreferredPropertyMode { get; set; }
        public bool HasMlsOfficeBrokerOptInVotes { get; set; }
        public bool CanOverrideTesting { get; set; }
        [JsonExtensionData] public Dictionary<string, JsonElement> Extra { get; set; }
    }

    public class ApiDevice
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public bool IsLinked { get; set; }
        public DateTime LastUsedDate { get; set; }
    }

    public class ApiBrokerVote
    {
        public bool Vote { get; set; }
        public DateTime Date { get; set; }
    }

    public class GeoPoint
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }

    public class GeoPolygon
    {
        public List<GeoPoint> Points { get; set; } = new List<GeoPoint>();
    }

    public class AreaCriteria
    {
        public long SearchCriteriaId { get; set; }
        public GeoPoint Center { get; set; }
        public decimal? RadiusInMiles { get; set; }
        public List<GeoPolygon> Polygons { get; set; }
        [JsonExtensionData] public Dictionary<string, JsonElement> Extra { get; set; }
    }

    public class PropertySearchCriteria : AreaCriteria
    {
        public PropertyMode? PropertyMode { get; set; }
        public string SortBy { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }

    public class SchoolSearchCriteria : AreaCriteria
    {
        public bool IncludeElementarySchools { get; set; }
        public bool IncludeMiddleSchools { get; set; }
        public bool IncludeHighSchools { get; set; }
    }

    public class ApiProperty
    {
        public long PropertyId { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public GeoPoint Location { get; set; }
        public decimal? Price { get; set; }
        public int? Bedrooms { get; set; }
        public decimal? Bathrooms { get; set; }
        public int? SquareFeet { get; set; }
    }

    public class ApiSchool
    {
        public long SchoolId { get; set; }
        public string Name { get; set; }
        public string Level { get; set; }
        public GeoPoint Location { get; set; }
    }

    public class ApiTrafficCount
    {
        public long TrafficCountId { get; set; }
        public string Street { get; set; }
        public int Count { get; set; }
        public int Year { get; set; }
        public GeoPoint Location { get; set; }
    }

    public class ApiSession
    {
        public string Token { get; set; }
        public string Email { get; set; }
        public string DeviceId { get; set; }
        public DateTime Expiration { get; set; }
    }

    public class ApiSessionEvent
    {
        public string Email { get; set; }
        public string DeviceId { get; set; }
        public DateTime Date { get; set; }
    }

    public class ApiReportRequest
    {
        public int ReportId { get; set; }
        public string Email { get; set; }
        public long PropertyId { get; set; }
        public string ReportType { get; set; }
        public DateTime RequestedDate { get; set; }
        public DateTime ReadyDate { get; set; }
        public bool IsQueued => DateTime.UtcNow < this.ReadyDate;
    }

    public class ApiSearch
    {
        public long SearchCriteriaId { get; set; }
        public string Email { get; set; }
        public PropertySearchCriteria Criteria { get; set; }
        public bool IsSaved { get; set; }
        public string UserDisplayName { get; set; }
        public DateTime Date { get; set; }
    }
}
