// Stand-in for the CommunityToolkit.Maui package (not served here): only the members the app
// calls. Snackbars go to the Android stand-in's screen; the camera captures the picture file the
// host was given as the setting "CameraPicture".
using Android.App;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Primitives;
using System.Globalization;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged: unlike the toolkit's UseMauiCommunityToolkit, which
        /// registers its handlers and services, this registers nothing.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;

        public static MauiAppBuilder UseMauiCommunityToolkitCore(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<ICameraProvider, CameraProvider>();
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public class SnackbarOptions
    {
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
        public Color ActionButtonTextColor { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Microsoft.Maui.Font Font { get; set; }
    }

    public interface ICameraProvider
    {
        IReadOnlyList<CameraInfo> AvailableCameras { get; }
        ValueTask RefreshAvailableCameras(CancellationToken token);
    }

    public class CameraInfo
    {
        public CameraInfo(string name, CameraPosition position) { Name = name; Position = position; }
        public string Name { get; }
        public CameraPosition Position { get; }
    }

    class CameraProvider : ICameraProvider
    {
        public IReadOnlyList<CameraInfo> AvailableCameras { get; private set; } = [];

        public ValueTask RefreshAvailableCameras(CancellationToken token)
        {
            // Always the same two cameras, back and front, whatever the device has, where the
            // toolkit lists the device's own cameras.
            AvailableCameras = [new("back", CameraPosition.Rear), new("front", CameraPosition.Front)];
            return ValueTask.CompletedTask;
        }
    }

    public class MediaCapturedEventArgs(Stream media) : EventArgs
    {
        public Stream Media { get; } = media;
    }
}

namespace CommunityToolkit.Maui.Core.Primitives
{
    public enum CameraPosition { Unknown, Rear, Front }
}

namespace CommunityToolkit.Maui.Alerts
{
    public class Snackbar
    {
        public string Text { get; private init; }
        public Action Action { get; private init; }

        /// <summary>
        /// Only the message and action are kept; the button text, duration, colours and anchor are
        /// ignored, which the toolkit uses when it shows the snackbar.
        /// </summary>
        public static Snackbar Make(string message, Action action = null, string actionButtonText = "OK",
            TimeSpan? duration = null, SnackbarOptions visualOptions = null, IView anchor = null)
            => new() { Text = message, Action = action };

        public Task Show(CancellationToken token = default)
        {
            HostScreen.Print("snackbar", Text);
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Views
{
    public class CameraView : View
    {
        public CameraInfo SelectedCamera { get; set; }

        public event EventHandler<MediaCapturedEventArgs> MediaCaptured;

        /// <summary>The device's shot: the JPEG file named by the preference "CameraPicture".</summary>
        public Task CaptureImage(CancellationToken token)
        {
            var file = Preferences.Get("CameraPicture", "");
            HostScreen.Print("camera", $"{SelectedCamera?.Position} captures {file}");
            MediaCaptured?.Invoke(this, new MediaCapturedEventArgs(new MemoryStream(File.ReadAllBytes(file))));
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Converters
{
    public class IsStringNotNullOrWhiteSpaceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => !string.IsNullOrWhiteSpace(value as string);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}

// Namespaces the app's files import without using a member of them.
namespace CommunityToolkit.Maui.Storage { static class NamespaceHolder { } }
namespace CommunityToolkit.Maui.Helpers { static class NamespaceHolder { } }
namespace CommunityToolkit.Maui.Behaviors { static class NamespaceHolder { } }
