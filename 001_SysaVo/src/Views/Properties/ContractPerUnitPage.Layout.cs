/*
 * Builds the page's view tree in code: a scrolling property header and contract list, overlaid by
 * a toolbar, filled mostly through bindings.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Essentials;

namespace SysaVo.Views.Properties
{
    public partial class ContractPerUnitPage : BasePage
    {
        private void InitializeComponent()
        {
            BaseView = this;
            Shell.SetNavBarIsVisible(this, false);
            Style = (Style)FindResource("PageStyle");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);

            var thumbnail = new Image
            {
                HeightRequest = 280,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            Grid.SetRow(thumbnail, 0);
            thumbnail.SetBinding(Image.SourceProperty, "Property[imov_thumb]");
            thumbnail.SetBinding(VisualElement.IsVisibleProperty, "HasImage");

            var placeholder = new Image
            {
                HeightRequest = 280,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                Source = "newbuilding_empty.png"
            };
            Grid.SetRow(placeholder, 0);
            placeholder.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("HasImage", converter: (IValueConverter)FindResource("InverterConverter")));

            var detailsLabel = new Label
            {
                Text = "Detalhes do imóvel",
                TextColor = Color.White,
                FontFamily = "WorkSans-Medium",
                Style = (Style)FindResource("ExtraSmall"),
                Margin = new Thickness(16, 8, 16, 8)
            };

            var detailsFrame = new Frame
            {
                CornerRadius = 16,
                BackgroundColor = (Color)FindResource("Primary"),
                BorderColor = Color.Transparent,
                Content = detailsLabel
            };
            Grid.SetRow(detailsFrame, 0);

            var detailsButton = new Button
            {
                HeightRequest = 30,
                Style = (Style)FindResource("ButtonTransparent")
            };
            Grid.SetRow(detailsButton, 0);
            Grid.SetRowSpan(detailsButton, 1);
            detailsButton.SetBinding(Button.CommandProperty, "ContractDetailsCommand");

            var detailsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 16, 16)
            };
            Grid.SetRow(detailsGrid, 0);
            detailsGrid.Children.Add(detailsFrame);
            detailsGrid.Children.Add(detailsButton);

            var imageGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
            };
            imageGrid.Children.Add(thumbnail);
            imageGrid.Children.Add(placeholder);
            imageGrid.Children.Add(detailsGrid);

            var typeSpan = new Span();
            typeSpan.SetBinding(Span.TextProperty, "Property[imov_tipo]");
            var idSpan = new Span();
            idSpan.SetBinding(Span.TextProperty, "Property[imov_id]");

            var titleLabel = new Label
            {
                TextColor = (Color)FindResource("TabColor"),
                Style = (Style)FindResource("ExtraSmall"),
                TextTransform = TextTransform.Uppercase,
                FontFamily = "WorkSans-Regular",
                Margin = new Thickness(16, 16, 0, 0),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        typeSpan,
                        new Span { Text = " - " },
                        new Span { Text = "REF. " },
                        idSpan
                    }
                }
            };

            var addressLabel = new Label
            {
                Style = (Style)FindResource("Custom_medium_16"),
                Margin = new Thickness(16, 16, 16, 0)
            };
            addressLabel.SetBinding(Label.TextProperty, "Property[endereco_completo]");

            var contractsLayout = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 24, 16, 0),
                Direction = FlexDirection.Column
            };
            contractsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ContractList");
            BindableLayout.SetItemTemplate(contractsLayout, new DataTemplate(LoadContractTemplate));

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            contentStack.Children.Add(imageGrid);
            contentStack.Children.Add(titleLabel);
            contentStack.Children.Add(addressLabel);
            contentStack.Children.Add(contractsLayout);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = contentStack
            };
            Grid.SetRow(scrollView, 0);

            var statusSpacer = new BoxView
            {
                BackgroundColor = Color.Transparent
            };
            statusSpacer.SetBinding(VisualElement.HeightRequestProperty, "StatusSafeHeight");

            ArrowBack = new ImageButton
            {
                VerticalOptions = LayoutOptions.Fill,
                Source = "arrow_back_dark.png",
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(ArrowBack, 0);
            ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");

            var pageTitle = new Label
            {
                Text = "Contrato por imóvel",
                Style = (Style)FindResource("Large"),
                Margin = new Thickness(16, 0, 0, 0),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(pageTitle, 1);

            var toolbarGrid = new Grid
            {
                HeightRequest = 64,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            toolbarGrid.Children.Add(ArrowBack);
            toolbarGrid.Children.Add(pageTitle);

            StackShadow = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            Grid.SetRow(StackShadow, 0);
            StackShadow.Children.Add(statusSpacer);
            StackShadow.Children.Add(toolbarGrid);

            var shadowImage = new Image
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                Margin = Device.RuntimePlatform == Device.iOS
                    ? new Thickness(-24, 24, -24, 0)
                    : Device.RuntimePlatform == Device.Android
                        ? new Thickness(-24, 0, -24, 0)
                        : new Thickness(0),
                Source = "shadow.png"
            };
            Grid.SetRow(shadowImage, 0);
            shadowImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: StackShadow));

            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                Margin = new Thickness(0, 16, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true
            };
            Grid.SetRow(busyIndicator, 0);
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var tabSpacer = new BoxView();
            Grid.SetRow(tabSpacer, 1);
            tabSpacer.SetBinding(VisualElement.HeightRequestProperty, "TabSafeHeight");

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            rootGrid.Children.Add(scrollView);
            rootGrid.Children.Add(shadowImage);
            rootGrid.Children.Add(StackShadow);
            rootGrid.Children.Add(busyIndicator);
            rootGrid.Children.Add(tabSpacer);

            Content = rootGrid;
        }

        private object FindResource(string key)
        {
            // A key in the page's own resources takes precedence over the application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
