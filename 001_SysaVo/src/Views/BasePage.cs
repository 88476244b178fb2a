/*
 * A base page that broadcasts device orientation changes and returns to the first tab when it
 * receives an advertisement message. While the page is visible, one of two display-change handlers
 * is attached, chosen by the static orientation string. Each handler stores the resulting flag on
 * ClassAppPRO and sends a "portrait" or "landscape" message. The constructor subscribes to
 * "MyAdvertisementPop".
 */
using SysaVo.Class;
using SysaVo.Views.Home;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.Views
{
    public class BasePage : ContentPage
    {
        /// <summary>
        /// OnAppearing reads this value: "portrait" or null selects the direct handler, and any
        /// other value selects the inverting one.
        /// </summary>
        public static string? isPortraitOrLandscapeOrientation { get; set; }

        public BasePage()
        {
            try
            {
                // Every instance registers itself, including each derived page, and the message
                // carries a ClassAppPRO sender with no payload.
                MessagingCenter.Subscribe<ClassApp.ClassAppPRO>(this, "MyAdvertisementPop", (senders) =>
                {
                    AdvertisementPop();
                });
            }
            catch { }
        }

        #region Rotating Screen

        protected async override void OnAppearing()
        {
            try
            {
                if (isPortraitOrLandscapeOrientation != null)
                {
                    if (isPortraitOrLandscapeOrientation == "portrait")
                    {
                        // Removing before adding stops repeated appearances from attaching the
                        // handler twice, which would send every message twice.
                        DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
                        DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
                    }
                    else
                    {
                        DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChangedLandscape;
                        DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChangedLandscape;
                    }
                }
                else
                {
                    DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
                    DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
                }
            }
            catch { }
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Both handlers are removed because the page does not track which one was
                // attached, and removing a handler that was never added has no effect.
                DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
                DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChangedLandscape;
            }
            catch { }
            base.OnDisappearing();
        }

        protected void DeviceDisplay_MainDisplayInfoChanged(object? sender, DisplayInfoChangedEventArgs e)
        {
            try
            {
                var isPortrait = e.DisplayInfo.Orientation == DisplayOrientation.Portrait;
                IsVisibleLandscape(isPortrait);
            }
            catch { }
        }

        protected void DeviceDisplay_MainDisplayInfoChangedLandscape(object? sender, DisplayInfoChangedEventArgs e)
        {
            try
            {
                var isPortrait = e.DisplayInfo.Orientation == DisplayOrientation.Portrait;
                // This handler inverts the flag: when the string is, for example, "landscape" and
                // the device turns to portrait, it passes false and so sends "landscape".
                IsVisibleLandscape(!isPortrait);
            }
            catch { }
        }

        private void IsVisibleLandscape(bool isPortrait)
        {
            try
            {
                // The flag is stored before sending, so subscribers that read the static flag see
                // the new value.
                ClassApp.ClassAppPRO.isPortraitOrLanscape = isPortrait;

                if (isPortrait)
                {
                    MessagingCenter.Send(new ClassApp.ClassAppPRO(), "portrait");
                }
                else
                {
                    MessagingCenter.Send(new ClassApp.ClassAppPRO(), "landscape");
                }
            }
            catch { }
        }

        protected void AdvertisementPop()
        {
            try
            {
                // If a cast fails or a page is null, for example when the main page is not a
                // MainPage, the exception is caught and nothing is popped.
                var main = (MainPage)Xamarin.Forms.Application.Current.MainPage;
                var tabs = (Xamarin.Forms.TabbedPage)main?.Detail;
                tabs.CurrentPage = tabs.Children[0];
                // This pops the navigation stack back to its root and is not awaited.
                Navigation.PopToRootAsync();
            }
            catch { }
        }

        #endregion
    }
}
