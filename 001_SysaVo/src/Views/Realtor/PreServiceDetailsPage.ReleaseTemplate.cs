namespace SysaVo.Views.Realtor
{
    using SysaVo.ViewModels.Realtor;
    using System.CodeDom.Compiler;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;
    
    
    public partial class PreServiceDetailsPage : BasePage
    {
        
        private DataTemplate CreateReleaseTemplate() {
            return new DataTemplate(() =>
            {
                // Three corners are rounded at 24 and the bottom-right one is square, which gives
                // the bubble its tail.
                var bubble = new BoxView
                {
                    CornerRadius = new CornerRadius(24, 24, 24, 0)
                };
                Grid.SetRow(bubble, 0);
                // Both colors are read once per bubble, when the template runs. A missing key
                // throws at that point.
                bubble.SetOnAppTheme<object>(
                    VisualElement.BackgroundColorProperty,
                    GetStaticResource("LightBackgroundPreService"),
                    GetStaticResource("DarkBackgroundPreService"));
                
                var descriptionLabel = new Label
                {
                    Style = (Style)GetStaticResource("Small"),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetRow(descriptionLabel, 0);
                descriptionLabel.SetBinding(Label.TextProperty, "[descricao]");
                
                var dateLabel = new Label
                {
                    Style = (Style)GetStaticResource("ExtraSmall"),
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetRow(dateLabel, 1);
                dateLabel.SetBinding(Label.TextProperty, "[data]");
                
                var textGrid = new Grid
                {
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*"),
                    RowSpacing = 4,
                    Margin = new Thickness(16)
                };
                textGrid.Children.Add(descriptionLabel);
                textGrid.Children.Add(dateLabel);
                
                // The single Auto row is sized by the text grid, with its 16 margin. The bubble,
                // added first, stretches behind the text to the same size.
                var bubbleGrid = new Grid
                {
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto"),
                    Margin = new Thickness(0, 16, 0, 0)
                };
                Grid.SetColumn(bubbleGrid, 1);
                bubbleGrid.Children.Add(bubble);
                bubbleGrid.Children.Add(textGrid);
                
                var container = new StackLayout();
                container.Children.Add(bubbleGrid);
                return container;
            });
        }
        
        /// <summary>
        /// The page's resources win over the application's. When neither has the key, the
        /// application indexer throws instead of returning null.
        /// </summary>
        private object GetStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
