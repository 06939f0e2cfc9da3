using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents SAE J1587 timing.
/// </summary>
[ExcludeFromCodeCoverage]
public class SaeJ1587Timing : ISaeJ1587Timing
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SaeJ1587Timing" /> class.
    /// </summary>
    /// <param name="numberOfRetries">The number of retries.</param>
    /// <param name="sendTimeout">The send timeout.</param>
    /// <param name="receiveTimeout">The receive timeout.</param>
    public SaeJ1587Timing(byte numberOfRetries, uint sendTimeout, uint receiveTimeout)
        : this()
    {
        // Values are stored as given with no range check; zero retries or zero timeouts are
        // accepted unchanged.
        NumberOfRetries = numberOfRetries;
        SendTimeout = sendTimeout;
        ReceiveTimeout = receiveTimeout;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SaeJ1587Timing" /> class.
    /// </summary>
    public SaeJ1587Timing()
    {
    }

    /// <inheritdoc />
    public byte NumberOfRetries { get; set; }

    /// <inheritdoc />
    public uint SendTimeout { get; set; }

    /// <inheritdoc />
    public uint ReceiveTimeout { get; set; }
}
