// Replacement of the product's web API: devices, profile, settings and broker opt-in votes of the signed-in user.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace ZendenixApi
{
    public static class UserEndpoints
    {
        public record LinkedDevicesRequest(List<string> DeviceIds);

        public record SettingRequest(string Name, string Value, PropertyMode PropertyMode);

        public record VoteRequest(bool Vote);

        public static ApiDevice TouchDevice(ApiUser user, string deviceId)
        {
            var device = user.Devices.FirstOrDefault(d => d.DeviceId == deviceId);
            if (device == null)
            {
                device = new ApiDevice { DeviceId = deviceId, DeviceName = "Android device" };
                user.Devices.Add(device);
            }
            device.LastUsedDate = DateTime.UtcNow;
            return device;
        }

        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("/users/devices", (HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var user = state.User(http);
                    if (!user.Devices.Any(d => d.DeviceId == http.CurrentSession().DeviceId))
                    {
                        TouchDevice(user, http.CurrentSession().DeviceId);
                    }
                    return Results.Ok(new { Devices = user.Devices });
                }
            });

            api.MapPut("/users/devices/linked", (LinkedDevicesRequest request, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var user = state.User(http);
                    var ids = new HashSet<string>(request.DeviceIds ?? new List<string>());
                    foreach (var device in user.Devices)
                    {
                        device.IsLinked = ids.Contains(device.DeviceId);
                    }
                    var calling = user.Devices.FirstOrDefault(d => d.DeviceId == http.CurrentSession().DeviceId);
                    return Results.Ok(new { Status = calling == null || calling.IsLinked ? SignInStatus.Success : SignInStatus.DeviceNotLinked });
                }
            });

            api.MapPut("/users/profile", (ApiProfile profile, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var user = state.User(http);
                    profile.PrimaryEmailAddress = user.Profile.PrimaryEmailAddress;
                    profile.UnlimitedDevices = user.Profile.UnlimitedDevices;
                    profile.HasMlsOfficeBrokerOptInVotes = user.Profile.HasMlsOfficeBrokerOptInVotes;
                    profile.CanOverrideTesting = user.Profile.CanOverrideTesting;
                    user.Profile = profile;
                    return Results.Ok(profile);
                }
            });

            api.MapPut("/users/settings", (SettingRequest request, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var user = state.User(http);
                    if (!user.Settings.TryGetValue(request.PropertyMode, out var settings))
                    {
                        user.Settings[request.PropertyMode] = settings = new Dictionary<string, string>();
                    }
                    settings[request.Name] = request.Value;
                }
                return Results.NoContent();
            });

            api.MapPut("/users/broker-opt-in-vote", (VoteRequest request, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    state.User(http).BrokerVotes.Add(new ApiBrokerVote { Vote = request.Vote, Date = DateTime.UtcNow });
                }
                return Results.NoContent();
            });
        }
    }
}
