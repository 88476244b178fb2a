using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    public partial class CreateProposalSuccessViewModel : BaseViewModel
    {
        public CreateProposalSuccessViewModel()
        {
        }

        public override void Init()
        {
        }

        [RelayCommand]
        void ClearNavigationStack()
        {
            // Walks from the second-to-last page down to the property the proposal was made on
            // (index 0 is Shell's root, which cannot be removed), removing the proposal form
            // between. Going backwards keeps the remaining indices valid while pages are removed.
            var stack = Shell.Current.Navigation.NavigationStack;
            for (int i = stack.Count - 2; i >= 1 && !(stack[i] is Views.Realtor.PropertiesDetailsPage); i--)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                Shell.Current.Navigation.RemovePage(Shell.Current.Navigation.NavigationStack[i]);
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // With the form gone, going back leaves this success page for the property.
            BackCommand.Execute(null);
        }


    }
}
