/*
 * Loads the page's XAML layout in its constructor and swallows hardware back-button presses.
 */
using SysaVo.DependencyImplementation;
using SysaVo.Models.Generic;
using SysaVo.Models.Properties;
using SysaVo.ViewModels.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaVo.Views.Properties
{
    public partial class ContractPerUnitPage : BasePage
    {
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button does not pop this
            // page.
            return true;
        }
        public ContractPerUnitPage()
        {
            InitializeComponent();
        }
    }
}
