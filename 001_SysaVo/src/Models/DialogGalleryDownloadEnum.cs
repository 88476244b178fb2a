/*
 * Two options: Selecionada is 0 and the default, Todas is 1.
 */
namespace SysaVo.Models
{
    public enum DialogGalleryDownloadEnum
    {
        Selecionada, Todas
    }
}
