/*
 * Drives a month calendar of a realtor's services, department items, schedules and pre-services,
 * with a list of the items for the selected day. Init asks the API for everything between
 * StartDate and EndDate under the current filter, and ConfigureList tags each item with its kind,
 * adds display fields, keeps it in monthSchedulesList and adds one day marker to CalendarEvents.
 * ChangeDate then copies the items whose date matches SelectedDate into CustomerServiceList
 * without calling the API again. Month changes, the filter page, pull-to-refresh and the
 * "UpdateServiceCalendar" message all reload through Init with isChangingMonth set, so the new
 * events are pushed to the calendar view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Dialog;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    // Atribuindo valor para a QueryProperty que vem
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    [QueryProperty(nameof(PopupSender), "PopupSender")]
    public partial class ServiceCalendarViewModel : BaseViewModel
    {
        /// <summary>
        /// Every item loaded for the current date range; ChangeDate filters this in memory instead
        /// of calling the API per day.
        /// </summary>
        private List<JObject> monthSchedulesList;

        /// <summary>
        /// The items shown for SelectedDate; refilled in one batch by ChangeDate.
        /// </summary>
        [ObservableProperty]
        private RangeObservableCollection<JObject> customerServiceList;
        private DateTime _selectedDate;
        private JObject _selectedCustomerService;

        [ObservableProperty]
        private int popupId;

        [ObservableProperty]
        private string popupSender;

        [ObservableProperty]
        private bool isLoaded;
        /// <summary>
        /// Set before a reload that must republish CalendarEvents; Init clears it when done.
        /// </summary>
        private bool isChangingMonth;

        /// <summary>
        /// Current filter; replaced when the filter page sends a new one and passed on every API
        /// call.
        /// </summary>
        private ServiceCalendarFilter ServiceCalendarFilter;

        /// <summary>
        /// Range sent to the API; wider than the month so days of neighbouring months shown in the
        /// grid also get markers.
        /// </summary>
        private DateTime StartDate;
        private DateTime EndDate;


        /// <summary>
        /// A new pt-BR culture object is built on every read.
        /// </summary>
        public CultureInfo Culture => new CultureInfo("pt-BR");
        public CalendarEventCollection CalendarEvents { get; set; }
        public DateTime SelectedDate {
            get => _selectedDate;
            set
            {
                SetProperty(ref _selectedDate, value);
                // Before the first load nothing happens; when busy or refreshing the day list is
                // refiltered at once, otherwise the setter only raises IsRefreshing.
                if (IsLoaded) { if (IsRefreshing || IsBusy) { ChangeDate(); } else { IsRefreshing = true; } }
            }
        }
        public JObject SelectedCustomerService {
            get => _selectedCustomerService;
            set
            {
                SetProperty(ref _selectedCustomerService, value);
                // Selecting an item opens it; ServiceDetails later resets the selection to null,
                // which passes this check without opening anything, so the same item can be tapped
                // again.
                if (value != null) { ServiceDetails(); }
            }
        }

        public Command ShowListCommand { get; }
        public Command OptionsCommand { get; }
        public Command FilterCommand { get; }

        public ServiceCalendarViewModel()
        {
            CustomerServiceList = new RangeObservableCollection<JObject>();
            CalendarEvents = new CalendarEventCollection();
            ServiceCalendarFilter = new ServiceCalendarFilter();

            // The first load covers the current month with the same margins as MonthChanged.
            var today = DateTime.Today;
            _selectedDate = today;
            StartDate = new DateTime(today.Year, today.Month, 1).AddDays(-10);
            // Day 28 plus 12 lands 12 days after the 28th: the 9th of the next month for a 31-day
            // month, the 10th for a 30-day month.
            EndDate = new DateTime(today.Year, today.Month, 28).AddDays(12);

            ShowListCommand = new Command(ShowList);
            OptionsCommand = new Command(Options);
            FilterCommand = new Command(Filter);
            RefreshCommand = new Command(Refresh);

            // Fired after a schedule is deleted or finished from its details screen.
            MessagingCenter.Subscribe<object>(this, "UpdateServiceCalendar", UpdateCalendar);

            SessionService.SetListCalendar("calendar");
        }

        /// <summary>
        /// Uses the app's "Primary" resource when it exists and is a Color, otherwise Color.Accent;
        /// every event marker gets this same color.
        /// </summary>
        private static Color PrimaryColor =>
            Application.Current != null && Application.Current.Resources.TryGetValue("Primary", out var color) && color is Color c ? c : Color.Accent;

        private void Refresh()
        {
            // Ignored before the first load finishes or while a load is running.
            if (!IsLoaded || IsBusy) { return; }
            isChangingMonth = true;
            Init();
        }

        public async override void Init()
        {
            // A pull-to-refresh already shows its own indicator, so the busy indicator is used
            // only when not refreshing.
            IsBusy = !IsRefreshing;

            try
            {
                var serviceSchedule = await ApiRequest.CustomerServiceCalendarList(User, StartDate, EndDate, ServiceCalendarFilter);
                if (serviceSchedule != null)
                {
                    // Objeto salvo temporariamente em memoria
                    monthSchedulesList = new List<JObject>();

                    // Each of the four arrays is parsed again from its text, so ConfigureList
                    // edits fresh tokens rather than the response object.
                    var servicesList = JArray.Parse(serviceSchedule["atendimento"].ToString());
                    var departmentList = JArray.Parse(serviceSchedule["departamento"].ToString());
                    var schedulesList = JArray.Parse(serviceSchedule["agenda"].ToString());
                    var preServiceList = JArray.Parse(serviceSchedule["pre_aten"].ToString());

                    // Configurando o JArray ja convertendo para os dados da tela
                    var events = ConfigureList(servicesList, departmentList, schedulesList, preServiceList);
                    // Assigning this property raises no change notification by itself, hence the
                    // explicit notification that follows.
                    CalendarEvents = events;

                    // Atualizando o CalendarEvents
                    if (!IsLoaded || isChangingMonth)
                    {
                        // A reload that keeps the same month can skip this, since ChangeDate
                        // raises the same notification anyway.
                        OnPropertyChanged(nameof(CalendarEvents));
                    }

                    // Carregar o atendimentos para o dia desejado
                    ChangeDate();
                }
            }
            catch { }

            // These flags are reset even after a null response or a swallowed exception, so the
            // screen is never left busy.
            IsBusy = false;
            IsRefreshing = false;
            IsLoaded = true;
            isChangingMonth = false;
        }

        /// <summary>
        /// The five boolean flags on each item record its kind: services set only atendimento_,
        /// departments set depagenda_ and departamento_, schedules set depagenda_ and agenda_,
        /// pre-services set only preatendimento_. ServiceDetails routes on these flags. Items are
        /// appended to monthSchedulesList in that order, so each day's list shows services first
        /// and pre-services last.
        /// </summary>
        private CalendarEventCollection ConfigureList(JArray servicesList, JArray departmentList, JArray schedulesList, JArray preServiceList)
        {
            // Lista de eventos do calendario
            var events = new CalendarEventCollection();

            foreach (var serviceN in servicesList)
            {
                // Propriedades de cada card
                serviceN["atendimento_"] = true;
                serviceN["depagenda_"] = false;
                serviceN["departamento_"] = false;
                serviceN["agenda_"] = false;
                serviceN["preatendimento_"] = false;

                // Valor formatado e visivel caso visualizar_dados =  true
                serviceN["valor_"] = true; // padrao
                serviceN["valor"] = JObjectHelper.DecimalFormat(serviceN["valor"]);
                serviceN["tipo_lve"] = "";
                // The three lines map L, V and E to their labels; each keeps the previous value
                // when its code does not match, so any other code leaves an empty label.
                serviceN["tipo_lve"] = serviceN["locacao_venda"].ToString() == "L" ? "Locação" : serviceN["tipo_lve"];
                serviceN["tipo_lve"] = serviceN["locacao_venda"].ToString() == "V" ? "Comprar" : serviceN["tipo_lve"];
                serviceN["tipo_lve"] = serviceN["locacao_venda"].ToString() == "E" ? "Empreendimento" : serviceN["tipo_lve"];

                // Pegando somente o primeiro nome
                if (JObjectHelper.GetVisibility(serviceN["cliente_nome"]))
                {
                    // The first name is the text before the first space; this runs only when
                    // GetVisibility says the full name should be shown.
                    serviceN["cliente_pnome"] = serviceN["cliente_nome"].ToString().Split(' ')[0];
                }

                // Bloqueando valores caso visualizar_dados == false
                if (!serviceN.Value<bool>("visualizar_dados"))
                {
                    // Hides the value when visualizar_dados is false; the formatted value itself
                    // stays on the item.
                    serviceN["valor_"] = false;
                }

                serviceN["foto"] = serviceN["cliente_foto"];
                serviceN["cor"] = serviceN["tempe_cor"];
                // Services carry date and time in separate fields, so they are joined with a space
                // before the time and DateTime are parsed.
                serviceN["data"] = serviceN["proxima_acao_data"] + " " + serviceN["proxima_acao_hora"];
                serviceN["hora"] = JObjectHelper.TimeParser(serviceN["data"]);
                serviceN["datetime"] = JObjectHelper.StringToDateTime(serviceN["data"]);

                // Start and end are both the date part only, so the event just marks the day in
                // the calendar.
                events.Add(new CalendarInlineEvent
                {
                    StartTime = ((DateTime)serviceN["datetime"]).Date,
                    EndTime = ((DateTime)serviceN["datetime"]).Date,
                    Color = PrimaryColor,
                });

                Console.WriteLine(serviceN.ToString());
                // Salvando o total de agendamentos em memoria
                monthSchedulesList.Add((JObject)serviceN);
            }

            foreach (var departmentN in departmentList)
            {
                // Propriedades de cada card
                departmentN["atendimento_"] = false;
                // Departments and schedules share depagenda_ and both take their date from
                // data_mao.
                departmentN["depagenda_"] = true;
                departmentN["departamento_"] = true;
                departmentN["agenda_"] = false;
                departmentN["preatendimento_"] = false;

                departmentN["data"] = departmentN["data_mao"];
                departmentN["hora"] = JObjectHelper.TimeParser(departmentN["data"]);
                departmentN["datetime"] = JObjectHelper.StringToDateTime(departmentN["data"]);

                events.Add(new CalendarInlineEvent
                {
                    StartTime = ((DateTime)departmentN["datetime"]).Date,
                    EndTime = ((DateTime)departmentN["datetime"]).Date,
                    Color = PrimaryColor,
                });
                monthSchedulesList.Add((JObject)departmentN);
            }

            foreach (var schedulesN in schedulesList)
            {
                // Propriedades de cada card
                schedulesN["atendimento_"] = false;
                schedulesN["depagenda_"] = true;
                schedulesN["departamento_"] = false;
                schedulesN["agenda_"] = true;
                schedulesN["preatendimento_"] = false;

                schedulesN["data"] = schedulesN["data_mao"];
                schedulesN["hora"] = JObjectHelper.TimeParser(schedulesN["data"]);
                schedulesN["datetime"] = JObjectHelper.StringToDateTime(schedulesN["data"]);

                events.Add(new CalendarInlineEvent
                {
                    StartTime = ((DateTime)schedulesN["datetime"]).Date,
                    EndTime = ((DateTime)schedulesN["datetime"]).Date,
                    Color = PrimaryColor,
                });

                monthSchedulesList.Add((JObject)schedulesN);
            }

            foreach (var preServiceN in preServiceList)
            {
                // Propriedades de cada card
                preServiceN["atendimento_"] = false;
                preServiceN["depagenda_"] = false;
                preServiceN["departamento_"] = false;
                preServiceN["agenda_"] = false;
                preServiceN["preatendimento_"] = true;

                preServiceN["foto"] = preServiceN["foto_cliente"];
                // Pre-services get a fixed color instead of a field from the response.
                preServiceN["cor"] = "BB19E6";
                // Only a flag_pendente of "1" counts as pending; any other value shows as
                // finished.
                preServiceN["status"] = preServiceN["flag_pendente"].ToString() == "1" ? "Pendente" : "Finalizado";
                preServiceN["data"] = preServiceN["data_now"];
                preServiceN["hora"] = JObjectHelper.TimeParser(preServiceN["data"]);
                preServiceN["datetime"] = JObjectHelper.StringToDateTime(preServiceN["data"]);

                events.Add(new CalendarInlineEvent
                {
                    StartTime = ((DateTime)preServiceN["datetime"]).Date,
                    EndTime = ((DateTime)preServiceN["datetime"]).Date,
                    Color = PrimaryColor,
                });

                monthSchedulesList.Add((JObject)preServiceN);
            }

            return events;
        }

        /// <summary>
        /// The RelayCommand attribute generates the command that the calendar's month change is
        /// bound to.
        /// </summary>
        [RelayCommand]
        private async Task MonthChanged(MonthChangedEventArgs args)
        {
            // Ignores month changes during a load or before the first one.
            if (IsBusy || !IsLoaded) { return; }
            await Task.Delay(200);
            CalendarEvents.Clear();
            // Same margins as the constructor, now around the month being shown; SelectedDate is
            // left as it was.
            StartDate = new DateTime(args.CurrentValue.Year, args.CurrentValue.Month, 1).AddDays(-10);
            EndDate = new DateTime(args.CurrentValue.Year, args.CurrentValue.Month, 28).AddDays(12);
            isChangingMonth = true;
            Init();
        }

        private void ChangeDate()
        {
            try
            {
                // Nothing to filter until the first successful load.
                if (monthSchedulesList == null) { return; }
                CustomerServiceList.Clear();
                var tmpList = new List<JObject>();
                foreach (var mSL in monthSchedulesList)
                {
                    // Compares date parts only, so an item at any hour of the selected day
                    // matches.
                    if (((DateTime)mSL["datetime"]).Date == SelectedDate.Date)
                    {
                        tmpList.Add(mSL);
                    }
                }
                // Added in a single batch rather than one notification per item.
                CustomerServiceList.AddRange(tmpList);
                OnPropertyChanged(nameof(CustomerServiceList));
                OnPropertyChanged("CalendarEvents");
                // Ends a pending pull-to-refresh started by the SelectedDate setter; any failure
                // in this method falls back to a full Refresh.
                IsRefreshing = false;
            }
            catch { Refresh(); }
        }

        private async void ShowList()
        {
            await RunNavTaskAsync(async () =>
            {
                IsBusy = true;
                // Relative route: goes back one level and then to the list page, the list form of
                // this calendar.
                await Shell.Current.GoToAsync("../ServiceListPage");
                IsBusy = false;
            });
        }

        private async void Options()
        {
            await RunNavTaskAsync(async () =>
            {
                // Opens the action picker; its result comes back through the PopupId query
                // property.
                CustomDialogNavigation modalPage = new CustomDialogNavigation((int)DialogListParam.CustomerServiceSchedule, ProfilesEnum.Fiador, true);

                modalPage.Disappearing += async (sender, args) =>
                {
                    await Task.Delay(20);

                    // Read after a short wait once the picker closes: 0 opens a new service, 1 a
                    // new schedule, any other value does nothing.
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
                // Subscribes before opening the filter page so its reply is not missed; a null
                // reply keeps the current filter.
                MessagingCenter.Subscribe<ServiceCalendarFilter>(this, "ServiceCalendarFilter", (ServiceCalendarFilter sender) =>
                {
                    if (sender != null)
                    {
                        ServiceCalendarFilter = sender;
                        isChangingMonth = true;
                        Init();
                    }

                    // Unsubscribes after the first reply, so each opening of the filter page is
                    // handled once.
                    MessagingCenter.Unsubscribe<ServiceCalendarFilter>(this, "ServiceCalendarFilter");
                });

                await Shell.Current.Navigation.PushModalAsync(new ServiceFilterCalendarPage(ServiceCalendarFilter));
            });
        }

        private async void ServiceDetails()
        {
            await RunNavTaskAsync(async () =>
            {
                // Services open as a page; departments and schedules open the details screen as a
                // modal, which that screen's commands close; pre-services open as a page.
                if ((bool)SelectedCustomerService["atendimento_"])
                {
                    await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(SelectedCustomerService));
                }
                else if ((bool)SelectedCustomerService["agenda_"] || (bool)SelectedCustomerService["departamento_"])
                {
                    await Shell.Current.Navigation.PushModalAsync(new ScheduleDetailsPage(SelectedCustomerService));
                }
                else if ((bool)SelectedCustomerService["preatendimento_"])
                {
                    await Shell.Current.Navigation.PushAsync(new PreServiceDetailsPage(SelectedCustomerService));
                }
                // Clears the selection so tapping the same item again triggers the setter.
                SelectedCustomerService = null;
            });
        }

        /// <summary>
        /// Reloads the current range with the current filter and republishes the calendar events.
        /// </summary>
        private void UpdateCalendar(object sender)
        {
            isChangingMonth = true;
            Init();
        }
    }
}
