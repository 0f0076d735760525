using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using CyraVex.Models;
using CyraVex.Services;
using CyraVex.Services.Local;

namespace CyraVex.Classes
{
    /// <summary>
    /// Raw ClientWebSocket listener that raises each received message as NotificationReceived and
    /// reports when the socket leaves the Open state.
    /// </summary>
    public class WebSocketClient
    {
        private GlobalService _globalService => DependencyService.Container.Resolve<GlobalService>();


        public event EventHandler<WebSocketClientNotificationEventArgs> NotificationReceived;
        public event EventHandler<WebSocketState> ConnectionStateChanged;

        public string ServerUrl { get; set; }
        public IWebProxy Proxy { get; set; }

        private ClientWebSocket socket { get; set; }
        private System.Windows.Threading.DispatcherTimer timer;

        public WebSocketClient(string serverUrl)
        {
            ServerUrl = serverUrl;
        }

        public async Task Listen()
        {
            await ListenAsync();
        }

        public async Task Disconnect()
        {
            if (socket != null)
            {
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, String.Empty, CancellationToken.None);
            }
        }

        public async Task ListenAsync()
        {
            // A new socket is created on every call, and the previous one, no longer open, is
            // released. Its options must be set before ConnectAsync, because ClientWebSocket
            // rejects changes after connecting.
            socket?.Dispose();
            socket = new ClientWebSocket();
            socket.Options.SetRequestHeader("key", "YOUR_SOCKET_KEY");
            socket.Options.SetRequestHeader("fingerprint", _globalService.FingerPrint);
            socket.Options.KeepAliveInterval = TimeSpan.FromSeconds(60);
            // Accepts the server certificate only when validation reports no policy errors.
            socket.Options.RemoteCertificateValidationCallback = (sender, cert, chain, sslpolicyerrors) =>
            {
                return sslpolicyerrors == SslPolicyErrors.None;
            };
            if (Proxy != null)
            {
                socket.Options.Proxy = Proxy;
            }

            // Polls every 15 s and raises ConnectionStateChanged on every tick while the socket is
            // Closed or Aborted, so the event can fire repeatedly. One timer serves every call.
            if (timer == null)
            {
                timer = new System.Windows.Threading.DispatcherTimer
                {
                    Interval = TimeSpan.FromSeconds(15)
                };
                timer.Tick += Timer_Tick;
                timer.Start();
            }
            await socket.ConnectAsync(new Uri(ServerUrl), CancellationToken.None);
            // Returns only after the socket leaves the Open state.
            await Receive(socket);
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (socket?.State is WebSocketState.Closed or WebSocketState.Aborted)
            {
                ConnectionStateChanged?.Invoke(this, socket.State);
            }
        }

        private async Task Receive(ClientWebSocket socket)
        {
            byte[] buffer = new byte[8192];
            var message = new MemoryStream();
            while (socket.State == WebSocketState.Open)
            {
                var received = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);

                if (received.MessageType == WebSocketMessageType.Close)
                {
                    await Disconnect();
                }
                else
                {
                    // A message longer than the buffer comes in parts, collected until its end;
                    // then its bytes are decoded as UTF-8 and the trailing zero bytes trimmed.
                    message.Write(buffer, 0, received.Count);
                    if (!received.EndOfMessage)
                    {
                        continue;
                    }
                    string str = Encoding.UTF8.GetString(message.ToArray())
                        .TrimEnd('\0');
                    message.SetLength(0);

                    NotificationReceived?.Invoke(this, new WebSocketClientNotificationEventArgs(new WebSocketClientNotification()
                    {
                        Data = str
                    }));

                    // Zeroing the buffer leaves nothing of the handled message in it.
                    Array.Clear(buffer, 0, buffer.Length);

                }
            }
            ConnectionStateChanged?.Invoke(this, socket.State);
        }
    }

    public class WebSocketClientNotificationEventArgs : EventArgs
    {
        public WebSocketClientNotificationEventArgs(WebSocketClientNotification notification)
        {
            Notification = notification;
        }

        public WebSocketClientNotification Notification { get; set; }
    }
}
