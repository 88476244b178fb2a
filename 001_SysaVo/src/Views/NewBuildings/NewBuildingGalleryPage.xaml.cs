/*
 * Shows a gallery built from a JSON array, opening at a given position. Screen rotation is enabled
 * while the page is visible and disabled when it leaves. After each size allocation, the view
 * model's portrait flag is set from the device's display orientation.
 */
using SysaVo.Services;
using SysaVo.ViewModels.NewBuildings;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.Views.NewBuildings
{
    public partial class NewBuildingGalleryPage : BasePage
    {
        public NewBuildingGalleryPage(JArray jArray, int position = 0)
        {
            InitializeComponent();
            BindingContext = new NewBuildingGalleryViewModel(jArray, position);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var screenOrientation = DependencyService.Get<IScreenOrientationService>();

            // If no service is registered for the platform, the null-conditional call does
            // nothing.
            screenOrientation?.EnableRotation();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var screenOrientation = DependencyService.Get<IScreenOrientationService>();

            screenOrientation?.DisableRotation();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Size allocation runs again after a rotation, so the portrait flag follows the
            // current orientation.
            base.OnSizeAllocated(width, height);

            (BindingContext as NewBuildingGalleryViewModel).IsPortrait = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait;
        }
    }
}
