/*
 * Builds, in code, the data template for each installment row of the contract details list. The
 * template's factory makes a vertical stack holding a five-column grid row and a line below it.
 * Every cell binds through a string indexer on the item, so each item must expose its fields by
 * key. Styles and the converter are looked up through FindResource.
 */
using SysaVo.ViewModels.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties
{
    public partial class ContractDetailsPerUnitPage : BasePage
    {
        /// <summary>
        /// The factory lambda runs once per displayed item, so each row gets its own labels, images
        /// and gesture recognizer.
        /// </summary>
        private DataTemplate CreateInstallmentTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 16d,
                    Margin = new Thickness(0d, 0d, 0d, 16d)
                };

                // Fixed widths of 88, 24 and 40 keep date, number and payment icon aligned across
                // rows; the slip column sizes to its image and the amount takes the remaining
                // width.
                var row = new Grid
                {
                    ColumnSpacing = 4d,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(88d) },
                        new ColumnDefinition { Width = new GridLength(24d) },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(40d) }
                    }
                };

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The command lives on the page view model, not the item, so the binding climbs to
                // the nearest ancestor whose context is a ContractDetailsPerUnitViewModel; the
                // parameter is the tapped item itself.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("InstallmentDetailsCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ContractDetailsPerUnitViewModel))));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                row.GestureRecognizers.Add(tapGesture);

                var dueDateLabel = new Label
                {
                    Style = FindResource("Small") as Style,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetColumn(dueDateLabel, 0);
                dueDateLabel.SetBinding(Label.TextProperty, new Binding("[parc_dt_venc]"));
                row.Children.Add(dueDateLabel);

                var numberLabel = new Label
                {
                    Style = FindResource("Small") as Style,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "WorkSans-Light"
                };
                Grid.SetColumn(numberLabel, 1);
                numberLabel.SetBinding(Label.TextProperty, new Binding("[parc_num]"));
                row.Children.Add(numberLabel);

                var slipIssuedImage = new Image
                {
                    Source = "dialog_select.png",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(slipIssuedImage, 2);
                // The check image shows only while this field converts to true.
                slipIssuedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("[parc_bol_emi_]"));
                row.Children.Add(slipIssuedImage);

                var amountLabel = new Label
                {
                    Style = FindResource("Small") as Style,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontFamily = "WorkSans-Medium"
                };
                Grid.SetColumn(amountLabel, 3);
                // N adds group separators and two decimals by default in the current culture, so
                // 1234.5 shows as 1,234.50 under en-US.
                amountLabel.SetBinding(Label.TextProperty, new Binding("[parc_vlr_recib_total]", stringFormat: "{0:N}"));
                row.Children.Add(amountLabel);

                var paymentImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(paymentImage, 4);
                // If the converter key is not found, the binding runs with no converter.
                paymentImage.SetBinding(Image.SourceProperty,
                    new Binding("[parc_bol_pg]", converter: FindResource("InstallmentsPayImageConverter") as IValueConverter));
                row.Children.Add(paymentImage);

                container.Children.Add(row);

                var separator = new Line();
                Grid.SetRow(separator, 1);
                container.Children.Add(separator);

                return container;
            });
        }

        /// <summary>
        /// Page resources win over application resources with the same key; a key found in neither
        /// gives null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
