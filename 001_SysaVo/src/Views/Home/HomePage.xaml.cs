/*
 * Builds the home page from its XAML, gives it a fresh home view model, and sets the properties
 * list's item template.
 */
using SysaVo.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Home
{
    public partial class HomePage : BasePage
    {
        public HomePage()
        {
            // Must run first, because it creates PropertiesCollection from the XAML; used any
            // earlier, that field would still be null.
            InitializeComponent();
            ViewModel = new HomeViewModel();
            // The listing card is built in code (HomePage.PropertyItem.cs).
            PropertiesCollection.ItemTemplate = new DataTemplate(CreatePropertyItemView);
        }
    }
}
