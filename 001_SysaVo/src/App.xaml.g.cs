namespace SysaVo {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class App : Xamarin.Forms.Application {
        public static int ScreenHeight { get; set; }

        public static int ScreenWidth { get; set; }

        public App() {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY");

            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("pt-BR");
            this.InitializeComponent();

            WhiteLabelingConfig.Instance.Init();

            // MainActivity builds a new App each time it is created: the pages of the one before
            // receive no more messages, and one alert subscription stands.
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Reset();
            MainPage = new AppShell();

            Xamarin.Forms.MessagingCenter.Unsubscribe<string, string>("Application", "alert");
            Xamarin.Forms.MessagingCenter.Subscribe<string, string>("Application", "alert", async (sender, arg) => {
                await MainPage.DisplayAlert("", arg, "Ok");
            });
        }

        protected override void OnStart() {
            CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Send(CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, new SysaVo.Messages.AppStateMessage(SysaVo.Messages.AppStateEnum.Start));
        }
        protected override void OnSleep() {
            CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Send(CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, new SysaVo.Messages.AppStateMessage(SysaVo.Messages.AppStateEnum.Sleep));
        }
        protected override void OnResume() {
            CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Send(CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, new SysaVo.Messages.AppStateMessage(SysaVo.Messages.AppStateEnum.Resume));
        }
    }
}
