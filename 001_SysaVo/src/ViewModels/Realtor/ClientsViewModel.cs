/*
 * Shows the realtor's clients in pages fetched from ApiRequest.ClientsList, using the filter read
 * from SessionService, and opens the contact, detail and service pages for a client. Init and
 * LoadMoreCommand both go through Load, which appends one page to ClientsList and moves page and
 * hasMore forward; Reload resets that state and loads page 1 again. Load records the filter it
 * used in loadedFilter, and ViewAppeared reloads when the stored filter no longer serialises to
 * the same JSON. This is how an edit made on ClientsFilterPage reaches the list. Selecting a
 * client opens its details and then clears the selection.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The realtor's clients, page by page, filtered by the filter kept in the session. The list
    /// starts again when the filter page changed that filter.
    /// </summary>
    public partial class ClientsViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JArray clientsList = new JArray();

        [ObservableProperty]
        private JObject selectedClient;

        [ObservableProperty]
        private int total = 0;

        public Command LoadMoreCommand { get; }
        public Command FilterCommand { get; }
        public Command EmailCommand { get; }
        public Command CallPhone1Command { get; }
        public Command CallPhone2Command { get; }
        public Command CallHomeCommand { get; }
        public Command CallCell1Command { get; }
        public Command CallCell2Command { get; }
        public Command WhatsApp1Command { get; }
        public Command WhatsApp2Command { get; }
        public Command ChatAttendenceCommand { get; }
        public Command OpenClientServiceCommand { get; }
        public Command CreateClientServiceCommand { get; }

        /// <summary>
        /// Page number of the next request; the server counts pages from 1.
        /// </summary>
        private int page = 1;
        /// <summary>
        /// Cleared when a request returns nothing, when a page comes back empty or when the list
        /// holds Total clients; from then on Load does nothing until Reload sets it again.
        /// </summary>
        private bool hasMore = true;

        /// <summary>
        /// The filter the list was loaded with, as JSON, to see on return whether it changed.
        /// </summary>
        private string loadedFilter;

        public ClientsViewModel()
        {
            LoadMoreCommand = new Command(Load);
            FilterCommand = new Command(Filter);
            EmailCommand = new Command<JObject>(Email);
            // A missing field interpolates to an empty string, so the call then gets "".
            CallPhone1Command = new Command<JObject>(client => ContactService.Call($"{client["fone"]}"));
            CallPhone2Command = new Command<JObject>(client => ContactService.Call($"{client["fone_2"]}"));
            CallHomeCommand = new Command<JObject>(client => ContactService.Call($"{client["fone_residencial"]}"));
            CallCell1Command = new Command<JObject>(client => ContactService.Call($"{client["celular"]}"));
            CallCell2Command = new Command<JObject>(client => ContactService.Call($"{client["celular_2"]}"));
            WhatsApp1Command = new Command<JObject>(client => WhatsApp($"{client["celular"]}"));
            WhatsApp2Command = new Command<JObject>(client => WhatsApp($"{client["celular_2"]}"));
            // Both commands share OpenService, which accepts either form of a service entry.
            ChatAttendenceCommand = new Command<object>(OpenService);
            OpenClientServiceCommand = new Command<object>(OpenService);
            CreateClientServiceCommand = new Command<JObject>(CreateClientService);
        }

        public override void Init()
        {
            Load();
        }

        /// <summary>
        /// Does nothing until the first Load has set loadedFilter.
        /// </summary>
        public override async void ViewAppeared()
        {
            // Back from the filter page: a changed filter starts the list again.
            if (loadedFilter == null)
                return;
            var filter = JsonConvert.SerializeObject(await SessionService.GetClientFilter());
            // A running load is left alone; the filter is compared again on the next appearance.
            if (filter != loadedFilter && !IsBusy)
                Reload();
        }

        public override void Reload()
        {
            page = 1;
            hasMore = true;
            Total = 0;
            // A new array replaces the old one rather than being emptied, so the binding sees a
            // new ClientsList.
            ClientsList = new JArray();
            Load();
        }

        partial void OnSelectedClientChanged(JObject value)
        {
            if (value != null)
                OpenClient(value);
        }

        private async void Load()
        {
            // Skips while IsBusy is set or after the last page.
            if (IsBusy || !hasMore)
                return;

            await RunTaskAsync(async () =>
            {
                var filter = await SessionService.GetClientFilter();
                // Recorded before the request, so a failed load still counts as loaded with this
                // filter, and ViewAppeared will not retry it unless the filter changes.
                loadedFilter = JsonConvert.SerializeObject(filter);

                JObject result = await ApiRequest.ClientsList(User, page, filter);

                if (result == null)
                {
                    hasMore = false;
                    return;
                }

                // A missing "total" counts as 0.
                Total = Convert.ToInt32(result["total"] ?? 0);
                var clients = result["clientes"] as JArray ?? new JArray();

                foreach (JToken client in clients)
                {
                    // Fills an empty "local" from city and state, so "Campinas" and "SP" give
                    // "Campinas/SP".
                    if (!client["local"].GetVisibility() && client["cidade"].GetVisibility())
                        client["local"] = $"{client["cidade"]}/{client["estado"]}";
                    // Each field ending in an underscore holds the GetVisibility result for the
                    // field of the same name without it.
                    client["tratamento_"] = client["tratamento"].GetVisibility();
                    client["foto_interna_"] = client["foto_interna"].GetVisibility();
                    client["email_"] = client["email"].GetVisibility();
                    client["fone_"] = client["fone"].GetVisibility();
                    client["fone_2_"] = client["fone_2"].GetVisibility();
                    client["fone_residencial_"] = client["fone_residencial"].GetVisibility();
                    client["celular_"] = client["celular"].GetVisibility();
                    client["celular_2_"] = client["celular_2"].GetVisibility();
                    // True only when "ordem_atendimento" is a non-empty array.
                    client["ordem_atendimento_"] = client["ordem_atendimento"] is JArray services && services.Count > 0;
                    ClientsList.Add(client);
                }

                page++;
                // With Total 45 and 20 clients a page, loading stops after page 3 (20, 40, then
                // 45, which is not below 45); an empty page stops it at once even if Total is
                // larger.
                hasMore = clients.Count > 0 && ClientsList.Count < Total;
            });
        }

        private async void Filter()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new ClientsFilterPage());
            });
        }

        private async void OpenClient(JObject client)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new ClientsDetailsPage(client));
            });
            // Clearing the selection lets the same client be opened again.
            SelectedClient = null;
        }

        /// <summary>
        /// An entry of the client's "ordem_atendimento" is the service order's id, or an object
        /// holding it.
        /// </summary>
        private async void OpenService(object service)
        {
            if (service == null)
                return;
            // A JObject entry gives its "id" token, and any other value, such as 17, is wrapped as
            // a token; either becomes the "id" of the object passed to RealtorServiceDetailsPage.
            var id = service is JObject order ? order["id"] : JToken.FromObject(service);
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(new JObject { { "id", id } }));
            });
        }

        private async void CreateClientService(JObject client)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new CreateServicePage(client));
            });
        }

        private void Email(JObject client)
        {
            // The name comes from User["nome"]; if it is missing, that part of the message is
            // blank.
            var msg = $"Olá, meu nome é {User["nome"]}";
            ContactService.Email($"{client["email"]}", "Contato", msg);
        }

        private void WhatsApp(string phone)
        {
            var msg = $"Olá, sou {User["nome"]}, da {ApiMap.Name}";
            ContactService.WhatsApp(phone, msg);
        }
    }
}
