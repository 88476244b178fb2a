/*
 * A Grid-based control that exposes a list of tabs and the currently selected tab as bindable
 * properties, so XAML bindings can supply and track them.
 */
using SysaVo.Models;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SysaVo.Controls
{
	public partial class CustomTabPropertiesDetails : Grid
	{
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList<TabItem>), typeof(CustomTab));

        public IList<TabItem> ItemsSource
        {
            get => (IList<TabItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// The default value is null and the default binding mode is TwoWay, so a selection set on
        /// the control is written back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(TabItem), typeof(CustomTab), null, BindingMode.TwoWay);

        public TabItem SelectedItem
        {
            get => (TabItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public CustomTabPropertiesDetails()
		{
			// Builds the children declared in the XAML half of this partial class.
			InitializeComponent();
		}
	}
}
