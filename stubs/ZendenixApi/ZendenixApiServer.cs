// Replacement of the product's web API: builds and starts the server (Program.cs and the tests call Start).
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ZendenixApi
{
    public static class ZendenixApiServer
    {
        public const string DeviceIdHeader = "X-Device-Id";

        // The state of the server started last.
        public static ApiState State { get; private set; }

        public static WebApplication Start(string url, string dataFile)
        {
            var app = Build(new[] { "--urls", url }, ApiState.Load(dataFile));
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static WebApplication Build(string[] args, ApiState state)
        {
            var builder = WebApplication.CreateSlimBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                foreach (var converter in ApiState.JsonOptions.Converters)
                {
                    o.SerializerOptions.Converters.Add(converter);
                }
            });
            builder.Services.AddSingleton(state);
            var app = builder.Build();
            State = state;

            AuthEndpoints.MapSignIn(app);
            var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
            {
                var session = Authorize(state, context.HttpContext);
                if (session == null)
                {
                    return Results.Unauthorized();
                }
                context.HttpContext.Items[typeof(ApiSession)] = session;
                return await next(context);
            });
            AuthEndpoints.Map(api);
            UserEndpoints.Map(api);
            ReportEndpoints.Map(api);
            MapEndpoints.Map(api);
            SearchEndpoints.Map(api);
            return app;
        }

        static ApiSession Authorize(ApiState state, HttpContext http)
        {
            string header = http.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            lock (state)
            {
                return state.Sessions.TryGetValue(header.Substring(7).Trim(), out var session) && session.Expiration > DateTime.UtcNow ? session : null;
            }
        }

        public static ApiSession CurrentSession(this HttpContext http) => (ApiSession)http.Items[typeof(ApiSession)];

        public static ApiUser User(this ApiState state, HttpContext http) => state.FindUser(http.CurrentSession().Email);
    }
}
