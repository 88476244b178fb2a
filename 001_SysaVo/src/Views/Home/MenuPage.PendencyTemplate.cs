/*
 * Builds, in code, the item template for pendency entries on the menu page. Each item becomes a
 * yellow frame whose width binds to the item's "[size]" value. The frame holds a two-column grid:
 * due date, contract and address on the left, and a fixed "Pagar" label on the right. Tapping the
 * item runs the menu view model's OpenPendencyCommand with the item as its parameter, wired both
 * through a tap gesture and through a transparent button over the grid. Colors and styles come
 * from FindResource, which checks the page's resources first and then the application's.
 */
using SysaVo.Controls;
using SysaVo.Resources;
using SysaVo.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    public partial class MenuPage : BasePage
    {
        /// <summary>
        /// Page resources take precedence, so a page can override an application-wide color or
        /// style under the same key; a key found in neither dictionary is left to the application
        /// dictionary's indexer.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private DataTemplate CreatePendencyTemplate()
        {
            // The factory lambda runs for each realized item, so every item gets its own controls
            // and bindings. Resource lookups and casts also happen then, so a missing or wrongly
            // typed resource surfaces only when an item is created.
            return new DataTemplate(() =>
            {
                var root = new Grid();

                var frame = new Frame
                {
                    BackgroundColor = (Color)FindResource("Yellow"),
                    BorderColor = Color.Transparent,
                    Margin = new Thickness(16, 0, 0, 0)
                };
                // Bracketed paths bind through the item's indexer, so items are expected to be
                // keyed collections exposing "size", "data_vencimento", "contract" and
                // "endereco_completo".
                frame.SetBinding(VisualElement.WidthRequestProperty, "[size]");

                var content = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    ColumnSpacing = 24
                };

                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The item's own BindingContext is the pendency entry, so the command is found by
                // walking up to the nearest ancestor whose BindingContext is a MenuViewModel.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("OpenPendencyCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MenuViewModel))));
                // "." hands the whole item to the command as its parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                content.GestureRecognizers.Add(tap);

                var info = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(16, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(info, 0);

                var dueDateLabel = new Label
                {
                    Style = (Style)FindResource("ExtraLarge"),
                    FontFamily = "WorkSans-Bold",
                    TextColor = (Color)FindResource("LightTextColor")
                };
                dueDateLabel.SetBinding(Label.TextProperty, "[data_vencimento]");
                info.Children.Add(dueDateLabel);

                var contractLabel = new Label
                {
                    Style = (Style)FindResource("ExtraSmall"),
                    HorizontalOptions = LayoutOptions.Start,
                    FontFamily = "WorkSans-Light",
                    TextColor = (Color)FindResource("LightTextColor")
                };
                // For a contract value of 123 the label shows "Contrato: 123".
                contractLabel.SetBinding(Label.TextProperty, new Binding("[contract]", stringFormat: "Contrato: {0}"));
                info.Children.Add(contractLabel);

                var addressLabel = new Label
                {
                    Style = (Style)FindResource("ExtraSmall"),
                    MaxLines = 2,
                    HorizontalOptions = LayoutOptions.Start,
                    FontFamily = "WorkSans-Light",
                    TextColor = (Color)FindResource("LightTextColor")
                };
                addressLabel.SetBinding(Label.TextProperty, "[endereco_completo]");
                info.Children.Add(addressLabel);

                content.Children.Add(info);

                var payLabel = new Label
                {
                    Text = "Pagar",
                    TextTransform = TextTransform.Uppercase,
                    Style = (Style)FindResource("Small"),
                    Margin = new Thickness(0, 0, 16, 0),
                    MaxLines = 2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Regular",
                    TextColor = Color.FromRgb(3, 4, 4)
                };
                // The Auto column sizes to this label, and the star column gets whatever is left
                // of the bound frame width.
                Grid.SetColumn(payLabel, 1);
                content.Children.Add(payLabel);

                // Added last and spanning both columns, so it lies on top of the labels and
                // receives taps; being transparent, it leaves them visible.
                var openButton = new Button { BackgroundColor = Color.Transparent };
                Grid.SetColumnSpan(openButton, 2);
                openButton.SetBinding(Button.CommandProperty,
                    new Binding("OpenPendencyCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MenuViewModel))));
                openButton.SetBinding(Button.CommandParameterProperty, ".");
                content.Children.Add(openButton);

                frame.Content = content;
                root.Children.Add(frame);

                return root;
            });
        }
    }
}
