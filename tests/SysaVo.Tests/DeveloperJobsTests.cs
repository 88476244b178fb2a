/*
 * Drives the app by text commands as a developer account and reads page headers, list counts and
 * item lines from the screen text each command returns. Funnel logs in and taps down to a
 * building's funnel, and Lead goes on from there to one lead in the cold stage. Every test begins
 * with Login, directly or through these helpers, and Login clears storage and restarts the app, so
 * no test relies on where another one left off.
 */
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The construction developer: buildings, the leads funnel, a stage's leads, a lead's service,
    /// its realtors and its client.
    /// </summary>
    [Collection("App")]
    public class DeveloperJobsTests
    {
        /// <summary>
        /// The CNPJ is given already masked and is typed into the login field as it stands.
        /// </summary>
        const string Document = "11.222.333/0001-81";
        const string Password = "obra123";

        readonly AppFixture app;

        public DeveloperJobsTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>Logs in as the developer and opens a building's funnel.</summary>
        string Funnel(string building)
        {
            app.Login(Document, Password);
            app.Do("tap Leads");
            return app.Do($"tap {building}");
        }

        /// <summary>From the funnel of the Jardim Botânico, opens Larissa's lead.</summary>
        string Lead()
        {
            Funnel("Residencial Jardim Botânico");
            app.Do("tap Frio");
            return app.Do("tap Larissa Nogueira");
        }

        [Fact]
        public void TheMenuOffersLeadsOnlyToADeveloperAndListsTheBuildings()
        {
            // A personal CPF account must not get the Leads item while the developer does. Each
            // Login starts a fresh session, so the second menu does not carry over the first user.
            Assert.DoesNotContain("[item] Leads", app.Login("123.456.789-09", "ana123"));
            Assert.Contains("[item] Leads", app.Login(Document, Password));
            var buildings = app.Do("tap Leads");
            Assert.Contains("== SelectConstructionPage ==", buildings);
            Assert.Contains("Residencial Jardim Botânico | Rua das Araucárias, 450 - Mossunguê - Curitiba/PR | Leads", buildings);
            Assert.Contains("Horizonte Park", buildings);
        }

        [Fact]
        public void TheFunnelShowsItsStagesAndAStageListsItsLeadsPageByPage()
        {
            var funnel = Funnel("Horizonte Park");
            Assert.Contains("== FunnelPage ==", funnel);
            // Each stage shows its lead count in brackets. For this building the test expects 0
            // cold, 31 warm and 0 discarded leads.
            Assert.Contains("[point] Frio (0)", funnel);
            Assert.Contains("[point] Morno (31)", funnel);
            Assert.Contains("[point] Descartado (0)", funnel);
            var leads = app.Do("tap Morno");
            Assert.Contains("== LeadsPage ==", leads);
            Assert.Contains("31", leads);
            // The first page holds 30 of the 31 leads. The scroll command loads the next page,
            // which brings the list to 31 items.
            Assert.Contains("list (30 items)", leads);
            Assert.Contains("Paulo Henrique Dias", leads);
            Assert.Contains("list (31 items)", app.Do("scroll"));
            // Back on the funnel, the same stage opens again; the discarded stage has none.
            app.Do("back");
            Assert.Contains("== LeadsPage ==", app.Do("tap Morno"));
            app.Do("back");
            // The discarded stage is tapped by its full label, count included.
            Assert.Contains("list (0 items)", app.Do("tap Descartado (0)"));
        }

        [Fact]
        public void ALeadShowsItsServiceAndReleases()
        {
            var lead = Lead();
            Assert.Contains("== LeadsDetailsPage ==", lead);
            // The lead's service number and kind must appear, and the releases are expected as
            // item lines, one per person named.
            Assert.Contains("7004", lead);
            Assert.Contains("Empreendimento", lead);
            Assert.Contains("[item] Larissa Nogueira |", lead);
            Assert.Contains("[item] Rafael Moreira |", lead);
        }

        [Fact]
        public void ALeadsRealtorsAndARealtorsDetails()
        {
            Lead();
            // more.png is the page's options button. Its menu offers the Corretores and Dados do
            // cliente entries used in these tests.
            Assert.Contains("Corretores", app.Do("tap more.png"));
            var realtors = app.Do("tap Corretores");
            Assert.Contains("== RealtorListPage ==", realtors);
            // A realtor line starts with a one-decimal rating written with a comma, such as 4,5,
            // before its Vendas label, and that label is the tap target.
            Assert.Matches(@"\d,\d \| Vendas", realtors);
            var realtor = app.Do("tap Vendas");
            Assert.Contains("== RealtorDetailsPage ==", realtor);
            Assert.Contains("Rafael Moreira", realtor);
            Assert.Contains("Creci - CRECI-PR 45.123-F", realtor);
            Assert.Contains("rafael.moreira@telvador.com.br", realtor);
            // Back on the lead, the menu's earlier choice does not open the realtors again.
            app.Do("back");
            // Two backs are needed: the first leaves the realtor details for the list, and the
            // second must land on the lead.
            Assert.Contains("== LeadsDetailsPage ==", app.Do("back"));
        }

        [Fact]
        public void ALeadsClientData()
        {
            Lead();
            app.Do("tap more.png");
            var client = app.Do("tap Dados do cliente");
            Assert.Contains("== ClientsDetailsPage ==", client);
            Assert.Contains("Larissa Nogueira", client);
            Assert.Contains("larissa.nogueira@exemplo.com.br", client);
            Assert.Contains("Rua Joinville, 300", client);
        }
    }
}
