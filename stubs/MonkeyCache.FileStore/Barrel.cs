// Stand-in for MonkeyCache.FileStore (not served here): an expiring cache kept as one JSON file
// per key (with its expiry) in a folder named after ApplicationId under the app data folder.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MonkeyCache.FileStore;

public class Barrel
{
    static readonly JsonSerializerOptions Json = new() { ReferenceHandler = ReferenceHandler.IgnoreCycles };
    static Barrel current;

    public static string ApplicationId { get; set; } = "";

    public static Barrel Current => current ??= new Barrel();

    record Entry(DateTime ExpiresUtc, JsonElement Data);

    static string Folder
    {
        get
        {
            var folder = Path.Combine(FileSystem.AppDataDirectory, ApplicationId, "MonkeyCacheFS");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    static string FileOf(string key) => Path.Combine(Folder, Convert.ToHexString(System.Text.Encoding.UTF8.GetBytes(key)));

    static Entry Read(string key)
    {
        var file = FileOf(key);
        return File.Exists(file) ? JsonSerializer.Deserialize<Entry>(File.ReadAllText(file), Json) : null;
    }

    /// <summary>
    /// No eTag or serializer options can be passed, unlike the library's Add; every entry is
    /// written with the fixed options above.
    /// </summary>
    public void Add<T>(string key, T data, TimeSpan expireIn)
    {
        var entry = new Entry(DateTime.UtcNow.Add(expireIn), JsonSerializer.SerializeToElement(data, Json));
        File.WriteAllText(FileOf(key), JsonSerializer.Serialize(entry, Json));
    }

    public T Get<T>(string key)
    {
        var entry = Read(key);
        return entry == null ? default : entry.Data.Deserialize<T>(Json);
    }

    public bool IsExpired(string key)
    {
        var entry = Read(key);
        return entry == null || entry.ExpiresUtc < DateTime.UtcNow;
    }

    public void Empty(params string[] key)
    {
        foreach (var k in key)
            File.Delete(FileOf(k));
    }

    public void EmptyExpired()
    {
        foreach (var file in Directory.GetFiles(Folder))
        {
            var entry = JsonSerializer.Deserialize<Entry>(File.ReadAllText(file), Json);
            if (entry.ExpiresUtc < DateTime.UtcNow)
                File.Delete(file);
        }
    }
}
