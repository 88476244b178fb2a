/*
 * Builds the property-list page in code: header, search/sort/filter bar, totals with a pickups
 * toggle, an incrementally loaded list and a floating selected-count button, all bound to
 * view-model properties and commands by name.
 */
using SysaVo.Controls;
using SysaVo.ViewModels.SelectingServices;
using SysaVo.Views.Properties;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace SysaVo.Views.SelectingServices
{
    public partial class PropertiesPage : BasePage
    {
        private PropertiesPage BaseView;
        private ImageButton ArrowBack;
        private Frame frameAnimation;

        private object FindResource(string key)
        {
            // Page-level resources win over application ones; a key missing from both makes the
            // application dictionary's indexer throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            BaseView = this;
            Style = (Style)FindResource("PageStyle");
            Shell.SetNavBarIsVisible(this, false);

            var root = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Header
            var header = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            ArrowBack = new ImageButton
            {
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            ArrowBack.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
            ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");
            header.Children.Add(ArrowBack, 0, 0);

            var title = new Label
            {
                Text = "Imóveis",
                Style = (Style)FindResource("Large"),
                Margin = new Thickness(16, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };
            header.Children.Add(title, 1, 0);

            root.Children.Add(header, 0, 0);

            // Search, sort and filter
            var searchGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var search = new CustomSearch
            {
                Placeholder = "Busque aqui seu imóvel",
                FontFamily = "WorkSans-Light"
            };
            search.SetBinding(SearchBar.TextProperty, "SearchText");
            search.SetBinding(SearchBar.SearchCommandProperty, "SearchCommand");
            searchGrid.Children.Add(search);

            var sortImage = new Image
            {
                Source = "sort.png",
                Margin = new Thickness(16, 0, 16, 0),
                VerticalOptions = LayoutOptions.Center
            };
            searchGrid.Children.Add(sortImage, 1, 0);

            var sortButton = new Button
            {
                Style = (Style)FindResource("ButtonTransparent"),
                Margin = new Thickness(0)
            };
            sortButton.SetBinding(Button.CommandProperty, "SortCommand");
            searchGrid.Children.Add(sortButton, 1, 0);

            var filterImage = new Image
            {
                Margin = new Thickness(4, 0, 24, 0),
                Source = "filter.png",
                VerticalOptions = LayoutOptions.Center
            };
            searchGrid.Children.Add(filterImage, 2, 0);

            var filterButton = new Button
            {
                Margin = new Thickness(0),
                Style = (Style)FindResource("ButtonTransparent")
            };
            filterButton.SetBinding(Button.CommandProperty, "FilterCommand");
            searchGrid.Children.Add(filterButton, 2, 0);

            var searchFrame = new Frame
            {
                HeightRequest = 48,
                Margin = new Thickness(16, 16, 16, 0),
                Content = searchGrid
            };
            root.Children.Add(searchFrame, 0, 1);

            // Total and pickups switch
            var summaryGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Margin = new Thickness(16, 0, 16, 0)
            };

            var totalLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = 4,
                VerticalOptions = LayoutOptions.Center
            };
            totalLayout.Children.Add(new Label
            {
                Text = "Total",
                FontFamily = "WorkSans-Light"
            });
            var totalLabel = new Label { FontFamily = "WorkSans-Bold" };
            totalLabel.SetBinding(Label.TextProperty, "Total");
            totalLayout.Children.Add(totalLabel);
            summaryGrid.Children.Add(totalLayout, 0, 0);

            var pickupsGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                WidthRequest = 108
            };

            var pickupsSelectedFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BorderColor = Color.Transparent,
                BackgroundColor = (Color)FindResource("Primary")
            };
            pickupsSelectedFrame.SetBinding(IsVisibleProperty, "IsPickupsSelected");
            pickupsGrid.Children.Add(pickupsSelectedFrame, 0, 0);

            var pickupsLabel = new Label
            {
                Text = "Minhas captações",
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "WorkSans-Light",
                VerticalOptions = LayoutOptions.Center
            };
            pickupsLabel.SetBinding(IsVisibleProperty, new Binding("IsPickupsSelected", converter: (IValueConverter)FindResource("InverterConverter")));
            pickupsGrid.Children.Add(pickupsLabel, 0, 0);

            var pickupsSelectedLabel = new Label
            {
                Text = "Minhas captações",
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "WorkSans-Bold"
            };
            pickupsSelectedLabel.SetBinding(IsVisibleProperty, "IsPickupsSelected");
            pickupsGrid.Children.Add(pickupsSelectedLabel, 0, 0);

            var pickupsButton = new Button
            {
                HeightRequest = 48,
                HorizontalOptions = LayoutOptions.Fill,
                Style = (Style)FindResource("ButtonTransparent")
            };
            Grid.SetRowSpan(pickupsButton, 1);
            pickupsButton.SetBinding(Button.CommandProperty, "PickupsCommand");
            pickupsGrid.Children.Add(pickupsButton);

            summaryGrid.Children.Add(pickupsGrid, 1, 0);
            root.Children.Add(summaryGrid, 0, 2);

            var separator = new Xamarin.Forms.Shapes.Line
            {
                Margin = new Thickness(16, 8, 16, 0)
            };
            root.Children.Add(separator, 0, 3);

            // Properties list
            var propertiesView = new CustomCollectionView
            {
                SelectionMode = SelectionMode.Single,
                RemainingItemsThreshold = 2,
                BackgroundColor = Color.Transparent,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0 },
                ItemTemplate = new DataTemplate(CreatePropertyItem)
            };
            propertiesView.SetBinding(ItemsView.ItemsSourceProperty, "PropertiesList");
            propertiesView.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedProperty");
            propertiesView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "LoadMoreCommand");
            root.Children.Add(propertiesView, 0, 4);

            // Floating selection button
            frameAnimation = new Frame
            {
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 60,
                Margin = new Thickness(8, 8, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                CornerRadius = 30
            };
            frameAnimation.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#fafafa"), Color.FromHex("#262626"));
            frameAnimation.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.IsShadowEnabledProperty, true);
            frameAnimation.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowColorProperty, Color.Black);
            frameAnimation.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowOffsetProperty, new Size(4, 16));
            frameAnimation.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowOpacityProperty, 0.5);

            var selectionGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Margin = new Thickness(8, 0, 8, 0),
                ColumnSpacing = 8,
                VerticalOptions = LayoutOptions.Center
            };

            var serviceImage = new Image
            {
                Source = "realtor_select_service.png",
                VerticalOptions = LayoutOptions.Center
            };
            selectionGrid.Children.Add(serviceImage, 0, 0);

            var serviceLabel = new Label
            {
                FontFamily = "WorkSans-Regular",
                Style = (Style)FindResource("Small"),
                Text = "Ver \natendimento",
                VerticalOptions = LayoutOptions.Center
            };
            selectionGrid.Children.Add(serviceLabel, 1, 0);

            var countLabel = new Label
            {
                FontFamily = "WorkSans-Bold",
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            countLabel.SetBinding(Label.TextProperty, "SelectedPropertiesList.Count");

            var countFrame = new Frame
            {
                HeightRequest = 32,
                WidthRequest = 32,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.Transparent,
                BackgroundColor = (Color)FindResource("Primary"),
                CornerRadius = 16,
                Content = countLabel
            };
            selectionGrid.Children.Add(countFrame, 2, 0);

            var saveButton = new Button
            {
                Style = (Style)FindResource("ButtonTransparent")
            };
            Grid.SetColumnSpan(saveButton, 3);
            saveButton.SetBinding(Button.CommandProperty, "SavePropertiesCommand");
            selectionGrid.Children.Add(saveButton);

            frameAnimation.Content = selectionGrid;
            root.Children.Add(frameAnimation, 0, 4);

            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                Margin = new Thickness(0, 16, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
            root.Children.Add(busyIndicator, 0, 2);

            Content = root;
        }
    }
}
