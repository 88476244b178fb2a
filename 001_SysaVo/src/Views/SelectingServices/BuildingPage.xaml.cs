/*
 * Page that binds a BuildingViewModel built from the given JSON list and makes the animated frame
 * pulse when ScaleAnime is raised.
 */
using SysaVo.Models;
using SysaVo.ViewModels.SelectingServices;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.SelectingServices
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuildingPage : BasePage
    {
        public BuildingPage(List<JObject> properties)
        {
            InitializeComponent();
            BindingContext = new BuildingViewModel(properties);

            // Only Android turns the frame's shadow on here; other platforms keep whatever the
            // XAML sets.
            if (Device.RuntimePlatform is "Android")
            {
                frameAnimation.HasShadow = true;
            }

            
        }

        async void ScaleAnime(object sender, EventArgs e)
        {
            // Each await finishes before the next starts, so the frame grows to 1.25× in 100 ms,
            // then springs back to 1× over 500 ms.
            await frameAnimation.ScaleTo(1.25, 100);
            await frameAnimation.ScaleTo(1, 500, Easing.SpringOut);
        }
    }
}
