/*
 * Two options: Corretores is 0 and the default, DadosDoCliente is 1.
 */
namespace SysaVo.Models
{
    public enum DialogLeadsDetailsActionsEnum
    {
        Corretores, DadosDoCliente
    }
}
