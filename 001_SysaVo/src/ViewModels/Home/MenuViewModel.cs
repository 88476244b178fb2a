/*
 * Backs the home menu screen: it builds three menu lists, loads the unread notification count,
 * occurrences and financial pendencies through ApiRequest, and routes menu picks to pages. Init
 * runs inside RunNavTaskAsync. It fetches app data first, whose flags shape the main menu and
 * shell items, then loads occurrences, the second menu, realtor status and pendencies, and ends
 * with a store version check that runs once. Picking an item in any of the three menus sets a
 * SelectedMenuItem property, whose change hook calls NavigateMenu. Payment popups report back
 * through the PopupResultId and PopupSender query keys, which OnPopupSenderChanged pairs with the
 * payment that OpenPendency kept in tempPayment.
 */
using System.Collections.Generic;
using System.CodeDom;
using System.Runtime.ConstrainedExecution;
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.Views.NewBuildings;
using SysaVo.Views.Occurrence;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using SysaVo.Views.Realtor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SysaVo.Views.Dialog;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Views.User;
using SysaVo.Views.Home;
using SysaVo.Views.Properties;
using SysaVo.Views.ConstructionDeveloper;
using SysaVo.Services;

namespace SysaVo.ViewModels.Home
{
	[QueryProperty(nameof(PopupId), "PopupResultId")]
	[QueryProperty(nameof(PopupSender), "PopupSender")]
	public partial class MenuViewModel : BaseViewModel
	{
        [ObservableProperty]
        List<Models.MainMenuItem> mainMenuList;

		/// <summary>
		/// Becomes true in Init only when the main menu list is non-null and has at least one item.
		/// </summary>
		[ObservableProperty]
		bool showMainMenu = false;

		[ObservableProperty]
		List<Models.MainMenuItem> secondMenuList;

		[ObservableProperty]
		List<Models.MainMenuItem> thirdMenuList;
		
		[ObservableProperty]
		Models.MainMenuItem selectedMenuItem;

		[ObservableProperty]
		Models.MainMenuItem selectedMenuItem2;

		[ObservableProperty]
		Models.MainMenuItem selectedMenuItem3;

		/// <summary>
		/// Refilled with a single AddRange after the pendency loop, so the view receives the whole
		/// batch at once.
		/// </summary>
		[ObservableProperty]
		RangeObservableCollection<JObject> financialPendencies = new RangeObservableCollection<JObject>();

		[ObservableProperty]
        bool hasFinancialPendencies = false;

		[ObservableProperty]
		int unreadNotificationsCount = 0;

		/// <summary>
		/// The payment waiting for a choice in CustomDialogPayment. OpenPendency sets it, and
		/// OnPopupSenderChanged uses it and then clears it.
		/// </summary>
		JObject tempPayment;

		/// <summary>
		/// Option index that the popup returns through the PopupResultId query key.
		/// OnPopupSenderChanged treats 0 as the bank slip and 1 as the PIX code.
		/// </summary>
		[ObservableProperty]
		int popupId;

        /// <summary>
        /// Arrives through the PopupSender query key. Its change hook handles the popup result and
        /// then resets the value to empty.
        /// </summary>
        [ObservableProperty]
        string popupSender;

        /// <summary>
        /// Holds at most five occurrence objects, each with a "size" value computed in Init.
        /// </summary>
        [ObservableProperty]
        JArray occurrences;

		[ObservableProperty]
        bool hasOccurrences = false;

        [ObservableProperty]
        string appVersion;
        /// <summary>
        /// The last app data loaded by Init. The version check reads store ids and versions from
        /// it.
        /// </summary>
        JObject appdata;

		/// <summary>
		/// Keeps the store version prompt to one showing per instance, after the first Init that
		/// got app data.
		/// </summary>
		bool updateChecked = false;

		public Command<Models.MainMenuItem> NavigateMenuCommand { get; }

		public Command OpenPendencyCommand { get; }
		
		public Command NavigateOccurrencesCommand { get; }

        public Command OpenOccurrenceCommand { get; }

        public Command EditProfileCommand { get; }

        public Command UpdatedMenuCommand { get; set; }

