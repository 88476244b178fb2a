/*
 * Builds, in code, the data template for one attached-file row of the occurrence details page.
 * Each row is a vertical stack with a two-row grid (icon and underlined uppercase name, then size)
 * followed by a line. Tapping the row sends its item to OpenFileCommand on the nearest ancestor
 * binding context of type OccurrenceDetailsViewModel. Styles and converters come from
 * FindResource.
 */
using SysaVo.ViewModels.Occurrence;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace SysaVo.Views.Occurrence
{
    public partial class OccurrenceDetailsPage : BasePage
    {
        private DataTemplate CreateFileItemTemplate()
        {
            // The factory runs once per item, so each row gets its own views and tap recognizer.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 16d,
                    Margin = new Thickness(0d, 0d, 0d, 16d)
                };

                var openFileTap = new TapGestureRecognizer();
                // The row's own binding context is the file item, so the command is found by
                // walking up to the ancestor whose context is OccurrenceDetailsViewModel.
                openFileTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("OpenFileCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(OccurrenceDetailsViewModel))));
                // The "." path passes the whole item as the command parameter.
                openFileTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemLayout.GestureRecognizers.Add(openFileTap);

                var fileGrid = new Grid
                {
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,Auto"),
                    ColumnSpacing = 2d
                };

                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 8d,
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetRow(headerLayout, 0);

                var fileIcon = new Image
                {
                    VerticalOptions = LayoutOptions.Center
                };
                fileIcon.SetBinding(Image.SourceProperty,
                    new Binding("[formato]", converter: FindResource("ExtensionToImageConverter") as IValueConverter));
                headerLayout.Children.Add(fileIcon);

                var nameLabel = new Label
                {
                    Style = FindResource("ExtraSmall") as Style,
                    VerticalOptions = LayoutOptions.Center,
                    TextDecorations = TextDecorations.Underline,
                    TextTransform = TextTransform.Uppercase,
                    FontFamily = "WorkSans-Light"
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("[nome]"));
                headerLayout.Children.Add(nameLabel);

                fileGrid.Children.Add(headerLayout);

                var sizeLabel = new Label
                {
                    Style = FindResource("ExtraSmall") as Style,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetRow(sizeLabel, 1);
                sizeLabel.SetBinding(Label.TextProperty, new Binding("[tamanho]"));
                fileGrid.Children.Add(sizeLabel);

                itemLayout.Children.Add(fileGrid);
                itemLayout.Children.Add(new Line());

                return itemLayout;
            });
        }

        /// <summary>
        /// Page resources win over application resources with the same key; null is returned when
        /// neither has it, leaving the caller's style or converter unset.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
