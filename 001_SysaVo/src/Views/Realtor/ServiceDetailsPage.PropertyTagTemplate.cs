/*
 * Builds the item template for property tags: each item shows as a rounded frame in the app's
 * primary colour, holding a label with the item's "id_imovel" value, and tapping it sends the
 * whole item to the page's PropertyDetailsCommand.
 */
using SysaVo.Models;
using SysaVo.ViewModels.Realtor;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    public partial class ServiceDetailsPage : BasePage
    {
		DataTemplate LoadDataTemplate() => 
			new DataTemplate(() =>
			{
				var label = new Label
				{
					Style = (Style)(Application.Current.Resources["ExtraSmall"]),
					Margin = new Thickness(4, 0),
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					FontFamily = "WorkSans-Medium",
					TextColor = Color.White,
				};
				// The bracketed path reads through the item's string indexer, not a named
				// property.
				label.SetBinding(Label.TextProperty, "[id_imovel]");

				var tapGesture = new TapGestureRecognizer();
				// Inside the template the binding context is the item, so the command is found
				// through BaseView's BindingContext instead.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.PropertyDetailsCommand", source: BaseView));
				// "." binds the item itself as the command parameter.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

				return new Frame
				{
					BackgroundColor = (Color)(Application.Current.Resources["Primary"]),
					CornerRadius = 8,
					VerticalOptions = LayoutOptions.Center,
					BorderColor = Color.Transparent,
					Margin = new Thickness(0, 0, 16, 0),
					Content = label,
					GestureRecognizers =
					{
						tapGesture
					}
				};
			});
	}
}
