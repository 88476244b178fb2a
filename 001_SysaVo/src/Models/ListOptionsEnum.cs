/*
 * Four options numbered 0 to 3, Condominium being the default.
 */
namespace SysaVo.Models
{
    public enum ListOptionsEnum
    {
        Condominium, Type, Neighbourhood, City
    }
}
