namespace CyraVex.Models.V2;

public class ServerListModel
{
    public bool success { get; set; }
    public List<ServerViewModel> servers { get; set; } = new();
}

public class ConnectServerRequestModel
{
    public int serverId { get; set; }
}

public class ConnectServerResponseModel
{
    public bool success { get; set; }
    public string? error { get; set; }
}

public class DisconnectServerRequestModel
{
    public int serverId { get; set; }
}

public class DisconnectServerResponseModel
{
    public bool success { get; set; }
}

/// <summary>
/// traffic: the bytes moved since the previous report of the same connection.
/// </summary>
public class TrafficRequestModel
{
    public long traffic { get; set; }
}

/// <summary>
/// remaining and limit are in bytes.
/// </summary>
public class TrafficResponseModel
{
    public bool success { get; set; }
    public long remaining { get; set; }
    public long limit { get; set; }
}

public class VersionModel
{
    public string? version { get; set; }
}
