/*
 * Builds the tappable chip shown for each item in the page's ReleasesCollection list. Each item
 * becomes a rounded Primary-colored frame holding a white label. Tapping the frame sends the item
 * itself to the PropertyDetailsCommand of the nearest ancestor whose binding context is a
 * RealtorServiceDetailsViewModel.
 */
using SysaVo.Common.Services.Service;
using SysaVo.Models;
using SysaVo.Models.Service;
using SysaVo.Models.Service.RealtorModels;
using SysaVo.Services;
using SysaVo.ViewModels.Realtor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtorServiceDetailsPage : BasePage
    {
        #region EVENTS

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);


        }

        #endregion

        #region CONSTRUCTOR

        public RealtorServiceDetailsPage()
        {
            InitializeComponent();

            // The factory runs for each realized item, so every item gets its own Frame, label and
            // gesture recognizer, and their bindings resolve against that item's binding context.
            ReleasesCollection.ItemTemplate = new DataTemplate(() =>
            {
                var id = new Frame()
                {
                    BackgroundColor = (Color)Application.Current.Resources["Primary"],
                    CornerRadius = 8,
                    VerticalOptions = LayoutOptions.Center,
                    BorderColor = Color.Transparent,
                    Margin = new Thickness(0, 0, 16, 0),
                };

                var tapGesture = new TapGestureRecognizer();
                // The item's binding context is the data item, so the command is looked up on the
                // nearest ancestor whose BindingContext is a RealtorServiceDetailsViewModel.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("PropertyDetailsCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(RealtorServiceDetailsViewModel))));
                // The path "." passes the whole item as the parameter, not one field of it.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                id.GestureRecognizers.Add(tapGesture);

                var propertyLabel = new Label
                {
                    TextColor = Color.White,
                };
                // This is an indexer path, so the label shows the item's value under the key
                // id_imovel, and items must expose a string indexer such as a dictionary.
                propertyLabel.SetBinding(Label.TextProperty, "[id_imovel]");
                propertyLabel.Style = (Style)Xamarin.Forms.Application.Current.Resources["ExtraSmall"];
                propertyLabel.Margin = new Thickness(4, 0);
                propertyLabel.VerticalOptions = LayoutOptions.Center;
                propertyLabel.HorizontalOptions = LayoutOptions.Center;
                propertyLabel.FontFamily = "WorkSans-Medium";
                id.Content = propertyLabel;
                return id;
            });
        }



        #endregion

    }
}
