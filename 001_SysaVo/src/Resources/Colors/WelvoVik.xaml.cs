using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelvoVik : ResourceDictionary
    {
        public WelvoVik()
        {
            // Reads WelvoVik.xaml into this dictionary, supplying the "Primary" key.
            InitializeComponent();
        }
    }
}
