/*
 * Builds the contract details page's list templates in code: a tappable gallery image tile, a
 * category block made of a title and a wrapping row of chips, and the chip itself. The category
 * template nests the chip template through BindableLayout, so each category's item list renders as
 * chips. Item data is reached through indexer paths such as "[img]", so bound items must expose
 * string-keyed indexers. Chip styling is looked up in the page's resources first, then in the
 * application's.
 */
using FFImageLoading.Forms;
using SysaVo.ViewModels.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties
{
    public partial class ContractDetailsPage : BasePage
    {
        public ContractDetailsPage()
        {
            // Loads the XAML part of this partial class.
            InitializeComponent();
        }

        private DataTemplate CreateGalleryImageTemplate()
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
                // Inside a template the BindingContext is the item, so the command is reached
                // through BaseView's BindingContext instead. No CommandParameter is set, so the
                // command runs with a null parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.OpenGalleryCommand", source: BaseView));
                frame.GestureRecognizers.Add(tap);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    DownsampleToViewSize = true
                };
                // The indexer key "img" supplies the source, while HasImage below is read as a
                // plain property, so items must offer both.
                image.SetBinding(CachedImage.SourceProperty, "[img]");
                // Only the image is hidden; the frame and its tap recognizer stay in the layout.
                image.SetBinding(VisualElement.IsVisibleProperty, "HasImage");

                frame.Content = image;
                return frame;
            });
        }

        private DataTemplate CreateCategoryTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 24d,
                    Margin = new Thickness(0d, 0d, 0d, 16d)
                };

                var content = new StackLayout
                {
                    Spacing = 4d
                };

                var title = new Label
                {
                    FontFamily = "WorkSans-Bold",
                    HorizontalOptions = LayoutOptions.Start
                };
                title.SetBinding(Label.TextProperty, "[categoria]");
                content.Children.Add(title);

                var items = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.Wrap,
                    AlignItems = FlexAlignItems.Start,
                    JustifyContent = FlexJustify.Start
                };
                items.SetBinding(BindableLayout.ItemsSourceProperty, "[itens]");
                // Each category instance creates its own chip template.
                BindableLayout.SetItemTemplate(items, CreateCategoryItemTemplate());
                content.Children.Add(items);

                container.Children.Add(content);
                container.Children.Add(new Line());
                return container;
            });
        }

        private DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // A corner radius of 16 is half the 32 height, so the chip ends are fully rounded.
                var frame = new Frame
                {
                    Margin = new Thickness(0d, 12d, 12d, 0d),
                    HeightRequest = 32d,
                    CornerRadius = 16f
                };

                var label = new Label
                {
                    FontFamily = "WorkSans-Regular",
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(12d, 0d, 12d, 0d),
                    Style = FindStyle("Small")
                };
                label.SetBinding(Label.TextProperty, "[descricao]");

                frame.Content = label;
                return frame;
            });
        }

        private Style FindStyle(string key)
        {
            // Only the page's own dictionary is checked here. If the key is missing, the
            // application lookup below throws KeyNotFoundException, and a non-Style value fails
            // the cast.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
