/*
 * Holds the search criteria for property listings: a price range, a sort choice, chosen list
 * options, yes/no and quantity choices, and area ranges. Each range defaults to span from zero to
 * its cap. Json.NET serializes only Rent, IncludeCondominiumValue and IdSort, so every other
 * member keeps its default after a round trip.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SysaVo.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PropertiesFilter
    {
        public const int MaxValueConst = 200000000;
        public const int MaxValueRentConst = 150000;

        public const int MaxAreaConst = 1000;
        public const int MaxLandAreaConst = 2000;

        [JsonProperty]
        public bool Rent = false;

        [JsonProperty]
        public bool IncludeCondominiumValue = false;

        public decimal MinValue { get; set; } = 0;
        /// <summary>
        /// Starts at the sale cap because Rent starts false. UpdateMaxValue keeps the two in step
        /// when Rent changes.
        /// </summary>
        public decimal MaxValue { get; set; } = MaxValueConst;

        [JsonProperty]
        public int IdSort { get; set; } = 3;

        public List<ListOption> CondominiumList { get; set; } = new();
        public List<ListOption> TypeList { get; set; } = new List<ListOption>();
        public List<ListOption> NeighbourhoodList { get; set; } = new List<ListOption>();
        public List<ListOption> CityList { get; set; } = new List<ListOption>();
        /// <summary>
        /// Each option defaults to the first entry returned by its option list.
        /// </summary>
        public PropertiesFilterOptions Exchange { get; set; } = PropertiesFilterOptions.GetYesNoList()[0];
        public PropertiesFilterOptions Furniture { get; set; } = PropertiesFilterOptions.GetYesNoList()[0];
        public PropertiesFilterOptions Dorms { get; set; } = PropertiesFilterOptions.GetQuantityList()[0];
        public PropertiesFilterOptions Garage { get; set; } = PropertiesFilterOptions.GetQuantityList()[0];

        public int MinUsefulArea { get; set; } = 0;
        public int MaxUsefulArea { get; set; } = MaxAreaConst;

        public int MinBuildingArea { get; set; } = 0;
        public int MaxBuildingArea { get; set; } = MaxAreaConst;

        public int MinLandArea { get; set; } = 0;
        public int MaxLandArea { get; set; } = MaxLandAreaConst;

        public void UpdateMaxValue()
        {
            // Overwrites any maximum already chosen with the cap for the current mode: 150000 when
            // Rent is true and 200000000 otherwise. MinValue is left unchanged.
            MaxValue = Rent ? MaxValueRentConst : MaxValueConst;
        }
    }
}
