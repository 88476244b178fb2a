// Stands in for the agency's REST back end (the real server can't be had here): app data, login,
// account, profile, LGPD consent and push tokens.
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static class Login
{
    /// <summary>The messages that would go out (SMS, e-mail), one a line, beside the server; emptied at each start.</summary>
    public static readonly string Outbox = Path.Combine(AppContext.BaseDirectory, "mensagens.log");

    public static void Map(Dictionary<string, Func<Req, JToken>> r)
    {
        File.WriteAllText(Outbox, "");
        r["AppData"] = _ => Reply.Ok(Store.App["dados"]);
        r["ExtractAvailable"] = _ => Reply.Ok(new JObject { ["obrotra_flag_conta_corrente"] = Store.App["flag_conta_corrente"] });
        r["RealStateAddress"] = _ => Reply.Ok(Store.T("imobiliarias"));
        r["CheckUserActive"] = CheckUserActive;
        r["UserFunctions"] = UserFunctions;
        r["SaveOnline"] = SaveOnline;
        r["AddUserLocation"] = AddUserLocation;
        r["UpdateToken"] = UpdateToken;
        r["LoginGetData"] = LoginGetData;
        r["LoginPassword"] = LoginPassword;
        r["Register"] = Register;
        r["ForgotPassword"] = ForgotPassword;
        r["ForgotPasswordSms"] = q => SendTemporaryPassword(q, true);
        r["ForgotPasswordEmail"] = q => SendTemporaryPassword(q, false);
        r["ChangePassword"] = ChangePassword;
        r["Logout"] = Logout;
        r["UserGetFullProfile"] = UserGetFullProfile;
        r["UserUpdateProfile"] = UserUpdateProfile;
        r["UserUpdatePicture"] = UserUpdatePicture;
        r["UserGetLGPD"] = UserGetLGPD;
        r["UserUpdateLGPD"] = UserUpdateLGPD;
    }

    public static JObject ByDocument(string doc)
    {
        doc = Store.Digits(doc);
        return doc == "" ? null : Store.All("clientes").FirstOrDefault(c => Store.Digits($"{c["cpf"]}") == doc || Store.Digits($"{c["cnpj"]}") == doc);
    }

    /// <summary>What any page may show of a client: everything but secrets.</summary>
    public static JObject Profile(string host, JObject c)
    {
        var p = (JObject)c.DeepClone();
        foreach (var secret in new[] { "senha", "tokens", "localizacoes", "chave", "token_sessao", "lgpd" }) p.Remove(secret);
        p["foto_nome"] = c["foto"];
        p["foto"] = Store.ClientPhoto(host, c);
        p["cpf_cnpj"] = $"{c["cnpj"]}" != "" ? c["cnpj"] : c["cpf"];
        foreach (var key in new[] { "cpf", "cnpj", "email", "fone", "fone_2", "fone_com", "fone_com_2", "fone_residencial", "celular", "celular2", "celular_2",
            "endereco", "numero", "complemento", "unidade", "bairro", "cidade", "estado", "cep" }) p[key] ??= "";
        return p;
    }

    /// <summary>The session user ("loginRs"): the profile, roles and the staff link.</summary>
    public static JObject SessionUser(string host, JObject c)
    {
        var u = Profile(host, c);
        var staff = Store.Staff(c["usuario_id"]);
        var id = c.Value<int>("id");
        var contracts = Store.All("contratos").ToList();
        u["usuario"] = new JObject
        {
            ["id"] = staff?["id"] ?? 0, ["nome"] = staff?["nome"] ?? "", ["token"] = c["token_sessao"] ?? "",
            ["chaveSeguranca"] = c["chave"] ?? "", ["id_departamento"] = staff?["id_departamento"] ?? 0,
        };
        u["perfis"] = new JObject
        {
            ["proprietario"] = contracts.Any(k => Contracts.HasRole(k, id, 1)) || Store.All("imoveis").Any(p => Contracts.Owns(p, id)),
            ["locatario"] = contracts.Any(k => Contracts.HasRole(k, id, 2)), ["beneficiario"] = contracts.Any(k => Contracts.HasRole(k, id, 3)),
            ["fiador"] = contracts.Any(k => Contracts.HasRole(k, id, 4)),
            ["incorporadora"] = Store.All("edificios").Any(b => $"{b["id_incorporadora"]}" == $"{id}"),
            ["corretor"] = staff != null && staff.Value<bool>("corretor"),
        };
        u["senha_temporaria"] = c.Value<bool?>("senha_temporaria") ?? false;
        u["lgpd_aceito"] = c["lgpd"]?.Value<bool?>("concordo") ?? false;
        return u;
    }

    private static JToken CheckUserActive(Req q)
    {
        var staff = Store.Staff(q["id_colaborador"]);
        return Reply.Raw(new JObject { ["retorno"] = staff != null && staff.Value<bool>("ativo") && staff.Value<bool>("corretor") });
    }

    private static JToken UserFunctions(Req q)
    {
        var staff = Store.Staff(q["id_usuario"]);
        if (staff == null) return Reply.Fail("Usuário não encontrado.");
        return Reply.Ok(new JObject
        {
            ["id_usuario"] = staff["id"], ["nome"] = staff["nome"], ["departamento"] = Store.Name("departamentos", staff["id_departamento"]),
            ["funcoes"] = staff["funcoes"] ?? (staff.Value<bool>("corretor") ? new JArray("atendimentos", "agenda", "imoveis", "captacao", "placas", "clientes") : new JArray("ocorrencias")),
        });
    }

    private static JToken SaveOnline(Req q)
    {
        var c = Store.Client(q["id_cliente"]);
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        c["ultimo_acesso"] = Store.Now;
        return Reply.Ok();
    }

    private static JToken AddUserLocation(Req q)
    {
        if (q.Require("id_cliente|o cliente", "latitude|a latitude", "longitude|a longitude") is { } bad) return bad;
        var c = Store.Client(q["id_cliente"]);
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        var list = (JArray)(c["localizacoes"] ??= new JArray());
        list.Add(new JObject
        {
            ["data"] = Store.Now, ["latitude"] = Store.ParseNumber(q["latitude"]), ["longitude"] = Store.ParseNumber(q["longitude"]),
            ["id_usuario"] = q["id_usuario"], ["dispositivo"] = $"{q["plataforma"]} {q["versao"]} {q["fabricante"]} {q["modelo"]}".Trim(),
        });
        while (list.Count > 20) list.RemoveAt(0);
        return Reply.Ok();
    }

    private static JToken UpdateToken(Req q)
    {
        if (q.Require("id_cliente|o cliente", "token|o token") is { } bad) return bad;
        var c = Store.Client(q["id_cliente"]);
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        var tokens = (JArray)(c["tokens"] ??= new JArray());
        foreach (var old in tokens.Where(t => $"{t["token"]}" == q["token"]).ToList()) old.Remove();
        if (q["acao"] != "remover")
        {
            tokens.Add(new JObject { ["token"] = q["token"], ["device_info"] = q["device_info"], ["data"] = Store.Now });
        }
        return Reply.Ok(new JObject { ["tokens"] = tokens.Count });
    }

    private static JToken LoginGetData(Req q)
    {
        var doc = Store.Digits(q["cpf_cnpj"]);
        if (!Store.ValidDocument(doc)) return Reply.Fail("Informe um CPF ou CNPJ válido.");
        var c = ByDocument(doc);
        var result = new JObject { ["cadastrado"] = c != null && $"{c["senha"]}" != "", ["cpf_cnpj"] = doc };
        if (c != null)
        {
            result["id"] = c["id"];
            result["nome"] = c["nome"];
            result["primeiro_nome"] = $"{c["nome"]}".Split(' ')[0];
            result["email"] = Store.MaskEmail($"{c["email"]}");
        }
        return Reply.Ok(result);
    }

    private static JToken LoginPassword(Req q)
    {
        var doc = q.Any("cpf_cnpj", "cpf", "cnpj", "login", "documento", "CpfCnpj");
        var password = q.Any("senha", "password", "Password");
        if (doc == "" || password == "") return Reply.Raw(new JObject { ["msgErroLogin"] = "Informe o CPF/CNPJ e a senha." }, false);
        var c = ByDocument(doc);
        if (c == null || $"{c["senha"]}" == "") return Reply.Raw(new JObject { ["msgErroLogin"] = "CPF/CNPJ não cadastrado." }, false);
        if ($"{c["senha"]}" != password) return Reply.Raw(new JObject { ["msgErroLogin"] = "Senha incorreta." }, false);

        c["token_sessao"] = Guid.NewGuid().ToString("N");
        c["chave"] ??= Guid.NewGuid().ToString("N")[..12];
        c["ultimo_acesso"] = Store.Now;
        return Reply.Raw(new JObject { ["loginRs"] = SessionUser(q.Host, c) });
    }

    private static JToken Register(Req q)
    {
        var name = q.Any("nome", "name", "Name");
        var doc = Store.Digits(q.Any("cpf_cnpj", "cpf", "cnpj", "CpfCnpj"));
        var email = q.Any("email", "Email");
        var phone = q.Any("celular", "telefone", "fone", "PhoneNumber");
        var password = q.Any("senha", "password", "Password");
        var confirm = q.Any("senha_confirm", "confirmar_senha", "confirm_password", "ConfirmPassword");

        var errors = new List<string>();
        if (name == "") errors.Add("Informe o nome.");
        if (!Store.ValidDocument(doc)) errors.Add("Informe um CPF ou CNPJ válido.");
        if (!email.Contains('@')) errors.Add("Informe um e-mail válido.");
        if (password.Length < 4) errors.Add("A senha deve ter ao menos 4 caracteres.");
        if (confirm != "" && confirm != password) errors.Add("As senhas não conferem.");
        if (errors.Count > 0) return Reply.Invalid(errors.ToArray());

        // A client made by a realtor has no password yet; registering completes that record.
        var c = ByDocument(doc);
        if (c != null && $"{c["senha"]}" != "") return Reply.Fail("Este CPF/CNPJ já está cadastrado. Use a opção Esqueci minha senha.");
        if (c == null)
        {
            c = new JObject { ["id"] = Store.Next("cliente"), ["usuario_id"] = 0, ["data_cadastro"] = Store.Now };
            Store.T("clientes").Add(c);
        }
        c["nome"] = name;
        c[doc.Length == 14 ? "cnpj" : "cpf"] = doc;
        c["email"] = email;
        c["celular"] = phone;
        c["senha"] = password;
        if (Store.Yes(q.Any("concordo", "aceite", "AgreeToPrivacy")))
        {
            c["lgpd"] = new JObject { ["concordo"] = true, ["data"] = Store.Now, ["origem"] = "cadastro" };
        }
        return new JObject { ["execucao"] = true, ["mensagem"] = "", ["retorno"] = new JObject { ["id"] = c["id"] } };
    }

    private static JToken ForgotPassword(Req q)
    {
        var c = ByDocument(q.Seg(0));
        if (c == null) return Reply.Fail("CPF/CNPJ não encontrado.");
        var phone = $"{c["celular"]}";
        return Reply.Ok(new JObject
        {
            ["codigo_cliente"] = c["id"], ["nome"] = c["nome"], ["sms_ativo"] = Store.Digits(phone).Length >= 10,
            ["sms"] = Store.Mask(Store.Digits(phone), 4), ["email"] = Store.MaskEmail($"{c["email"]}"),
        });
    }

    /// <summary>Makes a temporary password; the message that would carry it goes to the log and the outbox file.</summary>
    private static JToken SendTemporaryPassword(Req q, bool sms)
    {
        var c = Store.Client(q.Seg(0));
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        if (sms && Store.Digits($"{c["celular"]}").Length < 10) return Reply.Fail("Nenhum celular cadastrado.");
        if (!sms && !$"{c["email"]}".Contains('@')) return Reply.Fail("Nenhum e-mail cadastrado.");
        var temporary = Random.Shared.Next(100000, 999999).ToString();
        c["senha"] = temporary;
        c["senha_temporaria"] = true;
        var to = sms ? $"{c["celular"]}" : $"{c["email"]}";
        var message = $"Senha temporária de {c["nome"]} enviada por {(sms ? "SMS" : "e-mail")} para {to}: {temporary}";
        Console.WriteLine(message);
        File.AppendAllText(Outbox, message + Environment.NewLine);
        return Reply.Ok(new JObject { ["enviado"] = sms ? "sms" : "email", ["destino"] = sms ? Store.Mask(Store.Digits(to), 4) : Store.MaskEmail(to) });
    }

    private static JToken ChangePassword(Req q)
    {
        var c = Store.Client(q.Seg(0));
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        var password = q.Seg(1);
        if (password.Length < 4) return Reply.Fail("A senha deve ter ao menos 4 caracteres.");
        c["senha"] = password;
        c["senha_temporaria"] = false;
        return Reply.Raw(new JObject { ["mensagem"] = "Nova senha atualizada com sucesso." });
    }

    private static JToken Logout(Req q)
    {
        var c = Store.Client(q.Seg(0));
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        c["token_sessao"] = "";
        return Reply.Ok();
    }

    private static JToken UserGetFullProfile(Req q)
    {
        var c = Store.Client(q.Seg(0));
        return c == null
            ? new JObject { ["execucao"] = false, ["mensagem"] = "Cliente não encontrado.", ["cliente"] = null }
            : Reply.Raw(new JObject { ["cliente"] = Profile(q.Host, c) });
    }

    private static JToken UserUpdateProfile(Req q)
    {
        var c = Store.Client(q.Seg(0) != "" ? q.Seg(0) : q["id_cliente"]);
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        var errors = new List<string>();
        if (!q["email"].Contains('@')) errors.Add("Informe um e-mail válido.");
        if (q["email_confirm"] != "" && q["email_confirm"] != q["email"]) errors.Add("Os e-mails não conferem.");
        var changePassword = q["senha_nova"] != "" || q["senha_atual"] != "";
        if (changePassword)
        {
            if (q["senha_atual"] != $"{c["senha"]}") errors.Add("A senha atual não confere.");
            if (q["senha_nova"].Length < 4) errors.Add("A nova senha deve ter ao menos 4 caracteres.");
            if (q["senha_nova"] != q["senha_nova_confirm"]) errors.Add("As novas senhas não conferem.");
        }
        if (errors.Count > 0) return Reply.Invalid(errors.ToArray());

        foreach (var key in new[] { "email", "fone", "fone_com", "fone_com_2", "celular", "celular2" }) c[key] = q[key];
        if (changePassword)
        {
            c["senha"] = q["senha_nova"];
            c["senha_temporaria"] = false;
        }
        return Reply.Ok(Profile(q.Host, c));
    }

    /// <summary>Multipart upload; answers the raw body, which the app returns as is.</summary>
    private static JToken UserUpdatePicture(Req q)
    {
        var c = Store.Client(q["id_cliente"]);
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        var header = $"{q.Ctx.Request.Headers["X-XSRF-TOKEN"]}";
        if (header != $"Bearer {c["token_sessao"]}{c["chave"]}" || $"{c["token_sessao"]}" == "") return Reply.Fail("Sessão inválida. Entre novamente.");
        var file = q.Form?.Files["foto_cli"] ?? q.Form?.Files.FirstOrDefault();
        if (file == null || file.Length == 0) return Reply.Invalid("Envie a foto.");

        using var ms = new MemoryStream();
        file.CopyTo(ms);
        var name = $"cli_{c["id"]}_{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}{Path.GetExtension(file.FileName)}";
        Store.Files[$"/foto_cliente/foto_thumb/{name}"] = (ms.ToArray(), file.ContentType ?? "image/jpeg");
        c["foto"] = name;
        return Reply.Ok(new JObject { ["foto"] = Store.ClientPhoto(q.Host, c), ["nome_img"] = name });
    }

    private static JToken UserGetLGPD(Req q)
    {
        var lgpd = (JObject)Store.Db["lgpd"];
        var c = Store.Client(q["cliente"]);
        return Reply.Ok(new JObject
        {
            ["versao"] = lgpd["versao"], ["termo"] = lgpd["termo"], ["concordo"] = c?["lgpd"]?.Value<bool?>("concordo") ?? false,
            ["data_concordo"] = c?["lgpd"]?["data"] ?? "",
        });
    }

    private static JToken UserUpdateLGPD(Req q)
    {
        if (q.Require("id_cliente|o cliente", "concordo|se concorda com o termo") is { } bad) return bad;
        var c = Store.Client(q["id_cliente"]);
        if (c == null) return Reply.Fail("Cliente não encontrado.");
        c["lgpd"] = new JObject
        {
            ["concordo"] = Store.Yes(q["concordo"]), ["data"] = Store.Now, ["origem"] = q["detalhes_origem"],
            ["versao"] = Store.Db["lgpd"]["versao"],
        };
        return Reply.Ok(new JObject { ["concordo"] = c["lgpd"]["concordo"] });
    }
}
