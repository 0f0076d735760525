/*
 * Reads and writes string values under per-user registry keys, resolving the logger from the
 * container whenever a failure needs recording.
 */
using Microsoft.Win32;
using CyraVex.Interfaces;

namespace CyraVex.Services;

/// <summary>
/// String values under HKEY_CURRENT_USER. A failure is logged, never thrown, so a missing registry
/// leaves the program running.
/// </summary>
public class RegistryService
{
    private ILogger _logger => DependencyService.Container.Resolve<ILogger>();

    public void SetValue(string key, string name, string value)
    {
        try
        {
            // CreateSubKey creates the key when it is missing and otherwise opens it for writing.
            using var subKey = Registry.CurrentUser.CreateSubKey(key);
            subKey.SetValue(name, value, RegistryValueKind.String);
        }
        catch (Exception e)
        {
            _logger.Log(LogLevel.ERROR, "Message: " + e.Message + "; StackTrace: " + e.StackTrace);
        }
    }

    public string? GetValue(string key, string name)
    {
        try
        {
            using var subKey = Registry.CurrentUser.OpenSubKey(key);
            // A missing key, a missing value or a non-string value all give null.
            return subKey?.GetValue(name) as string;
        }
        catch (Exception e)
        {
            _logger.Log(LogLevel.ERROR, "Message: " + e.Message + "; StackTrace: " + e.StackTrace);
            // Callers such as RestoreSessionAsync read null as no stored value.
            return null;
        }
    }
}
