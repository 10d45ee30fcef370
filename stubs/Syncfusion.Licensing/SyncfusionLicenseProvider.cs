// Stand-in for Syncfusion.Licensing (not served here): keeps the key the app registers; it makes
// and checks no key.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    public static string RegisteredKey { get; private set; }

    public static void RegisterLicense(string licenseKey) => RegisteredKey = licenseKey;
}
