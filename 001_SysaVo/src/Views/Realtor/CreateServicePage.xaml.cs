/*
 * Shows a service-creation form bound to a view model built from an optional client, and masks the
 * CPF/CNPJ entry as its text changes.
 */
using SysaVo.Controls;
using SysaVo.Services;
using SysaVo.ViewModels.Realtor;
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Forms;

namespace SysaVo.Views.Realtor
{
    public partial class CreateServicePage : BasePage
    {
        public CreateServicePage(JObject client = null)
        {
            InitializeComponent();
            this.BindingContext = new CreateServiceViewModel(client);

            EntryCPFCNPJ.TextChanged += EntryCPFCNPJ_TextChanged;
        }

        private void EntryCPFCNPJ_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When an edit removes the slash, the mask is not reapplied, so the deletion stands.
            if (e.OldTextValue != null && e.OldTextValue.Contains("/") && e.NewTextValue != null && !e.NewTextValue.Contains("/"))
                return;

            MaskService.ApplyCpfCnpjMask(EntryCPFCNPJ);
        }
    }
}
