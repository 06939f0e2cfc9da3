namespace ElvaRo.Infrastructure.Constants;

/// <summary>
/// HTTP header names for requests. tracestate and userLanguage do not use the x-dordera- prefix.
/// </summary>
public static class DorderaHeaders
{
    public const string ApplicationIdentifier = "x-dordera-application-id";
    public const string ApplicationVersion = "x-dordera-application-version";
    public const string SuiteIdentifier = "x-dordera-suite-id";
    public const string ApplicationApiKey = "x-dordera-application-api-key";
    public const string TraceState = "tracestate";
    public const string SessionId = "x-dordera-session-id";
    public const string UserLanguage = "userLanguage";
}
