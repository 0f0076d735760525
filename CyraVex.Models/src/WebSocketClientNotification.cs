/*
 * Holds a server notification's text in Data, which is empty by default.
 */
namespace CyraVex.Models;

public class WebSocketClientNotification
{
    public string Data { get; set; } = string.Empty;
}
