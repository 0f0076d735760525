/*
 * Request and reply bodies of the invite-code check that ApiClient.CheckInvite sends.
 */
namespace CyraVex.Models;

public class InviteModelReq
{
    public string? code { get; set; }
}

public class InviteModelRes
{
    public bool success { get; set; }
    public string? error { get; set; }
    public int errorCode { get; set; }
}
