/*
 * Three options numbered 0 to 2, PrestacaoDeContas being the default.
 */
namespace SysaVo.Models
{
    public enum DialogMyPropertiesReportsEnum
    {
        PrestacaoDeContas, ExtratoCC, InformeRendimentos
    }
}
