/*
 * Shows the user's stored push notifications and opens one when it is selected. Init loads the
 * list and subscribes to UpdatePushNotificationMessage so that each message reloads it. Selecting
 * an item marks it read, saves it, announces the unread change and then either shows its text in
 * an alert or pushes the detail page named by its NotificationType. The page's arguments come from
 * the notification's Ids, converted to integers.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Views.Occurrence;
using SysaVo.Views.Properties;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Home
{
    public partial class NotificationViewModel : BaseViewModel
    {
        [ObservableProperty]
        private List<PushNotification> notifications;

        [ObservableProperty]
        private bool hasNotification;

        [ObservableProperty]
        private PushNotification selectedPushNotification;

        public NotificationViewModel()
        {
        }

        /// <summary>
        /// The list is loaded once here, and after that only on each UpdatePushNotificationMessage
        /// or a Refresh command. The handler ignores its recipient and message arguments.
        /// </summary>
        public override void Init()
        {
            GetNotificationList();
            WeakReferenceMessenger.Default.Register<UpdatePushNotificationMessage>(this, (r, m) =>
            {
                GetNotificationList();
            });
        }

        private async void GetNotificationList()
        {
            Notifications = await PushNotification.GetUserItemsAsync();
            // A null list makes the lifted comparison false, so HasNotification is false for both
            // null and empty lists.
            HasNotification = Notifications?.Count > 0;
        }

        /// <summary>
        /// Resetting SelectedPushNotification to null calls this method again with null, and that
        /// call returns at once. Clearing the selection lets the same item be tapped again.
        /// </summary>
        partial void OnSelectedPushNotificationChanged(PushNotification value)
        {
            if (value is null)
            {
                return;
            }

            OpenNotification(value);
            SelectedPushNotification = null;
        }

        [RelayCommand]
        private async void OpenNotification(PushNotification pushNotification)
        {
            // The read flag is saved before any navigation, so the item stays read even if its
            // page later fails to open.
            pushNotification.Read = true;
            await PushNotification.SaveItemAsync(pushNotification);
            WeakReferenceMessenger.Default.Send(new UpdateUnreadPushNotificationMessage(true));

            if (pushNotification.HasExecInfo)
            {
                // Ids are rebuilt only when they are missing. The first "||"-separated segment of
                // ExecInfo is skipped and each later segment is appended with a trailing comma.
                // For example, "x||12||3" gives IdsString "12,3,".
                if (pushNotification.Ids == null || pushNotification.Ids.Length == 0)
                {
                    var idParts = pushNotification.ExecInfo.Split("||");
                    pushNotification.IdsString = "";
                    for (int i = 1; i < idParts.Length; i++)
                    {
                        pushNotification.IdsString += idParts[i] + ",";
                    }

                    await PushNotification.SaveItemAsync(pushNotification);
                }

                OpenPushNotification(pushNotification);
            }
            else
            {
                // Notifications without exec info open nothing; the title and body are shown in an
                // alert with a single "Fechar" button.
                await Shell.Current.DisplayAlert(pushNotification.Title, pushNotification.Body, "Fechar");
            }

            pushNotification = null;
        }

        [RelayCommand]
        private void Refresh()
        {
            // GetNotificationList is not awaited, so the refresh indicator is cleared right away
            // while the reload finishes in the background.
            GetNotificationList();
            IsRefreshing = false;
        }

        private async void OpenPushNotification(PushNotification pushNotification)
        {
            try
            {
                // The type string selects the page. A type with no matching case does nothing. A
                // missing Ids entry or a non-numeric id throws inside the try, so the exception is
                // written to the console and no page opens.
                switch (pushNotification.NotificationType)
                {
                    // These occurrence types and "cli_ocor" all push OccurrenceDetailsPage with
                    // the first id under the "id" key.
                    case "prop_ocor":
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));
                        break;

                    case "locad_ocor":
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    case "benef_ocor":
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    case "locat_ocor":
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    case "fiad_ocor":
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    // This case pushes ActionsPage with Ids[0] under "id", so at least one id is
                    // needed.
                    case "prop_ac_visit_imov":
                        await Shell.Current.Navigation.PushAsync(new ActionsPage(new JObject { { "id",System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    // Installment cases need at least five ids, mapped in order to cod, seq, dig,
                    // num_parcela and garantido. The pages differ only in the integer passed
                    // second: 1 here, 3 for "benef_cred_alug", 2 for both "locat_" cases and 4 for
                    // both "fiad_" cases.
                    case "locad_ext_disp":
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(
                            new JObject { { "cod", System.Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", System.Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", System.Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", System.Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", System.Convert.ToInt32(pushNotification.Ids[4]) } },
                            1));

                        break;

                    case "benef_cred_alug":
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(
                            new JObject { { "cod", System.Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", System.Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", System.Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", System.Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", System.Convert.ToInt32(pushNotification.Ids[4]) } },
                            3));

                        break;

                    // This case needs only the first three ids (cod, seq, dig) and passes 1 to
                    // ContractDetailsPerUnitPage.
                    case "locad_imov_alug":
                        await Shell.Current.Navigation.PushAsync(new ContractDetailsPerUnitPage(
                            new JObject { { "cod", System.Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", System.Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", System.Convert.ToInt32(pushNotification.Ids[2]) } }, 
                            1));

                        break;

                    case "locat_bol_disp":
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(
                            new JObject { { "cod", System.Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", System.Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", System.Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", System.Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", System.Convert.ToInt32(pushNotification.Ids[4]) } },
                            2));

                        break;

                    case "fiad_bol_disp":
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(
                            new JObject { { "cod", System.Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", System.Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", System.Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", System.Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", System.Convert.ToInt32(pushNotification.Ids[4]) } },
                            4));

                        break;

                    case "locat_bol_atras":
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(
                            new JObject { { "cod", System.Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", System.Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", System.Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", System.Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", System.Convert.ToInt32(pushNotification.Ids[4]) } },
                            2));

                        break;

                    case "fiad_bol_atras":
                        await Shell.Current.Navigation.PushAsync(new InstallmentsPerContractPage(
                            new JObject { { "cod", System.Convert.ToInt32(pushNotification.Ids[0]) }, { "seq", System.Convert.ToInt32(pushNotification.Ids[1]) }, { "dig", System.Convert.ToInt32(pushNotification.Ids[2]) }, { "num_parcela", System.Convert.ToInt32(pushNotification.Ids[3]) }, { "garantido", System.Convert.ToInt32(pushNotification.Ids[4]) } },
                            4));

                        break;

                    case "cli_ocor":
                        await Shell.Current.Navigation.PushAsync(new OccurrenceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    // This is the only case that reads no ids, so it opens even when Ids is empty.
                    case "captacao":
                        await Shell.Current.Navigation.PushAsync(new CaptationPage());

                        break;

                    // Three lead types open RealtorServiceDetailsPage and two open
                    // ServiceDetailsPage, each with Ids[0] under "id".
                    case "oa_leads_abre_corretor":
                        await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    case "oa_leads_corr":
                        await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    case "oa_leads_abre_cliente":
                        await Shell.Current.Navigation.PushAsync(new ServiceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    case "oa_leads_release_cliente":
                        await Shell.Current.Navigation.PushAsync(new ServiceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    case "oa_leads_release_corretor":
                        await Shell.Current.Navigation.PushAsync(new RealtorServiceDetailsPage(new JObject { { "id", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;

                    // Unlike the other single-id cases, this one sends the id under the key
                    // "id_pre_aten" instead of "id".
                    case "id_pre_aten":
                        await Shell.Current.Navigation.PushAsync(new PreServiceDetailsPage(new JObject { { "id_pre_aten", System.Convert.ToInt32(pushNotification.Ids[0]) } }));

                        break;
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
    }
}
