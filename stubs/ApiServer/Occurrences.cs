// Stands in for the agency's REST back end (the real server can't be had here): occurrences
// (requests a client opens about a contract or property), their releases and attachments, reviews
// of the staff, and the service orders a client asks for from a property page.
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static class Occurrences
{
    public static void Map(Dictionary<string, Func<Req, JToken>> r)
    {
        r["OccurrenceList"] = List;
        r["OccurrenceDetails"] = Details;
        r["OccurrenceAddRelease"] = AddRelease;
        r["OccurrenceAddAttachment"] = AddAttachment;
        r["OccurrenceAddParameters"] = Parameters;
        r["OccurrenceGetTopics"] = q => Reply.Raw(new JObject
        {
            ["assuntos"] = new JArray(Store.All("assuntos").Where(a => a["acessos"].Any(x => $"{x}" == q.Seg(0)))
                .Select(a => new JObject { ["id"] = a["id"], ["texto"] = a["texto"], ["depto"] = Store.Name("departamentos", a["id_departamento"]) })),
        });
        r["OccurrenceGetResponsibles"] = _ => Reply.Raw(new JObject
        {
            ["responsaveis"] = new JArray(Store.All("usuarios").Where(u => u.Value<bool>("ativo")).Select(u => new JObject { ["id"] = u["id"], ["nome"] = u["nome"] })),
        });
        r["OccurrenceAdd"] = Add;
        r["RealtorReview"] = Review;
        r["ServiceOrderCreate"] = ServiceOrder;
    }

    private static JObject Find(object id) => Store.Get("ocorrencias", id);

    private static bool Closed(JObject o) => o.Value<bool>("encerrada");

    private static bool Concerns(JObject o, string client)
    {
        if ($"{o["id_cliente"]}" == client) return true;
        var k = Contracts.ByCode(o["cod"], o["seq"], o["dig"]);
        return k != null && new[] { 1, 2, 3, 4 }.Any(p => Contracts.HasRole(k, client, p));
    }

    public static JObject Row(string host, JObject o)
    {
        var topic = Store.Get("assuntos", o["id_assunto"]);
        var p = Store.Property(o["id_imovel"]);
        var hasContract = $"{o["cod"]}" is not ("" or "0");
        return new JObject
        {
            ["id"] = o["id"], ["assunto"] = topic?["texto"], ["depto"] = Store.Name("departamentos", topic?["id_departamento"]),
            ["tipo"] = Store.Db["tipos_acesso"]?[$"{o["tipo_acesso"]}"] ?? "", ["tipo_acesso"] = o["tipo_acesso"], ["status"] = o["status"],
            ["encerrada"] = Closed(o), ["flag_fechou"] = Closed(o) ? "1" : "0", ["desc_data"] = Closed(o) ? "Encerrada em" : "Aberta em",
            ["data"] = Closed(o) ? o["data_encerramento"] ?? o["data"] : o["data"], ["criacao"] = o["data"],
            ["data_proxima_acao"] = Store.ParseDate($"{(Closed(o) ? o["data_encerramento"] ?? o["data"] : o["data_proxima_acao"] ?? o["data"])}")?.ToString("dd/MM/yyyy HH:mm"), ["descricao"] = o["descricao"],
            ["id_cliente"] = o["id_cliente"], ["cliente_nome"] = Store.Name("clientes", o["id_cliente"]),
            ["responsavel"] = Store.Name("usuarios", o["id_responsavel"]), ["id_imovel"] = o["id_imovel"] ?? "",
            ["endereco_completo"] = p == null ? "" : Properties.Address(p), ["contract"] = hasContract ? $"{o["cod"]}-{o["seq"]}-{o["dig"]}" : "",
            ["contrato_id"] = hasContract ? o["cod"] : "", ["contrato_sequencia"] = hasContract ? o["seq"] : "",
            ["contrato_digito"] = hasContract ? o["dig"] : "", ["total_releases"] = o["releases"]?.Count() ?? 0,
        };
    }

    /// <summary>"{id}/{cod}/{seq}/{dig}/{page}/0" for a contract, "0/0/0/0/{page}/{client}/0" for all.</summary>
    private static JToken List(Req q)
    {
        var byClient = q.Segs.Length >= 7;
        var items = Store.All("ocorrencias").Where(o => byClient
            ? $"{o["id_cliente"]}" == q.Seg(5)
            : (q.Seg(0) is "" or "0" || $"{o["id_imovel"]}" == q.Seg(0)) && (q.Seg(1) is "" or "0" || $"{o["cod"]}" == q.Seg(1)));
        var list = items.OrderBy(Closed).ThenByDescending(o => $"{o["data"]}").ToList();
        return Reply.Raw(new JObject
        {
            ["ocorrencia_label_singular"] = Store.App["ocorrencia_singular"], ["ocorrencia_label_plural"] = Store.App["ocorrencia_plural"],
            ["total"] = list.Count,
            ["ocorrencias"] = new JArray(Store.Page(list, Store.PageOffset(q.SegInt(4), 10), 10).Select(o => Row(q.Host, o))),
        });
    }

    private static JObject Release(string host, JObject o, JToken r)
    {
        var staff = Store.Staff(r["id_usuario"]);
        var client = Store.Client(r["id_cliente"] ?? o["id_cliente"]);
        var fromClient = $"{r["origem"]}" == "1";
        return new JObject
        {
            ["id"] = r["id"], ["data"] = r["data"], ["descricao"] = r["descricao"], ["origem"] = r["origem"],
            ["id_usuario"] = r["id_usuario"] ?? "", ["usuario_criou"] = fromClient ? client?["nome"] : staff?["nome"],
            ["usuario_resp"] = Store.Name("usuarios", o["id_responsavel"]),
            ["foto_usuario"] = fromClient ? Store.ClientPhoto(host, client) : Store.StaffPhoto(host, staff), ["cliente_nome"] = client?["nome"],
            ["cliente_foto"] = Store.ClientPhoto(host, client), ["avaliacao"] = r["avaliacao"] ?? "",
            ["arquivos"] = r["arquivos"] ?? new JArray(),
        };
    }

    private static JToken Details(Req q)
    {
        var o = Find(q.Seg(1));
        if (o == null || !Concerns(o, q.Seg(0))) return Reply.Fail("Ocorrência não encontrada.");
        var row = Reply.Raw(Row(q.Host, o));
        row["releases"] = new JArray(o["releases"].Select(r => Release(q.Host, o, r)));
        return row;
    }

    private static JToken AddRelease(Req q)
    {
        if (q.Require("id_ocorrencia|a ocorrência", "id_cliente|o cliente", "descricao|a mensagem") is { } bad) return bad;
        var o = Find(q["id_ocorrencia"]);
        if (o == null || !Concerns(o, q["id_cliente"])) return Reply.Fail("Ocorrência não encontrada.");
        if (Closed(o)) return Reply.Fail("Esta ocorrência está encerrada.");
        var id = Store.Next("release");
        ((JArray)o["releases"]).Add(new JObject { ["id"] = id, ["data"] = Store.Now, ["descricao"] = q["descricao"], ["origem"] = 1, ["id_cliente"] = q["id_cliente"] });
        o["status"] = "Aguardando atendimento";
        return Reply.Ok(new JObject { ["id_release"] = id, ["id_usuario"] = o["id_responsavel"], ["id_ocorrencia"] = o["id"] });
    }

    private static JToken AddAttachment(Req q)
    {
        if (q.Require("id_ocorrencia_release|a mensagem do anexo") is { } bad) return bad;
        var release = Store.All("ocorrencias").SelectMany(o => o["releases"]).FirstOrDefault(r => $"{r["id"]}" == q["id_ocorrencia_release"]);
        var file = q.Form?.Files.FirstOrDefault();
        if (release == null) return Reply.Fail("Mensagem não encontrada.");
        if (file == null || file.Length == 0) return Reply.Invalid("Envie o arquivo.");

        using var ms = new MemoryStream();
        file.CopyTo(ms);
        var name = q["nome_anexo"] != "" ? q["nome_anexo"] : file.FileName;
        var path = $"/anexos/{release["id"]}_{Path.GetFileName(name)}";
        Store.Files[path] = (ms.ToArray(), file.ContentType ?? "application/octet-stream");
        ((JArray)(release["arquivos"] ??= new JArray())).Add(new JObject
        {
            ["nome"] = name, ["formato"] = Path.GetExtension(name).TrimStart('.').ToLowerInvariant(), ["tamanho"] = file.Length,
            ["url"] = $"{q.Host}{path}",
        });
        return Reply.Ok(new JObject { ["url"] = $"{q.Host}{path}" });
    }

    /// <summary>The contracts a client may open an occurrence on.</summary>
    private static JToken Parameters(Req q)
    {
        var client = q.Seg(0);
        var rows = new JArray();
        foreach (var k in Store.All("contratos"))
        {
            var profile = new[] { 2, 1, 3, 4 }.FirstOrDefault(p => Contracts.HasRole(k, client, p));
            var p = Store.Property(k["id_imovel"]);
            if (profile == 0 || p == null) continue;
            rows.Add(new JObject
            {
                ["id"] = p["id"], ["cod"] = k["cod"], ["seq"] = k["seq"], ["dig"] = k["dig"], ["contract"] = Contracts.Code(k),
                ["ImoCod"] = p["codigo"], ["tipo"] = Properties.TypeName(p), ["CtrStatus"] = k["status"],
                ["foto"] = p.Value<int?>("fotos") > 0 ? Properties.Photo(q.Host, "imoveis", p["id"], 1, true) : "", ["acesso"] = profile,
                ["perfil"] = Store.Db["tipos_acesso"]?[$"{profile}"], ["endereco_completo"] = Properties.Address(p),
            });
        }
        return Reply.Raw(new JObject { ["exibir_contratos"] = rows.Count > 0, ["contratos"] = rows });
    }

    private static JToken Add(Req q)
    {
        if (q.Require("id_cliente|o cliente", "depto_assunto|o assunto", "descricao|a descrição") is { } bad) return bad;
        var client = Store.Client(q["id_cliente"]);
        var topic = Store.Get("assuntos", q["depto_assunto"]);
        if (client == null) return Reply.Fail("Cliente não encontrado.");
        if (topic == null) return Reply.Invalid("Escolha um assunto da lista.");
        JObject k = null;
        if (q["ctr_cod"] != "")
        {
            k = Contracts.ByCode(q["ctr_cod"], q["ctr_seq"], q["ctr_dig"]);
            if (k == null || !new[] { 1, 2, 3, 4 }.Any(p => Contracts.HasRole(k, client["id"], p))) return Reply.Fail("Contrato não encontrado.");
        }
        var responsible = Store.Staff(q["usu_respons"]) ?? Store.All("usuarios").FirstOrDefault(u => $"{u["id_departamento"]}" == $"{topic["id_departamento"]}");
        var id = Store.Next("ocorrencia");
        Store.T("ocorrencias").Add(new JObject
        {
            ["id"] = id, ["id_cliente"] = client["id"],
            ["id_imovel"] = q["id_imovel"] != "" ? int.Parse(Store.Digits(q["id_imovel"])) : k?["id_imovel"] ?? 0, ["cod"] = k?["cod"] ?? 0,
            ["seq"] = k?["seq"] ?? 0, ["dig"] = k?["dig"] ?? 0, ["tipo_acesso"] = q.Int("tipo_acesso", 5), ["id_assunto"] = topic["id"],
            ["id_responsavel"] = responsible?["id"], ["descricao"] = q["descricao"], ["data"] = Store.Now,
            ["data_proxima_acao"] = DateTime.Now.AddDays(2).ToString(Store.DateFormat), ["status"] = "Aberta", ["encerrada"] = false,
            ["releases"] = new JArray(new JObject { ["id"] = Store.Next("release"), ["data"] = Store.Now, ["descricao"] = q["descricao"], ["origem"] = 1, ["id_cliente"] = client["id"] }),
        });
        return Reply.Raw(new JObject { ["msg_sucesso"] = $"Solicitação nº {id} registrada com sucesso.", ["id_ocorrencia"] = id });
    }

    private static JToken Review(Req q)
    {
        if (q.Require("id_cliente|o cliente", "id_usuario_avaliado|quem está sendo avaliado", "eficiencia|a nota de eficiência", "tempo_resposta|a nota de tempo de resposta", "cordialidade|a nota de cordialidade") is { } bad) return bad;
        if (Store.Staff(q["id_usuario_avaliado"]) == null) return Reply.Fail("Atendente não encontrado.");
        var notes = new[] { "eficiencia", "tempo_resposta", "cordialidade" }.Select(k => q.Int(k)).ToArray();
        if (notes.Any(n => n < 1 || n > 5)) return Reply.Invalid("As notas vão de 1 a 5.");

        var review = new JObject { ["id"] = Store.Next("avaliacao"), ["data"] = Store.Now };
        foreach (var key in new[] { "tipo_acesso", "id_cliente", "id_usuario_avaliado", "id_unidade", "id_departamento", "flag_ocorrencia_fechada", "id_ocorrencia", "id_ocorrencia_release", "id_ordem_atendimento", "id_ordem_atendimento_release", "descricao" })
        {
            review[key] = q[key];
        }
        foreach (var key in new[] { "eficiencia", "tempo_resposta", "cordialidade" }) review[key] = q.Int(key);
        Store.T("avaliacoes").Add(review);

        var average = Math.Round(notes.Average(), 1);
        var released = q["id_ocorrencia_release"] != ""
            ? Find(q["id_ocorrencia"])?["releases"]?.FirstOrDefault(r => $"{r["id"]}" == q["id_ocorrencia_release"])
            : Store.Get("atendimentos", q["id_ordem_atendimento"])?["releases"]?.FirstOrDefault(r => $"{r["id"]}" == q["id_ordem_atendimento_release"]);
        if (released != null) released["avaliacao"] = average;
        return Reply.Ok(new JObject { ["id_avaliacao"] = review["id"], ["media"] = average });
    }

    /// <summary>A client asks to be contacted about a property or a new building.</summary>
    private static JToken ServiceOrder(Req q)
    {
        if (q.Require("id_cliente|o cliente", "locacao_venda|se é locação, venda ou lançamento") is { } bad) return bad;
        var client = Store.Client(q["id_cliente"]);
        if (client == null) return Reply.Fail("Cliente não encontrado.");
        var lv = q["locacao_venda"];
        var target = lv == "E" ? Store.Building(q["id_edi_cond"]) : Store.Property(q["id_imovel"]);
        if (target == null) return Reply.Invalid(lv == "E" ? "Informe o empreendimento." : "Informe o imóvel.");
        var realtor = lv == "E" ? target["id_corretor"] : target["captadores"]?.FirstOrDefault();
        var text = q["observacao"] != "" ? q["observacao"] : "Cliente pediu contato pelo aplicativo.";
        var service = Services.Create(client, Store.Staff(realtor) ?? Store.All("usuarios").First(u => u.Value<bool>("corretor")), lv,
            lv == "E" ? new JArray() : new JArray(target["id"]), lv == "E" ? target["id"] : null, "Aplicativo", text, 1);
        return Reply.Ok(new JObject { ["id_ordem_atendimento"] = service["id"] });
    }
}
