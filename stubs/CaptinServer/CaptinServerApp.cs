// Stand-in for the Captin server (not in this repository): the host, the route helper, the bearer-token check and the hub pushes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ZaltaTo.Captin.Models.Resources;

namespace CaptinServer
{
    /// <summary>
    /// Builds and starts the stand-in. Tests use <c>var app = CaptinServerApp.Start("http://127.0.0.1:0")</c> (or a
    /// fixed free port), read <c>CaptinServerApp.BaseUrl(app)</c>, reach the data through <c>CaptinServerApp.StoreOf(app)</c>
    /// and end it with <c>await app.StopAsync()</c>.
    /// </summary>
    public static class CaptinServerApp
    {
        public static WebApplication Build(string[] args, string url = null, string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args ?? Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory,
            });
            if (url != null)
            {
                builder.WebHost.UseUrls(url);
            }
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSingleton(Store.Load(seedPath ?? Store.DefaultSeedPath()));
            builder.Services.AddSignalR();

            var app = builder.Build();
            app.MapHub<CaptinHub>("/Hubs/captinHub");
            AgentRoutes.Map(app);
            IncidentRoutes.Map(app);
            ChatRoutes.Map(app);
            FormFlows.Map(app);
            return app;
        }

        /// <summary>Builds the app on <paramref name="url"/>, starts it and returns it once it listens.</summary>
        public static WebApplication Start(string url, string seedPath = null)
        {
            var app = Build(null, url, seedPath);
            app.StartAsync().GetAwaiter().GetResult();
            Console.WriteLine("[captin] listening on " + BaseUrl(app));
            return app;
        }

        /// <summary>The address the app listens on, ending in '/', as the client's BaseURL.</summary>
        public static string BaseUrl(WebApplication app) => app.Urls.First().TrimEnd('/') + "/";

        public static Store StoreOf(WebApplication app) => app.Services.GetRequiredService<Store>();

        /// <summary>The route of an APIUrlResource key, as the app builds it (BaseURL + the .resx value).</summary>
        public static string Route(string key) =>
            "/" + (APIUrlResource.ResourceManager.GetString(key) ?? throw new ArgumentException("No APIUrlResource key " + key));

        /// <summary>
        /// Maps a JSON route. The handler runs under the store's lock; its result is written with Newtonsoft's default
        /// settings (PascalCase, enums as numbers); an ApiError becomes its status code with a JSON string body. Without a
        /// known bearer token the answer is 401, unless the route is anonymous.
        /// </summary>
        public static void Api(WebApplication app, string verb, string route, Func<Call, object> handler, bool anonymous = false)
        {
            app.MapMethods(route.StartsWith("/") ? route : Route(route), new[] { verb }, async context =>
            {
                var store = context.RequestServices.GetRequiredService<Store>();
                var call = new Call(context, store, await new StreamReader(context.Request.Body).ReadToEndAsync());
                object result;
                try
                {
                    lock (store)
                    {
                        call.Caller = CallerOf(context, store);
                        if (call.Caller == Guid.Empty && !anonymous)
                        {
                            throw new ApiError(401, "Token has expired or is not valid. Please log in again.");
                        }
                        result = handler(call);
                    }
                }
                catch (ApiError e)
                {
                    await Write(context, e.Status, e.Message);
                    return;
                }
                catch (JsonException e)
                {
                    await Write(context, 400, "The request body could not be read: " + e.Message);
                    return;
                }
                catch (Exception e)
                {
                    Console.WriteLine("[captin] " + context.Request.Path + ": " + e);
                    await Write(context, 500, "Server error: " + e.Message);
                    return;
                }
                await Write(context, 200, result);
                await Hubs.Send(context.RequestServices, call.Pushes);
            });
        }

        private static Guid CallerOf(HttpContext context, Store store)
        {
            var header = context.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer", StringComparison.OrdinalIgnoreCase) ? header.Substring(6).Trim() : "";
            return token.Length > 0 && store.Tokens.TryGetValue(token, out var agentId) && store.FindOfficer(agentId) != null ? agentId : Guid.Empty;
        }

        private static Task Write(HttpContext context, int status, object value)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            return context.Response.WriteAsync(JsonConvert.SerializeObject(value));
        }
    }

    /// <summary>One request: its query, its body, the calling officer and the hub pushes it causes.</summary>
    public class Call
    {
        private readonly string body;

        public Call(HttpContext http, Store store, string body)
        {
            Http = http;
            Store = store;
            this.body = body;
        }

        public HttpContext Http { get; }
        public Store Store { get; }
        public Guid Caller { get; set; }
        public List<Push> Pushes { get; } = new List<Push>();

        public string Query(string name) => Http.Request.Query[name].ToString();

        public Guid QueryId(string name) =>
            Guid.TryParse(Query(name), out var id) ? id : throw new ApiError(400, "'" + name + "' is not a valid id.");

        public int QueryInt(string name) => int.TryParse(Query(name), out var n) ? n : 0;

        public bool QueryBool(string name) => bool.TryParse(Query(name), out var b) && b;

        public T Body<T>()
        {
            var value = string.IsNullOrWhiteSpace(body) ? default : JsonConvert.DeserializeObject<T>(body);
            return value == null ? throw new ApiError(400, "The request has no body.") : value;
        }

        /// <summary>The server address as the client sees it, ending in '/'.</summary>
        public string BaseUrl => Http.Request.Scheme + "://" + Http.Request.Host + "/";

        public void Push(IEnumerable<Guid> agents, string method, object arg) =>
            Pushes.Add(new Push(agents.Distinct().ToList(), method, new[] { arg }));

        /// <summary>Pushes one argument per agent, made for that agent (the args classes carry the recipient).</summary>
        public void PushEach(IEnumerable<Guid> agents, string method, Func<Guid, object> arg)
        {
            foreach (var agent in agents.Distinct())
            {
                Push(new[] { agent }, method, arg(agent));
            }
        }
    }

    public record Push(List<Guid> Agents, string Method, object[] Args);

    public static class Hubs
    {
        /// <summary>Each agent is a hub group named by its id (JoinHub puts a connection in it).</summary>
        public static async Task Send(IServiceProvider services, IEnumerable<Push> pushes)
        {
            var hub = services.GetRequiredService<IHubContext<CaptinHub>>();
            foreach (var push in pushes.Where(p => p.Agents.Count > 0))
            {
                await hub.Clients.Groups(push.Agents.Select(a => a.ToString()).ToList()).SendCoreAsync(push.Method, push.Args);
            }
        }
    }
}
