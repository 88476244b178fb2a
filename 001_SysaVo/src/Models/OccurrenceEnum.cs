/*
 * Three options numbered 0 to 2, Abertas being the default.
 */
namespace SysaVo.Models
{
    public enum OccurrenceEnum
    {
        Abertas, Finalizadas, Todas
    }
}
