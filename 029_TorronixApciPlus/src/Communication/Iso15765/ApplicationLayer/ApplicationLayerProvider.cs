/*
 * Holds a diagnostic-services object and a tester address, both fixed at construction because no
 * member of the class sets them again.
 */
using Torronix.ApciPlus.Checking;

namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    internal class ApplicationLayerProvider : IApplicationLayerProvider
    {
        public ApplicationLayerProvider(IDiagnosticServices applicationLayer, ushort testerAddress)
        {
            ApplicationLayer = applicationLayer;
            TesterAddress = testerAddress;
        }
        public IDiagnosticServices ApplicationLayer { get; private set; }
        public ushort TesterAddress { get; private set; }
    }
}
