/*
 * Nested loader classes for the page's lists. Each holds the page (root) and the parentValues it
 * is given, and builds a row when LoadDataTemplate is called. ReleaseItemTemplate hands off to
 * ReleaseRow. The staff and client file loaders both hand off to DataTemplates.AttachmentTemplate,
 * so both kinds of files look the same. AttachmentItemTemplate builds its row in code and looks
 * its converter and style up in the application resources.
 */
using SysaVo.ViewModels.Occurrence;
using Xamarin.Forms;

namespace SysaVo.Views.Occurrence
{
    /// <summary>
    /// The template loaders the code-built page names: a release (ReleaseRow), the files of a
    /// release (StaffFileTemplate for staff, ClientFileTemplate for the client, both the file row
    /// of DataTemplates.AttachmentTemplate) and the files waiting to be sent with the next release.
    /// </summary>
    public partial class OccurrenceDetailsPage
    {
        private sealed partial class ReleaseRow
        {
            /// <summary>
            /// Passed on unchanged to the row that the loaders create.
            /// </summary>
            internal object[] parentValues;
            internal OccurrenceDetailsPage root;
        }

        private sealed class ReleaseItemTemplate
        {
            internal object[] parentValues;
            internal OccurrenceDetailsPage root;

            internal object LoadDataTemplate()
            {
                // Builds a new ReleaseRow on every call, carrying the same root and parentValues.
                return new ReleaseRow { root = root, parentValues = parentValues }.LoadDataTemplate();
            }
        }

        private sealed class StaffFileTemplate
        {
            internal object[] parentValues;
            internal OccurrenceDetailsPage root;

            internal object LoadDataTemplate()
            {
                return new DataTemplates.AttachmentTemplate { root = root, parentValues = parentValues }.LoadDataTemplate();
            }
        }

        private sealed class ClientFileTemplate
        {
            internal object[] parentValues;
            internal OccurrenceDetailsPage root;

            internal object LoadDataTemplate()
            {
                return new DataTemplates.AttachmentTemplate { root = root, parentValues = parentValues }.LoadDataTemplate();
            }
        }

        /// <summary>
        /// A file chosen for the next release: its preview (or its type icon), its name, and a
        /// button that takes it off the list.
        /// </summary>
        private sealed class AttachmentItemTemplate
        {
            internal object[] parentValues;
            internal OccurrenceDetailsPage root;

            internal object LoadDataTemplate()
            {
                // The cell is 76 wide, 12 more than the 64-wide preview. The 24-wide remove button
                // is placed at the cell's end, so it covers the preview's top-right 12 units.
                var cell = new Grid { WidthRequest = 76, Margin = new Thickness(16, 0, 0, 0) };

                var fileStack = new StackLayout { Spacing = 2, WidthRequest = 64 };

                var previewGrid = new Grid { HeightRequest = 64, WidthRequest = 64 };
                var icon = new Image { Aspect = Aspect.AspectFit };
                // The type icon comes from the file's Extension. If the converter key is missing,
                // the binding gets a null converter.
                icon.SetBinding(Image.SourceProperty, new Binding("Extension", converter: (IValueConverter)FindResource("ExtensionToImageConverter")));
                previewGrid.Children.Add(icon);
                var preview = new Image { Aspect = Aspect.AspectFill };
                preview.SetBinding(Image.SourceProperty, "ImageSource");
                // The preview is added after the icon in the same cell, so it draws on top. When
                // ImageSource is null, the type icon shows.
                previewGrid.Children.Add(preview);
                fileStack.Children.Add(previewGrid);

                var nameLabel = new Label
                {
                    Style = (Style)FindResource("ExtraSmall"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontFamily = "WorkSans-Light"
                };
                nameLabel.SetBinding(Label.TextProperty, "FileName");
                fileStack.Children.Add(nameLabel);
                cell.Children.Add(fileStack);

                var removeButton = new ImageButton
                {
                    Source = "customclose.png",
                    HeightRequest = 24,
                    WidthRequest = 24,
                    CornerRadius = 12,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End
                };
                // The row's own context is the file item, so the command is taken from the nearest
                // ancestor whose BindingContext is an OccurrenceDetailsViewModel.
                removeButton.SetBinding(ImageButton.CommandProperty, new Binding("RemoveFileCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(OccurrenceDetailsViewModel))));
                // "." passes the file item itself, telling the command which file to remove.
                removeButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                cell.Children.Add(removeButton);

                return cell;
            }

            private object FindResource(string key)
            {
                // A missing key leaves value null. Only the application's resources are searched.
                Application.Current.Resources.TryGetValue(key, out var value);
                return value;
            }
        }
    }
}
