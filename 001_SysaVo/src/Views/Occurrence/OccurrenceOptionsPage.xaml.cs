/*
 * Loads the page's XAML layout, then gives it an occurrence options view model built from the
 * caller's profile number.
 */
using SysaVo.ViewModels;
using SysaVo.ViewModels.Occurrence;
using Xamarin.Forms;

namespace SysaVo.Views.Occurrence
{
    public partial class OccurrenceOptionsPage : BasePage
    {
        public OccurrenceOptionsPage(int profile) : base()
        {
            InitializeComponent();
            // The profile number goes unchanged to the view model.
            ViewModel = new OccurrenceOptionsViewModel(profile);
        }
    }
}
