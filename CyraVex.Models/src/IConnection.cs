using CyraVex.Models.Enums;

namespace CyraVex.Models;

/// <summary>
/// The VPN connection; OnConnect toggles it between connected and disconnected.
/// </summary>
public interface IConnection
{
    ProxyState ProxyState { get; }
    void OnConnect();
}
