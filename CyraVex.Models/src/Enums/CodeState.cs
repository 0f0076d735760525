namespace CyraVex.Models.Enums;

/// <summary>
/// What an entered code confirms: Mail a sign-up, RecoveryMail a password recovery, Login a
/// two-factor sign-in.
/// </summary>
public enum CodeState
{
    Activation,
    Mail,
    RecoveryMail,
    Login
}
