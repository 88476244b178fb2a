/*
 * Pairs a numeric Id with display text and has no behavior.
 */
namespace SysaVo.Models
{
    public class RealStateSign
    {
        public int Id { get; set; }
        public string Text { get; set; }
    }
}
