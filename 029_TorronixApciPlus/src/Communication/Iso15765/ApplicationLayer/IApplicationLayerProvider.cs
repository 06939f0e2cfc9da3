/*
 * Pairs a diagnostic service layer with a tester address.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    internal interface IApplicationLayerProvider
    {
        IDiagnosticServices ApplicationLayer { get; }

        ushort TesterAddress { get; }
    }
}
