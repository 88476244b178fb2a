/*
 * Builds the favorites page by giving it a FavoriteViewModel that holds the page's Navigation,
 * then defines the card template in code: a Frame holding an aspect-filled Image whose single tap
 * runs SelectImageCommand with the tapped item.
 */
using SysaVo.ViewModels.Home;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FavoritePage : BasePage
{
	public FavoritePage()
	{
        InitializeComponent();
		
        BindingContext = new FavoriteViewModel(Navigation);

        var tapGesture = new TapGestureRecognizer()
        {
            NumberOfTapsRequired = 1,
        };
        // The command resolves against BaseView's binding context rather than the card item's,
        // while the parameter binding "." passes the item itself.
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectImageCommand", source: BaseView));
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

        // The image source later reads the item's "[image]" indexer once, so later changes to it
        // are not shown.
        CardItemTemplate.Content = new Frame
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            GestureRecognizers = {
                                    tapGesture
                                  },
            Content = new Image
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Fill,
            }
        };

        ((Image)((Frame)CardItemTemplate.Content).Content).SetBinding(Image.SourceProperty, new Binding("[image]", BindingMode.OneTime));
    }
}
