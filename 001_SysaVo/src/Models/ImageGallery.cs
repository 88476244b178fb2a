/*
 * Holds one gallery image's address and caption, plus a flag for showing the caption, all as
 * change-notifying properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SysaVo.Models
{
    public partial class ImageGallery : BaseModel
    {
        [ObservableProperty]
        private string url;

        [ObservableProperty]
        private string description;

        [ObservableProperty]
        private bool showDescription;
    }
}
