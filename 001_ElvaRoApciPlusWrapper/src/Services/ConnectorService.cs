/*
 * Bridges domain types to the Torronix Tea2Plus connector: values are converted through the mapper
 * service before the library call, and tester addresses are written to the library's static
 * TesterAddress instance. Those address writes persist for all callers until changed again.
 */
using MediatR;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using System.Threading.Channels;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlusWrapper.Services
{
    internal class ConnectorService : IConnectorService
    {
        private readonly IMapperService mapperService;

        public ConnectorService(IMapperService mapperService)
        {
            ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
            this.mapperService = mapperService;
        }

        /// <summary>
        /// Both arguments are mapped to library types first, so a missing map fails before the
        /// connector is called; the library's success flag is returned unchanged.
        /// </summary>
        public bool TrySetTorronixCanIdMask(Domain.TorronixCanIdMask torronixCanIdMask, Domain.IConnection connection)
        {
            var destination = mapperService.Map<Torronix.ApciPlus.Tea2Plus.TorronixCanIdMask>(torronixCanIdMask);
            var connectionDestination = mapperService.Map<Torronix.ApciPlus.Communication.IConnection>(connection);
            return Connector.SetTorronixCanIdMask(destination, connectionDestination);
        }

        /// <summary>
        /// Restores the default tester addresses, 0xF2 for CAN and 0xEF2 for DoIP, undoing earlier
        /// SetCanAddress or SetDoipAddress calls.
        /// </summary>
        public void ResetTesterAddresses()
        {
            Torronix.ApciPlus.Tea2Plus.ConnectionToAddress<Torronix.ApciPlus.Tea2Plus.TesterAddress>.Instance.DefaultDoCanAddress = 0xF2;
            Torronix.ApciPlus.Tea2Plus.ConnectionToAddress<Torronix.ApciPlus.Tea2Plus.TesterAddress>.Instance.DefaultDoIPAddress = 0xEF2;
        }      

        /// <summary>
        /// Any ushort is stored as is; there is no range check.
        /// </summary>
        public void SetCanAddress(ushort address)
            => Torronix.ApciPlus.Tea2Plus.ConnectionToAddress<Torronix.ApciPlus.Tea2Plus.TesterAddress>.Instance.DefaultDoCanAddress = address;

        public void SetDoipAddress(ushort address)
            => Torronix.ApciPlus.Tea2Plus.ConnectionToAddress<Torronix.ApciPlus.Tea2Plus.TesterAddress>.Instance.DefaultDoIPAddress = address;        
    }
}
