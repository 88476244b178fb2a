/*
 * Collects the first part of a reminder and passes it on as a JObject to
 * NewScheduleNotificationPage. The constructor fills in defaults, or the values of the schedule
 * being edited, and falls back to the realtor as recipient. The four date and time properties keep
 * each other in step through their change handlers, so the order in which they are first set
 * matters. SelectUser opens ContactSelectSchedulePage and waits for its MessagingCenter message.
 * ScheduleNotification checks the recipient and the order of the dates before building the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Realtor;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// First step of a reminder: marker colour, agenda, recipient and start/end. The second step
    /// (alerts and description) is NewScheduleNotificationPage, which saves it.
    /// </summary>
    public partial class NewScheduleViewModel : BaseViewModel
    {
        /// <summary>
        /// Key shared with ContactSelectScheduleViewModel, which sends the chosen InternalUser
        /// under it.
        /// </summary>
        public const string ContactSelectedMessage = "ContactSelectSchedule";

        /// <summary>
        /// The schedule being edited (from ScheduleDetails), or null for a new one.
        /// </summary>
        public JObject Schedule { get; }

        public List<ScheduleColor> ScheduleColors { get; } = ScheduleColor.GetList();
        public List<ScheduleType> ScheduleTypes { get; } = ScheduleType.GetList();

        [ObservableProperty]
        private ScheduleColor selectedScheduleColor;

        [ObservableProperty]
        private ScheduleType selectedScheduleType;

        [ObservableProperty]
        private InternalUser selectedUser;

        /// <summary>
        /// Start and end carry date and time; the pickers change one part each.
        /// </summary>
        [ObservableProperty]
        private DateTime startDate;

        [ObservableProperty]
        private TimeSpan startTime;

        [ObservableProperty]
        private DateTime endDate;

        [ObservableProperty]
        private TimeSpan endTime;

        public Command SelectUserCommand { get; }
        public Command ScheduleNotificationCommand { get; }

        public NewScheduleViewModel(JObject schedule = null)
        {
            Schedule = schedule;
            SelectUserCommand = new Command(SelectUser);
            ScheduleNotificationCommand = new Command(ScheduleNotification);

            SelectedScheduleColor = ScheduleColors[0];
            // The defaults are the first colour and the second agenda type in their lists.
            SelectedScheduleType = ScheduleTypes[1];

            // A new reminder starts at the next full hour and lasts one hour.
            var start = DateTime.Today.AddHours(DateTime.Now.Hour + 1);
            // At 14:35 the start is today at 15:00 and the end at 16:00; at 23:10 the added hour
            // 24 gives tomorrow at 00:00.
            var end = start.AddHours(1);

            if (schedule != null)
            {
                if (JObjectHelper.GetVisibility(schedule["data_mao"]))
                    start = JObjectHelper.StringToDateTime(schedule["data_mao"]);
                // Without "data_mao_fim", the end is one hour after the start.
                end = JObjectHelper.GetVisibility(schedule["data_mao_fim"]) ? JObjectHelper.StringToDateTime(schedule["data_mao_fim"]) : start.AddHours(1);
                // Colours match by hex, ignoring a leading '#' and letter case, so "#FF0000"
                // matches "ff0000"; no match keeps the default, and so does an unknown
                // "id_agenda".
                SelectedScheduleColor = ScheduleColors.FirstOrDefault(x => string.Equals(x.Hex, $"{schedule["cor"]}".TrimStart('#'), StringComparison.OrdinalIgnoreCase)) ?? SelectedScheduleColor;
                SelectedScheduleType = ScheduleTypes.FirstOrDefault(x => x.Id == $"{schedule["id_agenda"]}") ?? SelectedScheduleType;
                if (JObjectHelper.GetVisibility(schedule["para"]))
                {
                    SelectedUser = new InternalUser { Id = $"{schedule["para"]}", Name = $"{schedule["para_nome"]}" };
                }
            }

            // Applies only when no recipient came from the schedule and the user has a "usuario"
            // object.
            if (SelectedUser == null && User != null && User["usuario"] != null)
            {
                // The realtor is the recipient until another user is picked.
                SelectedUser = new InternalUser { Id = $"{User["usuario"]["id"]}", Name = $"{User["usuario"]["nome"]}" };
            }

            // Each time is set before its date, so the date arrives with a matching time and its
            // handler keeps it as given.
            StartTime = start.TimeOfDay;
            StartDate = start;
            EndTime = end.TimeOfDay;
            EndDate = end;
        }

        partial void OnStartDateChanged(DateTime value)
        {
            // A date from the picker gets StartTime added back, so day D with StartTime 15:00
            // becomes D at 15:00; that assignment runs this handler again, which then reaches the
            // end check.
            if (value.TimeOfDay != StartTime)
            {
                StartDate = value.Date + StartTime;
                return;
            }
            // A start moved past the end takes the end along, one hour later.
            if (EndDate != default && EndDate < value)
            {
                // EndDate equal to default means the end is not set yet, as during construction.
                // EndTime is set before EndDate for the same reason as in the constructor, and a
                // start at 23:30 gives an end at 00:30 the next day.
                EndTime = value.AddHours(1).TimeOfDay;
                EndDate = value.AddHours(1);
            }
        }

        partial void OnStartTimeChanged(TimeSpan value)
        {
            // Replaces only the time of StartDate; OnStartDateChanged then finds the times equal
            // and goes on to the end check.
            if (StartDate.TimeOfDay != value)
                StartDate = StartDate.Date + value;
        }

        partial void OnEndDateChanged(DateTime value)
        {
            if (value.TimeOfDay != EndTime)
                EndDate = value.Date + EndTime;
        }

        partial void OnEndTimeChanged(TimeSpan value)
        {
            if (EndDate.TimeOfDay != value)
                EndDate = EndDate.Date + value;
        }

        private async void SelectUser()
        {
            await RunNavTaskAsync(async () =>
            {
                // The contact page sends the chosen user once; the handler then unsubscribes.
                MessagingCenter.Subscribe<InternalUser>(this, ContactSelectedMessage, (user) =>
                {
                    MessagingCenter.Unsubscribe<InternalUser>(this, ContactSelectedMessage);
                    // A null user leaves the current recipient.
                    if (user != null)
                        SelectedUser = user;
                });
                // Subscribed before the page is pushed, so the message sent on selection has a
                // listener.
                await Shell.Current.Navigation.PushModalAsync(new ContactSelectSchedulePage());
            });
        }

        private async void ScheduleNotification()
        {
            if (SelectedUser == null || string.IsNullOrEmpty(SelectedUser.Id))
            {
                await Shell.Current.DisplayAlert("", "Selecione para quem é o lembrete.", "Ok");
                return;
            }
            // An end equal to the start passes; only an end before the start is refused.
            if (EndDate < StartDate)
            {
                await Shell.Current.DisplayAlert("", "O fim do lembrete deve ser depois do início.", "Ok");
                return;
            }

            // Dates are written as local time in the "yyyy-MM-dd HH:mm:ss" form, with no offset.
            var schedule = new JObject
            {
                ["id_agenda"] = SelectedScheduleType.Id,
                ["cor"] = SelectedScheduleColor.Hex,
                ["para"] = SelectedUser.Id,
                ["data_inicio"] = StartDate.ToString("yyyy-MM-dd HH:mm:ss"),
                ["data_termino"] = EndDate.ToString("yyyy-MM-dd HH:mm:ss")
            };

            if (Schedule != null && JObjectHelper.GetVisibility(Schedule["id"]))
            {
                // Editing: the notification page shows the saved description and alerts. An alert
                // is stored as a date; its option id is the number of hours before the start.
                schedule["id_agendamento"] = Schedule["id"];
                schedule["descricao"] = Schedule["descricao"];
                // A stored "data_sms_1" is kept; otherwise the hours between "data_mao" and
                // "data_sms" are used, so 10:00 and 08:00 give 2.
                schedule["data_sms_1"] = JObjectHelper.GetVisibility(Schedule["data_sms_1"]) ? Schedule["data_sms_1"] : HoursBefore(Schedule["data_mao"], Schedule["data_sms"]);
                schedule["data_sms_2"] = JObjectHelper.GetVisibility(Schedule["data_sms_2"]) ? Schedule["data_sms_2"] : HoursBefore(Schedule["data_mao"], Schedule["data_sms2"]);
            }

            await RunNavTaskAsync(async () =>
            {
                await Shell.Current.Navigation.PushAsync(new NewScheduleNotificationPage(schedule));
            });
        }

        private static int HoursBefore(JToken start, JToken alert)
        {
            // A missing or blank start or alert gives 0, as does any exception while converting.
            if (!JObjectHelper.GetVisibility(start) || !JObjectHelper.GetVisibility(alert))
                return 0;
            try
            {
                // Rounded to whole hours, so 90 minutes gives 2 and 30 minutes gives 0; an alert
                // after the start gives a negative number.
                return (int)Math.Round((JObjectHelper.StringToDateTime(start) - JObjectHelper.StringToDateTime(alert)).TotalHours);
            }
            catch
            {
                return 0;
            }
        }
    }
}
