/*
 * Shows a page whose binding context is a view model built from the given JSON objects and rent
 * flag. It keeps iOS content inside the safe area, gives the animated frame a shadow on Android,
 * and makes that frame bounce when its handler fires.
 */
using SysaVo.ViewModels.SelectingServices;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace SysaVo.Views.SelectingServices
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PropertiesPage : BasePage
    {
        public PropertiesPage(List<JObject> properties, bool rent)
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            BindingContext = new PropertiesViewModel(properties, rent);
            if (Device.RuntimePlatform == "Android")
            {
                frameAnimation.HasShadow = true;
            }
        }
        /// <summary>
        /// Awaiting each step keeps the order: the frame grows to 1.25 over 100 ms, then springs
        /// back to normal size over 500 ms.
        /// </summary>
        private async void ScaleAnime(object sender, System.EventArgs e)
        {
            await frameAnimation.ScaleTo(1.25, 100);
            await frameAnimation.ScaleTo(1, 500, Easing.SpringOut);
        }
    }
}
