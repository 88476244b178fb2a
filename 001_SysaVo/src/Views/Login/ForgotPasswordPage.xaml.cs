/*
 * Sets up the forgot-password screen for a CPF or CNPJ number. The constructor picks the entry's
 * mask and builds the view model from the passed number. Entry events then re-mask the text as it
 * changes and resize a bottom spacer while the entry has focus.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.Services;
using SysaVo.ViewModels.Login;
using Xamarin.CommunityToolkit.Behaviors;

namespace SysaVo.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : BasePage
    {
        public ForgotPasswordPage(string cpfCnpj = "")
        {
            InitializeComponent();
            // A CNPJ passed in needs the CNPJ mask before the binding puts it in the entry.
            if (LoginFlow.Digits(cpfCnpj).Length > 11)
                (EntryCPFCNPJ.Behaviors[0] as MaskedBehavior).Mask = "XX.XXX.XXX/XXXX-XX";
            ViewModel = new ForgotPasswordViewModel(cpfCnpj);

            EntryCPFCNPJ.TextChanged += EntryCPFCNPJ_TextChanged;
            EntryCPFCNPJ.Focused += OnEntryFocused;
            EntryCPFCNPJ.Unfocused += OnEntryUnfocused;
        }

        private void EntryCPFCNPJ_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An edit that drops the "/" only the CNPJ mask contains is left unmasked, so that
            // change stays as typed.
            if (e.OldTextValue is not null && e.OldTextValue.Contains("/") && e.NewTextValue is not null && !e.NewTextValue.Contains("/"))
            {
                return;
            }

            MaskService.ApplyCpfCnpjMask(EntryCPFCNPJ);
        }

        /// <summary>
        /// While focused, the spacer is the tab bar height plus the bottom safe area; losing focus
        /// shrinks it back to the safe area alone.
        /// </summary>
        void OnEntryFocused(object sender, FocusEventArgs e) => BoxBottom.HeightRequest = AppShell.BottomSafeArea + AppShell.TabBarHeight;
        void OnEntryUnfocused(object sender, FocusEventArgs e) => BoxBottom.HeightRequest = AppShell.BottomSafeArea;
    }
}
