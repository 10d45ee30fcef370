/*
 * Reports exceptions to Sentry through an extension method, optionally attaching string key/value
 * extras to the event scope.
 */
using Sentry;

namespace MiriRo.Helpers;

public static class MonitorHelper
{
    #region Error

    public static void TrackError(this Exception ex, Dictionary<string, string>? additionalData = null, SentryLevel sentryLevel = SentryLevel.Error)
    {
        // Without extra data the exception is captured with the SDK's default scope, so the
        // sentryLevel argument takes effect only when additionalData is non-null.
        if (additionalData == null)
        {
            SentrySdk.CaptureException(ex);
            return;
        }

        SentrySdk.CaptureException(ex, scope =>
        {
            scope.Level = sentryLevel;
            foreach (var item in additionalData)
            {
                scope.SetExtra(item.Key, item.Value);
            }
        });
    }

    #endregion

    public static void TrackEvent(string name, Dictionary<string, string>? additionalData = null)
    {
    }
}
