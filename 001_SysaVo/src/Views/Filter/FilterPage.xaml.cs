using SysaVo.Models;
using SysaVo.ViewModels.Filter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Buttons.XForms.SfChip;

namespace SysaVo.Views.Filter
{
    /// <summary>
    /// Page to filter product, customers, documents properties
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : BasePage
    {

        public FilterPage(PropertiesFilterTypeEnum propertiesFilterTypeEnum, PropertiesFilter propertiesFilter, bool showCustomTab = true)
        {
            InitializeComponent();

            // The view model is created before the handlers are attached and is cast back from
            // BindingContext when a chip is removed.
            BindingContext = new FilterViewModel(propertiesFilterTypeEnum, propertiesFilter, showCustomTab);

            // Rooms, garage, furnished and exchange share the chip template of FilterPage.ChipTemplate.cs.
            DormsChips.ItemTemplate = new DataTemplate(LoadDataTemplate);
            GarageChips.ItemTemplate = new DataTemplate(LoadDataTemplate);
            FurnitureChips.ItemTemplate = new DataTemplate(LoadDataTemplate);
            ExchangeChips.ItemTemplate = new DataTemplate(LoadDataTemplate);

            // Start and end range entries are wired to the same pair of handlers, so the spacer
            // height depends only on the last focus event raised.
            StartRange.Focused += OnEntryFocused;
            StartRange.Unfocused += OnEntryUnfocused;
            EndRange.Focused += OnEntryFocused;
            EndRange.Unfocused += OnEntryUnfocused;
        }

        /// <summary>
        /// Triggered when chip group item is removed
        /// Then we need to reload filter list options
        /// So all the filters are reloaded with empty search bar value
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void SfChipGroup_ItemRemoved(object sender, ItemRemovedEventArgs e)
        {
            (BindingContext as FilterViewModel).LoadListOptionsCommand.Execute(null);
        }

        /// <summary>
        /// Triggered when the entry is focused
        /// Then we adjust the box view height to avoid the keyboard covering the entry
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            // While either range entry has focus the spacer also covers the tab bar height, so the
            // entry can scroll above the keyboard. Both entries share this handler, so moving
            // focus between them keeps the taller spacer.
            BoxBottom.HeightRequest = AppShell.BottomSafeArea + AppShell.TabBarHeight;
        }

        /// <summary>
        /// Triggered when the entry is unfocused
        /// Then we adjust the box view height to avoid the tab bar covering the page
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void OnEntryUnfocused(object sender, FocusEventArgs e)
        {
            // Returns the spacer to the safe-area height only; the tab bar extra is dropped once
            // focus leaves an entry.
            BoxBottom.HeightRequest = AppShell.BottomSafeArea;
        }

    }
}
