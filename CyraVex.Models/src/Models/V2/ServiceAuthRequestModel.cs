namespace CyraVex.Models.Models.V2;

/// <summary>
/// Sign-in through an outside identity service: service selects it (1 is Apple), token is its
/// identity token.
/// </summary>
public class ServiceAuthRequestModel
{
    public int service { get; set; }
    public string? token { get; set; }
}