        /// <summary>
        /// Only the third menu is built here, with every flag true; the main and second menus are
        /// built in Init.
        /// </summary>
        public MenuViewModel()
		{
			// With no user and guest mode off, the constructor returns before anything is created,
			// so the commands and the third menu stay null.
			if (User == null && !GuestMode)
				return;

			// Stays true until Init finishes and clears it.
			IsBusy = true;

			ThirdMenuList = Models.MainMenuItem.LoadList(
					3,
					true,
					true,
					true,
					true,
					true);

			NavigateMenuCommand = new Command<Models.MainMenuItem>(NavigateMenu);

			// The command parameter is the pendency JObject bound from the pendency list.
			OpenPendencyCommand = new Command<JObject>(OpenPendency);
			
            NavigateOccurrencesCommand = new Command(NavigateOccurrences);

            OpenOccurrenceCommand = new Command<JObject>(OpenOccurrence);

            EditProfileCommand = new Command(EditProfile);

            RefreshCommand = new Command(Refresh);

            AppVersion = AppInfo.VersionString;

            // Recounts unread notifications whenever an UpdateUnreadPushNotificationMessage
            // arrives. The logout branch of NavigateMenu removes this registration with
            // UnregisterAll.
            WeakReferenceMessenger.Default.Register<Messages.UpdateUnreadPushNotificationMessage>(this, async (recipient, message) =>
            {
                UnreadNotificationsCount = await Models.PushNotification.GetUnreadCountAsync();
            });
        }

        public override void ViewAppearing()
        {
            // Reloads the user, then raises a change for User so that bindings read it again.
            UpdateUser();
            OnPropertyChanged(nameof(User));
        }

        private void Refresh()
        {
            // Setting IsRefreshing before Init makes Init leave IsBusy false, so only the refresh
            // indicator shows.
            IsRefreshing = true;
            Init();
        }

