// Stand-in for Android.Graphics (Bitmap, BitmapFactory, Matrix) and Android.Media.ExifInterface.
// The work is real: the bytes are decoded, turned, scaled and encoded by SkiaSharp (with its Linux
// native library); ExifInterface reads the orientation through SkiaSharp's codec.
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object, IDisposable
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        internal SKBitmap Pixels { get; private set; }
        internal Bitmap(SKBitmap pixels) => Pixels = pixels;

        public int Width => Pixels.Width;
        public int Height => Pixels.Height;

        public bool Compress(CompressFormat format, int quality, Stream stream) => Pixels.Encode(stream, format switch
        {
            CompressFormat.Png => SKEncodedImageFormat.Png,
            CompressFormat.Webp => SKEncodedImageFormat.Webp,
            _ => SKEncodedImageFormat.Jpeg,
        }, quality);

        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) =>
            Task.FromResult(Compress(format, quality, stream));

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new(src.Pixels.Resize(new SKImageInfo(dstWidth, dstHeight, src.Pixels.ColorType, src.Pixels.AlphaType),
                filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default));

        /// <summary>The given part of <paramref name="source"/>, drawn through <paramref name="m"/> into a
        /// bitmap just big enough for the result, as Android does.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var matrix = m?.Value ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height),
                source.Pixels.ColorType, source.Pixels.AlphaType);
            using var canvas = new SKCanvas(result);
            using var image = SKImage.FromBitmap(source.Pixels);
            canvas.Translate(-bounds.Left, -bounds.Top);
            canvas.Concat(in matrix);
            canvas.DrawImage(image, SKRect.Create(x, y, width, height), SKRect.Create(0, 0, width, height),
                filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default);
            return new(result);
        }

        public void Recycle() => Dispose();

        public void Dispose()
        {
            Pixels?.Dispose();
            Pixels = null;
        }
    }

    public static class BitmapFactory
    {
        /// <summary>The decoded picture, or null when the bytes are no image.</summary>
        public static Bitmap DecodeStream(Stream stream) =>
            SKBitmap.Decode(ReadAll(stream)) is { } pixels ? new Bitmap(pixels) : null;

        public static Task<Bitmap> DecodeStreamAsync(Stream stream) => Task.FromResult(DecodeStream(stream));

        internal static byte[] ReadAll(Stream stream)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value { get; private set; } = SKMatrix.Identity;

        public bool PostRotate(float degrees)
        {
            Value = SKMatrix.Concat(SKMatrix.CreateRotationDegrees(degrees), Value);
            return true;
        }
    }
}

namespace Android.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        private readonly int? orientation;

        /// <summary>Reads the picture's EXIF orientation (1..8) from the rest of the stream.</summary>
        public ExifInterface(Stream stream)
        {
            using var codec = SkiaSharp.SKCodec.Create(new SkiaSharp.SKMemoryStream(Graphics.BitmapFactory.ReadAll(stream)));
            orientation = codec == null ? null : (int)codec.EncodedOrigin;
        }

        public int GetAttributeInt(string tag, int defaultValue) =>
            tag == TagOrientation && orientation is { } value ? value : defaultValue;
    }
}
