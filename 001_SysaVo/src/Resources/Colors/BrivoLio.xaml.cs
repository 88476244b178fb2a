using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrivoLio : ResourceDictionary
    {
        public BrivoLio()
        {
            // Adds BrivoLio.xaml's single "Primary" colour to this dictionary.
            InitializeComponent();
        }
    }
}
