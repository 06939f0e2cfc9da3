/*
 * Flow-control list that takes AI entries one at a time or is cleared.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IFlowControl
    {
        void Clear();
        void Add(AI ai);
    }
}
