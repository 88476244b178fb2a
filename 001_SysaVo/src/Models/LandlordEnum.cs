/*
 * Two options: Anuncios is 0 and the default, Contratos is 1.
 */
namespace SysaVo.Models
{
    public enum LandlordEnum
    {
        Anuncios, Contratos
    }
}
