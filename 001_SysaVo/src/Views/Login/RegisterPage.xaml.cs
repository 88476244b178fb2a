/*
 * Backs a sign-up form: the constructor picks the CPF/CNPJ mask from the incoming JSON, binds a
 * RegisterViewModel to it and hooks up the entry events. Edits to the CPF/CNPJ entry go back
 * through MaskService, and focus on any of the six entries resizes a bottom spacer.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaVo.ViewModels.Login;
using SysaVo.Services;
using Xamarin.CommunityToolkit.Behaviors;
using Newtonsoft.Json.Linq;
using SysaVo.Controls;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace SysaVo.Views.Login
{
    public partial class RegisterPage : BasePage
    {
        public RegisterPage(JObject jObject)
        {
            // Must run first, because it creates the named entries that the following lines use.
            InitializeComponent();
            // A CNPJ passed in needs the CNPJ mask before the binding puts it in the entry.
            if (LoginFlow.Digits($"{jObject?["cpf_cnpj"]}").Length > 11)
                (EntryCPFCNPJ.Behaviors[0] as MaskedBehavior).Mask = "XX.XXX.XXX/XXXX-XX";
            this.BindingContext = new RegisterViewModel(jObject);
            EntryCPFCNPJ.TextChanged += EntryCPFCNPJ_TextChanged;
            EntryName.Focused += OnEntryFocused;
            EntryName.Unfocused += OnEntryUnfocused;
            EntryCPFCNPJ.Focused += OnEntryFocused;
            EntryCPFCNPJ.Unfocused += OnEntryUnfocused;
            EntryPhoneNumber.Focused += OnEntryFocused;
            EntryPhoneNumber.Unfocused += OnEntryUnfocused;
            EntryEmail.Focused += OnEntryFocused;
            EntryEmail.Unfocused += OnEntryUnfocused;
            EntryPassword.Focused += OnEntryFocused;
            EntryPassword.Unfocused += OnEntryUnfocused;
            EntryRepeatPassword.Focused += OnEntryFocused;
            EntryRepeatPassword.Unfocused += OnEntryUnfocused;
        }

        private void EntryCPFCNPJ_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When an edit drops the "/", as when "12.345.678/0001-90" becomes
            // "12.345.6780001-90", the mask is skipped for that change so the slash isn't put
            // straight back.
            if (e.OldTextValue != null && e.OldTextValue.Contains("/")
                && e.NewTextValue != null && !e.NewTextValue.Contains("/"))
            {
                // Não aplica a máscara, apenas remove o "/"
                return;
            }
            MaskService.ApplyCpfCnpjMask(EntryCPFCNPJ);
        }

        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            // All six entries share these handlers, so the spacer adds the tab bar height to the
            // safe area while any of them is focused.
            BoxBottom.HeightRequest = (AppShell.BottomSafeArea + AppShell.TabBarHeight);
        }

        private void OnEntryUnfocused(object sender, FocusEventArgs e)
        {
            // Losing focus sets the spacer back to the safe area alone.
            BoxBottom.HeightRequest = AppShell.BottomSafeArea;
        }
    }
}
