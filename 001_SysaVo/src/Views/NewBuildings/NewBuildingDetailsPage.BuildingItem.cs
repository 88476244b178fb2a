/*
 * Builds the view for one building entry: an uppercase name label above a horizontal photo
 * carousel, with a page indicator drawn over the carousel's lower edge. Both the label and the
 * carousel bind through indexer paths, so the binding context must answer the keys "nome" and
 * "fotos".
 */
using SysaVo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.NewBuildings
{
    public partial class NewBuildingDetailsPage : BasePage
    {
        private View CreateBuildingItem()
        {
            // Both rows size to their content; row 1 holds the carousel and the indicator
            // together, so they overlap.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 8
            };

            var nameLabel = new Label
            {
                TextTransform = TextTransform.Uppercase,
                Margin = new Thickness(0, 24, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                FontFamily = "WorkSans-Regular"
            };
            Grid.SetRow(nameLabel, 0);
            // The bracketed path reads the binding context by key through its indexer, not through
            // a named property.
            nameLabel.SetBinding(Label.TextProperty, "[nome]");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "ExtraSmall");
            // Dynamic resources follow later changes to the matching resource entries, so the
            // colour can change at runtime.
            nameLabel.SetDynamicResource(Label.TextColorProperty, "TabColor");
            grid.Children.Add(nameLabel);

            var indView = new IndicatorView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                IndicatorColor = Color.FromHex("#33737373"),
                Margin = new Thickness(0, 0, 0, 8)
            };
            Grid.SetRow(indView, 1);
            indView.SetDynamicResource(IndicatorView.SelectedIndicatorColorProperty, "TabColor");

            // Assigning IndicatorView links the dots to the carousel's current position. Loop off
            // and mandatory single snapping show exactly one centred photo per swipe.
            var photoCarousel = new Xamarin.Forms.CarouselView
            {
                HeightRequest = 200,
                Loop = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IndicatorView = indView,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    SnapPointsType = SnapPointsType.MandatorySingle,
                    SnapPointsAlignment = SnapPointsAlignment.Center
                },
                ItemTemplate = GalleryItemTemplate
            };
            Grid.SetRow(photoCarousel, 1);
            photoCarousel.SetBinding(ItemsView.ItemsSourceProperty, "[fotos]");
            grid.Children.Add(photoCarousel);

            // Added after the carousel in the same row, so it is drawn on top of it; End alignment
            // plus the 8-unit bottom margin keeps it just above the bottom edge.
            grid.Children.Add(indView);

            return grid;
        }
    }
}
