/*
 * A titled, bindable group of ListOption items with a command that checks or unchecks the whole
 * group at once.
 */
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SysaVo.Models
{
    public class ListOptionsGroup : ObservableCollection<ListOption>
    {
        public string Title { get; set; }

        public Command MarkAllCommand { get; set; }

        public ListOptionsGroup(string title, ObservableCollection<ListOption> items) : base(items)
        {
            Title = title;
            MarkAllCommand = new Command(MarkAll);
        }

        /// <summary>
        /// The first item decides the direction: with [checked, unchecked, checked] every item
        /// becomes unchecked, and if the first is unchecked all become checked. An empty group
        /// makes this[0] throw. A single group message replaces per-item messages.
        /// </summary>
        private void MarkAll()
        {
            bool newCheckValue = this[0].IsChecked;
            foreach(ListOption filterOption in this)
            {
                filterOption.IsChecked = !newCheckValue;
            }

            WeakReferenceMessenger.Default.Send(new ListOptionGroupSelectionMessage(this));
        }
    }
}
