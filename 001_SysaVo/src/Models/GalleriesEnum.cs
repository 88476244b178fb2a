/*
 * Three options numbered 0 to 2, Fotos being the default.
 */
namespace SysaVo.Models
{
    public enum GalleriesEnum
    {
        Fotos, Video, Video360
    }
}
