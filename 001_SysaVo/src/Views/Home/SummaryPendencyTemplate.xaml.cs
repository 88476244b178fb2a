/*
 * Code-behind for a content view whose layout comes from compiled XAML via InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryPendencyView : ContentView
    {
        public SummaryPendencyView()
        {
            InitializeComponent();
        }
    }
}
