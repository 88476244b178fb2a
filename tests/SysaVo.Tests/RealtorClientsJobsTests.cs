/*
 * Exercises the realtor's tab through the shared AppFixture, using small helpers that chain into
 * each other. RealtorMenu logs the realtor in and opens the tab, MyProperty goes on from there to
 * property AP0110's details, and PropertyOption opens one entry of that page's Opções sheet.
 * OrderData reaches a service's order data from the services list. RealtorMenu, MyProperty and
 * OrderData assert the page they expect before returning the screen text, so a wrong step fails
 * inside the helper rather than in a later search. Every test starts from one of these helpers,
 * and so from a login.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The realtor's tab besides services: clients with their filter and details, the contact card,
    /// the realtor's properties with their options (pickups, owners, keys, follow-up, history),
    /// captations, signs, proposals and a service's order data.
    /// </summary>
    [Collection("App")]
    public class RealtorClientsJobsTests
    {
        /// <summary>
        /// The realtor's CPF is given with punctuation, while the home tests log a client in with
        /// bare digits.
        /// </summary>
        const string Realtor = "987.654.321-00";
        const string RealtorPassword = "corretor123";

        readonly AppFixture app;

        public RealtorClientsJobsTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>Logs in as the realtor and opens the realtor's tab.</summary>
        string RealtorMenu()
        {
            var menu = app.Login(Realtor, RealtorPassword);
            // Checks that the first line starting with "tabs:" names the Corretor tab; if there is
            // no such line, First throws and the test fails there.
            Assert.Contains("Corretor", menu.Split('\n').First(l => l.StartsWith("tabs:")));
            return app.Do("tab Corretor");
        }

        /// <summary>Opens the realtor's own property AP0110 from "Minhas captações".</summary>
        string MyProperty()
        {
            RealtorMenu();
            // Asserting "Total" confirms the property list is shown before the Minhas captações
            // filter is tapped.
            Assert.Contains("Total", app.Do("select Imóveis"));
            Assert.Contains("AP0110", app.Do("tap Minhas captações"));
            var details = app.Do("select AP0110");
            Assert.Contains("== PropertiesDetailsPage ==", details);
            return details;
        }

        /// <summary>Opens one of the property's options from its "Opções" sheet.</summary>
        string PropertyOption(string option)
        {
            // This must be called on the property's details page; the tests tap close.png between
            // options to return to it.
            app.Do("tap Opções");
            return app.Do($"select {option}");
        }

        [Fact]
        public void ClientsFilterKeepsTheNamedClientAndOpensTheirData()
        {
            RealtorMenu();
            var clients = app.Do("select Clientes");
            Assert.Contains("== ClientsPage ==", clients);
            Assert.Contains("Ana Beatriz Souza", clients);
            Assert.Contains("== ClientsFilterPage ==", app.Do("tap filter.png"));
            // The 4 is the element's number on the filter screen, in the same "[n]" numbering the
            // services tests read with their Line helper.
            app.Do("type 4 Fernanda");
            clients = app.Do("tap Aplicar filtro");
            Assert.Contains("Fernanda Rocha", clients);
            Assert.DoesNotContain("Ana Beatriz Souza", clients);
            var details = app.Do("select Fernanda Rocha");
            Assert.Contains("== ClientsDetailsPage ==", details);
            Assert.Contains("27604390030", details);
            Assert.Contains("Rua Chile, 1800", details);
        }

        [Fact]
        public void AClientWithNoAddressOpensTheirData()
        {
            RealtorMenu();
            app.Do("select Clientes");
            Assert.Contains("Prefere contato à tarde.", app.Do("select Gustavo Almeida"));
        }

        [Fact]
        public void ContactCardSharesTheRealtorsCard()
        {
            RealtorMenu();
            var card = app.Do("tap scanning.png");
            Assert.Contains("== ContactCardPage ==", card);
            Assert.Contains("Rafael Moreira", card);
            Assert.Contains("Share: ", app.Do("tap sharecontact.png"));
            Assert.Contains("== RealtorMenuPage ==", app.Do("tap close.png"));
        }

        [Fact]
        public void MyCaptationsListOnlyTheRealtorsProperties()
        {
            RealtorMenu();
            var all = app.Do("select Imóveis");
            Assert.Contains("== RealtorPropertiesPage ==", all);
            Assert.Contains("CO0105", all);
            var mine = app.Do("tap Minhas captações");
            Assert.Contains("AP0110", mine);
            Assert.DoesNotContain("CO0105", mine);
            var details = app.Do("select AP0110");
            Assert.Contains("ID 110", details);
            Assert.Contains("Studio mobiliado", details);
        }

        [Fact]
        public void PropertyShowsItsPickupsKeysAndFollowUp()
        {
            MyProperty();
            var pickups = PropertyOption("Captadores");
            Assert.Contains("== RealtorPickupsPage ==", pickups);
            Assert.Contains("Rafael Moreira", pickups);
            app.Do("tap close.png");
            var keys = PropertyOption("Chaves");
            Assert.Contains("== RealtorKeysPage ==", keys);
            Assert.Contains("Chave 110-A", keys);
            Assert.Contains("Quadro 2, gancho 14", keys);
            app.Do("tap close.png");
            var followUp = PropertyOption("Follow up");
            Assert.Contains("== RealtorFollowUpPage ==", followUp);
            Assert.Contains("Proprietária aceita propostas", followUp);
        }

        [Fact]
        public void LookingAtTheOwnersIsWrittenInTheHistory()
        {
            MyProperty();
            // Checked before the owners are viewed, so the entry found at the end comes from that
            // viewing.
            Assert.DoesNotContain("Consultou os dados dos proprietários", PropertyOption("Histórico"));
            app.Do("tap close.png");
            var owners = PropertyOption("Proprietários");
            Assert.Contains("== RealtorLandlordPage ==", owners);
            // Reads the row's number from a line such as "[7] [tap] Ana Beatriz Souza" and then
            // taps the row by that number.
            var owner = Regex.Match(owners, @"\[(\d+)\] \[tap\] Ana Beatriz Souza").Groups[1].Value;
            Assert.Contains("ana.souza@exemplo.com.br", app.Do($"tap {owner}"));
            // The WhatsApp icon opens a wa.me link with the owner's number.
            Assert.Contains("wa.me/5541998765432", app.Do("tap whats.png"));
            app.Do("tap close.png");
            var history = PropertyOption("Histórico");
            Assert.Contains("== RealtorHistoryPage ==", history);
            Assert.Contains("Consultou os dados dos proprietários", history);
        }

        [Fact]
        public void NewCaptationOpensItsFormAndJoinsTheList()
        {
            RealtorMenu();
            var captations = app.Do("select Captações");
            Assert.Contains("== CaptationPage ==", captations);
            Assert.Contains("4001", captations);
            Assert.Contains("== CreateCaptationPage ==", app.Do("tap Criar nova captação"));
            var opened = app.Do("select Captação de imóvel para venda");
            var id = Regex.Match(opened, @"Launcher: \S+/captacao\?id=(\d+)").Groups[1].Value;
            Assert.NotEqual("", id);
            app.Do("back");
            app.Do("back");
            // After the two backs, opening Captações again must list the new id.
            Assert.Contains(id, app.Do("select Captações"));
        }

        [Fact]
        public void SignsFilterByStatusAndOpenTheSignsPage()
        {
            RealtorMenu();
            var signs = app.Do("select Placas");
            Assert.Contains("== RealStateSignPage ==", signs);
            Assert.Contains("REF.: 103", signs);
            Assert.Contains("Instalada", app.Do("tap filter.png"));
            // The filter offers statuses through an alert; picking Instalada keeps REF.: 104 and
            // drops REF.: 103.
            signs = app.Do("alert Instalada");
            Assert.Contains("REF.: 104", signs);
            Assert.DoesNotContain("REF.: 103", signs);
            Assert.Contains("Emplacado", app.Do("select REF.: 104"));
            // The value after chave-acesso= is left out of the match.
            Assert.Contains("RealtorSignOpen?id_usuario=11&id_placa=3001&chave-acesso=", app.Do("select Emplacado"));
            app.Do("select REF.: 104");
            Assert.Contains("ID 104", app.Do("select Abrir detalhes do imóvel"));
        }

        [Fact]
        public void ProposalForAClientFoundByCpfGoesBackToTheProperty()
        {
            MyProperty();
            app.Do("tap Registrar proposta");
            var search = app.Do("tap filter_options");
            Assert.Contains("== SearchClientsPage ==", search);
            // Each filter chip on SearchClientsPage holds two labels with the same text and shows
            // only one; if both were visible, "CPF CPF" would appear on the screen.
            Assert.DoesNotContain("CPF CPF", search);
            app.Do("tap CPF");
            // The CPF is typed with punctuation, and the proposal form shows it as bare digits
            // (27604390030).
            var found = app.Do("type \"Busque aqui\" 276.043.900-30");
            Assert.Contains("Fernanda Rocha", found);
            var form = app.Do("tap Selecionar");
            Assert.Contains("== CreateProposalPage ==", form);
            Assert.Contains("CPF: \"27604390030\"", form);
            app.Do("type \"Digite aqui o valor\" 400000");
            app.Do("pick Motivo Comprar");
            Assert.Contains("Proposta registrada", app.Do("tap Gerar proposta"));
            var property = app.Do("tap Voltar para o imóvel");
            Assert.Contains("== PropertiesDetailsPage ==", property);
            // A single back reaches the property list, so neither the search page nor the proposal
            // page is left above the property.
            Assert.Contains("== RealtorPropertiesPage ==", app.Do("back"));
        }

        /// <summary>Opens the order data of a service (Fernanda's 7002) from its actions.</summary>
        string OrderData(string service = "7002")
        {
            RealtorMenu();
            var services = app.Do("select Atendimentos");
            // Atendimentos may open on the calendar or on the list; service_list.png switches the
            // calendar to the list.
            if (services.Contains("== ServiceCalendarPage =="))
                app.Do("tap service_list.png");
            app.Do($"select Cod. {service}");
            app.Do("tap more.png");
            var order = app.Do("select Dados da ordem");
            Assert.Contains("== OrderDataPage ==", order);
            return order;
        }

        [Fact]
        public void OrderDataRefusesAWordForANumber()
        {
            OrderData();
            // Numeric fields are checked one at a time: once the word in Dormitórios is replaced,
            // the word in Metragem is refused, and closing that alert stays on the form.
            app.Do("type Dormitórios dois");
            Assert.Contains("Dormitórios: informe um número.", app.Do("tap Salvar"));
            app.Do("alert OK");
            app.Do("type Dormitórios 2");
            app.Do("type Metragem cem");
            Assert.Contains("Metragem: informe um número.", app.Do("tap Salvar"));
            Assert.Contains("== OrderDataPage ==", app.Do("alert OK"));
        }

        [Fact]
        public void OrderDataIsSavedOnTheService()
        {
            // Field values appear quoted on the screen, so the saved Dormitórios of service 7002
            // reads "2".
            Assert.Contains("Dormitórios: \"2\"", OrderData());
            app.Do("type Exigências Aceita animais de estimação");
            Assert.Contains("Dados salvos.", app.Do("tap Salvar"));
            Assert.Contains("== RealtorServiceDetailsPage ==", app.Do("alert OK"));
            app.Do("tap more.png");
            Assert.Contains("Exigências: \"Aceita animais de estimação\"", app.Do("select Dados da ordem"));
        }

        [Fact]
        public void OrderDataListsKnowTheirTickedOptions()
        {
            // Service 7001's lists show their ticked options joined by commas; after Apartamento
            // is tapped, the types button shows Cobertura alone, so that tap unticks it.
            Assert.Contains("[button] Bairros Batel, Mossunguê", OrderData("7001"));
            app.Do("tap Tipos de imóvel");
            app.Do("tap Apartamento");
            Assert.Contains("[button] Tipos de imóvel Cobertura", app.Do("tap Selecionar"));
        }

        [Fact]
        public void OrderDataKeepsALaunchALaunch()
        {
            // Service 7004 is a launch; saving its order data keeps the list row labelled
            // Empreendimento.
            Assert.Contains("Escolha: \"Comprar\"", OrderData("7004"));
            app.Do("tap Salvar");
            app.Do("alert OK");
            Assert.Contains("Cod. 7004 | R$ | 650.000,00 | Empreendimento", app.Do("back"));
        }
    }
}
