using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IxroNia : ResourceDictionary
    {
        public IxroNia()
        {
            // Loads IxroNia.xaml; the "Primary" key exists only after this runs.
            InitializeComponent();
        }
    }
}
