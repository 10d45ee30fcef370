// Stand-in for the Android implementations of MAUI Essentials (Microsoft.Maui.Essentials'
// Android build) and of Controls' font named sizes, which plain net10.0 lacks; Phone installs them through each class's internal
// SetDefault/SetCurrent. What a device would sense comes from the Preferences the host was given:
// GPS=lat,lon[,accuracy], GPSMock=true, Address=street|number|district|city|state|postal code|
// country|country code, Internet=off, CameraPicture=<jpeg> (camera), PickFile=<file> (file and
// photo pickers), Rotation=<degrees>, AppVersion.
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;

namespace Android.App;

/// <summary>SharedPreferences: every value kept as invariant text in one JSON file, read back as the
/// type asked for (so a setting given as text on the command line reads as bool or int).</summary>
internal sealed class PhonePreferences : IPreferences
{
    private readonly string file;
    private readonly Dictionary<string, Dictionary<string, string>> stores;

    public PhonePreferences(string file)
    {
        this.file = file;
        stores = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file)) : new();
    }

    private Dictionary<string, string> Store(string sharedName)
    {
        var name = sharedName ?? "";
        return stores.TryGetValue(name, out var store) ? store : stores[name] = new();
    }

    private void Change(string sharedName, Action<Dictionary<string, string>> change)
    {
        lock (stores)
        {
            change(Store(sharedName));
            File.WriteAllText(file, JsonSerializer.Serialize(stores));
        }
    }

    public bool ContainsKey(string key, string sharedName) { lock (stores) return Store(sharedName).ContainsKey(key); }
    public void Remove(string key, string sharedName) => Change(sharedName, s => s.Remove(key));
    public void Clear(string sharedName) => Change(sharedName, s => s.Clear());

    public void Set<T>(string key, T value, string sharedName) => Change(sharedName, s =>
    {
        if (value is null) s.Remove(key);
        else s[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
    });

    public T Get<T>(string key, T defaultValue, string sharedName)
    {
        lock (stores)
        {
            if (!Store(sharedName).TryGetValue(key, out var text)) return defaultValue;
            try { return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture); }
            catch (Exception) { return defaultValue; }
        }
    }
}

internal sealed class PhoneFileSystem(string dataDir) : IFileSystem
{
    public string AppDataDirectory => Folder("files");
    public string CacheDirectory => Folder("cache");
    private string Folder(string name) => Directory.CreateDirectory(Path.Combine(dataDir, name)).FullName;

    // The app package's files: those beside the app's assemblies.
    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

internal sealed class PhoneDeviceInfo : IDeviceInfo
{
    /// <summary>
    /// These are fixed values in this stub, whereas MAUI reports the device's own model, maker,
    /// name and Android version.
    /// </summary>
    public string Model => "Pixel 7";
    public string Manufacturer => "Google";
    public string Name => "Pixel 7";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Physical;
}

internal sealed class PhoneAppInfo : IAppInfo
{
    public string PackageName => "com.miriro.app";
    public string Name => "MiriRo";
    public string VersionString => Preferences.Get("AppVersion", "1.0.0");
    public Version Version => Version.Parse(VersionString);
    public string BuildString => "1";
    /// <summary>
    /// Only prints a line, whereas MAUI opens the app's page in the system settings.
    /// </summary>
    public void ShowSettingsUI() => HostScreen.Print("settings", "app settings opened");
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

internal sealed class PhoneConnectivity : IConnectivity
{
    private static bool Online => !Preferences.Get("Internet", "on").Equals("off", StringComparison.OrdinalIgnoreCase);
    public IEnumerable<ConnectionProfile> ConnectionProfiles => Online ? [ConnectionProfile.WiFi] : [];
    public NetworkAccess NetworkAccess => Online ? NetworkAccess.Internet : NetworkAccess.None;
    /// <summary>
    /// Handlers are dropped, so this event is never raised here, unlike MAUI, which raises it when
    /// the network changes.
    /// </summary>
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
}

internal sealed class PhoneGeolocation : IGeolocation
{
    /// <summary>The fix from the setting GPS; without it location is off.</summary>
    private static Task<Location> Sense()
    {
        var p = Preferences.Get("GPS", "").Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
        return p.Length < 2 ? Task.FromException<Location>(new FeatureNotEnabledException("Location is off (no GPS setting)."))
            : Task.FromResult(new Location(p[0], p[1], DateTimeOffset.Now)
            { Accuracy = p.Length > 2 ? p[2] : 10, IsFromMockProvider = Preferences.Get("GPSMock", false) });
    }

