/*
 * Settable Tea2 broadcast control response with no constructor, so every property starts at its
 * default. BroadcastControlResults and Error are null, Progress is zero, and Cancelled stays null
 * until it is set.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;

public class Tea2BroadcastControlResponse : ITea2BroadcastControlResponse
{
    #region Implementation of ITea2BroadcastControlResponse

    public IReadOnlyList<ITea2Node> BroadcastControlResults { get; set; }

    #region Implementation of IProgressResponse

    public uint Progress { get; set; }

    #region Implementation of IResponse

    public bool? Cancelled { get; set; }

    public ApciPlusWrapperException Error { get; set; }

    #endregion // Implementation of IResponse
    #endregion // Implementation of IProgressResponse

    #endregion // Implementation of ITea2BroadcastControlResponse
}
