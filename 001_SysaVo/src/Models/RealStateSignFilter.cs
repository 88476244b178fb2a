/*
 * Holds sign filter settings: status, type and authorization codes, each starting at 0 and each
 * with a label, plus start and end dates with NoStartDate and NoEndDate flags beside them.
 */
using System;

namespace SysaVo.Models
{
    public class RealStateSignFilter
    {
        public int Status { get; set; } = 0;
        public string StatusText { get; set; }
        public int Type { get; set; } = 0;
        public string TypeText { get; set; }
        public int Authorization { get; set; } = 0;
        public string AuthorizationText { get; set; }
        public DateTime StartDate { get; set; }
        public bool NoStartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool NoEndDate { get; set; }
    }
}
