/*
 * The connection states that MainViewModelv2 moves between while connecting and disconnecting.
 */
namespace CyraVex.Models.Enums;

public enum ProxyState
{
    Disconnected,
    Connecting,
    Connected,
    Failed
}
