/*
 * Offers three schedule colors, each pairing a display label with a color code.
 */
using System.Collections.Generic;

namespace SysaVo.Models
{
    public class ScheduleColor
    {
        public string Hex { get; set; }
        public string Color { get; set; }

        public static List<ScheduleColor> GetList()
        {
            return new List<ScheduleColor>()
            {
                new ScheduleColor()
                {
                    // Hex values have six hex digits and no leading '#'. GetList builds a new list
                    // on every call, so callers may change the result freely.
                    Hex = "3a87ad",
                    Color = "Azul"
                },
                new ScheduleColor()
                {
                    Hex = "a0c435",
                    Color = "Verde"
                },
                new ScheduleColor()
                {
                    Hex = "d80102",
                    Color = "Vermelho"
                },
            };
        }
    }
}
