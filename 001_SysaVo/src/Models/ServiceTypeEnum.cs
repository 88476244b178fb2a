/*
 * Three types numbered 0 to 2, Locacao being the default.
 */
namespace SysaVo.Models
{
    public enum ServiceTypeEnum
    {
        Locacao, Venda, Empreendimento
    }
}
