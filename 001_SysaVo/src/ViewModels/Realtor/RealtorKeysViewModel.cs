/*
 * Prepares a property's keys for display from the array given to the constructor; no request is
 * made. Init adds flags for posicao and qtd_tipo to each key, rewrites the tested flag as a label,
 * and publishes the keys in a new array.
 */
using Newtonsoft.Json.Linq;
using SysaVo.Services;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// The keys of a property, as its details gave them.
    /// </summary>
    public class RealtorKeysViewModel : BaseViewModel
    {
        private JObject _propertyDetails;

        public JObject PropertyDetails
        {
            get => _propertyDetails;
            set => SetProperty(ref _propertyDetails, value);
        }

        private JArray _keys = new JArray();

        public JArray Keys
        {
            get => _keys;
            set => SetProperty(ref _keys, value);
        }

        private readonly JArray keysList;

        public RealtorKeysViewModel(JObject property, JArray keys)
        {
            PropertyDetails = property;
            // Only read by Init. If it is null, Init publishes an empty array.
            keysList = keys;
        }

        public override void Init()
        {
            // A fresh array is built and assigned so SetProperty sees a different reference and
            // raises the change.
            var keys = new JArray();
            if (keysList != null)
                foreach (JToken key in keysList)
                {
                    key["posicao_"] = key["posicao"].GetVisibility();
                    key["qtd_tipo_"] = key["qtd_tipo"].GetVisibility();
                    // The tested flag comes as 1/0, "sim"/"não" or already as text.
                    var tested = $"{key["teste"]}".ToLower();
                    // The text is lower-cased before comparing, so "Sim" or "TRUE" match too. Any
                    // value outside both lists is left as the server sent it.
                    if (tested == "1" || tested == "true" || tested == "sim")
                        key["teste"] = "Testada";
                    else if (tested == "" || tested == "0" || tested == "false" || tested == "não" || tested == "nao")
                        key["teste"] = "Não testada";
                    keys.Add(key);
                }
            Keys = keys;
        }
    }
}
