// Stands in for the agency's REST back end (the real server can't be had here): one request as
// the app sends it, and the envelopes its BaseModel methods read.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace ApiServer;

public sealed class Req
{
    public HttpContext Ctx;
    public string Host;
    public string[] Segs = Array.Empty<string>();
    public Dictionary<string, List<string>> Query = new();
    public IFormCollection Form;
    public JObject Body;

    public static async Task<Req> Read(HttpContext ctx, string rest)
    {
        var r = new Req { Ctx = ctx, Host = $"{ctx.Request.Scheme}://{ctx.Request.Host}" };
        r.Segs = (rest ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);

        // The app does not encode its values: "+" stands for a space, and a bare "{ts}" has
        // no "=".
        foreach (var part in (ctx.Request.QueryString.Value ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var i = part.IndexOf('=');
            var key = Decode(i < 0 ? part : part[..i]);
            var value = i < 0 ? "" : Decode(part[(i + 1)..]);
            if (!r.Query.TryGetValue(key, out var list))
            {
                r.Query[key] = list = new List<string>();
            }
            list.Add(value);
        }

        if (ctx.Request.HasFormContentType)
        {
            r.Form = await ctx.Request.ReadFormAsync();
        }
        else if (HttpMethods.IsPost(ctx.Request.Method))
        {
            var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            try
            {
                r.Body = text.TrimStart().StartsWith("{") ? JObject.Parse(text) : null;
            }
            catch (Exception)
            {
                r.Body = null;
            }
        }

        return r;
    }

    private static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

    /// <summary>Query value, then form field, then JSON body key; "" when absent.</summary>
    public string this[string key]
    {
        get
        {
            if (Query.TryGetValue(key, out var q)) return q[0].Trim();
            if (Form != null && Form.TryGetValue(key, out var f)) return f.ToString().Trim();
            if (Body != null && Body[key] != null && Body[key].Type != JTokenType.Null) return $"{Body[key]}".Trim();
            return "";
        }
    }

    /// <summary>The first of several names that holds a value.</summary>
    public string Any(params string[] keys) => keys.Select(k => this[k]).FirstOrDefault(v => v != "") ?? "";

    /// <summary>PHP-style array ("id_bairro[]=1&id_bairro[]=2") or comma list.</summary>
    public List<string> List(string key)
    {
        var values = new List<string>();
        foreach (var k in new[] { key + "[]", key })
        {
            if (Query.TryGetValue(k, out var q)) values.AddRange(q);
            if (Form != null && Form.TryGetValue(k, out var f)) values.AddRange(f.Select(x => x ?? ""));
        }
        return values.SelectMany(v => v.Split(',')).Select(v => v.Trim()).Where(v => v != "" && v != "null").ToList();
    }

    public int Int(string key, int fallback = 0) => int.TryParse(this[key], out var i) ? i : fallback;

    public decimal? Dec(string key) => Store.ParseNumber(this[key]);

    public string Seg(int i) => i < Segs.Length ? Segs[i] : "";

    public int SegInt(int i) => int.TryParse(Seg(i), out var v) ? v : 0;

    /// <summary>
    /// Checks the given fields ("name|label"); answers the refusal listing every empty one, or
    /// null when all are filled.
    /// </summary>
    public JObject Require(params string[] fields)
    {
        var missing = fields.Select(f => f.Split('|')).Where(f => this[f[0]] == "").Select(f => $"Informe {f[1]}.").ToArray();
        return missing.Length > 0 ? Reply.Invalid(missing) : null;
    }
}

public static class Reply
{
    public static JObject Ok(JToken retorno = null) => new() { ["execucao"] = true, ["retorno"] = retorno ?? new JObject() };

    public static JObject Fail(string message) => new() { ["execucao"] = false, ["mensagem"] = message };

    public static JObject Invalid(params string[] messages) => new() { ["execucao"] = false, ["msg_valida"] = new JArray(messages) };

    /// <summary>A raw object (no retorno) with execucao and the given keys.</summary>
    public static JObject Raw(JObject content, bool ok = true)
    {
        content["execucao"] = ok;
        return content;
    }

    public static string Money(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);
}
