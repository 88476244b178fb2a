/*
 * Builds the visual tree for one attachment row in an occurrence's details. The row has a
 * file-type icon and an underlined name on top, the size underneath, and a separator line at the
 * bottom. Tapping anywhere in the row runs the page view model's open-file command with the row's
 * item as the argument. Styles and the icon converter are looked up first in the page's resources
 * and then in the application's resources.
 */
using SysaVo.ViewModels.Occurrence;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace SysaVo.Views.Occurrence
{
    public partial class OccurrenceDetailsPage : BasePage
    {
        private sealed partial class DataTemplates
        {
            internal sealed class AttachmentTemplate
            {
                internal object[] parentValues;
                internal OccurrenceDetailsPage root;

                internal object LoadDataTemplate()
                {
                    var container = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Spacing = 16d,
                        Margin = new Thickness(0d, 0d, 0d, 16d),
                    };

                    var tapGesture = new TapGestureRecognizer();
                    // The row's own binding context is the attachment item, so the command has to
                    // come from the nearest ancestor whose BindingContext is an
                    // OccurrenceDetailsViewModel.
                    var viewModelSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(OccurrenceDetailsViewModel));
                    tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OpenFileCommand", source: viewModelSource));
                    // The "." path binds to the item itself, so the command receives the tapped
                    // attachment.
                    tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    container.GestureRecognizers.Add(tapGesture);

                    // Row 0 is star-sized and holds the icon and name, while the size label in row
                    // 1 takes only the height it needs.
                    var grid = new Grid
                    {
                        ColumnSpacing = 2d,
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Star },
                            new RowDefinition { Height = GridLength.Auto },
                        },
                    };

                    var nameStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 8d,
                        HorizontalOptions = LayoutOptions.Start,
                    };
                    Grid.SetRow(nameStack, 0);

                    var image = new Image
                    {
                        VerticalOptions = LayoutOptions.Center,
                    };
                    // The indexer paths such as "[formato]" read keyed values from the item. The
                    // converter turns the format value into an icon source.
                    image.SetBinding(Image.SourceProperty, new Binding("[formato]", converter: (IValueConverter)FindResource("ExtensionToImageConverter")));
                    nameStack.Children.Add(image);

                    var nameLabel = new Label
                    {
                        Style = (Style)FindResource("ExtraSmall"),
                        VerticalOptions = LayoutOptions.Center,
                        TextDecorations = TextDecorations.Underline,
                        FontFamily = "WorkSans-Light",
                    };
                    nameLabel.SetBinding(Label.TextProperty, new Binding("[nome]"));
                    nameStack.Children.Add(nameLabel);

                    grid.Children.Add(nameStack);

                    var sizeLabel = new Label
                    {
                        Style = (Style)FindResource("ExtraSmall"),
                        VerticalOptions = LayoutOptions.Center,
                        FontFamily = "WorkSans-Light",
                    };
                    Grid.SetRow(sizeLabel, 1);
                    sizeLabel.SetBinding(Label.TextProperty, new Binding("[tamanho]"));
                    grid.Children.Add(sizeLabel);

                    container.Children.Add(grid);
                    // The Line gives each row a separator, placed 16 units below the grid by the
                    // container's spacing.
                    container.Children.Add(new Line());

                    return container;
                }

                private object FindResource(string key)
                {
                    // Page-level resources take precedence, and a null root skips straight to the
                    // application dictionary.
                    if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
                        return value;
                    return Application.Current.Resources[key];
                }
            }

            /// <summary>
            /// Carries the same two fields as AttachmentTemplate and has no methods.
            /// </summary>
            internal sealed class ItemTemplate
            {
                internal object[] parentValues;
                internal OccurrenceDetailsPage root;
            }
        }
    }
}
