using Xamarin.Forms;

namespace SysaVo.Views.Properties
{
    /// <summary>
    /// The group headers of both lists (the condominium's name) and the selectable contract row.
    /// </summary>
    public partial class MyPropertiesPage
    {
        private object LoadPropertyGroupHeader()
        {
            var title = new Label
            {
                FontFamily = "WorkSans-Bold",
                Margin = new Thickness(0, 8, 0, 0),
                TextTransform = TextTransform.Uppercase
            };
            title.SetBinding(Label.TextProperty, "Title");
            return title;
        }

        private object LoadSelectablePropertyGroupHeader()
        {
            return LoadPropertyGroupHeader();
        }

        private object LoadSelectablePropertyItem()
        {
            return LoadDataTemplate().CreateContent();
        }
    }
}
