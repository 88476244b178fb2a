// Stands in for the agency's REST back end (the real server can't be had here): the construction
// developer's buildings and the leads (services about them) grouped by temperature.
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static class Developer
{
    public const string Discarded = "Descartado";
    public const string Unknown = "Não informado";

    public static void Map(Dictionary<string, Func<Req, JToken>> r)
    {
        r["LeadsBuildings"] = Buildings;
        r["LeadsFunnel"] = q => Funnel(q, false);
        r["LeadsFunnelDisabled"] = q => Funnel(q, true);
        r["LeadsList"] = Leads;
    }

    private static IEnumerable<JObject> LeadsOf(JObject building) =>
        Store.All("atendimentos").Where(s => $"{s["locacao_venda"]}" == "E" && $"{s["id_edificio"]}" == $"{building["id"]}");

    private static bool IsDiscarded(JObject s) => !Services.IsOpen(s) || Store.Name("temperaturas", s["id_temperatura"]) == Discarded;

    private static JObject OwnBuilding(Req q)
    {
        var b = Store.Building(q["id_edificio"]);
        return b != null && $"{b["id_incorporadora"]}" == q["id_cliente"] ? b : null;
    }

    private static JToken Buildings(Req q)
    {
        var client = q.List("id_cliente");
        var list = Store.All("edificios").Where(b => client.Contains($"{b["id_incorporadora"]}")).Select(b =>
        {
            var card = Properties.BuildingCard(q.Host, b);
            card["tot_leads"] = LeadsOf(b).Count();
            return card;
        });
        return Reply.Ok(new JArray(list));
    }

    /// <summary>
    /// Open leads by temperature (plus "Não informado" for none), or, for the disabled funnel,
    /// the discarded ones: closed or marked "Descartado".
    /// </summary>
    private static JToken Funnel(Req q, bool disabled)
    {
        var b = OwnBuilding(q);
        if (b == null) return Reply.Fail("Empreendimento não encontrado.");
        var leads = LeadsOf(b).ToList();
        if (disabled)
        {
            var t = Store.All("temperaturas").First(x => $"{x["nome"]}" == Discarded);
            return Reply.Ok(new JArray(new JObject { ["id"] = t["id"], ["nome"] = Discarded, ["cor"] = t["cor"], ["total"] = leads.Count(IsDiscarded) }));
        }
        var active = leads.Where(s => !IsDiscarded(s)).ToList();
        var groups = new JArray(Store.All("temperaturas").Where(t => $"{t["nome"]}" != Discarded).Select(t => new JObject
        {
            ["id"] = t["id"], ["nome"] = t["nome"], ["cor"] = t["cor"], ["total"] = active.Count(s => $"{s["id_temperatura"]}" == $"{t["id"]}"),
        }));
        groups.Add(new JObject { ["id"] = 0, ["nome"] = Unknown, ["cor"] = "9e9e9e", ["total"] = active.Count(s => Store.Get("temperaturas", s["id_temperatura"]) == null) });
        return Reply.Ok(groups);
    }

    private static JToken Leads(Req q)
    {
        var b = OwnBuilding(q);
        if (b == null) return Reply.Fail("Empreendimento não encontrado.");
        var group = q["nome_grupo_temperatura"];
        var leads = LeadsOf(b).Where(s =>
            group == Discarded ? IsDiscarded(s)
            : !IsDiscarded(s) && (q["id_temperatura"] == "null" || group == "" ? Store.Get("temperaturas", s["id_temperatura"]) == null : Store.Name("temperaturas", s["id_temperatura"]) == group))
            .OrderByDescending(s => $"{s["releases"].LastOrDefault()?["data"]}").ToList();
        return Reply.Ok(new JObject
        {
            ["total"] = leads.Count,
            ["leads"] = new JArray(Store.Page(leads, q.Int("iniciar"), 30).Select(s =>
            {
                var row = Services.Row(q.Host, s);
                var last = Store.ParseDate($"{s["releases"].LastOrDefault()?["data"] ?? s["data_inicio"]}") ?? DateTime.Now;
                row["nome"] = row["cliente_nome"];
                row["foto_cliente"] = row["cliente_foto"];
                row["foto_usuario_resp"] = row["usuario_foto"];
                row["data"] = last.ToString("yyyy-MM-dd");
                row["hora"] = last.ToString("HH:mm");
                row["cor"] = row["tempe_cor"];
                row["status"] = !Services.IsOpen(s) ? "Encerrado" : IsDiscarded(s) ? Discarded : "Em atendimento";
                return row;
            })),
        });
    }
}
