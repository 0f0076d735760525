/*
 * A two-level logging contract, which TraceLogger writes to Trace.
 */
namespace CyraVex.Interfaces;

public enum LogLevel
{
    INFO,
    ERROR
}

public interface ILogger
{
    void Log(LogLevel level, string message);
}
