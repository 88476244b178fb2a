/*
 * Builds the page header: a round frame showing a bound percentage over a fixed "Concluído"
 * caption, next to a bound name label; both bound labels get their text through Bind from the
 * page's binding context.
 */
using Xamarin.Forms;

namespace SysaVo.Views.NewBuildings
{
	public partial class NewBuildingDetailsPage : BasePage
    {
		private StackLayout CreateHeader() =>
			new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 4,
				Children =
			{
					new Frame
					{
						// Corner radius is half the 72-unit size (36), which makes the square
						// frame draw as a circle.
						HeightRequest = 72,
						WidthRequest = 72,
						CornerRadius = (float)72/2,
						HorizontalOptions = LayoutOptions.Center,
						Content = new StackLayout
						{
							Orientation = StackOrientation.Horizontal,
							HorizontalOptions = LayoutOptions.Center,
							VerticalOptions = LayoutOptions.Center,
							Spacing = 0,
							Children =
							{
								Bind(new Label
								{
									Style = (Style)Application.Current.Resources["Medium"],
									FontFamily = "WorkSans-Bold",
									TextColor = (Color)Application.Current.Resources["Primary"],
									HorizontalOptions = LayoutOptions.Center
								}, "[porcentagem]", "{0}%"),

							new Label
							{
								Style = (Style)Application.Current.Resources["ExtraSmall"],
								FontFamily = "WorkSans-Medium",
								Text = "Concluído",
								TextColor = (Color)Application.Current.Resources["Primary"],
								HorizontalOptions = LayoutOptions.Center
							}
							}
						}
					},
					Bind(new Label
					{
						Style = (Style)Application.Current.Resources["Base"],
						FontFamily = "WorkSans-Light",
						HorizontalOptions = LayoutOptions.Center,
					}, "[nome]"),
				}
			};

		/// <summary>
		/// Returns the same label so it can be bound inline inside object initializers.
		/// </summary>
		private static Label Bind(Label label, string path, string stringFormat = null)
		{
			// Bracketed paths are indexer bindings; a format of "{0}%" turns 42 into "42%", while
			// a null format shows the value unchanged.
			label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
			return label;
		}
	}
}
