/*
 * Shows one property in detail. After the XAML loads, the constructor attaches item templates
 * built in code to the gallery, features, tours and categories views. It then creates a
 * PropertiesDetailsViewModel from the property JSON and the selecting flag. The templates read
 * JObject fields through indexer paths. A gallery tap calls GalleryCommand on BaseView's binding
 * context, and colors and styles come from GetResource.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using Newtonsoft.Json.Linq;
using SysaVo.ViewModels.Realtor;

namespace SysaVo.Views.Realtor
{
    public partial class PropertiesDetailsPage : BasePage
    {
        /// <summary>
        /// selecting: opened from the property selection of a service, so the page offers
        /// "Selecionar" instead of the realtor's options.
        /// </summary>
        public PropertiesDetailsPage(JObject property, bool selecting)
        {
            InitializeComponent();
            GalleryView.ItemTemplate = GalleryImageTemplate;
            BindableLayout.SetItemTemplate(FeaturesView, DescriptionRowTemplate);
            BindableLayout.SetItemTemplate(ToursView, WebView360Template);
            BindableLayout.SetItemTemplate(CategoriesView, CreateCategoryTemplate());
            ViewModel = new PropertiesDetailsViewModel(property, selecting);
        }

        /// <summary>
        /// This is an expression-bodied property, so each read returns a new DataTemplate. Its
        /// factory runs once for every gallery item.
        /// </summary>
        DataTemplate GalleryImageTemplate => new DataTemplate(() =>
        {
            var frame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0
            };

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Inside the template the binding context is the gallery item, so the command is
            // reached through BaseView's BindingContext instead.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GalleryCommand", source: BaseView));
            // The path "." passes the tapped item itself as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            frame.GestureRecognizers.Add(tap);

            var image = new CachedImage
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(0),
                DownsampleToViewSize = true
            };
            // This is an indexer path, so it reads the "foto_thumb_OK" field of the item's
            // JObject.
            image.SetBinding(CachedImage.SourceProperty, "[foto_thumb_OK]");

            frame.Content = image;
            return frame;
        });

        DataTemplate WebView360Template => new DataTemplate(() =>
        {
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };

            var webView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 280
            };
            Grid.SetColumn(webView, 0);
            // The path "." makes each tour item the web view's source. The fixed height of 280
            // gives each tour its own row.
            webView.SetBinding(WebView.SourceProperty, ".");

            grid.Children.Add(webView);
            return grid;
        });

        DataTemplate DescriptionRowTemplate => new DataTemplate(() =>
        {
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Margin = new Thickness(0, 12, 0, 0),
                HeightRequest = 32
            };

            var shape = new BoxView
            {
                HeightRequest = 32,
                CornerRadius = 16,
                Margin = new Thickness(4, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Picks the rounded background color from the light or dark resource that matches the
            // current app theme.
            shape.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)GetResource("LightBackgroundShape"),
                (Color)GetResource("DarkBackgroundShape"));
            grid.Children.Add(shape);

            var label = new Label
            {
                FontFamily = "WorkSans-Regular",
                Margin = new Thickness(8, 0),
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)GetResource("Small")
            };
            Grid.SetColumn(label, 0);
            // Shows the "descricao" field. NoWrap keeps it on one line inside the 32-unit pill.
            label.SetBinding(Label.TextProperty, "[descricao]");
            grid.Children.Add(label);

            return grid;
        });

        /// <summary>
        /// Looks up the key in the page's own resources first, then falls back to the
        /// application-wide resources. A key missing from both makes the application dictionary's
        /// indexer throw.
        /// </summary>
        object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
