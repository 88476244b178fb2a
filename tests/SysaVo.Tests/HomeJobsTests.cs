/*
 * Drives the app end to end as a guest and as a logged-in client through the shared AppFixture.
 * Each step sends one text command to app.Do, such as "tap", "select", "type", "scroll", "push" or
 * "alert", and gets back the resulting screen as text. The assertions search that text for page
 * headers, item rows and icon names. Every test opens with app.Fresh or app.Login to set its own
 * starting state, since the fixture and its app are shared by every test in the "App" collection.
 */
using System;
using Xunit;

namespace SysaVo.Tests
{
    /// <summary>
    /// The property search, a property's details and contact, favourites, new buildings,
    /// notifications and the request logs, as a guest and as a client go through them.
    /// </summary>
    [Collection("App")]
    public class HomeJobsTests
    {
        /// <summary>
        /// xUnit runs the tests of one collection one after another, never in parallel, so this
        /// instance is used by one test at a time.
        /// </summary>
        readonly AppFixture app;

        public HomeJobsTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void GuestSearchesToRentAndToBuyLoadsMoreAndSearchesText()
        {
            app.Fresh();
            var rent = app.Do("tap Alugar");
            Assert.Contains("[item*] LOCAÇÃO", rent);
            Assert.Contains("Ref. site AP0104", rent);
            Assert.Contains("Aluguel | R$ | 1.800,00", rent);
            // average_stroke.png is the unmarked favourite icon; a guest's list shows none of
            // them, while the client's list in the next test does.
            Assert.DoesNotContain("average_stroke.png", rent);

            var buy = app.Do("select VENDA");
            Assert.Contains("Compra | R$ | 780.000,00", buy);
            // The first load holds 25 items; scrolling to the end fetches more, so TE0130 must be
            // missing here and present once the count reaches 26.
            Assert.Contains("list (25 items)", buy);
            Assert.DoesNotContain("TE0130", buy);
            var more = app.Do("scroll");
            Assert.Contains("list (26 items)", more);
            Assert.Contains("TE0130", more);

            // "type" takes the field's text and then the value, here the field "Busque" and the
            // text "Batel".
            var found = app.Do("type Busque Batel");
            Assert.Contains("Ref. site AP0109", found);
            Assert.DoesNotContain("SA0106", found);
        }

        [Fact]
        public void ClientOpensAPropertyFromTheListAndItsPhotos()
        {
            app.Login("12345678909", "ana123");
            Assert.Contains("average_stroke.png", app.Do("tab Pesquisar"));
            var details = app.Do("select AP0104");
            Assert.Contains("== PropertyDetailsPage ==", details);
            Assert.Contains("Rua Brasílio Itiberê, 3200, Apto 51 - Água Verde - Curitiba/PR", details);
            Assert.Contains("2 dormitórios", details);
            Assert.Contains("Condomínio R$ 480,00", details);
            Assert.Contains("Cozinha planejada", details);
            var gallery = app.Do("tap 104_2.png");
            Assert.Contains("== NewBuildingGalleryPage ==", gallery);
            Assert.Contains("Residencial Apartamento - foto 2", gallery);
        }

        [Fact]
        public void ContactAboutAPropertyRefusesAnEmptyMessageThenSendsIt()
        {
            app.Login("12345678909", "ana123");
            app.Do("tab Pesquisar");
            app.Do("select AP0104");
            // The prefilled message carries the property's number, 104 for AP0104.
            Assert.Contains("Me interessei pelo imóvel com referência 104", app.Do("tap Estou interessado"));
            // With no value after the field name the message stays empty, so the send below is
            // refused with an alert that must be closed.
            app.Do("type Mensagem");
            Assert.Contains("Digite sua mensagem.", app.Do("tap Enviar mensagem"));
            app.Do("alert Ok");
            // The Guid, written as 32 hex digits with no dashes, makes the message unique, so
            // finding it under Negociações proves this run sent it.
            var text = $"Posso visitar no sábado? {Guid.NewGuid():N}";
            app.Do($"type Mensagem {text}");
            Assert.Contains("Mensagem enviada", app.Do("tap Enviar mensagem"));
            Assert.Contains("== PropertyDetailsPage ==", app.Do("alert Ok"));

            app.Do("tab Menu");
            app.Do("select Negociações");
            Assert.Contains(text, app.Do("select Locação"));
        }

        [Fact]
        public void FavouriteMarkedOnTheListShowsOnFavoritosAndIsRemovedOnItsDetails()
        {
            app.Login("12345678909", "ana123");
            app.Do("tab Pesquisar");
            // Marks the first favourite icon on the list, which the Favoritos tab then shows to be
            // SA0106.
            var marked = app.Do("tap average_stroke.png");
            Assert.Contains("average.png", marked);
            var favourites = app.Do("tab Favoritos");
            Assert.Contains("list (1 items)", favourites);
            Assert.Contains("Ref. site SA0106", favourites);
            Assert.Contains("| 1 | 48 |", favourites);

            // On the details page the icon toggles too: filled while the property is a favourite,
            // stroke after the tap. Going back then leaves SA0106 off the favourites list.
            Assert.Contains("[button] average.png", app.Do("select SA0106"));
            Assert.Contains("[button] average_stroke.png", app.Do("tap average.png"));
            var after = app.Do("back");
            Assert.Contains("== FavoritePage", after);
            Assert.DoesNotContain("SA0106", after);
        }

