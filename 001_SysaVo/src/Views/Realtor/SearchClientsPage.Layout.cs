/*
 * Builds the client search page in code and binds each control by path to the page's binding
 * context. The bound paths are the back, filter, search, create and load-more commands, the search
 * text, the three filter statuses, the search box's visibility, the result total and the client
 * list. Styles, colours and converters all come through FindResource, so every key used must exist
 * in the page's or the application's resources before InitializeComponent runs. Client cards are
 * not built here: the list's DataTemplate hands its loading to a ClientCardTemplate, which
 * receives the template, the list, the root grid and the page.
 */
using SysaVo.Controls;
using SysaVo.Models;
using SysaVo.Views;
using SysaVo.Views.Realtor;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class SearchClientsPage : BasePage
    {
        /// <summary>
        /// Assigned only in InitializeComponent, so it is null until that runs.
        /// </summary>
        private ImageButton ArrowBack;

        /// <summary>
        /// Builds the page in code on a seven-row grid: header, caption, filter chips, search box,
        /// result count, list in the only star row, and the create button at the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            Style = (Style)FindResource("PageStyle");
            Shell.SetNavBarIsVisible(this, false);

            var layout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Header with back button and title
            var header = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(header, 0);

            ArrowBack = new ImageButton
            {
                StyleId = "ArrowBack",
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(ArrowBack, 0);
            ArrowBack.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
            ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");
            header.Children.Add(ArrowBack);

            var title = new Label
            {
                Text = "Buscar cliente",
                Style = (Style)FindResource("Large"),
                Margin = new Thickness(16, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(title, 1);
            header.Children.Add(title);
            layout.Children.Add(header);

            var searchByLabel = new Label
            {
                Text = "Busque por:",
                Margin = new Thickness(16, 16, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                TextColor = (Color)FindResource("TabColor"),
                FontFamily = "WorkSans-Regular",
                Style = (Style)FindResource("Small")
            };
            Grid.SetRow(searchByLabel, 1);
            layout.Children.Add(searchByLabel);

            // Filter options
            var filters = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                Margin = new Thickness(16, 16, 16, 0)
            };
            Grid.SetRow(filters, 2);
            filters.Children.Add(CreateFilterOption("Nome", "IsNameFilter"));
            filters.Children.Add(CreateFilterOption("CPF", "IsCpfFilter"));
            filters.Children.Add(CreateFilterOption("Telefone", "IsPhoneFilter"));
            layout.Children.Add(filters);

            // Search box
            var searchBar = new CustomSearch
            {
                Placeholder = "Busque aqui",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchBar.SetBinding(SearchBar.TextProperty, "SearchText");
            searchBar.SetBinding(SearchBar.SearchCommandProperty, "SearchCommand");

            var searchFrame = new Frame
            {
                Margin = new Thickness(16, 16, 16, 0),
                HeightRequest = 48,
                Content = searchBar
            };
            Grid.SetRow(searchFrame, 3);
            searchFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowSearch");
            layout.Children.Add(searchFrame);

            // Results count
            var resultsText = new FormattedString();
            var totalSpan = new Span();
            totalSpan.SetBinding(Span.TextProperty, "Total");
            resultsText.Spans.Add(totalSpan);
            resultsText.Spans.Add(new Span { Text = " resultados" });

            var resultsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = (Color)FindResource("TabColor"),
                FontFamily = "WorkSans-Regular",
                Style = (Style)FindResource("Small"),
                Margin = new Thickness(16, 16, 16, 0),
                FormattedText = resultsText
            };
            Grid.SetRow(resultsLabel, 4);
            layout.Children.Add(resultsLabel);

            // Client list
            var clientsView = new CustomCollectionView
            {
                BackgroundColor = Color.Transparent,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 16 }
            };
            Grid.SetRow(clientsView, 5);
            clientsView.SetBinding(ItemsView.ItemsSourceProperty, "ClientsList");
            clientsView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "LoadMoreCommand");

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new ClientCardTemplate
            {
                parentValues = new object[] { itemTemplate, clientsView, layout, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            clientsView.ItemTemplate = itemTemplate;
            layout.Children.Add(clientsView);

            // Create client button
            var createClientButton = new Button
            {
                Text = "Criar usuário"
            };
            Grid.SetRow(createClientButton, 4);
            createClientButton.SetBinding(Button.CommandProperty, "CreateClientCommand");

            var createClientFrame = new Frame
            {
                Style = (Style)FindResource("PrimaryShapeButton"),
                Content = createClientButton
            };
            Grid.SetRow(createClientFrame, 6);
            layout.Children.Add(createClientFrame);

            Content = layout;
        }

        /// <summary>
        /// Each chip binds its backgrounds to its own status (statusPath) and hands its text to
        /// FilterCommand, so only the tapped chip changes selection state.
        /// </summary>
        private Grid CreateFilterOption(string text, string statusPath)
        {
            // The grid has one auto-width column and no row definitions, so every child shares one
            // cell and the chip is as wide as its labels plus their 12-unit side margins. Its 40
            // height leaves 4 above and below each 32-high centred background.
            var option = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var unselectedBackground = new BoxView
            {
                CornerRadius = 16,
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(unselectedBackground, 0);
            // Each chip stacks two backgrounds in one cell and shows exactly one, with the
            // inverted status binding on this one and the plain binding on the other.
            unselectedBackground.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(statusPath, converter: (IValueConverter)FindResource("InverterConverter")));
            unselectedBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindResource("LightBorder"), (Color)FindResource("Gray300"));
            option.Children.Add(unselectedBackground);

            var selectedBackground = new BoxView
            {
                CornerRadius = 16,
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(selectedBackground, 0);
            selectedBackground.SetBinding(VisualElement.IsVisibleProperty, statusPath);
            // Selected colours swap between themes: the light theme puts GreenDarker text on a
            // GreenLighter background, and the dark theme does the reverse, as the selected label
            // below shows.
            selectedBackground.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindResource("GreenLighter"), (Color)FindResource("GreenDarker"));
            option.Children.Add(selectedBackground);

            // The labels switch with the chip's status as the backgrounds do.
            var labels = new StackLayout
            {
                Spacing = 4,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(12, 0, 12, 0)
            };
            // Column 0 is the only column, so the labels overlap both backgrounds instead of
            // sitting beside them.
            Grid.SetColumn(labels, 0);

            var unselectedLabel = new Label
            {
                Text = text,
                FontFamily = "WorkSans-Medium",
                Style = (Style)FindResource("Small"),
                VerticalOptions = LayoutOptions.Center
            };
            unselectedLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(statusPath, converter: (IValueConverter)FindResource("InverterConverter")));
            unselectedLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindResource("DarkBorder"), (Color)FindResource("Gray600"));
            labels.Children.Add(unselectedLabel);

            // This label has the same text as the unselected one; if both were visible at once,
            // the chip would read its caption twice, e.g. "CPF CPF".
            var selectedLabel = new Label
            {
                Text = text,
                FontFamily = "WorkSans-Medium",
                Style = (Style)FindResource("Small"),
                VerticalOptions = LayoutOptions.Center
            };
            selectedLabel.SetBinding(VisualElement.IsVisibleProperty, statusPath);
            selectedLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindResource("GreenDarker"), (Color)FindResource("GreenLighter"));
            labels.Children.Add(selectedLabel);
            option.Children.Add(labels);

            // The transparent button is added last, so it sits on top of the backgrounds and
            // labels and receives the tap for the whole chip.
            var filterButton = new Button
            {
                HeightRequest = 40,
                Style = (Style)FindResource("ButtonTransparent")
            };
            // A span of one covers the chip's only column, so the button matches the chip's 40
            // height and its width follows the labels.
            Grid.SetColumnSpan(filterButton, 1);
            filterButton.SetBinding(Button.CommandProperty, "FilterCommand");
            // This is a plain value rather than a binding: the chip's own caption, such as "CPF",
            // is what FilterCommand receives.
            filterButton.CommandParameter = text;
            option.Children.Add(filterButton);

            return option;
        }

        /// <summary>
        /// Looks in the page's own resources first, then the application's; a key found in neither
        /// throws from the application dictionary lookup.
        /// </summary>
        private object FindResource(string key)
        {
            // Values are copied into properties once while the page is built, not set as dynamic
            // references, so changing a dictionary entry later does not restyle controls already
            // made.
            return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }
    }
}
