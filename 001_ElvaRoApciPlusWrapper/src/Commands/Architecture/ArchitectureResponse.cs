/*
 * Settable response for an architecture request that holds progress, protocols, results, cancel
 * state and error. The parameterless constructor leaves every member at its default, and the
 * four-argument one fills all of them except Error.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Architecture;

public class ArchitectureResponse : IArchitectureResponse
{
    public ArchitectureResponse() { }

    /// <summary>
    /// Cancelled is set from a plain bool here, so a response built by this constructor starts with
    /// a non-null value.
    /// </summary>
    public ArchitectureResponse(uint progress, IReadOnlyList<IProtocol> protocols, IArchitectureResults architectureResults, bool cancelled)
    : this()
    {
        Progress = progress;
        Protocols = protocols;
        ArchitectureResults = architectureResults;
        Cancelled = cancelled;
    }

    #region Implementation of IArchitectureResponse

    public IReadOnlyList<IProtocol> Protocols { get; set; }
    public IArchitectureResults ArchitectureResults { get; set; }

    #region Implementation of IProgressResponse

    public uint Progress { get; set; }

    #region Implementation of IResponse

    public bool? Cancelled { get; set; }

    public ApciPlusWrapperException Error { get; set; }

    #endregion // Implementation of IResponse
    #endregion // Implementation of IProgressResponse
    #endregion // Implementation of IArchitectureResponse
}
