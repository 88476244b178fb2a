/*
 * Builds two DataTemplates in code for the new-building details page: photo gallery tiles and
 * category entries. Both read their data from each item through string-key indexer bindings. A tap
 * on any gallery tile sends the tapped item to a command on the page's own binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.NewBuildings
{
    public partial class NewBuildingDetailsPage : BasePage
    {
        /// <summary>
        /// The expression-bodied property returns a new DataTemplate on every access, and the
        /// factory lambda runs once per realized item.
        /// </summary>
        private DataTemplate GalleryItemTemplate => new DataTemplate(() =>
        {
            var tapGesture = new TapGestureRecognizer();
            // The binding's source is BaseView, not the item, so the tap reaches the page-level
            // GalleryCommand rather than a command on the item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.GalleryCommand", source: BaseView));
            // The path "." passes the whole bound item as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var image = new Image
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            // The indexer path means each item must expose a string-key indexer containing
            // "foto_thumb".
            image.SetBinding(Image.SourceProperty, "[foto_thumb]");

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition {Width = GridLength.Star} }
            };
            // The recognizer is attached to the grid, so taps anywhere over the framed image
            // trigger it.
            grid.GestureRecognizers.Add(tapGesture);
            grid.Children.Add(new Frame
            {
                BorderColor = Color.Transparent,
                Content = image
            });

            return grid;
        });

        private DataTemplate CategoryItemTemplate => new DataTemplate(() =>
        {
            var about = new Label
            {
                FontFamily = "WorkSans-Medium",
                HorizontalOptions = LayoutOptions.Start
            };
            about.SetBinding(Label.TextProperty, "[categoria]");

            var description = new Label
            {
                HorizontalOptions = LayoutOptions.Start
            };
            description.SetBinding(Label.TextProperty, "[descricao]");
            // This direct lookup requires the style key to exist in the application's resources
            // when the template runs.
            description.Style = (Style) Application.Current.Resources["Custom_light_16"];

            var aboutStackLayout = new StackLayout
            {
                Spacing = 4
            };

            aboutStackLayout.Children.Add(about);
            aboutStackLayout.Children.Add(description);

            var baseLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 32,
                Margin = new Thickness(0, 0, 0, 24)
            };

            baseLayout.Children.Add(aboutStackLayout);
            // Each category ends with a line styled by the "DividerLine" class, spaced 32 below
            // the text.
            baseLayout.Children.Add(new Xamarin.Forms.Shapes.Line()
            {
                StyleClass = new[]
                {
                    "DividerLine"
                }
            });

            return baseLayout;
        });
    }
}
