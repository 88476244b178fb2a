/*
 * Builds the login page's view model from an optional CPF/CNPJ and re-applies a CPF/CNPJ mask to
 * the entry after each text change.
 */
using SysaVo.Services;
using SysaVo.ViewModels.Login;

namespace SysaVo.Views.Login
{
    public partial class LoginPage : BasePage
    {
        public LoginPage(string cpfCnpj = "")
        {
            InitializeComponent();
            ViewModel = new LoginViewModel(cpfCnpj);

            EntryCPFCNPJ.TextChanged += EntryCPFCNPJ_TextChanged;
        }

        private void EntryCPFCNPJ_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // If an edit takes the text from containing "/" to having none, the handler returns
            // before re-masking.
            if (e.OldTextValue != null && e.OldTextValue.Contains("/") && e.NewTextValue != null && e.NewTextValue.Contains("/") == false)
            {
                return;
            }

            MaskService.ApplyCpfCnpjMask(EntryCPFCNPJ);
        }
    }
}
