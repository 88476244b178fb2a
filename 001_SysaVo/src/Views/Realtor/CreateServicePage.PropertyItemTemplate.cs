/*
 * Builds the row template for a list of property items: each row shows a thumbnail, a title with a
 * subtitle, and a remove button, with a separator line below. The row reads its picture, title and
 * subtitle through string-key indexer bindings, so each item must expose an indexer with those
 * keys. The remove button calls the page view's bound view model rather than the item, handing
 * over the whole item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateServicePage : BasePage
	{
		private DataTemplate CreatePropertyItemTemplate()
		{
			// The factory delegate runs once for each row the list creates, so every row gets its
			// own controls.
			return new DataTemplate(() =>
			{
				var placeholderImage = new Image
				{
					Source = "photounselect.png",
					Aspect = Aspect.AspectFit,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				// Both images sit in the single star row, so they overlap in the same cell.
				Grid.SetRow(placeholderImage, 0);

				var photoImage = new Image
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Aspect = Aspect.AspectFill
				};
				photoImage.SetBinding(Image.SourceProperty, new Binding("[picture]"));

				var photoGrid = new Grid
				{
					RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*"),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				photoGrid.Children.Add(placeholderImage);
				// Added after the placeholder, so the photo draws on top and the placeholder shows
				// only where no picture is bound.
				photoGrid.Children.Add(photoImage);

				// Clipping to bounds makes the 16 corner radius round the 40 by 40 photo.
				var photoFrame = new Frame
				{
					BorderColor = Color.Transparent,
					IsClippedToBounds = true,
					VerticalOptions = LayoutOptions.Center,
					CornerRadius = 16f,
					HeightRequest = 40d,
					WidthRequest = 40d,
					Content = photoGrid
				};
				Grid.SetColumn(photoFrame, 0);

				var titleLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.Start,
					MaxLines = 1,
					LineBreakMode = LineBreakMode.TailTruncation,
					FontFamily = "WorkSans-Medium"
				};
				titleLabel.SetBinding(Label.TextProperty, new Binding("[title]"));

				var subtitleLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.Start
				};
				subtitleLabel.SetBinding(Label.TextProperty, new Binding("[subtitle]"));
				// The page's own resources come first; if neither dictionary has the key, the
				// application indexer throws.
				subtitleLabel.Style = (Style)(Resources.TryGetValue("ExtraSmall", out var extraSmall)
					? extraSmall
					: Application.Current.Resources["ExtraSmall"]);
				subtitleLabel.FontFamily = "WorkSans-Light";

				var textStack = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Spacing = 4d,
					Margin = new Thickness(16d, 0d, 4d, 0d)
				};
				Grid.SetColumn(textStack, 1);
				textStack.Children.Add(titleLabel);
				textStack.Children.Add(subtitleLabel);

				var removeButton = new ImageButton
				{
					Source = "remove.png",
					Aspect = Aspect.AspectFit,
					Padding = new Thickness(32d, 0d, 0d, 0d),
					CornerRadius = 0,
					BackgroundColor = Color.Transparent,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				Grid.SetColumn(removeButton, 2);
				// Inside the row the binding context is the item, so the command is reached
				// through the view's binding context instead.
				removeButton.SetBinding(ImageButton.CommandProperty,
					new Binding("BindingContext.RemovePropertyCommand", source: BaseView));
				// The "." path passes the row's item itself as the command parameter.
				removeButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));

				var itemGrid = new Grid
				{
					ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,Auto"),
					Margin = new Thickness(0d, 16d, 0d, 0d)
				};
				itemGrid.Children.Add(photoFrame);
				itemGrid.Children.Add(textStack);
				itemGrid.Children.Add(removeButton);

				var separator = new Line();

				var root = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Spacing = 16d
				};
				root.Children.Add(itemGrid);
				root.Children.Add(separator);
				return root;
			});
		}
	}
}
