/*
 * Builds the clients screen in code: a header with a back button, a filter bar with the result
 * total, and a client list bound to the view model, which loads more as the list ends.
 */
using SysaVo.Controls;
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class ClientsPage : BasePage
    {
        private ClientsPage BaseView;
        private ImageButton ArrowBack;

        public ClientsPage()
        {
            InitializeComponent();
            this.SetValue(Shell.NavBarIsVisibleProperty, false);
        }

        private void InitializeComponent()
        {
            BaseView = this;
            StyleId = "BaseView";
            Style = (Style)Application.Current.Resources["PageStyle"];
            SetValue(Shell.NavBarIsVisibleProperty, false);

            var rootGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,*")
            };

            // Header
            var headerGrid = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*")
            };
            Grid.SetRow(headerGrid, 0);

            ArrowBack = new ImageButton
            {
                StyleId = "ArrowBack",
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(ArrowBack, 0);
            ArrowBack.SetOnAppThemeChanged(ImageButton.SourceProperty, (ImageSource)"arrow_back_light.png", (ImageSource)"arrow_back_dark.png");
            ArrowBack.SetBinding(ImageButton.CommandProperty, new Binding("BackCommand"));
            headerGrid.Children.Add(ArrowBack);

            var titleLabel = new Label
            {
                Text = "Clientes",
                Style = (Style)Application.Current.Resources["Large"],
                Margin = new Thickness(16, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(titleLabel, 1);
            headerGrid.Children.Add(titleLabel);

            rootGrid.Children.Add(headerGrid);

            // Filter and result count
            var filterBarGrid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*"),
                Margin = new Thickness(16, 0, 16, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(filterBarGrid, 1);

            var filterGrid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto"),
                ColumnSpacing = 8,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(filterGrid, 0);

            var filterImage = new Image
            {
                Source = "filter.png",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(filterImage, 0);
            filterGrid.Children.Add(filterImage);

            var filterLabel = new Label
            {
                Text = "Escolher filtro",
                FontFamily = "WorkSans-Medium",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(filterLabel, 1);
            filterGrid.Children.Add(filterLabel);

            var filterButton = new Button
            {
                HeightRequest = 40,
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumnSpan(filterButton, 2);
            filterButton.SetBinding(Button.CommandProperty, new Binding("FilterCommand"));
            filterGrid.Children.Add(filterButton);

            filterBarGrid.Children.Add(filterGrid);

            var resultsStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(resultsStack, 1);

            resultsStack.Children.Add(new Image
            {
                Source = "user_results.png",
                VerticalOptions = LayoutOptions.Center
            });

            var totalLabel = new Label
            {
                FontFamily = "WorkSans-Bold",
                VerticalOptions = LayoutOptions.Center
            };
            totalLabel.SetBinding(Label.TextProperty, new Binding("Total"));
            resultsStack.Children.Add(totalLabel);

            resultsStack.Children.Add(new Label
            {
                Text = "resultados",
                FontFamily = "WorkSans-Light",
                VerticalOptions = LayoutOptions.Center
            });

            filterBarGrid.Children.Add(resultsStack);

            rootGrid.Children.Add(filterBarGrid);

            // Divider
            var divider = new Xamarin.Forms.Shapes.Line
            {
                Margin = new Thickness(16, 16, 16, 0)
            };
            Grid.SetRow(divider, 2);
            rootGrid.Children.Add(divider);

            // Clients list
            var clientsView = new CustomCollectionView
            {
                SelectionMode = SelectionMode.Single,
                RemainingItemsThreshold = 0,
                BackgroundColor = Color.Transparent,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    ItemSpacing = 0
                },
                ItemTemplate = new DataTemplate(CreateClientTemplate)
            };
            Grid.SetRow(clientsView, 3);
            clientsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ClientsList"));
            clientsView.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedClient"));
            clientsView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("LoadMoreCommand"));
            rootGrid.Children.Add(clientsView);

            // Loading indicator
            var loadingIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                Margin = new Thickness(0, 16, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            Grid.SetRow(loadingIndicator, 1);
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            rootGrid.Children.Add(loadingIndicator);

            Content = rootGrid;
        }

        protected override void OnAppearing()
        {
            var view = (this.BindingContext as ClientsPageViewModel);
            
            // Fetch is fire-and-forget, so the page appears without waiting for it.
            if (!view.HasLoaded)
                _ = view.GetClientsAsync();

            base.OnAppearing();
        }
    }
}
