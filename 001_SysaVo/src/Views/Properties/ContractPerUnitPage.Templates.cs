/*
 * Builds in code the contract card of the per-unit list. LoadContractTemplate puts a header grid
 * (the contract code, the current and total installment, and the status) over an expandable body
 * of three option rows, and ContractOption builds each row. Item fields are read through indexer
 * paths such as "[codigo]", so each item has to answer those keys. Every style, colour and
 * converter is looked up by key through FindResource, so those keys have to be reachable from the
 * page. Each row's command comes from the enclosing ContractPerUnitViewModel, and the contract
 * itself is passed as the parameter.
 */
using SysaVo.ViewModels.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace SysaVo.Views.Properties
{
    /// <summary>
    /// The named elements of the code-built page and its contract card: code, current
    /// installment and status in the header; installments, occurrences and documents inside.
    /// </summary>
    public partial class ContractPerUnitPage
    {
        private ContractPerUnitPage BaseView;
        private ImageButton ArrowBack;
        private StackLayout StackShadow;

        /// <summary>
        /// Every call builds a new Frame with new children, so no view is shared between cards. It
        /// returns object, which is the shape a data template's content loader has.
        /// </summary>
        private object LoadContractTemplate()
        {
            var codeLabel = new Label { FontFamily = "WorkSans-Medium", VerticalOptions = LayoutOptions.Center };
            // The indexer path reads the item's "codigo" entry, so the card shows whatever the
            // item holds under that key.
            codeLabel.SetBinding(Label.TextProperty, "[codigo]");
            var currentLabel = new Label { Style = (Style)FindResource("Small"), FontFamily = "WorkSans-Light" };
            currentLabel.SetBinding(Label.TextProperty, "[parc_atual]");
            var totalLabel = new Label { Style = (Style)FindResource("Small"), FontFamily = "WorkSans-Light" };
            totalLabel.SetBinding(Label.TextProperty, "[parc_num]");

            // There are two lines. The first is the "Código" caption and the code. The second
            // reads, for example, "Parcela 3 / 12" when parc_atual is 3 and parc_num is 12.
            var summary = new StackLayout
            {
                Spacing = 4,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 4,
                        Children =
                        {
                            new Label { Text = "Código", Style = (Style)FindResource("ExtraSmall"), FontFamily = "WorkSans-Light", VerticalOptions = LayoutOptions.Center },
                            codeLabel
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 4,
                        Children =
                        {
                            new Label { Text = "Parcela", Style = (Style)FindResource("Small"), FontFamily = "WorkSans-Light" },
                            currentLabel,
                            new Label { Text = "/", Style = (Style)FindResource("Small"), FontFamily = "WorkSans-Light" },
                            totalLabel
                        }
                    }
                }
            };

            var statusLabel = new Label
            {
                Style = (Style)FindResource("Small"),
                FontFamily = "WorkSans-Bold",
                TextTransform = TextTransform.Uppercase,
                VerticalOptions = LayoutOptions.Center
            };
            statusLabel.SetBinding(Label.TextProperty, "[status]");
            // The text colour is bound to the same "[status]" value, passed through the
            // ContractActiveColorConverter resource, so the colour changes whenever the status
            // changes.
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("[status]", converter: (IValueConverter)FindResource("ContractActiveColorConverter")));
            // Column 1 is the Auto column, so the status takes only its own width and the summary
            // keeps the star column 0.
            Grid.SetColumn(statusLabel, 1);

            var header = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // The summary has no column set, so it falls into column 0.
            header.Children.Add(summary);
            header.Children.Add(statusLabel);

            // A null caption makes ContractOption bind this row's text to the view model's
            // OccurrencesText instead of fixed text.
            var occurrencesLabel = ContractOption("expander_oc.png", null, "OccurrenceCommand");
            // Lines separate the three rows. The order on screen is installments, occurrences,
            // then documents.
            var options = new StackLayout
            {
                Spacing = 8,
                Margin = new Thickness(0, 8, 0, 8),
                Children =
                {
                    ContractOption("expander_details_contract.png", "Parcelas", "ContractDetailsPerUnitCommand"),
                    new Line(),
                    occurrencesLabel,
                    new Line(),
                    ContractOption("expander_documents.png", "Documentos", "DocumentsCommand")
                }
            };

            // The Expander keeps the header visible and shows the option rows only when it is
            // expanded.
            var card = new Frame
            {
                Margin = new Thickness(0, 0, 0, 16),
                Style = (Style)FindResource("CardShape"),
                Content = new Expander { Header = header, Content = options }
            };
            return card;
        }

        /// <summary>
        /// One line of the card: icon, caption and "Ver detalhes", all covered by a button that
        /// runs the view model's command with the contract. A null caption shows the
        /// occurrences' name, which the white-label settings decide.
        /// </summary>
        private Grid ContractOption(string icon, string caption, string command)
        {
            // The icon and the "Ver detalhes" link size to their content, and the caption fills
            // the width between them.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            grid.Children.Add(new Image { Source = icon, Margin = new Thickness(8, 0, 0, 0), VerticalOptions = LayoutOptions.Center });

            var captionLabel = new Label { Text = caption, FontFamily = "WorkSans-Light", Style = (Style)FindResource("Small"), Margin = new Thickness(16, 0, 0, 0), VerticalOptions = LayoutOptions.Center };
            // The check is against null only, so an empty caption shows no text instead of the
            // occurrences' name. The binding source is the page itself, which makes the path reach
            // the page's view model rather than the contract item.
            if (caption == null)
            {
                captionLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.OccurrencesText", source: this));
            }
            Grid.SetColumn(captionLabel, 1);
            grid.Children.Add(captionLabel);

            var detailsLabel = new Label { Text = "Ver detalhes", TextColor = (Color)FindResource("TabColor"), FontFamily = "WorkSans-Light", Style = (Style)FindResource("Small"), VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(detailsLabel, 2);
            grid.Children.Add(detailsLabel);

            // The button is added last and spans all three columns, so it lies over the icon and
            // labels and takes the taps for the whole row.
            var button = new Button { BackgroundColor = Color.Transparent, HeightRequest = 32 };
            Grid.SetColumnSpan(button, 3);
            // Walks up the visual tree to the first ancestor whose binding context is a
            // ContractPerUnitViewModel, then binds the property named by command on it, for
            // example "DocumentsCommand".
            button.SetBinding(Button.CommandProperty, new Binding(command,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ContractPerUnitViewModel))));
            // The "." path passes the row's own binding context, which is the contract, as the
            // command parameter.
            button.SetBinding(Button.CommandParameterProperty, ".");
            grid.Children.Add(button);

            return grid;
        }
    }
}
