/*
 * Two options: Extrato is 0 and the default, NotaFiscal is 1.
 */
namespace SysaVo.Models
{
    public enum DialogInstallmentReportsEnum
    {
        Extrato, NotaFiscal
    }
}
