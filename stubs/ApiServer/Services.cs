// Stands in for the agency's REST back end (the real server can't be had here): customer services
// ("ordens de atendimento") as the client and the realtor see them, their releases, notes, ready
// answers and temperatures, the realtor's calendar, schedule and pre-services.
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static class Services
{
    public static void Map(Dictionary<string, Func<Req, JToken>> r)
    {
        // Client side
        r["CustomerServiceClientList"] = ClientList;
        r["CustomerServiceReleases"] = Releases;
        r["CustomerServiceUpdates"] = Updates;
        r["CustomerServiceUserDetails"] = UserDetails;
        r["CustomerServiceUserStatus"] = UserStatus;
        r["CustomerServiceAddRelease"] = ClientAddRelease;
        r["CustomerServiceCloseMotives"] = q => Reply.Ok(new JArray(Store.All("motivos").Where(m => q["locacao_venda"] == "" || $"{m["tipos"]}".Contains(q["locacao_venda"]))
            .Select(m => new JObject { ["id"] = m["id"], ["nome"] = m["nome"] })));
        r["CustomerServiceClose"] = Close;
        r["CustomerServiceData"] = Data;
        r["CustomerServiceUpdateData"] = UpdateData;
        r["CustomerServiceRealtors"] = Realtors;
        r["CustomerServiceRealtorsDetails"] = RealtorDetails;
        // Realtor side
        r["CustomerServiceList"] = RealtorList;
        r["CustomerServiceRealtorDetails"] = ServiceDetails;
        r["CustomerServiceRealtorAddRelease"] = RealtorAddRelease;
        r["CustomerServiceRealtorAnswers"] = Answers;
        r["CustomerServiceRealtorCreateAnswer"] = CreateAnswer;
        r["CustomerServiceRealtorEditAnswer"] = EditAnswer;
        r["CustomerServiceRealtorDeleteAnswer"] = DeleteAnswer;
        r["CustomerServiceRealtorNotes"] = Notes;
        r["CustomerServiceRealtorCreateNote"] = CreateNote;
        r["CustomerServiceRealtorTemperatures"] = _ => Reply.Ok(Store.T("temperaturas"));
        r["CustomerServiceRealtorSetTemperature"] = SetTemperature;
        r["CustomerServiceMediaTypes"] = _ => Reply.Ok(Store.T("midias"));
        r["CustomerServiceRealtorCreate"] = RealtorCreate;
        // Calendar, schedule, pre-services
        r["CustomerServiceCalendarList"] = Calendar;
        r["ScheduleDetails"] = ScheduleDetails;
        r["CreateOrEditSchedule"] = SaveSchedule;
        r["ScheduleFinish"] = FinishSchedule;
        r["ScheduleDelete"] = DeleteSchedule;
        r["UserList"] = q => Reply.Ok(new JArray(Store.All("usuarios").Where(u => u.Value<bool>("ativo")).Select(u =>
        {
            var sector = Store.Name("departamentos", u["id_departamento"]);
            var login = $"{u["email"]}".Split('@')[0];
            var photo = Store.StaffPhoto(q.Host, u);
            return new JObject
            {
                ["id"] = u["id"], ["nome"] = u["nome"], ["setor"] = sector, ["usuario"] = login, ["foto"] = photo,
                ["name"] = u["nome"], ["sector"] = sector, ["username"] = login, ["picture"] = photo,
            };
        })));
        r["PreServiceDetails"] = PreServiceDetails;
        r["PreServiceAddRelease"] = PreServiceAddRelease;
    }

    public static JObject Find(object id) => Store.Get("atendimentos", id);

    public static bool IsOpen(JObject s) => $"{s["aberta_fechada"]}" != "FECHADA";

    public static string State(JObject s) => IsOpen(s) ? "ABERTA" : "FECHADA";

    public static bool RealtorHas(JObject s, object user) =>
        $"{user}" is not ("" or "0") && ($"{s["id_usuario"]}" == $"{user}" || s["corretores"]?.Any(c => $"{c}" == $"{user}") == true);

    /// <summary>The service's client, or the developer whose building the lead is about.</summary>
    public static bool ClientSees(JObject s, object client) =>
        $"{s["id_cliente"]}" == $"{client}" || $"{Store.Building(s["id_edificio"])?["id_incorporadora"]}" == $"{client}";

    /// <summary>Realtor (by the staff link of the client record) or client side.</summary>
    private static bool Sees(JObject s, object client) => ClientSees(s, client) || RealtorHas(s, Store.Client(client)?["usuario_id"]);

    public static JObject Create(JObject client, JObject realtor, string lv, JArray properties, JToken building, string media, string text, int origin)
    {
        var first = Store.Property(properties.FirstOrDefault());
        var b = Store.Building(building);
        var s = new JObject
        {
            ["id"] = Store.Next("atendimento"), ["id_cliente"] = client["id"], ["id_usuario"] = realtor["id"], ["locacao_venda"] = lv,
            ["imoveis"] = properties, ["id_edificio"] = b?["id"], ["valor_aluguel"] = lv == "L" ? Store.Num(first?["valor_aluguel"]) : 0,
            ["valor_venda"] = lv == "V" ? Store.Num(first?["valor"]) : lv == "E" ? Store.Num(b?["lancamento_valor"]) : 0,
            ["dormitorios"] = first?["dormitorios"] ?? b?["dormitorios"] ?? 0, ["garagens"] = first?["garagem"] ?? 0,
            ["tipos"] = $"{first?["id_tipo"]}", ["bairros"] = $"{first?["id_bairro"]}",
            ["midia"] = media, ["data_inicio"] = Store.Now,
            ["proxima_acao_data"] = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), ["proxima_acao_hora"] = "09:00:00",
            ["releases"] = new JArray(NewRelease(text, origin, origin == 1 ? client["id"] : realtor["id"])),
        };
        Store.T("atendimentos").Add(s);
        return s;
    }

    private static JObject NewRelease(string text, int origin, JToken author) => new()
    {
        ["id"] = Store.Next("release"), ["data"] = Store.Now, ["descricao"] = text, ["origem"] = origin,
        [origin == 1 ? "id_cliente" : "id_usuario"] = author,
    };

    public static JObject Row(string host, JObject s)
    {
        var client = Store.Client(s["id_cliente"]);
        var realtor = Store.Staff(s["id_usuario"]);
        var temperature = Store.Get("temperaturas", s["id_temperatura"]);
        var building = Store.Building(s["id_edificio"]);
        var lv = $"{s["locacao_venda"]}";
        var types = ((JArray)s["imoveis"] ?? new JArray()).Select(Store.Property).Where(p => p != null).Select(p => Store.Get("tipos", p["id_tipo"])?["nome"]?.ToString()).Distinct();
        var releases = (JArray)s["releases"] ?? new JArray();
        return new JObject
        {
            ["id"] = s["id"], ["id_cliente"] = s["id_cliente"], ["cliente_nome"] = client?["nome"],
            ["cliente_foto"] = Store.ClientPhoto(host, client), ["usuario_id"] = s["id_usuario"], ["usuario_nome"] = realtor?["nome"],
            ["usuario_nome_comercial"] = realtor?["nome_comercial"] ?? "", ["usuario_foto"] = Store.StaffPhoto(host, realtor),
            ["funcao_nome"] = realtor?["funcao"] ?? "", ["locacao_venda"] = lv,
            ["valor"] = Reply.Money(lv == "L" ? Store.Num(s["valor_aluguel"]) : Store.Num(s["valor_venda"])),
            ["dormitorios"] = s["dormitorios"] ?? 0, ["garagens"] = s["garagens"] ?? 0, ["aberta_fechada"] = State(s),
            ["data_inicio"] = s["data_inicio"], ["data_fim"] = s["data_fim"] ?? "", ["proxima_acao_data"] = s["proxima_acao_data"],
            ["proxima_acao_hora"] = s["proxima_acao_hora"], ["id_temperatura"] = s["id_temperatura"],
            ["temperatura_nome"] = temperature?["nome"] ?? "", ["tempe_cor"] = temperature?["cor"] ?? "",
            ["tipo_imovel_full"] = building != null ? $"Empreendimento {building["nome_edificio"]}" : string.Join(", ", types.Where(t => t != null)),
            ["id_edificio"] = s["id_edificio"], ["nome_edificio"] = building?["nome_edificio"] ?? "", ["visualizar_dados"] = true,
            ["midia"] = s["midia"] ?? "", ["id_release"] = releases.LastOrDefault()?["id"] ?? 0,
            ["codigo_ultimo_release"] = releases.LastOrDefault()?["id"] ?? 0, ["codigo_ultimo_release_nao_visto"] = "",
            ["tot_releases"] = releases.Count,
        };
    }

    public static JObject ReleaseRow(string host, JObject s, JToken r)
    {
        var fromClient = $"{r["origem"]}" == "1";
        var client = Store.Client(r["id_cliente"] ?? s["id_cliente"]);
        var staff = Store.Staff(r["id_usuario"] ?? s["id_usuario"]);
        return new JObject
        {
            ["id"] = r["id"], ["data"] = r["data"], ["descricao"] = r["descricao"], ["origem"] = r["origem"],
            ["usuario_nome"] = fromClient ? client?["nome"] : staff?["nome"],
            ["usuario_foto"] = fromClient ? Store.ClientPhoto(host, client) : Store.StaffPhoto(host, staff),
            ["id_usuario"] = fromClient ? "" : staff?["id"], ["cliente_nome"] = client?["nome"],
            ["cliente_foto"] = Store.ClientPhoto(host, client), ["avaliacao"] = r["avaliacao"] ?? "",
            ["temp"] = Store.Name("temperaturas", r["id_temperatura"]),
        };
    }

    private static JArray PropertiesOf(string host, JObject s) =>
        new(((JArray)s["imoveis"] ?? new JArray()).Select(Store.Property).Where(p => p != null)
            .Select(p => { var c = Properties.Card(host, p, $"{s["locacao_venda"]}"); c["id_imovel"] = p["id"]; return c; }));

    private static JToken ClientList(Req q)
    {
        var open = q["aberta_fechada"] != "0";
        return Reply.Ok(new JArray(Store.All("atendimentos").Where(s => $"{s["id_cliente"]}" == q["id_cliente"] && IsOpen(s) == open)
            .OrderByDescending(s => $"{s["data_inicio"]}").Select(s => Row(q.Host, s))));
    }

    private static JToken Releases(Req q)
    {
        var s = Find(q["codigo_ordem_atendimento"]);
        if (s == null || !Sees(s, q["id_cliente"])) return Reply.Fail("Atendimento não encontrado.");
        var releases = s["releases"].Children<JObject>().ToList();
        return Reply.Ok(new JObject
        {
            ["atendimento"] = Row(q.Host, s), ["total"] = releases.Count,
            ["releases"] = new JArray(Store.Page(releases, q.Int("inicio_listagem"), 50).Select(r => ReleaseRow(q.Host, s, r))),
            ["imoveis"] = PropertiesOf(q.Host, s),
        });
    }

    private static JToken Updates(Req q)
    {
        var s = Find(q["codigo_ordem_atendimento"]);
        if (s == null) return Reply.Fail("Atendimento não encontrado.");
        var last = q.Int("codigo_ultimo_release");
        var fresh = s["releases"].Where(r => (int)r["id"] > last).Select(r => ReleaseRow(q.Host, s, r)).ToList();
        return Reply.Ok(new JObject
        {
            ["total_novos"] = fresh.Count, ["codigo_ultimo_release"] = s["releases"].LastOrDefault()?["id"] ?? last,
            ["releases"] = new JArray(fresh), ["aberta_fechada"] = State(s),
        });
    }

    private static JToken UserDetails(Req q)
    {
        var s = Find(q["codigo_ordem_atendimento"]);
        if (s == null || !Sees(s, q["codigo_cliente"])) return Reply.Fail("Atendimento não encontrado.");
        var client = Store.Client(s["id_cliente"]);
        return Reply.Ok(new JObject
        {
            ["cliente"] = Properties.Contact(q.Host, client, null), ["corretor"] = Properties.Contact(q.Host, Store.Staff(s["id_usuario"]), null),
            ["atendimento"] = Row(q.Host, s),
        });
    }

    private static JObject Status(JObject person, string host, bool staff)
    {
        var seen = Store.ParseDate($"{person["ultimo_acesso"]}");
        var online = seen != null && seen > DateTime.Now.AddMinutes(-5);
        return new JObject
        {
            ["id"] = person["id"], ["nome"] = person["nome"], ["foto"] = staff ? Store.StaffPhoto(host, person) : Store.ClientPhoto(host, person),
            ["online"] = online, ["status"] = online ? "Online" : "Offline", ["ultimo_acesso"] = person["ultimo_acesso"] ?? "",
        };
    }

    private static JToken UserStatus(Req q)
    {
        if (q["id_usuario"] != "")
        {
            var staff = Store.Staff(q["id_usuario"]);
            if (staff == null) return Reply.Fail("Usuário não encontrado.");
            // A staff member's last access is that of the client record linked to them.
            var linked = Store.All("clientes").FirstOrDefault(c => $"{c["usuario_id"]}" == $"{staff["id"]}");
            var row = Status(staff, q.Host, true);
            if (linked != null) row = Status(new JObject(staff) { ["ultimo_acesso"] = linked["ultimo_acesso"] }, q.Host, true);
            return Reply.Ok(new JArray(row));
        }
        var client = Store.Client(q["id_cliente"]);
        return client == null ? Reply.Fail("Cliente não encontrado.") : Reply.Ok(new JArray(Status(client, q.Host, false)));
    }

    private static JToken ClientAddRelease(Req q)
    {
        if (q.Require("id_cliente|o cliente", "id_ordem_atendimento|o atendimento", "descricao|a mensagem") is { } bad) return bad;
        var s = Find(q["id_ordem_atendimento"]);
        if (s == null || $"{s["id_cliente"]}" != q["id_cliente"]) return Reply.Fail("Atendimento não encontrado.");
        if (!IsOpen(s)) return Reply.Fail("Este atendimento está encerrado.");
        var release = NewRelease(q["descricao"], 1, s["id_cliente"]);
        ((JArray)s["releases"]).Add(release);
        return Reply.Ok(new JObject { ["id_release"] = release["id"] });
    }

    private static JToken Close(Req q)
    {
        if (q.Require("id_ordem_atendimento|o atendimento") is { } bad) return bad;
        var s = Find(q["id_ordem_atendimento"]);
        if (s == null) return Reply.Fail("Atendimento não encontrado.");
        if (!IsOpen(s)) return Reply.Fail("Este atendimento já está encerrado.");
        // The app sends the chosen motive as id_imobiliaria.
        var motive = Store.Get("motivos", q["id_imobiliaria"]);
        if (motive == null) return Reply.Invalid("Escolha o motivo do encerramento.");
        var origin = q.Int("origem_cliente_ou_funcionario", 2);
        s["aberta_fechada"] = "FECHADA";
        s["data_fim"] = Store.Now;
        s["id_motivo"] = motive["id"];
        var text = $"Atendimento encerrado: {motive["nome"]}." + (q["descricao_motivo"] != "" ? $" {q["descricao_motivo"]}" : "");
        ((JArray)s["releases"]).Add(NewRelease(text, origin, origin == 1 ? s["id_cliente"] : q["id_usuario"] != "" ? q["id_usuario"] : s["id_usuario"]));
        return Reply.Ok();
    }

    private static readonly string[] DataFields = { "bairros", "tipos", "condominios", "dormitorios", "garagens", "metragem", "valor_aluguel", "valor_venda", "exigencias", "observacoes", "flag_permuta", "flag_mobiliado", "percentual_variacao", "removido_lista" };

    private static JToken Data(Req q)
    {
        var s = Find(q["codigo_ordem_atendimento"]);
        if (s == null) return Reply.Fail("Atendimento não encontrado.");
        var data = new JObject { ["id"] = s["id"], ["locacao_venda"] = s["locacao_venda"], ["cliente_nome"] = Store.Name("clientes", s["id_cliente"]), ["aberta_fechada"] = State(s) };
        foreach (var key in DataFields) data[key] = key.StartsWith("valor") ? Reply.Money(Store.Num(s[key])) : $"{s[key]}";
        foreach (var (key, table) in new[] { ("bairros", "bairros"), ("tipos", "tipos"), ("condominios", "edificios") })
            data[key] = new JArray($"{s[key]}".Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => Store.Get(table, id.Trim())).Where(o => o != null)
                .Select(o => new JObject { ["id"] = o["id"], ["nome"] = o["nome"] ?? o["nome_edificio"], ["id_tipo_mae"] = o["id_tipo_mae"] ?? "" }));
        return Reply.Ok(data);
    }

    private static JToken UpdateData(Req q)
    {
        if (q.Require("id_ordem_atendimento|o atendimento", "locacao_venda|se é locação, venda ou lançamento") is { } bad) return bad;
        var s = Find(q["id_ordem_atendimento"]);
        if (s == null) return Reply.Fail("Atendimento não encontrado.");
        var errors = new List<string>();
        if (q["locacao_venda"] is not ("L" or "V" or "E")) errors.Add("Operação inválida.");
        foreach (var key in new[] { "dormitorios", "garagens" }) if (q[key] != "" && !int.TryParse(q[key], out _)) errors.Add($"O campo {key} deve ser um número.");
        foreach (var key in new[] { "valor_aluguel", "valor_venda" }) if (q[key] != "" && q.Dec(key) == null) errors.Add($"O campo {key} deve ser um valor.");
        if (errors.Count > 0) return Reply.Invalid(errors.ToArray());
        s["locacao_venda"] = q["locacao_venda"];
        foreach (var key in DataFields)
        {
            s[key] = key is "dormitorios" or "garagens" ? q.Int(key) : key.StartsWith("valor") ? q.Dec(key) ?? 0 : q[key];
        }
        return Reply.Ok(Row(q.Host, s));
    }

    private static JObject StaffCard(string host, JObject u) => new()
    {
        ["id"] = u["id"], ["nome"] = u["nome"], ["foto"] = Store.StaffPhoto(host, u), ["usuario_foto"] = Store.StaffPhoto(host, u),
        ["departamento"] = Store.Name("departamentos", u["id_departamento"]),
        ["nome_departamento"] = Store.Name("departamentos", u["id_departamento"]), ["nome_empresa"] = Store.App["empresa"],
        ["creci"] = u["creci"] ?? "", ["email"] = u["email"] ?? "", ["fone_ddr"] = u["fone_ddr"] ?? "", ["fone_ramal"] = u["fone_ramal"] ?? "",
        ["celular"] = u["celular"] ?? "", ["avaliacao"] = Store.Rating(u), ["texto_corretor_site"] = u["texto_corretor_site"] ?? "",
    };

    private static JToken Realtors(Req q)
    {
        var s = Find(q["id_ordem_atendimento"]);
        if (s == null || !Sees(s, q["id_cliente"])) return Reply.Fail("Atendimento não encontrado.");
        var ids = new[] { s["id_usuario"] }.Concat(s["corretores"] ?? new JArray()).Select(x => $"{x}").Distinct();
        return Reply.Ok(new JArray(ids.Select(Store.Staff).Where(u => u != null).Select(u => StaffCard(q.Host, u))));
    }

    private static JToken RealtorDetails(Req q)
    {
        var u = Store.Staff(q["id_usuario"]);
        return u == null ? Reply.Fail("Corretor não encontrado.") : Reply.Ok(StaffCard(q.Host, u));
    }

    private static JToken RealtorList(Req q)
    {
        var user = q["id_usuario"];
        if (Store.Staff(user) == null) return Reply.Fail("Usuário não encontrado.");
        var from = Store.ParseDate(q["proxima_acao_data_inicio"]);
        var to = Store.ParseDate(q["proxima_acao_data_termino"]);
        var list = Store.All("atendimentos").Where(s => RealtorHas(s, user) && IsOpen(s))
            .Where(s => q["nome_cliente"] == "" || Store.Matches(q["nome_cliente"], Store.Name("clientes", s["id_cliente"])))
            .Where(s => (from == null || Store.ParseDate($"{s["proxima_acao_data"]}") >= from) && (to == null || Store.ParseDate($"{s["proxima_acao_data"]}") <= to))
            .OrderBy(s => $"{s["proxima_acao_data"]} {s["proxima_acao_hora"]}").ToList();
        return Reply.Ok(new JObject
        {
            ["total"] = list.Count,
            ["atendimentos"] = new JArray(Store.Page(list, q.Int("iniciar_listagem"), q.Int("total_resultados", 15)).Select(s => Row(q.Host, s))),
        });
    }

    private static JToken ServiceDetails(Req q)
    {
        var s = Find(q["id_ordem_atendimento"]);
        if (s == null || !RealtorHas(s, q["id_usuario"])) return Reply.Fail("Atendimento não encontrado.");
        var client = Store.Client(s["id_cliente"]);
        var d = Row(q.Host, s);
        d["cliente_email"] = client?["email"] ?? "";
        d["cliente_celular"] = client?["celular"] ?? "";
        d["releases"] = new JArray(s["releases"].Select(r => ReleaseRow(q.Host, s, r)));
        d["imoveis"] = PropertiesOf(q.Host, s);
        d["total_notas"] = s["notas"]?.Count() ?? 0;
        d["permissoes"] = new JObject { ["exibir_cliente"] = true, ["exibir_corretor"] = true, ["alterar"] = IsOpen(s), ["finalizar"] = IsOpen(s) };
        return Reply.Ok(d);
    }

    private static JToken RealtorAddRelease(Req q)
    {
        if (q.Require("id_colaborador|o corretor", "id_ordem_atendimento|o atendimento", "release|o texto do andamento") is { } bad) return bad;
        var s = Find(q["id_ordem_atendimento"]);
        if (s == null || !RealtorHas(s, q["id_colaborador"])) return Reply.Fail("Atendimento não encontrado.");
        if (!IsOpen(s)) return Reply.Fail("Este atendimento está encerrado.");
        var next = Store.ParseDate(q["proxima_acao_data"]);
        if (q["proxima_acao_data"] != "" && next == null) return Reply.Invalid("Data da próxima ação inválida.");
        var release = NewRelease(q["release"], 2, int.Parse(q["id_colaborador"]));
        ((JArray)s["releases"]).Add(release);
        if (next != null)
        {
            s["proxima_acao_data"] = next.Value.ToString("yyyy-MM-dd");
            s["proxima_acao_hora"] = q["proxima_acao_hora"] != "" ? q["proxima_acao_hora"] : "09:00:00";
        }
        return Reply.Ok(new JObject { ["id_release"] = release["id"] });
    }

    private static JToken Answers(Req q)
    {
        var u = Store.Staff(q["id_usuario"]);
        if (u == null) return Reply.Fail("Usuário não encontrado.");
        JObject A(JObject a) => new() { ["id"] = a["id"], ["resposta"] = a["resposta"], ["autor"] = Store.Name("usuarios", a["id_usuario"]) };
        var all = Store.All("respostas").ToList();
        return Reply.Ok(new JObject
        {
            ["minhas"] = new JArray(all.Where(a => $"{a["id_usuario"]}" == $"{u["id"]}").Select(A)),
            ["departamento"] = new JArray(all.Where(a => $"{a["id_usuario"]}" != $"{u["id"]}" && $"{Store.Staff(a["id_usuario"])?["id_departamento"]}" == $"{u["id_departamento"]}").Select(A)),
        });
    }

    private static JToken CreateAnswer(Req q)
    {
        if (q.Require("id_usuario|o usuário", "resposta|o texto da resposta") is { } bad) return bad;
        if (Store.Staff(q["id_usuario"]) == null) return Reply.Fail("Usuário não encontrado.");
        var a = new JObject { ["id"] = Store.Next("resposta"), ["id_usuario"] = q.Int("id_usuario"), ["tabela"] = q["tabela"], ["resposta"] = q["resposta"] };
        Store.T("respostas").Add(a);
        return Reply.Ok(new JObject { ["id"] = a["id"] });
    }

    private static JObject OwnAnswer(Req q) =>
        Store.All("respostas").FirstOrDefault(a => $"{a["id"]}" == q["id"] && $"{a["id_usuario"]}" == q["id_usuario"]);

    private static JToken EditAnswer(Req q)
    {
        if (q.Require("id|a resposta", "resposta|o texto da resposta") is { } bad) return bad;
        var a = OwnAnswer(q);
        if (a == null) return Reply.Fail("Só é possível alterar as suas respostas.");
        a["resposta"] = q["resposta"];
        return Reply.Ok(new JObject { ["id"] = a["id"] });
    }

    private static JToken DeleteAnswer(Req q)
    {
        var a = OwnAnswer(q);
        if (a == null) return Reply.Fail("Só é possível remover as suas respostas.");
        a.Remove();
        return Reply.Ok();
    }

    private static JToken Notes(Req q)
    {
        var s = Find(q["id_registro"]);
        if (s == null || !RealtorHas(s, q["id_usuario"])) return Reply.Fail("Atendimento não encontrado.");
        return Reply.Ok(new JArray((s["notas"] ?? new JArray()).Reverse().Select(n =>
        {
            var u = Store.Staff(n["id_usuario"]);
            return new JObject
            {
                ["id"] = n["id"], ["data"] = n["data"], ["descricao"] = n["descricao"], ["usuarios_nome"] = u?["nome"],
                ["usuarios_foto"] = Store.StaffPhoto(q.Host, u), ["departamentos_nome"] = Store.Name("departamentos", u?["id_departamento"]),
            };
        })));
    }

    private static JToken CreateNote(Req q)
    {
        if (q.Require("id_usuario|o usuário", "id_registro|o atendimento", "anotacao|o texto da anotação") is { } bad) return bad;
        var s = Find(q["id_registro"]);
        if (s == null || !RealtorHas(s, q["id_usuario"])) return Reply.Fail("Atendimento não encontrado.");
        var note = new JObject { ["id"] = Store.Next("nota"), ["data"] = Store.Now, ["descricao"] = q["anotacao"], ["id_usuario"] = q.Int("id_usuario") };
        ((JArray)(s["notas"] ??= new JArray())).Add(note);
        return Reply.Ok(new JObject { ["id"] = note["id"] });
    }

    private static JToken SetTemperature(Req q)
    {
        if (q.Require("codigo_ordem_atendimento|o atendimento", "codigo_temperatura|a temperatura") is { } bad) return bad;
        var s = Find(q["codigo_ordem_atendimento"]);
        var t = Store.Get("temperaturas", q["codigo_temperatura"]);
        if (s == null) return Reply.Fail("Atendimento não encontrado.");
        if (t == null) return Reply.Invalid("Escolha uma temperatura da lista.");
        s["id_temperatura"] = t["id"];
        var release = s["releases"].FirstOrDefault(r => $"{r["id"]}" == q["codigo_release"]) ?? s["releases"].LastOrDefault();
        if (release != null) release["id_temperatura"] = t["id"];
        return Reply.Ok(new JObject { ["temperatura_nome"] = t["nome"], ["tempe_cor"] = t["cor"] });
    }

    /// <summary>A realtor opens a service for a client, found by CPF or e-mail, or new.</summary>
    private static JToken RealtorCreate(Req q)
    {
        if (q.Require("id_usuario|o corretor", "nome|o nome do cliente", "telefone|o telefone", "email|o e-mail", "locacao_venda|o tipo de atendimento") is { } bad) return bad;
        var realtor = Store.Staff(q["id_usuario"]);
        if (realtor == null) return Reply.Fail("Usuário não encontrado.");
        var lv = q["locacao_venda"];
        if (lv is not ("L" or "V" or "E")) return Reply.Invalid("Tipo de atendimento inválido.");
        if (q["cpf"] != "" && !Store.ValidDocument(q["cpf"])) return Reply.Invalid("CPF ou CNPJ inválido.");
        var ids = q.List(lv == "E" ? "id_edi_cond" : "id_imovel").Select(x => x.Trim('[', ']', ' ')).Where(x => x != "").ToList();
        if (ids.Count == 0) return Reply.Invalid("Selecione pelo menos um imóvel ou empreendimento.");
        if (lv == "E" ? ids.Any(i => Store.Building(i) == null) : ids.Any(i => Store.Property(i) == null)) return Reply.Fail("Imóvel ou empreendimento não encontrado.");

        var client = Login.ByDocument(q["cpf"])
            ?? Store.All("clientes").FirstOrDefault(c => string.Equals($"{c["email"]}", q["email"], StringComparison.OrdinalIgnoreCase));
        if (client == null)
        {
            client = new JObject { ["id"] = Store.Next("cliente"), ["nome"] = q["nome"], ["email"] = q["email"], ["celular"] = q["telefone"], ["usuario_id"] = 0, ["data_cadastro"] = Store.Now };
            client[Store.Digits(q["cpf"]).Length == 14 ? "cnpj" : "cpf"] = Store.Digits(q["cpf"]);
            Store.T("clientes").Add(client);
        }
        var properties = lv == "E" ? new JArray() : new JArray(ids.Select(int.Parse));
        var s = Create(client, realtor, lv, properties, lv == "E" ? int.Parse(ids[0]) : null, q["midia"],
            $"Atendimento aberto pelo corretor {realtor["nome"]}." + (q["midia"] != "" ? $" Mídia: {q["midia"]}." : ""), 2);
        return Reply.Ok(new JObject { ["id_ordem_atendimento"] = s["id"], ["operacao"] = lv, ["id_cliente"] = client["id"] });
    }

    private static bool Mine(JObject a, JObject u) =>
        $"{a["id_usuario"]}" == $"{u["id"]}" || $"{a["para"]}" == $"{u["id"]}"
        || $"{a["id_agenda"]}" == "1" && $"{Store.Staff(a["id_usuario"])?["id_departamento"]}" == $"{u["id_departamento"]}";

    private static JObject ScheduleRow(JObject a) => new()
    {
        ["id"] = a["id"], ["data_mao"] = a["data_mao"], ["data_mao_fim"] = a["data_mao_fim"], ["nome"] = Store.Name("usuarios", a["id_usuario"]),
        ["descricao"] = a["descricao"], ["cor"] = a["cor"], ["finalizada"] = a.Value<bool>("finalizada"),
    };

    private static JToken Calendar(Req q)
    {
        var u = Store.Staff(q["id_usuario"]);
        if (u == null) return Reply.Fail("Usuário não encontrado.");
        var from = Store.ParseDate(q["data_inicio"]) ?? DateTime.Today.AddDays(-40);
        var to = (Store.ParseDate(q["data_termino"]) ?? DateTime.Today.AddDays(40)).AddDays(1);
        bool InRange(JToken d) => Store.ParseDate($"{d}") is DateTime x && x >= from && x < to;
        bool On(string key) => q[key] != "0";

        var services = Store.All("atendimentos").Where(s => On("cal_atendimento") && RealtorHas(s, u["id"]) && IsOpen(s) == (q["ordem_atendimento_fechada"] != "1") && InRange(s["proxima_acao_data"]));
        var agenda = Store.All("agenda").Where(a => Mine(a, u) && a.Value<bool>("finalizada") == (q["agenda_finalizadas"] == "1") && InRange(a["data_mao"])).ToList();
        var pre = Store.All("pre_atendimentos").Where(p => On("cal_pre_aten") && $"{p["id_usuario"]}" == $"{u["id"]}" && $"{p["flag_pendente"]}" == (q["pre_aten_pendente"] == "0" ? "0" : "1") && InRange(p["data_now"]));
        return Reply.Ok(new JObject
        {
            ["atendimento"] = new JArray(services.Select(s => Row(q.Host, s))),
            ["departamento"] = new JArray(agenda.Where(a => On("cal_departamento") && $"{a["id_agenda"]}" == "1").Select(ScheduleRow)),
            ["agenda"] = new JArray(agenda.Where(a => On("cal_agenda") && $"{a["id_agenda"]}" != "1").Select(ScheduleRow)),
            ["pre_aten"] = new JArray(pre.Select(p => PreServiceRow(q.Host, p))),
        });
    }

    private static JToken ScheduleDetails(Req q)
    {
        var u = Store.Staff(q["id_usuario"]);
        var a = Store.Get("agenda", q["id_agenda"]);
        if (u == null || a == null || !Mine(a, u)) return Reply.Fail("Agendamento não encontrado.");
        var start = Store.ParseDate($"{a["data_mao"]}") ?? DateTime.Now;
        string Alert(string key) => a.Value<int?>(key) is int h && h > 0 ? start.AddHours(-h).ToString(Store.DateFormat) : "";
        var d = ScheduleRow(a);
        d["id_agendamento"] = a["id"];
        d["id_agenda"] = a["id_agenda"];
        d["para"] = a["para"];
        d["para_nome"] = Store.Name("usuarios", a["para"]);
        d["data_sms_1"] = a["data_sms_1"] ?? 0;
        d["data_sms_2"] = a["data_sms_2"] ?? 0;
        d["data_sms"] = Alert("data_sms_1");
        d["data_sms2"] = Alert("data_sms_2");
        d["usuario_criou_nome"] = d["nome"];
        return Reply.Ok(d);
    }

    /// <summary>Creates a schedule entry, or changes it when id_agendamento is given.</summary>
    private static JToken SaveSchedule(Req q)
    {
        if (q.Require("id_usuario|o usuário", "data_inicio|a data de início", "descricao|a descrição") is { } bad) return bad;
        var u = Store.Staff(q["id_usuario"]);
        if (u == null) return Reply.Fail("Usuário não encontrado.");
        var start = Store.ParseDate(q["data_inicio"]);
        var end = q["data_termino"] == "" ? start?.AddHours(1) : Store.ParseDate(q["data_termino"]);
        if (start == null || end == null) return Reply.Invalid("Data inválida. Use aaaa-mm-dd hh:mm.");
        if (end < start) return Reply.Invalid("O término deve ser depois do início.");
        var a = q["id_agendamento"] != "" ? Store.Get("agenda", q["id_agendamento"]) : null;
        if (q["id_agendamento"] != "" && (a == null || !Mine(a, u))) return Reply.Fail("Agendamento não encontrado.");
        if (a == null)
        {
            a = new JObject { ["id"] = Store.Next("agenda"), ["id_usuario"] = u["id"], ["finalizada"] = false };
            Store.T("agenda").Add(a);
        }
        a["id_agenda"] = q["id_agenda"] == "1" ? 1 : 2;
        a["cor"] = q["cor"] != "" ? q["cor"] : "3a87ad";
        a["para"] = Store.Staff(q["para"])?["id"] ?? u["id"];
        a["data_mao"] = start.Value.ToString(Store.DateFormat);
        a["data_mao_fim"] = end.Value.ToString(Store.DateFormat);
        a["descricao"] = q["descricao"];
        a["data_sms_1"] = q.Int("primeiro_aviso", 0);
        a["data_sms_2"] = q.Int("segundo_aviso", 0);
        return Reply.Ok(new JObject { ["id_agendamento"] = a["id"] });
    }

    private static JToken FinishSchedule(Req q)
    {
        var u = Store.Staff(q["id_usuario"]);
        var a = Store.Get("agenda", q["id_agenda"]);
        if (u == null || a == null || !Mine(a, u)) return Reply.Fail("Agendamento não encontrado.");
        if (a.Value<bool>("finalizada")) return Reply.Fail("Este agendamento já foi finalizado.");
        a["finalizada"] = true;
        return Reply.Ok();
    }

    private static JToken DeleteSchedule(Req q)
    {
        var u = Store.Staff(q["id_usuario"]);
        var a = Store.Get("agenda", q["id_agenda"]);
        if (u == null || a == null || !Mine(a, u)) return Reply.Fail("Agendamento não encontrado.");
        a.Remove();
        return Reply.Ok();
    }

    private static JObject PreServiceRow(string host, JObject p) => new()
    {
        ["id_pre_aten"] = p["id_pre_aten"], ["nome"] = p["nome"], ["email"] = p["email"] ?? "", ["fone"] = p["fone"] ?? "",
        ["descricao"] = p["descricao"], ["origem"] = p["origem"] ?? "", ["data_now"] = p["data_now"], ["flag_pendente"] = p["flag_pendente"],
        ["foto_cliente"] = $"{host}/foto_cliente/foto_thumb/pre_{p["id_pre_aten"]}.png",
    };

    private static JToken PreServiceDetails(Req q)
    {
        var p = Store.Get("pre_atendimentos", q["id_pre_aten"], "id_pre_aten");
        if (p == null) return Reply.Fail("Pré-atendimento não encontrado.");
        var d = PreServiceRow(q.Host, p);
        d["releases"] = new JArray((p["releases"] ?? new JArray()).Select(r => new JObject
        {
            ["data"] = r["data"], ["descricao"] = r["descricao"], ["usuario"] = Store.Name("usuarios", r["id_usuario"]),
        }));
        return Reply.Ok(d);
    }

    /// <summary>The app always sends id_usuario=1, so the release is signed by the pre-service's owner.</summary>
    private static JToken PreServiceAddRelease(Req q)
    {
        if (q.Require("id_pre_aten|o pré-atendimento", "descricao|a descrição") is { } bad) return bad;
        var p = Store.Get("pre_atendimentos", q["id_pre_aten"], "id_pre_aten");
        if (p == null) return Reply.Fail("Pré-atendimento não encontrado.");
        if ($"{p["flag_pendente"]}" != "1") return Reply.Fail("Este pré-atendimento já foi encerrado.");
        var id = Store.Next("release");
        ((JArray)(p["releases"] ??= new JArray())).Add(new JObject { ["id"] = id, ["data"] = Store.Now, ["descricao"] = q["descricao"], ["id_usuario"] = p["id_usuario"] });
        if (q["flag_encerra"] == "1") p["flag_pendente"] = "0";
        return Reply.Ok(new JObject { ["id_release"] = id, ["flag_pendente"] = p["flag_pendente"] });
    }
}
