using SysaVo.ViewModels;
using Xamarin.Forms;

namespace SysaVo.Views
{
    /// <summary>
    /// Base of every page: its view model is its BindingContext, and the page's lifecycle is
    /// handed on to it. Init runs once, before the first ViewAppeared.
    /// </summary>
    public class BasePage : ContentPage
    {
        bool initialized;

        public IBaseViewModel ViewModel
        {
            get => BindingContext as IBaseViewModel;
            set => BindingContext = value;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (ViewModel == null)
                return;
            ViewModel.ViewAppearing();
            if (!initialized)
            {
                initialized = true;
                ViewModel.Init();
            }
            ViewModel.ViewAppeared();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel?.ViewDisappearing();
        }
    }
}
