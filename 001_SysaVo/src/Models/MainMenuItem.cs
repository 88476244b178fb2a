/*
 * Builds the side menu entries for one of three sections. Section 1 holds role entries, each
 * included only when its flag is set. Section 2 holds fixed shortcuts, and section 3 holds fixed
 * settings entries. In each list the last item has ShowLine set to false, so no divider is drawn
 * after it.
 */
using System.Collections.Generic;

namespace SysaVo.Models
{
    public class MainMenuItem
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string Icon { get; set; }
        public bool ShowLine { get; set; } = true;

        /// <summary>
        /// Ids do not follow list order (Beneficiário is 7 but comes before Inquilino 3), so
        /// handlers must switch on Id. With landlord as the only flag set, section 1 gives two
        /// items, and the second has no line. With every flag off it returns an empty list, not
        /// null. Any session other than 1, 2 or 3 returns null. The section 1 and 2 lists are built
        /// on every call, whichever session is asked for.
        /// </summary>
        public static List<MainMenuItem> LoadList(int session = 1, bool landlord = true, bool tenant = true, bool favored = true, bool surety = true, bool leads = true)
        {
            var retMenu = new List<MainMenuItem>();
            var rightMenu1 = new List<MainMenuItem>();

            if (leads) // incorporadora
            {
                retMenu.Add(new MainMenuItem { Id = 0, Text = "Leads", Icon = "menu_leads" });
            }

            if (landlord) // propietário
            {
                retMenu.Add(new MainMenuItem { Id = 1, Text = "Meus imóveis", Icon = "menu_landlord" });
                retMenu.Add(new MainMenuItem { Id = 2, Text = "Meus contratos", Icon = "menu_contracts" });
            }

            if (favored) // beneficiario
            {
                retMenu.Add(new MainMenuItem { Id = 7, Text = "Beneficiário", Icon = "menu_favored" });
            }

            if (tenant) // locatario
            {
                retMenu.Add(new MainMenuItem { Id = 3, Text = "Inquilino", Icon = "menu_tenant" });
            }

            if (surety) // fiador
            {
                retMenu.Add(new MainMenuItem { Id = 6, Text = "Fiador", Icon = "menu_surety" });
            }

            if (retMenu.Count > 0)
            {
                retMenu[retMenu.Count - 1].ShowLine = false;
            }

            // Falls back to "Ocorrências" when AppShell.OccurrencesText is null or empty.
            rightMenu1.Add(new MainMenuItem { Id = 5, Text = AppShell.OccurrencesText == null || AppShell.OccurrencesText == "" ? "Ocorrências" : AppShell.OccurrencesText, Icon = "menu_occurrence" });
            rightMenu1.Add(new MainMenuItem { Id = 8, Text = "Lançamentos", Icon = "menu_newbuilding" });
            rightMenu1.Add(new MainMenuItem { Id = 4, Text = "Negociações", Icon = "menu_negociation", ShowLine = false });

            var sessionMenu = session switch
            {
                1 => retMenu,
                2 => rightMenu1,
                3 => new()
                {
                    new MainMenuItem { Id = 12, Text = "Notificações", Icon = "menu_notification" },
                    new MainMenuItem { Id = 9, Text = "Editar perfil", Icon = "menu_profile" },
                    new MainMenuItem { Id = 11, Text = "Aparelho e conta", Icon = "menu_system" },
                    new MainMenuItem { Id = 13, Text = "Informações da imobiliária", Icon = "menu_unit" },
                    new MainMenuItem { Id = 10, Text = "Sair", Icon = "menu_logout", ShowLine = false }
                },
                _ => null
            };

            return sessionMenu;
        }
    }
}
