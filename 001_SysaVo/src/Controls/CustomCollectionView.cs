/*
 * An empty CollectionView subclass; all its behavior comes unchanged from the Xamarin.Forms base
 * control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace SysaVo.Controls
{
    public class CustomCollectionView : CollectionView
    {

    }
}
