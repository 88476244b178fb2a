// Stands in for the agency's REST back end (the real server can't be had here): the data, loaded
// from the seed file at start and changed in memory by the writes.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static class Store
{
    public static readonly object Lock = new();
    public static JObject Db;
    /// <summary>Uploaded files by site path (profile pictures, attachments).</summary>
    public static readonly Dictionary<string, (byte[] Data, string Type)> Files = new();

    public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
    public static string Now => DateTime.Now.ToString(DateFormat);

    public static void Load(string path)
    {
        Db = JObject.Parse(File.ReadAllText(path));
        // Seed dates are relative to the day the server starts: "@-3 14:30" is three days ago
        // at 14:30, "@+1" is tomorrow.
        foreach (var v in Db.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
        {
            var m = Regex.Match((string)v.Value, @"^@([+-]?\d+)(?: (\d\d):(\d\d))?$");
            if (m.Success)
            {
                var day = DateTime.Today.AddDays(int.Parse(m.Groups[1].Value));
                v.Value = m.Groups[2].Success
                    ? day.AddHours(int.Parse(m.Groups[2].Value)).AddMinutes(int.Parse(m.Groups[3].Value)).ToString(DateFormat)
                    : day.ToString("yyyy-MM-dd");
            }
        }
        Console.WriteLine($"Seed {path}: {Db.Properties().Count()} tables");
    }

    public static JArray T(string table) => (JArray)(Db[table] ??= new JArray());

    public static IEnumerable<JObject> All(string table) => T(table).Children<JObject>();

    public static JObject Get(string table, object id, string key = "id") =>
        $"{id}" == "" ? null : All(table).FirstOrDefault(o => $"{o[key]}" == $"{id}");

    /// <summary>Next number of a counter kept in the data ("seq").</summary>
    public static int Next(string counter)
    {
        var seq = (JObject)(Db["seq"] ??= new JObject());
        var next = (seq.Value<int?>(counter) ?? 1000) + 1;
        seq[counter] = next;
        return next;
    }

    public static JObject App => (JObject)Db["app"];
    public static JObject Client(object id) => Get("clientes", id);
    public static JObject Staff(object id) => Get("usuarios", id);
    public static JObject Property(object id) => Get("imoveis", id);
    public static JObject Building(object id) => Get("edificios", id);
    public static string Name(string table, object id, string key = "nome") => $"{Get(table, id)?[key]}";

    public static string ClientPhoto(string host, JObject c) =>
        c == null || $"{c["foto"]}" == "" ? "" : $"{host}/foto_cliente/foto_thumb/{c["foto"]}";

    public static string StaffPhoto(string host, JObject u) =>
        u == null || $"{u["foto"]}" == "" ? "" : $"{host}/foto_colaboradores_thumb/{u["foto"]}";

    /// <summary>A staff member's average of received reviews, else the seed's value.</summary>
    public static string Rating(JObject staff)
    {
        var notes = All("avaliacoes").Where(a => $"{a["id_usuario_avaliado"]}" == $"{staff["id"]}")
            .Select(a => (a.Value<decimal>("eficiencia") + a.Value<decimal>("tempo_resposta") + a.Value<decimal>("cordialidade")) / 3).ToList();
        return notes.Count == 0 ? $"{staff["avaliacao"]}" : notes.Average().ToString("0.0", CultureInfo.InvariantCulture);
    }

    public static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

    /// <summary>Lower case without accents, for searches.</summary>
    public static string Plain(string s)
    {
        var sb = new StringBuilder();
        foreach (var ch in (s ?? "").Normalize(NormalizationForm.FormD))
        {
            if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark) sb.Append(char.ToLowerInvariant(ch));
        }
        return sb.ToString();
    }

    /// <summary>True when every word of the search is in one of the texts.</summary>
    public static bool Matches(string search, params object[] texts)
    {
        var hay = Plain(string.Join(" ", texts));
        return Plain(search).Split(' ', StringSplitOptions.RemoveEmptyEntries).All(hay.Contains);
    }

    /// <summary>"1500", "1500.5", "1500,5" and "1.500,50" all read as numbers.</summary>
    public static decimal? ParseNumber(string s)
    {
        s = (s ?? "").Replace("R$", "").Trim();
        if (s.Contains(',')) s = s.Replace(".", "").Replace(',', '.');
        return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : null;
    }

    public static DateTime? ParseDate(string s)
    {
        string[] formats = { DateFormat, "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm", "dd/MM/yyyy", "yyyy-MM-ddTHH:mm:ss" };
        return DateTime.TryParseExact((s ?? "").Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
    }

    public static decimal Num(JToken t) => ParseNumber($"{t}") ?? 0;

    /// <summary>Accepts the ways a yes may be written: 1, true, True, S, sim.</summary>
    public static bool Yes(string s) => new[] { "1", "true", "s", "sim", "y", "yes", "on" }.Contains((s ?? "").Trim().ToLowerInvariant());

    public static string Mask(string value, int keep)
    {
        value ??= "";
        return value.Length <= keep ? value : new string('*', value.Length - keep) + value[^keep..];
    }

    public static string MaskEmail(string email)
    {
        var at = (email ?? "").IndexOf('@');
        return at <= 1 ? email : email[0] + new string('*', at - 1) + email[at..];
    }

    public static IEnumerable<JObject> Page(IEnumerable<JObject> items, int offset, int count) =>
        items.Skip(Math.Max(0, offset)).Take(count <= 0 ? 15 : count);

    /// <summary>Offset of a 1-based page number (0 is read as the first page).</summary>
    public static int PageOffset(int page, int size) => (Math.Max(1, page) - 1) * size;

    public static bool ValidDocument(string doc)
    {
        doc = Digits(doc);
        if (doc.Length == 11) return CheckDigits(doc, new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }, new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 });
        if (doc.Length == 14) return CheckDigits(doc, new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
        return false;
    }

    private static bool CheckDigits(string doc, int[] w1, int[] w2)
    {
        if (doc.Distinct().Count() == 1) return false;
        int Dv(int[] w) { var s = w.Select((x, i) => x * (doc[i] - '0')).Sum() % 11; return s < 2 ? 0 : 11 - s; }
        return Dv(w1) == doc[w1.Length] - '0' && Dv(w2) == doc[w2.Length] - '0';
    }

    public static string FullAddress(object street, object number, object complement, object unit, object district, object city, object state)
    {
        var a = $"{street}";
        if ($"{number}" != "") a += $", {number}";
        if ($"{complement}" != "") a += $", {complement}";
        if ($"{unit}" != "") a += $" - {unit}";
        if ($"{district}" != "") a += $" - {district}";
        if ($"{city}" != "") a += $" - {city}";
        if ($"{state}" != "") a += $"/{state}";
        return a;
    }
}
