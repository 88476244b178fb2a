/*
 * Walks a user who is both tenant and landlord through contracts, installments, reports, property
 * actions and occurrences by sending text commands and matching the screen text that comes back.
 * Many taps use the bracketed line numbers the screen prints. Number finds the first line matching
 * a pattern, and a test taps that number, or the next one when a button follows its card.
 * OpenOccurrences reaches the occurrence list this way from the menu. Every test starts from a
 * fresh login, directly or through OpenOccurrences, so none depends on another's navigation.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The client's properties, contracts, installments, payments, reports, actions and
    /// occurrences, from the menu, as Ana (tenant and landlord) goes through them.
    /// </summary>
    [Collection("App")]
    public class PropertiesJobsTests
    {
        readonly AppFixture app;

        public PropertiesJobsTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void PendencyCardOpensTheSlipOrCopiesThePix()
        {
            var menu = app.Login("123.456.789-09", "ana123");
            Assert.Matches(@"\d\d/\d\d/\d{4} \| Contrato: 5001-1-7", menu);
            // The card's "Pagar" button follows the card.
            var pay = $"tap {Number(menu, @"\[tap\] .*Contrato: 5001-1-7") + 1}";
            Assert.Contains("Pagamento", app.Do(pay));
            Assert.Contains("boleto.php?contrato=5001-1-7", app.Do("tap 8"));
            app.Do(pay);
            var pix = app.Do("tap 11");
            Assert.Contains("Clipboard: 000201", pix);
            Assert.Contains("Código PIX copiado", pix);
            app.Do(pay);
            // Leaving the dialog with back must not put anything on the clipboard.
            Assert.DoesNotContain("Clipboard", app.Do("back"));
            app.Do("tap Ver todas");
            // Opening the full pending list and going back is expected not to crash the app.
            Assert.DoesNotContain("crash", app.Do("back"));
        }

        [Fact]
        public void TenantPaysAnInstallmentOfTheContract()
        {
            app.Login("123.456.789-09", "ana123");
            Assert.Contains("Sou inquilino", app.Do("tap Inquilino"));
            Assert.Contains("5001-1-7", app.Do("tap AP0101"));
            app.Do("tap 5001-1-7");
            var installments = app.Do("tap 8");
            Assert.Matches(@"\[10\] \[tap\] \d\d/\d\d/\d{4} \| \d+ \| 3.270,00", installments);
            var installment = app.Do("tap 10");
            Assert.Contains("Condomínio", installment);
            Assert.Contains("3.270,00", installment);
            var dialog = app.Do("tap Pagar boleto");
            Assert.Contains("PIX copia e cola", dialog);
            Assert.Contains("5 primeiros dígitos", dialog);
            Assert.Contains("Clipboard: 000201", app.Do("tap 11"));
            app.Do("tap Pagar boleto");
            Assert.Contains("boleto.php?contrato=5001-1-7", app.Do("tap 8"));
            app.Do("back");
            // Number searches the earlier installments screen for the installment numbered 1. The
            // test expects that installment's page to offer no slip payment.
            Assert.DoesNotContain("Pagar boleto", app.Do($"tap {Number(installments, @"\[tap\] .*\| 1 \|")}"));
        }

        [Fact]
        public void OwnerSeesAnInstallmentAndOpensTheReports()
        {
            app.Login("123.456.789-09", "ana123");
            Assert.Contains("Sou proprietário - contratos", app.Do("tap Meus contratos"));
            var reports = app.Do("tap more.png");
            Assert.Contains("Prestação de contas", reports);
            app.Do("tap Prestação de contas");
            // Consultar opens the accounts report URL with the client id, client type and a start
            // date in its query.
            Assert.Contains("prestacao_contas.php?id_cliente=1&tipo_cli=2&data_ini=", app.Do("tap Consultar"));

            app.Do("tap AP0102");
            // The property details show an amount. Back returns to the contracts, so the contract
            // can be opened next.
            Assert.Contains("R$ 2.300,00", app.Do("tap Detalhes do imóvel"));
            app.Do("back");
            app.Do("tap 5002-1-3");
            app.Do("tap 8");
            var installment = app.Do("tap 10");
            // 2.116,00 is what remains of 2.300,00 after the 8% fee of 184,00 is taken.
            Assert.Contains("Taxa de administração (8%)", installment);
            Assert.Contains("2.116,00", installment);
            Assert.Contains("Nota Fiscal", app.Do("tap more.png"));
            // The options menu offers the invoice, and Extrato opens a statement URL for this
            // contract.
            Assert.Contains("extrato_parcela.php?contrato=5002-1-3", app.Do("tap Extrato"));
        }

        [Fact]
        public void OwnerSeesTheActionsOnAProperty()
        {
            app.Login("123.456.789-09", "ana123");
            var properties = app.Do("tap Meus imóveis");
            Assert.Contains("Sou proprietário - anúncios", properties);
            // The card's tap opens its options; the item itself opens its contracts.
            Assert.Contains("Ações", app.Do($"tap {Number(properties, @"\[tap\] .*Casa 12")}"));
            var actions = app.Do("tap Ações");
            Assert.Contains("== ActionsPage ==", actions);
            // Each action line gives its text, its date and time, the unit, and who recorded it.
            Assert.Matches(@"Visita com cliente interessado\. \| \d\d/\d\d/\d{4} \d\d:\d\d \| Telvador Imóveis - Batel \| POR: Rafael Moreira", actions);
        }

        [Fact]
        public void OccurrenceTakesAReplyWithAFile()
        {
            OpenOccurrences();
            var details = app.Do("tap Nº 9001");
            Assert.Contains("Agendamos a visita do técnico", details);
            // The fixture's file picker always answers with its temporary image, so that file's
            // name later shows in the sent reply.
            Assert.Contains("Anexar", app.Do("tap addocurrence.png"));
            Assert.Contains("Lista de anexos", app.Do("tap Documentos"));
            var form = app.Do("screen");
            // The reply editor is addressed by its bracketed number, taken from the current form
            // screen.
            app.Do($"type {Number(form, @"\[editor\]")} O técnico não veio, segue a foto.");
            var sent = app.Do("tap sendocurrence.png");
            Assert.Contains("Aguardando atendimento", sent);
            Assert.Contains("O técnico não veio, segue a foto.", sent);
            Assert.Contains(Path.GetFileName(app.PickedFile), sent);
            // Tapping the attached file's name opens a link under /anexos/.
            Assert.Contains("/anexos/", app.Do("tap " + Path.GetFileName(app.PickedFile)));

            app.Do("back");
            // Back on the list, the occurrence is expected to show the new status too.
            Assert.Contains("Aguardando atendimento", app.Do("screen"));
        }

        [Fact]
        public void NewOccurrenceOnAContractShowsInTheList()
        {
            OpenOccurrences();
            app.Do("tap Criar ocorrência");
            Assert.Contains("5002-1-3", app.Do("tap 4"));
            app.Do("tap 5002-1-3");
            app.Do("pick Assunto Boleto e pagamento");
            app.Do("pick Responsável Marcos Teixeira");
            app.Do("type \"Escreva seu texto aqui\" Preciso da segunda via de dezembro.");
            var created = app.Do("tap Criar ocorrência");
            Assert.Contains("registrada com sucesso", created);
            Assert.Contains("Para: Marcos Teixeira", created);
            // The success alert is dismissed, and three backs return to the list, which must show
            // the new occurrence with its subject and area.
            app.Do("alert Ok");
            app.Do("back");
            app.Do("back");
            var list = app.Do("back");
            Assert.Contains("Boleto e pagamento | Administração - Nº", list);
        }

        [Fact]
        public void OccurrenceFormsRefuseMissingFieldsAndAClosedOccurrence()
        {
            OpenOccurrences();
            app.Do("tap Criar ocorrência");
            // Each empty field raises its own alert, in the order subject, responsible person,
            // description. Each alert must be dismissed before the next try.
            Assert.Contains("Assunto", app.Do("tap 6"));
            Assert.Contains("Selecione o assunto.", app.Do("tap Criar ocorrência"));
            app.Do("alert OK");
            app.Do("pick Assunto Outros assuntos");
            Assert.Contains("Selecione o responsável.", app.Do("tap Criar ocorrência"));
            app.Do("alert OK");
            app.Do("pick Responsável Tiago Mendes");
            Assert.Contains("Escreva a descrição.", app.Do("tap Criar ocorrência"));
            app.Do("alert OK");

            app.Do("back");
            app.Do("back");
            var closed = app.Do("tap Nº 9002");
            Assert.Contains("Escreva sua mensagem.", app.Do("tap sendocurrence.png"));
            app.Do("alert OK");
            app.Do($"type {Number(closed, @"\[editor\]")} Obrigada.");
            // An empty reply is refused first, so the closed-occurrence refusal only shows once
            // text is typed. Dismissing that alert removes its text from the screen.
            Assert.Contains("Esta ocorrência está encerrada.", app.Do("tap sendocurrence.png"));
            Assert.DoesNotContain("Esta ocorrência está encerrada.", app.Do("alert OK"));
        }

        /// <summary>Logs Ana in and opens all her occurrences from the menu's "Ver todas".</summary>
        void OpenOccurrences()
        {
            var menu = app.Login("123.456.789-09", "ana123");
            // The tap goes to the line after the one holding "Ver todas".
            Assert.Contains("== OccurrencePage ==", app.Do($"tap {Number(menu, "Ver todas") + 1}"));
        }

        /// <summary>The number of the first screen line that matches the pattern.</summary>
        static int Number(string screen, string pattern) =>
            int.Parse(Regex.Match(screen, @"\[(\d+)\] " + pattern).Groups[1].Value);
    }
}
