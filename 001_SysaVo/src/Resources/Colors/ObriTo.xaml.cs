/*
 * Exposes the resources declared in ObriTo.xaml as a dictionary, filled when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObriTo : ResourceDictionary
    {
        public ObriTo()
        {
            InitializeComponent();
        }
    }
}
