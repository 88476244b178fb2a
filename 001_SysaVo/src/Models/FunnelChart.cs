namespace SysaVo.Models
{
    /// <summary>
    /// Plain holder for one funnel chart entry: identity, name, colour, two integer counts.
    /// </summary>
    public class FunnelChart
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public int Total { get; set; }
        public int TotalRange { get; set; }
    }
}
