using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Realtor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateVisitSuccessPage : BasePage
    {

        /// <summary>
        /// Sole constructor; the page is entirely defined in its XAML counterpart.
        /// </summary>
        public CreateVisitSuccessPage()
        {
            // Loads the compiled XAML layout; must run before any element is accessed.
            InitializeComponent();
        }

        /// <summary>
        /// Closes this page and the visit form under it, back to the property.
        /// </summary>
        private async void BackToProperty(object sender, System.EventArgs e)
        {
            var stack = Shell.Current.Navigation.NavigationStack;
            if (stack.Count > 2 && stack[stack.Count - 2] is CreateVisitPage form)
                Shell.Current.Navigation.RemovePage(form);
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
