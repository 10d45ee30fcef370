/*
 * Manages image files on the device. Picked files are copied as they are, or re-encoded as JPEG,
 * into the cache directory. Attendance photos live in one subfolder per employee under an
 * "attendances" folder in app data, and a photo named by sync GUID can be moved into an employee
 * folder from a "belsatec" folder. Each folder getter creates its folder through CheckFolder, so
 * callers can combine paths without checking that the folder exists. RotateResizeAsync decodes a
 * stream, fits the image into 600x800, rotates landscape images by 90 degrees, and returns a
 * rewound JPEG memory stream.
 */
using Bitmap = Android.Graphics.Bitmap;
using BitmapFactory = Android.Graphics.BitmapFactory;
using Matrix = Android.Graphics.Matrix;
using Path = System.IO.Path;
using ExifInterface = Android.Media.ExifInterface;

namespace MiriRo.Helpers;

public static class FilesHelper
{
    /// <summary>
    /// Extensions are upper-case and have no leading dot, so comparing a file's extension with them
    /// needs a case-insensitive match and the dot removed.
    /// </summary>
    public static string[] FilesFormat =  { "JPG", "JPEG", "PNG", "PDF" };

    /// <summary>
    /// Lists only the immediate subfolders, which GetEmployeeFolder creates one per employee ID.
    /// The root folder is created first if it is missing.
    /// </summary>
    public static IEnumerable<string> AttendanceFolders()
    {
        return Directory.EnumerateDirectories(AttendanceFolder());
    }

