using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Normelor : ResourceDictionary
    {
        public Normelor()
        {
            // Reads Normelor.xaml, whose x:Class must name this class exactly.
            InitializeComponent();
        }
    }
}
