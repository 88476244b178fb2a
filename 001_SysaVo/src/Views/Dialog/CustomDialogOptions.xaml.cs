using SysaVo.Models;
using SysaVo.ViewModels.Dialog;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SysaVo.Views.Dialog
{
    public partial class CustomDialogOptions : BasePage
    {
        public CustomDialogOptions(int listParam, int selectedId, List<DialogLists> dialogList = null)
        {
            InitializeComponent();
            BindingContext = new CustomDialogOptionsViewModel(listParam, selectedId, dialogList);
            // Runs after BindingContext is set so ItemsSource is already bound to Options when the
            // rows are counted.
            UpdateCollectionViewHeight(ListOptions);
        }

        /// <summary>
        /// Same dialog, for callers that name the list by its DialogListParam.
        /// </summary>
        public CustomDialogOptions(DialogListParam listParam, int selectedId, List<DialogLists> dialogList = null)
            : this((int)listParam, selectedId, dialogList)
        {
        }

        private void UpdateCollectionViewHeight(CollectionView collectionView)
        {
            // If ItemsSource is not an IList, the count falls back to 0 and the list collapses to
            // zero height.
            int itemCount = (collectionView.ItemsSource as IList)?.Count ?? 0; // Get item count
            // Must match the HeightRequest of the item template's root Grid in the XAML; if the
            // two differ, the list is clipped or left with empty space.
            double itemHeight = 56; // Fixed height per item
            double totalHeight = itemHeight * itemCount;

            collectionView.HeightRequest = totalHeight;
        }

        /// <summary>
        /// The back key closes the dialog as its close button does; Shell's own way back would
        /// hand the opener the last choice again.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((CustomDialogOptionsViewModel)BindingContext).PopModalNoAnimCommand.Execute(null);
            return true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await Task.Delay(400).ContinueWith(task =>
            {
                BoxViewBackground.FadeTo(1, 800);
            });
        }
    }
}
