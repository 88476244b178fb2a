/*
 * Exercises the realtor's services and the client's side of a service through the shared
 * AppFixture. Each test logs in at its start, through Services, through ServiceList, or directly
 * as the client. The screen text numbers controls as "[n]" at the start of a line, and many
 * commands take that number instead of a caption. Line and LineBefore read the number of a control
 * found near a known caption in a screen captured earlier. Day builds the date strings the
 * calendar and date pickers expect, counted from today, so the expected dates move with the day
 * the tests run.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The realtor's services: calendar and list with their filters, a service's details, releases,
    /// temperature, actions and end, new services with their properties or buildings, reminders,
    /// pre-services, standard answers, notes, visits; and the client's side of a service.
    /// </summary>
    [Collection("App")]
    public class RealtorServicesJobsTests
    {
        const string Realtor = "987.654.321-00";
        const string RealtorPassword = "corretor123";

        readonly AppFixture app;

        public RealtorServicesJobsTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Formats today plus the given days as dd/MM/yyyy, so Day(0) is today and Day(1) is
        /// tomorrow. In a .NET custom format, "/" becomes the current culture's date separator.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("dd/MM/yyyy");

        /// <summary>The number of the first line holding <paramref name="what"/> after the line holding <paramref name="after"/>.</summary>
        static int Line(string screen, string after, string what)
        {
            var lines = screen.Split('\n');
            // Starts at the last "== " header line, so captions of pages listed earlier in the
            // screen are skipped; with no header, the index -1 is raised to 0.
            int from = Array.FindLastIndex(lines, l => l.Contains("== "));
            from = Array.FindIndex(lines, Math.Max(from, 0), l => l.Contains(after));
            // Skip keeps the line holding after, so that line can itself be the match. If after
            // was not found, from is -1, Skip keeps every line and the whole screen is searched.
            // Only lines that begin with "[digits]" count, and First throws when none fits.
            var line = lines.Skip(from).First(l => l.Contains(what) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        /// <summary>The number of the last line holding <paramref name="what"/> before the line holding <paramref name="before"/>.</summary>
        static int LineBefore(string screen, string before, string what)
        {
            var lines = screen.Split('\n');
            int from = Array.FindLastIndex(lines, l => l.Contains("== "));
            int to = Array.FindIndex(lines, Math.Max(from, 0), l => l.Contains(before));
            // Take(to) keeps only the lines above the line holding before, and Last picks the
            // nearest match among them. If before is missing, to is -1, Take yields nothing and
            // Last throws.
            var line = lines.Take(to).Last(l => l.Contains(what) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        /// <summary>Logs in as the realtor and opens the services from the realtor's tab.</summary>
        string Services()
        {
            // Asserts that the menu has the Corretor tab before opening it; Atendimentos may then
            // land on either the calendar or the list.
            var menu = app.Login(Realtor, RealtorPassword);
            Assert.Contains("Corretor", menu.Split('\n').First(l => l.StartsWith("tabs:")));
            app.Do("tab Corretor");
            return app.Do("select Atendimentos");
        }

        string ServiceList()
        {
            var screen = Services();
            // Switches to the list only when the calendar came up; otherwise the screen is
            // returned as it is.
            return screen.Contains("== ServiceCalendarPage ==") ? app.Do("tap service_list.png") : screen;
        }

        [Fact]
        public void CalendarListsThePickedDaysItemsAndOpensAReminder()
        {
            var calendar = Services();
            Assert.Contains("== ServiceCalendarPage ==", calendar);
            // The calendar opens on today's date.
            Assert.Contains($"[calendar] {Day(0)}", calendar);
            // Tomorrow holds both a client service and a reminder, which is shown as "Minha
            // agenda".
            var tomorrow = app.Do($"pick calendar {Day(1)}");
            Assert.Contains("Ana Beatriz Souza", tomorrow);
            Assert.Contains("Minha agenda", tomorrow);
            var reminder = app.Do("select Minha agenda");
            Assert.Contains("== ScheduleDetailsPage ==", reminder);
            Assert.Contains("Visita ao AP0104 com Fernanda Rocha", reminder);
        }

        [Fact]
        public void CalendarFilterHidesTheServices()
        {
            Assert.Contains("Fernanda Rocha", Services());
            var filter = app.Do("tap service_filter.png");
            Assert.Contains("== ServiceFilterCalendarPage ==", filter);
            // Selects the "Atendimentos" control under Outras opções, so services are filtered out
            // while tomorrow's reminder stays.
            app.Do($"select {Line(filter, "Outras opções", "Atendimentos")}");
            var calendar = app.Do("tap Aplicar filtro");
            Assert.Contains("== ServiceCalendarPage ==", calendar);
            Assert.DoesNotContain("Fernanda Rocha", calendar);
            Assert.Contains("Minha agenda", app.Do($"pick calendar {Day(1)}"));
        }

        [Fact]
        public void ServiceListFilterKeepsTheClientNamed()
        {
            var list = ServiceList();
            Assert.Contains("== ServiceListPage ==", list);
            Assert.Contains("Cod. 7001", list);
            app.Do("tap service_filter.png");
            app.Do("type \"Digite aqui\" Fernanda");
            list = app.Do("tap Aplicar filtro");
            Assert.Contains("Cod. 7002", list);
            Assert.DoesNotContain("Cod. 7001", list);
        }

        [Fact]
        public void ReleaseAndTemperatureAreSavedOnTheService()
        {
            ServiceList();
            var details = app.Do("select Ana");
            Assert.Contains("== RealtorServiceDetailsPage ==", details);
            // Sending an empty release is refused with an alert.
            Assert.Contains("Escreva o release.", app.Do("tap sendocurrence.png"));
            app.Do("alert Ok");
            app.Do("type \"Escreva o release\" Enviei a simulação de financiamento");
            app.Do($"pick \"Próxima ação\" {Day(1)}");
            // The time control's number comes from the details screen taken before any typing, so
            // this relies on the numbering staying the same.
            app.Do($"pick {Line(details, "Próxima ação", "[time]")} 11:30");
            app.Do("tap sendocurrence.png");
            // Takes a fresh screen and taps the first numbered [tap] control after N. ordem, whose
            // choices include Negócio; the details later show "[tap] Negócio".
            app.Do($"tap {Line(app.Do("screen"), "N. ordem", "[tap]")}");
            app.Do("select Negócio");
            app.Do("type \"Escreva o release\" Cliente pediu a minuta");
            app.Do("tap sendocurrence.png");
            app.Do("tap Notas");
            Assert.DoesNotContain("minuta | Negócio", app.Do("back"));
            app.Do("back");
            details = app.Do("select Ana");
            Assert.Contains("Enviei a simulação de financiamento", details);
            Assert.Contains("[tap] Negócio", details);
            app.Do("back");
            app.Do("tap schedule_date.png");
            // The next action set above, tomorrow at 11:30, shows on the calendar for that day.
            Assert.Contains("11:30 | Ana Beatriz Souza", app.Do($"pick calendar {Day(1)}"));
        }

        [Fact]
        public void NewServiceRefusesAMissingNameThenOpensAndIsListed()
        {
            ServiceList();
            app.Do("tap more.png");
            var form = app.Do("select Criar novo atendimento");
            Assert.Contains("== CreateServicePage ==", form);
            // With every field empty, the name is the first thing refused.
            Assert.Contains("toast: Por favor, insira o nome do cliente.", app.Do("tap Criar atendimento"));
            app.Do("tap Site");
            // Field numbers come from the form screen captured before typing, each being the first
            // entry after its caption.
            app.Do($"type {Line(form, "CPF/CNPJ", "[entry]")} 24813657982");
            app.Do($"type {Line(form, "Nome", "[entry]")} Carlos Dias");
            app.Do($"type {Line(form, "Telefone", "[entry]")} 41999887766");
            app.Do($"type {Line(form, "E-mail", "[entry]")} carlos@exemplo.com");
            var properties = app.Do("tap Clique e adicione");
            Assert.Contains("== PropertiesPage ==", properties);
            // Taps the first Selecionar after AP0104's row, which is that property's own button.
            app.Do($"tap {Line(properties, "AP0104", "Selecionar")}");
            Assert.Contains("Residencial Apartamento", app.Do("tap atendimento"));
            var created = app.Do("tap Criar atendimento");
            Assert.Contains("== RealtorServiceDetailsPage ==", created);
            Assert.Contains("Atendimento Carlos Dias", created);
            Assert.Contains("Carlos | Apartamento", app.Do("back"));
            app.Do("tap more.png");
            Assert.Contains("== ServiceListPage ==", app.Do("back"));
        }

        [Fact]
        public void NewServiceRefusesABadDocumentMissingContactsAndNoProperty()
        {
            ServiceList();
            app.Do("tap more.png");
            var form = app.Do("select Criar novo atendimento");
            int document = Line(form, "CPF/CNPJ", "[entry]");
            // A CPF of eleven equal digits is refused. With a valid CPF and a name, the missing
            // e-mail and phone are refused next, and then the lack of any property or building.
            app.Do($"type {document} 11111111111");
            Assert.Contains("toast: CPF ou CNPJ inválido.", app.Do("tap Criar atendimento"));
            app.Do($"type {document} 24813657982");
            app.Do($"type {Line(form, "Nome", "[entry]")} Carlos Dias");
            Assert.Contains("toast: E-mail e telefone são obrigatórios.", app.Do("tap Criar atendimento"));
            app.Do($"type {Line(form, "Telefone", "[entry]")} 41999887766");
            app.Do($"type {Line(form, "E-mail", "[entry]")} carlos@exemplo.com");
            Assert.Contains("toast: Selecione pelo menos um imóvel ou empreendimento.", app.Do("tap Criar atendimento"));
        }

        [Fact]
        public void BuildingsChosenForALaunchShowOnTheNewService()
        {
            ServiceList();
            app.Do("tap more.png");
            app.Do("select Criar novo atendimento");
            app.Do("select LANÇAMENTOS");
            var buildings = app.Do("tap Clique e adicione");
            Assert.Contains("== BuildingPage ==", buildings);
            // The same button toggles. The first tap selects Horizonte Park and shows Remover, the
            // second unselects it, and the third selects it again before the test returns to the
            // form.
            int select = Line(buildings, "Horizonte Park", "[button]");
            Assert.Contains("[button] Remover", app.Do($"tap {select}"));
            Assert.Contains("[button] Selecionar", app.Do($"tap {select}"));
            app.Do($"tap {select}");
            var form = app.Do("tap atendimento");
            Assert.Contains("== CreateServicePage ==", form);
            Assert.Contains("Horizonte Park", form);
        }

        [Fact]
        public void EndOfServiceAsksForAMotiveThenClosesIt()
        {
            ServiceList();
            // Gustavo's service is the one listed as Cod. 7007, which must be gone once it is
            // finished.
            app.Do("select Gustavo");
            var actions = app.Do("tap more.png");
            Assert.Contains("== ActionServicePage ==", actions);
            Assert.Contains("Dados do cliente", actions);
            app.Do("select Finalizar ordem");
            // Finishing without a motive is refused.
            Assert.Contains("Escolha o motivo do encerramento.", app.Do("tap Finalizar atendimento"));
            app.Do("alert Ok");
            app.Do("tap Motivo para finalizar");
            app.Do("select Cliente desistiu da busca");
            app.Do("type \"informe mais detalhes\" Comprou com outra construtora");
            Assert.Contains("== TalkPage ==", app.Do("tap Finalizar atendimento"));
            // ServiceList logs in again and reloads the list.
            Assert.DoesNotContain("Cod. 7007", ServiceList());
        }

        [Fact]
        public void ReminderNeedsADescriptionThenIsOnItsDayAndFinishes()
        {
            ServiceList();
            app.Do("tap more.png");
            var form = app.Do("select Criar novo compromisso");
            Assert.Contains("== NewSchedulePage ==", form);
            app.Do($"pick {Line(form, "Marcador", "[picker]")} Vermelho");
            app.Do($"pick {Line(form, "Data início", "[date]")} {Day(4)}");
            app.Do($"pick {Line(form, "Data fim", "[date]")} {Day(5)}");
            app.Do("tap Configurar alerta");
            // The description is required even after the marker and dates are set.
            Assert.Contains("Insira uma descrição.", app.Do("tap Criar lembrete"));
            app.Do("alert Ok");
            app.Do("tap Primeiro SMS");
            app.Do("select 1 dia antes");
            app.Do("type \"Escreva aqui o lembrete\" Ligar para o síndico");
            Assert.Contains("toast: Lembrete criado", app.Do("tap Criar lembrete"));
            app.Do("tap schedule_date.png");
            app.Do($"pick calendar {Day(4)}");
            var details = app.Do("select Minha agenda");
            Assert.Contains("Ligar para o síndico", details);
            // The reminder set for day 4 shows there with its first SMS alert.
            Assert.Contains("Primeiro: ", details);
            app.Do("tap Finalizar");
            // Finishing the reminder removes it from its day.
            Assert.DoesNotContain("Minha agenda", app.Do($"pick calendar {Day(4)}"));
        }

        [Fact]
        public void PreServiceNoteClosesIt()
        {
            // Uses whichever screen Atendimentos opens on, without switching to the list.
            Services();
            var pre = app.Do("select Mariana Lopes");
            Assert.Contains("== PreServiceDetailsPage ==", pre);
            Assert.Contains("Pendente", pre);
            app.Do("type \"Escreva uma anotação\" Mandei fotos & preços");
            // The ampersand must come back as typed in the listed note.
            Assert.Contains("Mandei fotos & preços", app.Do("tap sendocurrence.png"));
            app.Do("type \"Escreva uma anotação\" Liguei e marquei visita");
            // Ticking Encerrar sends the note and closes the pre-service, so Pendente becomes
            // Finalizado.
            app.Do("check Encerrar");
            var closed = app.Do("tap sendocurrence.png");
            Assert.Contains("Finalizado", closed);
            Assert.Contains("Liguei e marquei visita", closed);
        }

        [Fact]
        public void ClientSendsAMessageOnTheirService()
        {
            var menu = app.Login("123.456.789-09", "ana123");
            // The client's tabs do not include Corretor.
            Assert.DoesNotContain("Corretor", menu.Split('\n').First(l => l.StartsWith("tabs:")));
            var talk = app.Do("select Negociações");
            Assert.Contains("== TalkPage ==", talk);
            var service = app.Do("select Cod. 7001");
            Assert.Contains("== ServiceDetailsPage ==", service);
            // The message editor is the first numbered [editor] after the screen's "list (" line.
            app.Do($"type {Line(service, "list (", "[editor]")} Sábado às 10h está bom");
            app.Do("tap sendocurrence.png");
            app.Do("back");
            Assert.Contains("Sábado às 10h está bom", app.Do("select Cod. 7001"));
        }

        [Fact]
        public void ClientRatesTheRealtorsMessageOnce()
        {
            app.Login("123.456.789-09", "ana123");
            app.Do("select Negociações");
            // Opens service 7001 and taps the Avaliar control that follows Rafael Moreira on that
            // screen.
            var review = app.Do($"tap {Line(app.Do("select Cod. 7001"), "Rafael Moreira", "[tap] Avaliar")}");
            Assert.Contains("Rafael Moreira", review);
            // Each star tap returns a new screen that the next Line reads, so the numbers stay
            // current.
            review = app.Do($"tap {Line(review, "Eficiência", "star")}");
            review = app.Do($"tap {Line(review, "tempo de resposta", "star")}");
            app.Do($"tap {Line(review, "Cordialidade", "star")}");
            app.Do("tap Salvar avaliação");
            // Once the rating is saved, the message shows Avaliado instead of Avaliar.
            Assert.Contains("[tap] Avaliado", app.Do("alert OK"));
        }

        [Fact]
        public void StandardAnswersAreWrittenEditedRemovedAndOneGoesIntoTheRelease()
        {
            ServiceList();
            app.Do("select Ana");
            Assert.Contains("== AnswersPage ==", app.Do("tap Respostas"));
            app.Do("tap Criar resposta padrão");
            // An empty answer is refused.
            Assert.Contains("Escreva a resposta.", app.Do("tap Criar resposta"));
            app.Do("alert Ok");
            app.Do("type \"Escreva aqui\" Posso enviar a proposta?");
            var answers = app.Do("tap Criar resposta");
            // The swipe actions come before their answer's text, so the last "[swipe] Editar"
            // above that text belongs to that answer.
            app.Do($"tap {LineBefore(answers, "Posso enviar a proposta?", "[swipe] Editar")}");
            app.Do("type \"Escreva aqui\" Posso enviar a proposta por e-mail?");
            answers = app.Do("tap Editar texto");
            Assert.Contains("Posso enviar a proposta por e-mail?", answers);
            app.Do($"tap {LineBefore(answers, "Segue a ficha do imóvel", "[swipe] swipedelete.png")}");
            // Confirming with Sim removes the answer from the list.
            Assert.DoesNotContain("Segue a ficha do imóvel", app.Do("alert Sim"));
            var details = app.Do("tap Posso enviar a proposta por e-mail?");
            // Tapping an answer puts its text into the service's release editor.
            Assert.Contains("[editor] Escreva o release: \"Posso enviar a proposta por e-mail?\"", details);
        }

        [Fact]
        public void NoteIsSavedAndListed()
        {
            ServiceList();
            app.Do("select Ana");
            var notes = app.Do("tap Notas");
            Assert.Contains("== NotePage ==", notes);
            Assert.Contains("carta de crédito", notes);
            app.Do("tap Adicionar nova nota");
            // An empty note is refused.
            Assert.Contains("Escreva a anotação.", app.Do("tap Salvar anotação"));
            app.Do("alert Ok");
            app.Do("type \"Escreva aqui\" Cliente prefere visitas aos sábados");
            Assert.Contains("Cliente prefere visitas aos sábados", app.Do("tap Salvar anotação"));
        }

        [Fact]
        public void VisitFromAServicesPropertyGoesBackToTheProperty()
        {
            ServiceList();
            var details = app.Do("select Ana");
            // The [tap] 109 control after N. ordem opens the details of property 109.
            Assert.Contains("== PropertiesDetailsPage ==", app.Do($"tap {Line(details, "N. ordem", "[tap] 109")}"));
            Assert.Contains("== CreateVisitPage ==", app.Do("tap Registrar visita"));
            app.Do("tap Site");
            // Picking Site is enough to register the visit, and returning lands on the same
            // property, ID 109.
            Assert.Contains("Visita registrada", app.Do("tap Registrar visita"));
            var property = app.Do("tap Voltar para o imóvel");
            Assert.Contains("== PropertiesDetailsPage ==", property);
            Assert.Contains("ID 109", property);
            Assert.Contains("Residencial Apartamento - foto 2", app.Do("tap 109_2.png"));
        }
    }
}
