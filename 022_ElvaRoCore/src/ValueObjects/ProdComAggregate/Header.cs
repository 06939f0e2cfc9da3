/*
 * Carries request header data as strings: a token, the user language, a session, an application
 * key, identifier and version, a suite identifier and a trace state. Each one stays null until it
 * is assigned.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ProdComAggregate;

public class Header : ValueObjectBase<Header, IHeader>, IHeader
{
    public string Token { get; set; } = default!;

    public string UserLanguage { get; set; } = default!;

    public string SessionId { get; set; } = default!;

    public string ApplicationApiKey { get; set; } = default!;

    public string ApplicationIdentifier { get; set; } = default!;

    public string ApplicationVersion { get; set; } = default!;

    public string SuiteIdentifier { get; set; } = default!;

    public string TraceState { get; set; } = default!;
}
