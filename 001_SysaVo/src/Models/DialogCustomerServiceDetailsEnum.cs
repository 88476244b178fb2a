/*
 * Three options numbered 0 to 2, with Corretores as the default.
 */
namespace SysaVo.Models
{
    public enum DialogCustomerServiceDetailsEnum
    {
        Corretores, DadosDaOrdem, FinalizarOrdem
    }
}
