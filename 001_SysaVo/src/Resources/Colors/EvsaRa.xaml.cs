using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EvsaRa : ResourceDictionary
    {
        public EvsaRa()
        {
            // Adds the "Primary" colour declared in EvsaRa.xaml to this dictionary.
            InitializeComponent();
        }
    }
}
