/*
 * Loads the full record of one calendar appointment and lets the user delete, edit or finish it.
 * Init fetches the record for the item passed to the constructor, adds display-ready fields, and
 * publishes it as ScheduleDetails. The three commands all work on that enriched ScheduleDetails,
 * not on the original Schedule. Delete and Finish broadcast "UpdateServiceCalendar" so the
 * calendar reloads, then close the modal this screen lives in.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public partial class ScheduleDetailsViewModel : BaseViewModel
    {
        [ObservableProperty]
        private JObject scheduleDetails;

        /// <summary>
        /// The item handed in by the caller, used only as the key for the details request; the
        /// screen binds to ScheduleDetails instead.
        /// </summary>
        public JObject Schedule { get; set; }
        public Command DeleteCommand { get; }
        public Command EditCommand { get; }
        public Command FinishCommand { get; }

        public ScheduleDetailsViewModel(JObject schedule)
        {
            Schedule = schedule;
            DeleteCommand = new Command(Delete);
            EditCommand = new Command(Edit);
            FinishCommand = new Command(Finish);
        }

        public async override void Init()
        {
            IsBusy = true;

            try
            {
                // Any exception here or in the field mapping below is swallowed, leaving
                // ScheduleDetails unchanged.
                var response = await Services.ApiRequest.ScheduleDetails(User, Schedule);

                if (response != null)
                {
                    response["data_inicio"] = Services.JObjectHelper.ShortDateParser(response["data_mao"]);
                    response["data_fim"] = Services.JObjectHelper.ShortDateParser(response["data_mao_fim"]);
                    // Marks a multi-day appointment: an appointment that starts and ends on the
                    // same day gives equal short-date strings and so false.
                    response["data_fim_"] = response["data_inicio"].ToString() != response["data_fim"].ToString();
                    response["data_hora_inicio"] = Services.JObjectHelper.DateTimeParser(response["data_mao"]);
                    response["data_hora_fim"] = Services.JObjectHelper.DateTimeParser(response["data_mao_fim"]);
                    // Each alert gets a visibility flag plus a formatted time, read from data_sms
                    // and data_sms2 respectively.
                    response["data_alerta_1_"] = Services.JObjectHelper.GetVisibility(response["data_sms"]);
                    response["data_alerta_1"] = Services.JObjectHelper.DateTimeParser(response["data_sms"]);
                    response["data_alerta_2_"] = Services.JObjectHelper.GetVisibility(response["data_sms2"]);
                    response["data_alerta_2"] = Services.JObjectHelper.DateTimeParser(response["data_sms2"]);
                    // Both visibility flags must already be set above, because the casts read them
                    // back from the same object.
                    response["alerta_"] = (bool)response["data_alerta_1_"] || (bool)response["data_alerta_2_"];

                    ScheduleDetails = response;
                }
            }
            catch { }

            // Reached after success and after a swallowed failure alike, so the busy indicator
            // always clears.
            IsBusy = false;
        }

        private async void Delete()
        {
            await RunTaskAsync(async () =>
            {
                if (await Shell.Current.DisplayAlert("", "Tem certeza que deseja remover o agendamento?", "Sim", "Cancelar"))
                {
                    // Sends ScheduleDetails, which stays null until Init has loaded it.
                    var response = await Services.ApiRequest.ScheduleDelete(User, ScheduleDetails);
                    if (response != null)
                    {
                        // The calendar subscribes to this message and reloads its events, so the
                        // removed item disappears there.
                        MessagingCenter.Send<object>(this, "UpdateServiceCalendar");
                        await Shell.Current.Navigation.PopModalAsync();
                        await Shell.Current.DisplayToastAsync("Removido", 3000);
                    }
                }
            });
        }

        private async void Edit()
        {
            await RunNavTaskAsync(async () =>
            {
                // The details are a modal; it is closed first so the form opens in the page stack.
                await Shell.Current.Navigation.PopModalAsync();
                // The form receives the enriched record, including the derived fields added in
                // Init.
                await Shell.Current.Navigation.PushAsync(new Views.Realtor.NewSchedulePage(ScheduleDetails));
            });
        }

        private async void Finish()
        {
            await RunTaskAsync(async () =>
            {
                var response = await Services.ApiRequest.ScheduleFinish(User, ScheduleDetails);
                if (response != null)
                {
                    MessagingCenter.Send<object>(this, "UpdateServiceCalendar");
                    // Unlike Delete, Finish also notifies the service list, since finishing
                    // changes what it shows.
                    MessagingCenter.Send<object>(this, "UpdateServiceList");
                    await Shell.Current.Navigation.PopModalAsync();
                    await Shell.Current.DisplayToastAsync("Finalizado", 3000);
                }
            });
        }

    }
}
