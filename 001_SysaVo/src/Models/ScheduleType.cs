/*
 * Lists the two schedule scopes a user can pick, with string Ids "1" and "2"; GetList returns a
 * new list on each call.
 */
using System.Collections.Generic;

namespace SysaVo.Models
{
    public class ScheduleType
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public static List<ScheduleType> GetList()
        {
            return new List<ScheduleType>()
            {
                new ScheduleType()
                {
                    Id = "1",
                    Name = "Meu departamento",
                },
                new ScheduleType()
                {
                    Id = "2",
                    Name = "Minha agenda"
                }
            };
        }
    }
}
