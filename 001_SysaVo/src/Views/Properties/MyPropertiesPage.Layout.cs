/*
 * Builds the page layout in code: a header with back and report buttons, a profile row that opens
 * a dialog, two grouped pull-to-refresh lists over the same Properties source (ShowExpander picks
 * which one shows), and a spinner shown while busy.
 */
using SysaVo.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPropertiesPage : BasePage
    {
        private MyPropertiesPage BaseView;
        private ImageButton ArrowBack;
        private ImageButton btnMoreOptions;

        public MyPropertiesPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("BaseView", this);
            if (StyleId == null) StyleId = "BaseView";

            ArrowBack = new ImageButton
            {
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            nameScope.RegisterName("ArrowBack", ArrowBack);
            if (ArrowBack.StyleId == null) ArrowBack.StyleId = "ArrowBack";

            btnMoreOptions = new ImageButton
            {
                Source = "more.png",
                Padding = new Thickness(0, 0, 16, 0),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End
            };
            nameScope.RegisterName("btnMoreOptions", btnMoreOptions);
            if (btnMoreOptions.StyleId == null) btnMoreOptions.StyleId = "btnMoreOptions";

            BaseView = this;

            Shell.SetNavBarIsVisible(this, false);
            Style = (Style)GetStaticResource("PageStyle");

            var rootGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*"),
                RowSpacing = 0
            };

            var headerStack = new StackLayout { Spacing = 16 };
            Grid.SetRow(headerStack, 0);

            var headerGrid = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*")
            };

            Grid.SetColumn(ArrowBack, 0);
            ArrowBack.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
            ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");
            headerGrid.Children.Add(ArrowBack);

            var titleLabel = new Label
            {
                Margin = new Thickness(16, 0, 0, 0),
                Style = (Style)GetStaticResource("Large"),
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, "Title");
            headerGrid.Children.Add(titleLabel);

            Grid.SetColumnSpan(btnMoreOptions, 2);
            btnMoreOptions.SetBinding(VisualElement.IsVisibleProperty, "ShowReportsMenu");
            btnMoreOptions.SetBinding(ImageButton.CommandProperty, "ReportsCommand");
            headerGrid.Children.Add(btnMoreOptions);

            headerStack.Children.Add(headerGrid);

            var profileFrame = new Frame
            {
                Margin = new Thickness(16, 0, 16, 0),
                HeightRequest = 48,
                Padding = new Thickness(12, 0, 12, 0)
            };

            var profileGrid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,Auto,Auto"),
                VerticalOptions = LayoutOptions.Center
            };

            var profileNameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)GetStaticResource("Small"),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontFamily = "WorkSans-Regular"
            };
            Grid.SetColumn(profileNameLabel, 0);
            profileNameLabel.SetBinding(Label.TextProperty, "ProfileName");
            profileGrid.Children.Add(profileNameLabel);

            var viewAsLabel = new Label
            {
                Text = "Visualizar como",
                Style = (Style)GetStaticResource("ExtraSmall"),
                Margin = new Thickness(0, 0, 4, 0),
                TextColor = (Color)GetStaticResource("TabColor"),
                TextTransform = TextTransform.Uppercase,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "WorkSans-Regular"
            };
            Grid.SetColumn(viewAsLabel, 1);
            profileGrid.Children.Add(viewAsLabel);

            var expanderButton = new ImageButton
            {
                Source = "header_expander_arrow_up.png",
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(expanderButton, 2);
            expanderButton.SetBinding(ImageButton.CommandProperty, "OpenDialogCommand");
            profileGrid.Children.Add(expanderButton);

            var profileButton = new Button { BackgroundColor = Color.Transparent };
            Grid.SetColumnSpan(profileButton, 3);
            profileButton.SetBinding(Button.CommandProperty, "OpenDialogCommand");
            profileGrid.Children.Add(profileButton);

            profileFrame.Content = profileGrid;
            headerStack.Children.Add(profileFrame);
            rootGrid.Children.Add(headerStack);

            var propertiesRefreshView = new RefreshView();
            Grid.SetRow(propertiesRefreshView, 1);
            propertiesRefreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
            propertiesRefreshView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: (IValueConverter)GetStaticResource("InverterConverter")));
            propertiesRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            propertiesRefreshView.SetBinding(VisualElement.IsVisibleProperty, "ShowExpander");

            var propertiesList = new CustomCollectionView
            {
                Margin = new Thickness(16, 16, 16, 0),
                RemainingItemsThreshold = 0,
                IsGrouped = true,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 16 },
                GroupHeaderTemplate = new DataTemplate(LoadPropertyGroupHeader),
                ItemTemplate = new DataTemplate(LoadPropertyItem)
            };
            propertiesList.SetBinding(ItemsView.ItemsSourceProperty, "Properties");
            propertiesList.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "LoadMoreCommand");

            propertiesRefreshView.Content = propertiesList;
            rootGrid.Children.Add(propertiesRefreshView);

            var selectableRefreshView = new RefreshView();
            Grid.SetRow(selectableRefreshView, 1);
            selectableRefreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
            selectableRefreshView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: (IValueConverter)GetStaticResource("InverterConverter")));
            selectableRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            selectableRefreshView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowExpander", converter: (IValueConverter)GetStaticResource("InverterConverter")));

            var selectableList = new CustomCollectionView
            {
                Margin = new Thickness(16, 16, 16, 0),
                ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepItemsInView,
                RemainingItemsThreshold = 0,
                SelectionMode = SelectionMode.Single,
                IsGrouped = true,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 16 },
                GroupHeaderTemplate = new DataTemplate(LoadSelectablePropertyGroupHeader),
                ItemTemplate = new DataTemplate(LoadSelectablePropertyItem)
            };
            Grid.SetRow(selectableList, 1);
            selectableList.SetBinding(ItemsView.ItemsSourceProperty, "Properties");
            selectableList.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "LoadMoreCommand");
            selectableList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedProperty");

            selectableRefreshView.Content = selectableList;
            rootGrid.Children.Add(selectableRefreshView);

            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                Margin = new Thickness(0, 16, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            Grid.SetRow(busyIndicator, 1);
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            rootGrid.Children.Add(busyIndicator);

            Content = rootGrid;
        }

        /// <summary>
        /// Checks the page's own resources first, then the application's; a key missing from both
        /// makes the application indexer throw, and it returns null if there is no current
        /// application.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources[key];
        }
    }
}
