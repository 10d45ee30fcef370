// Stand-in for Mono.Android, AndroidX.AppCompat and Java.IO: only the members the app calls. The
// phone's system settings come from the Preferences the host was given (AutoTime, AutoTimeZone: 1
// unless 0; AndroidId; Rotation in degrees; BuildTags); Java.IO.File looks at this machine's files.
using System.Runtime.CompilerServices;
using Android.Content.Res;
using Microsoft.Maui.Storage;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    public class Application : Content.Context
    {
        public static Content.Context Context { get; protected set; } = new Content.Context();

        public virtual void OnCreate() { }
    }

    public class Activity : Content.Context
    {
        public Views.Window Window { get; } = new();

        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }

        /// <summary>What Android does when it starts the activity.</summary>
        internal void Launch(OS.Bundle state) => OnCreate(state);
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string WindowService = "window";
        public ContentResolver ContentResolver { get; } = new();

        /// <summary>
        /// Only the window service exists here, and any other name gives null, whereas Android
        /// returns the matching system service.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == WindowService ? new Views.WindowManager() : null;
    }

    public class ContentResolver : Java.Lang.Object { }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400,
        SmallestScreenSize = 0x800, Density = 0x1000,
    }

    public enum ScreenOrientation { Unspecified = -1, Portrait = 1, SensorPortrait = 7 }
}

namespace Android.Content.Res
{
    public class ColorStateList(Graphics.Color color) : Java.Lang.Object
    {
        public Graphics.Color DefaultColor { get; } = color;
        public static ColorStateList ValueOf(Graphics.Color color) => new(color);
    }
}

namespace Android.Graphics
{
    public readonly record struct Color(byte R, byte G, byte B, byte A)
    {
        public static Color Transparent => new(0, 0, 0, 0);

        /// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
        public static Color ParseColor(string text)
        {
            // Only hex digits are read, so a color name such as red, which Android accepts, throws
            // FormatException here.
            var v = Convert.ToUInt32(text.TrimStart('#'), 16);
            var a = text.Length == 9 ? (byte)(v >> 24) : (byte)255;
            return new((byte)(v >> 16), (byte)(v >> 8), (byte)v, a);
        }
    }
}

namespace Android.Icu.Text
{
    public class Transliterator : Java.Lang.Object { }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { UpsideDownCake = 34 }

    public static class Build
    {
        public static string Tags => Preferences.Get("BuildTags", "release-keys");

        public static class VERSION
        {
            /// <summary>
            /// Always API level 34 in this stub, whereas Android reports the device's own level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class System
        {
            public const string AutoTime = "AutoTime", AutoTimeZone = "AutoTimeZone";

            /// <summary>
            /// Reads the Preferences value, or 1 when unset, and ignores the resolver. Android
            /// reads the system setting and throws SettingNotFoundException when it is missing.
            /// </summary>
            public static int GetInt(Content.ContentResolver resolver, string name) => Preferences.Get(name, 1);
        }

        public static class Secure
        {
            public const string AndroidId = "AndroidId";

            /// <summary>
            /// Returns the Preferences value or a fixed default and ignores the resolver, whereas
            /// Android returns the device's own id.
            /// </summary>
            public static string GetString(Content.ContentResolver resolver, string name) =>
                Preferences.Get(name, "3f2a9c1e7b6d4e05");
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject { }

    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this IJavaObject instance) => (T)instance;

        private static readonly ConditionalWeakTable<object, ColorStateList> Tints = new();

        // On net10.0 a handler's PlatformView is a plain object: it gets the Android view's tint.
        extension(object view)
        {
            public ColorStateList BackgroundTintList
            {
                get => Tints.TryGetValue(view, out var tint) ? tint : null;
                set => Tints.AddOrUpdate(view, value);
            }
        }
    }
}

namespace Android.Views
{
    public enum SurfaceOrientation { Rotation0, Rotation90, Rotation180, Rotation270 }

    public interface IWindowManager : Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new();
    }

    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => (SurfaceOrientation)(Preferences.Get("Rotation", 0) / 90 % 4);
    }

    public class Window : Java.Lang.Object
    {
        public Graphics.Color StatusBarColor { get; private set; }
        public void SetStatusBarColor(Graphics.Color color) => StatusBarColor = color;
    }
}

namespace AndroidX.AppCompat.App
{
    public static class AppCompatDelegate
    {
        public const int ModeNightNo = 1;
        public static int DefaultNightMode { get; set; } = -1;
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject { }
}

namespace Java.IO
{
    public class File(string path) : Lang.Object
    {
        public bool Exists() => System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
    }
}
