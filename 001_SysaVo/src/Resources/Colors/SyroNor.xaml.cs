using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyroNor : ResourceDictionary
    {
        public SyroNor()
        {
            // Populates "Primary" from SyroNor.xaml; the dictionary stays empty without it.
            InitializeComponent();
        }
    }
}
