using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ixnovan : ResourceDictionary
    {
        public Ixnovan()
        {
            // Fills the dictionary from Ixnovan.xaml; class name must match its x:Class.
            InitializeComponent();
        }
    }
}
