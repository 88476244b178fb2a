/*
 * Displays a property's details page from a JObject, building the repeated feature-group views in
 * code instead of XAML. The constructor wraps the JObject in a view model and attaches a category
 * template to CategoriesList. Each category item binds through indexer paths, so its binding
 * context must support string-key lookup, as a JObject does. The category template nests the item
 * template, and both pull theme colours and styles through FindResource.
 */
using SysaVo.Models;
using SysaVo.ViewModels.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties
{
    public partial class PropertyDetailsPage : BasePage
    {

        public PropertyDetailsPage(JObject property)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the XAML elements created there already exist
            // when bindings resolve against this view model.
            BindingContext = new PropertyDetailsViewModel(property);
            // The feature groups are built in code.
            BindableLayout.SetItemTemplate(CategoriesList, CreateCategoryTemplate());
        }

        private DataTemplate CreateCategoryTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(0, 0, 0, 16)
                };

                var categoryLabel = new Label
                {
                    FontFamily = "WorkSans-Medium",
                    HorizontalOptions = LayoutOptions.Start
                };
                // The indexer path reads the "categoria" key of the category object bound to this
                // view.
                categoryLabel.SetBinding(Label.TextProperty, "[categoria]");
                container.Children.Add(categoryLabel);

                var itemsLayout = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.Wrap,
                    Margin = new Thickness(0, 4, 0, 0),
                    AlignItems = FlexAlignItems.Start,
                    JustifyContent = FlexJustify.Start
                };
                // The category's "itens" value becomes the chips' source, and the FlexLayout wraps
                // them onto new rows when the width runs out.
                itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "[itens]");
                // A fresh item template is built for each category view the outer template
                // creates.
                BindableLayout.SetItemTemplate(itemsLayout, CreateItemTemplate());
                container.Children.Add(itemsLayout);

                // The line after the chips separates this category from the next, 16 units below
                // them.
                container.Children.Add(new Xamarin.Forms.Shapes.Line
                {
                    Margin = new Thickness(0, 16, 0, 0)
                });

                return container;
            });
        }

        private DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(0, 12, 0, 0),
                    HeightRequest = 32
                };
                // With one star column, the background and the label share column 0, so the text
                // sits over the rounded pill.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var background = new BoxView
                {
                    HeightRequest = 32,
                    CornerRadius = new CornerRadius(16),
                    Margin = new Thickness(4, 0, 4, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Swaps the pill colour when the app theme changes between light and dark.
                background.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                    FindResource("LightBackgroundShape"),
                    FindResource("DarkBackgroundShape"));
                grid.Children.Add(background);

                var descriptionLabel = new Label
                {
                    FontFamily = "WorkSans-Regular",
                    Margin = new Thickness(8, 0, 8, 0),
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = FindResource("Small") as Style
                };
                Grid.SetColumn(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, "[descricao]");
                grid.Children.Add(descriptionLabel);

                return grid;
            });
        }

        private object FindResource(string key)
        {
            // Page resources win over application resources; a key found in neither gives null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
