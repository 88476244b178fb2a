/*
 * Seven options numbered 0 to 6, Captadores being the default.
 */
namespace SysaVo.Models
{
    public enum DialogPropertyOptionsEnum
    {
        Captadores, Proprietarios, Chaves, FollowUp, Historico, RegistrarVisita, RegistrarProposta
    }
}
