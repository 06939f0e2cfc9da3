namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    /// <summary>
    /// Flow control of a network layer that also answers segmented transfers as a server.
    /// </summary>
    public interface IAdvancedFlowControl : IFlowControl
    {
    }
}
