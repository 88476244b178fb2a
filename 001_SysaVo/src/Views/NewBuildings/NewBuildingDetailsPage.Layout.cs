/*
 * Builds the new-building details page in code: a scrolling body bound to Release fields and
 * lists, overlaid in one grid cell by the top bar, shadow, busy indicator and bottom actions.
 */
using SysaVo.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace SysaVo.Views.NewBuildings
{
    public partial class NewBuildingDetailsPage : BasePage
    {
        private NewBuildingDetailsPage BaseView;
        /// <summary>
        /// Its measured Height drives the shadow image's HeightRequest, so the shadow follows the
        /// top bar's size.
        /// </summary>
        private StackLayout StackShadow;
        private ImageButton ArrowBack;
        private ImageButton Share;

        private void InitializeComponent()
        {
            BaseView = this;
            StackShadow = new StackLayout();
            ArrowBack = new ImageButton();
            Share = new ImageButton();

            Shell.SetNavBarIsVisible(this, false);
            Style = (Style)FindAppResource("PageStyle");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);

            var rootGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };

            // Scrollable content
            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 0);

            var mainStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 104)
            };

            // Header with photo and logo
            var headerStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var headerGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
            };

            var placeholderImage = new Image();
            Grid.SetRow(placeholderImage, 0);
            placeholderImage.HeightRequest = 280;
            placeholderImage.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindAppResource("LightBackgroundShape"),
                (Color)FindAppResource("DarkBackgroundShape"));
            placeholderImage.HorizontalOptions = LayoutOptions.FillAndExpand;
            placeholderImage.Aspect = Aspect.AspectFit;
            placeholderImage.Source = "newbuilding_empty.png";
            headerGrid.Children.Add(placeholderImage);

            var photoImage = new Image();
            Grid.SetRow(photoImage, 0);
            photoImage.HeightRequest = 280;
            photoImage.BackgroundColor = Color.Transparent;
            photoImage.HorizontalOptions = LayoutOptions.FillAndExpand;
            photoImage.Aspect = Aspect.AspectFill;
            photoImage.SetBinding(VisualElement.IsVisibleProperty, "Release[foto_thumb_]");
            photoImage.SetBinding(Image.SourceProperty, "Release[foto_thumb]");
            headerGrid.Children.Add(photoImage);

            headerStack.Children.Add(headerGrid);

            var logoFrame = new Frame
            {
                BorderColor = Color.Transparent,
                HeightRequest = 100,
                WidthRequest = 100,
                CornerRadius = 50,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, -84, 0, 0)
            };
            logoFrame.SetBinding(VisualElement.IsVisibleProperty, "Release[logo_thumb_]");

            var logoImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFill
            };
            logoImage.SetBinding(Image.SourceProperty, "Release[logo_thumb]");
            logoFrame.Content = logoImage;

            headerStack.Children.Add(logoFrame);
            mainStack.Children.Add(headerStack);

            // Status, name and address
            var titleStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(16, 24, 16, 0),
                Spacing = 2
            };

            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextProperty, "Release[status]");
            statusLabel.HorizontalOptions = LayoutOptions.Center;
            statusLabel.TextTransform = TextTransform.Uppercase;
            statusLabel.HorizontalTextAlignment = TextAlignment.Center;
            statusLabel.FontFamily = "WorkSans-Medium";
            statusLabel.Style = (Style)FindAppResource("Small");
            titleStack.Children.Add(statusLabel);

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "Release[nome_edificio]");
            nameLabel.FontFamily = "WorkSans-Regular";
            nameLabel.HorizontalOptions = LayoutOptions.Center;
            nameLabel.HorizontalTextAlignment = TextAlignment.Center;
            nameLabel.FontSize = 40;
            titleStack.Children.Add(nameLabel);

            var addressLabel = new Label();
            addressLabel.SetBinding(Label.TextProperty, "Release[endereco_completo]");
            addressLabel.HorizontalOptions = LayoutOptions.Center;
            addressLabel.FontFamily = "WorkSans-Light";
            addressLabel.Style = (Style)FindAppResource("Small");
            titleStack.Children.Add(addressLabel);

            mainStack.Children.Add(titleStack);

            // Gallery
            var galleryLayout = new FlexLayout
            {
                Margin = new Thickness(16, 0, 16, 0),
                Direction = FlexDirection.Column,
                Padding = new Thickness(0, 8, 0, 0)
            };
            galleryLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Galleries");
            galleryLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            BindableLayout.SetItemTemplate(galleryLayout, new DataTemplate(CreateBuildingItem));
            mainStack.Children.Add(galleryLayout);

            // Video
            var videoLabel = new Label
            {
                Text = "Vídeo",
                TextTransform = TextTransform.Uppercase
            };
            videoLabel.Style = (Style)FindAppResource("ExtraSmall");
            videoLabel.Margin = new Thickness(16, 32, 16, 0);
            videoLabel.HorizontalOptions = LayoutOptions.Start;
            videoLabel.HorizontalTextAlignment = TextAlignment.Center;
            videoLabel.FontFamily = "WorkSans-Regular";
            videoLabel.TextColor = (Color)FindAppResource("TabColor");
            videoLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowVideo");
            mainStack.Children.Add(videoLabel);

            var videoWebView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 200,
                Margin = new Thickness(16, 8, 16, 0)
            };
            videoWebView.SetBinding(WebView.SourceProperty, "HtmlVideo");
            videoWebView.SetBinding(VisualElement.IsVisibleProperty, "ShowVideo");
            mainStack.Children.Add(videoWebView);

            // Description
            var detailsImage = new Image
            {
                Source = "properties_details.png",
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 32, 0, 0)
            };
            mainStack.Children.Add(detailsImage);

            var descriptionTitleLabel = new Label
            {
                FontFamily = "WorkSans-Medium",
                HorizontalOptions = LayoutOptions.Start,
                Text = "Descrição",
                Margin = new Thickness(16, 4, 0, 0)
            };
            mainStack.Children.Add(descriptionTitleLabel);

            var descriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 4, 16, 0)
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Release[lancamento_descricao]");
            descriptionLabel.Style = (Style)FindAppResource("Custom_light_16");
            mainStack.Children.Add(descriptionLabel);

            var descriptionLine = new Line { Margin = new Thickness(16, 32, 16, 0) };
            mainStack.Children.Add(descriptionLine);

            // Features list
            var itemsLayout = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 32, 16, 0),
                Direction = FlexDirection.Column
            };
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ItemsList");
            BindableLayout.SetItemTemplate(itemsLayout, CategoryItemTemplate);
            mainStack.Children.Add(itemsLayout);

            // Construction stages
            var stagesStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 16, 0, 0)
            };
            stagesStack.SetBinding(VisualElement.IsVisibleProperty, "ShowStages");

            var stagesImage = new Image
            {
                Source = "activity.png",
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 0, 0, 0)
            };
            stagesStack.Children.Add(stagesImage);

            var stagesLabel = new Label
            {
                Text = "Estágio das obras",
                FontFamily = "WorkSans-Medium",
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 4, 0, 0)
            };
            stagesStack.Children.Add(stagesLabel);

            var stagesView = new CustomCollectionView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 16, 16, 0),
                HeightRequest = 104
            };
            stagesView.SetBinding(ItemsView.ItemsSourceProperty, "BuildingStages");
            stagesView.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                HorizontalItemSpacing = 16
            };
            stagesView.ItemTemplate = new DataTemplate(CreateHeader);
            stagesStack.Children.Add(stagesView);

            mainStack.Children.Add(stagesStack);

            // More information
            var infoStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(16, 8, 16, 0)
            };
            infoStack.SetBinding(VisualElement.IsVisibleProperty, "Release[lancamento_data_entrega_]");

            infoStack.Children.Add(new Line());

            var moreInfoLabel = new Label
            {
                Text = "Mais informações",
                FontFamily = "WorkSans-Medium",
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 16, 0, 0)
            };
            infoStack.Children.Add(moreInfoLabel);

            var deliveryLabel = new Label();
            deliveryLabel.SetBinding(Label.TextProperty, new Binding("Release[lancamento_data_entrega]", stringFormat: "Data de entrega: {0}"));
            deliveryLabel.FontFamily = "WorkSans-Light";
            deliveryLabel.HorizontalOptions = LayoutOptions.Start;
            deliveryLabel.Margin = new Thickness(0, 4, 0, 0);
            infoStack.Children.Add(deliveryLabel);

            var infoLine = new Line { Margin = new Thickness(0, 16, 0, 0) };
            infoStack.Children.Add(infoLine);

            mainStack.Children.Add(infoStack);

            // Location
            var locationStack = new StackLayout
            {
                Spacing = 4,
                Margin = new Thickness(16, 16, 16, 0)
            };

            var locationIcon = new Image
            {
                Source = "location.png",
                HorizontalOptions = LayoutOptions.Start
            };
            locationStack.Children.Add(locationIcon);

            var locationLabel = new Label
            {
                FontFamily = "WorkSans-Medium",
                HorizontalOptions = LayoutOptions.Start,
                Text = "Onde está localizado?"
            };
            locationStack.Children.Add(locationLabel);

            var locationGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
            };

            var locationFrame = new Frame();
            Grid.SetRow(locationFrame, 0);

            var locationImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                HeightRequest = 180
            };
            locationImage.SetBinding(Image.SourceProperty, "LocationImage");
            locationFrame.Content = locationImage;
            locationGrid.Children.Add(locationFrame);

            var locationButton = new Button();
            Grid.SetRowSpan(locationButton, 1);
            locationButton.BackgroundColor = Color.Transparent;
            locationButton.SetBinding(Button.CommandProperty, "OpenMapCommand");
            locationGrid.Children.Add(locationButton);

            locationStack.Children.Add(locationGrid);
            mainStack.Children.Add(locationStack);

            scrollView.Content = mainStack;
            rootGrid.Children.Add(scrollView);

            // Shadow behind the top bar
            var shadowImage = new Image();
            Grid.SetRow(shadowImage, 0);
            shadowImage.VerticalOptions = LayoutOptions.Start;
            shadowImage.HorizontalOptions = LayoutOptions.FillAndExpand;
            shadowImage.Aspect = Aspect.AspectFill;
            if (Device.RuntimePlatform == Device.Android)
                shadowImage.Margin = new Thickness(-24, 0, -24, 0);
            else if (Device.RuntimePlatform == Device.iOS)
                shadowImage.Margin = new Thickness(-24, 24, -24, 0);
            shadowImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: StackShadow));
            shadowImage.Source = "shadow.png";
            rootGrid.Children.Add(shadowImage);

            // Top bar
            Grid.SetRow(StackShadow, 0);
            StackShadow.VerticalOptions = LayoutOptions.Start;
            StackShadow.Orientation = StackOrientation.Vertical;
            StackShadow.Spacing = 0;

            var statusSpacer = new BoxView { BackgroundColor = Color.Transparent };
            statusSpacer.SetBinding(VisualElement.HeightRequestProperty, "StatusSafeHeight");
            StackShadow.Children.Add(statusSpacer);

            var topBarGrid = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            Grid.SetColumn(ArrowBack, 0);
            ArrowBack.VerticalOptions = LayoutOptions.Fill;
            ArrowBack.Source = "arrow_back_dark.png";
            ArrowBack.Padding = new Thickness(16, 0, 0, 0);
            ArrowBack.BackgroundColor = Color.Transparent;
            ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");
            topBarGrid.Children.Add(ArrowBack);

            var titleLabel = new Label();
            Grid.SetColumn(titleLabel, 1);
            titleLabel.Text = "Detalhes do lançamento";
            titleLabel.Style = (Style)FindAppResource("Large");
            titleLabel.TextColor = Color.White;
            titleLabel.Margin = new Thickness(16, 0, 0, 0);
            titleLabel.VerticalOptions = LayoutOptions.Center;
            titleLabel.HorizontalTextAlignment = TextAlignment.Start;
            titleLabel.FontFamily = "WorkSans-Medium";
            topBarGrid.Children.Add(titleLabel);

            Grid.SetColumnSpan(Share, 2);
            Share.HorizontalOptions = LayoutOptions.End;
            Share.Source = "share.png";
            Share.VerticalOptions = LayoutOptions.Fill;
            Share.Padding = new Thickness(0, 0, 16, 0);
            Share.BackgroundColor = Color.Transparent;
            Share.SetBinding(ImageButton.CommandProperty, "ShareCommand");
            topBarGrid.Children.Add(Share);

            StackShadow.Children.Add(topBarGrid);
            rootGrid.Children.Add(StackShadow);

            // Loading indicator
            var busyIndicator = new ActivityIndicator();
            Grid.SetRow(busyIndicator, 0);
            busyIndicator.HeightRequest = 32;
            busyIndicator.WidthRequest = 32;
            busyIndicator.Margin = new Thickness(0, 16, 0, 0);
            busyIndicator.VerticalOptions = LayoutOptions.Start;
            busyIndicator.HorizontalOptions = LayoutOptions.Center;
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.IsRunning = true;
            rootGrid.Children.Add(busyIndicator);

            // Bottom actions
            var bottomStack = new StackLayout();
            Grid.SetRow(bottomStack, 0);
            bottomStack.VerticalOptions = LayoutOptions.End;
            bottomStack.Spacing = 0;

            var actionsFrame = new Frame { Style = (Style)FindAppResource("PrimaryShapeButton") };

            var actionsStack = new StackLayout { VerticalOptions = LayoutOptions.Center };

            var contactButton = new Button { Text = "Estou interessado" };
            contactButton.SetBinding(Button.CommandProperty, "ContactCommand");
            contactButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsSelecting", converter: (IValueConverter)FindAppResource("InverterConverter")));
            actionsStack.Children.Add(contactButton);

            var selectButton = new Button { Text = "Selecionar" };
            selectButton.SetBinding(Button.CommandProperty, "SelectPropertyCommand");
            selectButton.SetBinding(VisualElement.IsVisibleProperty, "IsSelecting");
            actionsStack.Children.Add(selectButton);

            actionsFrame.Content = actionsStack;
            bottomStack.Children.Add(actionsFrame);

            var tabSpacer = new BoxView();
            tabSpacer.SetBinding(VisualElement.HeightRequestProperty, "TabSafeHeight");
            bottomStack.Children.Add(tabSpacer);

            rootGrid.Children.Add(bottomStack);

            Content = rootGrid;
        }

        private static object FindAppResource(string key)
        {
            // A missing key makes this indexer throw KeyNotFoundException.
            return Application.Current.Resources[key];
        }
    }
}