        public override async void Init()
        {
            await RunNavTaskAsync(async () =>
            {
                // For a first load IsRefreshing is false, so IsBusy becomes true; a
                // pull-to-refresh keeps IsBusy false.
                IsBusy = !IsRefreshing;

                List<JObject> tempPendencies = new List<JObject>();

                try
                {
					AppShell.SetRequestsItem();

                    UnreadNotificationsCount = await Models.PushNotification.GetUnreadCountAsync();

                    // get IP
                    ApiRequest.GetExternalIp();

                    // reload appData
                    appdata = await ApiRequest.GetAppData();

                    // When no app data comes back, the else branch builds the main menu with every
                    // flag true.
                    if (appdata is not null)
                    {
                        // reload menus
                        bool proprietario = appdata["home_nova"].Value<bool>("proprietario");
                        bool locatario = appdata["home_nova"].Value<bool>("locatario");
                        bool beneficiario = appdata["home_nova"].Value<bool>("beneficiario");
                        bool fiador = appdata["home_nova"].Value<bool>("fiador");

                        MainMenuList = Models.MainMenuItem.LoadList(
                            1,
                            proprietario,
                            locatario,
                            beneficiario,
                            fiador,
                            User?["perfis"]?.Value<bool?>("incorporadora") == true);

						// A null list gives false as well, because a null Count compared with 0 is
						// false.
						ShowMainMenu = MainMenuList?.Count > 0 ? true : false;

                        // The map module is read only when GetVisibility accepts the token, and it
                        // toggles both the search and favorites shell items.
                        if (JObjectHelper.GetVisibility(appdata["modulos_ativos"]["mapa"]))
						{
							var mapaVisivel = appdata["modulos_ativos"].Value<bool>("mapa");

							AppShell.SearchItem.IsVisible = mapaVisivel;

							AppShell.FavoritesItem.IsVisible = mapaVisivel;
						}

						// The shell acronym is replaced only when GetVisibility accepts the value.
						if (JObjectHelper.GetVisibility(appdata["obrotra_sigla_sistema"]))
						{
							AppShell.Acronym = appdata["obrotra_sigla_sistema"].ToString();
						}
					}
                    else
                    {
                        MainMenuList = Models.MainMenuItem.LoadList(
                            1,
                            true,
                            true,
                            true,
                            true,
                            true);
                    }

                    // occurrences
                    JObject listOcorrencias = await ApiRequest.ListOccurrence(User, null, 0);

                    if (listOcorrencias != null)
                    {
                        
                        // Capitalizes the first letter of each label; for example "ocorrência"
                        // becomes "Ocorrência". An empty label would throw at index 0 and end the
                        // try block early.
                        AppShell.OccurrenceLowerText = listOcorrencias["ocorrencia_label_singular"].ToString();
                        var aux = AppShell.OccurrenceLowerText[0].ToString().ToUpper();
                        aux += AppShell.OccurrenceLowerText.Substring(1, AppShell.OccurrenceLowerText.Length - 1);
                        AppShell.OccurrenceText = aux;

                        AppShell.OccurrencesLowerText = listOcorrencias["ocorrencia_label_plural"].ToString();
                        aux = AppShell.OccurrencesLowerText[0].ToString().ToUpper();
                        aux += AppShell.OccurrencesLowerText.Substring(1, AppShell.OccurrencesLowerText.Length - 1);
                        AppShell.OccurrencesText = aux;

                        // The parsed copy is used only for the count. The items are taken from
                        // listOcorrencias itself, and the size written into them stays on those
                        // objects.
                        JArray ocorrencias = JArray.Parse(listOcorrencias["ocorrencias"].ToString());

                        if (ocorrencias != null && ocorrencias?.Count > 0)
                        {
                            // Caps the list at five; for example, 8 occurrences keep the first 5
                            // and 3 keep all 3.
                            var maxIndex = ocorrencias?.Count > 5 ? 5 : ocorrencias.Count;
                            JArray novoArray = new JArray();

                            for (int i = 0; i < maxIndex; i++)
                            {
                                if (listOcorrencias["ocorrencias"][i] != null)
                                {
                                    // Width divided by density gives device-independent units. For
                                    // 1080 pixels at density 3 that is 360: a single card gets 328
                                    // and several cards get 304 each.
                                    listOcorrencias["ocorrencias"][i]["size"] = (maxIndex == 1) ? ((DeviceDisplay.MainDisplayInfo.Width) / DeviceDisplay.MainDisplayInfo.Density) - 32 : ((DeviceDisplay.MainDisplayInfo.Width) / DeviceDisplay.MainDisplayInfo.Density) - 56;
                                    novoArray.Add(listOcorrencias["ocorrencias"][i]);
                                }
                            }

                            Occurrences = novoArray;
                        }
                    }

				    // second menu
                    var permissionLockers = false;

                    SecondMenuList = Models.MainMenuItem.LoadList(
					    2,
					    true,
					    true,
					    true,
					    true,
					    permissionLockers);

                    // The realtor shell item is shown or hidden to match the result of
                    // CheckUserActive.
                    if (await ApiRequest.CheckUserActive(User))
                    {
                        AppShell.SetRealtorItem(true);
                    }
                    else
                    {
                        AppShell.SetRealtorItem(false);
                    }

                    // financial
                    var auxPendencies = await ApiRequest.ListFinancialPendencies(User);

                    // Cleared before refilling, so old pendencies disappear even when the new call
                    // returns none.
                    FinancialPendencies?.Clear();

                    if (auxPendencies is not null && auxPendencies?.Count > 0)
                    {
                        foreach (var item in auxPendencies)
                        {
                            // Uses the same width rule as the occurrence cards: the full width
                            // minus 32 for one item, minus 56 when there are several.
                            item["size"] = (auxPendencies.Count == 1) ? ((DeviceDisplay.MainDisplayInfo.Width) / DeviceDisplay.MainDisplayInfo.Density) - 32 : ((DeviceDisplay.MainDisplayInfo.Width) / DeviceDisplay.MainDisplayInfo.Density) - 56;

                            // For example, CtrCod 123, CtrSeq 1 and CtrDV 7 give "123-1-7"; a
                            // missing part leaves an empty segment, as in "123--7".
                            item["contract"] = item["CtrCod"]?.ToString() + "-" + item["CtrSeq"]?.ToString() + "-" + item["CtrDV"]?.ToString();
                        
                            item["endereco_completo"] = JObjectHelper.FullAddress(
                                item["endereco"],
                                item["numero"],
                                item["complemento"],
                                item["unidade"],
                                item["bairro_nome"],
                                item["cidade"],
                                item["estado"],
                                null,
                                null,
                                null,
                                null);

                            await Task.Delay(3);

                            // Each pendency must be a JSON object, or this cast throws and the
                            // loop ends in the catch below.
                            tempPendencies.Add((JObject)item);
                        }

                        FinancialPendencies.AddRange(tempPendencies);
                    }
				}
                catch (Exception ex)
                {
                    // Any failure is only logged. Execution then continues below, so the status
                    // flags and busy indicators are still reset.
                    Console.WriteLine(ex.ToString());
                }

                // Both Has flags are worked out from whatever was loaded before any failure.
                HasFinancialPendencies = FinancialPendencies != null && FinancialPendencies.Count > 0;

				// set main status
				HasOccurrences = Occurrences != null && Occurrences.Count > 0;

                // Sent after every Init, whether the loading succeeded or not.
                WeakReferenceMessenger.Default.Send(new Messages.UpdateMainMenuMessage(true));
                
                IsBusy = false;
                IsRefreshing = false;
                Loaded = true;

                // Raised explicitly because the collection instance stays the same and only its
                // contents changed.
                OnPropertyChanged(nameof(FinancialPendencies));

                if (appdata != null && !updateChecked)
                {
                    string lastVersion = "";
                    string linkUpdate = "";
                    string version = "";

                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        lastVersion = appdata["versao_apple_xamarin"].ToString();

                        var itunes_id = appdata["market_id_apple"].ToString();

                        linkUpdate = "https://apps.apple.com/br/app/id" + itunes_id;

                        version = AppInfo.VersionString;

                    }
                    else if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        lastVersion = appdata["versao_android_xamarin"].ToString();

                        var play_id = appdata["market_id_android"].ToString();

                        linkUpdate = "https://play.google.com/store/apps/details?id=" + play_id;

                        version = AppInfo.VersionString;

                    }

                    // The dots are removed and the rest is read as a number; for example "2.1.0"
                    // gives 210 and "2.0.9" gives 209, so the update prompt appears.
                    int newVersion = Convert.ToInt32(lastVersion.Replace(".", ""));
                    int currentVersion = Convert.ToInt32(version.Replace(".", ""));

                    if (newVersion > currentVersion)
                    {

                        bool answer = await Shell.Current.DisplayAlert(
                            "Nova versão",
                            "Existe uma nova versão do aplicativo.",
                            "Atualizar",
                            "Mais tarde");

                        if (answer)
                        {
                            // The store link is opened only when the user picks "Atualizar".
                            await Launcher.OpenAsync(linkUpdate);
                        }
                    }

                    // Set after the check so later refreshes skip the prompt.
                    updateChecked = true;
                }
            });
		}

        /// <summary>
        /// Maps a menu item Id to a page. Ids 11 and 13 open modally, Id 10 asks to confirm logout,
        /// and any other Id opens nothing but still clears the selections.
        /// </summary>
        private async void NavigateMenu(Models.MainMenuItem item)
        {
			if (item.Id == 0)
			{
				await Shell.Current.Navigation.PushAsync(new SelectConstructionPage());
			}
			else if (item.Id == 1)
			{
				await Shell.Current.Navigation.PushAsync(new MyPropertiesPage(6));
            }
            else if (item.Id == 2)
            {
                await Shell.Current.Navigation.PushAsync(new MyPropertiesPage(1));
            }
            else if (item.Id == 3)
            {
                await Shell.Current.Navigation.PushAsync(new MyPropertiesPage(2));
            }
            else if (item.Id == 4)
            {
                await Shell.Current.Navigation.PushAsync(new TalkPage());
            }
            else if (item.Id == 5)
            {
                await Shell.Current.Navigation.PushAsync(new OccurrencePage(null, 5));
            }
            else if (item.Id == 6)
            {
                await Shell.Current.Navigation.PushAsync(new MyPropertiesPage(4));
            }
            else if (item.Id == 7)
            {
                await Shell.Current.Navigation.PushAsync(new MyPropertiesPage(3));
            }
            else if (item.Id == 8)
            {
                await Shell.Current.Navigation.PushAsync(new NewBuildingPage());
            }
            else if (item.Id == 12)
			{
				await Shell.Current.Navigation.PushAsync(new NotificationPage());
            }
			else if (item.Id == 9)
			{
				await Shell.Current.Navigation.PushAsync(new SettingsUserPage());
            }
			else if (item.Id == 11)
			{
				await Shell.Current.Navigation.PushModalAsync(new SystemInfoPage());
            }
			else if (item.Id == 13)
			{
				await Shell.Current.Navigation.PushModalAsync(new InfoUnitsPages());
            }
            else if (item.Id == 10)
            {
                // The logout steps run only after the user confirms the alert.
                if (await Shell.Current.DisplayAlert("Atenção!", "Tem certeza que deseja sair?", "Sim", "Não"))
                {
                    await RunNavTaskAsync(async () =>
                    {
                        // Listeners hear about the logout and this instance stops receiving
                        // messages before the server logout and the token removal.
                        WeakReferenceMessenger.Default.Send(new Messages.LogoutMessage(true));
                        WeakReferenceMessenger.Default.UnregisterAll(this);

                        ApiRequest.Logout(User);

                        var token = await DependencyService.Get<Services.IFirebaseTokenService>().GetTokenAsync();
                        ApiRequest.RemoveToken(User, token);

                        // Clears every locally stored secure value, so the next launch has no
                        // saved session.
                        SecureStorage.RemoveAll();

                        Loaded = false;

                        // The occurrences and pendencies are dropped in a continuation after
                        // navigation to FirstPage completes.
                        await Shell.Current.GoToAsync("//FirstPage").ContinueWith((arg) => 
                        {
                            Occurrences = null;
                            FinancialPendencies = null;
                        });

                        AppShell.SetRealtorItem(false);
                        AppShell.SetRequestsItem();
                    });
                }
            }

            // Clearing all three selections lets the same item be picked again; the change hooks
            // ignore null, so this does not navigate again.
            SelectedMenuItem = null;
            SelectedMenuItem2 = null;
            SelectedMenuItem3 = null;
        }

        /// <summary>
        /// With neither a PIX code nor regra_senha, the bank slip opens directly. With neither a
        /// slip url nor regra_senha, the PIX code is copied. In every other case a dialog lets the
        /// user choose, and the payment is kept in tempPayment.
        /// </summary>
        private async void OpenPendency(JObject payment)
        {
            await RunNavTaskAsync(async () =>
            {
                try
                {
                    if (!JObjectHelper.GetVisibility(payment["url_pix_copia_cola"]) && !JObjectHelper.GetVisibility(payment["regra_senha"]))
                    {
                        BankSlip(payment);
                        return;
                    }
                    if (!JObjectHelper.GetVisibility(payment["url_boleto"]) && !JObjectHelper.GetVisibility(payment["regra_senha"]))
                    {
                        Pix(payment);
                        return;
                    }

                    tempPayment = payment;
                    // The dialog's choice comes back later through PopupSender and PopupId, which
                    // OnPopupSenderChanged handles.
                    await Shell.Current.Navigation.PushModalAsync(new CustomDialogPayment(payment));
                }
                catch { }
            });
        }

        /// <summary>
        /// The RelayCommand attribute generates an OpenNotificationsCommand property for this
        /// method.
        /// </summary>
        [RelayCommand]
        private async Task OpenNotifications()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new NotificationPage());
            });
        }

        /// <summary>
        /// Opens the slip url externally. Any error from reading the url or launching it is
        /// swallowed.
        /// </summary>
        private async void BankSlip(JObject payment)
        {
            try
            {
                await Launcher.OpenAsync(payment["url_boleto"].ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the PIX code to the clipboard, then confirms with a toast shown for 3000 ms.
        /// </summary>
        private async void Pix(JObject payment)
        {
            await Clipboard.SetTextAsync(payment["url_pix_copia_cola"].ToString());
            await Shell.Current.DisplayToastAsync("Código PIX copiado", 3000);
        }

        private async void NavigateOccurrences()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new OccurrencePage(null, 5));
            });
        }

        private async void OpenOccurrence(JObject occurrence)
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(occurrence));
            });
        }

        private async void EditProfile()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new SettingsUserPage());
            });
        }

        /// <summary>
        /// Each of the three generated change hooks forwards a non-null pick to NavigateMenu.
        /// </summary>
        partial void OnSelectedMenuItemChanged(Models.MainMenuItem value)
        {
            if (value is not null)
            {
                NavigateMenu(value);
            }
        }

        partial void OnSelectedMenuItem2Changed(Models.MainMenuItem value)
        {
            if (value is not null)
            {
                NavigateMenu(value);
            }
        }

        partial void OnSelectedMenuItem3Changed(Models.MainMenuItem value)
        {
            if (value is not null)
            {
                NavigateMenu(value);
            }
        }

        /// <summary>
        /// Runs when a popup reports back. It acts only on a non-empty sender and then resets the
        /// sender.
        /// </summary>
        partial void OnPopupSenderChanged(string value)
        {
			if (!string.IsNullOrEmpty(value))
            {
				// When parsing fails, result keeps the enum's default value.
				Enum.TryParse(value, out Models.DialogListParam result);

				switch (result)
				{
					// A result is acted on only while a payment is still pending.
					case Models.DialogListParam.BankSlipPix when tempPayment != null:
                        switch (PopupId)
                        {
                            case 0:
                                BankSlip(tempPayment);
                                break;

                            case 1:
                                Pix(tempPayment);
                                break;
                        }

                        // Cleared so that a later popup result cannot reuse this payment.
                        tempPayment = null;
                        break;
				}

				// Resetting to empty lets the same sender value trigger this hook again. The reset
				// re-enters the hook, but the empty check skips it.
				PopupSender = string.Empty;
			}
        }
    }
}
