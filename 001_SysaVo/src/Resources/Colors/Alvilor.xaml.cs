using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Alvilor : ResourceDictionary
    {
        public Alvilor()
        {
            // Loads Alvilor.xaml so this dictionary carries its "Primary" colour.
            InitializeComponent();
        }
    }
}
