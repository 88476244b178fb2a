/*
 * Builds, in code, the item template for the message list on the service details page. Each item
 * yields one received row (avatar, rating, review button, name, HTML text, date) and one sent row
 * (bubble, date, pending or delivered icon, avatar), and the "[sender]" binding decides which row
 * is visible. Every binding uses an indexer path such as "[descricao]", so each item must be
 * indexable by these keys. Styles, colors and converters come from FindResource, and the helpers
 * build the shared avatar and bubble pieces so both rows get the same themed look.
 */
using FFImageLoading.Forms;
using SysaVo.ViewModels;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class ServiceDetailsPage : BasePage
    {
        /// <summary>
        /// Looks in the page's own resources first, then in the application's, and returns null if
        /// neither has the key. Callers cast the result directly, so a missing Color resource
        /// throws when the template builds a cell, while a missing Style just leaves the label
        /// unstyled.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Puts two images in the same row so they overlap. The static placeholder is added first
        /// and sits underneath. The cached photo is added after it, fills the cell and covers the
        /// placeholder once "[usuario_foto]" loads.
        /// </summary>
        private Grid CreateAvatarGrid()
        {
            var grid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var placeholder = new Image
            {
                Source = "avatar.png",
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(placeholder, 0);
            grid.Children.Add(placeholder);

            var photo = new CachedImage
            {
                DownsampleToViewSize = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(photo, 0);
            photo.SetBinding(CachedImage.SourceProperty, new Binding("[usuario_foto]"));
            grid.Children.Add(photo);

            return grid;
        }

        /// <summary>
        /// The corner radius of 28 is half of the 56-unit side, so the frame renders as a circle.
        /// The photo grid inside it is rebuilt on every call, so each frame gets its own child
        /// views.
        /// </summary>
        private Frame CreateAvatarFrame()
        {
            var frame = new Frame
            {
                HeightRequest = 56,
                WidthRequest = 56,
                CornerRadius = 28,
                HorizontalOptions = LayoutOptions.Center,
                BorderColor = Color.Transparent
            };
            // Chooses the light or dark shape color from the current app theme and switches when
            // the theme changes.
            frame.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                (Color)FindResource("LightBackgroundShape"),
                (Color)FindResource("DarkBackgroundShape"));
            frame.Content = CreateAvatarGrid();
            return frame;
        }

        /// <summary>
        /// Parses the string with the converter XAML uses, in the order top-left, top-right,
        /// bottom-left, bottom-right. For example, "0,16,16,16" leaves only the top-left corner
        /// square, next to an avatar on the left; "16,0,16,16" squares the top-right corner for an
        /// avatar on the right.
        /// </summary>
        private BoxView CreateBubble(string cornerRadius)
        {
            var bubble = new BoxView
            {
                CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString(cornerRadius)
            };
            // Placed in row 0, the same row as the text stack added later, so the text draws on
            // top of the bubble.
            Grid.SetRow(bubble, 0);
            bubble.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                (Color)FindResource("LightBackgroundShape"),
                (Color)FindResource("DarkBackgroundShape"));
            return bubble;
        }

        private DataTemplate CreateMessageTemplate()
        {
            // The factory lambda runs for every cell the list creates, so each cell gets new view
            // instances and repeats all the resource lookups.
            return new DataTemplate(() =>
            {
                var root = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 24 };

                // Received message
                var received = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    ColumnSpacing = 16,
                    Margin = new Thickness(16, 16, 16, 0)
                };
                // Shows the received row through "InverterJConverter" applied to "[sender]". The
                // sent row binds the same key without the converter, so the two rows depend on one
                // flag.
                received.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("[sender]", converter: (IValueConverter)FindResource("InverterJConverter")));

                var senderColumn = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 2,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetColumn(senderColumn, 0);

                senderColumn.Children.Add(CreateAvatarFrame());

                var rating = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4,
                    Padding = new Thickness(8),
                    HorizontalOptions = LayoutOptions.Center
                };
                // This uses "[avaliacao_]", a different key from the "[avaliacao]" number shown
                // below, and it must hold a value that IsVisible can take as a bool.
                rating.SetBinding(VisualElement.IsVisibleProperty, new Binding("[avaliacao_]"));

                var star = new Image { VerticalOptions = LayoutOptions.Center };
                // Chooses the star icon that matches the light or dark theme.
                star.SetOnAppTheme<ImageSource>(Image.SourceProperty, "star.png", "star_dark.png");
                rating.Children.Add(star);

                var ratingValue = new Label
                {
                    Style = (Style)FindResource("Small"),
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Bold"
                };
                // Formats the rating with one decimal place: 4 shows as "4.0" and 3.47 as "3.5".
                ratingValue.SetBinding(Label.TextProperty, new Binding("[avaliacao]", stringFormat: "{0:0.0}"));
                rating.Children.Add(ratingValue);

                senderColumn.Children.Add(rating);

                var reviewFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 2, 0, 0),
                    CornerRadius = 8,
                    BackgroundColor = Color.Transparent,
                    BorderColor = (Color)FindResource("TabColor")
                };
                var reviewTap = new TapGestureRecognizer();
                // Inside the template the binding context is the message item, so the command is
                // looked up on BaseView's BindingContext instead. The "." parameter passes the
                // whole item to ReviewCommand.
                reviewTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ReviewCommand", source: BaseView));
                reviewTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                reviewFrame.GestureRecognizers.Add(reviewTap);

                var reviewGrid = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                    HeightRequest = 24,
                    Margin = new Thickness(6),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };

                // "Avaliar" and "Avaliado" share row 0 and are switched by "[avaliado_]" and its
                // converted form, so the button's text reflects whether a review already exists.
                var rateLabel = new Label
                {
                    Text = "Avaliar",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("Small"),
                    FontFamily = "WorkSans-Regular"
                };
                Grid.SetRow(rateLabel, 0);
                rateLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("[avaliado_]", converter: (IValueConverter)FindResource("InverterJConverter")));
                reviewGrid.Children.Add(rateLabel);

                var ratedLabel = new Label
                {
                    Text = "Avaliado",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("Small"),
                    FontFamily = "WorkSans-Regular"
                };
                Grid.SetRow(ratedLabel, 0);
                ratedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("[avaliado_]"));
                reviewGrid.Children.Add(ratedLabel);

                reviewFrame.Content = reviewGrid;
                senderColumn.Children.Add(reviewFrame);

                received.Children.Add(senderColumn);

                // An Auto-height row lets the bubble and the text stack share one cell whose
                // height follows the text.
                var receivedBody = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
                };
                Grid.SetColumn(receivedBody, 1);

                receivedBody.Children.Add(CreateBubble("0,16,16,16"));

                var receivedText = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(8, 16, 8, 16)
                };
                Grid.SetRow(receivedText, 0);

                var userName = new Label
                {
                    Style = (Style)FindResource("Large"),
                    FontFamily = "WorkSans-Medium",
                    HorizontalOptions = LayoutOptions.Start
                };
                userName.SetBinding(Label.TextProperty, new Binding("[usuario_nome]"));
                receivedText.Children.Add(userName);

                // With TextType.Html the description is rendered as HTML markup rather than
                // literal text.
                var receivedDescription = new Label
                {
                    TextType = TextType.Html,
                    Style = (Style)FindResource("ExtraSmall"),
                    Margin = new Thickness(0, 16, 0, 16),
                    FontFamily = "WorkSans-Light"
                };
                // The received and sent rows both bind the same "[descricao]" and "[data]" keys
                // and differ only in layout.
                receivedDescription.SetBinding(Label.TextProperty, new Binding("[descricao]"));
                receivedText.Children.Add(receivedDescription);

                var receivedDate = new Label
                {
                    Style = (Style)FindResource("ExtraSmall"),
                    HorizontalOptions = LayoutOptions.End,
                    FontFamily = "WorkSans-Light"
                };
                receivedDate.SetBinding(Label.TextProperty, new Binding("[data]"));
                receivedText.Children.Add(receivedDate);

                receivedBody.Children.Add(receivedText);
                received.Children.Add(receivedBody);
                root.Children.Add(received);

                // Sent message
                var sent = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    ColumnSpacing = 16,
                    Margin = new Thickness(16, 16, 16, 0)
                };
                // The sent row is visible when "[sender]" is true, the reverse of the received
                // row's converted binding.
                sent.SetBinding(VisualElement.IsVisibleProperty, new Binding("[sender]"));

                var sentBody = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
                };
                Grid.SetColumn(sentBody, 0);

                sentBody.Children.Add(CreateBubble("16,0,16,16"));

                var sentText = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(8, 16, 8, 16),
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(sentText, 0);

                // Unlike the received description, this one has no vertical margin, so the status
                // line sits right under the text.
                var sentDescription = new Label
                {
                    TextType = TextType.Html,
                    Style = (Style)FindResource("ExtraSmall"),
                    FontFamily = "WorkSans-Light"
                };
                sentDescription.SetBinding(Label.TextProperty, new Binding("[descricao]"));
                sentText.Children.Add(sentDescription);

                var status = new StackLayout
                {
                    Spacing = 4,
                    Margin = new Thickness(0, 8, 0, 0),
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetColumn(status, 1);

                var sentDate = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("ExtraSmall"),
                    FontFamily = "WorkSans-Light"
                };
                sentDate.SetBinding(Label.TextProperty, new Binding("[data]"));
                status.Children.Add(sentDate);

                var pending = new Image { VerticalOptions = LayoutOptions.Center };
                // The clock icon shows while "[temp]" is true; the delivered icon below uses the
                // converted binding, so the two icons follow the same flag.
                pending.SetBinding(VisualElement.IsVisibleProperty, new Binding("[temp]"));
                // The light clock image is used in the light theme and the plain one in the dark
                // theme.
                pending.SetOnAppTheme<ImageSource>(Image.SourceProperty, "clock_light.png", "clock.png");
                status.Children.Add(pending);

                var delivered = new Image
                {
                    Source = "delivery_message.png",
                    VerticalOptions = LayoutOptions.Center
                };
                delivered.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("[temp]", converter: (IValueConverter)FindResource("InverterJConverter")));
                status.Children.Add(delivered);

                sentText.Children.Add(status);
                sentBody.Children.Add(sentText);
                sent.Children.Add(sentBody);

                // This is a separate frame instance from the received row's avatar, because a view
                // can belong to only one parent.
                var sentAvatar = CreateAvatarFrame();
                Grid.SetColumn(sentAvatar, 1);
                // Keeps the avatar at the top of the row instead of letting it stretch or center
                // beside a tall message.
                sentAvatar.VerticalOptions = LayoutOptions.Start;
                sent.Children.Add(sentAvatar);

                root.Children.Add(sent);

                return root;
            });
        }
    }
}
