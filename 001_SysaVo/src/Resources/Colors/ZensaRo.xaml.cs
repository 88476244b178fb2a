/*
 * Compiled resource dictionary; its keys appear only once InitializeComponent loads ZensaRo.xaml
 * at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZensaRo : ResourceDictionary
    {
        public ZensaRo()
        {
            InitializeComponent();
        }
    }
}
