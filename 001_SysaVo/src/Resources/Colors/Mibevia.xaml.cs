/*
 * Compiled XAML resource dictionary whose entries exist only after InitializeComponent runs in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Mibevia : ResourceDictionary
    {
        public Mibevia()
        {
            InitializeComponent();
        }
    }
}
