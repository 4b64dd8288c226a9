// Replacement of the product's web API: the server's in-memory state, loaded from the JSON data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZendenixApi
{
    public class ApiState
    {
        public List<ApiUser> Users { get; set; } = new List<ApiUser>();
        public List<ApiProperty> Properties { get; set; } = new List<ApiProperty>();
        public List<ApiSchool> Schools { get; set; } = new List<ApiSchool>();
        public List<ApiTrafficCount> TrafficCounts { get; set; } = new List<ApiTrafficCount>();

        [JsonIgnore] public Dictionary<string, ApiSession> Sessions { get; } = new Dictionary<string, ApiSession>();
        [JsonIgnore] public List<ApiReportRequest> Reports { get; } = new List<ApiReportRequest>();
        [JsonIgnore] public List<ApiSessionEvent> SessionEvents { get; } = new List<ApiSessionEvent>();
        [JsonIgnore] public List<ApiSearch> Searches { get; } = new List<ApiSearch>();

        [JsonIgnore] public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(8);
        [JsonIgnore] public TimeSpan ReportGenerationTime { get; set; } = TimeSpan.FromSeconds(30);
        [JsonIgnore] public int DailyReportCap { get; set; } = 10;

        public static JsonSerializerOptions JsonOptions { get; } = CreateJsonOptions();

        public static ApiState Load(string dataFile)
        {
            return JsonSerializer.Deserialize<ApiState>(File.ReadAllText(dataFile), JsonOptions);
        }

        public static JsonSerializerOptions CreateJsonOptions()
        {
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            options.Converters.Add(new JsonStringEnumConverter());
            return options;
        }

        public ApiUser FindUser(string email)
        {
            return this.Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
