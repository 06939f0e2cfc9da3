/*
 * Holds a well-known configuration URL as a plain string. Null fails with ArgumentNullException
 * and empty or whitespace fails with ArgumentException, but the URL format is not checked.
 */
using System.Net.Http;

namespace ElvaRo.Core.Interfaces.Commands;

public class SovdSetWellKnownFactoryCommand : ISovdSetWellKnownFactoryCommand
{
    public SovdSetWellKnownFactoryCommand(string wellKnownConfigUrl)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(wellKnownConfigUrl);

        WellKnownConfigUrl = wellKnownConfigUrl;
    }

    public string WellKnownConfigUrl { get; }
}
