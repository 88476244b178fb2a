using Android.Content;
using Android.Graphics.Drawables;
using SysaVo.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Views;
using Android.Widget;

// Renderer para manter a cor de fundo do searchbar sempre como transparente
//  para que seja possível adicionar uma shape atrás do mesmo (nesse caso somos nós quem desenhamos o background shape e a cor anteriormente era branca)
//  E para substituir os ícones da searchBar
// Fazer com que nunca fique "cinza" após perder foco

[assembly: ExportRenderer(typeof(SearchBar), typeof(CustomSearchRenderer))]
namespace SysaVo.Droid.Controls
{
    /// <summary>
    /// Works on SearchView's internal views, which are found by their framework ids.
    /// </summary>
    class CustomSearchRenderer : SearchBarRenderer
    {
        public CustomSearchRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                SearchView searchView = (SearchView)Control;

                // FindViewById returns null if a platform lacks this id, and the call that follows
                // then throws.
                int plateId = searchView.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
                Android.Views.View plateView = searchView.FindViewById(plateId);
                plateView.SetBackgroundColor(Android.Graphics.Color.Transparent);

                int searchIconId = searchView.Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
                ImageView searchIcon = (ImageView)searchView.FindViewById(searchIconId);
                // Replaces the magnifier and close icons with the app's own drawables.
                searchIcon.SetImageResource(Resource.Drawable.search_icon);

                int closeIconId = searchView.Context.Resources.GetIdentifier("android:id/search_close_btn", null, null);
                ImageView closeIcon = (ImageView)searchView.FindViewById(closeIconId);
                closeIcon.SetImageResource(Resource.Drawable.close_icon);
            }
        }
    }
}
