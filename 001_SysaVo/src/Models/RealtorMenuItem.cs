/*
 * Builds the realtor menu from five fixed entries with Ids 0 to 4, whose icon names are given
 * without file extensions.
 */
using System.Collections.Generic;

namespace SysaVo.Models
{
    public class RealtorMenuItem
    { 
        public int Id { get; set; }
        public string Text { get; set; }
        public string Icon { get; set; }
        public bool ShowLine { get; set; } = true;

        /// <summary>
        /// Each call returns a new list. ShowLine defaults to true, and only the last entry,
        /// Placas, turns it off.
        /// </summary>
        public static List<RealtorMenuItem> LoadList()
        {
            var list = new List<RealtorMenuItem>
            {
                new RealtorMenuItem(){ Id = 0, Text = "Atendimentos", Icon = "menu_corretor_atendimento" },
                new RealtorMenuItem(){ Id = 1, Text = "Clientes", Icon = "menu_corretor_clientes"},
                new RealtorMenuItem(){ Id = 2, Text = "Imóveis", Icon = "menu_corretor_imoveis" },
                new RealtorMenuItem(){ Id = 3, Text = "Captações", Icon = "menu_corretor_captacao" },
                new RealtorMenuItem(){ Id = 4, Text = "Placas", Icon  = "menu_corretor_placas", ShowLine = false }
            };

            return list;
        }
    }
}
