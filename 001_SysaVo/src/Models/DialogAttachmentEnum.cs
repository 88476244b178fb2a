/*
 * Three options numbered 0 to 2, with Camera as the default.
 */
namespace SysaVo.Models
{
    public enum DialogAttachmentEnum
    {
        Camera, Galeria, Documentos
    }
}
