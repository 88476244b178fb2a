/*
 * Turns a picked action into navigation for one service record. The action list is built from the
 * permissions object. Picking an item closes the current modal and pushes the page that matches
 * the action's Id, passing data from the stored service. The selection is then cleared so the same
 * action can be picked again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SysaVo.Models;
using SysaVo.Views.Realtor;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public partial class ActionServiceViewModel : BaseViewModel
    {
        private JObject Service { get; set; }

        [ObservableProperty]
        private List<RealtorServiceActions> actionServiceList;

        [ObservableProperty]
        RealtorServiceActions _selectedAction;

        //Construtor
        public ActionServiceViewModel(JObject service, JObject permissions)
        {
            Service = service;
            ActionServiceList = RealtorServiceActions.LoadList(permissions);
        }

        /// <summary>
        /// This is the generated change hook. Null is skipped, so the reset at the end of
        /// OpenAction does not run anything a second time.
        /// </summary>
        partial void OnSelectedActionChanged(RealtorServiceActions value)
        {
            if (value != null)
                OpenAction();
        }

        private async void OpenAction()
        {
            // The modal is popped, without animation, before the matching page is pushed.
            await Shell.Current.Navigation.PopModalAsync(false);

            switch (SelectedAction.Id)
            {
                case 3:
                    // Action 3 only needs the client id, so a new object is passed that carries
                    // id_cliente under the key id, instead of the whole service.
                    JObject client = new JObject
                    {
                        { "id", Service["id_cliente"] }
                    };
                    await Shell.Current.Navigation.PushAsync(new ClientsDetailsPage(client));
                    break;

                case 6:
                    await Shell.Current.Navigation.PushAsync(new RealtorInAttendancePage(Service));
                    break;

                case 7:
                    await Shell.Current.Navigation.PushAsync(new OrderDataPage(Service, false));
                    break;

                case 8:
                    await Shell.Current.Navigation.PushAsync(new EndOfServicePage(Service, SourceEnum.Funcionario));
                    break;

                // Any other Id only closes the modal.
                default:
                    break;
            }

            // The reset lets the same action raise a change again. It re-enters the hook with
            // null, which is ignored.
            SelectedAction = null;
        }
    }
}
