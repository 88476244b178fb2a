/*
 * Builds in code the Xamarin.Forms data templates that show a property's categories on this page.
 * Each category is a label bound to the "categoria" key, a wrapping row of items bound to "itens",
 * and a separator line. Each item is a rounded pill holding a single-line label bound to
 * "descricao". Colors and text style come through FindResource, which looks in the page's
 * resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;


namespace SysaVo.Views.Realtor
{
    public partial class PropertiesDetailsPage : BasePage
    {
        private DataTemplate CreateCategoryTemplate()
        {
            return new DataTemplate(() =>
            {
                var categoryLabel = new Label
                {
                    FontFamily = "WorkSans-Medium",
                    HorizontalOptions = LayoutOptions.Start
                };
                // The bracketed path binds through the bound object's indexer with that key, not
                // through a named property.
                categoryLabel.SetBinding(Label.TextProperty, "[categoria]");

                var itemsLayout = new FlexLayout
                {
                    Direction = FlexDirection.Row,
                    Wrap = FlexWrap.Wrap,
                    Margin = new Thickness(0, 4, 0, 0),
                    AlignItems = FlexAlignItems.Start,
                    JustifyContent = FlexJustify.Start
                };
                // A FlexLayout with Wrap lets the item pills move onto a new row when the current
                // row is full.
                itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "[itens]");
                // Each element of the "itens" collection gets its own view from this template.
                BindableLayout.SetItemTemplate(itemsLayout, CreateCategoryItemTemplate());

                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0, 0, 16)
                };
                layout.Children.Add(categoryLabel);
                layout.Children.Add(itemsLayout);
                layout.Children.Add(new Line { Margin = new Thickness(0, 16, 0, 0) });

                return layout;
            });
        }

        private DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                    Margin = new Thickness(0, 12, 0, 0),
                    HeightRequest = 32
                };

                // A corner radius of 16 on a height of 32 makes both ends fully round.
                var shape = new BoxView
                {
                    HeightRequest = 32,
                    CornerRadius = new CornerRadius(16),
                    Margin = new Thickness(4, 0, 4, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                shape.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                    FindResource("LightBackgroundShape"),
                    FindResource("DarkBackgroundShape"));
                grid.Children.Add(shape);

                var descriptionLabel = new Label
                {
                    FontFamily = "WorkSans-Regular",
                    Margin = new Thickness(8, 0, 8, 0),
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = FindResource("Small") as Style
                };
                // The label and the box share column 0, so the text sits over the box, which was
                // added first and so draws beneath it.
                Grid.SetColumn(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, "[descricao]");
                grid.Children.Add(descriptionLabel);

                return grid;
            });
        }

        /// <summary>
        /// A key found in the page's resources wins over the same key at application level; a key
        /// found in neither returns null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