    /// <summary>
    /// The output keeps the source file name with a .jpg extension in the cache directory, so
    /// "IMG_01.heic" becomes "&lt;cache&gt;/IMG_01.jpg". File.Create truncates, so two picks with
    /// the same base name overwrite each other.
    /// </summary>
    public static async Task<string> ConvertToJpegAsync(FileResult fileResult)
    {
        ArgumentNullException.ThrowIfNull(fileResult);

        var outputFileName = Path.ChangeExtension(fileResult.FileName, ".jpg");
        var jpegPath = Path.Combine(FileSystem.CacheDirectory, outputFileName);

        await using (var inputStream = await fileResult.OpenReadAsync())
        {
            // The picked file is buffered in memory because reading EXIF and decoding both need to
            // rewind to position 0.
            var memoryStream = new MemoryStream();

            // Copiar stream
            await inputStream.CopyToAsync(memoryStream);
            // CopyToAsync leaves the position at the end, so without this rewind the decoder would
            // see no data.
            memoryStream.Position = 0;

            // Decodificar com rotação correta
            var bitmap = LoadBitmapWithCorrectOrientation(memoryStream);
            // Comprimir imagem
            await using (var outputStream = File.Create(jpegPath))
            {
                // Quality is 80 of 100. The return sits inside both using blocks, so the output
                // file is closed before the path reaches the caller.
                await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 80, outputStream);
                return jpegPath;
            }
        }
    }

    /// <summary>
    /// Reads the EXIF orientation, then decodes and draws the rotation into a new bitmap, so the
    /// saved JPEG shows upright without needing metadata. Any exception, including the throw for an
    /// undecodable image, falls back to a plain decode, which can return null.
    /// </summary>
    private static Bitmap LoadBitmapWithCorrectOrientation(Stream stream)
    {
        try
        {
            // Ler metadados EXIF
            var exif = new ExifInterface(stream);
            // Value 1, normal orientation, is used when the tag is absent.
            var orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 1);

            // ExifInterface has read from the stream, so without this rewind DecodeStream would
            // start mid-file.
            stream.Position = 0; // Resetar posição do stream

            var bitmap = BitmapFactory.DecodeStream(stream);
            if (bitmap == null)
                throw new ApplicationException("Erro ao decodificar imagem original");

            var matrix = new Matrix();
            // Only EXIF values 3, 6 and 8 add a rotation. Value 1, the mirrored values and any
            // other value leave the identity matrix.
            switch (orientation)
            {
                case 6: // Rotação 90° horário
                    matrix.PostRotate(90);
                    break;
                case 3: // Rotação 180°
                    matrix.PostRotate(180);
                    break;
                case 8: // Rotação 270° horário
                    matrix.PostRotate(270);
                    break;
                    // Outros casos não necessitam rotação
            }

            // Filtering is on to smooth the rotated pixels. For 90 and 270 degrees the result's
            // width and height are swapped.
            return Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
        }
        catch
        {
            // Fallback para decodificação básica se EXIF falhar
            stream.Position = 0;
            return BitmapFactory.DecodeStream(stream);
        }
    }

    /// <summary>
    /// Copies the picked file byte for byte into the cache under its own name and returns that
    /// path. An earlier cache file with the same name is replaced.
    /// </summary>
    public static async Task<string> CopyToSafePathAsync(FileResult file)
    {
        ArgumentNullException.ThrowIfNull(file);

        var targetPath = Path.Combine(FileSystem.CacheDirectory, file.FileName);

        using var stream = await file.OpenReadAsync();
        // Create truncates, so a shorter file over an existing longer one keeps no old bytes.
        using var newFile = File.Create(targetPath);
        await stream.CopyToAsync(newFile);
        return targetPath;
    }

    public static string AttendanceFolder()
    {
        // Every call checks for the folder and creates it if needed, so each path returned by
        // these getters exists on disk.
        var result = Path.Combine(FileSystem.AppDataDirectory, "attendances");
        CheckFolder(result);
        return result;
    }

    public static string GetEmployeeFolder(int employeeID)
    {
        // The folder is named after the numeric ID, so employee 42 maps to ".../attendances/42".
        var folder = Path.Combine(AttendanceFolder(), employeeID.ToString());
        CheckFolder(folder);
        return folder;
    }

    public static string BelsaTecFolder()
    {
        var result = Path.Combine(FileSystem.AppDataDirectory, "belsatec");
        CheckFolder(result);
        return result;
    }

    /// <summary>
    /// The string overload ignores missing files, so deleting the same file twice does nothing the
    /// second time.
    /// </summary>
    public static void DeleteFile(int employeeID, string fileName)
    {
        DeleteFile(Path.Combine(GetEmployeeFolder(employeeID), fileName));
    }

    public static void DeleteFile(string filePath)
    {
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    public static void CheckFolder(string folder)
    {
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
    }

    /// <summary>
    /// Looks for "&lt;syncGuid&gt;.jpg" in the belsatec folder and does nothing if it is absent.
    /// File.Move throws if a file with that name already exists in the employee folder.
    /// </summary>
    public static void MoveBelsaTec(int employeeID, string syncGuid)
    {
        var fileName = syncGuid + ".jpg";
        var fileNamePath = Path.Combine(BelsaTecFolder(), fileName);
        var newFileNamePath = Path.Combine(GetEmployeeFolder(employeeID), fileName);

        if (File.Exists(fileNamePath))
        {
            File.Move(fileNamePath, newFileNamePath);
        }
    }

    /// <summary>
    /// Sums the .jpg files in the employee subfolders only. Files placed directly in the
    /// attendances root are not counted.
    /// </summary>
    public static int CountPhotosUnsync()
    {
        var count = 0;

        foreach (var folder in AttendanceFolders())
        {
            count += GetImages(folder).Count();
        }

        return count;
    }

    public static IEnumerable<string> GetImages(string folder)
    {
        return Directory.EnumerateFiles(folder, "*.jpg");
    }

    /// <summary>
    /// Opens the file read-only. The file must exist, and the caller owns the stream and must
    /// dispose it.
    /// </summary>
    public static Stream GetImageStream(string filePath)
    {
        return new FileStream(filePath, FileMode.Open, FileAccess.Read);
    }

    public static bool FileExists(string filePath)
    {
        return File.Exists(filePath);
    }

    /// <summary>
    /// The input stream is not rewound, so it must be positioned at the start of the image. The
    /// caller owns the returned memory stream.
    /// </summary>
    public static async Task<Stream> RotateResizeAsync(Stream imageStream)
    {
        var decode = await BitmapFactory.DecodeStreamAsync(imageStream);

        if (decode is null)
            throw new InvalidOperationException("Bitmap is null");

        // Only an image that is strictly taller than wide counts as portrait, so a square image
        // takes the rotate branch.
        bool retrato = decode.Height > decode.Width;

        float maxSizeDesired = 800;
        // Fits the image inside 600 wide by 800 high and keeps its aspect ratio. Smaller images
        // are enlarged. Example: 3000x4000 gives min(0.2, 0.2) = 0.2 and 600x800; 4000x3000 gives
        // min(0.15, 0.267) = 0.15 and 600x450.
        float scale = Math.Min(600f / decode.Width, maxSizeDesired / decode.Height);
        // The cast truncates, so a side can come out one pixel short of the exact product.
        int newWidth = (int)(decode.Width * scale);
        int newHeight = (int)(decode.Height * scale);

        // Resize image
        var resizedBitmap = Bitmap.CreateScaledBitmap(decode, newWidth, newHeight, true);

        // Portrait images are only re-encoded, at quality 100, with no rotation.
        if (retrato)
        {
            var rotatedStream = new MemoryStream();
            await resizedBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, rotatedStream);
            rotatedStream.Seek(0, SeekOrigin.Begin);

            return rotatedStream;
        }
        else
        {
            // Rotate image
            var matrix = new Matrix();

            // Landscape images turn by 90 degrees clockwise when DeviceHelper.IsUpSideDown reports
            // true, and counterclockwise otherwise. A 600x450 image becomes 450x600.
            if (DeviceHelper.IsUpSideDown())
            {
                matrix.PostRotate(90);
            }
            else
            {
                matrix.PostRotate(-90);
            }
            var rotatedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, true);

            // Save rotated image
            var stream = new MemoryStream();
            await rotatedBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 100, stream);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
    }
}
