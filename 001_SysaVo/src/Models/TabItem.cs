/*
 * Defines a tab entry with an Id, a label and two icon names, plus static factories that build the
 * tab sets for different screens. Each factory returns a new list. In the fixed lists, Ids are
 * numbered from 0 in order, and GetServiceTypeLetter turns a service tab back into a one-letter
 * code.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace SysaVo.Models
{
    public class TabItem : BaseModel
    {
        public int Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Icon
        {
            get;
            set;
        }

        public string SelectedIcon
        {
            get;
            set;
        }

        /// <summary>
        /// Returns both the rent and buy tabs, each with a normal and a selected icon.
        /// </summary>
        public static List<TabItem> GetTenantSell()
        {
            var tabItems = new List<TabItem>()
            {
                new TabItem
                {
                    Id = 0, Name = "Alugar", Icon = "alugar.png", SelectedIcon = "alugar_selecionado.png"
                },
                new TabItem
                {
                    Id = 1, Name = "Comprar", Icon = "comprar.png", SelectedIcon = "comprar_selecionado.png"
                }
            };

            return tabItems;
        }

        /// <summary>
        /// Includes only the requested tabs, rent before buy, and sets no icons. Ids stay fixed, so
        /// with buy alone the single tab at index 0 still has Id 1, and with both flags false the
        /// list is empty.
        /// </summary>
        public static List<TabItem> GetTenantSell( bool rent, bool buy)
        {
            var tabItems = new List<TabItem>();
            var rentTabItem = new TabItem
            {
                Id = 0,
                Name = "Alugar"
            };
            var buyTabItem = new TabItem
            {
                Id = 1,
                Name = "Comprar"
            };

          
            if( rent )
            {
                tabItems.Add(rentTabItem);
            }

            if( buy )
            {
                tabItems.Add(buyTabItem);
            }

            return tabItems;
        }

        /// <summary>
        /// The landlord tabs carry only an Id and an uppercase name, with no icons, as do the
        /// occurrence tabs below.
        /// </summary>
        public static List<TabItem> GetLandlord()
        {
            var tabItems = new List<TabItem>()
            {
                new TabItem()
                {
                    Id = 0, Name = "ANÚNCIOS"
                },
                new TabItem()
                {
                    Id = 1, Name = "CONTRATOS"
                }
            };

            return tabItems;
        }

        public static List<TabItem> GetOccurrences()
        {
            var tabItems = new List<TabItem>()
            {
                new TabItem()
                {
                    Id = 0, Name = "ABERTAS"
                },
                new TabItem()
                {
                    Id = 1, Name = "FINALIZADAS"
                },
                new TabItem()
                {
                    Id = 2, Name = "TODAS"
                }
            };

            return tabItems;
        }

        

        /// <summary>
        /// SelectedIcon is chosen from the theme active when the list is built, so a later theme
        /// change is not reflected until this factory is called again.
        /// </summary>
        public static List<TabItem> GetGalleries()
        {
            var tabItems = new List<TabItem>()
            {
                new TabItem()
                {
                    Id = 0, Name = "Fotos", Icon = "photounselect.png", SelectedIcon = Application.Current.RequestedTheme == OSAppTheme.Dark ? "photodark" : "photo.png"
                },
                new TabItem()
                {
                    Id = 1, Name = "Vídeo", Icon = "videounselect.png", SelectedIcon = Application.Current.RequestedTheme == OSAppTheme.Dark ? "videodark.png" : "video.png"
                },
                new TabItem()
                {
                    Id = 2, Name = "360º", Icon = "vr360unselect.png", SelectedIcon = Application.Current.RequestedTheme == OSAppTheme.Dark ? "vr360dark" : "vr360.png"
                }
            };

            return tabItems;
        }

        /// <summary>
        /// Ids 0, 1 and 2 line up with the letters returned by GetServiceTypeLetter.
        /// </summary>
        public static List<TabItem> GetServiceTypes()
        {
            var tabItems = new List<TabItem>()
            {
                new TabItem
                {
                    Id = 0,
                    Name = "LOCAÇÃO"
                },
                new TabItem
                {
                    Id = 1,
                    Name = "VENDA"
                },
                new TabItem
                {
                    Id = 2,
                    Name = "LANÇAMENTOS"
                }
            };

            return tabItems;
        }

        /// <summary>
        /// Maps a tab by its Id alone: the VENDA tab, Id 1, gives "V", Id 2 gives "E", and any Id
        /// outside 0 to 2 gives an empty string. A null tabItem throws when its Id is read.
        /// </summary>
        public static string GetServiceTypeLetter( TabItem tabItem )
        {
            string result;

            switch(tabItem.Id)
            {
                case 0:
                    result = "L";
                    break;
                case 1:
                    result = "V";
                    break;
                case 2:
                    result = "E";
                    break;
                default:
                    result = "";
                    break;
            }

            return result;
        }
    }
}
