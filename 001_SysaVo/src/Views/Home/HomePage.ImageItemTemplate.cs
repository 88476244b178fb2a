/*
 * Builds the data template for image items, where each item is a square-cornered frame holding a
 * cached, downsampled image that reacts to a single tap. The tap runs a command taken from the
 * page's view model, with the tapped item passed as its parameter.
 */
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using SysaVo.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    public partial class HomePage : BasePage
    {
        private DataTemplate CreateImageItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 0f
                };

                var tap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // The command is bound through the element named BaseView, so it comes from the
                // page's binding context rather than from the item's own context.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SelectImageCommand", source: FindByName("BaseView")));
                // The "." path passes the whole item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    LoadingDelay = 200,
                    CacheType = CacheType.All,
                    DownsampleToViewSize = true
                };
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
                // The indexer path reads the item's "image" entry, and with one-time mode later
                // changes to that entry are not shown.
                image.SetBinding(CachedImage.SourceProperty, new Binding("[image]", BindingMode.OneTime));
                // Picks the light or dark placeholder to match the app theme.
                image.SetOnAppTheme<ImageSource>(CachedImage.LoadingPlaceholderProperty, "placeholder.png", "placeholderdark.png");

                frame.Content = image;
                return frame;
            });
        }
    }
}
