/*
 * Builds the cell template for an image list, where each cell shows its item's image under a
 * transparent tap layer that sends the item to SelectImageCommand on the page's binding context.
 */
using FFImageLoading.Forms;
using SysaVo.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.SelectingServices
{
    public partial class PropertiesPage : BasePage
    {
        DataTemplate CreateImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true,
                    FadeAnimationEnabled = false,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill
                };
                // The "[image]" path uses an indexer, so each bound item must expose one keyed by
                // the string "image".
                image.SetBinding(CachedImage.SourceProperty, "[image]");
                grid.Children.Add(image);

                var overlay = new BoxView { BackgroundColor = Color.Transparent };
                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // Source is the page, because the cell's own binding context is the item and has
                // no such command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SelectImageCommand", source: this));
                // "." passes the whole bound item as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                overlay.GestureRecognizers.Add(tap);
                // Added after the image in the same cell, the overlay sits on top and catches taps
                // across it.
                grid.Children.Add(overlay);

                return grid;
            });
        }
    }
}
