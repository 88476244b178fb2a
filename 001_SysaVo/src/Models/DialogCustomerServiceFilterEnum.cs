/*
 * Two options: Fechadas is 0 and the default, Abertas is 1.
 */
namespace SysaVo.Models
{
    public enum DialogCustomerServiceFilterEnum
    {
        Fechadas, Abertas
    }
}
