namespace Torronix.ApciPlus.Tools
{
    /// <summary>
    /// Write-only entry point. Values go straight into the static state of ApiAuthorizer and apply
    /// process-wide to every later authorization check.
    /// </summary>
    public static class ApiAuthorization
    {
        /// <summary>
        /// Replace key for authorization of API.
        /// </summary>
        public static string Key { set { ApiAuthorizer.ApiAuthorizationKey = value; } }

        /// <summary>
        /// Set the authorization to download or access software and classes for non-VCADS usage.
        /// </summary>
        public static ulong SoftwareDownloadAuthorizationKey { set { ApiAuthorizer.SoftwareDownloadAuthorizationKey = value; } }
    }
}
