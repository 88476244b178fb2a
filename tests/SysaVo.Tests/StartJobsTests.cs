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
            app.Do("type \"Digite aqui o CPF ou CNPJ\" 12345678909");
            Assert.Contains("Ana", app.Do("tap Entrar"));
            app.Do("type Senha errada");
            Assert.Contains("Senha incorreta", app.Do("tap Entrar"));
            app.Do("alert Ok");
            app.Do("type Senha ana123");
            var menu = app.Do("tap Entrar");
            Assert.Contains("== MenuPage ==", menu);
            Assert.Contains("Pendências financeiras", menu);
            Assert.Contains("Manutenção e reparos", menu);
        }
    }
}