    public Task<Location> GetLastKnownLocationAsync() => Sense();
    public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Sense();
    public bool IsListeningForeground => false;
    public bool IsEnabled => Preferences.ContainsKey("GPS");
    /// <summary>
    /// Never starts listening: it reports false and LocationChanged is never raised, whereas MAUI
    /// starts foreground location updates.
    /// </summary>
    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);
    public void StopListeningForeground() { }
    public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }
    public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }
}

internal sealed class PhoneGeocoding : IGeocoding
{
    /// <summary>The address from the setting Address (| between parts); none without it.</summary>
    public Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
    {
        var p = Preferences.Get("Address", "").Split('|');
        if (p.Length < 8) return Task.FromResult(Enumerable.Empty<Placemark>());
        return Task.FromResult<IEnumerable<Placemark>>([new Placemark
        {
            Location = new Location(latitude, longitude), Thoroughfare = p[0], SubThoroughfare = p[1],
            SubLocality = p[2], SubAdminArea = p[3], Locality = p[3], AdminArea = p[4], PostalCode = p[5],
            CountryName = p[6], CountryCode = p[7], FeatureName = p[0],
        }]);
    }

    /// <summary>
    /// Always empty here, whereas MAUI looks the address up through the platform geocoder.
    /// </summary>
    public Task<IEnumerable<Location>> GetLocationsAsync(string address) => Task.FromResult(Enumerable.Empty<Location>());
}

/// <summary>The camera shoots the file named by CameraPicture; the user picks the file named by
/// PickFile; without the setting the user cancels (null).</summary>
internal sealed class PhonePicker : IMediaPicker, IFilePicker
{
    private static Task<FileResult> File(string setting = "PickFile") =>
        Task.FromResult(Preferences.Get(setting, "") is { Length: > 0 } path ? new FileResult(path) : null);

    private static async Task<List<FileResult>> Files() => await File() is { } file ? [file] : [];

    public bool IsCaptureSupported => true;
    public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options) => File("CameraPicture");
    /// <summary>
    /// Always null, as if the user cancelled, whereas MAUI opens the camera to record video.
    /// </summary>
    public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options) => Task.FromResult<FileResult>(null);
    public Task<FileResult> PickPhotoAsync(MediaPickerOptions options) => File();
    public Task<FileResult> PickVideoAsync(MediaPickerOptions options) => File();
    public Task<FileResult> PickAsync(PickOptions options) => File();
    public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options) => Files();
    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options) => Files();
    public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options) => await Files();
}

internal sealed class PhoneDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }

    public DisplayInfo MainDisplayInfo => new(1080, 2400, 2.625, DisplayOrientation.Portrait,
        (DisplayRotation)(Preferences.Get("Rotation", 0) / 90 % 4 + 1));

    /// <summary>
    /// Never raised in this stub, whereas MAUI raises it when the display's size, density or
    /// rotation changes.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

/// <summary>Android's named font sizes (sp), for Device.GetNamedSize.</summary>
internal sealed class PhoneFontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
        NamedSize.Body or NamedSize.Subtitle => 16, NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24,
        _ => targetElementType == typeof(Label) || targetElementType == typeof(Button) ? 14 : 18,
    };
}
