/*
 * Builds in code the item template for one release row of the occurrence details thread, and gives
 * each row two complete messages: a user message (avatar column on the left, bubble on the right)
 * and a client message (bubble on the left, avatar on the right). Which message shows depends on
 * the item's "[sender]" value, bound once as is and once through InverterJConverter. Every value
 * is read through indexer binding paths on the row item. Styles, colours and converters come from
 * FindResource, which looks in root's resources before the application's. The attachment lists use
 * nested file templates that get root and a parent chain built by WithParents, so root and
 * parentValues must be set before the template runs.
 */
using SysaVo.ViewModels.Occurrence;
using System.Linq;
using Xamarin.Forms;
using static Xamarin.Forms.Device;

namespace SysaVo.Views.Occurrence
{
    public partial class OccurrenceDetailsPage : BasePage
    {
        private sealed partial class ReleaseRow
        {
            /// <summary>
            /// Matches the Func&lt;object&gt; factory that DataTemplate takes, so every call builds
            /// a new, unshared element tree for one row item. Both message grids are always added,
            /// and the [sender] bindings decide which one is visible.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var messageLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 24,
                    Margin = new Thickness(0, 0, 0, 16)
                };

                // Message written by the user
                var userMessageGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    ColumnSpacing = 16
                };
                // The client grid binds [sender] directly, while this grid passes the same value
                // through InverterJConverter. That converter's output for a given sender decides
                // which of the two messages a row shows.
                userMessageGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("[sender]", converter: (IValueConverter)FindResource("InverterJConverter")));

                var userColumn = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 2,
                    VerticalOptions = LayoutOptions.Start
                };
                // Column 0 is Auto width, so the avatar, rating and review column is only as wide
                // as its content, and the bubble in the Star column takes the rest.
                Grid.SetColumn(userColumn, 0);

                userColumn.Children.Add(CreateAvatarFrame("[foto_usuario]"));

                var ratingLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4,
                    Padding = new Thickness(8),
                    HorizontalOptions = LayoutOptions.Center
                };
                // Bound without a converter, so [avaliacao_] must already be a value that
                // IsVisible accepts; it is separate from the numeric [avaliacao] shown below.
                ratingLayout.SetBinding(VisualElement.IsVisibleProperty, "[avaliacao_]");

                var starImage = new Image { VerticalOptions = LayoutOptions.Center };
                starImage.SetOnAppTheme<ImageSource>(Image.SourceProperty, "star.png", "star_dark.png");
                ratingLayout.Children.Add(starImage);

                var ratingLabel = new Label
                {
                    Style = (Style)FindResource("ExtraSmall"),
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Bold"
                };
                // The "0.0" custom format always shows one decimal digit, for example a rating of
                // 4 appears as "4.0".
                ratingLabel.SetBinding(Label.TextProperty, new Binding("[avaliacao]", stringFormat: "{0:0.0}"));
                ratingLayout.Children.Add(ratingLabel);
                userColumn.Children.Add(ratingLayout);

                // A 24-high outlined pill with a transparent fill, whose border colour comes from
                // the TabColor resource.
                var reviewFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 24,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 2, 0, 0),
                    CornerRadius = 8f,
                    BackgroundColor = Color.Transparent,
                    BorderColor = (Color)FindResource("TabColor")
                };

                // The grid's single Star row stacks both labels and the button in the same cell,
                // so the transparent button overlays the text and takes the taps.
                var reviewGrid = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                    HeightRequest = 24,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };

                var reviewLabel = new Label
                {
                    Text = "Avaliar",
                    Margin = new Thickness(4),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("Small"),
                    FontFamily = "WorkSans-Regular"
                };
                Grid.SetRow(reviewLabel, 0);
                // Together with the binding on reviewedLabel below, the [avaliado_] value picks
                // between "Avaliar" and "Avaliado". This label goes through InverterJConverter and
                // the other binds the value directly.
                reviewLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("[avaliado_]", converter: (IValueConverter)FindResource("InverterJConverter")));
                reviewGrid.Children.Add(reviewLabel);

                var reviewedLabel = new Label
                {
                    Text = "Avaliado",
                    Margin = new Thickness(4),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("Small"),
                    FontFamily = "WorkSans-Regular"
                };
                Grid.SetRow(reviewedLabel, 0);
                reviewedLabel.SetBinding(VisualElement.IsVisibleProperty, "[avaliado_]");
                reviewGrid.Children.Add(reviewedLabel);

                var reviewButton = new Button
                {
                    HeightRequest = 32,
                    Style = (Style)FindResource("ButtonTransparent")
                };
                // A span of one, the same as the default, keeps the button in the one row it
                // shares with the labels.
                Grid.SetRowSpan(reviewButton, 1);
                // Item templates get the list item as their BindingContext, so the command has to
                // be read from the page itself (root).
                reviewButton.SetBinding(Button.CommandProperty,
                    new Binding("BindingContext.ReviewCommand", source: root));
                // "." binds the whole row item, so ReviewCommand receives the item being reviewed
                // as its parameter.
                reviewButton.SetBinding(Button.CommandParameterProperty, ".");
                reviewGrid.Children.Add(reviewButton);

                reviewFrame.Content = reviewGrid;
                userColumn.Children.Add(reviewFrame);
                userMessageGrid.Children.Add(userColumn);

                var userBubble = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
                };
                Grid.SetColumn(userBubble, 1);

                // CornerRadius takes top-left, top-right, bottom-left, bottom-right, so only the
                // top-left corner is square, on the side next to the avatar column.
                var userBubbleShape = new BoxView { CornerRadius = new CornerRadius(0, 24, 24, 24) };
                Grid.SetRow(userBubbleShape, 0);
                // The bubble colour follows the app's light or dark theme instead of being fixed
                // once.
                SetThemedBackground(userBubbleShape);
                userBubble.Children.Add(userBubbleShape);

                var userContent = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(16)
                };
                Grid.SetRow(userContent, 0);

                var userNameLabel = new Label
                {
                    Style = (Style)FindResource("Large"),
                    FontFamily = "WorkSans-Medium",
                    HorizontalOptions = LayoutOptions.Start
                };
                userNameLabel.SetBinding(Label.TextProperty, "[usuario_criou]");
                userContent.Children.Add(userNameLabel);

                var userInfoGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    Margin = new Thickness(0, 8, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var userRecipientLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("ExtraSmall"),
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetColumn(userRecipientLabel, 0);
                // Formats the recipient as "Para: {0}", so a value X appears as "Para: X". The
                // client message uses the same key and format.
                userRecipientLabel.SetBinding(Label.TextProperty, new Binding("[usuario_resp]", stringFormat: "Para: {0}"));
                userInfoGrid.Children.Add(userRecipientLabel);

                var userDateLabel = new Label
                {
                    Style = (Style)FindResource("ExtraSmall"),
                    HorizontalOptions = LayoutOptions.End,
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetColumn(userDateLabel, 1);
                userDateLabel.SetBinding(Label.TextProperty, "[data]");
                userInfoGrid.Children.Add(userDateLabel);
                userContent.Children.Add(userInfoGrid);

                // Html text type makes [descricao] render as HTML markup, not as literal text.
                var userDescriptionLabel = new Label
                {
                    Margin = new Thickness(0, 16, 0, 0),
                    TextType = TextType.Html,
                    Style = (Style)FindResource("ExtraSmall"),
                    FontFamily = "WorkSans-Light"
                };
                userDescriptionLabel.SetBinding(Label.TextProperty, "[descricao]");
                userContent.Children.Add(userDescriptionLabel);

                var userFilesLayout = new FlexLayout
                {
                    Direction = FlexDirection.Column,
                    Margin = new Thickness(0, 16, 0, 0)
                };
                // BindableLayout creates one child per element of [arquivos], using the item
                // template set below.
                userFilesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "[arquivos]");
                // The nested loader gets the same root so that its own resource lookups and page
                // bindings resolve against the same page.
                var userFileLoader = new StaffFileTemplate { root = root };
                var userFileTemplate = new DataTemplate(userFileLoader.LoadDataTemplate);
                // The chain lists the new template first, then the containers from innermost to
                // outermost, then this row's own parentValues. It is assigned after the
                // DataTemplate is built, because the template has to be in the list, and before
                // SetItemTemplate, so it is in place before any file item can be created.
                userFileLoader.parentValues = WithParents(userFileTemplate, userFilesLayout, userContent, userBubble, userMessageGrid, messageLayout);
                BindableLayout.SetItemTemplate(userFilesLayout, userFileTemplate);
                userContent.Children.Add(userFilesLayout);

                userBubble.Children.Add(userContent);
                userMessageGrid.Children.Add(userBubble);
                messageLayout.Children.Add(userMessageGrid);

                // Message written by the client
                var clientMessageGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    ColumnSpacing = 16
                };
                // Shown directly from [sender], the opposite way from userMessageGrid's converted
                // binding.
                clientMessageGrid.SetBinding(VisualElement.IsVisibleProperty, "[sender]");

                var clientBubble = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } }
                };
                Grid.SetColumn(clientBubble, 0);

                // Top-right is the square corner here, mirroring the user bubble, because this
                // avatar sits in the right-hand column.
                var clientBubbleShape = new BoxView { CornerRadius = new CornerRadius(24, 0, 24, 24) };
                Grid.SetRow(clientBubbleShape, 0);
                SetThemedBackground(clientBubbleShape);
                clientBubble.Children.Add(clientBubbleShape);

                var clientContent = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(16),
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(clientContent, 0);

                var clientNameLabel = new Label
                {
                    Style = (Style)FindResource("Large"),
                    FontFamily = "WorkSans-Medium",
                    HorizontalOptions = LayoutOptions.Start
                };
                clientNameLabel.SetBinding(Label.TextProperty, "[cliente_nome]");
                clientContent.Children.Add(clientNameLabel);

                var clientInfoGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var clientRecipientLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("ExtraSmall"),
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetColumn(clientRecipientLabel, 0);
                clientRecipientLabel.SetBinding(Label.TextProperty, new Binding("[usuario_resp]", stringFormat: "Para: {0}"));
                clientInfoGrid.Children.Add(clientRecipientLabel);

                var clientDateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    Style = (Style)FindResource("ExtraSmall"),
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetColumn(clientDateLabel, 1);
                clientDateLabel.SetBinding(Label.TextProperty, "[data]");
                clientInfoGrid.Children.Add(clientDateLabel);
                clientContent.Children.Add(clientInfoGrid);

                var clientDescriptionLabel = new Label
                {
                    Margin = new Thickness(0, 16, 0, 0),
                    TextType = TextType.Html,
                    Style = (Style)FindResource("ExtraSmall"),
                    FontFamily = "WorkSans-Light"
                };
                clientDescriptionLabel.SetBinding(Label.TextProperty, "[descricao]");
                clientContent.Children.Add(clientDescriptionLabel);

                var clientFilesLayout = new FlexLayout
                {
                    Direction = FlexDirection.Column,
                    Margin = new Thickness(0, 16, 0, 0)
                };
                clientFilesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "[arquivos]");
                // Same wiring as the user attachments, but each file is built by
                // ClientFileTemplate, so the two sides can render their files differently.
                var clientFileLoader = new ClientFileTemplate { root = root };
                var clientFileTemplate = new DataTemplate(clientFileLoader.LoadDataTemplate);
                clientFileLoader.parentValues = WithParents(clientFileTemplate, clientFilesLayout, clientContent, clientBubble, clientMessageGrid, messageLayout);
                BindableLayout.SetItemTemplate(clientFilesLayout, clientFileTemplate);
                clientContent.Children.Add(clientFilesLayout);

                clientBubble.Children.Add(clientContent);
                clientMessageGrid.Children.Add(clientBubble);

                // The avatar goes in the Auto column on the right, and Start alignment pins it to
                // the top of a tall bubble; in the user message this is done by userColumn's
                // VerticalOptions.
                var clientAvatarFrame = CreateAvatarFrame("[cliente_foto]");
                Grid.SetColumn(clientAvatarFrame, 1);
                clientAvatarFrame.VerticalOptions = LayoutOptions.Start;
                clientMessageGrid.Children.Add(clientAvatarFrame);

                messageLayout.Children.Add(clientMessageGrid);

                // The caller gets the outer vertical stack. Its 24 spacing only matters when both
                // messages are visible.
                return messageLayout;
            }

            /// <summary>
            /// Builds a 56×56 avatar whose photo comes from the given indexer path, for example
            /// "[foto_usuario]" or "[cliente_foto]". The bound photo is added after the placeholder
            /// in the same grid cell, so it is drawn on top. When the binding yields no image, the
            /// placeholder stays visible.
            /// </summary>
            private Frame CreateAvatarFrame(string photoPath)
            {
                var avatarFrame = new Frame
                {
                    HeightRequest = 56,
                    WidthRequest = 56,
                    HorizontalOptions = LayoutOptions.Center,
                    BorderColor = Color.Transparent
                };
                SetThemedBackground(avatarFrame);

                var avatarGrid = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // AspectFit keeps the whole placeholder visible, while the photo below uses
                // AspectFill to fill and crop the frame.
                var placeholderImage = new Image
                {
                    Source = "avatar.png",
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(placeholderImage, 0);
                avatarGrid.Children.Add(placeholderImage);

                var photoImage = new Image
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(photoImage, 0);
                photoImage.SetBinding(Image.SourceProperty, photoPath);
                avatarGrid.Children.Add(photoImage);

                avatarFrame.Content = avatarGrid;
                return avatarFrame;
            }

            /// <summary>
            /// Both colours are looked up once, when the call is made, and then switched by the
            /// platform on theme changes. The type is object because FindResource returns untyped
            /// values.
            /// </summary>
            private void SetThemedBackground(BindableObject target)
            {
                target.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                    FindResource("LightBackgroundShape"),
                    FindResource("DarkBackgroundShape"));
            }

            /// <summary>
            /// Looks in root's own Resources first, skipping them when null, then falls back to the
            /// application dictionary's indexer. A key found in neither raises an exception instead
            /// of returning null.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out object value))
                    return value;
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Puts the new elements in front of the inherited chain. For example, six elements and
            /// an inherited chain of n give 6 + n entries. parentValues must be non-null, because
            /// Enumerable.Concat throws on a null second sequence.
            /// </summary>
            private object[] WithParents(params object[] elements)
            {
                return elements.Concat(parentValues).ToArray();
            }
        }
    }
}
