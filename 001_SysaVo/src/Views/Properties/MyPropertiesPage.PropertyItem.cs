/*
 * Builds the view for one row of a property list in code: a tappable vertical stack holding a
 * two-column grid, with the thumbnail and reference on the left and the type, address and status
 * badges on the right, followed by a separator. Every text, image and visibility value is bound to
 * an indexer key on the row's binding context, such as "[thumb]" or "[id]", so the row item must
 * expose values by those string keys. Colors and styles are read from
 * Application.Current.Resources while the row is built, so those keys must already exist at that
 * point.
 */
using SysaVo.ViewModels.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.ViewModels;

namespace SysaVo.Views.Properties
{
    public partial class MyPropertiesPage : BasePage
    {
        
		MyPropertiesViewModel MyPropertiesViewModel { get; set; }

        /// <summary>
        /// Each call builds a new, independent set of views for one row. The root is returned typed
        /// as object, so a caller that needs a View must cast it.
        /// </summary>
        private object LoadPropertyItem()
        {
				StackLayout BaseView = new StackLayout { Spacing = 16, Orientation = StackOrientation.Vertical };
				TapGestureRecognizer tapGesture = new TapGestureRecognizer();
				// The command is looked up on the page's BindingContext, so it resolves against
				// the page's view model whatever context the row has; the parameter is the row
				// item itself.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ExpandCommand", source: this));
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				BaseView.GestureRecognizers.Add(tapGesture);
				// The Auto column takes the width of the left stack, which the 80-wide frame sets.
				// The Star column gets the remaining width.
				Grid g1 = new Grid { ColumnSpacing = 8, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } } };
				Image thumbImage = new Image { Aspect = Aspect.Fill };
				// The thumbnail shares the placeholder's single star row in the inner grid and is
				// added after it, so it is drawn on top. When "[thumb]" gives no source, the
				// placeholder shows through.
				thumbImage.SetBinding(Image.SourceProperty, new Binding("[thumb]"));
				Frame g1s1f1 = new Frame {
					BorderColor = Color.Transparent,
					HeightRequest = 80,
					WidthRequest = 80,
					Content = new Grid {
						Children = {
							new Image
							{
								// AspectFit keeps the placeholder's proportions. The thumbnail
								// uses Fill, which stretches it to the full 80x80 frame.
								Aspect = Aspect.AspectFit,
								Source = "properties_empty.png",
								VerticalOptions = LayoutOptions.Center,
								HorizontalOptions = LayoutOptions.Center
							},
							thumbImage
						},
						RowDefinitions = { new RowDefinition{ Height = new GridLength(1, GridUnitType.Star)  }},
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
					}
				};
				// SetAppThemeColor chooses the light or dark resource color from the app's current
				// theme and follows later theme changes.
				g1s1f1.SetAppThemeColor(VisualElement.BackgroundColorProperty,
					(Color)Application.Current.Resources["LightBackgroundShape"],
					(Color)Application.Current.Resources["DarkBackgroundShape"]);
				Label idLabel = new Label { FontFamily = "WorkSans-Medium", HorizontalOptions = LayoutOptions.Center };
				idLabel.SetBinding(Label.TextProperty, new Binding("[id]"));
				StackLayout g1s1 = new StackLayout { Spacing = 8, Orientation = StackOrientation.Vertical, Children= 
				{
					g1s1f1,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						Spacing = 0,
						HorizontalOptions = LayoutOptions.Center,

						Children = {
							new Label { Text = "REF.", Style = (Style)Application.Current.Resources["ExtraSmall"], FontFamily = "WorkSans-Light", HorizontalOptions = LayoutOptions.Center, TextTransform = TextTransform.Uppercase, TextColor = (Color)Application.Current.Resources["TabColor"] },
							idLabel
						}
					}
				} };
				Label tipoLabel = new Label { FontFamily = "WorkSans-Light", TextTransform = TextTransform.Uppercase, Style = (Style)Application.Current.Resources["ExtraSmall"], TextColor = (Color)Application.Current.Resources["TabColor"] };
				tipoLabel.SetBinding(Label.TextProperty, new Binding("[tipo]"));
				Label enderecoLabel = new Label { FontFamily = "WorkSans-Regular" };
				enderecoLabel.SetBinding(Label.TextProperty, new Binding("[endereco_completo]"));
				Label endCompLabel = new Label { FontFamily = "WorkSans-Bold" };
				endCompLabel.SetBinding(Label.TextProperty, new Binding("[end_comp]"));
				// Visibility is bound to a different key than the text. "[complemento]" must
				// supply a value that converts to bool.
				endCompLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("[complemento]"));
				// RIGHT STACK
				StackLayout g1s2 = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, Children = {
						tipoLabel,
						enderecoLabel,
						endCompLabel
                    }
					// RIGHT STACK
				};
				// Only the right stack is given a column. The left stack stays in column 0 by
				// default, so the order of the two Add calls does not affect placement.
				Grid.SetColumn(g1s2, 1);
				g1.Children.Add(g1s2);
				g1.Children.Add(g1s1);
				// DOWN STACK
				StackLayout g1s3 = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 4, Margin = new Thickness(0, 4, 0, 0), };
				Label g1s3f1Label = new Label { FontFamily = "WorkSans-Regular", Style = (Style)Application.Current.Resources["Tiny"], TextColor = Color.White, TextTransform = TextTransform.Uppercase, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(4, 2, 4, 2) };
				// The format string appends a suffix to the bound value, and TextTransform
				// uppercases the result. For example, "ok" displays as "OK (L)".
				g1s3f1Label.SetBinding(Label.TextProperty, new Binding("[sit_loc]", stringFormat: "{0} (L)"));
				Frame g1s3f1 = new Frame { Content = g1s3f1Label, BorderColor = Color.Transparent, CornerRadius = 4, BackgroundColor = (Color)Application.Current.Resources["Primary"] };
				// The badge's visibility comes from the separate "[sit_ven_]"-style key with a
				// trailing underscore, not from its text key. The same pattern applies to the
				// second badge.
				g1s3f1.SetBinding(VisualElement.IsVisibleProperty, new Binding("[sit_loc_]"));
				g1s3.Children.Add(g1s3f1);
				Label g1s3f2Label = new Label { FontFamily = "WorkSans-Regular", Style = (Style)Application.Current.Resources["Tiny"], TextColor = Color.White, TextTransform = TextTransform.Uppercase, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(4, 2, 4, 2) };
				g1s3f2Label.SetBinding(Label.TextProperty, new Binding("[sit_ven]", stringFormat: "{0} (V)"));
				Frame g1s3f2 = new Frame { Content = g1s3f2Label, BorderColor = Color.Transparent, CornerRadius = 4, BackgroundColor = (Color)Application.Current.Resources["Primary"] };
				g1s3f2.SetBinding(VisualElement.IsVisibleProperty, new Binding("[sit_ven_]"));
				g1s3.Children.Add(g1s3f2);
				// The badge row is added after the right stack's initializer, so it appears below
				// the type and address labels.
				g1s2.Children.Add(g1s3);

				BaseView.Children.Add(g1);
				// The Line defines no end points, so the visible one-unit divider comes from its
				// background color and HeightRequest.
				BaseView.Children.Add(new Xamarin.Forms.Shapes.Line
				{
					BackgroundColor = (Color)Application.Current.Resources["Primary"],
					HeightRequest = 1,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.End
				});

				return BaseView;
        }
    }
}
