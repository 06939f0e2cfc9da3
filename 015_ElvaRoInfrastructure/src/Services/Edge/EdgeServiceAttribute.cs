namespace ElvaRo.Infrastructure.Services.Edge;

/// <summary>
/// Defines a relative URL for an EdgeService.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class)]
internal class EdgeServiceAttribute : System.Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EdgeServiceAttribute"/> class.
    /// </summary>
    /// <param name="relativeUrl">Relative url.</param>
    public EdgeServiceAttribute(string relativeUrl)
    {
        // An empty or blank URL is rejected when the attribute is read, so every service carries a
        // usable route.
        System.ArgumentException.ThrowIfNullOrWhiteSpace(relativeUrl);

        this.RelativeUrl = relativeUrl;
    }

    /// <summary>
    /// Gets relative url.
    /// </summary>
    public string RelativeUrl { get; }
}
