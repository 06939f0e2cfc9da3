/*
 * Exposes the advanced and the basic flow-control interfaces side by side.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IFlowControlServices
    {
        IAdvancedFlowControl AdvancedFlowControl { get; }
        IFlowControl FlowControl { get; }
    }
}
