/*
 * Builds the item template for a horizontal strip of photo cards on the realtor service details
 * page. Each card shows an image over a fixed placeholder, a "Cod:" line, a title and a subtitle,
 * all read from the item through string-key indexer bindings, plus a round close button. The close
 * button reaches past the item to a command on BaseView's binding context and passes the item as
 * the command's parameter.
 */
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;


namespace SysaVo.Views.Realtor;

public partial class RealtorServiceDetailsPage : BasePage
{

    /// <summary>
    /// Style lookups run when a card is created, not when this method is called. A missing "Tiny",
    /// "ExtraSmall" or "InputFrame" key in Resources, or a missing "Primary" key in the application
    /// resources, makes the cast throw at that point.
    /// </summary>
    private DataTemplate CreatePhotoTemplate()
    {
        // The factory runs once per card, so each card gets its own views and bindings.
        return new DataTemplate(() =>
        {
            var picture = new Image
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFill,
            };
            // The bracketed path binds through the item's indexer with the key "picture", so the
            // item must expose a string-keyed indexer such as a dictionary.
            picture.SetBinding(Image.SourceProperty, "[picture]");

            var codeSpan = new Span
            {
                FontFamily = "WorkSans-Bold",
            };
            // This span is created separately so it can be bound before it is placed after the
            // fixed "Cod: " span in the formatted label.
            codeSpan.SetBinding(Span.TextProperty, "[id]");

            // The 124 width matches the photo area, so long titles are cut with an ellipsis
            // instead of widening the card.
            var titleLabel = new Label
            {
                Style = (Style)Resources["Tiny"],
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                WidthRequest = 124,
                HorizontalOptions = LayoutOptions.Start,
                FontFamily = "WorkSans-Light",
                Margin = new Thickness(4, 0, 2, 0),
            };
            titleLabel.SetBinding(Label.TextProperty, "[title]");

            var subtitleLabel = new Label
            {
                Style = (Style)Resources["Tiny"],
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                WidthRequest = 124,
                FontFamily = "WorkSans-Light",
                Margin = new Thickness(4, 0, 2, 0),
            };
            subtitleLabel.SetBinding(Label.TextProperty, "[subtitle]");

            // The button sits in the same outer grid cell as the frame. End/Start alignment puts
            // it at the top-right corner, and the -10 right margin pushes it partly outside the
            // frame into the extra width of the 140-wide outer grid.
            var closeButton = new ImageButton
            {
                Source = "customclose.png",
                BackgroundColor = (Color)Application.Current.Resources["Primary"],
                CornerRadius = 12,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 24,
                WidthRequest = 24,
                Margin = new Thickness(0, 0, -10, 0),
            };
            // Bound with BaseView as the source, because inside the template the button's own
            // binding context is the item, not the page's view model.
            closeButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.RemovePropertyCommand", source: BaseView));
            // The "." path passes the whole item to the command, so it receives the card that was
            // tapped.
            closeButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));

            // A single auto-width column lets the frame and the close button overlap in the same
            // cell.
            return new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 140,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } },

                Children =
                {
                    new Frame
                    {
                        Style = (Style)Resources["InputFrame"],
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        Padding = 0,
                        CornerRadius = 12,

                        Content = new Grid
                        {
                            Margin = new Thickness(0, 0, 0, 8),
                            RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto },
                            },

                            Children =
                            {
                                {
                                    new Grid
                                    {
                                        // Both children of this grid share cell 0,0. The bound
                                        // picture is added last and draws over the placeholder, so
                                        // the placeholder shows only where the picture leaves
                                        // space or has no source.
                                        RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                                        WidthRequest = 124,
                                        HeightRequest = 64,

                                        Children =
                                        {
                                            {
                                                new Image
                                                {
                                                    // This is the fallback graphic behind the bound
                                                    // picture.
                                                    Source = "photounselect.png",
                                                    Aspect = Aspect.AspectFit,
                                                    VerticalOptions = LayoutOptions.Center,
                                                    HorizontalOptions = LayoutOptions.Center,
                                                }, 0, 0
                                            },

                                            picture
                                        }
                                    }, 0, 0
                                },

                                {
                                    new Label
                                    {
                                        Style = (Style)Resources["ExtraSmall"],
                                        HorizontalOptions = LayoutOptions.Start,
                                        LineBreakMode = LineBreakMode.TailTruncation,
                                        Margin = new Thickness(4, 2, 2, 0),
                                        FormattedText = new FormattedString
                                        {
                                            Spans =
                                            {
                                                new Span
                                                {
                                                    // The fixed prefix keeps the light font, while the
                                                    // bound code span after it uses the bold family.
                                                    Text = "Cod: ",
                                                    FontFamily = "WorkSans-Light",
                                                },

                                                codeSpan,
                                            }
                                        }
                                    }, 0, 1
                                },

                                { titleLabel, 0, 2 },

                                { subtitleLabel, 0, 3 }
                            }
                        }
                    },

                    { closeButton, 0, 0 }
                }
            };
        });
    }
}
