/*
 * Four options numbered 0 to 3, Parcelas being the default.
 */
namespace SysaVo.Models
{
    public enum DialogMyPropertiesSalesItemEnum
    {
        Parcelas, Ocorrencias, Documentos, Acoes
    }
}
