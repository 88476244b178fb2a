/*
 * Two options: Boleto is 0 and the default, PixCopiaECola is 1.
 */
namespace SysaVo.Models
{
    public enum DialogBankSlipPixEnum
    {
        Boleto, PixCopiaECola
    }
}
