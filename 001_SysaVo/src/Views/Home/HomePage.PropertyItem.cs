/*
 * Builds in code the card that shows one property item on the home page. A root grid with visual
 * states holds a framed six-row grid: an image carousel with its indicator, type and reference
 * labels, a description, a row of detail icons and counts, and a footer with the deal type, the
 * price and a favourite button. Nearly all bindings use bracketed paths such as "[tipo]", so the
 * item's binding context is read by key rather than by property. Small helpers build the repeated
 * detail parts and fetch resources, looking first in the page's resources, then in the
 * application's, and choosing a light or dark key by the current theme.
 */
using SysaVo.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    public partial class HomePage : BasePage
    {
        /// <summary>
        /// Each call builds a new tree, so no control is shared between items. Colours, styles and
        /// converters are looked up again on every call.
        /// </summary>
        private Grid CreatePropertyItemView()
        {
            var root = new Grid();

            // Normal and Selected both set the same background, so a selected item looks the same
            // as the others. The colour comes from GetThemeResource when the view is built, so it
            // does not follow a later theme change, unlike the SetAppThemeColor calls further
            // down.
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = GetThemeResource<Color>("LightPrimaryColor", "DarkPrimaryColor")
            });
            commonStates.States.Add(normalState);
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = GetThemeResource<Color>("LightPrimaryColor", "DarkPrimaryColor")
            });
            commonStates.States.Add(selectedState);
            VisualStateManager.GetVisualStateGroups(root).Add(commonStates);

            var card = new Frame { Margin = new Thickness(16, 16, 16, 0) };
            // All six rows are Auto-sized. Row 0 holds the carousel with its indicator, 1 the
            // type, 2 the reference, 3 the description, 4 the details and 5 the footer.
            var content = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Margin = new Thickness(0, 0, 0, 16)
            };

            // The indicator shares row 0 with the carousel and is aligned to the End of that row,
            // so its dots sit over the lower edge of the images, 12 units up.
            var indicatorView = new IndicatorView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                IndicatorColor = Color.FromHex("#33737373"),
                SelectedIndicatorColor = GetResource<Color>("TabColor"),
                Margin = new Thickness(0, 0, 0, 12)
            };

            // MandatorySingle snapping with Start alignment makes each swipe settle on exactly one
            // image. With Loop off, swiping stops at the first and last image instead of wrapping.
            // Setting IndicatorView here is what makes the dots follow the current position.
            var carousel = new Xamarin.Forms.CarouselView
            {
                HeightRequest = 176,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IndicatorView = indicatorView,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Loop = false,
                IsSwipeEnabled = true,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    SnapPointsType = SnapPointsType.MandatorySingle,
                    SnapPointsAlignment = SnapPointsAlignment.Start
                },
                ItemTemplate = CreateImageItemTemplate()
            };
            // Visibility and content come from two different keys: "[thumbs_]" is a flag and
            // "[thumbs]" is the image list.
            carousel.SetBinding(VisualElement.IsVisibleProperty, "[thumbs_]");
            carousel.SetBinding(ItemsView.ItemsSourceProperty, "[thumbs]");
            Grid.SetRow(carousel, 0);
            content.Children.Add(carousel);

            // Added after the carousel, so within the shared cell it is drawn on top of the
            // images.
            Grid.SetRow(indicatorView, 0);
            content.Children.Add(indicatorView);

            var typeLabel = new Label
            {
                TextTransform = TextTransform.Uppercase,
                FontFamily = "WorkSans-Regular",
                Style = GetResource<Style>("Small"),
                TextColor = GetResource<Color>("TabColor"),
                Margin = new Thickness(12, 8, 0, 0)
            };
            typeLabel.SetBinding(Label.TextProperty, "[tipo]");
            Grid.SetRow(typeLabel, 1);
            content.Children.Add(typeLabel);

            var referenceLabel = new Label
            {
                FontFamily = "WorkSans-Regular",
                Style = GetResource<Style>("Small"),
                TextColor = GetResource<Color>("TabColor"),
                Margin = new Thickness(12, 4, 0, 0)
            };
            // The format wraps the raw key value, so an id_c of 1234 shows as "Ref. site 1234".
            referenceLabel.SetBinding(Label.TextProperty, new Binding("[id_c]", stringFormat: "Ref. site {0}"));
            Grid.SetRow(referenceLabel, 2);
            content.Children.Add(referenceLabel);

            // With MaxLines 2 and TailTruncation, a longer description is cut at the end of its
            // second line.
            var descriptionLabel = new Label
            {
                Margin = new Thickness(12, 16, 12, 0),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.Start,
                Style = GetResource<Style>("Custom_medium_16")
            };
            descriptionLabel.SetBinding(Label.TextProperty, "[descricao]");
            Grid.SetRow(descriptionLabel, 3);
            content.Children.Add(descriptionLabel);

            // The whole row is hidden by "[tem_detalhes]". Each feature adds an icon and a label,
            // and every feature except the first also gets a leading dot separator, all shown or
            // hidden by that feature's own flag key.
            var details = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4,
                Margin = new Thickness(12, 16, 2, 0)
            };
            details.SetBinding(VisualElement.IsVisibleProperty, "[tem_detalhes]");
            details.Children.Add(CreateDetailIcon("quarto.png", "[tem_dormitorios]"));
            details.Children.Add(CreateDetailLabel("[dormitorios]", "[tem_dormitorios]", true));
            details.Children.Add(CreateDetailSeparator("[tem_suite]"));
            details.Children.Add(CreateDetailIcon("suite.png", "[tem_suite]"));
            details.Children.Add(CreateDetailLabel("[suites]", "[tem_suite]", true));
            details.Children.Add(CreateDetailSeparator("[tem_garagem]"));
            details.Children.Add(CreateDetailIcon("garagem.png", "[tem_garagem]"));
            details.Children.Add(CreateDetailLabel("[garagem]", "[tem_garagem]", true));
            details.Children.Add(CreateDetailSeparator("[tem_area]"));
            details.Children.Add(CreateDetailIcon("tamanho.png", "[tem_area]"));
            // The area label passes false, so unlike the three count labels it keeps the default
            // vertical options.
            details.Children.Add(CreateDetailLabel("[area]", "[tem_area]", false));
            Grid.SetRow(details, 4);
            content.Children.Add(details);

            var footer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(12, 16, 12, 0)
            };

            var deal = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = 4
            };

            // The rent and sale labels have fixed text and only bind their visibility. Both depend
            // on "[aluguel]": this one directly, the sale label through the InverterJConverter
            // resource.
            var rentLabel = new Label
            {
                Text = "Aluguel",
                FontFamily = "WorkSans-Light",
                VerticalOptions = LayoutOptions.Center
            };
            rentLabel.SetBinding(VisualElement.IsVisibleProperty, "[aluguel]");
            deal.Children.Add(rentLabel);

            var saleLabel = new Label
            {
                Text = "Compra",
                FontFamily = "WorkSans-Light",
                VerticalOptions = LayoutOptions.Center
            };
            saleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("[aluguel]", converter: GetResource<IValueConverter>("InverterJConverter")));
            deal.Children.Add(saleLabel);

            var price = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            // The price block and the "Consultar" label below both take their visibility from
            // "[valor_total_]". The label reads it through InverterJConverter.
            price.SetBinding(VisualElement.IsVisibleProperty, "[valor_total_]");

            var currencyLabel = new Label
            {
                Text = "R$",
                FontFamily = "WorkSans-Bold",
                Style = GetResource<Style>("Tiny"),
                VerticalOptions = LayoutOptions.Center,
                TextColor = GetResource<Color>("GreenAux")
            };
            price.Children.Add(currencyLabel);

            var priceLabel = new Label
            {
                FontFamily = "WorkSans-Bold",
                VerticalOptions = LayoutOptions.Center,
                TextColor = GetResource<Color>("GreenAux"),
                Style = GetResource<Style>("Medium")
            };
            // "{0:N}" only formats a numeric value. A value of 250000 gives "250,000.00" under an
            // English culture, with the separators following the current culture. A string value
            // would be shown as it is.
            priceLabel.SetBinding(Label.TextProperty, new Binding("[valor_total]", stringFormat: "{0:N}"));
            price.Children.Add(priceLabel);
            deal.Children.Add(price);

            var consultLabel = new Label
            {
                Text = "Consultar",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontFamily = "WorkSans-Medium"
            };
            consultLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("[valor_total_]", converter: GetResource<IValueConverter>("InverterJConverter")));
            deal.Children.Add(consultLabel);
            footer.Children.Add(deal);

            // The 40x40 rounded frame takes its visibility from GuestMode on BaseView's binding
            // context, not from the item, passed through InverterConverter. Its background uses
            // SetAppThemeColor, so it follows theme changes while shown.
            var favoriteFrame = new Frame
            {
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.Transparent,
                CornerRadius = 16
            };
            favoriteFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.GuestMode", converter: GetResource<IValueConverter>("InverterConverter"), source: BaseView));
            favoriteFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetResource<Color>("LightShape"), GetResource<Color>("DarkShape"));

            // The image and the button share row 0, so the transparent button lies over the heart
            // image and takes the taps.
            var favoriteGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                VerticalOptions = LayoutOptions.Center
            };

            var favoriteImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            favoriteImage.SetBinding(Image.SourceProperty, new Binding("[favorito]", converter: GetResource<IValueConverter>("FavoriteImageConverter")));
            Grid.SetRow(favoriteImage, 0);
            favoriteGrid.Children.Add(favoriteImage);

            var favoriteButton = new Button
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 40,
                HeightRequest = 40
            };
            // The item's own context is the item itself, so the command is found on the nearest
            // ancestor whose binding context is a HomeViewModel. The "." parameter passes the
            // whole item to that command.
            favoriteButton.SetBinding(Button.CommandProperty, new Binding("FavoriteCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(HomeViewModel))));
            favoriteButton.SetBinding(Button.CommandParameterProperty, ".");
            favoriteGrid.Children.Add(favoriteButton);

            favoriteFrame.Content = favoriteGrid;
            footer.Children.Add(favoriteFrame);
            Grid.SetRow(footer, 5);
            content.Children.Add(footer);

            card.Content = content;
            root.Children.Add(card);
            return root;
        }

        /// <summary>
        /// The file name string is converted implicitly to an ImageSource, and the icon's
        /// visibility is bound to the given flag key.
        /// </summary>
        private Image CreateDetailIcon(string source, string visibilityPath)
        {
            var icon = new Image
            {
                Source = source,
                VerticalOptions = LayoutOptions.Center
            };
            icon.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            return icon;
        }

        /// <summary>
        /// When centered is true the label is vertically centred in the horizontal row; otherwise
        /// it keeps its default options.
        /// </summary>
        private Label CreateDetailLabel(string textPath, string visibilityPath, bool centered)
        {
            var label = new Label
            {
                FontFamily = "WorkSans-Light",
                Style = GetResource<Style>("Small")
            };
            if (centered)
                label.VerticalOptions = LayoutOptions.Center;
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            return label;
        }

        /// <summary>
        /// A 3x3 frame with corner radius 3 is drawn as a small round dot. Its colour follows the
        /// app theme through SetAppThemeColor.
        /// </summary>
        private Frame CreateDetailSeparator(string visibilityPath)
        {
            var separator = new Frame
            {
                HeightRequest = 3,
                WidthRequest = 3,
                CornerRadius = 3,
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.Transparent
            };
            separator.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            separator.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetResource<Color>("LightTextColor"), GetResource<Color>("DarkTextColor"));
            return separator;
        }

        /// <summary>
        /// RequestedTheme is read once, at call time. Any value other than Dark, Unspecified
        /// included, picks the light key.
        /// </summary>
        private T GetThemeResource<T>(string lightKey, string darkKey)
        {
            return Application.Current.RequestedTheme == OSAppTheme.Dark
                ? GetResource<T>(darkKey)
                : GetResource<T>(lightKey);
        }

        /// <summary>
        /// A key found on the page but holding the wrong type falls through to the application
        /// resources. A key found in neither gives default(T), which is null for styles and
        /// converters.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value) && value is T pageValue)
                return pageValue;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) && value is T appValue)
                return appValue;
            return default(T);
        }
    }
}
