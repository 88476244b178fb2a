/*
 * Holds the current service calendar filter as integer codes and supplies the fixed option lists a
 * dialog can show. Each ServiceCalendarLists method builds a new list of DialogLists Id and Text
 * pairs, so changing one result never affects a later call.
 */
using System.Collections.Generic;

namespace SysaVo.Models
{
    public class ServiceCalendarFilter
    {
        /// <summary>
        /// CustomerServiceType and SchedulesType start at 0, and the other five codes start at 1.
        /// </summary>
        public int CustomerServiceType { get; set; } = 0;
        public int SchedulesType { get; set; } = 0;
        public int PreServiceType { get; set; } = 1;
        public int CustomerServiceFilter { get; set; } = 1;
        public int ScheduleFilter { get; set; } = 1;
        public int DepartmentFilter { get; set; } = 1;
        public int PreServiceFilter { get; set; } = 1;
    }

    public static class ServiceCalendarLists
    {
        /// <summary>
        /// In both CustomerServiceStatus and ScheduleStatus, the open label takes Id 0 and the
        /// closed label takes Id 1, in list order.
        /// </summary>
        public static List<DialogLists> CustomerServiceStatus()
        {
            var list = new List<DialogLists>()
            {
                new DialogLists()
                {
                    Id = 0,
                    Text = "Abertos"
                },
                new DialogLists()
                {
                    Id = 1,
                    Text = "Fechados"
                }
            };

            return list;
        }

        public static List<DialogLists> ScheduleStatus()
        {
            var list = new List<DialogLists>()
            {
                new DialogLists()
                {
                    Id = 0,
                    Text = "Abertas"
                },
                new DialogLists()
                {
                    Id = 1,
                    Text = "Fechadas"
                }
            };

            return list;
        }

        /// <summary>
        /// Here order and Id disagree: the first entry, Pendentes, has Id 1 and the second has Id
        /// 0, so code must select an entry by Id rather than by position. The default
        /// PreServiceType of 1 therefore matches Pendentes.
        /// </summary>
        public static List<DialogLists> PreServiceStatus()
        {
            var list = new List<DialogLists>()
            {
                new DialogLists()
                {
                    Id = 1,
                    Text = "Pendentes"
                },
                new DialogLists()
                {
                    Id = 0,
                    Text = "Fechados"
                }
            };

            return list;
        }

        /// <summary>
        /// Ids 0 to 3 follow list order here, so position and Id coincide.
        /// </summary>
        public static List<DialogLists> OtherOptions()
        {
            var list = new List<DialogLists>()
            {
                new DialogLists()
                {
                    Id = 0,
                    Text = "Atendimentos"
                },
                 new DialogLists()
                {
                    Id = 1,
                    Text = "Pré-atendimentos"
                },
                 new DialogLists()
                {
                    Id = 2,
                    Text = "Meu departamento"
                },
                 new DialogLists()
                {
                    Id = 3,
                    Text = "Meus agendamentos"
                }
            };

            return list;
        }
    }
}
