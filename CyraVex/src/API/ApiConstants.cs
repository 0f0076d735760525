/*
 * Holds the service's address strings as compile-time constants: two absolute base addresses, one
 * for HTTP requests and one for the socket connection, and a set of host-relative paths under /v2
 * that are meant to be joined to the HTTP base.
 */
namespace CyraVex.API
{
    public class ApiConstants
    {
        public const string BaseUri = "https://api.vpn-service.example";
        /// <summary>
        /// The wss scheme is WebSocket over TLS, so this address is for a socket client rather than
        /// an HTTP one.
        /// </summary>
        public const string BaseSocketUri = "wss://socket.vpn-service.example";
        /// <summary>
        /// Each path starts with a slash and holds no host, so it only becomes a full address once
        /// combined with BaseUri.
        /// </summary>
        public const string ServersListUri = "/v2/servers/list";
        public const string ConnectUri = "/v2/servers/connect";
        public const string DisconnectUri = "/v2/servers/disconnect";
        public const string SendTrafficUri = "/v2/users/traffic";
        public const string AuthorizationUri = "/v2/users/auth";
        public const string AuthorizationConfirmationUri = "/v2/users/auth/code";
        public const string AuthorizationServiceUri = "/v2/users/service";
        public const string RegistrationUri = "/v2/users/reg";
        public const string RegistrationConfirmationUri = "/v2/users/reg/code";
        public const string RecoveryPasswordUri = "/v2/users/recovery";
        public const string RecoveryPasswordConfirmationUri = "/v2/users/recovery/code";
        public const string RecoveryPasswordUpdateUri = "/v2/users/recovery/code/confirm";
        public const string RefreshTokenUri = "/v2/users/refreshToken";
        public const string GetFingerprintUri = "/v2/servers/getFingerprint";
        public const string GetUserUri = "/v2/users/getUser";
        public const string DeleteAccountUri = "/v2/users/deleteAccount";
        public const string PrivacyPolicyUri = "/v2/users/privacy";
        public const string TermsOfServiceUri = "/v2/users/terms";
        public const string CheckVersionUri = "/v2/servers/versions";
        public const string WidgetSubUrlCreateUri = "/v2/users/subUrlCreate";
        public const string CheckInviteUri = "/v2/users/invite";

    }
}
