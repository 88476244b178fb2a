/*
 * Five items numbered 0 to 4, Atendimento being the default.
 */
namespace SysaVo.Models
{
    public enum RealtorMenuItemName
    {
        Atendimento, Clientes, Imoveis, Captacoes, Placas
    }
}
