/*
 * Drives the app end to end through the shared AppFixture: each test sends command strings such as
 * tap, type, select, alert, check, back or tab to app.Do and searches the screen text it returns
 * for page markers like "== MenuPage ==" and for messages. Tests that start at the account entry
 * call Fresh first, while the others begin with Login or Host.Restart. LastTemporaryPassword reads
 * the back end's outbox file, so the password-recovery test takes its temporary password from what
 * the server wrote rather than from the screen.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The account: sign-up, forgotten and temporary passwords, the privacy terms, logout, the
    /// device information, a contract's documents and the search filter.
    /// </summary>
    [Collection("App")]
    public class AccountJobsTests
    {
        /// <summary>
        /// The fixture every test here drives; xUnit passes it to the constructor because the class
        /// is in the "App" collection.
        /// </summary>
        readonly AppFixture app;

        public AccountJobsTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>The last temporary password the back end sent (its outbox beside the server).</summary>
        static string LastTemporaryPassword()
        {
            // Walks up from the test output folder to the one holding SysaVo.sln; if no ancestor
            // has it, dir becomes null and the next check throws.
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "SysaVo.sln")))
                dir = dir.Parent;
            // The build configuration is the folder above the output folder:
            // ".../bin/Debug/net10.0/" is trimmed to ".../net10.0", whose parent is named "Debug".
            var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            // The outbox of the server built with the same configuration, so a Debug test run
            // reads the Debug server's log.
            var outbox = Path.Combine(dir.FullName, "stubs", "ApiServer", "bin", configuration, "net10.0", "mensagens.log");
            // Last picks the newest matching line, so a second request yields the second password;
            // the text after the final ": " is the password, and Last throws when no line matches.
            return File.ReadAllLines(outbox).Last(l => l.StartsWith("Senha temporária")).Split(": ").Last();
        }

        [Fact]
        public void RegisterCreatesTheAccountOnceThePrivacyPolicyIsAccepted()
        {
            // The flow starts at the account entry, so the app is reset first.
            app.Fresh();
            app.Do("tap Acessar minha conta");
            app.Do("type \"Digite aqui o CPF ou CNPJ\" 39053344705");
            // A document with no account leads to the sign-up form, with the name already filled
            // in for it.
            var form = app.Do("tap Entrar");
            Assert.Contains("== RegisterPage ==", form);
            Assert.Contains("NOME: \"Paulo Henrique Dias\"", form);
            app.Do("type CELULAR 21987654321");
            app.Do("type E-MAIL paulo@exemplo.com");
            app.Do("type SENHA paulo123");
            app.Do("type \"CONFIRMAR SENHA\" paulo123");
            // Creating the account before accepting the terms is refused; each alert must be
            // dismissed before the next tap.
            Assert.Contains("É preciso concordar com a política de privacidade", app.Do("tap Criar cadastro"));
            app.Do("alert OK");
            Assert.Contains("Termo de privacidade (LGPD)", app.Do("tap política de privacidade"));
            // Reading and accepting the terms returns to the form with the box checked.
            Assert.Contains("Concordo com a: [x]", app.Do("tap Concordo com os termos"));
            Assert.Contains("Sua conta foi criada", app.Do("tap Criar cadastro"));
            Assert.Contains("== MenuPage ==", app.Do("alert OK"));

            // Logging in with the new password proves the account was stored.
            var menu = app.Login("39053344705", "paulo123");
            Assert.Contains("== MenuPage ==", menu);
            Assert.Contains("Paulo Henrique Dias", menu);
        }

        [Fact]
        public void RegisterRefusesAnIncompleteFormAndATakenDocument()
        {
            app.Fresh();
            app.Do("tap Acessar minha conta");
            app.Do("type \"Digite aqui o CPF ou CNPJ\" 27604390030");
            app.Do("tap Entrar");
            // The box is checked first, so the only refusal left is the empty fields.
            app.Do("check Concordo com a");
            Assert.Contains("Preencha todos os campos", app.Do("tap Criar cadastro"));
            app.Do("alert OK");
            app.Do("type CELULAR 41999990000");
            app.Do("type E-MAIL fernanda@exemplo.com");
            app.Do("type SENHA abc123");
            // The confirmation differs by one character.
            app.Do("type \"CONFIRMAR SENHA\" abc124");
            Assert.Contains("As senhas não conferem", app.Do("tap Criar cadastro"));
            app.Do("alert OK");
            app.Do("type \"CONFIRMAR SENHA\" abc123");
            // 12345678909 is the document the login tests use, so it already has an account.
            app.Do("type CPF/CNPJ 12345678909");
            Assert.Contains("já está cadastrado", app.Do("tap Criar cadastro"));
        }

        [Fact]
        public void ForgotPasswordSendsATemporaryPasswordThatIsChangedAtLogin()
        {
            app.Fresh();
            app.Do("tap Acessar minha conta");
            app.Do("tap Esqueci minha senha");
            app.Do("type CPF/CNPJ 28401736544");
            // The first tap offers the channels; choosing one sends the password and shows a
            // masked address.
            Assert.Contains("SMS", app.Do("tap Receber senha temporária"));
            var sent = app.Do("tap E-MAIL");
            Assert.Contains("Senha enviada", sent);
            Assert.Contains("o************@exemplo.com.br", sent);
            Assert.Contains("== LoginPage ==", app.Do("tap Acessar conta"));

            app.Do("type \"Digite aqui o CPF ou CNPJ\" 28401736544");
            app.Do("tap Entrar");
            // Must come after the E-MAIL tap, since that is what writes the password to the
            // outbox.
            app.Do($"type Senha {LastTemporaryPassword()}");
            Assert.Contains("Vamos alterar sua senha", app.Do("tap Entrar"));
            app.Do("type \"NOVA SENHA\" otavio456");
            app.Do("type \"CONFIRMAR NOVA SENHA\" otavio457");
            Assert.Contains("As senhas não conferem", app.Do("tap Alterar senha e entrar"));
            app.Do("alert OK");
            app.Do("type \"CONFIRMAR NOVA SENHA\" otavio456");
            Assert.Contains("Sua nova senha foi salva", app.Do("tap Alterar senha e entrar"));
            // After the alert the app lands on the menu, showing the account's name.
            Assert.Contains("Otávio Vieira", app.Do("alert OK"));

            Assert.Contains("== MenuPage ==", app.Login("28401736544", "otavio456"));

            // A sign such as "#" in the new password reaches the server whole.
            app.Fresh();
            app.Do("tap Acessar minha conta");
            app.Do("tap Esqueci minha senha");
            app.Do("type CPF/CNPJ 28401736544");
            app.Do("tap Receber senha temporária");
            app.Do("tap E-MAIL");
            app.Do("tap Acessar conta");
            app.Do("type \"Digite aqui o CPF ou CNPJ\" 28401736544");
            app.Do("tap Entrar");
            // Reads the newest outbox line, the password just sent, not the one used above.
            app.Do($"type Senha {LastTemporaryPassword()}");
            app.Do("tap Entrar");
            app.Do("type \"NOVA SENHA\" otavio#789");
            app.Do("type \"CONFIRMAR NOVA SENHA\" otavio#789");
            Assert.Contains("Sua nova senha foi salva", app.Do("tap Alterar senha e entrar"));
            Assert.Contains("== MenuPage ==", app.Login("28401736544", "otavio#789"));
        }

        [Fact]
        public void ForgotPasswordRefusesAnInvalidOrUnknownDocument()
        {
            app.Fresh();
            app.Do("tap Acessar minha conta");
            app.Do("type \"Digite aqui o CPF ou CNPJ\" 11222333000181");
            // The document typed on the login page carries over to the recovery form, formatted as
            // a CNPJ.
            Assert.Contains("CPF/CNPJ: \"11.222.333/0001-81\"", app.Do("tap Esqueci minha senha"));
            app.Do("type CPF/CNPJ 11111111111");
            // Eleven equal digits are refused as invalid.
            Assert.Contains("Digite um CPF ou CNPJ válido", app.Do("tap Receber senha temporária"));
            app.Do("alert OK");
            app.Do("type CPF/CNPJ 71428793860");
            // A document that passes the check but has no account gets a different message.
            Assert.Contains("CPF/CNPJ não encontrado", app.Do("tap Receber senha temporária"));
        }

        [Fact]
        public void PendingPrivacyTermsAreAcceptedOnceBeforeTheMenu()
        {
            // This account has terms pending, so login stops at the terms before the menu.
            var terms = app.Login("61390274896", "silvia123");
            Assert.Contains("== TermsView ==", terms);
            Assert.Contains("Termo de privacidade (LGPD)", terms);

            // Leaving the terms keeps no session: the app opens again on the first page.
            Assert.Contains("== PasswordPage ==", app.Do("back"));
            // A restart after leaving the terms opens on the first page.
            app.Host.Restart();
            Assert.Contains("Acessar minha conta", app.Host.Screen());

            // The terms come back because they were never accepted.
            Assert.Contains("== TermsView ==", app.Login("61390274896", "silvia123"));
            var menu = app.Do("tap Concordo com os termos");
            Assert.Contains("== MenuPage ==", menu);
            Assert.Contains("Sílvia Ramos", menu);

            // Once accepted, the next login goes straight to the menu.
            Assert.Contains("== MenuPage ==", app.Login("61390274896", "silvia123"));
        }

        [Fact]
        public void LogoutFromTheMenuReturnsToTheFirstPage()
        {
            app.Login("123.456.789-09", "ana123");
            Assert.Contains("Tem certeza que deseja sair?", app.Do("tap Sair"));
            // Answering Não keeps the user on the menu.
            Assert.Contains("== MenuPage ==", app.Do("alert Não"));
            app.Do("tap Sair");
            Assert.Contains("Acessar minha conta", app.Do("alert Sim"));

            // The session is gone: the app opens again on the first page.
            app.Host.Restart();
            Assert.Contains("Acessar minha conta", app.Host.Screen());
        }

        [Fact]
        public void SystemInfoShowsTheAccountAndTheDevice()
        {
            app.Login("123.456.789-09", "ana123");
            var info = app.Do("tap Aparelho e conta");
            Assert.Contains("== SystemInfoPage ==", info);
            // The document is shown without its mask.
            Assert.Contains("12345678909", info);
            Assert.Contains("Versão do APP", info);
            // The platform name comes from the DeviceInfo stub, which always reports Android.
            Assert.Contains("Android", info);
            // The share reaches the host through Platform.Requested, and the screen shows it as
            // "Share: " followed by the detail.
            Assert.Contains("Share: ", app.Do("tap sharecontact.png"));
            Assert.Contains("== MenuPage ==", app.Do("tap close.png"));
        }

        [Fact]
        public void DocumentsOfAContractOpenFromItsPage()
        {
            app.Login("123.456.789-09", "ana123");
            app.Do("tap Meus contratos");
            app.Do("select AP0102");
            app.Do("tap 5002-1-3");
            var documents = app.Do("tap expander_documents.png");
            Assert.Contains("== DocumentsPage ==", documents);
            Assert.Contains("Contrato de locação assinado | .pdf | 232 KB", documents);
            // Selecting a document opens its link through Launcher, addressed to the local server.
            Assert.Contains("Launcher: http://127.0.0.1", app.Do("select Contrato de locação assinado"));
        }

        [Fact]
        public void FilterNarrowsTheHomeSearch()
        {
            app.Login("123.456.789-09", "ana123");
            var home = app.Do("tab Pesquisar");
            // Four listings before any filter is applied.
            Assert.Contains("list (4 items)", home);
            Assert.Contains("== FilterPage ==", app.Do("tap filter_options.png"));
            // The exchange option is not on the filter page when it opens.
            Assert.DoesNotContain("Aceita permuta", app.Do("screen"));
            app.Do("select 16"); // Dormitórios: +2
            app.Do("type Máximo 2000");
            var filtered = app.Do("tap Aplicar filtro");
            Assert.Contains("== HomePage ==", filtered);
            // The bedroom choice and the 2000 maximum together leave one listing.
            Assert.Contains("list (1 items)", filtered);
            Assert.Contains("AP0104", filtered);
            Assert.DoesNotContain("CA0107", filtered);
            // Switching to VENDA shows a different set of listings.
            Assert.Contains("AP0109", app.Do("select VENDA"));
        }
    }
}
