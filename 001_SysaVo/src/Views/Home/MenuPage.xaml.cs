/*
 * Sizes the menu's collection views to fit their items: the user options list once at
 * construction, and both access lists whenever an UpdateMainMenuMessage arrives.
 */
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using SysaVo.ViewModels.Home;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    public partial class MenuPage : BasePage
    {
        public MenuPage()
        {
            InitializeComponent();
            ViewModel = new MenuViewModel();
            WeakReferenceMessenger.Default.Register<UpdateMainMenuMessage>(this, (recipient, message) =>
            {
                UpdateCollectionViewHeight(ListOptionsAccess);
                UpdateCollectionViewHeight(ListAccess);
            });
            UpdateCollectionViewHeight(ListOptionsUser);
        }

        private void UpdateCollectionViewHeight(CollectionView collectionView)
        {
            // A null or non-IList source counts as zero items, giving height 0; three items give 3
            // × 56 = 168.
            var itemCount = (collectionView.ItemsSource as System.Collections.IList)?.Count ?? 0;
            double heightPerItem = 56;
            var totalHeight = heightPerItem * itemCount;
            collectionView.HeightRequest = totalHeight;
        }
    }
}
