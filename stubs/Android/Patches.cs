// Stand-in for two methods of the Android builds of Microsoft.Maui.Essentials and
// Microsoft.Maui.Graphics that their plain net10.0 builds cannot do (they throw): opening a picked
// FileResult (FileBase.PlatformOpenReadAsync) and encoding a PlatformImage to another format
// (PlatformImage.Save/SaveAsync, done by SkiaSharp). Phone puts them in through Lib.Harmony at start.
using System.Reflection;
using HarmonyLib;
using Microsoft.Maui.Graphics.Platform;
using SkiaSharp;

namespace Android.App;

internal static class PlatformPatches
{
    private static readonly Lazy<bool> Done = new(() =>
    {
        var harmony = new Harmony("Android.Phone");
        harmony.Patch(typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic),
            prefix: new HarmonyMethod(typeof(PlatformPatches), nameof(OpenRead)));
        foreach (var name in new[] { nameof(Save), nameof(SaveAsync) })
            harmony.Patch(typeof(PlatformImage).GetMethod(name), prefix: new HarmonyMethod(typeof(PlatformPatches), name));
        return true;
    });

    public static void Install() => _ = Done.Value;

    private static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    private static bool Save(PlatformImage __instance, Stream stream, ImageFormat format, float quality)
    {
        using var pixels = SKBitmap.Decode(__instance.Bytes);
        pixels.Encode(stream, format == ImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, (int)(quality * 100));
        return false;
    }

    private static bool SaveAsync(PlatformImage __instance, Stream stream, ImageFormat format, float quality, ref Task __result)
    {
        __result = Task.FromResult(Save(__instance, stream, format, quality));
        return false;
    }
}
