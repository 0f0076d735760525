using System.Security.Cryptography;
using System.Text.Json;
using CyraVex.Models;
using CyraVex.Models.V2;

namespace CyraVex.Stubs.ApiServer;

public class User
{
    public int Id { get; set; }
    public string Email { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public bool TwoFactorAuth { get; set; }
    public bool Active { get; set; } = true;
    public long UsedTraffic { get; set; }
    public int? ConnectedServer { get; set; }
}

/// <summary>
/// The stand-in's whole state, in memory. Callers hold its lock while they use it.
/// </summary>
public class Store
{
    private record Data(List<ServerViewModel> Servers, List<string> InviteCodes, List<User> Users);
    private record Session(int UserId, DateTime Expires);

    private readonly Dictionary<string, Session> _accessTokens = new();
    private readonly Dictionary<string, int> _refreshTokens = new();
    private int _nextId = 1;

    public TimeSpan TokenLifetime { get; }
    public long TrafficLimit { get; }
    public string Version { get; }
    public List<ServerViewModel> Servers { get; }
    public HashSet<string> InviteCodes { get; }
    public Dictionary<string, User> Users { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The last code "e-mailed" to each address.
    /// </summary>
    public Dictionary<string, string> Codes { get; } = new(StringComparer.OrdinalIgnoreCase);

    public Store(TimeSpan tokenLifetime, long trafficLimit, string version, string dataFile)
    {
        TokenLifetime = tokenLifetime;
        TrafficLimit = trafficLimit;
        Version = version;
        var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), JsonSerializerOptions.Web)!;
        Servers = data.Servers;
        InviteCodes = data.InviteCodes.ToHashSet();
        data.Users.ForEach(Add);
    }

    public void Add(User user)
    {
        user.Id = _nextId++;
        Users[user.Email] = user;
    }

    public void SendCode(string email)
    {
        Codes[email] = RandomNumberGenerator.GetInt32(1_000_000).ToString("D6");
        Console.WriteLine($"Code for {email}: {Codes[email]}");
    }

    public bool CodeMatches(string? email, string? code)
    {
        return email != null && code != null && Codes.TryGetValue(email, out var sent) && sent == code;
    }

    public User? SignedIn(string? email, string? password)
    {
        return email != null && Users.TryGetValue(email, out var user) && user.Active && user.Password == password ? user : null;
    }

    public AuthModel IssueTokens(User user)
    {
        var token = Guid.NewGuid().ToString("N");
        var refreshToken = Guid.NewGuid().ToString("N");
        _accessTokens[token] = new Session(user.Id, DateTime.UtcNow + TokenLifetime);
        _refreshTokens[refreshToken] = user.Id;
        return new AuthModel { success = true, token = token, refreshToken = refreshToken, userModel = new UserModel { id = user.Id, email = user.Email } };
    }

    public User? ByAccessToken(string? token)
    {
        return token != null && _accessTokens.TryGetValue(token, out var session) && session.Expires > DateTime.UtcNow
            ? Users.Values.FirstOrDefault(u => u.Id == session.UserId)
            : null;
    }

    /// <summary>
    /// A refresh token is good for one refresh.
    /// </summary>
    public User? TakeRefreshToken(string? refreshToken)
    {
        if (refreshToken == null || !_refreshTokens.Remove(refreshToken, out var userId))
        {
            return null;
        }
        return Users.Values.FirstOrDefault(u => u.Id == userId);
    }

    public void Remove(User user)
    {
        Users.Remove(user.Email);
        foreach (var token in _accessTokens.Where(t => t.Value.UserId == user.Id).Select(t => t.Key).ToList())
        {
            _accessTokens.Remove(token);
        }
    }
}
