/*
 * Layer at which the PC and the adapter split the protocol, each with an FD variant.
 */
namespace Torronix.ApciPlus.Tea2Plus;

public enum PcToAdapterLayer
{
    DatalinkLayer,
    NetworkLayer,
    DataLinkLayerFD,
    NetworkLayerFD
}
