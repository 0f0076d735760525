using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;

namespace CyraVex.Stubs.ApiServer;

/// <summary>
/// The open notification sockets; a notice goes to each as one text message.
/// </summary>
public class Notices
{
    private readonly ConcurrentDictionary<WebSocket, bool> _sockets = new();

    /// <summary>
    /// Holds the socket until its client closes it, and then closes it too.
    /// </summary>
    public async Task KeepAsync(WebSocket socket)
    {
        _sockets[socket] = true;
        var buffer = new byte[1024];
        try
        {
            while (socket.State == WebSocketState.Open && (await socket.ReceiveAsync(buffer, CancellationToken.None)).MessageType != WebSocketMessageType.Close)
            {
            }
            // Answers the client's close with the same status, completing the handshake.
            if (socket.State == WebSocketState.CloseReceived)
            {
                await socket.CloseOutputAsync(socket.CloseStatus ?? WebSocketCloseStatus.NormalClosure, socket.CloseStatusDescription, CancellationToken.None);
            }
        }
        catch (WebSocketException)
        {
        }
        _sockets.TryRemove(socket, out _);
    }

    public async Task SendAsync(string notice)
    {
        var message = Encoding.UTF8.GetBytes(notice);
        foreach (var socket in _sockets.Keys)
        {
            try
            {
                await socket.SendAsync(message, WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception e) when (e is WebSocketException or ObjectDisposedException)
            {
                _sockets.TryRemove(socket, out _);
            }
        }
    }
}
