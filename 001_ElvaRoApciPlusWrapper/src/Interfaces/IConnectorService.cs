/*
 * Sets tester addressing: tries a CAN ID mask on a connection and reports success as a bool, sets
 * CAN or DoIP addresses, and resets tester addresses.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Interfaces
{
    public interface IConnectorService
    {
        public bool TrySetTorronixCanIdMask(TorronixCanIdMask torronixCanIdMask, IConnection connection);

        void ResetTesterAddresses();

        void SetCanAddress(ushort address);

        void SetDoipAddress(ushort address);
    }
}
