/*
 * Builds, in code, the view for one client entry in the client search list. LoadDataTemplate
 * creates a fresh tree of controls on each call: a three-column row with an avatar, a name and
 * email stack, and a selection cell, followed by a divider. Text and photo come from string-keyed
 * indexer bindings on each item's BindingContext. Selection goes through the page's
 * SelectClientCommand, reached through root.
 */
using SysaVo.Controls;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class SearchClientsPage : BasePage
    {
        private sealed partial class ClientCardTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// The page whose BindingContext supplies the selection command; it must be assigned
            /// before LoadDataTemplate runs, because the button binding captures it as its source.
            /// </summary>
            internal SearchClientsPage root;

            /// <summary>
            /// Returns a new StackLayout each time, so separate list items never share control
            /// instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                StackLayout stackLayout = new StackLayout
                {
                    Spacing = 16.0
                };

                // The Auto columns size to the avatar and the select cell, and the Star column
                // takes the rest for the name and email. The zero bottom margin leaves the 16
                // spacing of the outer stack to separate the row from the divider.
                Grid customerPreview = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    Margin = new Thickness(16.0, 16.0, 16.0, 0.0)
                };

                Frame frame = new Frame
                {
                    HeightRequest = 56.0,
                    WidthRequest = 56.0,
                    BorderColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center
                };
                frame.SetValue(Grid.ColumnProperty, 0);
                // The background follows the current light or dark theme. A missing resource key
                // or a non-Color value throws here, while the template is being built.
                frame.SetAppThemeColor(
                    VisualElement.BackgroundColorProperty,
                    (Color)Application.Current.Resources["LightBackgroundShape"],
                    (Color)Application.Current.Resources["DarkBackgroundShape"]);

                // The single-row grid stacks both images in the same cell, so later children draw
                // over earlier ones.
                Grid avatarGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Star }
                    }
                };

                Image image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("avatar.png")
                };
                avatarGrid.Children.Add(image);

                // Added after the placeholder, so it covers it when the bound photo loads. When
                // the photo source is empty, the avatar.png placeholder stays visible underneath.
                Image image2 = new Image
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Fill
                };
                image2.SetBinding(Image.SourceProperty, "[foto]");
                avatarGrid.Children.Add(image2);

                frame.Content = avatarGrid;
                customerPreview.Children.Add(frame);

                StackLayout stackLayout2 = new StackLayout
                {
                    Spacing = 2.0,
                    Margin = new Thickness(16.0, 0.0, 0.0, 0.0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                stackLayout2.SetValue(Grid.ColumnProperty, 1);

                Label label = new Label
                {
                    TextColor = (Color)Application.Current.Resources["TabColor"],
                    FontFamily = "WorkSans-Medium"
                };
                // The indexer path reads the value stored under that key in the item, not a
                // property of that name.
                label.SetBinding(Label.TextProperty, "[nome]");
                stackLayout2.Children.Add(label);

                Label label2 = new Label
                {
                    TextColor = (Color)Application.Current.Resources["TabColor"],
                    FontFamily = "WorkSans-Light"
                };
                label2.SetBinding(Label.TextProperty, "[email]");
                label2.Style = (Style)Application.Current.Resources["ExtraSmall"];
                stackLayout2.Children.Add(label2);

                customerPreview.Children.Add(stackLayout2);

                Label label3 = new Label
                {
                    TextColor = (Color)Application.Current.Resources["TabColor"],
                    FontFamily = "WorkSans-Regular",
                    VerticalOptions = LayoutOptions.Center,
                    Text = "Selecionar"
                };
                label3.SetValue(Grid.ColumnProperty, 2);
                label3.Style = (Style)Application.Current.Resources["ExtraSmall"];
                customerPreview.Children.Add(label3);

                // Shares column 2 with the label above and is added after it, so the button sits
                // on top and takes the taps. The transparent style keeps the label visible.
                Button button = new Button();
                button.SetValue(Grid.ColumnProperty, 2);
                button.Style = (Style)Application.Current.Resources["ButtonTransparent"];
                // With root as the source, the path resolves against the page's BindingContext,
                // not the item's, so every row invokes the same command.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext.SelectClientCommand", source: root));
                // The "." path passes the whole bound item as the command parameter, so the
                // command knows which client was chosen.
                button.SetBinding(Button.CommandParameterProperty, ".");
                customerPreview.Children.Add(button);

                stackLayout.Children.Add(customerPreview);

                // The 16 horizontal margin matches the side margins of the row above, so the
                // divider lines up with the row's content.
                Xamarin.Forms.Shapes.Line divider = new Xamarin.Forms.Shapes.Line
                {
                    Margin = new Thickness(16.0, 0.0, 16.0, 0.0)
                };
                stackLayout.Children.Add(divider);

                return stackLayout;
            }
        }
    }
}
