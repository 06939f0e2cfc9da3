/*
 * Builds adapter and ISO 15765 connection settings from a PC-to-adapter layer, a bus speed and a
 * CAN identifier mask, and opens connections through the wrapped adapter. Each CreateSettings
 * overload follows the same steps. It fetches the adapter's default settings for the protocol
 * matched to the layer, clones them and sets the bus speed, plus the channel or the CAN FD
 * options. It then clones the layer's default ISO 15765 settings and gives their address converter
 * a normal-extended diagnostic address format built from the mask. Connect passes these settings
 * to Adapter.Connect. SetTorronixCanIdMask makes the same address-format change on an existing
 * connection's settings.
 */
using System;
using System.Security;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.CanFd;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus
{
    public class Connector
    {
        /// <summary>
        /// Shared logger handed to the Check.InRange guards in the channel overload of
        /// CreateSettings.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Connector)));

        public Connector(IAdapter adapter)
        {
            Adapter = adapter;
        }

        public IAdapter Adapter { get; private set; }

        public ConnectionSettings CreateSettings(
          PcToAdapterLayer layer,
          BaudrateIdentifier busSpeed,
          TorronixCanIdMask canIdMask)
        {
            // Passes an empty int?, so the channel overload leaves the channel that the default
            // settings already carry.
            return CreateSettings(layer, busSpeed, canIdMask, new int?());
        }

        public ConnectionSettings CreateSettings(
          PcToAdapterLayer layer,
          BaudrateIdentifier busSpeed,
          BaudrateIdentifier dataPhaseBusSpeed,
          TorronixCanIdMask canIdMask,
          bool ignoreMultipleClients = true)
        {
            // The defaults are cloned before bus speed is written, so the edits below touch only
            // this copy. This overload has no range checks. A layer other than the three that
            // GetProtocol maps throws ArgumentOutOfRangeException there.
            var localSettings = (IAdapterSettings)Adapter.GetDefaultAdapterSettings(GetProtocol(layer)).Clone();
            localSettings.BusSpeed = GetBusSpeed(busSpeed);
            // The data-phase speed and the multiple-client flag apply only when the cloned
            // settings also implement ICanFdAdapter. For classic CAN settings the
            // dataPhaseBusSpeed and ignoreMultipleClients arguments have no effect.
            if (localSettings is ICanFdAdapter canFdAdapter)
            {
                canFdAdapter.DataPhaseBussSpeed = GetBusSpeed(dataPhaseBusSpeed);
                canFdAdapter.IgnoreMultipleClients = ignoreMultipleClients;
            }

            // The communication settings are cloned so the shared default instance is not altered,
            // and canIdMask sets the diagnostic address format.
            var iso15765Settings = (IIso15765Settings)GetCommunicationSettings(layer).Clone();
            // If the converter is any other type, the diagnostic address format is left as it is
            // and the settings are still returned.
            if (iso15765Settings.NetworkLayerSettings.AddressConverter is Iso15765AddressConverter addressConverter)
                addressConverter.DiagnosticMessageAddressFormat = new Iso15765NormalExtendedAddressFormat(new Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer.Identifier((uint)canIdMask, true));

            return new ConnectionSettings(localSettings, (ICommunicationSettings)iso15765Settings);
        }

        public ConnectionSettings CreateSettings(
          PcToAdapterLayer layer,
          BaudrateIdentifier busSpeed,
          TorronixCanIdMask canIdMask,
          int? channel)
        {
            // Accepts only the classic datalink and network layers, and bus speeds from CAN125000
            // to CAN1000000 by enum comparison. Any other value fails here, before any settings
            // are read.
            Check.InRange.Require(log, layer == PcToAdapterLayer.DatalinkLayer || layer == PcToAdapterLayer.NetworkLayer, "layer", layer, PcToAdapterLayer.DatalinkLayer + " or " + PcToAdapterLayer.NetworkLayer);
            Check.InRange.Require(log, busSpeed >= BaudrateIdentifier.CAN125000 && busSpeed <= BaudrateIdentifier.CAN1000000, "busSpeed", (object)busSpeed, "{0} <= busSpeed <= {1}", (object)BaudrateIdentifier.CAN125000, (object)BaudrateIdentifier.CAN1000000);
            IAdapterSettings localSettings = Adapter.GetDefaultAdapterSettings(GetProtocol(layer));
            localSettings = (IAdapterSettings)localSettings.Clone();
            localSettings.BusSpeed = GetBusSpeed(busSpeed);
            // A null channel keeps whatever channel the default adapter settings hold.
            if (channel.HasValue)
                localSettings.Channel = channel;
            IIso15765Settings baseSettings = GetCommunicationSettings(layer);
            baseSettings = (IIso15765Settings)baseSettings.Clone();
            var addressConverter = baseSettings.NetworkLayerSettings.AddressConverter as Iso15765AddressConverter;
            Iso15765NormalExtendedAddressFormat extendedAddressFormat = new Iso15765NormalExtendedAddressFormat(new Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer.Identifier((uint)canIdMask, true));
            addressConverter.DiagnosticMessageAddressFormat = (IIso15765AddressFormat)extendedAddressFormat;
            return new ConnectionSettings(localSettings, (ICommunicationSettings)baseSettings);
        }

        /// <summary>
        /// Maps each layer to the default ISO 15765 settings used on it. Callers clone the result
        /// before changing it. Any other layer value throws ArgumentOutOfRangeException.
        /// </summary>
        private static IIso15765Settings GetCommunicationSettings(PcToAdapterLayer pcToAdapterLayer)
        {
            switch (pcToAdapterLayer)
            {
                case PcToAdapterLayer.DatalinkLayer:
                    return Iso15765OnIsoCanSettings.Default;
                case PcToAdapterLayer.NetworkLayer:
                    return Iso15765Settings.Default;
                case PcToAdapterLayer.DataLinkLayerFD:
                    return Iso15765FdOnIsoCanSettings.Default;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Both Connect overloads build fresh settings on every call, so each connection gets its
        /// own cloned settings objects.
        /// </summary>
        public IConnection Connect(
          PcToAdapterLayer layer,
          BaudrateIdentifier busSpeed,
          TorronixCanIdMask canIdMask)
        {
            return Adapter.Connect(CreateSettings(layer, busSpeed, canIdMask));
        }

        public IConnection Connect(
          PcToAdapterLayer layer,
          BaudrateIdentifier busSpeed,
          TorronixCanIdMask canIdMask,
          int? channel)
        {
            return Adapter.Connect(CreateSettings(layer, busSpeed, canIdMask, channel));
        }

        /// <summary>
        /// Converts a baud identifier to bits per second, for example CAN500000 gives 500000.
        /// CAN1000000 and CANFD1000000 both give 1000000, and identifiers not listed throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static uint GetBusSpeed(BaudrateIdentifier baudrateIdentifier)
        {
            switch (baudrateIdentifier)
            {
                case BaudrateIdentifier.CAN125000: return 125000;
                case BaudrateIdentifier.CAN250000: return 250000;
                case BaudrateIdentifier.CAN500000: return 500000;
                case BaudrateIdentifier.CAN1000000: return 1000000;
                case BaudrateIdentifier.CANFD1000000: return 1000000;
                case BaudrateIdentifier.CANFD2000000: return 2000000;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Selects the protocol whose default adapter settings are requested: classic or FD ISO
        /// 11898 data link for the two datalink layers, and the ISO 15765 network layer for
        /// NetworkLayer.
        /// </summary>
        private static IProtocol GetProtocol(PcToAdapterLayer pcToAdapterLayer)
        {
            switch (pcToAdapterLayer)
            {
                case PcToAdapterLayer.DatalinkLayer:
                    return Iso11898DataLinkLayer.Protocol;
                case PcToAdapterLayer.NetworkLayer:
                    return Iso15765NetworkLayer.Protocol;
                case PcToAdapterLayer.DataLinkLayerFD:
                    return Iso11898FdDataLinkLayer.Protocol;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns true once the new address format is set. Returns false, and changes nothing,
        /// when the connection's communication settings are not IIso15765Settings or their address
        /// converter is not an Iso15765AddressConverter.
        /// </summary>
        public static bool SetTorronixCanIdMask(TorronixCanIdMask torronixCanIdMask, IConnection connection)
        {
            if (!(connection.Settings.CommunicationSettings is IIso15765Settings communicationSettings))
            {
                return false;
            }

            if (!(communicationSettings.NetworkLayerSettings.AddressConverter is Iso15765AddressConverter addressConverter))
            {
                return false;
            }

            Iso15765NormalExtendedAddressFormat extendedAddressFormat = new Iso15765NormalExtendedAddressFormat(new Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer.Identifier((uint)torronixCanIdMask, true));
            addressConverter.DiagnosticMessageAddressFormat = extendedAddressFormat;

            return true;
        }
    }
}
