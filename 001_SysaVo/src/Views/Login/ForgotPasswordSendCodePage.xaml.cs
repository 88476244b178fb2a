using Newtonsoft.Json.Linq;

namespace SysaVo.Views.Login
{
    public partial class ForgotPasswordSendCodePage : BasePage
    {
        public ForgotPasswordSendCodePage(JObject jObject)
        {
            InitializeComponent();

            // The layout binds Account[sms_ativo] to show or hide SMS.
            ViewModel = new ViewModels.Login.ForgotPasswordSendCodeViewModel(jObject);
        }
    }
}
