/*
 * Builds the properties page in code, binding its search, sort, filter, pickups toggle and
 * incrementally loaded list to named view-model members.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;
using SysaVo.Controls;

namespace SysaVo.Views.Realtor {
    public partial class RealtorPropertiesPage : BasePage {
        private void InitializeComponent() {
            var rootGrid = new Grid();
            var arrowBack = new ImageButton();

            var nameScope = NameScope.GetNameScope(this) as NameScope ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("BaseView", this);
            if (StyleId == null) StyleId = "BaseView";
            ((INameScope)nameScope).RegisterName("ArrowBack", arrowBack);
            if (arrowBack.StyleId == null) arrowBack.StyleId = "ArrowBack";
            BaseView = this;
            ArrowBack = arrowBack;

            Style = FindResource<Style>("PageStyle");
            Shell.SetNavBarIsVisible(this, false);

            rootGrid.RowDefinitions = new RowDefinitionCollection {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            };

            var headerGrid = new Grid {
                HeightRequest = 64d,
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(headerGrid, 0);

            Grid.SetColumn(arrowBack, 0);
            arrowBack.VerticalOptions = LayoutOptions.Fill;
            arrowBack.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
            arrowBack.Padding = new Thickness(16d, 0d, 0d, 0d);
            arrowBack.BackgroundColor = Color.Transparent;
            arrowBack.SetBinding(ImageButton.CommandProperty, new Binding("BackCommand"));
            headerGrid.Children.Add(arrowBack);

            var titleLabel = new Label {
                Text = "Imóveis",
                Style = FindResource<Style>("Large"),
                Margin = new Thickness(16d, 0d, 0d, 0d),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(titleLabel, 1);
            headerGrid.Children.Add(titleLabel);
            rootGrid.Children.Add(headerGrid);

            var searchFrame = new Frame {
                HeightRequest = 48d,
                Margin = new Thickness(16d, 16d, 16d, 0d)
            };
            Grid.SetRow(searchFrame, 1);

            var searchGrid = new Grid {
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var searchBar = new CustomSearch {
                Placeholder = "Busque aqui seu imóvel",
                FontFamily = "WorkSans-Light"
            };
            searchBar.SetBinding(SearchBar.TextProperty, new Binding("SearchText"));
            searchBar.SetBinding(SearchBar.SearchCommandProperty, new Binding("SearchCommand"));
            searchGrid.Children.Add(searchBar);

            var sortImage = new Image {
                Source = "sort.png",
                Margin = new Thickness(16d, 0d, 16d, 0d),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(sortImage, 1);
            searchGrid.Children.Add(sortImage);

            var sortButton = new Button {
                Style = FindResource<Style>("ButtonTransparent"),
                WidthRequest = 50d,
                Margin = new Thickness(0d)
            };
            Grid.SetColumn(sortButton, 1);
            sortButton.SetBinding(Button.CommandProperty, new Binding("SortCommand"));
            searchGrid.Children.Add(sortButton);

            var filterImage = new Image {
                Margin = new Thickness(4d, 0d, 24d, 0d),
                Source = "filter.png",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(filterImage, 2);
            searchGrid.Children.Add(filterImage);

            var filterButton = new Button {
                Margin = new Thickness(0d),
                WidthRequest = 56d,
                HorizontalOptions = LayoutOptions.End,
                Style = FindResource<Style>("ButtonTransparent")
            };
            Grid.SetColumn(filterButton, 2);
            filterButton.SetBinding(Button.CommandProperty, new Binding("FilterCommand"));
            searchGrid.Children.Add(filterButton);

            searchFrame.Content = searchGrid;
            rootGrid.Children.Add(searchFrame);

            var summaryGrid = new Grid {
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Margin = new Thickness(16d, 8d, 16d, 0d)
            };
            Grid.SetRow(summaryGrid, 2);

            var totalStack = new StackLayout {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = 4d,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(totalStack, 0);
            totalStack.Children.Add(new Label {
                Text = "Total",
                FontFamily = "WorkSans-Light"
            });
            var totalValueLabel = new Label { FontFamily = "WorkSans-Bold" };
            totalValueLabel.SetBinding(Label.TextProperty, new Binding("Total"));
            totalStack.Children.Add(totalValueLabel);
            summaryGrid.Children.Add(totalStack);

            var pickupsGrid = new Grid {
                HorizontalOptions = LayoutOptions.End,
                RowDefinitions = new RowDefinitionCollection {
                    new RowDefinition { Height = GridLength.Auto }
                },
                WidthRequest = 108d
            };
            Grid.SetColumn(pickupsGrid, 1);

            var pickupsFrame = new Frame {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BorderColor = Color.Transparent,
                BackgroundColor = FindResource<Color>("Primary")
            };
            pickupsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPickupsSelected"));
            Grid.SetRow(pickupsFrame, 0);
            pickupsGrid.Children.Add(pickupsFrame);

            var pickupsLabel = new Label {
                Text = "Minhas captações",
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "WorkSans-Light",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(pickupsLabel, 0);
            pickupsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPickupsSelected", converter: FindResource<IValueConverter>("InverterConverter")));
            pickupsGrid.Children.Add(pickupsLabel);

            var pickupsSelectedLabel = new Label {
                Text = "Minhas captações",
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "WorkSans-Bold"
            };
            Grid.SetRow(pickupsSelectedLabel, 0);
            pickupsSelectedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPickupsSelected"));
            pickupsGrid.Children.Add(pickupsSelectedLabel);

            var pickupsButton = new Button {
                HeightRequest = 48d,
                HorizontalOptions = LayoutOptions.Fill,
                Style = FindResource<Style>("ButtonTransparent")
            };
            Grid.SetRowSpan(pickupsButton, 1);
            pickupsButton.SetBinding(Button.CommandProperty, new Binding("PickupsCommand"));
            pickupsGrid.Children.Add(pickupsButton);

            summaryGrid.Children.Add(pickupsGrid);
            rootGrid.Children.Add(summaryGrid);

            var separator = new Line {
                Margin = new Thickness(16d, 8d, 16d, 0d)
            };
            Grid.SetRow(separator, 3);
            rootGrid.Children.Add(separator);

            var propertiesView = new CustomCollectionView {
                SelectionMode = SelectionMode.Single,
                RemainingItemsThreshold = 1,
                BackgroundColor = Color.Transparent,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0d }
            };
            Grid.SetRow(propertiesView, 4);
            propertiesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PropertiesList"));
            propertiesView.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedProperty"));
            propertiesView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("LoadMoreCommand"));

            var itemTemplate = new DataTemplate();
            var templateLoader = new PropertyCardTemplate {
                parentValues = new object[] { itemTemplate, propertiesView, rootGrid, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            propertiesView.ItemTemplate = itemTemplate;
            rootGrid.Children.Add(propertiesView);

            var busyIndicator = new ActivityIndicator {
                HeightRequest = 32d,
                WidthRequest = 32d,
                Margin = new Thickness(0d, 16d, 0d, 0d),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            Grid.SetRow(busyIndicator, 2);
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            rootGrid.Children.Add(busyIndicator);

            Content = rootGrid;
        }

        private static T FindResource<T>(string key) {
            // A key missing from the application resources, or a value that is not a T, throws
            // here.
            return (T)Application.Current.Resources[key];
        }
    }
}
