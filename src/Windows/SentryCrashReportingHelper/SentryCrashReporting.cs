using Sentry;

namespace SentryCrashReportingHelper
{
    /// <summary>
    /// The app's helper over the Sentry SDK. The app that hosts the library initialises Sentry.
    /// </summary>
    public static class SentryCrashReporting
    {
        public enum BreadcrumbLevel
        {
            /// <summary>
            /// Equal to Sentry's own Info, so the cast in AddBreadCrumb keeps the level.
            /// </summary>
            Info = Sentry.BreadcrumbLevel.Info
        }

        public static void AddBreadCrumb(string message, string category, BreadcrumbLevel level)
        {
            SentrySdk.AddBreadcrumb(message, category, level: (Sentry.BreadcrumbLevel)level);
        }
    }
}
