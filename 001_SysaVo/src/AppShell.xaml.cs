/*
 * Sets up the app's tab shell: the constructor copies the named tabs into static fields so static
 * helpers can show, hide or select them, registers extra routes, and subscribes to three messenger
 * messages. Start and resume messages re-check the stored user and show or hide the Corretor tab.
 * Push-notification messages select a tab and push a detail page built from the notification's
 * ids. Logout messages pop every tab back to its root page. The static fields hold the tabs of the
 * most recently built shell, so SetRealtorItem and SetRequestsItem work only after a shell exists.
 */
using System;
using SysaVo.Services;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Views.Login;
using SysaVo.Views.Occurrence;
using SysaVo.Views.Properties;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommunityToolkit.Mvvm.Messaging;

namespace SysaVo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Controls.CustomShell
    {
        /// <summary>
        /// Shared user record read by the message handlers below; while it is null the start,
        /// resume and push handlers do nothing.
        /// </summary>
        public static JObject User { get; set; }
        public static double BottomSafeArea { get; set; }
        public static double TopSafeArea { get; set; }
        public static double TabBarHeight { get; set; }
        public static double StatusBarHeight { get; set; }
        public static string IpAddress { get; set; }
        public static string Acronym { get; set; }

        public static string OccurrenceLowerText { get; set; }
        public static string OccurrenceText { get; set; }
        public static string OccurrencesLowerText { get; set; }
        public static string OccurrencesText { get; set; }
        /// <summary>
        /// Static copies of the named XAML elements, set in the constructor; each new shell
        /// overwrites them, so they point at the latest shell's tabs.
        /// </summary>
        public static TabBar TabBar;
        public static ShellContent SearchItem;
        public static ShellContent RealtorItem;
        public static ShellContent FavoritesItem;
        public static ShellContent RequestsItem;

        public AppShell()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates the named elements; before that
            // call they are null.
            TabBar = tabBar;
            SearchItem = searchItem;
            RealtorItem = realtorItem;
            FavoritesItem = favoritesItem;
            RequestsItem = requestsItem;

            Routing.RegisterRoute(nameof(LoginPage), typeof(LoginPage));
            Routing.RegisterRoute(nameof(ServiceListPage), typeof(ServiceListPage));
            Routing.RegisterRoute(nameof(ServiceCalendarPage), typeof(ServiceCalendarPage));

            // Registered under string names that differ from the page class names, so navigation
            // to these pages must use these exact strings.
            Routing.RegisterRoute("GuestHomePage", typeof(Views.Home.HomePage));
            Routing.RegisterRoute("GuestNewBuildingPage", typeof(Views.NewBuildings.NewBuildingPage));

            // The messenger holds this shell only weakly; the lambda ignores recipient and calls
            // the instance method directly.
            WeakReferenceMessenger.Default.Register<AppStateMessage>(this, (recipient, message) =>
            {
                CheckActiveUser(message.Value);
            });

            WeakReferenceMessenger.Default.Register<PushNotificationMessage>(this, async (recipient, message) =>
            {
                // The shell of an earlier start of the app stays registered until it is collected;
                // only the shell on screen opens the page.
                if (Shell.Current != this)
                {
                    return;
                }

                // On iOS the page opens only after a 2.5 second wait; other platforms open it at
                // once.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await Task.Delay(2500);
                }

                // A notification opens a page only when a user is stored and
                // JObjectHelper.GetVisibility accepts its id; otherwise it is dropped without
                // navigation.
                if (User != null && JObjectHelper.GetVisibility(User["id"]))
                {
                    OpenPushNotification(message.Value);
                }             
            });

            WeakReferenceMessenger.Default.Register<LogoutMessage>(this, async (recipient, message) =>
            {
                // Each tab's stack is popped in turn, and each pop finishes before the next
                // starts; which tab is selected stays unchanged.
                for (int i = 0; i < TabBar.Items.Count; i++)
                {
                    await TabBar.Items[i].Navigation.PopToRootAsync();
                }
            });
        }

        /// <summary>
        /// Start and Resume run the same active-user check and differ only in the 350 ms wait on
        /// Resume. Any other state, or a null User, leaves the Corretor tab as it is. The method is
        /// async void, so the messenger callback cannot await it.
        /// </summary>
        async void CheckActiveUser(AppStateEnum appState)
        {
            switch (appState)
            {
                case AppStateEnum.Start:
                    if (User is object)
                    {
                        if (await ApiRequest.CheckUserActive(User))
                        {
                            SetRealtorItem(true);
                        }
                        else
                        {
                            SetRealtorItem(false);
                        }
                    }                  
                    break;
                case AppStateEnum.Resume:
                    if (User is object)
                    {
                        await Task.Delay(350);
                        if (await ApiRequest.CheckUserActive(User))
                        {
                            SetRealtorItem(true);
                        }
                        else
                        {
                            SetRealtorItem(false);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Throws NullReferenceException if called before any AppShell has been constructed,
        /// because RealtorItem is still null.
        /// </summary>
        public static void SetRealtorItem(bool active)
        {
            RealtorItem.IsVisible = active;
        }

        /// <summary>
        /// Because it is async void, callers regain control before the visibility is set; the Logs
        /// tab then shows or hides according to what SessionService.GetLogItem returns.
        /// </summary>
        public static async void SetRequestsItem()
        {
            var active = await SessionService.GetLogItem();
            RequestsItem.IsVisible = active;
        }

        /// <summary>
        /// Each case selects a tab, then pushes a new page on Shell.Current's navigation stack with
        /// a JObject of ids converted from pushNotification.Ids; an unknown notification type
        /// matches no case and does nothing. For example, locad_ext_disp with Ids
        /// "10","2","7","3","1" pushes InstallmentsPerContractPage with cod 10, seq 2, dig 7,
        /// num_parcela 3, garantido 1 and the extra argument 1.
        /// </summary>
        async void OpenPushNotification(PushNotification pushNotification)
        {
            // If a case finds too few Ids, or an id that Convert.ToInt32 cannot parse, it throws
            // inside the try; the exception is written to the console and no page is pushed,
            // though the tab may already have been switched.
            try
            {
                switch (pushNotification.NotificationType)
                {
                    case "prop_ocor":
                        // Selects the Menu tab before pushing, so the detail page goes onto that
                        // tab's stack through Shell.Current. SetTabBarItem is not awaited, so its
                        // 350 ms delay does not hold back the push.
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    case "locad_ocor":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    case "benef_ocor":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    case "locat_ocor":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    case "fiad_ocor":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    // Uses the same single-id JObject as the occurrence cases, but opens
                    // ActionsPage.
                    case "prop_ac_visit_imov":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new ActionsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    // Reads five ids in a fixed order: cod, seq, dig, num_parcela, garantido. The
                    // final integer differs between cases and is passed to the page unchanged.
                    case "locad_ext_disp":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(new JObject() { { "cod", Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", Convert.ToInt32(pushNotification.Ids[4]) } }, 1));
                        break;
                    case "benef_cred_alug":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(new JObject() { { "cod", Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", Convert.ToInt32(pushNotification.Ids[4]) } }, 3));
                        break;
                    // Reads only three ids, so a three-entry Ids list is enough for this case.
                    case "locad_imov_alug":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new ContractDetailsPerUnitPage(new JObject() { { "cod", Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", Convert.ToInt32(pushNotification.Ids[2]) } }, 1));
                        break;
                    case "locat_bol_disp":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(new JObject() { { "cod", Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", Convert.ToInt32(pushNotification.Ids[4]) } }, 2));
                        break;
                    case "fiad_bol_disp":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(new JObject() { { "cod", Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", Convert.ToInt32(pushNotification.Ids[4]) } }, 4));
                        break;
                    case "locat_bol_atras":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(new JObject() { { "cod", Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", Convert.ToInt32(pushNotification.Ids[4]) } }, 2));
                        break;
                    case "fiad_bol_atras":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(new JObject() { { "cod", Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", Convert.ToInt32(pushNotification.Ids[4]) } }, 4));
                        break;
                    case "cli_ocor":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    // This is the only case that reads no ids, so it cannot fail on an empty Ids
                    // list.
                    case "captacao":
                        SetTabBarItem("realtor");
                        await Shell.Current.Navigation.PushAsync(new CaptationPage());
                        break;
                    case "oa_leads_abre_corretor":
                        SetTabBarItem("realtor");
                        await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    case "oa_leads_corr":
                        SetTabBarItem("realtor");
                        await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    case "oa_leads_abre_cliente":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new ServiceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    case "oa_leads_release_cliente":
                        SetTabBarItem("menu");
                        await Shell.Current.Navigation.PushAsync(new ServiceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    case "oa_leads_release_corretor":
                        SetTabBarItem("realtor");
                        await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(new JObject() { { "id", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                    // The id goes under the key id_pre_aten rather than id.
                    case "id_pre_aten":
                        SetTabBarItem("realtor");
                        await Shell.Current.Navigation.PushAsync(new PreServiceDetailsPage(new JObject() { { "id_pre_aten", Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;
                }
            }
            catch (Exception ex)
            {                
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Tells only realtor apart from every other value: realtor picks index 1, and anything
        /// else picks the menu position.
        /// </summary>
        async void SetTabBarItem(string item)
        {
            if (item == "realtor")
            {
                // The Corretor tab is made visible before it is selected, since a notification can
                // target it while it is hidden.
                RealtorItem.IsVisible = true;
            }

            // Items holds the hidden tabs too, in the markup's order: Search, Corretor,
            // Favoritos, Menu, Logs. Menu is always second from the end.
            var index = item == "realtor" ? 1 : TabBar.Items.Count - 2;
            // With the five tabs listed above, any non-realtor value gives index 5 - 2 = 3, and
            // realtor gives 1.
            TabBar.CurrentItem = TabBar.Items[index];

            // Callers never await this method, so this delay runs in the background after the tab
            // switch and holds up no one.
            await Task.Delay(350);
        }
    }
}
