namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;

/// <summary>
/// Adds no members; it is the response type of the Tea2 clearing handler.
/// </summary>
public interface ITea2FaultClearingResponse : IFaultClearingResponse
{
}
