/*
 * Wellelio loads its compiled XAML resources when constructed; the XAML's x:Class must name
 * Wellelio.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Resources.Colors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Wellelio : ResourceDictionary
    {
        public Wellelio()
        {
            InitializeComponent();
        }
    }
}
