namespace CyraVex.Models.V2;

/// <summary>
/// Reply of every sign-in step. With twoFactorAuth set, no tokens come yet: a code must be
/// confirmed first.
/// </summary>
public class AuthModel
{
    public bool success { get; set; }
    public string? token { get; set; }
    public string? refreshToken { get; set; }
    public bool twoFactorAuth { get; set; }
    public UserModel? userModel { get; set; }
}

public class UserModel
{
    public int id { get; set; }
    public string? email { get; set; }
}

public class LoginModel
{
    public string? email { get; set; }
    public string? password { get; set; }
    public string? code { get; set; }
}

public class RegisterModel
{
    public string? email { get; set; }
    public string? password { get; set; }
    public string? code { get; set; }
}

public class RecoveryPassRequestModel
{
    public string? email { get; set; }
    public string? code { get; set; }
    public string? password { get; set; }
}

public class RecoveryPassResponceModel
{
    public bool success { get; set; }
}

public class DeleteAccountResponseModel
{
    public bool success { get; set; }
}

public class FingerprintModel
{
    public string? fingerprint { get; set; }
}

/// <summary>
/// Body of every 4xx reply.
/// </summary>
public class ErrorModel
{
    public string? error { get; set; }
    public int errorCode { get; set; }
}
