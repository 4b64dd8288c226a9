// Replacement of the product's web API: sign-in, sign-out and the usage log.
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace ZendenixApi
{
    public static class AuthEndpoints
    {
        public record SignInRequest(string Email, string Password);

        public static void MapSignIn(WebApplication app)
        {
            app.MapPost("/api/auth/signin", (SignInRequest request, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var user = state.FindUser(request?.Email);
                    if (user == null || user.Password != request.Password)
                    {
                        return Results.Json(new { Message = "Invalid email address or password." }, statusCode: 401);
                    }
                    string deviceId = http.Request.Headers[ZendenixApiServer.DeviceIdHeader].ToString();
                    var device = UserEndpoints.TouchDevice(user, deviceId);
                    var session = new ApiSession
                    {
                        Token = Guid.NewGuid().ToString("N"),
                        Email = user.Email,
                        DeviceId = deviceId,
                        Expiration = DateTime.UtcNow.Add(state.TokenLifetime),
                    };
                    state.Sessions[session.Token] = session;
                    user.Settings.TryGetValue(user.Profile.PreferredPropertyMode ?? PropertyMode.Agent, out var settings);
                    return Results.Ok(new
                    {
                        Status = device.IsLinked ? SignInStatus.Success : SignInStatus.DeviceNotLinked,
                        AccessToken = new { session.Token, session.Expiration },
                        Profile = user.Profile,
                        Settings = settings ?? new Dictionary<string, string>(),
                    });
                }
            });
        }

        public static void Map(RouteGroupBuilder api)
        {
            api.MapPost("/auth/signout", (HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    state.Sessions.Remove(http.CurrentSession().Token);
                }
                return Results.NoContent();
            });

            api.MapPost("/usage/session-event", (HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var session = http.CurrentSession();
                    state.SessionEvents.Add(new ApiSessionEvent { Email = session.Email, DeviceId = session.DeviceId, Date = DateTime.UtcNow });
                }
                return Results.NoContent();
            });
        }
    }
}
