/*
 * Builds the realtor menu page on a new RealtorMenuViewModel, sizes the options list to fit its
 * items, and on iOS fits the stack layout to the screen minus safe areas and tab bar.
 */
using System.Collections;
using Xamarin.Essentials;
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor;

public partial class RealtorMenuPage : BasePage
{
    public RealtorMenuPage()
    {
        InitializeComponent();
        BindingContext = new RealtorMenuViewModel();

        UpdateCollectionViewHeight(listOptions);

        if (Device.RuntimePlatform == Device.iOS)
            stackLayout.HeightRequest = App.ScreenHeight - AppShell.TopSafeArea - AppShell.BottomSafeArea - AppShell.TabBarHeight;
    }

    void UpdateCollectionViewHeight(CollectionView collectionView)
    {
        // A null or non-IList source counts as zero items.
        var itemCount = (collectionView.ItemsSource as IList)?.Count ?? 0;
        var itemHeight = 56;
        // Five items give 5 × 56 = 280.
        var totalHeight = itemHeight * itemCount;
        collectionView.HeightRequest = totalHeight;
    }
}
