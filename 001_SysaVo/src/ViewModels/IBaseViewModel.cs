/*
 * Contract giving view models a settable Xamarin.CommunityToolkit Popup and five parameterless
 * lifecycle hooks; the interface itself imposes no call order.
 */
using Xamarin.CommunityToolkit.UI.Views;

namespace SysaVo.ViewModels
{
    public interface IBaseViewModel
    {
        public Popup Popup { get; set; }

        public void ViewAppearing();
        public void ViewAppeared();
        public void ViewDisappearing();
        public void Init();
        public void Reload();
    }
}
