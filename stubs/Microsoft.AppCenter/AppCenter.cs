// Stand-in for the Microsoft.AppCenter.Analytics and .Crashes packages (not served here): a
// crash-reporting service, so each call is written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine("[AppCenter] started: " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.WriteLine("[Crashes] TrackError " + exception.GetType().Name + ": " + exception.Message);
            foreach (var property in properties ?? new Dictionary<string, string>())
            {
                Console.WriteLine("[Crashes]   " + property.Key + " = " + property.Value);
            }
        }
    }
}
