/*
 * Builds the XAML page, then gives it a view model made from the JSON array the caller passes in.
 */
using SysaVo.ViewModels.Occurrence;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Occurrence
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OccurrencePerContractPage : BasePage
    {
        public OccurrencePerContractPage(JArray jArray)
        {
            InitializeComponent();            
            // The page hands the array on as is and reads none of it itself.
            ViewModel = new OccurrencePerContractViewModel(jArray);
        }
    }
}
