using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalviBex : ResourceDictionary
    {
        public CalviBex()
        {
            // Pulls the "Primary" colour from CalviBex.xaml into this dictionary.
            InitializeComponent();
        }
    }
}
