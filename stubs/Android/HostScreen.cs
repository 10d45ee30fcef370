// Stand-in for the phone's screen (Android stand-in): what the app shows goes to the console and
// is kept here; what a user would tap (alert, popup and action-sheet answers) comes from queues
// that the host's command line or a test fills. With the queue empty an alert is accepted.
using System.Collections.Concurrent;

namespace Android.App;

public static class HostScreen
{
    public static readonly List<string> Log = new();
    public static readonly ConcurrentQueue<bool> Answers = new();
    public static readonly ConcurrentQueue<string> Choices = new();
    public static string LastSnackbar { get; private set; }
    public static string LastPopup { get; private set; }

    public static void Print(string kind, string text)
    {
        if (kind == "snackbar") LastSnackbar = text;
        if (kind == "popup") LastPopup = text;
        lock (Log) Log.Add($"[{kind}] {text}");
        Console.WriteLine($"[{kind}] {text}");
    }

    public static bool Answer() => !Answers.TryDequeue(out var accept) || accept;

    public static string Choose(string fallback) => Choices.TryDequeue(out var choice) ? choice : fallback;
}
