/*
 * Supplies fixed choice lists for property filters, pairing an integer Id with display text.
 */
using System.Collections.Generic;

namespace SysaVo.Models
{
    public class PropertiesFilterOptions
    {
        public int Id { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Id -1 goes with "Indiferente", which keeps it apart from the 1/0 values of "Sim" and
        /// "Não". Each call returns a new list, so callers may change it without affecting others.
        /// </summary>
        public static List<PropertiesFilterOptions> GetYesNoList()
        {
            var list = new List<PropertiesFilterOptions>()
            {
                new PropertiesFilterOptions() { Id = -1, Text = "Indiferente" },
                new PropertiesFilterOptions() { Id = 1, Text = "Sim" },
                new PropertiesFilterOptions() { Id = 0, Text = "Não" }
            };
            return list;
        }

        public static List<PropertiesFilterOptions> GetQuantityList()
        {
            var list = new List<PropertiesFilterOptions>()
            {
                new PropertiesFilterOptions() { Id = 0, Text = "Todos" },
                new PropertiesFilterOptions() { Id = 1, Text = "+1" },
                new PropertiesFilterOptions() { Id = 2, Text = "+2" },
                new PropertiesFilterOptions() { Id = 3, Text = "+3" },
                new PropertiesFilterOptions() { Id = 4, Text = "+4" }
            };
            return list;
        }
    }
}
