/*
 * Writes each entry to Trace, prefixed by a round-trip timestamp and its level.
 */
using System.Diagnostics;
using CyraVex.Interfaces;

namespace CyraVex.Services;

public class TraceLogger : ILogger
{
    public void Log(LogLevel level, string message)
    {
        Trace.WriteLine($"{DateTime.Now:O} {level}: {message}");
    }
}
