/*
 * Five options numbered 0 to 4, MenorValor being the default.
 */
namespace SysaVo.Models
{
    public enum DialogPropertiesOrderEnum
    {
        MenorValor, MaiorValor, MaisRecente, Exclusivos, Edificio
    }
}
