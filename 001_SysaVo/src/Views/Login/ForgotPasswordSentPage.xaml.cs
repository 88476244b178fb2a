#nullable enable
using SysaVo.ViewModels.Login;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordSentPage : BasePage 
    {
        public ForgotPasswordSentPage(JObject jObject) 
        {
            InitializeComponent();
            // XAML binds Sent[sms], Sent[email], Masked and LoginCommand on this view model.
            BindingContext = new ForgotPasswordSentViewModel(jObject);
        }
    }
}
