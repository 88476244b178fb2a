/*
 * Shows a paged list of customer services fetched through ApiRequest.CustomerServiceList, 15 items
 * per request, and appends each page to a RangeObservableCollection. The list restarts from the
 * first item on pull-to-refresh, on an "UpdateServiceList" message, or when the filter dialog
 * sends back a ServiceListFilter. Each returned JObject is given extra display keys before it is
 * added. Selecting an item opens its details page and clears the selection. The options dialog
 * reports its choice through the PopupResultId query property, and that choice decides which page
 * to push.
 */
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.ViewModels;
using SysaVo.Views;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SysaVo.ViewModels.Realtor
{
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), nameof(PopupSender))]
    public partial class ServiceListViewModel : BaseViewModel
    {
        public Command ShowCalendarCommand { get; }
        public Command OptionsCommand { get; }
        public Command FilterCommand { get; }
        /// <summary>
        /// Load-more calls Init directly; Init's guard stops requests while busy or once every item
        /// is loaded.
        /// </summary>
        public Command LoadMoreCommand { get; }

        [ObservableProperty]
        private RangeObservableCollection<JObject> customerServiceList = new();

        [ObservableProperty]
        private JObject selectedCustomerService;

        [ObservableProperty]
        private int totalItems;

        [ObservableProperty]
        private int popupId;

        [ObservableProperty]
        private string popupSender;

        /// <summary>
        /// Despite the name, this is an item offset: it grows by requestsPerPage after each
        /// successful load and is compared with TotalItems.
        /// </summary>
        private int page = 0;
        private readonly int requestsPerPage = 15;
        /// <summary>
        /// Null until the filter dialog returns one; it is passed to the API on every request and
        /// kept across reloads.
        /// </summary>
        private ServiceListFilter ServiceListFilter;
        public ServiceListViewModel()
        {
            ShowCalendarCommand = new Command(ShowCalendar);
            OptionsCommand = new Command(Options);
            FilterCommand = new Command(Filter);
            LoadMoreCommand = new Command(Init);

            RefreshCommand = new Command(Refresh);

            // Any sender can post "UpdateServiceList" to force a reload from the first item.
            MessagingCenter.Subscribe<object>(this, "UpdateServiceList", (sender) =>
            {
                Reload();
            });

            SessionService.SetListCalendar("list");
        }

        private void Refresh()
        {
            // Setting IsRefreshing before Reload makes Init skip its busy and end-of-list guard,
            // so a refresh always issues a request.
            IsRefreshing = true;
            Reload();
        }

        /// <summary>Reads the list again from its first item.</summary>
        private void Reload()
        {
            // Resets the offset and replaces the collection so the bound list empties. TotalItems
            // keeps its old value until the next response arrives.
            page = 0;
            CustomerServiceList = new RangeObservableCollection<JObject>();
            Init();
        }

        public override async void Init()
        {
            // The page > 0 check lets the first request through even while TotalItems is still 0
            // from construction.
            if (!IsRefreshing && (IsBusy || (page > 0 && page >= TotalItems)))
            {
                return;
            }
            
            // During a pull-to-refresh, IsBusy stays false and only IsRefreshing stays raised.
            IsBusy = !IsRefreshing;            
            
            try
            {
                var apiResult = await ApiRequest.CustomerServiceList(User, page, requestsPerPage, ServiceListFilter);
                if (apiResult != null)
                {
                    // Total item count reported by the server; the guard above compares the offset
                    // against it.
                    TotalItems = apiResult.Value<int>("total");
                    var customerServices = new List<JObject>();

                    JArray customerServiceList = JArray.Parse(apiResult["atendimentos"].ToString());

                    foreach (JObject item in customerServiceList)
                    {
                        item["valor"] = JObjectHelper.DecimalFormat(item["valor"]);
                        item["tipo_lve"] = "";
                        // Maps the codes "L", "V" and "E" to display labels; any other code leaves
                        // tipo_lve as the empty string set just above.
                        item["tipo_lve"] = item["locacao_venda"].ToString() == "L" ? "Locação" : item["tipo_lve"];
                        item["tipo_lve"] = item["locacao_venda"].ToString() == "V" ? "Comprar" : item["tipo_lve"];
                        item["tipo_lve"] = item["locacao_venda"].ToString() == "E" ? "Empreendimento" : item["tipo_lve"];

                        if (JObjectHelper.GetVisibility(item["cliente_nome"]))
                        {
                            // Keeps only the text before the first space of the client name, and
                            // only when GetVisibility accepts the name.
                            item["cliente_pnome"] = item["cliente_nome"].ToString().Split(' ')[0];
                        }

                        // Keys ending in "_" hold GetVisibilityFilterZero results for the raw
                        // counts, which are left unchanged.
                        item["dormitorios_"] = JObjectHelper.GetVisibilityFilterZero(item["dormitorios"]);
                        item["garagens_"] = JObjectHelper.GetVisibilityFilterZero(item["garagens"]);

                        customerServices.Add(item);
                    }

                    CustomerServiceList.AddRange(customerServices);
                    // Example: with TotalItems 40, requests go out at offsets 0, 15 and 30; the
                    // offset then becomes 45, which is at least 40, so further load-more calls
                    // return early.
                    page += requestsPerPage;
                }
            } catch { }

            // Reached both after success and after an exception caught above, so the flags are
            // cleared either way and later loads are not blocked.
            IsBusy = false;
            IsRefreshing = false;
        }

        private async void ShowCalendar()
        {
            await RunNavTaskAsync(async () =>
            {
                IsBusy = true;
                await Shell.Current.GoToAsync("../ServiceCalendarPage");
                IsBusy = false;
            });
        }

        private async void Options()
        {
            await RunNavTaskAsync(async () =>
            {
                // The dialog's result reaches this view model through the PopupResultId query
                // property (PopupId), which the Disappearing handler reads.
                var modalPage = new CustomDialogNavigation((int)DialogListParam.ActionOptions, ProfilesEnum.Fiador);
                modalPage.Disappearing += async (object sender, EventArgs args) => 
                {
                    // PopupId is read after a 20 ms delay: 0 pushes CreateServicePage, 1 pushes
                    // NewSchedulePage, and any other value pushes nothing.
                    await Task.Delay(20);
                    switch (PopupId)
                    {
                        case 0:
                            await Shell.Current.Navigation.PushAsync(new CreateServicePage());
                            break;
                        case 1:
                            await Shell.Current.Navigation.PushAsync(new NewSchedulePage());
                            break;
                    }
                };
                await Application.Current.MainPage.Navigation.PushModalAsync(modalPage);
            });
        }

        private async void Filter()
        {
            await RunNavTaskAsync(async () =>
            {
                // One-shot subscription: it removes itself after the first message, so each
                // opening of the dialog subscribes again. A null filter leaves the current filter
                // and list unchanged.
                MessagingCenter.Subscribe<ServiceListFilter>(this, "ServiceListFilter", (sender) =>
                {
                    if (sender != null)
                    {
                        ServiceListFilter = sender;
                        page = 0;
                        CustomerServiceList = new RangeObservableCollection<JObject>();
                        Init();
                    }
                    MessagingCenter.Unsubscribe<ServiceListFilter>(this, "ServiceListFilter");
                }, null);
                // The current filter is handed to the dialog so it opens with the values already
                // in use.
                await Shell.Current.Navigation.PushModalAsync(new ServiceFilterListPage(ServiceListFilter));
            });
        }


        private async void ServiceDetails()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(SelectedCustomerService));
                // Clearing the selection lets the same item be tapped again; the null check in
                // OnSelectedCustomerServiceChanged stops this reset from navigating.
                SelectedCustomerService = null;
            });
        }

        partial void OnSelectedCustomerServiceChanged(JObject value)
        {
            if(value != null)
            {
                ServiceDetails();
            }
        }
    }
}
