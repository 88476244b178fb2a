// Stand-in for Syncfusion.Licensing (the real library can't be had here).
// Only what the app calls: App registers its key at start.

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        // The key is kept as given. Nothing here checks it or reports the app as licensed.
#pragma warning disable CS0414
        private static string licenseKey;
#pragma warning restore CS0414

        public static void RegisterLicense(string licenseKey)
        {
            SyncfusionLicenseProvider.licenseKey = licenseKey;
        }
    }
}
