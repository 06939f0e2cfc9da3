/*
 * Changes one flow-control parameter and returns the outcome directly, not through an event.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    internal interface IChangeFlowControl
    {
        ResultChangeParameter Change(MessageType messageType, AI ai, Parameter parameter, byte parameterValue);
    }
}
