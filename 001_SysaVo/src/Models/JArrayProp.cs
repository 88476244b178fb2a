/*
 * Combines a JArray with INotifyPropertyChanged so that bindable properties can sit beside the
 * JSON array contents. Edits to the array elements themselves raise nothing here; only values set
 * through SetProperty notify.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SysaVo.Models
{
    public class JArrayProp : JArray, INotifyPropertyChanged
    {
        public JArrayProp() : base() { }
        public JArrayProp(JArray jArray) : base(jArray) { }

        /// <summary>
        /// Returns false and does nothing when the default comparer finds the values equal;
        /// otherwise stores the value, runs onChanged, then raises PropertyChanged, so the callback
        /// sees the new value first.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", System.Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
