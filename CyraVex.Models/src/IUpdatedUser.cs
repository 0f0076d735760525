using CyraVex.Models.V2;

namespace CyraVex.Models;

/// <summary>
/// A listener that GlobalService hands every new signed-in account to.
/// </summary>
public interface IUpdatedUser
{
    AuthModel CurrentAuthModel { get; set; }
}
