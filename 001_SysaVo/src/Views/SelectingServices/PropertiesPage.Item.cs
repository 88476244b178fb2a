/*
 * Builds the selectable property card of the service's property list. The card has the same
 * thumbnails, text lines, values and room counts as a plain card. The photo area is a one-cell
 * grid that lays a Remover and a Selecionar button over the carousel. The item's "[selected]"
 * entry decides which button is visible. Both buttons run the page view model's
 * SelectPropertyCommand with the item and play ScaleAnime when clicked. Every style and colour is
 * looked up by key through FindResource.
 */
using SysaVo.Controls;
using Xamarin.Forms;

namespace SysaVo.Views.SelectingServices
{
    public partial class PropertiesPage : BasePage
    {
        /// <summary>
        /// One property card of the list: its thumbnails, type, code, address, values and rooms,
        /// with the Selecionar/Remover buttons that toggle it in the selection.
        /// </summary>
        private object CreatePropertyItem()
        {
            var card = new StackLayout { Spacing = 4, Padding = new Thickness(16, 16, 16, 8) };

            // The grid has no rows or columns, so the carousel and the button grid overlap. The
            // buttons, added second, sit on top.
            var photos = new Grid { HeightRequest = 180 };
            var thumbs = new CollectionView
            {
                HeightRequest = 180,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 4 },
                ItemTemplate = CreateImageTemplate()
            };
            // Each card binds its carousel to the item's "thumbs" entry and hides it when
            // "[thumbs_]" is false.
            thumbs.SetBinding(ItemsView.ItemsSourceProperty, "[thumbs]");
            thumbs.SetBinding(IsVisibleProperty, "[thumbs_]");
            photos.Children.Add(thumbs);

            // The button grid is pinned to the top-right corner of the photo area, inset 8 units
            // from the top and from the right.
            var buttons = new Grid { Margin = new Thickness(0, 8, 8, 0), VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End };
            // Both buttons go into the same cell. Remover is visible exactly while "[selected]" is
            // true.
            buttons.Children.Add(CreateSelectButton("Remover", (Color)FindResource("RedAlert"), false));
            // The 8-digit hex is ARGB, so an alpha of 0x66 (about 40%) lets the photo show through
            // the dark button.
            buttons.Children.Add(CreateSelectButton("Selecionar", Color.FromHex("#66131313"), true));
            photos.Children.Add(buttons);
            card.Children.Add(photos);

            card.Children.Add(CreateLabel("[tipo]", "Medium", "WorkSans-Bold"));
            var code = CreateLabel("[id_c]", "ExtraSmall", "WorkSans-Light", "Cód. {0}");
            card.Children.Add(code);
            var building = CreateLabel("[nome_edificio]", "Small", "WorkSans-Regular");
            building.SetBinding(IsVisibleProperty, "[nome_edificio_]");
            card.Children.Add(building);
            card.Children.Add(CreateLabel("[endereco_completo]", "ExtraSmall", "WorkSans-Light"));

            // The area line joins "[area]" and "[tipo_area]", so 85 and "útil" read "85 m² útil".
            var area = new Label { Style = (Style)FindResource("ExtraSmall"), FontFamily = "WorkSans-Light" };
            area.SetBinding(Label.TextProperty, new MultiBinding
            {
                Bindings = { new Binding("[area]"), new Binding("[tipo_area]") },
                StringFormat = "{0} m² {1}"
            });
            card.Children.Add(area);

            // The rent and sale lines use "{0:N}", so 1500 shows as "Aluguel R$ 1.500,00" under
            // pt-BR. Each line hides on its own flag.
            var rent = CreateLabel("[valor_aluguel]", "Small", "WorkSans-Bold", "Aluguel R$ {0:N}");
            rent.SetBinding(IsVisibleProperty, "[aluguel_]");
            card.Children.Add(rent);
            var sale = CreateLabel("[valor]", "Small", "WorkSans-Bold", "Venda R$ {0:N}");
            sale.SetBinding(IsVisibleProperty, "[venda_]");
            card.Children.Add(sale);

            // Each room count hides on its own underscore flag.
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
        /// showWhenUnselected chooses how "[selected]" reaches IsVisible: directly when it is
        /// false, or through the InverterJConverter resource when it is true.
        /// </summary>
        private Button CreateSelectButton(string text, Color background, bool showWhenUnselected)
        {
            var button = new Button
            {
                Text = text,
                TextColor = Color.White,
                BackgroundColor = background,
                FontFamily = "WorkSans-Bold",
                FontSize = 16,
                CornerRadius = 16,
                Padding = new Thickness(8, 0, 8, 0),
                TextTransform = TextTransform.None,
                HeightRequest = 40
            };
            button.SetBinding(IsVisibleProperty, showWhenUnselected
                ? new Binding("[selected]", converter: (IValueConverter)FindResource("InverterJConverter"))
                : new Binding("[selected]"));
            // The source is the page, not the item, so the path reaches the page's view model. The
            // "." path below then passes the item as the parameter.
            button.SetBinding(Button.CommandProperty, new Binding("BindingContext.SelectPropertyCommand", source: this));
            button.SetBinding(Button.CommandParameterProperty, ".");
            // Every card built adds this handler to its own two new buttons.
            button.Clicked += ScaleAnime;
            return button;
        }

        /// <summary>
        /// Unlike the realtor card's version, this looks the style up with FindResource from the
        /// page.
        /// </summary>
        private Label CreateLabel(string path, string style, string font, string format = null)
        {
            var label = new Label { Style = (Style)FindResource(style), FontFamily = font, HorizontalOptions = LayoutOptions.Start };
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
            return label;
        }

        /// <summary>
        /// A count label is an ExtraSmall label whose visibility follows the given flag key.
        /// </summary>
        private Label CreateCount(string path, string visibility, string format)
        {
            var label = CreateLabel(path, "ExtraSmall", "WorkSans-Regular", format);
            label.SetBinding(IsVisibleProperty, visibility);
            return label;
        }
    }
}
