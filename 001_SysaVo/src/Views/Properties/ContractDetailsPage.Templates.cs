using Xamarin.Forms;

namespace SysaVo.Views.Properties
{
    /// <summary>
    /// The named elements and the template loaders the code-built page uses: a gallery photo and a
    /// feature category, both built by the page's own template methods.
    /// </summary>
    public partial class ContractDetailsPage
    {
        private ContractDetailsPage BaseView;
        private IndicatorView IndicatorViewPropDetails;
        private StackLayout StackShadow;
        private ImageButton ArrowBack;

        private sealed class GalleryItemTemplate
        {
            internal object[] parentValues;
            internal ContractDetailsPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateGalleryImageTemplate().CreateContent();
            }
        }

        private sealed class ItemsListTemplate
        {
            internal object[] parentValues;
            internal ContractDetailsPage root;

            internal object LoadDataTemplate()
            {
                return root.CreateCategoryTemplate().CreateContent();
            }
        }
    }
}
