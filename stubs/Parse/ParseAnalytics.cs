// Stand-in for the Parse SDK's ParseAnalytics (the SDK is not here): events go to ParseServer.Events.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseAnalytics
    {
        /// <summary>Recorded as the event "AppOpened" with no dimensions.</summary>
        public static Task TrackAppOpenedAsync()
        {
            return ParseServer.Call(() => ParseServer.Track("AppOpened", null));
        }

        public static Task TrackEventAsync(string name, IDictionary<string, string> dimensions)
        {
            Dictionary<string, string> copy = dimensions == null ? null : new Dictionary<string, string>(dimensions);
            return ParseServer.Call(() => ParseServer.Track(name, copy));
        }
    }
}
