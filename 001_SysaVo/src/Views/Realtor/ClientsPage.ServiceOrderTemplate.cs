/*
 * Builds one list item's view: a 40-by-40 rounded frame whose background color and centered white
 * label both come from the item's locacao_venda entry, where tapping hands the item to a command.
 */
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class ClientsPage : BasePage
    {
        object LoadDataTemplate()
        {
            var frame = new Frame();
            frame.HeightRequest = 40;
            frame.WidthRequest = 40;
            frame.CornerRadius = 16;
            // The bracketed path reads the item by key, and the raw value becomes a color through
            // the PropertyKindColorConverter resource.
            frame.SetBinding(Frame.BackgroundColorProperty, new Binding ("[locacao_venda]", converter: Application.Current.Resources["PropertyKindColorConverter"] as IValueConverter));
            frame.Margin = new Thickness(0, 0, 16, 0);
            var tapRecog = new TapGestureRecognizer();
            // The command comes from BaseView's binding context, because the frame's own context
            // is the item.
            tapRecog.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenClientServiceCommand", source: BaseView));
            // The path "." passes the tapped item itself as the parameter.
            tapRecog.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tapRecog);

            Grid grid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = GridLength.Auto } },
                VerticalOptions = LayoutOptions.Center
            };

            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                Style = (Style)Application.Current.Resources["Base"],
                FontFamily = "WorkSans-Medium"
            };
            // The label shows the same unconverted value that picks the color.
            label.SetBinding(Label.TextProperty, new Binding("[locacao_venda]"));
            grid.Children.Add(label);
            Grid.SetRow(label, 0);


            frame.Content = grid;

            return frame;
        }
    }
}
