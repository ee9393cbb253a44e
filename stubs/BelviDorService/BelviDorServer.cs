// Stand-in for the BelviDor REST service: token login and generic CRUD/search over JSON objects held in memory, on 127.0.0.1 only.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BelviDorService;

public sealed class BelviDorServer : IAsyncDisposable
{
    // Operator names in the order of the client's SearchOperator enum (numbers index this list).
    private static readonly string[] Operators =
    {
        "Equals", "NotEqual", "GreaterThan", "LessThan", "GreaterThanOrEquals", "LessThanOrEqual",
        "Like", "NotLike", "IsInList", "IsNull", "Between"
    };

    private readonly Dictionary<string, string> _users;
    private readonly ConcurrentDictionary<string, string> _tokens = new();
    private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, JsonObject>> _resources =
        new(StringComparer.OrdinalIgnoreCase);
    private WebApplication _app;

    private BelviDorServer(IDictionary<string, string> users)
    {
        _users = new Dictionary<string, string>(users, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>Base address, e.g. http://127.0.0.1:5123/ ; a resource lives under {BaseAddress}{resource}.</summary>
    public Uri BaseAddress { get; private set; }

    /// <summary>Starts the service on 127.0.0.1; port 0 takes a free one.</summary>
    public static async Task<BelviDorServer> StartAsync(int port, IDictionary<string, string> users)
    {
        var server = new BelviDorServer(users);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        server._app = builder.Build();
        server.MapRoutes(server._app);
        await server._app.StartAsync();
        var address = server._app.Services.GetRequiredService<IServer>().Features
            .Get<IServerAddressesFeature>().Addresses.First();
        server.BaseAddress = new Uri(address.TrimEnd('/') + "/");
        return server;
    }

    public async ValueTask DisposeAsync()
    {
        if (_app != null) await _app.DisposeAsync();
    }

    private void MapRoutes(WebApplication app)
    {
        app.MapPost("/auth/login", async (HttpContext ctx) =>
        {
            var body = await ReadObjectAsync(ctx);
            var user = Text(Prop(body, "username"));
            var password = Text(Prop(body, "password"));
            if (user == null || !_users.TryGetValue(user, out var expected) || expected != password)
                return Results.Json(new JsonObject { ["status"] = -1, ["token"] = null }, statusCode: 401);
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = user;
            return Results.Json(new JsonObject { ["status"] = 0, ["token"] = token });
        });
        app.MapPost("/auth/logout", (HttpContext ctx) =>
            Authorized(ctx, out var token) && _tokens.TryRemove(token, out _) ? Results.Ok() : Results.Unauthorized());
        app.MapGet("/auth/token", (HttpContext ctx) => Authorized(ctx, out _) ? Results.Ok() : Results.Unauthorized());

        // The persons this database offers its partners: every person it holds.
        app.MapGet("/person/jaasotherspersons", (HttpContext ctx) =>
            Authorized(ctx, out _) ? Results.Json(new JsonArray(Store("person").Values.Select(i => i.DeepClone()).ToArray())) : Results.Unauthorized());
        app.MapGet("/{resource}/{hashcode}", (HttpContext ctx, string resource, string hashcode) =>
        {
            if (!Authorized(ctx, out _)) return Results.Unauthorized();
            return Store(resource).TryGetValue(hashcode, out var item) ? Results.Json(item) : Results.NotFound();
        });
        app.MapPost("/{resource}", async (HttpContext ctx, string resource) =>
        {
            if (!Authorized(ctx, out _)) return Results.Unauthorized();
            var item = await ReadObjectAsync(ctx);
            if (item == null) return Results.BadRequest();
            var hashcode = Text(Prop(item, "hashcode"));
            if (string.IsNullOrEmpty(hashcode))
            {
                hashcode = Guid.NewGuid().ToString("N");
                item["hashcode"] = hashcode;
            }
            return Store(resource).TryAdd(hashcode, item) ? Results.Json(item) : Results.Conflict();
        });
        app.MapPut("/{resource}", async (HttpContext ctx, string resource) =>
        {
            if (!Authorized(ctx, out _)) return Results.Unauthorized();
            var item = await ReadObjectAsync(ctx);
            var hashcode = Text(Prop(item, "hashcode"));
            var store = Store(resource);
            if (hashcode == null || !store.ContainsKey(hashcode)) return Results.NotFound();
            store[hashcode] = item;
            return Results.Ok();
        });
        app.MapPatch("/{resource}/{hashcode}", async (HttpContext ctx, string resource, string hashcode) =>
        {
            if (!Authorized(ctx, out _)) return Results.Unauthorized();
            var changes = await ReadObjectAsync(ctx);
            if (changes == null) return Results.BadRequest();
            if (!Store(resource).TryGetValue(hashcode, out var item)) return Results.NotFound();
            lock (item)
            {
                foreach (var change in changes.ToList())
                {
                    var key = item.Select(p => p.Key).FirstOrDefault(k =>
                        string.Equals(k, change.Key, StringComparison.OrdinalIgnoreCase)) ?? change.Key;
                    item[key] = change.Value?.DeepClone();
                }
            }
            return Results.Ok();
        });
        app.MapDelete("/{resource}/{hashcode}", (HttpContext ctx, string resource, string hashcode) =>
        {
            if (!Authorized(ctx, out _)) return Results.Unauthorized();
            return Store(resource).TryRemove(hashcode, out _) ? Results.Ok() : Results.NotFound();
        });
        app.MapPost("/{resource}/search", async (HttpContext ctx, string resource) =>
        {
            if (!Authorized(ctx, out _)) return Results.Unauthorized();
            var (page, _) = await SearchAsync(ctx, resource);
            return Results.Json(new JsonArray(page.ToArray()));
        });
        app.MapPost("/{resource}/search/paginated", async (HttpContext ctx, string resource) =>
        {
            if (!Authorized(ctx, out _)) return Results.Unauthorized();
            var (page, total) = await SearchAsync(ctx, resource);
            return Results.Json(new JsonObject { ["items"] = new JsonArray(page.ToArray()), ["totalCount"] = total });
        });
    }

    private ConcurrentDictionary<string, JsonObject> Store(string resource) =>
        _resources.GetOrAdd(resource, _ => new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase));

    private bool Authorized(HttpContext ctx, out string token)
    {
        token = null;
        var header = ctx.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return false;
        token = header.Substring(7).Trim();
        return _tokens.ContainsKey(token);
    }

    private async Task<(List<JsonNode> Page, int Total)> SearchAsync(HttpContext ctx, string resource)
    {
        var filters = await ReadNodeAsync(ctx) as JsonArray;
        IEnumerable<JsonObject> items = Store(resource).Values.ToList();
        foreach (var filter in filters?.OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
        {
            items = items.Where(i => Matches(i, filter)).ToList();
        }
        var query = ctx.Request.Query;
        var orderBy = query["orderBy"].ToString();
        if (!string.IsNullOrEmpty(orderBy))
        {
            var comparer = Comparer<string>.Create(Compare);
            items = bool.TryParse(query["desc"], out var desc) && desc
                ? items.OrderByDescending(i => Text(Prop(i, orderBy)), comparer)
                : items.OrderBy(i => Text(Prop(i, orderBy)), comparer);
        }
        var all = items.ToList();
        int.TryParse(query["start"], out var start);
        IEnumerable<JsonObject> page = all.Skip(Math.Max(0, start));
        if (int.TryParse(query["limit"], out var limit)) page = page.Take(limit);
        return (page.Select(i => i.DeepClone()).ToList(), all.Count);
    }

    private static bool Matches(JsonObject item, JsonObject filter)
    {
        var value = Text(Prop(item, Text(Prop(filter, "propertyName")) ?? ""));
        var wanted = Text(Prop(filter, "propertyValue"));
        var op = Prop(filter, "searchOperator");
        var name = op is JsonValue v && v.TryGetValue<int>(out var n) && n >= 0 && n < Operators.Length
            ? Operators[n] : Text(op) ?? "Equals";
        switch (name.ToLowerInvariant())
        {
            case "equals": return Compare(value, wanted) == 0;
            case "notequal": return Compare(value, wanted) != 0;
            case "greaterthan": return value != null && Compare(value, wanted) > 0;
            case "lessthan": return value != null && Compare(value, wanted) < 0;
            case "greaterthanorequals": return value != null && Compare(value, wanted) >= 0;
            case "lessthanorequal": return value != null && Compare(value, wanted) <= 0;
            case "like": return value != null && Like(value, wanted);
            case "notlike": return value == null || !Like(value, wanted);
            case "isinlist": return (wanted ?? "").Split(',').Any(w => Compare(value, w.Trim()) == 0);
            case "isnull": return value == null;
            case "between":
                var bounds = (wanted ?? "").Split(',');
                return value != null && bounds.Length == 2 && Compare(value, bounds[0].Trim()) >= 0 && Compare(value, bounds[1].Trim()) <= 0;
            default: return false;
        }
    }

    private static bool Like(string value, string pattern)
    {
        pattern ??= "";
        if (!pattern.Contains('%')) return value.Contains(pattern, StringComparison.OrdinalIgnoreCase);
        var regex = "^" + string.Join(".*", pattern.Split('%').Select(Regex.Escape)) + "$";
        return Regex.IsMatch(value, regex, RegexOptions.IgnoreCase);
    }

    /// <summary>Compares as numbers, then as dates, else as text ignoring case; null sorts first.</summary>
    private static int Compare(string a, string b)
    {
        if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
        if (decimal.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var da) &&
            decimal.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out var db))
            return da.CompareTo(db);
        if (DateTime.TryParse(a, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var ta) &&
            DateTime.TryParse(b, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var tb))
            return ta.CompareTo(tb);
        return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
    }

    private static async Task<JsonObject> ReadObjectAsync(HttpContext ctx) => await ReadNodeAsync(ctx) as JsonObject;

    /// <summary>The request body as JSON; null when it is empty or no JSON.</summary>
    private static async Task<JsonNode> ReadNodeAsync(HttpContext ctx)
    {
        try { return await JsonNode.ParseAsync(ctx.Request.Body); }
        catch (System.Text.Json.JsonException) { return null; }
    }

    private static JsonNode Prop(JsonObject obj, string name) =>
        obj?.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

    private static string Text(JsonNode node) => node switch
    {
        null => null,
        JsonValue v when v.TryGetValue<string>(out var s) => s,
        _ => node.ToJsonString()
    };
}
