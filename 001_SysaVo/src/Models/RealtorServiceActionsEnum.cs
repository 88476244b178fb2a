/*
 * Nine actions numbered 0 to 8, with LigarParaCliente as the default value.
 */
namespace SysaVo.Models
{
    public enum RealtorServiceActionsEnum
    {
        LigarParaCliente, BuscarImoveis, AgendarProximaAcao, DadosDoCliente,
        RespostasPadroes, Notas, Corretores, DadosDaOrdem, FinalizarOrdem
    }
}
