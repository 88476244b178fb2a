using SysaVo.ViewModels;
using Xamarin.Forms;

namespace SysaVo.Views
{
    /// <summary>
    /// Base of every page: holds the page's view model as its BindingContext and hands the
    /// page's lifecycle on to it. Init runs once, before the first ViewAppeared.
    /// </summary>
    public class BasePage : ContentPage
    {
        bool initialized;
        IBaseViewModel viewModel;

        public IBaseViewModel ViewModel
        {
            get => viewModel;
            set
            {
                viewModel = value;
                BindingContext = value;
            }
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
