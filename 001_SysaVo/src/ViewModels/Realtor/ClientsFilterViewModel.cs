/*
 * Edits the client filter kept by SessionService. Init copies any saved filter into the four bound
 * fields. ApplyFilter stores the edited values and closes the modal. ClientsViewModel.ViewAppeared
 * then compares the stored filter with the one its list was loaded with.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// Criteria of the clients list, kept in the session; the list reloads when it sees them
    /// changed.
    /// </summary>
    public partial class ClientsFilterViewModel : BaseViewModel
    {
        [ObservableProperty]
        private string name;

        [ObservableProperty]
        private string email;

        [ObservableProperty]
        private string city;

        [ObservableProperty]
        private string phoneNumber;

        public Command ApplyFilterCommand { get; }

        public ClientsFilterViewModel()
        {
            ApplyFilterCommand = new Command(ApplyFilter);
        }

        public override async void Init()
        {
            var filter = await SessionService.GetClientFilter();
            // When no filter is saved, the fields keep whatever they already hold.
            if (filter == null)
                return;
            Name = filter.Name;
            Email = filter.Email;
            City = filter.City;
            PhoneNumber = filter.PhoneNumber;
        }

        private async void ApplyFilter()
        {
            await RunNavTaskAsync(async () =>
            {
                // Each field is trimmed and a null becomes an empty string, so "  Rio " is stored
                // as "Rio" and an untouched field as "".
                SessionService.SetClientFilter(new ClientFilter
                {
                    Name = Name?.Trim() ?? "",
                    Email = Email?.Trim() ?? "",
                    City = City?.Trim() ?? "",
                    PhoneNumber = PhoneNumber?.Trim() ?? ""
                });
                await Shell.Current.Navigation.PopModalAsync();
            });
        }
    }
}
