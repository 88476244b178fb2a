// Stands in for the agency's REST back end (the real server can't be had here): property search,
// details, filter options and new buildings.
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static class Properties
{
    public static void Map(Dictionary<string, Func<Req, JToken>> r)
    {
        r["SearchAndMap"] = SearchAndMap;
        r["PropertiesById"] = q => new JArray(q.List("codigos").Select(Store.Property).Where(p => p != null).Select(p => Card(q.Host, p)));
        r["PropertyDetails"] = q => Details(q, false);
        r["Property"] = ContractProperty;
        r["PropertyFilterCondominium"] = FilterCondominium;
        r["PropertyFilterNeighbourhoods"] = FilterNeighbourhoods;
        r["PropertyFilterTypes"] = _ => Reply.Ok(new JArray(Store.All("tipos").Select(t => new JObject
        {
            ["id"] = t["id"], ["nome"] = t["nome"], ["id_tipo_mae"] = t["id_tipo_mae"], ["tipo_mae"] = t["tipo_mae"],
        })));
        r["PropertyFilterCities"] = q => Reply.Ok(new JArray(Store.All("cidades")
            .Where(c => ForOperation(q["operacao"]).Any(p => $"{District(p)?["id_cidade"]}" == $"{c["id"]}"))
            .Select(c => new JObject { ["id"] = c["id"], ["nome"] = c["nome"], ["estado"] = c["estado"] })));
        r["NewBuildingsList"] = NewBuildingsList;
        r["NewBuildingDetails"] = NewBuildingDetails;
    }

    public static JObject District(JObject p) => Store.Get("bairros", p["id_bairro"]);

    public static string Photo(string host, string kind, object id, int n, bool thumb) =>
        $"{host}/fotos/{kind}/{(thumb ? "thumb/" : "")}{id}_{n}.png";

    public static string Address(JObject p)
    {
        var d = District(p);
        var city = Store.Get("cidades", d?["id_cidade"]);
        return Store.FullAddress(p["endereco"], p["numero"], p["complemento"], p["unidade"], d?["nome"], city?["nome"], city?["estado"]);
    }

    public static string TypeName(JObject p)
    {
        var t = Store.Get("tipos", p["id_tipo"]);
        return $"{t?["tipo_mae"]} {t?["nome"]}".Trim();
    }

    public static IEnumerable<JObject> ForOperation(string lv) =>
        Store.All("imoveis").Where(p => lv == "L" ? p.Value<bool>("locacao") : lv == "V" ? p.Value<bool>("venda") : true);

    /// <summary>The keys every property card of the app reads.</summary>
    public static JObject Card(string host, JObject p, string lv = null)
    {
        var type = Store.Get("tipos", p["id_tipo"]);
        var district = District(p);
        var city = Store.Get("cidades", district?["id_cidade"]);
        var building = Store.Building(p["id_edificio"]);
        var photos = p.Value<int?>("fotos") ?? 0;
        var card = new JObject
        {
            ["id"] = p["id"], ["id_c"] = p["codigo"], ["tipo_mae"] = type?["tipo_mae"], ["tipo_imovel"] = type?["nome"],
            ["id_tipo_mae"] = type?["id_tipo_mae"], ["id_tipo_imovel"] = p["id_tipo"], ["tipo"] = TypeName(p), ["endereco"] = p["endereco"],
            ["numero"] = p["numero"], ["complemento"] = p["complemento"] ?? "", ["unidade"] = p["unidade"] ?? "",
            ["bairro_nome"] = district?["nome"], ["id_bairro"] = p["id_bairro"], ["cidade"] = city?["nome"], ["id_cidade"] = city?["id"],
            ["estado"] = city?["estado"], ["cep"] = p["cep"] ?? "", ["endereco_completo"] = Address(p), ["lati"] = p["lati"],
            ["longi"] = p["longi"], ["dormitorios"] = p.Value<int?>("dormitorios") ?? 0, ["suites"] = p.Value<int?>("suites") ?? 0,
            ["banheiros"] = p.Value<int?>("banheiros") ?? 0, ["garagem"] = p.Value<int?>("garagem") ?? 0,
            ["valor_aluguel"] = Reply.Money(p.Value<bool>("locacao") ? Store.Num(p["valor_aluguel"]) : 0),
            ["valor"] = Reply.Money(p.Value<bool>("venda") ? Store.Num(p["valor"]) : 0),
            ["valor_condominio"] = Reply.Money(Store.Num(p["valor_condominio"])), ["valor_iptu"] = Reply.Money(Store.Num(p["valor_iptu"])),
            ["empree_valor_empreendimento"] = "0.00", ["flag_valor_aluguel_nao_exibe_site"] = "0", ["flag_valor_nao_exibe_site"] = "0",
            ["bloquear"] = p.Value<bool?>("bloqueado") == true ? "sim" : "nao", ["mobiliado"] = p.Value<bool?>("mobiliado") == true ? "1" : "0",
            ["nome_edificio"] = building?["nome_edificio"] ?? "", ["id_edificio"] = p["id_edificio"] ?? 0, ["descricao"] = p["descricao"],
            ["sit_loc"] = p["sit_loc"] ?? "", ["sit_ven"] = p["sit_ven"] ?? "", ["locacao_venda"] = lv ?? (p.Value<bool>("locacao") ? "L" : "V"),
            ["data_cadastro"] = p["data_cadastro"], ["foto"] = photos > 0 ? Photo(host, "imoveis", p["id"], 1, false) : "",
            ["foto_thumb"] = string.Join(",", Enumerable.Range(1, photos).Select(n => Photo(host, "imoveis", p["id"], n, true))),
        };
        foreach (var area in new[] { "a_total", "a_construida", "a_terreno", "a_util" }) card[area] = p[area] ?? "";
        card["area"] = new[] { "a_util", "a_terreno", "a_construida", "a_total" }.Select(a => p[a]).FirstOrDefault(a => $"{a}" != "") ?? "";
        foreach (var flag in new[] { "destaque", "destaque_super", "destaque_venda", "destaque_venda_super", "exclusividade_locacao", "exclusividade_vendas", "flag_permuta", "flag_fianca_gratis", "aceita_financiamento", "esta_financiado", "flag_iptu_gratis" })
        {
            card[flag] = p["flags"]?.Any(f => $"{f}" == flag) == true ? "1" : "0";
        }
        return card;
    }

    /// <summary>
    /// The search filters the app sends for the guest search and the realtor list (values as the
    /// app writes them: PHP arrays, pt-BR decimals).
    /// </summary>
    public static IEnumerable<JObject> Filter(Req q, IEnumerable<JObject> items, bool rent)
    {
        bool In(string key, JToken value) { var l = q.List(key); return l.Count == 0 || l.Contains($"{value}"); }
        bool Range(string min, string max, JToken value)
        {
            var v = Store.Num(value);
            return (q.Dec(min) is not decimal a || v >= a) && (q.Dec(max) is not decimal b || v <= b);
        }

        foreach (var p in items)
        {
            var d = District(p);
            var price = rent ? Store.Num(p["valor_aluguel"]) + (q["flag_considerar_valor_condominio"] == "1" ? Store.Num(p["valor_condominio"]) : 0) : Store.Num(p["valor"]);
            if (q["des_imo"] == "mobiliad" && p.Value<bool?>("mobiliado") != true) continue;
            if (q.Int("dorm_maior") > 0 && (p.Value<int?>("dormitorios") ?? 0) < q.Int("dorm_maior")) continue;
            if (q.Int("gar_maior") > 0 && (p.Value<int?>("garagem") ?? 0) < q.Int("gar_maior")) continue;
            if (!Range("a_min", "a_max", p["a_util"] ?? p["a_total"]) || !Range("a_construida_min", "a_construida_max", p["a_construida"]) || !Range("a_terreno_min", "a_terreno_max", p["a_terreno"])) continue;
            if (q.Dec("vmi") is decimal vmi && price < vmi || q.Dec("vma") is decimal vma && price > vma) continue;
            if (!In("id_edi_cond", p["id_edificio"]) || !In("id_bairro", p["id_bairro"]) || !In("id_tipo_imovel", p["id_tipo"]) || !In("id_cidade", d?["id_cidade"])) continue;
            if (q["flag_permuta"] is "0" or "1" && (p["flags"]?.Any(f => $"{f}" == "flag_permuta") == true ? "1" : "0") != q["flag_permuta"]) continue;
            if (q["busca_free"] != "" && !Store.Matches(q["busca_free"], p["id"], p["codigo"], Address(p), TypeName(p), Store.Building(p["id_edificio"])?["nome_edificio"], p["descricao"])) continue;
            if (q.Dec("lati_min") is decimal la && q.Dec("lati_max") is decimal lb && q.Dec("longi_min") is decimal lo && q.Dec("longi_max") is decimal lm)
            {
                var lat = Store.Num(p["lati"]);
                var lng = Store.Num(p["longi"]);
                if (lat < Math.Min(la, lb) || lat > Math.Max(la, lb) || lng < Math.Min(lo, lm) || lng > Math.Max(lo, lm)) continue;
            }
            yield return p;
        }
    }

    /// <summary>Guest search and map: one card per row, then a row with the total.</summary>
    private static JToken SearchAndMap(Req q)
    {
        var lv = q["locacao_venda"] == "V" ? "V" : "L";
        var available = ForOperation(lv).Where(p => p.Value<bool?>("bloqueado") != true && $"{p[lv == "L" ? "sit_loc" : "sit_ven"]}" == "Disponível");
        var found = Filter(q, available, lv == "L")
            .OrderByDescending(p => p["flags"]?.Any() == true).ThenByDescending(p => $"{p["data_cadastro"]}").ToList();
        var size = q.Int("reg_p_pag", 25);
        var rows = new JArray(Store.Page(found, Store.PageOffset(q.Int("pag", 1), size), size).Select(p => Card(q.Host, p, lv)));
        rows.Add(new JObject { ["total_imoveis"] = found.Count });
        return rows;
    }

    /// <summary>Photos, features and, for the realtor, keys, landlords and pickups.</summary>
    public static JToken Details(Req q, bool realtor)
    {
        var p = Store.Property(q["codigo"]);
        if (p == null) return Reply.Fail("Imóvel não encontrado.");
        var d = Card(q.Host, p);
        d["execucao"] = true;
        d["fotos"] = Photos(q.Host, p);
        d["caracteristicas"] = Features(p["caracteristicas"]);
        d["tour_360"] = p["tour_360"] ?? "";
        d["video"] = p["video"] ?? "";
        if (realtor)
        {
            d["chaves"] = new JArray((p["chaves"] ?? new JArray()).Select(k => new JObject((JObject)k) { ["unidade"] = p["unidade"] ?? "", ["locacao_venda"] = d["locacao_venda"] }));
            d["proprietarios"] = new JArray((p["proprietarios"] ?? new JArray()).Select(o => Contact(q.Host, Store.Client(o["id_cliente"]), o["percentual"])).Where(o => o != null));
            d["captadores"] = new JArray((p["captadores"] ?? new JArray()).Select(id => Contact(q.Host, Store.Staff(id), null)).Where(o => o != null));
        }
        return d;
    }

    public static JArray Photos(string host, JObject p) =>
        new(Enumerable.Range(1, p.Value<int?>("fotos") ?? 0).Select(n => new JObject
        {
            ["foto"] = Photo(host, "imoveis", p["id"], n, false), ["foto_thumb"] = Photo(host, "imoveis", p["id"], n, true),
            ["foto_thumb_OK"] = Photo(host, "imoveis", p["id"], n, true), ["descricao"] = $"{TypeName(p)} - foto {n}",
        }));

    public static JObject Contact(string host, JObject person, JToken share)
    {
        if (person == null) return null;
        var staff = person["id_departamento"] != null;
        var photo = staff ? Store.StaffPhoto(host, person) : Store.ClientPhoto(host, person);
        return new JObject
        {
            ["id"] = person["id"], ["nome"] = person["nome"], ["percentual"] = share ?? "",
            ["nome_percentual"] = share == null ? person["nome"] : $"{person["nome"]} ({share}%)", ["foto"] = photo, ["foto_interna"] = photo,
            ["email"] = person["email"] ?? "", ["fone"] = (staff ? person["fone_ddr"] : person["fone"]) ?? "",
            ["fone_residencial"] = person["fone_residencial"] ?? "", ["celular"] = person["celular"] ?? "",
            ["celular_2"] = person["celular_2"] ?? "",
        };
    }

    /// <summary>{"Categoria": ["item", ...]} becomes [{categoria, descricao, itens: [{descricao}]}].</summary>
    public static JArray Features(JToken features) =>
        new(((JObject)features ?? new JObject()).Properties().Select(f => new JObject
        {
            ["categoria"] = f.Name, ["descricao"] = string.Join(", ", f.Value.Select(i => $"{i}")), ["img"] = "",
            ["itens"] = new JArray(f.Value.Select(i => new JObject { ["descricao"] = i, ["img"] = "" })),
        }));

    /// <summary>A contract's property as the contract details page shows it.</summary>
    private static JToken ContractProperty(Req q)
    {
        var p = Store.Property(q.Seg(0));
        if (p == null) return Reply.Fail("Imóvel não encontrado.");
        var card = Card(q.Host, p);
        var b = Store.Building(p["id_edificio"]);
        return Reply.Raw(new JObject
        {
            ["id"] = p["id"], ["id_c"] = p["codigo"], ["tipo"] = card["tipo"], ["descricao"] = p["descricao"],
            ["endereco_completo"] = card["endereco_completo"], ["dorms"] = card["dormitorios"], ["suites"] = card["suites"],
            ["banheiros"] = card["banheiros"], ["vagas"] = card["garagem"],
            ["lazer"] = string.Join(", ", b?["caracteristicas"]?["Lazer"]?.Select(i => $"{i}") ?? Array.Empty<string>()),
            ["vlr_loc"] = Store.Num(p["valor_aluguel"]), ["vlr_vend"] = Store.Num(p["valor"]),
            ["vlr_cond"] = Store.Num(p["valor_condominio"]), ["vlr_iptu"] = Store.Num(p["valor_iptu"]), ["sit_loc_desc"] = p["sit_loc"] ?? "",
            ["sit_vend_desc"] = p["sit_ven"] ?? "", ["foto_thumb"] = card["foto_thumb"], ["fotos"] = Photos(q.Host, p),
            ["caracteristicas"] = Features(p["caracteristicas"]),
        });
    }

    private static JToken FilterCondominium(Req q)
    {
        var used = ForOperation(q["operacao"]).Select(p => $"{p["id_edificio"]}").ToHashSet();
        var list = Store.All("edificios").Where(b => used.Contains($"{b["id"]}") || q["operacao"] == "")
            .Where(b => q["busca"] == "" || Store.Matches(q["busca"], b["nome_edificio"])).OrderBy(b => $"{b["nome_edificio"]}").ToList();
        return Reply.Ok(new JObject
        {
            ["total"] = list.Count,
            ["condominios"] = new JArray(Store.Page(list, q.Int("iniciar_apartir"), q.Int("total", 150)).Select(b => new JObject { ["id"] = b["id"], ["nome"] = b["nome_edificio"] })),
        });
    }

    private static JToken FilterNeighbourhoods(Req q)
    {
        var used = ForOperation(q["operacao"]).Select(p => $"{p["id_bairro"]}").ToHashSet();
        var list = Store.All("bairros").Where(b => used.Contains($"{b["id"]}"))
            .Where(b => q["busca"] == "" || Store.Matches(q["busca"], b["nome"])).OrderBy(b => $"{b["nome"]}").ToList();
        return Reply.Ok(new JObject
        {
            ["total"] = list.Count,
            ["bairros"] = new JArray(Store.Page(list, q.Int("iniciar_apartir"), q.Int("total", 3000)).Select(b =>
            {
                var city = Store.Get("cidades", b["id_cidade"]);
                return new JObject { ["id"] = b["id"], ["nome"] = b["nome"], ["id_cidade"] = b["id_cidade"], ["cidade"] = city?["nome"], ["estado"] = city?["estado"] };
            })),
        });
    }

    public static JObject BuildingCard(string host, JObject b)
    {
        var d = Store.Get("bairros", b["id_bairro"]);
        var city = Store.Get("cidades", d?["id_cidade"]);
        var card = new JObject
        {
            ["id"] = b["id"], ["nome_edificio"] = b["nome_edificio"], ["endereco"] = b["endereco"], ["numero"] = b["numero"],
            ["bairro"] = d?["nome"], ["bairro_id"] = b["id_bairro"], ["cidade"] = city?["nome"], ["estado"] = city?["estado"],
            ["endereco_completo"] = Store.FullAddress(b["endereco"], b["numero"], null, null, d?["nome"], city?["nome"], city?["estado"]),
            ["foto"] = Photo(host, "edificios", b["id"], 1, false), ["foto_thumb"] = Photo(host, "edificios", b["id"], 1, true),
            ["logo"] = $"{host}/fotos/logos/{b["id"]}.png", ["logo_thumb"] = $"{host}/fotos/logos/thumb/{b["id"]}.png", ["locacao_venda"] = "E",
        };
        foreach (var key in new[] { "lati", "longi", "ordem", "valor_condominio", "lancamento_valor", "descricao", "area_total", "area_util", "suites", "dormitorios", "ri", "lancamento_descricao", "lancamento_descricao_full", "lancamento_data_entrega", "destaque_flag", "id_edificio_status", "status", "tipo", "flag_landing_page" })
        {
            card[key] = $"{b[key]}";
        }
        card["flag_edi_nao_exibe_site"] = "0";
        // The app shows the delivery date as it comes.
        card["lancamento_data_entrega"] = Store.ParseDate($"{b["lancamento_data_entrega"]}")?.ToString("dd/MM/yyyy") ?? "";
        return card;
    }

    private static JToken NewBuildingsList(Req q)
    {
        var list = Store.All("edificios").Where(b => b.Value<bool>("lancamento")).OrderBy(b => b.Value<int?>("ordem") ?? 99).ToList();
        return Reply.Ok(new JObject
        {
            ["total_lancamentos"] = list.Count,
            ["empreendimentos"] = new JArray(Store.Page(list, Store.PageOffset(q.Int("pagina", 1), 10), 10).Select(b => BuildingCard(q.Host, b))),
        });
    }

    private static JToken NewBuildingDetails(Req q)
    {
        var b = Store.Building(q["id_empreendimento"]);
        if (b == null || !b.Value<bool>("lancamento")) return Reply.Fail("Empreendimento não encontrado.");
        var d = BuildingCard(q.Host, b);
        var n = 0;
        d["galerias"] = new JArray((b["galerias"] ?? new JArray()).Select(g => new JObject
        {
            ["nome"] = g["nome"],
            ["fotos"] = new JArray(Enumerable.Range(1, g.Value<int>("fotos")).Select(_ => ++n).Select(i => new JObject
            {
                ["foto"] = Photo(q.Host, "edificios", b["id"], i, false), ["foto_thumb"] = Photo(q.Host, "edificios", b["id"], i, true),
                ["descricao"] = $"{g["nome"]} {i}",
            })),
        }));
        d["caracteristicas"] = Features(b["caracteristicas"]);
        d["etapas"] = b["etapas"] ?? new JArray();
        d["video"] = b["video"] ?? "";
        d["mapa"] = $"{q.Host}/fotos/mapas/{b["id"]}.png";
        return Reply.Ok(d);
    }
}
