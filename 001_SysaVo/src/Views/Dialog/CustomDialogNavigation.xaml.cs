using SysaVo.ViewModels.Dialog;
using Xamarin.Forms;
using SysaVo.Models;
using System.Threading.Tasks;

namespace SysaVo.Views.Dialog
{
    public partial class CustomDialogNavigation : BasePage
    {
        public CustomDialogNavigation(int listParam, ProfilesEnum profilesEnum = ProfilesEnum.Fiador, bool showLandlords = true, bool serviceClosed = false)
        {
            InitializeComponent();

            BindingContext = new CustomDialogNavigationViewModel(listParam, profilesEnum, showLandlords, serviceClosed);

            // The height is set once, at construction, so items added to the list later don't
            // change it.
            UpdateCollectionViewHeight(ListOptions);
        }

        private void UpdateCollectionViewHeight(CollectionView collectionView)
        {
            double itemHeight = 56;

            // A null source, or one that isn't an IList, counts as zero items, which collapses the
            // view to height 0.
            int itemCount = (collectionView.ItemsSource as System.Collections.IList)?.Count ?? 0;

            // Each row is taken as 56 units tall, so four items give 4 × 56 = 224.
            double totalHeight = itemHeight * (itemCount);

            collectionView.HeightRequest = totalHeight;
        }

        /// <summary>
        /// The back key closes the dialog as its close button does; Shell's own way back would
        /// hand the opener the last choice again.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((CustomDialogNavigationViewModel)BindingContext).PopModalNoAnimCommand.Execute(null);
            // Returning true stops the platform's default back handling once the command has run.
            return true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The background starts fading in 400 ms after the page appears and reaches full
            // opacity over 800 ms.
            await Task.Delay(400).ContinueWith(task => BoxViewBackground.FadeTo(1, 800));
        }
    }
}
