/*
 * Pairs a JSON object with a selection flag, both exposed as change-notifying properties.
 */
using Newtonsoft.Json.Linq;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SysaVo.Controls
{
    public partial class JObjectWrapper : ObservableObject
    {
        [ObservableProperty]
        JObject jObject;
        [ObservableProperty]
        bool isSelected = false;

        public JObjectWrapper() { }
    }
}
