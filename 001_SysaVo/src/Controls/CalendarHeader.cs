/*
 * A DataTemplate whose content comes from companion XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarHeader : DataTemplate
    {
        public CalendarHeader()
        {
            // Builds the template's content from its paired XAML markup.
            InitializeComponent();
        }
    }
}
