/*
 * Two options: Alugar is 0 and the default, Comprar is 1.
 */
namespace SysaVo.Models
{
    public enum TenantSellEnum
    {
        Alugar, Comprar
    }
}
