/*
 * Builds the data template for a list of property images, where each item becomes a
 * square-cornered frame wrapping a cached image, and tapping the frame passes that item to the
 * page view model's select command.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class RealtorPropertiesPage : BasePage
    {
        private DataTemplate CreateImageTemplate()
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
                // The command comes from BaseView's binding context because each templated item's
                // own context is the image data.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectImageCommand", source: BaseView));
                // The "." path passes the whole bound item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    DownsampleToViewSize = true
                };
                // The indexer path reads the item's "image" key once, so later changes to that
                // entry don't reload the picture.
                image.SetBinding(CachedImage.SourceProperty, new Binding("[image]", BindingMode.OneTime));
                // The loading placeholder follows the app's light or dark theme.
                image.SetOnAppTheme<ImageSource>(CachedImage.LoadingPlaceholderProperty, "placeholder.png", "placeholderdark.png");

                frame.Content = image;
                return frame;
            });
        }
    }
}
