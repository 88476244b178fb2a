using SysaVo.Models;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// A row of rounded tab options; same API as CustomTab.
    /// </summary>
    public partial class CustomTabOptionsContract : Grid
    {
        /// <summary>
        /// The inner collection view binds here through x:Reference to this control.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList<TabItem>), typeof(CustomTabOptionsContract));

        public IList<TabItem> ItemsSource
        {
            get => (IList<TabItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Two-way, so a tab tapped in the inner collection view is written back to the page's
        /// binding.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(TabItem), typeof(CustomTabOptionsContract), null, BindingMode.TwoWay);

        public TabItem SelectedItem
        {
            get => (TabItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public CustomTabOptionsContract()
        {
            InitializeComponent();
        }
    }
}
