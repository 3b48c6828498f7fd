// Stand-in for Microsoft.AppCenter (AppCenter, Analytics, Crashes): the package is not served
// here, and the analytics and crash-report service is not rebuilt. Nothing is sent: each call
// is written to Trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Trace.WriteLine("AppCenter stand-in: " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Trace.WriteLine("Analytics stand-in: " + name + (properties == null ? "" :
                " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
    }
}
