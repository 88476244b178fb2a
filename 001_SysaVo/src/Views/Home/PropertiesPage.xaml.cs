/*
 * Code-behind for a XAML page derived from BasePage; the constructor only loads its markup.
 */
namespace SysaVo.Views.Home
{
    public partial class PropertiesPage : BasePage
    {
        public PropertiesPage()
        {
            InitializeComponent();
        }
    }
}
