using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiviBex : ResourceDictionary
    {
        public MiviBex()
        {
            // Adds the "Primary" colour defined in MiviBex.xaml to this dictionary.
            InitializeComponent();
        }
    }
}
