/*
 * Backs the list filter dialog with a client name and a date range. The range defaults to today
 * through one month later unless a previous filter is passed. Applying sends a new
 * ServiceListFilter under "ServiceListFilter", which ServiceListViewModel.Filter listens for, then
 * closes the modal.
 */
using SysaVo.ViewModels;
using SysaVo.Models;
using SysaVo.Views.Realtor;
using System;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public class ServiceFilterListViewModel : BaseViewModel
    {
        private string _clientName;
        public string ClientName
        {
            get => _clientName;
            set => SetProperty(ref _clientName, value);
        }

        private DateTime _startDate;
        public DateTime StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        private DateTime _endDate;
        public DateTime EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value);
        }

        public Command ApplyFilterCommand { get; }
        
        public ServiceFilterListViewModel(ServiceListFilter serviceListFilter)
        {
            // Writes the backing fields directly to set the defaults without change notifications.
            // AddMonths(1) keeps the day number or clamps it, so the last day of a 31-day month
            // maps to the last day of a shorter next month.
            _startDate = DateTime.Now.Date;
            _endDate = DateTime.Now.Date.AddMonths(1);
            if (serviceListFilter != null)
            {
                // A null name becomes an empty string so the entry binding never holds null.
                ClientName = string.IsNullOrEmpty(serviceListFilter.ClientName) ? string.Empty : serviceListFilter.ClientName;
                StartDate = serviceListFilter.StartDate;
                EndDate = serviceListFilter.EndDate;
            }
            ApplyFilterCommand = new Command(ApplyFilter);
        }

        private async void ApplyFilter()
        {
            // Values are copied as they stand into a new filter object, so the caller's filter is
            // not changed.
            var serviceListFilter = new ServiceListFilter
            {
                ClientName = ClientName,
                StartDate = StartDate,
                EndDate = EndDate
            };
            MessagingCenter.Send(serviceListFilter, "ServiceListFilter");
            await Shell.Current.Navigation.PopModalAsync();
        }
    }
}
