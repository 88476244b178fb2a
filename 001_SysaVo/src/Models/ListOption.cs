/*
 * A checkable list entry whose command toggles the check state and announces it through the
 * weak-reference messenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using SysaVo.Messages;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace SysaVo.Models
{
    [JsonObject(MemberSerialization.OptOut)]
    public class ListOption : BaseModel
    {
        private bool _isChecked = false;

        public string Id { get; set; }
        public string Text { get; set; }
        public string IdParent { get; set; }
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        /// <summary>
        /// The getter builds a new Command on each read; the message is sent after the toggle, so
        /// receivers see the updated IsChecked. Setting IsChecked directly sends no message.
        /// </summary>
        public Command CheckCommand => new Command(
            () =>
            {
                IsChecked = !IsChecked;
                WeakReferenceMessenger.Default.Send(new ListOptionSelectionMessage(this));
            }
        );
    }
}
