/*
 * Builds, in code, the visual tree for one landlord installment row: a vertical stack holding a
 * five-column grid and a divider line. Each cell binds to a bracketed key, so values are read
 * through the indexer of the row's binding context rather than through named properties. Tapping
 * the grid runs InstallmentDetailsCommand on the nearest ancestor whose binding context is a
 * ContractDetailsPerUnitViewModel, passing the row's own context. Styles and the status converter
 * come from FindResource, which searches parentValues first, then application resources, and
 * throws when the key is in neither.
 */
using System.Collections.Generic;
using SysaVo.ViewModels.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace SysaVo.Views.Properties
{
    public partial class ContractDetailsPerUnitPage : BasePage
    {
        private sealed partial class LandlordInstallmentRow
        {
            internal object LoadDataTemplate()
            {
                var installmentItem = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 16,
                    Margin = new Thickness(0, 0, 0, 16)
                };

                // Column widths are 88 for the date, 24 for the number, Auto for the nested icon
                // grid, Star for the value so it takes whatever width remains, and 40 for the last
                // image.
                var gradient_row = new Grid
                {
                    ColumnSpacing = 4,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(88) },
                        new ColumnDefinition { Width = new GridLength(24) },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(40) }
                    }
                };

                var recognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The row's own binding context is the installment item, so the command must be
                // found by walking up to an ancestor whose BindingContext is the page's view
                // model.
                var relativeSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ContractDetailsPerUnitViewModel));
                recognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("InstallmentDetailsCommand", source: relativeSource));
                // The "." path passes the whole bound item as the command parameter, so the
                // command receives the tapped installment.
                recognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                gradient_row.GestureRecognizers.Add(recognizer);

                {
                    var lbl_parc = new Label();
                    Grid.SetColumn(lbl_parc, 0);
                    lbl_parc.SetBinding(Label.TextProperty, "[parc_dt_pg_prop]");
                    // The cast throws InvalidCastException if the key resolves to something other
                    // than a Style.
                    lbl_parc.Style = (Style)FindResource("Small");
                    lbl_parc.HorizontalTextAlignment = TextAlignment.Start;
                    lbl_parc.FontFamily = "WorkSans-Light";
                    gradient_row.Children.Add(lbl_parc);
                }
                {
                    var lbl_description = new Label();
                    Grid.SetColumn(lbl_description, 1);
                    lbl_description.SetBinding(Label.TextProperty, "[parc_num]");
                    lbl_description.Style = (Style)FindResource("Small");
                    lbl_description.HorizontalTextAlignment = TextAlignment.Center;
                    lbl_description.HorizontalOptions = LayoutOptions.Center;
                    lbl_description.FontFamily = "WorkSans-Light";
                    gradient_row.Children.Add(lbl_description);
                }
                {
                    // This nested grid has two fixed 32-wide columns and sits in the Auto column,
                    // so the outer column sizes itself to this grid.
                    var gradient_stack_row = new Grid
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start,
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(32) },
                            new ColumnDefinition { Width = new GridLength(32) }
                        }
                    };
                    Grid.SetColumn(gradient_stack_row, 2);
                    {
                        var img_situation = new Image
                        {
                            Source = ImageSource.FromFile("dialog_select.png"),
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center
                        };
                        Grid.SetColumn(img_situation, 0);
                        // IsVisible is a bool, so the icon shows only when the value under this
                        // key can be read as true.
                        img_situation.SetBinding(VisualElement.IsVisibleProperty, "[parc_ext_emi_]");
                        gradient_stack_row.Children.Add(img_situation);
                    }
                    {
                        var img_send = new Image();
                        Grid.SetColumn(img_send, 1);
                        // The converter turns the value bound on the next line into an image
                        // source, so this icon changes with that value.
                        var statusConverter = (IValueConverter)FindResource("ContractStatusImageConverter");
                        img_send.SetBinding(Image.SourceProperty, new Binding("[parc_ext_pg_]", converter: statusConverter));
                        img_send.HorizontalOptions = LayoutOptions.Center;
                        img_send.VerticalOptions = LayoutOptions.Center;
                        gradient_stack_row.Children.Add(img_send);
                    }
                    gradient_row.Children.Add(gradient_stack_row);
                }
                {
                    var lbl_value = new Label();
                    Grid.SetColumn(lbl_value, 3);
                    // The "N" format uses the current culture with two decimals by default; in
                    // en-US, 1234.5 shows as "R$ 1,234.50", and text too wide for the Star column
                    // is cut off with an ellipsis at the end.
                    lbl_value.SetBinding(Label.TextProperty, new Binding("[parc_vlr_ext_total]", stringFormat: "R$ {0:N}"));
                    lbl_value.Style = (Style)FindResource("Small");
                    lbl_value.LineBreakMode = LineBreakMode.TailTruncation;
                    lbl_value.HorizontalTextAlignment = TextAlignment.End;
                    lbl_value.FontFamily = "WorkSans-Medium";
                    gradient_row.Children.Add(lbl_value);
                }
                {
                    var img_gar = new Image
                    {
                        Source = ImageSource.FromFile("dialog_select.png"),
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    Grid.SetColumn(img_gar, 4);
                    img_gar.SetBinding(VisualElement.IsVisibleProperty, "[parc_gar_]");
                    gradient_row.Children.Add(img_gar);
                }

                var line_divider = new Line();

                // The grid is added before the line so the divider draws below it, with the
                // stack's spacing of 16 between them.
                installmentItem.Children.Add(gradient_row);
                installmentItem.Children.Add(line_divider);
                return installmentItem;
            }

            /// <summary>
            /// The first entry in parentValues that holds the key wins, so earlier entries take
            /// precedence over later ones and over application-level resources.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }

                // The null-conditional check handles the case where no Application is running, and
                // the lookup then falls through to the exception.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationResource))
                    return applicationResource;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
