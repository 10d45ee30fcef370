/*
 * Builds the path for a punch photo named after its SyncGUID, in the BelsaTec folder or the
 * employee's folder, and creates the folder first. Also reads a stream fully into bytes.
 */
using System.IO;

namespace MiriRo.Helpers
{
    public static class CameraHelper
    {
        public static string GetPhotoFilePath(int employeeID, string syncGUID, bool isBelsaTec = false)
        {
            var fileName = syncGUID + ".jpg";

            var employeeFolder = isBelsaTec ? FilesHelper.BelsaTecFolder() : FilesHelper.GetEmployeeFolder(employeeID);

            FilesHelper.CheckFolder(employeeFolder);
            return Path.Combine(employeeFolder, fileName);
        }

        public static byte[] StreamToByte(Stream input)
        {
            // Copies in 16 KB chunks until Read returns 0, reading from the stream's current
            // position to its end.
            var buffer = new byte[16 * 1024];
            using var ms = new MemoryStream();
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, read);
            }

            return ms.ToArray();
        }
    }
}
