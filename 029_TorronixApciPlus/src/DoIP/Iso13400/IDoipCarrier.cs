/*
 * Adds Start and Close operations to the general ICarrier contract.
 */
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    interface IDoipCarrier : ICarrier
    {
        void Start();
        void Close();
    }
}
