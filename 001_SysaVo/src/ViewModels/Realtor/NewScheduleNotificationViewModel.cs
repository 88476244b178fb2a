/*
 * Screen model for creating or editing a schedule reminder with a description and two SMS
 * warnings. When the given schedule has an id, the constructor restores its description and
 * warnings; otherwise both warnings hold a "Selecione" entry with id -1. Each warning command
 * opens a modal option dialog, and its answer arrives through the "PopupResultId" and
 * "PopupResultText" query keys plus PopupSender. The PopupSender change handler puts that answer
 * into the first or second warning. CreateSchedule validates the description, copies the form into
 * Schedule and sends it. On success it navigates away, notifies listeners and shows a toast.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views;
using SysaVo.Views.Dialog;
using Xamarin.CommunityToolkit.Extensions;

namespace SysaVo.ViewModels.Realtor
{
    [QueryProperty(nameof(PopupId), "PopupResultId")]
    [QueryProperty(nameof(PopupText), "PopupResultText")]
    [QueryProperty(nameof(PopupSender), nameof(PopupSender))]
    public partial class NewScheduleNotificationViewModel : BaseViewModel
    {
        #region Properties
        public string Description { get; set; }
        [ObservableProperty]
        DialogLists firstWarningDialog;
        [ObservableProperty]
        DialogLists secondWarningDialog;
        [ObservableProperty]
        int popupId;
        [ObservableProperty]
        string popupText;
        [ObservableProperty]
        string popupSender;
        #endregion

        public JObject Schedule;

        #region Commands
        public Command FirstWarningCommand { get; }
        public Command SecondWarningCommand { get; }
        public Command CreateScheduleCommand { get; }
        #endregion
        #region Constructor
        public NewScheduleNotificationViewModel(JObject schedule)
        {
            Schedule = schedule;
            // One placeholder instance can serve both warnings, because later code swaps in new
            // objects rather than editing it.
            DialogLists EmptyDialog = new DialogLists { Id = -1, Text = "Selecione" };
            // Only when the helper finds an id_agendamento are the stored description and warning
            // values read.
            if (JObjectHelper.GetVisibility(Schedule["id_agendamento"]))
            {
                Description = Schedule["descricao"].ToString();
                if (JObjectHelper.GetVisibilityFilterZero(Schedule["data_sms_1"]))
                {
                    // The value of data_sms_1 becomes the id, and GetScheduleWarningById supplies
                    // its text.
                    int idfirstwarn = Schedule.Value<int>("data_sms_1");
                    string textfirstwarn = DialogLists.GetScheduleWarningById(idfirstwarn);
                    FirstWarningDialog = new DialogLists { Id = idfirstwarn, Text = textfirstwarn };
                }
                else FirstWarningDialog = EmptyDialog;

                if (JObjectHelper.GetVisibilityFilterZero(Schedule["data_sms_2"]))
                {
                    int idsecondwarn = Schedule.Value<int>("data_sms_2");
                    string textsecondwarn = DialogLists.GetScheduleWarningById(idsecondwarn);
                    SecondWarningDialog = new DialogLists { Id = idsecondwarn, Text = textsecondwarn };
                }
                else SecondWarningDialog = EmptyDialog;
            }
            else
            {
                FirstWarningDialog = EmptyDialog;
                SecondWarningDialog = EmptyDialog;
            }
            FirstWarningCommand = new Command(FirstWarning);
            SecondWarningCommand = new Command(SecondWarning);
            CreateScheduleCommand = new Command(CreateSchedule);
        }
        #endregion

        #region Methods
        private async void FirstWarning()
        {
            await RunNavTaskAsync(async () =>
            {
                // Sends the type of the first warning, its current id (-1 if none) and a null
                // option list. The result returns via the query properties.
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions((int)DialogListParam.ScheduleWarnings1st, FirstWarningDialog.Id, null));
            });
        }

        private async void SecondWarning()
        {
            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new CustomDialogOptions((int)DialogListParam.ScheduleWarnings2nd, SecondWarningDialog.Id, null));
            });
        }

        private async void CreateSchedule()
        {
            // An empty or whitespace description shows an alert and returns before anything is
            // written or sent.
            if (string.IsNullOrWhiteSpace(Description))
            {
                await Shell.Current.DisplayAlert("", "Insira uma descrição.", "Ok");
                return;
            }
            // Schedule is the caller's JObject, so these fields remain set on it even if the
            // request below fails. Unset warnings go out as "-1".
            Schedule["descricao"] = this.Description;
            Schedule["primeiro_aviso"] = FirstWarningDialog.Id.ToString();
            Schedule["segundo_aviso"] = SecondWarningDialog.Id.ToString();
            await RunTaskAsync(async () =>
            {
                JObject obj = await ApiRequest.CreateOrEditSchedule(User, Schedule);
                if (obj != null)
                {
                    // The last entry of NavigationStack is its top page. Removing it and then
                    // popping drops two pages in total.
                    Page previusPage = Shell.Current.Navigation.NavigationStack.LastOrDefault();
                    Shell.Current.Navigation.RemovePage(previusPage);
                    await Shell.Current.Navigation.PopAsync();
                    // Both messages go out after navigation, so subscribers to these keys can
                    // reload the calendar and the service list.
                    MessagingCenter.Send<object>(this, "UpdateServiceCalendar");
                    MessagingCenter.Send<object>(this, "UpdateServiceList");
                    await Shell.Current.DisplayToastAsync("Lembrete criado", 3000);
                }
            });
        }
        #endregion
        /// <summary>
        /// PopupId and PopupText must already carry the dialog's result when PopupSender is
        /// assigned. No id filter applies here, so -1 from the dialog also replaces the warning.
        /// </summary>
        partial void OnPopupSenderChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                Enum.TryParse(value, out DialogListParam parsedType);
                switch (parsedType)
                {
                    case DialogListParam.ScheduleWarnings1st:
                        FirstWarningDialog = new DialogLists() { Id = PopupId, Text = PopupText };
                        break;
                    case DialogListParam.ScheduleWarnings2nd:
                        SecondWarningDialog = new DialogLists() { Id = PopupId, Text = PopupText };
                        break;
                }
                // With the sender cleared, a repeated value still counts as a change. The
                // reentrant call with an empty value is skipped by the guard.
                PopupSender = string.Empty;
            }
        }
    }
}
