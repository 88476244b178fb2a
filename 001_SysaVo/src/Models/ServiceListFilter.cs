/*
 * Holds a client name and a date range for filtering service lists.
 */
using System;

namespace SysaVo.Models
{
    public class ServiceListFilter
    {
        public string ClientName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
