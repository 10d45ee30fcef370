/*
 * Sends exceptions to Sentry. With no extra data the exception is captured as is. With a
 * dictionary, the event's scope is set to Error level and each pair is attached as an extra.
 */
using Sentry;

namespace MiriRo.Helpers;

public static class AppCenterHelper
{
    public static void TrackError(
        Exception ex,
        Dictionary<
            string,
            string
        > additionalData = null
    )
    {
        if (additionalData == null)
        {
            SentrySdk.CaptureException(ex);
        }
        else
        {
            SentrySdk.CaptureException(
                ex,
                scope =>
                {
                    scope.Level = SentryLevel.Error;

                    foreach (var kvp in additionalData)
                    {
                        scope.SetExtra(kvp.Key, kvp.Value);
                    }
                }
            );
        }
    }

    public static void TrackEvent(
        string name,
        Dictionary<
            string,
            string
        > additionalData = null
    ) { }
}
