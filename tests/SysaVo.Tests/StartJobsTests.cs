/*
 * Covers a user's first steps: Fresh shows the start page, and login, profile editing and the
 * agency units are then driven by text commands, with checks on the screen text each command
 * returns.
 */
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The start: first page, intro and login, as a new user goes through them.
    /// </summary>
    [Collection("App")]
    public class StartJobsTests
    {
        readonly AppFixture app;

        public StartJobsTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void LoginRefusesAWrongPasswordThenOpensTheMenu()
        {
            Assert.Contains("Acessar minha conta", app.Fresh());
            app.Do("tap Acessar minha conta");
            // The 11 digits typed without punctuation are expected to show masked as a CPF,
            // 123.456.789-09.
            Assert.Contains("\"123.456.789-09\"", app.Do("type \"Digite aqui o CPF ou CNPJ\" 12345678909"));
            // After the document step, the screen names the account holder before it asks for the
            // password.
            Assert.Contains("Ana", app.Do("tap Entrar"));
            app.Do("type Senha errada");
            Assert.Contains("Senha incorreta", app.Do("tap Entrar"));
            // The wrong-password alert must be dismissed before the password can be typed again.
            app.Do("alert Ok");
            app.Do("type Senha ana123");
            var menu = app.Do("tap Entrar");
            Assert.Contains("== MenuPage ==", menu);
            Assert.Contains("Pendências financeiras", menu);
            Assert.Contains("Manutenção e reparos", menu);
        }

        [Fact]
        public void ProfileIsSavedAndReadBackAndThePictureSent()
        {
            app.Login("123.456.789-09", "ana123");
            app.Do("select Editar perfil");
            app.Do("type \"Telefone comercial 2\" 4133334444");
            Assert.Contains("toast: Perfil atualizado", app.Do("tap Salvar"));
            // Alterar foto sends the file the fixture's picker returns. Back on the menu, the
            // screen is expected to show a thumbnail path for client 1.
            Assert.Contains("toast: Foto atualizada", app.Do("tap Alterar foto"));
            Assert.Contains("foto_thumb/cli_1_", app.Do("back"));
            // Reopening the profile must show the saved phone, so the value holds after the page
            // loads again.
            Assert.Contains("Telefone comercial 2: \"4133334444\"", app.Do("select Editar perfil"));
        }

        [Fact]
        public void AgencyUnitsOpenTheMapAndCall()
        {
            app.Login("123.456.789-09", "ana123");
            Assert.Contains("Telvador Imóveis - Batel", app.Do("select Informações da imobiliária"));
            Assert.Contains("Map: Avenida do Batel, 1550", app.Do("tap unit_map"));
            Assert.Contains("Launcher: tel:4133332000", app.Do("tap unit_contact"));
            Assert.Contains("== MenuPage ==", app.Do("tap close.png"));
        }
    }
}
