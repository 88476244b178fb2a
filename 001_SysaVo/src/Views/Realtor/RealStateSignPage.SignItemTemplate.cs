/*
 * Builds, in code, the DataTemplate for one sign entry in a list. Every binding uses an indexer
 * path such as "[tipo]", so each item's binding context must be indexable by these string keys.
 * Styles, converters and colours are looked up by key through GetSignResource, which checks the
 * page's own resources before the application's. Each call of the template's factory builds a
 * fresh tree: two overlapping backgrounds, then a details column with a trailing arrow, and two
 * status tags of which the bound "[rent_]" value decides what shows.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.Models;
using Xamarin.Essentials;

namespace SysaVo.Views.Realtor
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RealStateSignPage : BasePage
	{
		/// <summary>
		/// Page resources win over application resources with the same key. The fallback uses the
		/// application dictionary's indexer directly, so a key found in neither place gets no
		/// default value.
		/// </summary>
		private object GetSignResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		/// <summary>
		/// The theme is read when this is called, so the colour is fixed then and does not follow a
		/// later theme switch. For example, under a dark theme, ("LightPrimaryColor",
		/// "DarkPrimaryColor") resolves to DarkPrimaryColor. The resource must be a Color, or the
		/// cast throws.
		/// </summary>
		private Color GetThemeColor(string lightKey, string darkKey)
		{
			var key = Application.Current.RequestedTheme == OSAppTheme.Dark ? darkKey : lightKey;
			return (Color)GetSignResource(key);
		}

		private DataTemplate CreateSignItemTemplate()
		{
			// The factory runs once per realised item, so resource lookups and the selected colour
			// are resolved each time an item view is created.
			return new DataTemplate(() =>
			{
				// Each layer added below sits in the same single column and overlaps the others;
				// later children draw on top of earlier ones.
				var root = new Grid
				{
					ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
				};

				var commonStates = new VisualStateGroup { Name = "CommonStates" };
				var normal = new VisualState { Name = "Normal" };
				normal.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
				commonStates.States.Add(normal);
				// The Selected background comes from GetThemeColor when the item is built. The
				// shape below instead uses SetAppThemeColor, which keeps tracking theme changes.
				var selected = new VisualState { Name = "Selected" };
				selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetThemeColor("LightPrimaryColor", "DarkPrimaryColor") });
				commonStates.States.Add(selected);
				// The group is attached to the root Grid, because that is the element whose visual
				// state the hosting list switches when the item is selected.
				VisualStateManager.GetVisualStateGroups(root).Add(commonStates);

				// Frame spans from 16 on the left to 40 short of the right edge; the shape over it
				// spans from 22 to 16 short of the right. Only a 6-unit strip on the left, plus
				// the rounded corners, shows the bound colour.
				var colorFrame = new Frame { Margin = new Thickness(16, 16, 40, 8) };
				Grid.SetColumn(colorFrame, 0);
				// The "[cor]" value is turned into the frame's background by the
				// StringToColorConverter resource.
				colorFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("[cor]", converter: (IValueConverter)GetSignResource("StringToColorConverter")));
				root.Children.Add(colorFrame);

				var shape = new BoxView
				{
					Margin = new Thickness(22, 16, 16, 8),
					CornerRadius = new CornerRadius(24)
				};
				Grid.SetColumn(shape, 0);
				shape.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)GetSignResource("LightBackgroundShape"), (Color)GetSignResource("DarkBackgroundShape"));
				root.Children.Add(shape);

				// Inner grid: details take the star column, and the arrow takes an Auto column
				// sized to its image.
				var content = new Grid
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(32, 32, 32, 24),
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto }
					}
				};

				var details = new StackLayout
				{
					Margin = new Thickness(0, 0, 4, 0),
					Spacing = 0
				};
				Grid.SetColumn(details, 0);

				var typeLabel = new Label
				{
					Style = (Style)GetSignResource("Large"),
					FontFamily = "WorkSans-Medium"
				};
				typeLabel.SetBinding(Label.TextProperty, "[tipo]");
				details.Children.Add(typeLabel);

				var dateRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 4
				};
				var whenLabel = new Label
				{
					Style = (Style)GetSignResource("Small"),
					FontFamily = "WorkSans-Light",
					TextTransform = TextTransform.Uppercase
				};
				// The format appends a separator, so a value "x" shows as "x -" ahead of the
				// reference label.
				whenLabel.SetBinding(Label.TextProperty, new Binding("[para_quando]", stringFormat: "{0} -"));
				dateRow.Children.Add(whenLabel);
				var refLabel = new Label
				{
					Style = (Style)GetSignResource("Small"),
					FontFamily = "WorkSans-Light",
					TextTransform = TextTransform.Uppercase
				};
				refLabel.SetBinding(Label.TextProperty, new Binding("[id_imovel]", stringFormat: "REF.: {0}"));
				dateRow.Children.Add(refLabel);
				details.Children.Add(dateRow);

				var statusLabel = new Label
				{
					Margin = new Thickness(0, 24, 0, 0),
					Style = (Style)GetSignResource("Medium"),
					FontFamily = "WorkSans-Medium"
				};
				statusLabel.SetBinding(Label.TextProperty, "[status_nome]");
				details.Children.Add(statusLabel);

				var signRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 4,
					Margin = new Thickness(0, 4, 0, 0)
				};
				var signTypeLabel = new Label
				{
					Style = (Style)GetSignResource("Small"),
					FontFamily = "WorkSans-Light"
				};
				// Trailing " |" separates the sign type from the author name shown next to it.
				signTypeLabel.SetBinding(Label.TextProperty, new Binding("[placa_tipo]", stringFormat: "{0} |"));
				signRow.Children.Add(signTypeLabel);
				var authorLabel = new Label
				{
					Style = (Style)GetSignResource("Small"),
					FontFamily = "WorkSans-Light"
				};
				authorLabel.SetBinding(Label.TextProperty, "[aut_nome]");
				signRow.Children.Add(authorLabel);
				details.Children.Add(signRow);

				// Fixed caption labels are not bound; they only head the bound address and contact
				// values below them.
				details.Children.Add(new Label
				{
					Text = "Endereço",
					Margin = new Thickness(0, 24, 0, 0),
					FontFamily = "WorkSans-Light"
				});
				var addressLabel = new Label { Style = (Style)GetSignResource("Custom_regular_16_1_4") };
				addressLabel.SetBinding(Label.TextProperty, "[endereco_completo]");
				details.Children.Add(addressLabel);

				details.Children.Add(new Label
				{
					Text = "Contato",
					Margin = new Thickness(0, 16, 0, 0),
					FontFamily = "WorkSans-Light"
				});
				var contactLabel = new Label { Style = (Style)GetSignResource("Custom_regular_16_1_4") };
				contactLabel.SetBinding(Label.TextProperty, "[prop]");
				details.Children.Add(contactLabel);

				var priceRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 0,
					Margin = new Thickness(0, 24, 0, 0)
				};
				priceRow.Children.Add(new Label
				{
					Text = "R$",
					Style = (Style)GetSignResource("Tiny"),
					FontFamily = "WorkSans-Bold",
					VerticalOptions = LayoutOptions.Center
				});
				var priceLabel = new Label
				{
					FontFamily = "WorkSans-Bold",
					VerticalOptions = LayoutOptions.Center
				};
				// "{0:N}" formats a numeric value with the current culture's group separators and
				// two decimals, e.g. 1234.5 becomes "1,234.50" under en-US. A value that arrives
				// as a string is shown unchanged, because strings ignore the format specifier.
				priceLabel.SetBinding(Label.TextProperty, new Binding("[valor_final]", stringFormat: "{0:N}"));
				priceRow.Children.Add(priceLabel);
				details.Children.Add(priceRow);

				var rentFrame = new Frame
				{
					BackgroundColor = (Color)GetSignResource("locacao"),
					BorderColor = Color.Transparent,
					HeightRequest = 22,
					CornerRadius = 8,
					Margin = new Thickness(0, 4, 0, 0),
					Padding = new Thickness(8, 4, 8, 4),
					HorizontalOptions = LayoutOptions.Start
				};
				// "[rent_]" must resolve to a bool-compatible value for IsVisible; this tag shows
				// when it is true.
				rentFrame.SetBinding(VisualElement.IsVisibleProperty, "[rent_]");
				var rentRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 4,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				var rentStatusLabel = new Label
				{
					TextTransform = TextTransform.Uppercase,
					Style = (Style)GetSignResource("Small"),
					TextColor = (Color)GetSignResource("DarkTextColor"),
					FontFamily = "WorkSans-Medium",
					VerticalOptions = LayoutOptions.Center
				};
				rentStatusLabel.SetBinding(Label.TextProperty, "[sit_cod_loc]");
				rentRow.Children.Add(rentStatusLabel);
				rentRow.Children.Add(new Label
				{
					Text = "L",
					TextTransform = TextTransform.Uppercase,
					TextColor = (Color)GetSignResource("DarkTextColor"),
					FontFamily = "WorkSans-Bold",
					VerticalOptions = LayoutOptions.Center
				});
				rentFrame.Content = rentRow;
				details.Children.Add(rentFrame);

				var saleFrame = new Frame
				{
					BackgroundColor = (Color)GetSignResource("venda"),
					BorderColor = Color.Transparent,
					HeightRequest = 22,
					CornerRadius = 8,
					Margin = new Thickness(0, 4, 0, 0),
					Padding = new Thickness(8, 4, 8, 4),
					HorizontalOptions = LayoutOptions.Start
				};
				// The sale tag reads the same "[rent_]" key as the rent tag, but passes it through
				// the InverterJConverter resource, so the two tags' visibility is derived from one
				// value.
				saleFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("[rent_]", converter: (IValueConverter)GetSignResource("InverterJConverter")));
				var saleRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 4,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				var saleStatusLabel = new Label
				{
					TextTransform = TextTransform.Uppercase,
					Style = (Style)GetSignResource("Small"),
					TextColor = (Color)GetSignResource("DarkTextColor"),
					FontFamily = "WorkSans-Medium",
					VerticalOptions = LayoutOptions.Center
				};
				saleStatusLabel.SetBinding(Label.TextProperty, "[sit_cod_ven]");
				saleRow.Children.Add(saleStatusLabel);
				saleRow.Children.Add(new Label
				{
					Text = "V",
					TextTransform = TextTransform.Uppercase,
					FontFamily = "WorkSans-Bold",
					TextColor = (Color)GetSignResource("DarkTextColor"),
					VerticalOptions = LayoutOptions.Center
				});
				saleFrame.Content = saleRow;
				details.Children.Add(saleFrame);

				content.Children.Add(details);

				var arrow = new Image
				{
					Source = "arrowdetails.png",
					VerticalOptions = LayoutOptions.Center
				};
				// The arrow goes in the Auto column, which keeps it at the right edge however long
				// the details text is.
				Grid.SetColumn(arrow, 1);
				content.Children.Add(arrow);

				// Content is added last so it draws above both background layers.
				root.Children.Add(content);
				return root;
			});
		}
	}
}
