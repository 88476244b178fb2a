using System;
using FFImageLoading.Forms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RealtorPropertiesPage : BasePage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RealtorPropertiesPage()
        {
            InitializeComponent();
        }

        private void MapFrame_Tapped(object sender, EventArgs e)
        {
            var map = (Frame)sender;
            var place = (PropertyModel)map.BindingContext;
            var address = place.Address;

            // Latitude and longitude are joined with '+' into one search path, so the map searches
            // for the coordinates rather than the street address.
            Launcher.OpenAsync(new System.Uri($"https://www.google.com/maps/search/{place.Lat}+{place.Long}"));
        }

        protected override void OnAppearing()
        {
            // The view model is told the page appeared only when it is a RealtorPropertiesPageVM.
            if (BindingContext != null && BindingContext is RealtorPropertiesPageVM)
            {
                ((RealtorPropertiesPageVM)BindingContext).OnAppearing();
            }
        }

        private DataTemplate CreateImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 0f
                };

                var tap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // Command is looked up on BaseView's BindingContext because each image's own
                // BindingContext is the photo item, not the page view model.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectImageCommand", source: BaseView));
                // The tapped item itself is passed as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    DownsampleToViewSize = true
                };
                // OneTime binding sets the source once, when the template is bound.
                image.SetBinding(CachedImage.SourceProperty, new Binding("[image]", BindingMode.OneTime));
                // The placeholder follows the app theme: placeholder.png in light mode,
                // placeholderdark.png in dark mode.
                image.SetOnAppTheme<ImageSource>(CachedImage.LoadingPlaceholderProperty, "placeholder.png", "placeholderdark.png");

                frame.Content = image;
                return frame;
            });
        }
    }
}
