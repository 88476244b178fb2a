using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElraRo : ResourceDictionary
    {
        public ElraRo()
        {
            // Fills this dictionary with the "Primary" colour from ElraRo.xaml.
            InitializeComponent();
        }
    }
}
