/*
 * Edits what the client of a service order is looking for. Init fetches the order's data and
 * spreads it over bindable fields. The three option lists are chosen on a modal page that answers
 * through a one-shot messenger registration. Save first runs Validate, then posts Build's result,
 * which is a deep copy of the loaded data with the form's values written over it. Each assignment
 * to an option list also refreshes its summary text through the generated change hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json.Linq;
using SysaVo.Messages;
using SysaVo.Models;
using SysaVo.Services;
using SysaVo.Views.Filter;
using Xamarin.Forms;

namespace SysaVo.ViewModels.Realtor
{
    /// <summary>
    /// What the client of a service order is looking for: rent or buy, neighbourhoods, types,
    /// condominiums, rooms, size, value with its variation, requirements and notes.
    /// </summary>
    public partial class OrderDataViewModel : BaseViewModel
    {
        private readonly JObject service;
        private readonly bool isClient;

        /// <summary>
        /// The order's data as the server gave it; saving posts it back with the changes.
        /// </summary>
        private JObject data = new JObject();

        /// <summary>
        /// Its first tab (Id 0) is read as rent by Rent; the other tab is read as sale.
        /// </summary>
        [ObservableProperty]
        private List<TabItem> interest = TabItem.GetTenantSell(true, true);

        [ObservableProperty]
        private TabItem selectedInterest;

        [ObservableProperty]
        private List<ListOption> neighbourhoods = new List<ListOption>();

        [ObservableProperty]
        private List<ListOption> types = new List<ListOption>();

        [ObservableProperty]
        private List<ListOption> condominiums = new List<ListOption>();

        [ObservableProperty]
        private string neighbourhoodsText = "Indiferente";

        [ObservableProperty]
        private string typesText = "Indiferente";

        [ObservableProperty]
        private string condominiumsText = "Indiferente";

        [ObservableProperty]
        private string dorms;

        [ObservableProperty]
        private string garages;

        [ObservableProperty]
        private string area;

        /// <summary>
        /// The most the client means to pay (rent or sale price, by the interest).
        /// </summary>
        [ObservableProperty]
        private string maxValue;

        /// <summary>
        /// How far, in percent, the value may vary.
        /// </summary>
        [ObservableProperty]
        private string variation;

        [ObservableProperty]
        private string requirements;

        [ObservableProperty]
        private string notes;

        [ObservableProperty]
        private bool exchange;

        [ObservableProperty]
        private bool furnished;

        public Command NeighbourhoodsCommand { get; }
        public Command TypesCommand { get; }
        public Command CondominiumsCommand { get; }
        public Command SaveCommand { get; }

        public OrderDataViewModel(JObject service, bool isClient)
        {
            this.service = service;
            this.isClient = isClient;
            // Starts on the first tab, which counts as rent until Init loads the real interest.
            SelectedInterest = Interest[0];

            NeighbourhoodsCommand = new Command(() => ChooseOptions(ListOptionsEnum.Neighbourhood));
            TypesCommand = new Command(() => ChooseOptions(ListOptionsEnum.Type));
            CondominiumsCommand = new Command(() => ChooseOptions(ListOptionsEnum.Condominium));
            SaveCommand = new Command(Save);
        }

        /// <summary>
        /// A null selection also counts as rent, so the value fields and Build never see a missing
        /// interest.
        /// </summary>
        private bool Rent => SelectedInterest == null || SelectedInterest.Id == 0;

        public override async void Init()
        {
            await RunTaskAsync(async () =>
            {
                JObject result = await ApiRequest.CustomerServiceData(service);
                if (result == null)
                    return;
                data = result;

                // "V" or "E" selects the second tab; any other value, including "L" or a missing
                // key, selects the first. This must run before MaxValue is read, because Rent
                // picks the value key.
                SelectedInterest = Interest[$"{data["locacao_venda"]}" is "V" or "E" ? 1 : 0];
                Neighbourhoods = Options(data["bairros"]);
                Types = Options(data["tipos"]);
                Condominiums = Options(data["condominios"]);
                Dorms = $"{data["dormitorios"]}";
                Garages = $"{data["garagens"]}";
                Area = $"{data["metragem"]}";
                // Only one of the two prices is shown. For example, with interest "V" the form
                // shows valor_venda, and valor_aluguel is ignored.
                MaxValue = Money(Rent ? data["valor_aluguel"] : data["valor_venda"]);
                Variation = $"{data["percentual_variacao"]}";
                Requirements = $"{data["exigencias"]}";
                Notes = $"{data["observacoes"]}";
                // Only the exact text "1" turns a flag on; a null, "0" or any other value leaves
                // it off.
                Exchange = $"{data["flag_permuta"]}" == "1";
                Furnished = $"{data["flag_mobiliado"]}" == "1";
            });
        }

        /// <summary>
        /// A list comes as [{id, nome, id_tipo_mae}] objects or as comma-separated ids.
        /// </summary>
        public static List<ListOption> Options(JToken token)
        {
            // Object items use "nome" as their text and fall back to the id when it is missing.
            // Plain items serve as both id and text.
            if (token is JArray list)
                return list.Select(o => o.Type == JTokenType.Object
                        ? new ListOption { Id = $"{o["id"]}", Text = $"{o["nome"] ?? o["id"]}", IdParent = $"{o["id_tipo_mae"]}", IsChecked = true }
                        : new ListOption { Id = $"{o}", Text = $"{o}", IsChecked = true })
                    .ToList();
            // A string such as "12, 15,,7" gives ids "12", "15" and "7", because empty pieces are
            // dropped and spaces trimmed. A null token becomes "" and gives an empty list. Every
            // option starts checked.
            return $"{token}".Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => new ListOption { Id = id.Trim(), Text = id.Trim(), IsChecked = true })
                .ToList();
        }

        /// <summary>
        /// A value of zero shows as an empty field.
        /// </summary>
        private static string Money(JToken value)
        {
            var text = $"{value}";
            // Trims zeros, dots and commas from both ends only to test for an all-zero value.
            // "0.00" trims to "" and shows empty. "1500.00" trims to "15" and is returned
            // unchanged.
            return text.Trim('0', '.', ',') == "" ? "" : text;
        }

        private static string OptionsText(List<ListOption> options)
        {
            // An empty list shows "Indiferente"; otherwise the texts are joined, e.g. "Centro,
            // Jardim".
            return options.Count == 0 ? "Indiferente" : string.Join(", ", options.Select(o => o.Text));
        }

        /// <summary>
        /// These generated hooks run on every assignment, including those made in Init and by the
        /// options page, so the summary texts never fall out of step.
        /// </summary>
        partial void OnNeighbourhoodsChanged(List<ListOption> value) => NeighbourhoodsText = OptionsText(value);
        partial void OnTypesChanged(List<ListOption> value) => TypesText = OptionsText(value);
        partial void OnCondominiumsChanged(List<ListOption> value) => CondominiumsText = OptionsText(value);

        private async void ChooseOptions(ListOptionsEnum kind)
        {
            await RunNavTaskAsync(async () =>
            {
                var current = kind == ListOptionsEnum.Neighbourhood ? Neighbourhoods
                    : kind == ListOptionsEnum.Type ? Types : Condominiums;
                // WeakReferenceMessenger throws when the same recipient registers twice for one
                // message type. Unregistering first lets the picker be opened again after an
                // earlier picker closed without answering.
                WeakReferenceMessenger.Default.Unregister<ListOptionFilterMessage>(this);
                WeakReferenceMessenger.Default.Register<ListOptionFilterMessage>(this, (recipient, message) =>
                {
                    // The handler removes itself on its first message, so only one answer is
                    // applied. The captured kind decides which list it replaces.
                    WeakReferenceMessenger.Default.Unregister<ListOptionFilterMessage>(this);
                    switch (kind)
                    {
                        case ListOptionsEnum.Neighbourhood: Neighbourhoods = message.Value; break;
                        case ListOptionsEnum.Type: Types = message.Value; break;
                        default: Condominiums = message.Value; break;
                    }
                });
                // The current list is passed so the page opens with these options checked; Rent is
                // passed as well.
                await Shell.Current.Navigation.PushModalAsync(new ListOptionsPage(kind, PropertiesFilterTypeEnum.OrderData, current, Rent));
            });
        }

        /// <summary>
        /// Checks the numbers typed; the message names the first wrong field.
        /// </summary>
        public string Validate()
        {
            foreach (var (text, label) in new[] { (Dorms, "Dormitórios"), (Garages, "Vagas"), (Area, "Metragem"), (MaxValue, "Valor"), (Variation, "Variação") })
            {
                // Dots are dropped and commas become dots before parsing with the invariant
                // culture, so "1.500,50" is read as 1500.50. Blank fields are allowed. Fields are
                // checked in array order and the first failure is returned.
                if (!string.IsNullOrWhiteSpace(text) && !decimal.TryParse(text.Replace(".", "").Replace(",", "."),
                        System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out _))
                    return $"{label}: informe um número.";
            }
            // Null means every field passed; Save only posts on null.
            return null;
        }

        /// <summary>
        /// The data posted back: the loaded data with the form's values.
        /// </summary>
        public JObject Build()
        {
            // Deep-cloned so the loaded data is left untouched, and keys the form does not edit
            // are posted back as they came.
            var order = (JObject)data.DeepClone();
            order["id"] = service["id"];
            // Rent gives "L". Otherwise a loaded "E" is kept, and anything else becomes "V".
            order["locacao_venda"] = Rent ? "L" : $"{data["locacao_venda"]}" == "E" ? "E" : "V";
            // Lists go back as comma-separated ids, the second form that Options reads; an empty
            // list posts "".
            order["bairros"] = string.Join(",", Neighbourhoods.Select(o => o.Id));
            order["tipos"] = string.Join(",", Types.Select(o => o.Id));
            order["condominios"] = string.Join(",", Condominiums.Select(o => o.Id));
            order["dormitorios"] = Dorms?.Trim() ?? "";
            order["garagens"] = Garages?.Trim() ?? "";
            order["metragem"] = Area?.Trim() ?? "";
            // The price goes to the key that matches the interest, and the other key is posted
            // empty.
            order["valor_aluguel"] = Rent ? MaxValue?.Trim() ?? "" : "";
            order["valor_venda"] = Rent ? "" : MaxValue?.Trim() ?? "";
            order["percentual_variacao"] = Variation?.Trim() ?? "";
            order["exigencias"] = Requirements?.Trim() ?? "";
            order["observacoes"] = Notes?.Trim() ?? "";
            order["flag_permuta"] = Exchange ? "1" : "0";
            order["flag_mobiliado"] = Furnished ? "1" : "0";
            // Copied as text, so a missing key is posted as "".
            order["removido_lista"] = $"{data["removido_lista"]}";
            return order;
        }

        private async void Save()
        {
            // Validation runs before any request, so a bad number never reaches the server.
            var error = Validate();
            if (error != null)
            {
                await Shell.Current.DisplayAlert("Atenção", error, "OK");
                return;
            }

            await RunTaskAsync(async () =>
            {
                // A refusal is shown by the request itself.
                JObject result = await ApiRequest.CustomerServiceUpdateData(User, Build(), isClient);
                // A null result keeps the page open with the form as typed. Only success shows the
                // confirmation and leaves the page.
                if (result == null)
                    return;
                await Shell.Current.DisplayAlert("Dados do pedido", "Dados salvos.", "OK");
                await Shell.Current.Navigation.PopAsync();
            });
        }
    }
}