        [Fact]
        public void NewBuildingsListDetailsGalleryAndContact()
        {
            app.Login("12345678909", "ana123");
            var list = app.Do("select Lançamentos");
            Assert.Contains("Residencial Jardim Botânico | Curitiba", list);
            var details = app.Do("select Horizonte Park");
            Assert.Contains("Avenida Rui Barbosa, 7000 - Cidade Jardim - São José dos Pinhais/PR", details);
            Assert.Contains("30% | Concluído | Terraplenagem", details);
            // The expected delivery date is today plus 900 days in dd/MM/yyyy, so the asserted
            // text changes with the day the test runs.
            Assert.Contains($"Data de entrega: {DateTime.Today.AddDays(900):dd/MM/yyyy}", details);
            var gallery = app.Do("tap 202_2.png");
            Assert.Contains("Perspectivas 2", gallery);
            app.Do("tap download.png");
            Assert.Contains("Foto salva na galeria.", app.Do("select Apenas esta"));
            // The photo shown as 202_2.png is expected on disk as 202_2.jpg under
            // EXTERNAL_STORAGE/Pictures/ApiMap.Name. If that variable is unset, Path.Combine
            // throws on the null.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Environment.GetEnvironmentVariable("EXTERNAL_STORAGE"), "Pictures", Services.ApiMap.Name, "202_2.jpg")));
            app.Do("alert Ok");
            app.Do("back");

            app.Do("tap Estou interessado");
            var text = $"Quero visitar o decorado {Guid.NewGuid():N}";
            // Quotes keep a field name that contains spaces together.
            app.Do($"type \"Digite sua mensagem\" {text}");
            Assert.Contains("Mensagem enviada", app.Do("tap Enviar mensagem"));
            app.Do("alert Ok");
            // The two backs return to a screen that lists Negociações.
            app.Do("back");
            app.Do("back");
            app.Do("select Negociações");
            Assert.Contains(text, app.Do("select Empreendimento"));
        }

        [Fact]
        public void GuestContactIsRefusedUntilLoggedIn()
        {
            app.Fresh();
            app.Do("tap Alugar");
            app.Do("select AP0104");
            app.Do("tap Estou interessado");
            Assert.Contains("Acesse sua conta para enviar sua mensagem.", app.Do("tap Enviar mensagem"));
            app.Do("alert Ok");

            // Fresh runs again before the second flow, so the new-buildings contact also starts as
            // a guest.
            app.Fresh();
            app.Do("tap Lançamentos");
            app.Do("select Horizonte Park");
            app.Do("tap Estou interessado");
            Assert.Contains("Acesse sua conta para enviar sua mensagem.", app.Do("tap Enviar mensagem"));
            app.Do("alert Ok");
        }

        [Fact]
        public void PushOpensItsPageAndADataPushIsListedOnNotifications()
        {
            // Login returns the menu screen; this client's menu has no Logs entry, unlike the
            // account used in the last test.
            var menu = app.Login("12345678909", "ana123");
            Assert.DoesNotContain("Logs", menu);
            // A push with both notification and data parts shows as a banner reading "title —
            // body". "open" then acts on it, and the page reached carries the number after "||"
            // (9001) and a [Menu] marker; back from there lands on MenuPage.
            var pushed = app.Do("push {\"notification\":{\"title\":\"Ocorrência atualizada\",\"body\":\"Há uma nova resposta\"},"
                + "\"data\":{\"execInfo\":\"locat_ocor||9001\",\"title\":\"Ocorrência atualizada\",\"body\":\"Há uma nova resposta\"}}");
            Assert.Contains("Ocorrência atualizada — Há uma nova resposta", pushed);
            var opened = app.Do("open");
            Assert.Contains("== OccurrenceDetailsPage ==", opened);
            Assert.Contains("[Menu]", opened);
            Assert.Contains("Manutenção Nº 9001", opened);
            Assert.Contains("== MenuPage ==", app.Do("back"));

            app.Do("select Notificações");
            // A data-only push sent while Notificações is open is added to its list, dated "Hoje".
            var listed = app.Do("push {\"data\":{\"execInfo\":\"locat_ocor||9002\",\"title\":\"Reajuste respondido\",\"body\":\"Sua ocorrência foi encerrada\"}}");
            Assert.Contains("Reajuste respondido | Sua ocorrência foi encerrada | Hoje", listed);
            var occurrence = app.Do("select Reajuste respondido");
            Assert.Contains("== OccurrenceDetailsPage ==", occurrence);
            Assert.Contains("9002", occurrence);
        }

        [Fact]
        public void LogsTabListsTheRequestsAndShowsOne()
        {
            app.Login("31415926590", "marcos123");
            var logs = app.Do("tab Logs");
            Assert.Contains("== RequestListPage ==", logs);
            // The port is not fixed, so only the method and host prefix are asserted.
            Assert.Contains("GET: http://127.0.0.1:", logs);
            var details = app.Do("select CheckUserActive");
            Assert.Contains("Detalhes da requisição", details);
            Assert.Contains("CheckUserActive?id_colaborador=13", details);
            Assert.Contains("{\"retorno\":false,\"execucao\":true}", details);
        }
    }
}
