// Stand-in for FormsAppCompatActivity of Xamarin.Forms.Platform.Android (the real library can't be had
// here): LoadApplication makes the app current, shows its MainPage and starts it; the activity's
// lifecycle sends sleep and resume; the back key goes to the page first.
using System.ComponentModel;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool sleeping;

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new System.ArgumentNullException(nameof(application));
            Application.Current = application;
            application.PropertyChanged += OnApplicationPropertyChanged;
            ShowPage(application.MainPage);
            application.SendStart();
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
                ShowPage(application.MainPage);
        }

        static void ShowPage(Page page)
        {
            if (page != null)
                ((IVisualElementController)page).IsPlatformEnabled = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (sleeping && application != null)
            {
                sleeping = false;
                application.SendResume();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (application != null && !sleeping)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        protected override void OnDestroy()
        {
            if (application != null)
                application.PropertyChanged -= OnApplicationPropertyChanged;
            base.OnDestroy();
        }

        /// <summary>The page handles the back key first; if it doesn't, the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }
    }
}
