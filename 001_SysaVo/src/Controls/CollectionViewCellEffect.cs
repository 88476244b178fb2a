using Xamarin.Forms;

namespace SysaVo.Controls
{
    /// <summary>
    /// Routes to the platform effect "SysaVo.CollectionViewCellEffect"; where no platform registers
    /// one, it does nothing.
    /// </summary>
    public class CollectionViewCellEffect : RoutingEffect
    {
        public CollectionViewCellEffect() : base("SysaVo.CollectionViewCellEffect")
        {
        }
    }
}
