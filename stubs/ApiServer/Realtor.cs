// Stands in for the agency's REST back end (the real server can't be had here): what the realtor
// works on besides services: properties (with keys, landlords, pickups, follow-up, history),
// clients, captations and signs.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static class Realtor
{
    public static void Map(Dictionary<string, Func<Req, JToken>> r)
    {
        r["PropertiesRealtorList"] = PropertiesList;
        r["PropertyRealtorDetails"] = q => Store.Staff(q["id_usuario"]) == null ? Reply.Fail("Usuário não encontrado.") : Properties.Details(q, true);
        r["PropertyLandlords"] = LandlordsViewed;
        r["PropertyFollowUp"] = q => Log(q, "acompanhamento");
        r["PropertyHistory"] = q => Log(q, "historico");
        r["ClientsList"] = ClientsList;
        r["ClientDetails"] = ClientDetails;
        r["CaptationList"] = CaptationList;
        r["CaptationFlows"] = q => Store.Staff(q["id_usuario"]) == null ? Reply.Fail("Usuário não encontrado.") : Reply.Ok(Store.T("fluxos_captacao"));
        r["CaptationCreate"] = CaptationCreate;
        r["RealtorSign"] = Signs;
        r["RealtorSignFilter"] = q => Store.Staff(q["id_usuario"]) == null ? Reply.Fail("Usuário não encontrado.") : Reply.Ok(Store.Db["placas_filtros"]);
    }

    /// <summary>One card per row, then a row with the total (the app reads total_imoveis).</summary>
    private static JToken PropertiesList(Req q)
    {
        var user = q["id_corretor"];
        if (Store.Staff(user) == null) return new JArray();
        var lv = q["locacao_venda"] == "L" ? "L" : "V";
        var items = Properties.ForOperation(lv).Where(p => q["flag_minhas_captacoes"] != "1" || p["captadores"]?.Any(c => $"{c}" == user) == true);
        IEnumerable<JObject> found = Properties.Filter(q, items, lv == "L");
        decimal Price(JObject p) => Store.Num(p[lv == "L" ? "valor_aluguel" : "valor"]);
        found = q.Int("ordem", 3) switch
        {
            1 => found.OrderBy(Price),
            2 => found.OrderByDescending(Price),
            4 => found.OrderByDescending(p => p["flags"]?.Any(f => $"{f}".StartsWith("exclusividade")) == true).ThenByDescending(p => $"{p["data_cadastro"]}"),
            5 => found.OrderBy(p => $"{Store.Building(p["id_edificio"])?["nome_edificio"]}" == "").ThenBy(p => $"{Store.Building(p["id_edificio"])?["nome_edificio"]}"),
            _ => found.OrderByDescending(p => $"{p["data_cadastro"]}"),
        };
        var list = found.ToList();
        var size = q.Int("reg_p_pag", 15);
        var rows = new JArray(Store.Page(list, Store.PageOffset(q.Int("pag", 1), size), size).Select(p => Properties.Card(q.Host, p, lv)));
        rows.Add(new JObject { ["total_imoveis"] = list.Count });
        return rows;
    }

    private static JToken LandlordsViewed(Req q)
    {
        if (q.Require("id_usuario|o usuário", "id_imovel|o imóvel") is { } bad) return bad;
        var u = Store.Staff(q["id_usuario"]);
        var p = Store.Property(q["id_imovel"]);
        if (u == null || p == null) return Reply.Fail("Imóvel não encontrado.");
        ((JArray)(p["historico"] ??= new JArray())).Add(new JObject { ["data"] = Store.Now, ["descricao"] = "Consultou os dados dos proprietários pelo aplicativo.", ["id_usuario"] = u["id"] });
        return Reply.Ok();
    }

    /// <summary>Follow-up or history of a property, newest first.</summary>
    private static JToken Log(Req q, string key)
    {
        var p = Store.Property(q["id_imovel"]);
        if (p == null || Store.Staff(q["id_usuario"]) == null) return Reply.Fail("Imóvel não encontrado.");
        var entries = (p[key] ?? new JArray()).Children<JObject>().OrderByDescending(e => $"{e["data"]}").ToList();
        return Reply.Ok(new JObject
        {
            ["total"] = entries.Count,
            ["itens"] = new JArray(Store.Page(entries, q.Int("iniciar"), 30).Select(e =>
            {
                var u = Store.Staff(e["id_usuario"]);
                return new JObject { ["data"] = e["data"], ["descricao"] = e["descricao"], ["usuario"] = u?["nome"], ["usuario_foto"] = Store.StaffPhoto(q.Host, u) };
            })),
        });
    }

    /// <summary>The realtor's clients: everyone with a service of theirs.</summary>
    private static JToken ClientsList(Req q)
    {
        var user = q["id_usuario"];
        if (Store.Staff(user) == null) return Reply.Fail("Usuário não encontrado.");
        var services = Store.All("atendimentos").Where(s => Services.RealtorHas(s, user)).ToList();
        var clients = services.Select(s => $"{s["id_cliente"]}").Distinct().Select(Store.Client).Where(c => c != null)
            .Where(c => q["nome"] == "" || Store.Matches(q["nome"], c["nome"]) || Store.Digits(q["nome"]) is { Length: > 0 } d && Store.Digits($"{c["cpf"]}{c["cnpj"]}").Contains(d))
            .Where(c => q["email"] == "" || $"{c["email"]}".Contains(q["email"], StringComparison.OrdinalIgnoreCase))
            .Where(c => q["cidade"] == "" || Store.Matches(q["cidade"], c["cidade"]))
            .Where(c => Store.Digits(q["fones"]) == "" || new[] { "fone", "fone_2", "fone_residencial", "celular", "celular_2" }.Any(f => Store.Digits($"{c[f]}").Contains(Store.Digits(q["fones"]))))
            .OrderBy(c => $"{c["nome"]}").ToList();
        return Reply.Ok(new JObject
        {
            ["total"] = clients.Count,
            ["clientes"] = new JArray(Store.Page(clients, Store.PageOffset(q.Int("pag", 1), 15), 15).Select(c =>
            {
                var row = Properties.Contact(q.Host, c, null);
                row["tratamento"] = c["tratamento"] ?? "";
                row["local"] = $"{c["cidade"]}" == "" ? "" : $"{c["cidade"]}/{c["estado"]}";
                row["fone_2"] = c["fone_2"] ?? "";
                row["cpf"] = $"{c["cpf"]}" == "" ? c["cnpj"] : c["cpf"];
                row["ordem_atendimento"] = new JArray(services.Where(s => $"{s["id_cliente"]}" == $"{c["id"]}")
                    .Select(s => new JObject { ["id"] = s["id"], ["locacao_venda"] = s["locacao_venda"], ["aberta_fechada"] = Services.State(s) }));
                return row;
            })),
        });
    }

    private static JToken ClientDetails(Req q)
    {
        var c = Store.Client(q["codigo_cliente"]);
        return c == null ? Reply.Fail("Cliente não encontrado.") : Reply.Ok(Login.Profile(q.Host, c));
    }

    private static JObject CaptationRow(string host, JObject c)
    {
        var type = Store.Get("tipos", c["id_tipo"]);
        var status = Store.Db["status_captacao"][$"{c["status"]}"];
        return new JObject
        {
            ["id"] = c["id"], ["status"] = c["status"], ["status_descricao"] = status?["descricao"], ["status_cor"] = status?["cor"],
            ["fluxo"] = Store.Name("fluxos_captacao", c["id_fluxo"]), ["tipo_mae_nome"] = type?["tipo_mae"] ?? "",
            ["tipo_nome"] = type?["nome"] ?? "", ["local_encontro"] = c["local_encontro"] ?? "",
            ["imovel_localizacao_endereco"] = c["endereco"] ?? "", ["imovel_localizacao_endereco_n"] = c["numero"] ?? "",
            ["imovel_localizacao_bairro"] = c["bairro"] ?? "", ["imovel_localizacao_cidade"] = c["cidade"] ?? "",
            ["imovel_localizacao_estado"] = c["estado"] ?? "", ["data_now"] = c["data_now"], ["data_agendamento"] = c["data_agendamento"] ?? "",
            ["url_captacao"] = $"{host}/captacao?id={c["id"]}&id_usuario={c["id_usuario"]}",
        };
    }

    private static JToken CaptationList(Req q)
    {
        if (Store.Staff(q["id_usuario"]) == null) return Reply.Fail("Usuário não encontrado.");
        var status = q["status"] == "" ? "ANDAMENTO" : q["status"];
        var list = Store.All("captacoes").Where(c => $"{c["id_usuario"]}" == q["id_usuario"] && (status == "INDIFERENTE" || $"{c["status"]}" == status))
            .OrderByDescending(c => $"{c["data_now"]}").ToList();
        return Reply.Ok(new JObject
        {
            ["total"] = list.Count,
            ["captacoes"] = new JArray(Store.Page(list, q.Int("listagem_iniciar"), q.Int("listagem_total", 15)).Select(c => CaptationRow(q.Host, c))),
        });
    }

    /// <summary>Starts a captation in the chosen flow; answers the address of its form.</summary>
    private static JToken CaptationCreate(Req q)
    {
        if (q.Require("id_usuario|o usuário", "id_fluxo|o fluxo de captação") is { } bad) return bad;
        var flow = Store.Get("fluxos_captacao", q["id_fluxo"]);
        if (Store.Staff(q["id_usuario"]) == null) return Reply.Fail("Usuário não encontrado.");
        if (flow == null) return Reply.Invalid("Escolha um fluxo de captação da lista.");
        var c = new JObject
        {
            ["id"] = Store.Next("captacao"), ["id_usuario"] = q.Int("id_usuario"), ["id_fluxo"] = flow["id"], ["id_tipo"] = flow["id_tipo"],
            ["status"] = "ANDAMENTO", ["data_now"] = Store.Now,
        };
        Store.T("captacoes").Add(c);
        return Reply.Ok(CaptationRow(q.Host, c)["url_captacao"]);
    }

    private static JToken Signs(Req q)
    {
        if (Store.Staff(q["id_usuario"]) == null) return Reply.Fail("Usuário não encontrado.");
        var from = Store.ParseDate(q["data_ini"]);
        var to = Store.ParseDate(q["data_fim"]);
        bool Pick(JObject s, string key, string field) => q[key] is "" or "0" or "-1" || $"{s[field]}" == q[key];
        var list = Store.All("placas").Where(s => $"{s["id_usuario"]}" == q["id_usuario"])
            .Where(s => Pick(s, "id_placas_status", "id_status") && Pick(s, "id_placas_tipo", "id_tipo") && Pick(s, "id_placas_autorizacao", "id_autorizacao"))
            .Where(s => (from == null || Store.ParseDate($"{s["para_quando"]}") >= from) && (to == null || Store.ParseDate($"{s["para_quando"]}") <= to))
            .OrderByDescending(s => $"{s["para_quando"]}").ToList();
        return Reply.Ok(new JObject
        {
            ["total"] = list.Count,
            ["placas"] = new JArray(Store.Page(list, q.Int("listagem_iniciar"), q.Int("listagem_total", 15)).Select(s => SignRow(s))),
        });
    }

    private static JObject SignRow(JObject s)
    {
        var f = Store.Db["placas_filtros"];
        string Option(string list, string field) => $"{f[list].FirstOrDefault(o => $"{o["id"]}" == $"{s[field]}")?["nome"]}";
        var p = Store.Property(s["id_imovel"]);
        var sale = $"{s["id_tipo"]}" == "2";
        return new JObject
        {
            ["id"] = s["id"], ["id_imovel"] = s["id_imovel"], ["para_quando"] = Store.ParseDate($"{s["para_quando"]}")?.ToString("dd/MM/yyyy"), ["status_nome"] = Option("status", "id_status"),
            ["cor"] = f["status"].FirstOrDefault(o => $"{o["id"]}" == $"{s["id_status"]}")?["cor"] ?? "",
            ["placa_tipo"] = Option("tipos", "id_tipo"), ["aut_nome"] = Option("autorizacoes", "id_autorizacao"),
            ["tipo"] = p == null ? "" : Properties.TypeName(p), ["endereco_completo"] = p == null ? "" : Properties.Address(p),
            ["prop"] = Store.Name("clientes", p?["proprietarios"]?.FirstOrDefault()?["id_cliente"]),
            ["valor_final"] = Reply.Money(Store.Num(p?[sale ? "valor" : "valor_aluguel"])), ["sit_cod_loc"] = p?["sit_loc"] ?? "",
            ["sit_cod_ven"] = p?["sit_ven"] ?? "", ["observacao"] = s["observacao"] ?? "",
        };
    }

    /// <summary>The sign page the app opens in the browser; the key is MD5(id + day of year + year).</summary>
    public static (int Status, string Html) SignPage(IQueryCollection query)
    {
        var s = Store.Get("placas", query["id_placa"].ToString());
        var key = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes($"{query["id_placa"]}{DateTime.Now.DayOfYear}{DateTime.Now.Year}"))).ToLowerInvariant();
        if (s == null || $"{s["id_usuario"]}" != query["id_usuario"].ToString()) return (404, Page("Placa não encontrada", new JObject()));
        if (query["chave-acesso"].ToString() != key) return (403, Page("Acesso negado", new JObject { ["Motivo"] = "Chave de acesso inválida ou vencida." }));
        return (200, Page($"Placa {s["id"]}", SignRow(s)));
    }

    public static (int Status, string Html) CaptationPage(IQueryCollection query)
    {
        var c = Store.Get("captacoes", query["id"].ToString());
        return c == null ? (404, Page("Captação não encontrada", new JObject())) : (200, Page($"Captação {c["id"]}", CaptationRow("", c)));
    }

    private static string Page(string title, JObject fields)
    {
        var rows = string.Concat(fields.Properties().Where(p => !p.Name.StartsWith("url")).Select(p => $"<tr><th>{WebUtility.HtmlEncode(p.Name)}</th><td>{WebUtility.HtmlEncode($"{p.Value}")}</td></tr>"));
        return $"<!DOCTYPE html><html lang=\"pt-BR\"><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1><table>{rows}</table></body></html>";
    }
}
