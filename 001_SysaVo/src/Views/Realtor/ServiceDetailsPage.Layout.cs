/*
 * Builds the service details page in code: header, scrollable service summary, refreshable
 * releases list and a message input shown only while the service isn't closed.
 */
using SysaVo.Controls;
using SysaVo.ViewModels;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor;

public partial class ServiceDetailsPage : BasePage
{
    private ServiceDetailsPage BaseView;
    private ImageButton ArrowBack;
    private CustomCollectionView ReleasesCollection;
    private CustomEditor TextOccurrence;

    private T GetResource<T>(string key)
    {
        // Page resources take precedence; otherwise the key is read from the application's
        // resources.
        if (Resources != null && Resources.TryGetValue(key, out object value))
            return (T)value;

        return (T)Application.Current.Resources[key];
    }

    private void InitializeComponent()
    {
        BaseView = this;
        Style = GetResource<Style>("PageStyle");
        Shell.SetNavBarIsVisible(this, false);

        var layout = new KeyboardView
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            }
        };

        // Header
        var header = new Grid
        {
            HeightRequest = 64,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto }
            }
        };
        Grid.SetRow(header, 0);

        ArrowBack = new ImageButton
        {
            VerticalOptions = LayoutOptions.Fill,
            Padding = new Thickness(16, 0, 0, 0),
            BackgroundColor = Color.Transparent
        };
        Grid.SetColumn(ArrowBack, 0);
        ArrowBack.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "arrow_back_light.png", "arrow_back_dark.png");
        ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");
        header.Children.Add(ArrowBack);

        var titleStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.Center,
            Spacing = 0,
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetColumn(titleStack, 1);

        titleStack.Children.Add(new Label
        {
            Text = "Atendimento",
            Style = GetResource<Style>("Large"),
            Margin = new Thickness(16, 0, 0, 0),
            FontFamily = "WorkSans-Medium",
            HorizontalOptions = LayoutOptions.Start
        });

        var statusLabel = new Label
        {
            Style = GetResource<Style>("Small"),
            Margin = new Thickness(16, 0, 0, 0),
            HorizontalOptions = LayoutOptions.Start,
            FontFamily = "WorkSans-Regular"
        };
        statusLabel.SetBinding(Label.TextProperty, "UserStatus");
        statusLabel.SetBinding(Label.TextColorProperty,
            new Binding("UserStatus", converter: GetResource<IValueConverter>("UserStatusColorConverter")));
        titleStack.Children.Add(statusLabel);
        header.Children.Add(titleStack);

        var whatsButton = new ImageButton
        {
            Source = "whats.png",
            Padding = new Thickness(8, 0, 16, 0),
            BackgroundColor = Color.Transparent,
            VerticalOptions = LayoutOptions.FillAndExpand,
            IsVisible = false
        };
        Grid.SetColumn(whatsButton, 2);
        header.Children.Add(whatsButton);

        var moreButton = new ImageButton
        {
            Source = "more.png",
            Padding = new Thickness(0, 0, 16, 0),
            BackgroundColor = Color.Transparent,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetColumn(moreButton, 3);
        moreButton.SetBinding(ImageButton.CommandProperty, "ShowMenuCommand");
        header.Children.Add(moreButton);

        layout.Children.Add(header);

        // Service summary
        var summaryStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 0
        };
        Grid.SetRow(summaryStack, 1);

        var detailsStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            Orientation = StackOrientation.Horizontal,
            VerticalOptions = LayoutOptions.Center,
            Spacing = 16,
            Padding = new Thickness(16, 0, 16, 0)
        };

        var orderStack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 0,
            VerticalOptions = LayoutOptions.Center
        };
        orderStack.Children.Add(new Label
        {
            Text = "N. ordem",
            FontFamily = "WorkSans-Light",
            HorizontalOptions = LayoutOptions.Center,
            Style = GetResource<Style>("ExtraSmall")
        });
        var orderLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            FontFamily = "WorkSans-Medium",
            Style = GetResource<Style>("ExtraSmall")
        };
        orderLabel.SetBinding(Label.TextProperty, "Service[id]");
        orderStack.Children.Add(orderLabel);
        detailsStack.Children.Add(orderStack);

        var typeStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 4,
            VerticalOptions = LayoutOptions.Center
        };
        typeStack.Children.Add(new Image
        {
            Source = "atendimento_locacao.png",
            VerticalOptions = LayoutOptions.Center
        });
        var typeLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "WorkSans-Bold",
            Style = GetResource<Style>("Small")
        };
        typeLabel.SetBinding(Label.TextProperty, "Service[tipo_lve]");
        typeStack.Children.Add(typeLabel);
        detailsStack.Children.Add(typeStack);

        var priceStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 0,
            VerticalOptions = LayoutOptions.Center
        };
        priceStack.SetBinding(IsVisibleProperty, "Service[valor_]");
        priceStack.Children.Add(new Image
        {
            Source = "atendimento_valor.png",
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 0, 4, 0)
        });
        priceStack.Children.Add(new Label
        {
            Text = "R$",
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "WorkSans-Light",
            FontSize = 8
        });
        var priceLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "WorkSans-Bold",
            Style = GetResource<Style>("Small")
        };
        priceLabel.SetBinding(Label.TextProperty, new Binding("Service[valor]", stringFormat: "{0:N}"));
        priceStack.Children.Add(priceLabel);
        detailsStack.Children.Add(priceStack);

        var bedroomsStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 4,
            VerticalOptions = LayoutOptions.Center
        };
        bedroomsStack.SetBinding(IsVisibleProperty, "Service[dormitorios_]");
        bedroomsStack.Children.Add(new Image
        {
            Source = "quarto.png",
            VerticalOptions = LayoutOptions.Center
        });
        var bedroomsLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "WorkSans-Bold",
            Style = GetResource<Style>("Small")
        };
        bedroomsLabel.SetBinding(Label.TextProperty, "Service[dormitorios]");
        bedroomsStack.Children.Add(bedroomsLabel);
        detailsStack.Children.Add(bedroomsStack);

        var garagesStack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 4,
            VerticalOptions = LayoutOptions.Center
        };
        garagesStack.SetBinding(IsVisibleProperty, "Service[garagens_]");
        garagesStack.Children.Add(new Image
        {
            Source = "garagem.png",
            VerticalOptions = LayoutOptions.Center
        });
        var garagesLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            FontFamily = "WorkSans-Bold",
            Style = GetResource<Style>("Small")
        };
        garagesLabel.SetBinding(Label.TextProperty, "Service[garagens]");
        garagesStack.Children.Add(garagesLabel);
        detailsStack.Children.Add(garagesStack);

        var propertiesLayout = new FlexLayout
        {
            Direction = FlexDirection.Row,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 36
        };
        propertiesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Properties");
        BindableLayout.SetItemTemplate(propertiesLayout, LoadDataTemplate());
        detailsStack.Children.Add(propertiesLayout);

        var detailsScroll = new ScrollView
        {
            Orientation = ScrollOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            Content = detailsStack
        };

        summaryStack.Children.Add(new Frame
        {
            HeightRequest = 48,
            CornerRadius = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Content = detailsScroll
        });

        var closedFrame = new Frame
        {
            CornerRadius = 0,
            BorderColor = Color.Transparent,
            BackgroundColor = GetResource<Color>("RedAlert"),
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Content = new Label
            {
                Text = "Fechado",
                TextColor = Color.White,
                FontFamily = "WorkSans-Bold",
                Margin = new Thickness(0, 8, 0, 8),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            }
        };
        closedFrame.SetBinding(IsVisibleProperty, "IsClosed");
        summaryStack.Children.Add(closedFrame);

        layout.Children.Add(summaryStack);

        // Releases
        var refreshView = new RefreshView();
        Grid.SetRow(refreshView, 2);
        refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        refreshView.SetBinding(IsVisibleProperty, "ShowExpander");

        ReleasesCollection = new CustomCollectionView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Opacity = 0,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 0 },
            ItemTemplate = CreateMessageTemplate()
        };
        ReleasesCollection.SetBinding(ItemsView.ItemsSourceProperty, "Releases");
        refreshView.Content = ReleasesCollection;

        layout.Children.Add(refreshView);

        // New release input
        var inputFrame = new Frame
        {
            CornerRadius = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(inputFrame, 3);
        inputFrame.SetBinding(IsVisibleProperty,
            new Binding("IsClosed", converter: GetResource<IValueConverter>("InverterConverter")));

        var inputGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            },
            Margin = new Thickness(16, 8, 0, 8)
        };

        TextOccurrence = new CustomEditor
        {
            AutoSize = EditorAutoSizeOption.TextChanges,
            Margin = new Thickness(16, 4, 16, 4),
            MinHeight = 30,
            VerticalOptions = LayoutOptions.Center
        };
        TextOccurrence.SetBinding(Editor.TextProperty, "ReleaseText");

        var editorFrame = new Frame
        {
            Padding = new Thickness(0),
            Style = GetResource<Style>("InputFrame"),
            Content = TextOccurrence
        };
        Grid.SetColumn(editorFrame, 0);
        inputGrid.Children.Add(editorFrame);

        var sendButton = new ImageButton
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            Padding = new Thickness(16, 0, 16, 0),
            CornerRadius = 0
        };
        Grid.SetColumn(sendButton, 1);
        sendButton.SetOnAppTheme<ImageSource>(ImageButton.SourceProperty, "sendocurrence.png", "sendocurrencedark.png");
        sendButton.SetBinding(ImageButton.CommandProperty, "AddReleaseCommand");
        inputGrid.Children.Add(sendButton);

        inputFrame.Content = inputGrid;
        layout.Children.Add(inputFrame);

        // Busy indicator
        var busyIndicator = new ActivityIndicator
        {
            HeightRequest = 32,
            WidthRequest = 32,
            Margin = new Thickness(0, 16, 0, 0),
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Center,
            IsRunning = true
        };
        Grid.SetRow(busyIndicator, 2);
        busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
        layout.Children.Add(busyIndicator);

        Content = layout;
    }
}
