// Stand-in for the Microsoft.AppCenter.Analytics package, which no registry serves here.
// It holds only the member the program calls and writes each event to System.Diagnostics.Trace.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter.Analytics;

public static class Analytics
{
    public static void TrackEvent(string name, IDictionary<string, string>? properties = null)
    {
        Trace.WriteLine($"{name}: {string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(p => $"{p.Key}={p.Value}"))}");
    }
}
