/*
 * A titled, bindable collection of JObject items that also carries an address, with the given
 * items passed straight to the base collection.
 */
using Newtonsoft.Json.Linq;

namespace SysaVo.Models
{
    public class PropertiesGroup: RangeObservableCollection<JObject>
    {
        public string Title { get; set; }
        public string Address { get; set; }

        public PropertiesGroup(string title, string address, RangeObservableCollection<JObject> items) : base(items)
        {
            Title = title;
            Address = address;
        }   
    }
}
