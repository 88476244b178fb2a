/*
 * Six uppercase states numbered 0 to 5, INDIFERENTE being the default.
 */
namespace SysaVo.Models
{
    public enum DialogCaptationEnum
    {
        INDIFERENTE,
        ANALISE,
        ANDAMENTO,
        RECUSADO,
        PUBLICADO,
        CANCELADO
    }
}
