/*
 * Page that loads its compiled XAML layout, then sets its view model from the given contract JSON
 * object and a profile number that defaults to 5.
 */
using SysaVo.ViewModels.Occurrence;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Occurrence
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateOccurrencePage : BasePage
    {
        public CreateOccurrencePage(JObject contract, int profile = 5)
        {
            InitializeComponent();

            ViewModel = new CreateOccurrenceViewModel(contract, profile);
        }
    }
}
