// Stands in for the agency's REST back end (the real server can't be had here). Every path of the
// app's ApiMap is answered under /api/{name}/..., routed on the first segment; the files the app
// opens from the site root (photos, PDFs, pages) are served by Files.Serve.
// Start: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080 [--seed other.json]
using ApiServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

Store.Load(builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));

var routes = new Dictionary<string, Func<Req, JToken>>(StringComparer.OrdinalIgnoreCase);
Login.Map(routes);
Properties.Map(routes);
Contracts.Map(routes);
Occurrences.Map(routes);
Services.Map(routes);
Realtor.Map(routes);
Developer.Map(routes);

app.Map("/api/{name}/{**rest}", async (HttpContext ctx, string name, string rest) =>
{
    if (!routes.TryGetValue(name, out var handler))
    {
        return Results.NotFound();
    }

    var req = await Req.Read(ctx, rest);
    JToken reply;
    lock (Store.Lock)
    {
        try
        {
            reply = handler(req);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"{name}: {e}");
            reply = Reply.Fail("Não foi possível concluir a operação.");
        }
    }

    var ok = reply is JObject o && o["execucao"] != null ? $"{o["execucao"]}".ToLower() : "-";
    Console.WriteLine($"{ctx.Request.Method} {name} {string.Join('/', req.Segs)} execucao={ok}");
    return Results.Text(reply.ToString(Formatting.None), "application/json; charset=utf-8");
});

app.MapGet("/{**path}", Files.Serve);

app.Run();
