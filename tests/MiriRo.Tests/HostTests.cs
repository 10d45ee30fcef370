/*
 * Checks that a start with a preset preference lands on the loading page, reads the value back
 * through Settings and writes preferences.json to the phone's data folder, and that cache entries
 * expire.
 */
using Android.App;

namespace MiriRo.Tests;

public class HostTests
{
    [Fact]
    public void StartShowsTheLoadingPageAndKeepsSettingsInPreferences()
    {
        TestApp.Start("PIN=4321");

        TestApp.WaitPage<MiriRo.Views.LoadingPage>();
        Assert.True(Settings.TutorialDone);
        Assert.Equal("4321", Settings.PIN);
        Assert.True(File.Exists(Path.Combine(Phone.DataDir, "preferences.json")));
    }

    [Fact]
    public void CacheEntriesExpire()
    {
        TestApp.Start();

        CacheHelper.SaveCache(new List<int> { 7 }, "kept", 5);
        // expirationHours: 0 makes this entry count as expired as soon as it is saved.
        CacheHelper.SaveCache(new List<int> { 8 }, "stale", 5, expirationHours: 0);

        Assert.False(CacheHelper.IsExpired("kept", 5));
        Assert.Equal([7], CacheHelper.GetCache<List<int>>("kept", 5));
        Assert.True(CacheHelper.IsExpired("stale", 5));
        // The same name under 6 instead of 5 counts as expired, so an entry is found only with
        // both values it was saved under.
        Assert.True(CacheHelper.IsExpired("kept", 6));
    }
}
