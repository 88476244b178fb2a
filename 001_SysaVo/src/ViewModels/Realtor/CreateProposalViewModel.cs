using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public partial class CreateProposalViewModel : BaseViewModel
    {
        /// <summary>
        /// The generator builds a public Cpf property that raises change notifications from this
        /// field.
        /// </summary>
        [ObservableProperty]
        public string cpf;

        public CreateProposalViewModel()
        {
        }

        public override void Init()
        {
        }

        [RelayCommand]
        async Task SearchClient() => await RunNavTaskAsync(async () =>
        {
            // Each tap pushes a new page instance; routing through RunNavTaskAsync wraps the push.
            await Shell.Current.Navigation.PushAsync(new Views.Realtor.SearchClientsPage());
        });

        [RelayCommand]
        async Task Proposal() => await RunNavTaskAsync(async () =>
        {
            // The success page is pushed directly; Cpf is not passed to it or used here.
            await Shell.Current.Navigation.PushAsync(new Views.Realtor.CreateProposalSuccessPage());
        });

    }
}
