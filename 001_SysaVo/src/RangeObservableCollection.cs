/*
 * Lets a bound list take a batch of items while its view hears one change instead of one per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SysaVo
{
    /// <summary>
    /// An ObservableCollection that adds many items with one Reset notification.
    /// </summary>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        public RangeObservableCollection()
        {
        }

        public RangeObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            // Adding through the protected Items list skips the per-item CollectionChanged event
            // that Add raises.
            foreach (var item in items)
                Items.Add(item);
            // Count and the indexer are announced as ObservableCollection does on any change.
            // Reset then makes views reread the whole list, once for 50 items instead of 50 times,
            // and even when items is empty.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
