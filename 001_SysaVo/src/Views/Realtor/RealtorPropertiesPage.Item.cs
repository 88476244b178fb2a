/*
 * Builds in code the property card of the realtor's list. The nested loader stacks a horizontal
 * thumbnail carousel, text lines, the area, rent and sale values, and room counts, all bound to
 * the item through indexer paths. Most shown fields have a companion key ending in an underscore
 * whose value drives the element's IsVisible, so the item has to supply both the value and that
 * flag. Styles are read straight from Application.Current.Resources by key. The page given as root
 * supplies the thumbnail template.
 */
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class RealtorPropertiesPage : BasePage
    {
        private ImageButton ArrowBack;
        private RealtorPropertiesPage BaseView;

        /// <summary>
        /// Loader of one property card of the list: its photos, type, code, address, area,
        /// values and rooms.
        /// </summary>
        private sealed class PropertyCardTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// This must be set before LoadDataTemplate runs, because the carousel asks it for
            /// CreateImageTemplate.
            /// </summary>
            internal RealtorPropertiesPage root;

            /// <summary>
            /// Each call builds a new card tree for a single item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var card = new StackLayout { Spacing = 4, Padding = new Thickness(16, 16, 16, 8) };

                // The carousel's height is fixed at 180 and it scrolls sideways with 4 units
                // between thumbnails. Its items come from the item's "thumbs" entry.
                var thumbs = new CollectionView
                {
                    HeightRequest = 180,
                    ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 4 },
                    ItemTemplate = root.CreateImageTemplate()
                };
                thumbs.SetBinding(ItemsView.ItemsSourceProperty, "[thumbs]");
                thumbs.SetBinding(VisualElement.IsVisibleProperty, "[thumbs_]");
                card.Children.Add(thumbs);

                card.Children.Add(CreateLabel("[tipo]", "Medium", "WorkSans-Bold"));
                // The format wraps the value, so an id_c of 512 shows as "Cód. 512".
                var code = CreateLabel("[id_c]", "ExtraSmall", "WorkSans-Light", "Cód. {0}");
                code.SetBinding(VisualElement.IsVisibleProperty, "[id_c_]");
                card.Children.Add(code);
                card.Children.Add(CreateLabel("[id]", "ExtraSmall", "WorkSans-Light", "ID {0}"));
                var building = CreateLabel("[nome_edificio]", "Small", "WorkSans-Regular");
                building.SetBinding(VisualElement.IsVisibleProperty, "[nome_edificio_]");
                card.Children.Add(building);
                card.Children.Add(CreateLabel("[endereco_completo]", "ExtraSmall", "WorkSans-Light"));

                // The two values are joined into one line. For example, an area of 85 with a
                // tipo_area of "útil" gives "85 m² útil".
                var area = new Label { Style = (Style)Application.Current.Resources["ExtraSmall"], FontFamily = "WorkSans-Light" };
                area.SetBinding(Label.TextProperty, new MultiBinding
                {
                    Bindings = { new Binding("[area]"), new Binding("[tipo_area]") },
                    StringFormat = "{0} m² {1}"
                });
                card.Children.Add(area);

                // "{0:N}" formats with group separators and two decimals in the current culture.
                // For example, 1500 reads "Aluguel R$ 1.500,00" under pt-BR and "Aluguel R$
                // 1,500.00" under en-US.
                var rent = CreateLabel("[valor_aluguel]", "Small", "WorkSans-Bold", "Aluguel R$ {0:N}");
                rent.SetBinding(VisualElement.IsVisibleProperty, "[aluguel_]");
                card.Children.Add(rent);
                var sale = CreateLabel("[valor]", "Small", "WorkSans-Bold", "Venda R$ {0:N}");
                sale.SetBinding(VisualElement.IsVisibleProperty, "[venda_]");
                card.Children.Add(sale);

                // Each count is shown only while its own underscore flag is true, so the row can
                // hold anywhere from none to four counts.
                var rooms = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 12 };
                rooms.Children.Add(CreateCount("[dormitorios]", "[dormitorios_]", "{0} dorm."));
                rooms.Children.Add(CreateCount("[suites]", "[suites_]", "{0} suítes"));
                rooms.Children.Add(CreateCount("[banheiros]", "[banheiros_]", "{0} banh."));
                rooms.Children.Add(CreateCount("[garagem]", "[garagem_]", "{0} vagas"));
                card.Children.Add(rooms);

                card.Children.Add(new Xamarin.Forms.Shapes.Line { Margin = new Thickness(0, 8, 0, 0) });
                return card;
            }

            /// <summary>
            /// The style key is looked up in the application's resources, so that key must be
            /// present there. A null format binds the raw value.
            /// </summary>
            private static Label CreateLabel(string path, string style, string font, string format = null)
            {
                var label = new Label { Style = (Style)Application.Current.Resources[style], FontFamily = font, HorizontalOptions = LayoutOptions.Start };
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
                return label;
            }

            /// <summary>
            /// A count label is a plain label plus a visibility binding to the flag key passed in.
            /// </summary>
            private static Label CreateCount(string path, string visibility, string format)
            {
                var label = CreateLabel(path, "ExtraSmall", "WorkSans-Regular", format);
                label.SetBinding(VisualElement.IsVisibleProperty, visibility);
                return label;
            }
        }
    }
}
