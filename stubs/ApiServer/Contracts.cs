// Stands in for the agency's REST back end (the real server can't be had here): the client's
// properties and contracts, installments (made from each contract's terms and dates), documents,
// actions and open payments.
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static class Contracts
{
    public const int PageSize = 15;

    public static void Map(Dictionary<string, Func<Req, JToken>> r)
    {
        r["PropertiesSalesAd"] = SalesAd;
        r["Properties"] = Units;
        r["ContractList"] = ContractList;
        r["ContractDetails"] = ContractDetails;
        r["ContractInstallmentDetails"] = InstallmentDetails;
        r["ContractDocuments"] = Documents;
        r["ActionList"] = Actions;
        r["FinancialPendencies"] = Pendencies;
    }

    /// <summary>Profiles of the app: 1 and 6 landlord, 2 tenant, 3 beneficiary, 4 guarantor.</summary>
    public static bool HasRole(JObject k, object client, int profile)
    {
        var id = $"{client}";
        return profile switch
        {
            1 or 6 => k["locadores"]?.Any(x => $"{x}" == id) == true,
            2 => $"{k["locatario"]}" == id,
            3 => k["beneficiarios"]?.Any(x => $"{x}" == id) == true,
            4 => k["fiadores"]?.Any(x => $"{x}" == id) == true,
            _ => false,
        };
    }

    public static bool Owns(JObject p, object client) => p["proprietarios"]?.Any(o => $"{o["id_cliente"]}" == $"{client}") == true;

    public static JObject ByCode(object cod, object seq, object dig) =>
        Store.All("contratos").FirstOrDefault(k => $"{k["cod"]}" == $"{cod}" && $"{k["seq"]}" == $"{seq}" && $"{k["dig"]}" == $"{dig}");

    public static string Code(JObject k) => $"{k["cod"]}-{k["seq"]}-{k["dig"]}";

    /// <summary>Monthly installments from the contract's start, up to the ones already issued.</summary>
    public static List<JObject> Installments(string host, JObject k)
    {
        var start = Store.ParseDate($"{k["data_inicio"]}") ?? DateTime.Today;
        var end = Store.ParseDate($"{k["data_fim"]}") ?? DateTime.MaxValue;
        var open = (k["em_aberto"] ?? new JArray()).Select(x => (int)x).ToHashSet();
        var rent = Store.Num(k["valor_aluguel"]);
        var tenantTotal = rent + Store.Num(k["valor_condominio"]) + Store.Num(k["valor_iptu"]);
        var ownerNet = rent - Math.Round(rent * Store.Num(k["taxa_adm"]) / 100, 2);
        var list = new List<JObject>();
        for (var n = 1; n <= (k.Value<int?>("prazo") ?? 30); n++)
        {
            var month = new DateTime(start.Year, start.Month, 1).AddMonths(n);
            var due = month.AddDays(Math.Min(k.Value<int?>("dia_vencimento") ?? 10, DateTime.DaysInMonth(month.Year, month.Month)) - 1);
            if (due > DateTime.Today.AddDays(31) || due > end) break;
            var paid = due < DateTime.Today && !open.Contains(n);
            var transfer = due.AddDays(5);
            list.Add(new JObject
            {
                ["num_parcela"] = n, ["parc_num"] = n, ["cod"] = k["cod"], ["seq"] = k["seq"], ["dig"] = k["dig"],
                ["garantido"] = k.Value<bool?>("garantido") == true ? "1" : "0", ["parc_dt_venc"] = due.ToString("dd/MM/yyyy"),
                ["parc_vlr_recib_total"] = tenantTotal, ["parc_bol_emi"] = "1", ["parc_bol_pg"] = paid ? "1" : "0",
                ["parc_dt_pg"] = paid ? due.AddDays(-1).ToString("dd/MM/yyyy") : "",
                ["parc_dt_pg_prop"] = paid ? transfer.ToString("dd/MM/yyyy") : "", ["parc_vlr_ext_total"] = ownerNet,
                ["parc_ext_emi"] = paid ? "1" : "0", ["parc_ext_pg"] = paid && transfer <= DateTime.Today ? "1" : "0",
                ["parc_gar"] = k.Value<bool?>("garantido") == true ? "1" : "0",
                ["status"] = paid ? "Paga" : due < DateTime.Today ? "Em atraso" : "Em aberto",
                ["url_boleto"] = $"{host}/boleto.php?contrato={Code(k)}&parcela={n}",
            });
        }
        return list;
    }

    /// <summary>The installment's entries as each side sees them.</summary>
    public static JArray Events(JObject k, int profile)
    {
        var rent = Store.Num(k["valor_aluguel"]);
        JObject E(string text, decimal deb, decimal cred) => new() { ["evt_desc_completa"] = text, ["evt_vlr_deb"] = deb, ["evt_vlr_cred"] = cred };
        return profile is 2 or 4
            ? new JArray(E("Aluguel", rent, 0), E("Condomínio", Store.Num(k["valor_condominio"]), 0), E("IPTU", Store.Num(k["valor_iptu"]), 0))
            : new JArray(E("Aluguel", 0, rent), E($"Taxa de administração ({k["taxa_adm"]}%)", Math.Round(rent * Store.Num(k["taxa_adm"]) / 100, 2), 0));
    }

    private static string Thumb(string host, JObject p) => p.Value<int?>("fotos") > 0 ? Properties.Photo(host, "imoveis", p["id"], 1, true) : "";

    private static JObject ClientInfo(string host, object client) => new()
    {
        ["url_prest_cont"] = $"{host}/relatorios/prestacao_contas.php?id_cliente={client}",
        ["url_dimob"] = $"{host}/relatorios/dimob.php?id_cliente={client}",
        ["url_dimob_locatario"] = $"{host}/relatorios/dimob_locatario.php?id_cliente={client}",
    };

    /// <summary>Profile 6: the landlord's properties, sorted by building for the app's grouping.</summary>
    private static JToken SalesAd(Req q)
    {
        var client = Store.Client(q.Seg(0));
        if (client == null) return Reply.Fail("Cliente não encontrado.");
        var owned = Store.All("imoveis").Where(p => Owns(p, client["id"]))
            .OrderBy(p => $"{Store.Building(p["id_edificio"])?["nome_edificio"]}").ThenBy(p => p.Value<int>("id")).ToList();
        var info = ClientInfo(q.Host, client["id"]);
        info["total_imoveis"] = owned.Count;
        return Reply.Raw(new JObject
        {
            ["cliente_info"] = info,
            ["imoveis"] = new JArray(Store.Page(owned, q.SegInt(1), PageSize).Select(p =>
            {
                var card = Properties.Card(q.Host, p);
                return new JObject
                {
                    ["id"] = p["id"], ["id_c"] = p["codigo"], ["thumb"] = Thumb(q.Host, p), ["tipo"] = card["tipo"], ["end"] = p["endereco"],
                    ["end_num"] = p["numero"], ["end_comp"] = p["complemento"] ?? "", ["end_unid"] = p["unidade"] ?? "",
                    ["end_cond"] = card["nome_edificio"], ["end_bairro"] = card["bairro_nome"], ["end_cidade"] = card["cidade"],
                    ["end_estado"] = card["estado"], ["complemento"] = $"{p["complemento"]}" != "", ["sit_loc"] = card["sit_loc"],
                    ["sit_ven"] = card["sit_ven"], ["valor_aluguel"] = card["valor_aluguel"], ["valor"] = card["valor"],
                    ["key"] = p["chaves"]?.Any() == true,
                };
            })),
        });
    }

    /// <summary>Profiles 1-4: one row per property the client has a contract on in that role.</summary>
    private static JToken Units(Req q)
    {
        var profile = q.SegInt(0);
        var client = Store.Client(q.Seg(1));
        if (client == null) return Reply.Fail("Cliente não encontrado.");
        var units = Store.All("contratos").Where(k => HasRole(k, client["id"], profile))
            .GroupBy(k => $"{k["id_imovel"]}").Select(g => (Contract: g.OrderByDescending(k => $"{k["status"]}" == "Ativo").First(), Property: Store.Property(g.Key)))
            .Where(u => u.Property != null).OrderBy(u => $"{Store.Building(u.Property["id_edificio"])?["nome_edificio"]}").ToList();
        return Reply.Raw(new JObject
        {
            ["cliente_info"] = ClientInfo(q.Host, client["id"]),
            ["contratos"] = new JArray(Store.Page(units.Select(u => u.Contract), q.SegInt(2), PageSize).Select(k =>
            {
                var p = Store.Property(k["id_imovel"]);
                var card = Properties.Card(q.Host, p);
                return new JObject
                {
                    ["total_rows"] = units.Count, ["id"] = p["id"], ["imov_id"] = p["id"], ["imov_id_convert"] = p["codigo"],
                    ["imov_thumb"] = Thumb(q.Host, p), ["imov_tipo"] = card["tipo"], ["imov_end"] = p["endereco"], ["imov_end_num"] = p["numero"],
                    ["imov_compl"] = p["complemento"] ?? "", ["imov_end_unid"] = p["unidade"] ?? "", ["imov_cond"] = card["nome_edificio"],
                    ["imov_bairro"] = card["bairro_nome"], ["imov_cidade"] = card["cidade"], ["imov_estado"] = card["estado"],
                    ["imov_complemento"] = p["complemento"] ?? "", ["complemento"] = $"{p["complemento"]}" != "",
                    ["sit_loc"] = card["sit_loc"], ["sit_ven"] = card["sit_ven"], ["cod"] = k["cod"], ["seq"] = k["seq"], ["dig"] = k["dig"],
                    ["acesso"] = profile,
                };
            })),
        });
    }

    private static JObject ContractRow(string host, JObject k, int profile)
    {
        var p = Store.Property(k["id_imovel"]);
        var installments = Installments(host, k);
        return new JObject
        {
            ["id"] = k["id_imovel"], ["cod"] = k["cod"], ["seq"] = k["seq"], ["dig"] = k["dig"], ["codigo"] = Code(k), ["contract"] = Code(k),
            ["parc_atual"] = installments.Count, ["parc_num"] = k["prazo"], ["status"] = k["status"], ["acesso"] = profile,
            ["data_inicio"] = k["data_inicio"], ["data_fim"] = k["data_fim"] ?? "",
            ["valor_aluguel"] = Reply.Money(Store.Num(k["valor_aluguel"])), ["locatario_nome"] = Store.Name("clientes", k["locatario"]),
            ["imov_id"] = k["id_imovel"], ["imov_thumb"] = p == null ? "" : Thumb(host, p),
            ["imov_tipo"] = p == null ? "" : Properties.TypeName(p), ["endereco_completo"] = p == null ? "" : Properties.Address(p),
        };
    }

    private static JToken ContractList(Req q)
    {
        int profile = q.SegInt(0);
        var list = Store.All("contratos").Where(k => HasRole(k, q.Seg(1), profile) && $"{k["id_imovel"]}" == q.Seg(2))
            .OrderByDescending(k => $"{k["data_inicio"]}").ToList();
        return Reply.Raw(new JObject
        {
            ["total"] = list.Count,
            ["contratos"] = new JArray(Store.Page(list, q.SegInt(3), PageSize).Select(k => ContractRow(q.Host, k, profile))),
        });
    }

    private static JToken ContractDetails(Req q)
    {
        int profile = q.SegInt(0);
        var k = ByCode(q.Seg(1), q.Seg(2), q.Seg(3));
        if (k == null || !HasRole(k, q.Seg(4), profile)) return Reply.Fail("Contrato não encontrado.");
        var installments = Installments(q.Host, k);
        installments.Reverse();
        return Reply.Raw(new JObject { ["contrato"] = ContractRow(q.Host, k, profile), ["parcelas"] = new JArray(installments) });
    }

    private static JToken InstallmentDetails(Req q)
    {
        int profile = q.SegInt(0);
        var k = ByCode(q.Seg(1), q.Seg(2), q.Seg(3));
        if (k == null || !HasRole(k, q.Seg(6), profile)) return Reply.Fail("Contrato não encontrado.");
        var i = Installments(q.Host, k).FirstOrDefault(x => $"{x["num_parcela"]}" == q.Seg(4));
        if (i == null) return Reply.Fail("Parcela não encontrada.");
        var events = Events(k, profile);
        var paid = $"{i["parc_bol_pg"]}" == "1";
        var code = $"contrato={Code(k)}&parcela={i["num_parcela"]}";
        var data = new JObject
        {
            ["parc_num"] = i["parc_num"], ["parc_dt_venc"] = i["parc_dt_venc"], ["status"] = i["status"], ["parc_oco_bloc_bol"] = 0,
            ["parc_bol_disp"] = paid ? "0" : "3", ["parc_evt_vlr_tot_deb"] = events.Sum(e => (decimal)e["evt_vlr_deb"]),
            ["parc_evt_vlr_tot_cred"] = events.Sum(e => (decimal)e["evt_vlr_cred"]), ["parc_nfe_disp"] = paid ? "1" : "0",
            ["parc_ext_disp"] = paid ? "1" : "0", ["parc_url_bol"] = i["url_boleto"], ["parc_url_ext"] = $"{q.Host}/extrato_parcela.php?{code}",
            ["parc_url_nfe"] = $"{q.Host}/nfe.php?{code}",
            ["parc_pix_copia_cola"] = paid ? "" : Pix(k, i), ["parc_regra_senha"] = Store.App["regra_senha_boleto"],
        };
        return Reply.Raw(new JObject { ["parcela_dados"] = data, ["eventos_parcela"] = events });
    }

    /// <summary>Two forms: "{profile}/0/{cod}/{seq}/{dig}/0/1" or "1/{property}/undefined/...".</summary>
    private static JToken Documents(Req q)
    {
        var property = q.Seg(1) != "0" && q.Seg(2) == "undefined";
        var k = property ? null : ByCode(q.Seg(2), q.Seg(3), q.Seg(4));
        if (!property && k == null) return Reply.Fail("Contrato não encontrado.");
        var docs = Store.All("documentos").Where(d => property ? $"{d["id_imovel"]}" == q.Seg(1) : $"{d["cod"]}" == $"{k["cod"]}");
        return Reply.Raw(new JObject
        {
            ["documentos"] = new JArray(docs.OrderByDescending(d => $"{d["data"]}").Select(d => new JObject((JObject)d)
            {
                ["url"] = $"{q.Host}/documentos/{d["id"]}.{d["formato"]}",
            })),
        });
    }

    private static JToken Actions(Req q)
    {
        var list = Store.All("acoes").Where(a => $"{a["id_imovel"]}" == q.Seg(0)).OrderByDescending(a => $"{a["data"]}").ToList();
        var unit = Store.All("imobiliarias").FirstOrDefault();
        return Reply.Raw(new JObject
        {
            ["total"] = list.Count,
            ["acoes"] = new JArray(Store.Page(list, Store.PageOffset(q.SegInt(1), 10), 10).Select(a => new JObject
            {
                ["id"] = a["id"], ["numera"] = list.Count - list.IndexOf(a), ["data"] = Store.ParseDate($"{a["data"]}")?.ToString("dd/MM/yyyy HH:mm"),
                ["atendente"] = Store.Name("usuarios", a["id_usuario"]), ["unidade"] = unit?["nome"], ["descricao"] = a["descricao"],
            })),
        });
    }

    /// <summary>The PIX "copia e cola" code of an installment.</summary>
    private static string Pix(JObject k, JObject i)
    {
        var amount = Reply.Money((decimal)i["parc_vlr_recib_total"]);
        // The code ends at the CRC tag "6304" with no four-character checksum after it. A PIX code
        // built to the BR Code rules carries that CRC16 value, so a reader that checks it will
        // reject this one.
        return $"00020126360014br.gov.bcb.pix0114{Store.App["cnpj"]}54{amount.Length:00}{amount}5802BR62{Code(k).Length + 4:00}05{Code(k).Length:00}{Code(k)}6304";
    }

    /// <summary>Unpaid installments of the contracts where the client is the tenant.</summary>
    private static JToken Pendencies(Req q)
    {
        var rows = new JArray();
        foreach (var k in Store.All("contratos").Where(k => HasRole(k, q.Seg(0), 2)))
        {
            var p = Store.Property(k["id_imovel"]);
            var card = Properties.Card(q.Host, p);
            foreach (var i in Installments(q.Host, k).Where(i => $"{i["parc_bol_pg"]}" == "0"))
            {
                rows.Add(new JObject
                {
                    ["id"] = $"{Code(k)}-{i["num_parcela"]}", ["id_convertido"] = p["codigo"], ["endereco"] = p["endereco"],
                    ["numero"] = p["numero"], ["complemento"] = p["complemento"] ?? "", ["compl_blocos"] = "", ["unidade"] = p["unidade"] ?? "",
                    ["bairro_nome"] = card["bairro_nome"], ["cidade"] = card["cidade"], ["estado"] = card["estado"],
                    ["tipo_mae"] = card["tipo_mae"], ["tipo_imovel"] = card["tipo_imovel"], ["edicio_nome"] = card["nome_edificio"],
                    ["CtrCod"] = k["cod"], ["CtrSeq"] = k["seq"], ["CtrDV"] = k["dig"], ["CtrParc"] = i["num_parcela"],
                    ["valor"] = i["parc_vlr_recib_total"], ["status"] = i["status"], ["data_vencimento"] = i["parc_dt_venc"],
                    ["url_boleto"] = i["url_boleto"],
                    ["url_pix_copia_cola"] = Pix(k, i),
                    ["regra_senha"] = Store.App["regra_senha_boleto"],
                });
            }
        }
        return rows;
    }
}
