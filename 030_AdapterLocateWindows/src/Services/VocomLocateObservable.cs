/*
 * Turns repeated device-list queries through the native proxy into a stream of add and remove
 * events. When a subscriber attaches, ListVocom2Infos reads the list once and reports each adapter
 * as Added. On every refresh tick it reads the list again and reports only the difference from the
 * previous read. Each read fills a byte buffer through the proxy and enlarges the buffer once if
 * the call reports it too small. It then cuts the buffer into fixed-size records, converts each
 * record to a structure and maps it to an IVocom2Info through the parser. Failed calls and records
 * that cannot be parsed surface as exceptions that end the stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using AdapterLocate.Commons.Exceptions;
using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Models;
using AdapterLocate.Windows.Models.Events;
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Windows.Services;

public class VocomLocateObservable : IVocomLocateObservable
{
    /// <summary>
    /// Initial buffer capacity in records. A longer list is handled by the resize retry in the
    /// readers.
    /// </summary>
    private const int expectedAdapterCount = 10;
    private readonly IVocomLocateProxy vocomLocateProxy;
    private readonly ISlpParser slpParser;
    /// <summary>
    /// Constant true, so GetDeviceList2Ex and the Multicast2 layout are used. GetDeviceListEx would
    /// be selected only if this were false.
    /// </summary>
    private const bool useV2 = true;

    public VocomLocateObservable(
        IVocomLocateProxy vocomLocateProxy,
        ISlpParser slpParser)
    {
        this.vocomLocateProxy = vocomLocateProxy ?? throw new ArgumentNullException(nameof(vocomLocateProxy));
        this.slpParser = slpParser ?? throw new ArgumentNullException(nameof(slpParser));
    }

    public IObservable<Vocom2InfoEvent> ListVocom2Infos(TimeSpan refreshRate)
    {
        return System.Reactive.Linq.Observable.Create<Vocom2InfoEvent>(observer =>
        {
            // Chosen once per subscription and reused by every tick.
            Func<IReadOnlyList<IVocom2Info>> getDeviceListMethod = useV2 ? GetDeviceList2Ex : GetDeviceListEx;
            // The first read happens when a subscriber attaches, before the timer starts.
            var currentList = getDeviceListMethod().ToList();

            foreach (var info in currentList)
            {
                observer.OnNext(new Vocom2InfoEvent(info, EventType.Added));
            }

            // An exception from a fetch stops the timer and is passed on to the observer as an
            // error.
            var disposable = System.Reactive.Linq.Observable
                .Interval(refreshRate)
                .Select(_ => getDeviceListMethod())
                .Subscribe(vocom2Infos =>
                {
                    // Removals are sent before additions. Except compares whole IVocom2Info
                    // values, so an adapter whose reported data changes produces a Removed event
                    // for the old value and then an Added event for the new one. A consumer keyed
                    // by serial number, such as VocomLocate with TryAdd, would lose the adapter if
                    // the order were reversed: its TryAdd would fail and the Removed event would
                    // then delete the entry.
                    currentList
                        .Except(vocom2Infos)
                        .ToList()
                        .ForEach(i =>
                        {
                            observer.OnNext(new Vocom2InfoEvent(i, EventType.Removed));
                        });

                    vocom2Infos
                        .Except(currentList)
                        .ToList()
                        .ForEach(i =>
                        {
                            observer.OnNext(new Vocom2InfoEvent(i, EventType.Added));
                        });

                    // This read becomes the baseline that the next tick is compared against.
                    currentList = vocom2Infos.ToList();
                }, error =>
                {
                    // Ending the stream here makes VocomLocate clear its cache and subscribe
                    // again. The new subscription repeats the initial read and its Added events.
                    observer.OnError(error);
                });

            // Disposing this stops the timer, so no further reads are made.
            return disposable;
        });
    }

    private IReadOnlyList<IVocom2Info> GetDeviceListEx()
    {
        // Room for ten Multicast records, 551 * 10 = 5510 bytes, before the native call reports
        // the size it needs.
        const int length = Multicast.Length * expectedAdapterCount;
        var pMulticastData = new byte[length];

        var pulSize = (uint)length;
        // pulSize passes the buffer size in. The retry below uses the value it holds after the
        // call as the new buffer length.
        var resultCode = vocomLocateProxy.GetDeviceListEx(out var pdwNumEntries, pMulticastData, ref pulSize);

        // The Win32 error code for a buffer that is too small.
        const int ERROR_INSUFFICIENT_BUFFER = 122;

        // Only one retry is made. If the second call also returns non-zero while reporting
        // entries, the method throws the exception at the end.
        if (resultCode == ERROR_INSUFFICIENT_BUFFER)
        {
            pMulticastData = new byte[pulSize];
            resultCode = vocomLocateProxy.GetDeviceListEx(out pdwNumEntries, pMulticastData, ref pulSize);
        }

        // Checked before the result code, so any call that reports zero entries returns an empty
        // list, even when the result code is non-zero. This also covers the proxy's fallback when
        // the library file is absent.
        if (pdwNumEntries <= 0)
        {
            return new List<IVocom2Info>(0);
        }

        if (resultCode == 0)
        {
            var deviceList = new List<IVocom2Info>((int)pdwNumEntries);

            for (var i = 0; i < pdwNumEntries; i++)
            {
                var multicastData = new byte[Multicast.Length];
                // Record i starts at byte i * 551. For example, the third record (i = 2) occupies
                // bytes 1102 to 1652.
                Array.Copy(pMulticastData, i * Multicast.Length, multicastData, 0, Multicast.Length);

                // Each record is copied into its own array, so the conversion sees exactly one
                // structure's bytes.
                var multicast = vocomLocateProxy.ByteArrayToStructure<Multicast>(multicastData);

                try
                {
                    deviceList.Add(ParseVocom2Info(multicast));
                }
                catch (Exception e)
                {
                    // The original exception is kept as the inner exception, for example a
                    // FormatException from int.Parse when DeviceId is not numeric. One bad record
                    // fails the whole read.
                    throw new DeviceInformationParseException("Failed to parse info from GetDeviceListEx", e);
                }
            }

            return deviceList;
        }

        // Reached for any non-zero result that still reported entries.
        throw new FailedToGetDeviceListException($"Failed to GetDeviceListEx, got response code: {resultCode}");
    }

    /// <summary>
    /// Same steps as GetDeviceListEx, but using the version 2 native call and the Multicast2 record
    /// size. Offsets are multiples of Multicast2.Length.
    /// </summary>
    private IReadOnlyList<IVocom2Info> GetDeviceList2Ex()
    {
        const int length = Multicast2.Length * expectedAdapterCount;
        var pMulticastData = new byte[length];

        var pulSize = (uint)length;
        var resultCode = vocomLocateProxy.GetDeviceList2Ex(out var pdwNumEntries, pMulticastData, ref pulSize);

        const int ERROR_INSUFFICIENT_BUFFER = 122;

        if (resultCode == ERROR_INSUFFICIENT_BUFFER)
        {
            pMulticastData = new byte[pulSize];
            resultCode = vocomLocateProxy.GetDeviceList2Ex(out pdwNumEntries, pMulticastData, ref pulSize);
        }

        if (pdwNumEntries <= 0)
        {
            return new List<IVocom2Info>(0);
        }

        if (resultCode == 0)
        {
            var deviceList = new List<IVocom2Info>((int)pdwNumEntries);

            for (var i = 0; i < pdwNumEntries; i++)
            {
                var multicastData = new byte[Multicast2.Length];
                Array.Copy(pMulticastData, i * Multicast2.Length, multicastData, 0, Multicast2.Length);

                var multicast2 = vocomLocateProxy.ByteArrayToStructure<Multicast2>(multicastData);

                try
                {
                    deviceList.Add(ParseVocom2Info(multicast2));
                }
                catch (Exception e)
                {
                    throw new DeviceInformationParseException("Failed to parse info from GetDeviceList2Ex", e);
                }
            }

            return deviceList;
        }

        throw new FailedToGetDeviceListException($"Failed to GetDeviceList2Ex, got response code: {resultCode}");
    }

    /// <summary>
    /// Maps every Multicast2 field that IVocom2Info receives. Beyond the Multicast overloads, it
    /// also fills KL30mV, OBD8, the digital inputs, the smart cable, SF2 and WLAN fields.
    /// PairingKey is always empty, and each flag byte becomes true for any non-zero value. DateTime
    /// is written with the invariant culture, so its text does not depend on the machine's locale.
    /// </summary>
    private IVocom2Info ParseVocom2Info(Multicast2 multicast2)
    {
        return new Vocom2Info
        {
            ConnectionType = slpParser.ParseConnectionType(multicast2.ConnectionType),
            DeviceId = int.Parse(multicast2.DeviceId),
            DeviceName = multicast2.DeviceName,
            DeviceStatus = slpParser.ParseStatus(multicast2.DeviceStatus),
            DeviceVariant = slpParser.ParseDeviceVariant(multicast2.DeviceVariant),
            IpAddress = multicast2.Ipv4Address,
            PackageVersion = multicast2.PackageVersion,
            SerialNumber = multicast2.SerialNumber,
            PairedTester = multicast2.PairedTester,
            PairingKey = string.Empty,
            Kl15 = multicast2.Kl15 > 0,
            Kl30 = multicast2.Kl30 > 0,
            DateTime = multicast2.DateTime.ToString(CultureInfo.InvariantCulture),
            WlanSignalStrength = slpParser.ParseWlanSignalStrength(multicast2.WlanSignalStrength),
            IPv4 = multicast2.Ipv4Address,
            IPv6 = multicast2.Ipv6Address,
            PackageDate = multicast2.PackageDate,
            VersionBootImage = multicast2.VersionBootimage,
            VersionAppImage = multicast2.VersionAppimage,
            UpdateStatusBoot = multicast2.UpdateStatusBoot > 0,
            UpdateStatusApp = multicast2.UpdateStatusApp > 0,
            CurrentImageBoot = multicast2.CurrentImageBoot > 0,
            CurrentImageApp = multicast2.CurrentImageApp > 0,
            WlanMac = multicast2.WlanMac,
            HwVerCPU = multicast2.HWVerCPU,
            HwVerVehicle = multicast2.HWVerVehicle,
            HwVerProduct = multicast2.HWVerProduct,
            UpdateFrequency = (int)multicast2.UpdateFrequency,
            KL30mV = (int)multicast2.KL30mV,
            OBD8 = (int)multicast2.OBD8mV,
            Temp = multicast2.TemperatureC,
            KeyOn = multicast2.KeyOn,
            KL30On = multicast2.Kl30 > 0,
            DigIn1 = multicast2.DigIn1 ? 1 : 0,
            DigIn2 = multicast2.DigIn2 ? 1 : 0,
            DigIn3 = multicast2.DigIn3 ? 1 : 0,
            EOL = multicast2.EOL ? 1 : 0,
            DoipState = (int)(byte)multicast2.DoipState,
            SF2Time = multicast2.Sf2LastUpdate,
            IsSmartCablePresent = multicast2.SmartCablePresent,
            SmartCableSoftwareVersion = multicast2.SmartCableSoftwareVersion,
            SmartCableHardwareRevision = multicast2.SmartCableHardwareRevision,
            SmartCableSerialNumber = multicast2.SmartCableSerialNumber,
            SmartCableProductionDate = multicast2.SmartCableProductionDate,
            SmartCablePartNumber = multicast2.SmartCablePartNumber,
            SF2Version = multicast2.Sf2FwVersion,
            AuthenticationMethod = slpParser.ParseAuthenticationMethod(multicast2.Sf2FwVersion),
            FPGAVersion = multicast2.Sf2FpgaVersion,
            SSID = multicast2.WlanSSID,
            WlanAuthType = (int)(byte)multicast2.WlanAuthType,
            WlanEncrType = (int)(byte)multicast2.WlanEncryption
        };
    }

    /// <summary>
    /// Forwards the Multicast properties to the field-by-field overload, which fills only the
    /// fields this layout carries.
    /// </summary>
    private IVocom2Info ParseVocom2Info(Multicast multicast)
    {
        return ParseVocom2Info(
            multicast.SerialNumber,
            multicast.DeviceId,
            multicast.DeviceName,
            multicast.DeviceStatus,
            multicast.DeviceVariant,
            multicast.ConnectionType,
            multicast.Ipv4Address,
            multicast.Ipv6Address,
            multicast.PackageVersion,
            multicast.PackageDate,
            multicast.VersionBootimage,
            multicast.VersionAppimage,
            multicast.PairedTester,
            multicast.Kl15,
            multicast.Kl30,
            multicast.DateTime,
            multicast.WlanSignalStrength,
            multicast.UpdateStatusBoot,
            multicast.UpdateStatusApp,
            multicast.CurrentImageBoot,
            multicast.CurrentImageApp,
            multicast.WlanMac,
            multicast.HWVerCPU,
            multicast.HWVerVehicle,
            multicast.HWVerProduct);
    }

    /// <summary>
    /// Properties of Vocom2Info that have no parameter here keep their default values. int.Parse
    /// throws for a deviceId that is not numeric, and the caller wraps that exception.
    /// </summary>
    private IVocom2Info ParseVocom2Info(
        string serialNumber,
        string deviceId,
        string deviceName,
        string deviceStatus,
        byte deviceVariant,
        string connectionType,
        string ipv4Address,
        string ipv6Address,
        string packageVersion,
        string packageDate,
        string versionBootimage,
        string versionAppimage,
        string pairedTester,
        byte kl15,
        byte kl30,
        DateTime dateTime,
        string wlanSignalStrength,
        byte updateStatusBoot,
        byte updateStatusApp,
        byte currentImageBoot,
        byte currentImageApp,
        string wlanMac,
        string hwVerCPU,
        string hwVerVehicle,
        string hwVerProduct)
    {
        return new Vocom2Info
        {
            ConnectionType = slpParser.ParseConnectionType(connectionType),
            DeviceId = int.Parse(deviceId),
            DeviceName = deviceName,
            DeviceStatus = slpParser.ParseStatus(deviceStatus),
            DeviceVariant = slpParser.ParseDeviceVariant(deviceVariant),
            IpAddress = ipv4Address,
            PackageVersion = packageVersion,
            SerialNumber = serialNumber,
            PairedTester = pairedTester,
            PairingKey = string.Empty,
            Kl15 = kl15 > 0,
            Kl30 = kl30 > 0,
            DateTime = dateTime.ToString(CultureInfo.InvariantCulture),
            WlanSignalStrength = slpParser.ParseWlanSignalStrength(wlanSignalStrength),
            IPv4 = ipv4Address,
            IPv6 = ipv6Address,
            PackageDate = packageDate,
            VersionBootImage = versionBootimage,
            VersionAppImage = versionAppimage,
            UpdateStatusBoot = updateStatusBoot > 0,
            UpdateStatusApp = updateStatusApp > 0,
            CurrentImageBoot = currentImageBoot > 0,
            CurrentImageApp = currentImageApp > 0,
            WlanMac = wlanMac,
            HwVerCPU = hwVerCPU,
            HwVerVehicle = hwVerVehicle,
            HwVerProduct = hwVerProduct
        };
    }
}
