/*
 * Three options numbered 0 to 2, Home being the default.
 */
namespace SysaVo.Models
{
    public enum PropertiesFilterTypeEnum
    {
        Home, Realtor, OrderData
    }
}
