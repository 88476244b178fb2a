using SysaVo.Models;
using SysaVo.ViewModels.ConstructionDeveloper;
using Newtonsoft.Json.Linq;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.ConstructionDeveloper
{
    public partial class FunnelPage : BasePage
    {
        public FunnelPage(JObject building)
        {
            InitializeComponent();

            ViewModel = new FunnelViewModel(building);
            (ViewModel as FunnelViewModel).UpdateColorCommand = new Command(() =>
            {
                // The command reads Colors and DisabledColors each time it runs, so both series
                // take whatever brush lists the view model holds at that moment, rather than the
                // lists from construction time.
                funnelSeries.ColorModel = new ChartColorModel
                {
                    Palette = ChartColorPalette.Custom,
                    CustomBrushes = (ViewModel as FunnelViewModel).Colors
                };

                disabledFunnelSeries.ColorModel = new ChartColorModel
                {
                    Palette = ChartColorPalette.Custom,
                    CustomBrushes = (ViewModel as FunnelViewModel).DisabledColors
                };
            });
        }

        /// <summary>
        /// Back from a stage's leads, no stage stays chosen, so the same stage can be opened again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // An index of -1 clears the selection, and both series are reset because either one
            // may still hold the stage that was last tapped.
            funnelSeries.SelectedDataPointIndex = -1;
            disabledFunnelSeries.SelectedDataPointIndex = -1;
        }

        void FunnelSeries_DataMarkerLabelCreated(object sender, Syncfusion.SfChart.XForms.ChartDataMarkerLabelCreatedEventArgs e)
        {
            // The cast expects every data point bound to these series to be a FunnelChart; any
            // other type throws here.
            var data = (FunnelChart)e.DataMarkerLabel.Data;

            // For a stage with Name "Offer" and Total 12, the label reads "Offer (12)".
            var dataLabel = string.Format("{0} ({1})", data.Name, data.Total);

            e.DataMarkerLabel.Label = dataLabel;
            e.DataMarkerLabel.LabelStyle = new DataMarkerLabelStyle
            {
                BackgroundColor = Color.Transparent,
                FontSize = 12
            };
        }
    }
}
