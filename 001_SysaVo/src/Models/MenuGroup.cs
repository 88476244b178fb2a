/*
 * A titled List of menu items, so a grouped list view can show a header above each set of entries.
 */
using System.Collections.Generic;

namespace SysaVo.Models
{
    public class MenuGroup : List<MainMenuItem>
    {
        public string Title { get; private set; }

        public MenuGroup(string title, List<MainMenuItem> menu) : base(menu)
        {
            Title = title;
        }

        /// <summary>
        /// Builds sections 1, 2 and 3 under fixed titles, using the default role flags, which are
        /// all true, so "Acessos" always lists all six role entries.
        /// </summary>
        public static List<MenuGroup> LoadList()
        {
            var retMenu = new List<MenuGroup>()
            {
                new MenuGroup("Acessos", MainMenuItem.LoadList(1)),
                new MenuGroup("Atalhos", MainMenuItem.LoadList(2)),
                new MenuGroup("Configurações", MainMenuItem.LoadList(3))
            };

            return retMenu;
        }
    }
}
