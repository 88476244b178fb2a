using FFImageLoading.Forms;
using Xamarin.Forms;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace SysaVo.Views.Properties
{
    public partial class ContractDetailsPage : BasePage
    {
        private void InitializeComponent()
        {
            BaseView = this;
            Shell.SetNavBarIsVisible(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, false);
            Style = (Style)LookupResource("PageStyle");

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var contentScroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(contentScroll, 0);
            var contentStack = new StackLayout { Spacing = 0, Padding = new Thickness(0, 0, 0, 24) };

            var galleryGrid = new Grid { RowDefinitions = { new RowDefinition { Height = GridLength.Auto } } };
            galleryGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowPictures");

            var emptyImage = new CachedImage
            {
                HeightRequest = 280,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                DownsampleToViewSize = true,
                Source = "newbuilding_empty.png"
            };
            Grid.SetRow(emptyImage, 0);
            emptyImage.SetBinding(VisualElement.IsVisibleProperty, "HasImage", converter: (IValueConverter)LookupResource("InverterConverter"));
            galleryGrid.Children.Add(emptyImage);

            IndicatorViewPropDetails = new IndicatorView();

            var galleryCarousel = new Xamarin.Forms.CarouselView
            {
                HeightRequest = 280,
                IndicatorView = IndicatorViewPropDetails
            };
            Grid.SetRow(galleryCarousel, 0);
            galleryCarousel.SetBinding(ItemsView.ItemsSourceProperty, "Gallery");
            galleryCarousel.Loop = false;
            galleryCarousel.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                SnapPointsType = SnapPointsType.MandatorySingle,
                SnapPointsAlignment = SnapPointsAlignment.Start
            };
            var galleryItemLoader = new GalleryItemTemplate { root = this };
            var galleryItemTemplate = new DataTemplate(galleryItemLoader.LoadDataTemplate);
            galleryItemLoader.parentValues = new object[] { galleryItemTemplate, galleryCarousel, galleryGrid, contentStack, contentScroll, rootGrid, this };
            galleryCarousel.ItemTemplate = galleryItemTemplate;
            galleryGrid.Children.Add(galleryCarousel);

            Grid.SetRow(IndicatorViewPropDetails, 0);
            IndicatorViewPropDetails.HorizontalOptions = LayoutOptions.Center;
            IndicatorViewPropDetails.VerticalOptions = LayoutOptions.End;
            IndicatorViewPropDetails.IndicatorColor = Color.FromHex("#33737373");
            IndicatorViewPropDetails.SelectedIndicatorColor = (Color)LookupResource("TabColor");
            IndicatorViewPropDetails.Margin = new Thickness(0, 0, 0, 12);
            galleryGrid.Children.Add(IndicatorViewPropDetails);

            var photosGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 16, 16)
            };
            Grid.SetRow(photosGrid, 0);

            var photosFrame = new Frame
            {
                BackgroundColor = (Color)LookupResource("Primary"),
                CornerRadius = 16,
                WidthRequest = 80,
                BorderColor = Color.Transparent
            };
            Grid.SetRow(photosFrame, 0);
            photosFrame.Content = new Label
            {
                Text = "Ver fotos",
                TextColor = Color.White,
                FontFamily = "WorkSans-Medium",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)LookupResource("ExtraSmall")
            };
            photosGrid.Children.Add(photosFrame);

            var photosButton = new Button
            {
                HeightRequest = 32,
                BackgroundColor = Color.Transparent,
                Style = (Style)LookupResource("ButtonTransparent")
            };
            Grid.SetRow(photosButton, 0);
            Grid.SetRowSpan(photosButton, 1);
            photosButton.SetBinding(Button.CommandProperty, "OpenGalleryCommand");
            photosGrid.Children.Add(photosButton);

            galleryGrid.Children.Add(photosGrid);
            contentStack.Children.Add(galleryGrid);

            var titleLabel = new Label
            {
                TextColor = (Color)LookupResource("TabColor"),
                Style = (Style)LookupResource("ExtraSmall"),
                TextTransform = TextTransform.Uppercase,
                FontFamily = "WorkSans-Regular",
                Margin = new Thickness(16, 16, 0, 0)
            };
            var titleText = new FormattedString();
            var typeSpan = new Span();
            typeSpan.SetBinding(Span.TextProperty, "PropertyDetails[tipo]");
            titleText.Spans.Add(typeSpan);
            titleText.Spans.Add(new Span { Text = " - " });
            titleText.Spans.Add(new Span { Text = "REF.: " });
            var idSpan = new Span();
            idSpan.SetBinding(Span.TextProperty, "Contract[id]");
            titleText.Spans.Add(idSpan);
            titleLabel.FormattedText = titleText;
            contentStack.Children.Add(titleLabel);

            var addressLabel = new Label();
            addressLabel.SetBinding(Label.TextProperty, "Contract[endereco_completo]");
            addressLabel.Margin = new Thickness(16, 16, 16, 0);
            addressLabel.FontFamily = "WorkSans-Medium";
            contentStack.Children.Add(addressLabel);

            var rentalCard = new Frame { Margin = new Thickness(16, 16, 16, 0) };
            rentalCard.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, LookupResource("LightBackgroundShape"), LookupResource("DarkBackgroundShape"));
            rentalCard.Style = (Style)LookupResource("CardShape");
            rentalCard.Content = CreateDetailsExpander("DETALHES DA LOCAÇÃO",
                CreateDetailRow("Situação", "PropertyDetails[sit_loc_desc]"),
                new Xamarin.Forms.Shapes.Line(),
                CreateDetailRow("Valor", "PropertyDetails[vlr_loc]", "R$ {0:N}"),
                new Xamarin.Forms.Shapes.Line(),
                CreateDetailRow("Condomínio", "PropertyDetails[vlr_cond]", "R$ {0:N}"),
                new Xamarin.Forms.Shapes.Line(),
                CreateDetailRow("IPTU", "PropertyDetails[vlr_iptu]", "R$ {0:N}"));
            contentStack.Children.Add(rentalCard);

            var saleCard = new Frame
            {
                Margin = new Thickness(16, 16, 16, 0),
                Style = (Style)LookupResource("CardShape")
            };
            saleCard.Content = CreateDetailsExpander("DETALHES DA VENDA",
                CreateDetailRow("Situação", "PropertyDetails[sit_vend_desc]"),
                new Xamarin.Forms.Shapes.Line(),
                CreateDetailRow("Valor", "PropertyDetails[vlr_vend]", "R$ {0:N}"));
            contentStack.Children.Add(saleCard);

            var infoStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(16, 24, 16, 0),
                Spacing = 4
            };
            infoStack.Children.Add(new Label { Text = "Informações", FontFamily = "WorkSans-Bold" });
            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, "PropertyDetails[descricao]");
            descriptionLabel.Style = (Style)LookupResource("Custom_light_16");
            infoStack.Children.Add(descriptionLabel);
            contentStack.Children.Add(infoStack);

            var featuresScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Margin = new Thickness(0, 16, 0, 0)
            };
            var featuresStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 16,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(16, 0, 0, 16)
            };
            featuresStack.Children.Add(CreateFeature("Dorm.", "PropertyDetails[dorms_]", "PropertyDetails[dorms]"));
            featuresStack.Children.Add(CreateFeature("Suítes", "PropertyDetails[suites_]", "PropertyDetails[suites]"));
            featuresStack.Children.Add(CreateFeature("Vagas", "PropertyDetails[vagas_]", "PropertyDetails[vagas]"));
            featuresStack.Children.Add(CreateFeature("Lazer", "PropertyDetails[lazer_]", "PropertyDetails[lazer]"));
            featuresStack.Children.Add(CreateFeature("Banheiros", "PropertyDetails[banheiros_]", "PropertyDetails[banheiros]"));
            featuresScroll.Content = featuresStack;
            contentStack.Children.Add(featuresScroll);

            var itemsFlex = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(16, 16, 16, 0),
                Direction = FlexDirection.Column
            };
            itemsFlex.SetBinding(BindableLayout.ItemsSourceProperty, "ItemsList");
            var itemsListLoader = new ItemsListTemplate { root = this };
            var itemsListTemplate = new DataTemplate(itemsListLoader.LoadDataTemplate);
            itemsListLoader.parentValues = new object[] { itemsListTemplate, itemsFlex, contentStack, contentScroll, rootGrid, this };
            BindableLayout.SetItemTemplate(itemsFlex, itemsListTemplate);
            contentStack.Children.Add(itemsFlex);

            contentScroll.Content = contentStack;
            rootGrid.Children.Add(contentScroll);

            StackShadow = new StackLayout();

            var shadowImage = new Image
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            Grid.SetRow(shadowImage, 0);
            if (Device.RuntimePlatform == Device.Android)
                shadowImage.Margin = new Thickness(-24, 0, -24, 0);
            else if (Device.RuntimePlatform == Device.iOS)
                shadowImage.Margin = new Thickness(-24, 24, -24, 0);
            shadowImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: StackShadow));
            shadowImage.Source = "shadow.png";
            rootGrid.Children.Add(shadowImage);

            Grid.SetRow(StackShadow, 0);
            StackShadow.VerticalOptions = LayoutOptions.Start;
            StackShadow.Orientation = StackOrientation.Vertical;
            StackShadow.Spacing = 0;

            var statusBox = new BoxView { BackgroundColor = Color.Transparent };
            statusBox.SetBinding(VisualElement.HeightRequestProperty, "StatusSafeHeight");
            StackShadow.Children.Add(statusBox);

            var headerGrid = new Grid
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
                Source = "arrow_back_dark.png",
                Padding = new Thickness(16, 0, 0, 0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(ArrowBack, 0);
            ArrowBack.SetBinding(ImageButton.CommandProperty, "BackCommand");
            headerGrid.Children.Add(ArrowBack);

            var headerLabel = new Label
            {
                Text = "Detalhes do imóvel",
                Style = (Style)LookupResource("Large"),
                Margin = new Thickness(16, 0, 0, 0),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "WorkSans-Medium"
            };
            Grid.SetColumn(headerLabel, 1);
            headerGrid.Children.Add(headerLabel);

            StackShadow.Children.Add(headerGrid);
            rootGrid.Children.Add(StackShadow);

            var tabBox = new BoxView { BackgroundColor = Color.Transparent };
            Grid.SetRow(tabBox, 1);
            tabBox.SetBinding(VisualElement.HeightRequestProperty, "TabSafeHeight");
            rootGrid.Children.Add(tabBox);

            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 32,
                WidthRequest = 32,
                Margin = new Thickness(0, 16, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(busyIndicator, 1);
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.IsRunning = true;
            rootGrid.Children.Add(busyIndicator);

            Content = rootGrid;
        }

        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static Expander CreateDetailsExpander(string title, params View[] rows)
        {
            var rowsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 16, 0, 0),
                Spacing = 16
            };
            foreach (var row in rows)
                rowsStack.Children.Add(row);

            return new Expander
            {
                IsExpanded = true,
                Header = CreateExpanderHeader(title),
                Content = rowsStack
            };
        }

        private static Grid CreateExpanderHeader(string title)
        {
            var header = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var titleLabel = new Label
            {
                Text = title,
                TextTransform = TextTransform.Uppercase,
                FontFamily = "WorkSans-Bold"
            };
            Grid.SetColumn(titleLabel, 0);
            header.Children.Add(titleLabel);

            var arrow = new Image
            {
                Source = "header_expander_arrow_down.png",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(arrow, 1);
            arrow.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                Value = "True",
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("header_expander_arrow_up.png") }
                }
            });
            header.Children.Add(arrow);

            return header;
        }

        private static Grid CreateDetailRow(string title, string valuePath, string stringFormat = null)
        {
            var row = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var titleLabel = new Label
            {
                Text = title,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontFamily = "WorkSans-Light"
            };
            Grid.SetColumn(titleLabel, 0);
            row.Children.Add(titleLabel);

            var valueLabel = new Label();
            Grid.SetColumn(valueLabel, 1);
            valueLabel.SetBinding(Label.TextProperty, valuePath, stringFormat: stringFormat);
            valueLabel.FontFamily = "WorkSans-Bold";
            row.Children.Add(valueLabel);

            return row;
        }

        private StackLayout CreateFeature(string title, string visiblePath, string valuePath)
        {
            var feature = new StackLayout { Orientation = StackOrientation.Vertical };
            feature.SetBinding(VisualElement.IsVisibleProperty, visiblePath);

            feature.Children.Add(new Label
            {
                Text = title,
                Style = (Style)LookupResource("Small"),
                HorizontalOptions = LayoutOptions.Center,
                TextTransform = TextTransform.Uppercase,
                FontFamily = "WorkSans-Light"
            });

            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            valueLabel.HorizontalOptions = LayoutOptions.Center;
            valueLabel.Style = (Style)LookupResource("Medium");
            valueLabel.FontFamily = "WorkSans-Bold";
            feature.Children.Add(valueLabel);

            return feature;
        }
    }
}
