/*
 * Builds the visual tree for one selectable option chip, bound to an item that is read through the
 * string keys "nome" and "selected". Every child sits in the same grid cell, so they stack: an
 * outlined frame with a plain label, then a filled frame with a label in inverted colours, then a
 * transparent button on top. The [selected] value switches which frame and label pair is visible.
 * A tap runs the SelectMediaTypeCommand found on BaseView's binding context, passing the item
 * itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaVo.Views.Realtor
{
    public partial class CreateServicePage : BasePage
    {
        /// <summary>
        /// Each call creates fresh views, a fresh name scope and fresh bindings, so every chip
        /// instance gets its own tree.
        /// </summary>
        private object LoadDataTemplate()
        {
            // The single Auto row holds every child, so children added later are drawn over
            // earlier ones.
            var grid = new Grid
            {
                HeightRequest = 36,
                Margin = new Thickness(0, 12, 0, 0),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
            };

            // border
            var borderFrame = new Frame
            {
                HeightRequest = 36,
                CornerRadius = 16,
                Margin = new Thickness(4,0,4,0),
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Fill,
            };
            Grid.SetRow(borderFrame, 0);
            // Theme-dependent border colours; the resource keys must exist in the application
            // resources or the lookup fails.
            borderFrame.SetAppThemeColor(Frame.BorderColorProperty,
                (Color)Application.Current.Resources["LightTextColor"],
                (Color)Application.Current.Resources["DarkTextColor"]);
            grid.Children.Add(borderFrame);

            // nome
            var nameLabel = new Label
            {
                Style = (Style)Application.Current.Resources["Small"],
                Margin = new Thickness(8,0,8,0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = "WorkSans-Regular"
            };
            Grid.SetRow(nameLabel, 0);
            // Indexer paths need the bound item to expose a string indexer holding "nome" and
            // "selected".
            nameLabel.SetBinding(Label.TextProperty, new Binding("[nome]"));
            // The unselected label takes its visibility from [selected] through
            // InverterJConverter, while the selected pair binds the same key with no converter.
            nameLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("[selected]", converter: (IValueConverter)Application.Current.Resources["InverterJConverter"]));
            grid.Children.Add(nameLabel);

            // selected
            var selectedFrame = new Frame
            {
                StyleId = "frameBg",
                HeightRequest = 36,
                CornerRadius = 16,
                Margin = new Thickness(4,0,4,0),
                BorderColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Fill,
            };
            Grid.SetRow(selectedFrame, 0);
            // The filled frame shows only when [selected] is true.
            selectedFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("[selected]"));
            selectedFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)Application.Current.Resources["LightTextColor"],
                (Color)Application.Current.Resources["DarkTextColor"]);
            grid.Children.Add(selectedFrame);

            var selectedLabel = new Label
            {
                Style = (Style)Application.Current.Resources["Small"],
                Margin = new Thickness(8,0,8,0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = "WorkSans-Regular"
            };
            Grid.SetRow(selectedLabel, 0);
            selectedLabel.SetBinding(Label.TextProperty, new Binding("[nome]"));
            selectedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("[selected]"));
            // The inverter colour keys give the text contrast against the filled background.
            selectedLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)Application.Current.Resources["LightTextColorInverter"],
                (Color)Application.Current.Resources["DarkTextColorInverter"]);
            grid.Children.Add(selectedLabel);

            // select button
            var selectButton = new Button
            {
                Style = (Style)Application.Current.Resources["ButtonTransparent"],
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.Fill,
            };
            Grid.SetRow(selectButton, 0);
            // Using BaseView as the source makes the path resolve against the page's context, not
            // the item.
            selectButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SelectMediaTypeCommand", source: BaseView));
            // The "." path passes the whole item as the command parameter.
            selectButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // Added last so it lies on top and receives taps across the entire chip.
            grid.Children.Add(selectButton);

            // Registering the filled frame as "frameBg" makes it findable by name inside this chip
            // only.
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("frameBg", selectedFrame);

            return grid;
        }
    }
}
