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
            // Walks from the second-to-last page down to index 0, leaving only the current top
            // page on the stack. Going backwards keeps the remaining indices valid while pages are
            // removed.
            for (int i = Shell.Current.Navigation.NavigationStack.Count - 2; i >= 0; i--)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                Shell.Current.Navigation.RemovePage(Shell.Current.Navigation.NavigationStack[i]);
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // With the earlier pages gone, going back leaves this success page.
            BackCommand.Execute(null);
        }


    }
}
