/*
 * Drives the calendar filter dialog. The constructor loads the option lists from
 * ServiceCalendarLists. ViewAppeared then selects entries that match the filter passed in, or
 * defaults when no filter was passed. ApplyFilter builds a new ServiceCalendarFilter from the
 * current selections, broadcasts it through MessagingCenter under "ServiceCalendarFilter" and
 * closes the modal. SelectedOptions is created only in ViewAppeared, so ViewAppeared must run
 * before ApplyFilter is invoked.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Views.Realtor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public class ServiceFilterCalendarViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for SelectedOptions; it stays null until ViewAppeared assigns a fresh
        /// collection.
        /// </summary>
        private ObservableCollection<object> _selectedOptions;

        /// <summary>
        /// Filter the dialog was opened with; null means none was applied, which makes ViewAppeared
        /// pick the first entry of each list and every other option.
        /// </summary>
        private readonly ServiceCalendarFilter ServiceCalendarFilter;

        public List<DialogLists> CustomerServiceStatus { get; set; }

        /// <summary>
        /// Starts as an empty DialogLists so bindings see a non-null selection before ViewAppeared
        /// runs, and it stays that way if no Id matches.
        /// </summary>
        private DialogLists _selectedCustomerService = new DialogLists();
        public DialogLists SelectedCustomerService
        {
            get => _selectedCustomerService;
            set => SetProperty(ref _selectedCustomerService, value);
        }

        public List<DialogLists> ScheduleStatus { get; set; }

        private DialogLists _selectedSchedule = new DialogLists();
        public DialogLists SelectedSchedule
        {
            get => _selectedSchedule;
            set => SetProperty(ref _selectedSchedule, value);
        }

        public List<DialogLists> PreServiceStatus { get; set; }

        private DialogLists _selectedPreService = new DialogLists();
        public DialogLists SelectedPreService
        {
            get => _selectedPreService;
            set => SetProperty(ref _selectedPreService, value);
        }

        /// <summary>
        /// Position matters: ViewAppeared maps the four flags to indexes 0–3 (customer service,
        /// pre-service, department, schedule), and ApplyFilter maps option Ids 0–3 back to the same
        /// flags, so the two methods assume entry i carries Id i.
        /// </summary>
        public List<DialogLists> OtherOptions { get; set; }

        public ObservableCollection<object> SelectedOptions
        {
            get => _selectedOptions;
            set => SetProperty(ref _selectedOptions, value);
        }

        public Command ApplyFilterCommand { get; }

        /// <summary>
        /// Only loads the lists and wires the command; selections are restored later in
        /// ViewAppeared.
        /// </summary>
        public ServiceFilterCalendarViewModel(ServiceCalendarFilter serviceCalendarFilter)
        {
            ServiceCalendarFilter = serviceCalendarFilter;

            CustomerServiceStatus = ServiceCalendarLists.CustomerServiceStatus();
            ScheduleStatus = ServiceCalendarLists.ScheduleStatus();
            PreServiceStatus = ServiceCalendarLists.PreServiceStatus();

            OtherOptions = ServiceCalendarLists.OtherOptions();

            ApplyFilterCommand = new Command(ApplyFilter);
        }

        public override void ViewAppeared()
        {
            if (ServiceCalendarFilter != null)
            {
                // Linear search by Id that stops at the first match; if no entry matches, the
                // selection keeps its previous value.
                for(int i = 0; i < CustomerServiceStatus.Count; i++)
                {
                    if (CustomerServiceStatus[i].Id == ServiceCalendarFilter.CustomerServiceType)
                    {
                        SelectedCustomerService = CustomerServiceStatus[i];
                        break;
                    }
                }

                for (int i = 0; i < ScheduleStatus.Count; i++)
                {
                    if (ScheduleStatus[i].Id == ServiceCalendarFilter.SchedulesType)
                    {
                        SelectedSchedule = ScheduleStatus[i];
                        break;
                    }
                }

                for (int i = 0; i < PreServiceStatus.Count; i++)
                {
                    if (PreServiceStatus[i].Id == ServiceCalendarFilter.PreServiceType)
                    {
                        SelectedPreService = PreServiceStatus[i];
                        break;
                    }
                }

                // A new collection replaces the bound selection instead of adding to it, so
                // reappearing never duplicates entries.
                SelectedOptions = new ObservableCollection<object>();

                // Only the value 1 counts as checked. Example: CustomerServiceFilter 1 and
                // ScheduleFilter 1 with the others 0 gives SelectedOptions holding OtherOptions[0]
                // and OtherOptions[3].
                if (ServiceCalendarFilter.CustomerServiceFilter == 1)
                {
                    SelectedOptions.Add(OtherOptions[0]);
                }

                if (ServiceCalendarFilter.PreServiceFilter == 1)
                {
                    SelectedOptions.Add(OtherOptions[1]);
                }

                if (ServiceCalendarFilter.DepartmentFilter == 1)
                {
                    SelectedOptions.Add(OtherOptions[2]);
                }

                if (ServiceCalendarFilter.ScheduleFilter == 1)
                {
                    SelectedOptions.Add(OtherOptions[3]);
                }
            }
            else
            {
                // With no previous filter, each list must be non-empty, since index 0 is read
                // directly.
                SelectedCustomerService = CustomerServiceStatus[0];
                SelectedSchedule = ScheduleStatus[0];
                SelectedPreService = PreServiceStatus[0];

                SelectedOptions = new ObservableCollection<object>(OtherOptions);
            }
        }

        private async void ApplyFilter()
        {
            // All four flags start at 0 and are raised to 1 only for options found in
            // SelectedOptions, so unchecked options always come out as 0.
            var serviceCalendarFilter = new ServiceCalendarFilter
            {
                CustomerServiceType = SelectedCustomerService.Id,
                SchedulesType = SelectedSchedule.Id,
                PreServiceType = SelectedPreService.Id,
                CustomerServiceFilter = 0,
                ScheduleFilter = 0,
                DepartmentFilter = 0,
                PreServiceFilter = 0
            };

            // Cast requires every selected item to be a DialogLists; Ids outside 0–3 fall through
            // the switch, and a duplicate just sets the same flag again.
            foreach (DialogLists option in SelectedOptions.Cast<DialogLists>())
            {
                switch (option.Id)
                {
                    case 0:
                        serviceCalendarFilter.CustomerServiceFilter = 1;
                        break;
                    case 1:
                        serviceCalendarFilter.PreServiceFilter = 1;
                        break;
                    case 2:
                        serviceCalendarFilter.DepartmentFilter = 1;
                        break;
                    case 3:
                        serviceCalendarFilter.ScheduleFilter = 1;
                        break;
                }
            }
            // Sent before the modal is popped, so a listener subscribed to "ServiceCalendarFilter"
            // gets the filter while the dialog is still closing.
            MessagingCenter.Send(serviceCalendarFilter, "ServiceCalendarFilter");
            await Shell.Current.Navigation.PopModalAsync();
        }
    }
}
