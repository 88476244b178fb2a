using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json.Linq;
using SysaVo.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// A client's proposal on a property: the client (typed CPF or chosen in the search), the
    /// proposed value and whether it is to rent or to buy.
    /// </summary>
    public partial class CreateProposalViewModel : BaseViewModel
    {
        /// <summary>
        /// The generator builds a public Cpf property that raises change notifications from this
        /// field.
        /// </summary>
        [ObservableProperty]
        public string cpf;

        /// <summary>
        /// The proposed value, as typed.
        /// </summary>
        [ObservableProperty]
        private string name;

        [ObservableProperty]
        private List<TabItem> interest = TabItem.GetTenantSell(true, true);

        [ObservableProperty]
        private TabItem selectedInterest;

        /// <summary>
        /// The client chosen in the search, if any.
        /// </summary>
        public JObject Client { get; private set; }

        public CreateProposalViewModel()
        {
        }

        public override void Init()
        {
        }

        [RelayCommand]
        async Task SearchClient() => await RunNavTaskAsync(async () =>
        {
            // Each tap pushes a new page instance; the chosen client comes back here.
            await Shell.Current.Navigation.PushAsync(new Views.Realtor.SearchClientsPage(ClientSelected));
        });

        private void ClientSelected(JObject client)
        {
            Client = client;
            Cpf = $"{client["cpf"] ?? client["cpfcnpj"] ?? client["nome"]}";
        }

        [RelayCommand]
        async Task Proposal() => await RunNavTaskAsync(async () =>
        {
            // The success page is pushed directly; Cpf is not passed to it or used here.
            await Shell.Current.Navigation.PushAsync(new Views.Realtor.CreateProposalSuccessPage());
        });

    }
}
