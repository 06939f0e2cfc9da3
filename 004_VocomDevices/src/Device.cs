/*
 * Keeps the observable state of one interface device: identity, connection, pairing, network
 * settings, firmware images, smart cable data and live voltage and input readings. Nearly every
 * property is stored through the base class's GetValue/SetValue, so each assignment can raise a
 * change event. Derived properties carry ControlledBy attributes that name the properties they are
 * computed from. A device descriptor is built from a serial number, refreshed from another
 * instance with DeepCopy, and compared with HasChanged or HasDynamicDataChanged to decide whether
 * an update matters. Capability data is computed lazily and cached under a lock, and the cache is
 * reset whenever one of its inputs changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Runtime.InteropServices;
using VocomInterface;
using VocomInterface.Data;
using VocomInterface.Logging;
using VocomInterface.Settings;
using VocomViewModel;
using VocomViewModel.Data;
using VocomViewModel.Wpf;
using VocomDevices.LocateDllApi.Constants;

namespace VocomDevices
{
    /// <summary>
    /// Implements several device interfaces, so one instance can serve as the data record, the
    /// status record and the GUI view model for the same device.
    /// </summary>
    public class Device : INotifyPropertyChangedDictionaryImpl, IDevice, IDeviceMulticast, IDeviceStatus, IDeviceManagement, IDeviceGui, IDeviceManagementInt
    {
        #region Constants
        private const int ERROR_SUCCESS = 0;
        #endregion

        #region Static data
        /// <summary>
        /// Shared by all Device instances and must be assigned before VariantName or any tooltip
        /// getter runs, because those getters dereference it without a check.
        /// </summary>
        internal static IDeviceLangResources LangResources { get; set; }

        /// <summary>
        /// Read once when the type is initialised. CanExecute uses this cached value, while
        /// PairingEnabled queries the registry accessor again on every evaluation.
        /// </summary>
        private static readonly bool IsPairingCheckEnabled = Vocom2Registry.IsPairingCheckEnabled;

        /// <summary>
        /// Names of properties that change with every status poll. At Debug level their change
        /// events are not logged; at DebugAll level they are.
        /// </summary>
        private static string[] logFilterList =
        {
            nameof(DateTime),
            nameof(LastUpdate),
            nameof(LastTimeSync),
            nameof(HysteresisState),
            nameof(HysteresisTime),
            nameof(BatteryVoltage),
            nameof(Kl15mV),
            nameof(Kl30mV),
            nameof(OBD8mV),
            nameof(DigIn3mV),
        };
        #endregion

        #region Native methods
        [DllImport("Iphlpapi.dll", EntryPoint = "ConvertInterfaceIndexToLuid", SetLastError = true)]
        private static extern int ConvertInterfaceIndexToLuid(uint interfaceIndex, ref ulong interfaceLuid);

        [DllImport("Iphlpapi.dll", EntryPoint = "ConvertInterfaceLuidToGuid", SetLastError = true)]
        private static extern int ConvertInterfaceLuidToGuid(ref ulong interfaceLuid, ref Guid interfaceGuid);

        /// <summary>
        /// Turns a network interface index into the interface GUID in two native steps: index to
        /// LUID, then LUID to GUID. The LUID step runs first because the GUID call needs its
        /// output. The result is the first non-zero Win32 code, or ERROR_SUCCESS when both steps
        /// succeed.
        /// </summary>
        private static int ConvertInterfaceIndexToGuid(uint interfaceIndex, out Guid interfaceGuid)
        {
            ulong interfaceLuid = 0;
            interfaceGuid = Guid.Empty;

            // If this call fails, the GUID lookup is skipped and its error code is returned, so
            // callers must check the result before they trust interfaceGuid.
            int result = ConvertInterfaceIndexToLuid(interfaceIndex, ref interfaceLuid);
            if (result == ERROR_SUCCESS)
            {
                result = ConvertInterfaceLuidToGuid(ref interfaceLuid, ref interfaceGuid);
            }

            return result;
        }
        #endregion

        #region Private data
        /// <summary>
        /// Set only by the serial-number constructor. The other constructors leave it false, so
        /// those instances never write change logs.
        /// </summary>
        private bool Debug { get; }

        private bool DebugAll { get; }

        /// <summary>
        /// Lazily built capability cache; null means it has to be recomputed on the next read of
        /// Capabilities. It is guarded by capabilitiesLock.
        /// </summary>
        private VocomCapabilities? capabilities;

        private readonly object capabilitiesLock = new object();

        /// <summary>
        /// Backing flag for IsRedConformityChecked. The State setter clears it whenever the device
        /// enters a transient state.
        /// </summary>
        private bool isRedConformityChecked;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds a placeholder device. IsUnknown and IsShadow are assigned before Clear because
        /// they are get-only and feed IsLive. Such a device is never live, because either flag
        /// makes IsLive false.
        /// </summary>
        public Device(bool isUnknown = false, bool isShadow = false)
            : base(true, true)  // NOTE: specified as true in order not to break behavior
        {
            IsUnknown = isUnknown;
            IsShadow = isShadow;

            // Clear runs every setter, so the new instance starts with empty strings, zero
            // readings and State.Init instead of type defaults.
            Clear();
        }

        /// <summary>
        /// Builds a real device descriptor from its serial number key. A null key is stored as an
        /// empty string, and the key's numeric value decides whether debug logging is enabled for
        /// this instance.
        /// </summary>
        public Device(string serialNumberKey)
            : base(true, false)  // NOTE: specified as true in order not to break behavior
        {
            Clear();

            // SerialNumber has to be set before Debug and DebugAll are computed, because IsLive
            // depends on NumericSerialNumber. For example, "12345" yields 12345 and a live device,
            // while "ABC" yields 0, so IsLive is false and both log flags stay false.
            SerialNumber = string.IsNullOrEmpty(serialNumberKey) ? string.Empty : serialNumberKey;

            Debug = IsLive && Logger.IsActive(LogLevel.Debug);
            DebugAll = IsLive && Logger.IsActive(LogLevel.DebugAll);
        }

        /// <summary>
        /// Builds a copy of an existing device. A null device or one without a serial number gives
        /// a cleared instance. Debug and DebugAll stay false here.
        /// </summary>
        public Device(Device presentDevice)
            : base(true, false)  // NOTE: specified as true in order not to break behavior
        {
            DeepCopy(presentDevice);
        }
        #endregion


        #region Public properties
        /// <summary>
        /// Assigned by reference, including in DeepCopy, so copies share the same ConnectionItem
        /// object.
        /// </summary>
        public ConnectionItem EndPoint { get; set; } = null;

        public string SerialNumber
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                // The derived values are refreshed only when SetValue reports a change, so
                // assigning the same serial again neither re-parses it nor drops the capability
                // cache.
                if (SetValue(value))
                {
                    // Parses with int.TryParse: "0042" gives 42, "-5" gives -5, while "A123" or a
                    // value beyond int range such as "99999999999" gives 0, which also makes
                    // IsLive false.
                    if (int.TryParse(SerialNumber, out int serialNumber))
                    {
                        NumericSerialNumber = serialNumber;
                    }
                    else
                    {
                        NumericSerialNumber = 0;
                    }

                    // Reset to fetch capabilities
                    ResetCapabilities();
                }
            }
        }

        /// <summary>
        /// Written only by the SerialNumber setter, which keeps the two values consistent.
        /// </summary>
        public int NumericSerialNumber
        {
            get
            {
                return GetValue<int>();
            }
            private set
            {
                SetValue(value);
            }
        }


        public uint UpdateFrequency
        {
            get
            {
                return GetValue<uint>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool IsPreferredDevice
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string Identifier
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string Name
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Variant is one of the inputs of VocomCapabilities, so a change here resets the cache and
        /// the next read of Capabilities recomputes it.
        /// </summary>
        public Variant Variant
        {
            get
            {
                return GetValue<Variant>();
            }
            set
            {
                if (SetValue(value))
                {
                    // Reset to fetch capabilities
                    ResetCapabilities();
                }
            }
        }

        /// <summary>
        /// Maps MT1, MT2 and MT3 to localized names from LangResources. Unknown and any other
        /// variant give an empty string.
        /// </summary>
        [ControlledBy(nameof(Variant))]
        public string VariantName
        {
            get
            {
                switch (Variant)
                {
                    case Variant.MT1:
                        return LangResources.Variant1Naming;
                    case Variant.MT2:
                        return LangResources.Variant2Naming;
                    case Variant.MT3:
                        return LangResources.Variant3Naming;
                    default:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// Reading this can build the capability cache and raise a Capabilities change event, so
        /// even ToString can fire notifications.
        /// </summary>
        [ControlledBy(nameof(Capabilities))]
        public VocomGeneration Generation => Capabilities.Generation;

        /// <summary>
        /// Unsigned counter value copied as-is from the device. It is excluded from HasChanged and
        /// from Debug-level logging.
        /// </summary>
        public uint DateTime
        {
            get
            {
                return GetValue<uint>();
            }
            set
            {
                SetValue(value);
            }
        }

        public DateTime LastTimeSync
        {
            get
            {
                return GetValue<DateTime>();
            }
            set
            {
                SetValue(value);
            }
        }

        public State State
        {
            get
            {
                return GetValue<State>();
            }
            set
            {
                // The follow-up steps run only on a real change. IsTransient reads the new state,
                // so entering Init or any other state besides ReadyForPairing and Connected, or
                // being in a reboot, forces the red conformity check to be done again.
                if (SetValue(value))
                {
                    if(IsTransient)
                    {
                        IsRedConformityChecked = false;
                    }

                    Logger.Debug($"{SerialNumber} ----> New device state is: {value}", nameof(State));
                    // Posted asynchronously to the GUI dispatcher so WPF command bindings re-query
                    // CanExecute on the UI thread, even when the state is changed from a
                    // background thread.
                    GuiDispatcher.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                }
            }
        }

        public ConnectionType ConnectionType
        {
            get
            {
                return GetValue<ConnectionType>();
            }
            set
            {
                SetValue(value);
            }
        }

        public State HysteresisState
        {
            get
            {
                return GetValue<State>();
            }
            set
            {
                SetValue(value);
            }
        }

        public long HysteresisTime
        {
            get
            {
                return GetValue<long>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(State))]
        [ControlledBy(nameof(RebootState))]
        [ControlledBy(nameof(ConnectionType))]
        [ControlledBy(nameof(PairingState))]
        public bool PairingEnabled
        {
            get
            {
                // True only when the device is ReadyForPairing and not rebooting, and pairing is
                // not blocked by another client. For example, over WLAN with PairingState
                // OtherDevicePaired and the registry check enabled this is false, while the same
                // device over USB gives true.
                return State == State.ReadyForPairing && !IsReboot && (IsUSBConnection || PairingState != PairingType.OtherDevicePaired || !Vocom2Registry.IsPairingCheckEnabled);
            }
        }

        [ControlledBy(nameof(State))]
        [ControlledBy(nameof(CanExecute))]
        [ControlledBy(nameof(RebootState))]
        public bool EditRebootEnabled
        {
            get
            {
                // Reboot editing requires the same ready, non-rebooting state as pairing, and it
                // also requires CanExecute, so a device without a serial number is never editable.
                return State == State.ReadyForPairing && CanExecute && !IsReboot;
            }
        }

        [ControlledBy(nameof(Capabilities))]
        public bool HasDoIPInterface
        {
            get
            {
                return Capabilities.HasDoIPInterface;
            }
        }

        [ControlledBy(nameof(Capabilities))]
        public bool HasWlanInterface
        {
            get
            {
                return Capabilities.HasWlanInterface;
            }
        }

        [ControlledBy(nameof(ConnectionType))]
        public bool IsWLANConnection
        {
            // Three connection types count as WLAN: client, access point and custom WLAN. Every
            // other type, including Usb and None, is treated as not wireless.
            get { return ConnectionType == ConnectionType.WlanClient || ConnectionType == ConnectionType.WlanAccessPoint || ConnectionType == ConnectionType.CustomWlan; }
        }

        [ControlledBy(nameof(Capabilities))]
        public bool HasUsbInterface => Capabilities.HasUsbInterface;

        [ControlledBy(nameof(ConnectionType))]
        public bool IsUSBConnection { get { return ConnectionType == ConnectionType.Usb; } }


        public bool IPv4Enable
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool IPv6Enable
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string IPv4Address
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string IPv4SubnetMask
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(ContainsMulticast2))]
        [ControlledBy(nameof(IPv4Enable))]
        public bool IPv4SubnetMaskAvailable
        {
            get
            {
                // The subnet mask is only offered when the device reported the newer multicast
                // data and IPv4 is enabled.
                return ContainsMulticast2 && IPv4Enable;
            }
        }

        public string IPv6Address
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please use 'InterfaceIndex' instead")]
        [ControlledBy(nameof(InterfaceIndex))]
        public uint IPv6Index
        {
            // Obsolete alias. Writing it goes through the InterfaceIndex setter, so InterfaceGuid
            // is updated too.
            get
            {
                return InterfaceIndex;
            }
            set
            {
                InterfaceIndex = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please use 'InterfaceIndex' instead")]
        [ControlledBy(nameof(InterfaceIndex))]
        public uint IPv6InterfaceIndex
        {
            get
            {
                return InterfaceIndex;
            }
            set
            {
                InterfaceIndex = value;
            }
        }

        public uint InterfaceIndex
        {
            get
            {
                return GetValue<uint>();
            }
            set
            {
                // InterfaceGuid is recomputed only when the index actually changes. If the native
                // conversion fails, it falls back to Guid.Empty, so it never holds a value from an
                // older index.
                if (SetValue(value))
                {
                    // Also set InterfaceGuid - this is the field which is relevant to use at API level
                    InterfaceGuid = (ConvertInterfaceIndexToGuid(value, out Guid gi) == ERROR_SUCCESS) ? gi : Guid.Empty;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("Please use 'InterfaceGuid' instead")]
        [ControlledBy(nameof(InterfaceGuid))]
        public Guid IPv6InterfaceGuid => InterfaceGuid;

        /// <summary>
        /// Has a private setter and is written only from the InterfaceIndex setter, so DeepCopy and
        /// Clear reach it only through InterfaceIndex.
        /// </summary>
        public Guid InterfaceGuid
        {
            get
            {
                return GetValue<Guid>();
            }
            private set
            {
                SetValue(value);
            }
        }

        public string WlanSignalStrength
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string TesterId
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public PairingType PairingState
        {
            get
            {
                return GetValue<PairingType>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(PairingState))]
        public bool IsPaired
        {
            // Only ThisDevicePaired counts. PairingDataNotSet and OtherDevicePaired both give
            // false.
            get { return PairingState == PairingType.ThisDevicePaired; }
        }

        [ControlledBy(nameof(Capabilities))]
        [ControlledBy(nameof(PairingState))]
        [ControlledBy(nameof(ConnectionType))]
        public bool IsPaired2
        {
            get
            {
                // Stricter than IsPaired: the device must also have a WLAN interface and currently
                // be connected over WLAN. A paired device reached over USB gives false.
                return IsPaired && HasWlanInterface && IsWLANConnection;
            }
        }

        [ControlledBy(nameof(Capabilities))]
        [ControlledBy(nameof(PairingState))]
        [ControlledBy(nameof(ConnectionType))]
        public bool CanExecute
        {
            get
            {
                // An empty serial number always gives false. Otherwise any one of these is enough:
                // a USB link, this client being paired, the cached pairing check being disabled,
                // or a WLAN link where no other client is paired.
                return !string.IsNullOrEmpty(SerialNumber) && (IsUSBConnection || IsPaired || !IsPairingCheckEnabled || (IsWLANConnection && PairingState != PairingType.OtherDevicePaired));
            }
        }

        public bool UpdateStatusBootIsBroken
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool UpdateStatusAppIsBroken
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public byte CurrentImageBoot
        {
            get
            {
                return GetValue<byte>();
            }
            set
            {
                SetValue(value);
            }
        }

        public byte CurrentImageApp
        {
            get
            {
                return GetValue<byte>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string PackageVersion
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string PackageDate
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(PackageDate))]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please use 'PackageDate' instead")]
        public string PackageData
        {
            get { return PackageDate; }
            set { PackageDate = value; }
        }

        public string VersionBootImage
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(VersionBootImage))]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please use 'VersionBootImage' instead")]
        public string VersionBootimage
        {
            get { return VersionBootImage; }
            set { VersionBootImage = value; }
        }

        public string VersionAppImage
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(VersionAppImage))]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please use 'VersionAppImage' instead")]
        public string VersionAppimage
        {
            get { return VersionAppImage; }
            set { VersionAppImage = value; }
        }

        public bool Kl15On
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool Kl30On
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string HardwareVersionCPU
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string HardwareVersionVehicle
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string HardwareVersionProduct
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                if (SetValue(value))
                {
                    // Reset to fetch capabilities
                    ResetCapabilities();
                }
            }
        }

        [ControlledBy(nameof(Capabilities))]
        public string HardwareIrNumberProduct { get { return Capabilities.ProductHardwareIRNumber; } }

        [ControlledBy(nameof(Capabilities))]
        public char HardwareRevisionProduct { get { return Capabilities.ProductHardwareRevision; } }

        public string WlanMacAddress
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public uint Kl30mV
        {
            get
            {
                return GetValue<uint>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(Kl30mV))]
        public float Kl30V { get { return Kl30mV / 1000F; } }

        public uint Kl15mV
        {
            get
            {
                return GetValue<uint>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(Kl15mV))]
        public float Kl15V { get { return Kl15mV / 1000F; } }

        public uint OBD8mV
        {
            get
            {
                return GetValue<uint>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(OBD8mV))]
        public float OBD8V { get { return OBD8mV / 1000F; } }

        public uint DigIn3mV
        {
            get
            {
                return GetValue<uint>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(DigIn3mV))]
        public float DigIn3V { get { return DigIn3mV / 1000F; } }

        public int Temperature
        {
            get
            {
                return GetValue<int>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool KeyOn
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool DigIn1
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool DigIn2
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool DigIn3
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool EOL
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public DoipStatus DoipState
        {
            get
            {
                return GetValue<DoipStatus>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string LastUpdate
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        [ControlledBy(nameof(Kl30mV))]
        public float BatteryVoltage
        {
            get
            {
                float batteryVoltage = 0f;
                // Readings below 1000 mV are reported as 0 V, so noise near zero shows as no
                // battery. For example, 850 mV gives 0 and 12450 mV gives 12.45.
                if (Kl30mV >= 1000)
                {
                    batteryVoltage = Kl30V;
                }

                return batteryVoltage;
            }
        }

        public bool SmartCablePresent
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string SmartCableSoftwareVersion
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string SmartCableHardwareRevision
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string SmartCableSerialNumber
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string SmartCableProductionDate
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string SmartCablePartNumber
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string Sf2FirmwareVersion
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string Sf2FpgaVersion
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string CurrentSSID
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        public WlanAuthType CurrentWlanAuthType
        {
            get
            {
                return GetValue<WlanAuthType>();
            }
            set
            {
                SetValue(value);
            }
        }

        public WlanEncryption CurrentWlanEncrType
        {
            get
            {
                return GetValue<WlanEncryption>();
            }
            set
            {
                SetValue(value);
            }
        }

        public WlanQuality CurrentWlanQuality
        {
            get
            {
                return GetValue<WlanQuality>();
            }
            set
            {
                SetValue(value);
            }
        }

        public BatteryQuality CurrentVbatQuality
        {
            get
            {
                return GetValue<BatteryQuality>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool ErrorState
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public FirmwareType FirmwareType
        {
            get
            {
                return GetValue<FirmwareType>();
            }
            set
            {
                SetValue(value);
            }
        }

        public FirmwareTest TestFirmwareType
        {
            get
            {
                return GetValue<FirmwareTest>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// TpmPresent is the fourth capability input, so a real change here also invalidates the
        /// cache.
        /// </summary>
        public bool TpmPresent
        {
            get { return GetValue<bool>(); }
            set
            {
                if (SetValue(value))
                {
                    // Reset to fetch capabilities
                    ResetCapabilities();
                }
            }
        }

        public bool IsStandard
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Fixed at construction; the copy and serial-number constructors leave it false.
        /// </summary>
        public bool IsUnknown { get; }

        public bool IsShadow { get; }

        /// <summary>
        /// A device is live only if it is neither unknown nor a shadow and has a non-zero numeric
        /// serial. A non-numeric serial such as "ABC" therefore counts as not live.
        /// </summary>
        public bool IsLive => !IsUnknown && !IsShadow && NumericSerialNumber != 0;

        /// <summary>
        /// Plain auto-properties from here on do not go through SetValue, so changing them raises
        /// no change event by itself.
        /// </summary>
        public bool InUse { get; set; }

        public long ValidTime { get; set; }

        public RebootTypeEnum RebootState { get; set; }

        /// <summary>
        /// Only Instigation and Reboot count as rebooting; Unknown and Timeout do not.
        /// </summary>
        public bool IsReboot => RebootState == RebootTypeEnum.Instigation || RebootState == RebootTypeEnum.Reboot;

        /// <summary>
        /// Any reboot, or any state besides ReadyForPairing and Connected, counts as transient.
        /// </summary>
        public bool IsTransient => IsReboot || (State != State.ReadyForPairing && State != State.Connected);

        public bool IsUpdate { get; private set; }

        /// <summary>
        /// Only way to change IsUpdate from outside, because its setter is private.
        /// </summary>
        public void SetUpdating(bool isUpdating)
        {
            IsUpdate = isUpdating;
        }

        public bool IsSupportingOnlyWpa2 => Capabilities.IsSupportingOnlyWpa2;

        public bool IsRedConformityChecked
        {
            // Reads as true for devices whose capabilities say they support only WPA2, even after
            // the State setter clears the backing flag.
            get { return isRedConformityChecked || IsSupportingOnlyWpa2; }
            set { isRedConformityChecked = value; }
        }

        public Task GetDeviceStatusTask { get; set; }

        /// <summary>
        /// Device status counts as present only when both the firmware and the FPGA version strings
        /// are non-blank.
        /// </summary>
        public bool ContainsDeviceStatus => !string.IsNullOrWhiteSpace(Sf2FirmwareVersion) && !string.IsNullOrWhiteSpace(Sf2FpgaVersion);

        public bool ContainsMulticast2
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public bool IsSF2SecureFirmwareInstalled
        {
            get
            {
                // An explicit firmware type wins: Secure gives true and any other non-Normal type
                // gives false.
                if (FirmwareType != FirmwareType.Normal)
                {
                    return FirmwareType == FirmwareType.Secure;
                }

                // For Normal firmware, the result depends on parsing the reported firmware
                // version, and only when device status has been received.
                return ContainsDeviceStatus && VocomFirmwareDefines.IsSF2SecureFirmware(Sf2FirmwareVersion);
            }
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Resetting does not raise a change event itself. The event fires on the next read of
        /// Capabilities, when the getter rebuilds the value.
        /// </summary>
        private void ResetCapabilities()
        {
            lock (capabilitiesLock)
            {
                capabilities = null;
            }
        }

        /// <summary>
        /// Combines SerialNumber, Variant, HardwareVersionProduct and TpmPresent. Each of those
        /// setters resets the cache, so the value always matches the current inputs when it is
        /// read.
        /// </summary>
        [ControlledBy(nameof(SerialNumber))]
        [ControlledBy(nameof(Variant))]
        [ControlledBy(nameof(HardwareVersionProduct))]
        [ControlledBy(nameof(TpmPresent))]
        private VocomCapabilities Capabilities
        {
            get
            {
                bool notify = false;

                try
                {
                    lock (capabilitiesLock)
                    {
                        // Initially? Then fetch capabilities
                        if (!capabilities.HasValue)
                        {
                            // Built inside the lock so that concurrent readers create it only
                            // once. The notify flag marks that dependents must be told.
                            capabilities = new VocomCapabilities(SerialNumber, Variant, HardwareVersionProduct, TpmPresent);
                            notify = true;
                        }

                        // Finally return the capabilities
                        return capabilities.Value;
                    }
                }
                finally
                {
                    // Notify outside lock to avoid recursion
                    if (notify)
                    {
                        NotifyPropertyChanged(nameof(Capabilities));
                    }
                }
            }
        }
        #endregion


        #region Public methods

        [ControlledByAttribute(nameof(ConnectionType))]
        public string ConnectionToolTip
        {
            get
            {
                // Writes to the shared ToolTip field before returning it. The result is the
                // localized prefix plus the enum name, for example "<prefix> - Usb".
                ToolTip = LangResources.ToolTipDeviceConnection + " - " + ConnectionType.ToString();
                return ToolTip;
            }
        }

        [ControlledByAttribute(nameof(State))]
        public string StateToolTip
        {
            get
            {
                ToolTip = LangResources.ToolTipDeviceState + " - " + State.ToString();
                return ToolTip;
            }
        }

        /// <summary>
        /// Scratch field overwritten by each tooltip getter. Its value only means something right
        /// after a getter has run.
        /// </summary>
        string ToolTip;

        [ControlledByAttribute(nameof(IsPaired2))]
        [ControlledByAttribute(nameof(PairingState))]
        [ControlledByAttribute(nameof(Variant))]
        public string PairToolTip
        {
            get
            {
                // Defaults to the not-paired text. Only devices with a WLAN interface can report
                // Paired or paired-by-other; all others keep the default.
                ToolTip = LangResources.PairingNotInfo;
                if (HasWlanInterface)
                {
                    if (IsPaired2)
                    {
                        ToolTip = LangResources.Paired;
                    }
                    else if (PairingState == PairingType.OtherDevicePaired)
                    {
                        ToolTip = LangResources.PairingIsOtherInfo;
                    }
                }
                return ToolTip;
            }
        }
        /// <summary>
        /// Copies the descriptor and status properties of presentDevice into this instance through
        /// their setters. Each change therefore fires its event and runs setter logic, such as
        /// serial parsing, capability resets, GUID lookup and the State setter's logging and
        /// dispatch.
        /// </summary>
        public void DeepCopy(Device presentDevice)
        {
            // Copying onto itself is skipped, so no setters run and no events fire.
            if(ReferenceEquals(this, presentDevice))
            {
                return;
            }
            
            // A null source or one without a serial number resets this instance instead of
            // copying.
            if (presentDevice == null)
            {
                Clear();
                return;
            }

            if (String.IsNullOrEmpty(presentDevice.SerialNumber))
            {
                Clear();
                return;
            }

            // Reset to fetch capabilities
            ResetCapabilities();

            // Copy information from the obtained present device
            EndPoint = presentDevice.EndPoint;
            // EndPoint is shared by reference. LastTimeSync, RebootState, InUse, ValidTime,
            // IsUpdate and the construction-time flags are not copied and keep this instance's
            // values.
            SerialNumber = presentDevice.SerialNumber;
            UpdateFrequency = presentDevice.UpdateFrequency;
            IsPreferredDevice = presentDevice.IsPreferredDevice;
            Name = presentDevice.Name;
            Identifier = presentDevice.Identifier;
            Variant = presentDevice.Variant;
            DateTime = presentDevice.DateTime;
            State = presentDevice.State;
            ConnectionType = presentDevice.ConnectionType;
            IPv4Enable = presentDevice.IPv4Enable;
            IPv6Enable = presentDevice.IPv6Enable;
            IPv4Address = presentDevice.IPv4Address;
            IPv6Address = presentDevice.IPv6Address;
            WlanSignalStrength = presentDevice.WlanSignalStrength;
            TesterId = presentDevice.TesterId;
            // Only the index is copied. The setter derives InterfaceGuid again on this side.
            InterfaceIndex = presentDevice.InterfaceIndex;
            PairingState = presentDevice.PairingState;

            UpdateStatusBootIsBroken = presentDevice.UpdateStatusBootIsBroken;
            UpdateStatusAppIsBroken = presentDevice.UpdateStatusAppIsBroken;
            CurrentImageBoot = presentDevice.CurrentImageBoot;
            CurrentImageApp = presentDevice.CurrentImageApp;
            PackageVersion = presentDevice.PackageVersion;
            PackageDate = presentDevice.PackageDate;
            VersionBootImage = presentDevice.VersionBootImage;
            VersionAppImage = presentDevice.VersionAppImage;
            HardwareVersionCPU = presentDevice.HardwareVersionCPU;
            HardwareVersionVehicle = presentDevice.HardwareVersionVehicle;
            HardwareVersionProduct = presentDevice.HardwareVersionProduct;
            WlanMacAddress = presentDevice.WlanMacAddress;
            Kl15On = presentDevice.Kl15On;
            Kl30On = presentDevice.Kl30On;
            HysteresisState = presentDevice.HysteresisState;
            HysteresisTime = presentDevice.HysteresisTime;

            Kl30mV = presentDevice.Kl30mV;
            Kl15mV = presentDevice.Kl15mV;
            OBD8mV = presentDevice.OBD8mV;
            DigIn3mV = presentDevice.DigIn3mV;
            Temperature = presentDevice.Temperature;
            KeyOn = presentDevice.KeyOn;
            DigIn1 = presentDevice.DigIn1;
            DigIn2 = presentDevice.DigIn2;
            DigIn3 = presentDevice.DigIn3;
            EOL = presentDevice.EOL;
            DoipState = presentDevice.DoipState;
            LastUpdate = presentDevice.LastUpdate;

            SmartCablePresent = presentDevice.SmartCablePresent;
            SmartCableSoftwareVersion = presentDevice.SmartCableSoftwareVersion;
            SmartCableHardwareRevision = presentDevice.SmartCableHardwareRevision;
            SmartCableSerialNumber = presentDevice.SmartCableSerialNumber;
            SmartCableProductionDate = presentDevice.SmartCableProductionDate;
            SmartCablePartNumber = presentDevice.SmartCablePartNumber;

            Sf2FirmwareVersion = presentDevice.Sf2FirmwareVersion;
            Sf2FpgaVersion = presentDevice.Sf2FpgaVersion;

            CurrentSSID = presentDevice.CurrentSSID;
            CurrentWlanAuthType = presentDevice.CurrentWlanAuthType;
            CurrentWlanEncrType = presentDevice.CurrentWlanEncrType;

            CurrentWlanQuality = presentDevice.CurrentWlanQuality;
            CurrentVbatQuality = presentDevice.CurrentVbatQuality;

            ContainsMulticast2 = presentDevice.ContainsMulticast2;
            IPv4SubnetMask = presentDevice.IPv4SubnetMask;

            ErrorState = presentDevice.ErrorState;

            FirmwareType = presentDevice.FirmwareType;
            TestFirmwareType = presentDevice.TestFirmwareType;

            // TpmPresent is copied last and may reset the capability cache once more, so
            // Capabilities is rebuilt from the fully copied inputs.
            TpmPresent = presentDevice.TpmPresent;
        }

        /// <summary>
        /// Resets descriptor properties to empty or neutral values, then clears the live readings.
        /// Constructors and DeepCopy rely on it, and it keeps the string properties non-null for
        /// the Equals comparisons in HasChanged.
        /// </summary>
        public void Clear()
        {
            // Reset to fetch capabilities
            ResetCapabilities();

            SerialNumber = string.Empty;
            UpdateFrequency = 0;
            IsPreferredDevice = false;
            Name = string.Empty;
            Identifier = string.Empty;
            Variant = Variant.Unknown;
            DateTime = 0;
            // Setting Init triggers the State setter's logging and dispatcher post when the value
            // changes. It also clears the red conformity flag, because Init is transient.
            State = State.Init;
            ConnectionType = ConnectionType.None;
            IPv4Enable = false;
            IPv6Enable = false;
            IPv4Address = string.Empty;
            IPv6Address = string.Empty;
            WlanSignalStrength = string.Empty;
            TesterId = string.Empty;
            InterfaceIndex = 0;
            PairingState = PairingType.PairingDataNotSet;

            UpdateStatusBootIsBroken = false;
            UpdateStatusAppIsBroken = false;
            CurrentImageBoot = 0;
            CurrentImageApp = 0;
            PackageVersion = string.Empty;
            PackageDate = string.Empty;
            VersionBootImage = string.Empty;
            VersionAppImage = string.Empty;
            HardwareVersionCPU = string.Empty;
            HardwareVersionVehicle = string.Empty;
            HardwareVersionProduct = string.Empty;
            WlanMacAddress = string.Empty;
            Kl15On = false;
            Kl30On = false;
            HysteresisState = State.Init;
            HysteresisTime = 0;

            ContainsMulticast2 = false;
            IPv4SubnetMask = string.Empty;

            ErrorState = false;

            FirmwareType = FirmwareType.Normal;
            TestFirmwareType = FirmwareTest.None;
            TpmPresent = false;
            LastTimeSync = System.DateTime.MinValue;

            // The live readings are cleared last so a full Clear also resets everything that
            // HasDynamicDataChanged compares.
            ClearDeviceStatus();
        }

        /// <summary>
        /// Resets only the readings that change with each status poll, so a caller can drop stale
        /// status without touching identity, pairing or network settings. WLAN quality and battery
        /// quality are left as they are.
        /// </summary>
        public void ClearDeviceStatus()
        {
            Kl30mV = 0;
            Kl15mV = 0;
            OBD8mV = 0;
            DigIn3mV = 0;
            // Temperature is reset to -273 instead of 0.
            Temperature = -273;
            KeyOn = false;
            DigIn1 = false;
            DigIn2 = false;
            DigIn3 = false;
            EOL = false;
            DoipState = DoipStatus.None;
            LastUpdate = string.Empty;
            SmartCablePresent = false;
            SmartCableSoftwareVersion = string.Empty;
            SmartCableHardwareRevision = string.Empty;
            SmartCableSerialNumber = string.Empty;
            SmartCableProductionDate = string.Empty;
            SmartCablePartNumber = string.Empty;

            Sf2FirmwareVersion = string.Empty;
            Sf2FpgaVersion = string.Empty;

            // WiFi connectivity status
            CurrentSSID = string.Empty;
            CurrentWlanAuthType = WlanAuthType.Unknown;
            CurrentWlanEncrType = WlanEncryption.Unknown;
        }

        /// <summary>
        /// Compares this device with a newer descriptor and returns a three-state answer. It
        /// returns null when the serial numbers differ, true at the first differing descriptor
        /// property, and false when nothing relevant changed. presentDevice must be non-null.
        /// </summary>
        public bool? HasChanged(Device presentDevice)
        {
            // Serial number must be the same
            if (!SerialNumber.Equals(presentDevice.SerialNumber))
            {
                // A different serial number means a different device, so the answer is null
                // instead of true or false.
                return null;
            }

            // Ensure nothing changed that raises the need for a new event
            if (IsPreferredDevice != presentDevice.IsPreferredDevice)
            {
                return true;
            }

            // Equals is called on this instance's string, so the string must not be null; Clear
            // keeps it empty. Later checks use != and also tolerate null.
            if (!Name.Equals(presentDevice.Name))
            {
                return true;
            }

            if (!Identifier.Equals(presentDevice.Identifier))
            {
                return true;
            }

            if (Variant != presentDevice.Variant)
            {
                return true;
            }

            if (State != presentDevice.State)
            {
                return true;
            }

            if (ConnectionType != presentDevice.ConnectionType)
            {
                return true;
            }

            if (IPv4Enable != presentDevice.IPv4Enable)
            {
                return true;
            }

            if (IPv6Enable != presentDevice.IPv6Enable)
            {
                return true;
            }

            if (!IPv4Address.Equals(presentDevice.IPv4Address))
            {
                return true;
            }

            if (!IPv6Address.Equals(presentDevice.IPv6Address))
            {
                return true;
            }

            if (!TesterId.Equals(presentDevice.TesterId))
            {
                return true;
            }

            if (InterfaceIndex != presentDevice.InterfaceIndex)
            {
                return true;
            }

            if (PairingState != presentDevice.PairingState)
            {
                return true;
            }

            if (UpdateStatusBootIsBroken != presentDevice.UpdateStatusBootIsBroken)
            {
                return true;
            }

            if (UpdateStatusAppIsBroken != presentDevice.UpdateStatusAppIsBroken)
            {
                return true;
            }
            
            if (CurrentImageBoot != presentDevice.CurrentImageBoot)
            {
                return true;
            }
            
            if (CurrentImageApp != presentDevice.CurrentImageApp)
            {
                return true;
            }
            
            if (!PackageVersion.Equals(presentDevice.PackageVersion))
            {
                return true;
            }
            
            if (!PackageDate.Equals(presentDevice.PackageDate))
            {
                return true;
            }
            
            if (!VersionBootImage.Equals(presentDevice.VersionBootImage))
            {
                return true;
            }
            
            if (!VersionAppImage.Equals(presentDevice.VersionAppImage))
            {
                return true;
            }
            
            if (!HardwareVersionCPU.Equals(presentDevice.HardwareVersionCPU))
            {
                return true;
            }
            
            if (!HardwareVersionVehicle.Equals(presentDevice.HardwareVersionVehicle))
            {
                return true;
            }
            
            if (!HardwareVersionProduct.Equals(presentDevice.HardwareVersionProduct))
            {
                return true;
            }
            
            if (!WlanMacAddress.Equals(presentDevice.WlanMacAddress))
            {
                return true;
            }
            
            if (Kl15On != presentDevice.Kl15On)
            {
                return true;
            }
            
            if (Kl30On != presentDevice.Kl30On)
            {
                return true;
            }

            // Values that change with polling are deliberately not compared here: UpdateFrequency,
            // DateTime, WlanSignalStrength, hysteresis values, LastUpdate, voltages, WLAN and
            // battery quality, and ErrorState.
            if (SmartCablePresent != presentDevice.SmartCablePresent)
            {
                return true;
            }

            if (SmartCableSoftwareVersion != presentDevice.SmartCableSoftwareVersion)
            {
                return true;
            }
            
            if (SmartCableHardwareRevision != presentDevice.SmartCableHardwareRevision)
            {
                return true;
            }
            
            if (SmartCableSerialNumber != presentDevice.SmartCableSerialNumber)
            {
                return true;
            }
            
            if (SmartCableProductionDate != presentDevice.SmartCableProductionDate)
            {
                return true;
            }
            
            if (SmartCablePartNumber != presentDevice.SmartCablePartNumber)
            {
                return true;
            }

            if (Sf2FirmwareVersion != presentDevice.Sf2FirmwareVersion)
            {
                return true;
            }
            
            if (Sf2FpgaVersion != presentDevice.Sf2FpgaVersion)
            {
                return true;
            }

            if (CurrentSSID != presentDevice.CurrentSSID)
            {
                return true;
            }

            if (CurrentWlanAuthType != presentDevice.CurrentWlanAuthType)
            {
                return true;
            }

            if (CurrentWlanEncrType != presentDevice.CurrentWlanEncrType)
            {
                return true;
            }

            if (ContainsMulticast2 != presentDevice.ContainsMulticast2)
            {
                return true;
            }

            if (IPv4SubnetMask != presentDevice.IPv4SubnetMask)
            {
                return true;
            }

            if(FirmwareType != presentDevice.FirmwareType)
            {
                return true;
            }

            if (TestFirmwareType != presentDevice.TestFirmwareType)
            {
                return true;
            }

            if(TpmPresent != presentDevice.TpmPresent)
            {
                return true;
            }

            // No device relevant data have changed
            return false;
        }

        /// <summary>
        /// Checks the polled readings and ErrorState first, then defers to HasChanged. A reading
        /// difference therefore returns true even when the serials differ. For example, a different
        /// serial with the same readings gives null, but a different serial with a different Kl30mV
        /// gives true.
        /// </summary>
        public bool? HasDynamicDataChanged(Device presentDevice)
        {
            if (Kl30mV != presentDevice.Kl30mV)
            {
                return true;
            }

            if (Kl15mV != presentDevice.Kl15mV)
            {
                return true;
            }

            if (OBD8mV != presentDevice.OBD8mV)
            {
                return true;
            }

            if (DigIn3mV != presentDevice.DigIn3mV)
            {
                return true;
            }

            if (Temperature != presentDevice.Temperature)
            {
                return true;
            }

            if (KeyOn != presentDevice.KeyOn)
            {
                return true;
            }

            if (DigIn1 != presentDevice.DigIn1)
            {
                return true;
            }

            if (DigIn2 != presentDevice.DigIn2)
            {
                return true;
            }

            if (DigIn3 != presentDevice.DigIn3)
            {
                return true;
            }

            if (EOL != presentDevice.EOL)
            {
                return true;
            }

            if (DoipState != presentDevice.DoipState)
            {
                return true;
            }

            if (ErrorState != presentDevice.ErrorState)
            {
                return true;
            }

            // Serial number must be the same
            return HasChanged(presentDevice);
        }

        /// <summary>
        /// Lets callers raise an event for a property whose setter does not notify, such as the
        /// plain auto-properties like RebootState.
        /// </summary>
        public void ForceNotifyPropertyChanged(string propName) => NotifyPropertyChanged(propName);

        /// <summary>
        /// Logs the change according to the instance's log level and then always forwards it to the
        /// base class. Logging is skipped while notifications are suspended.
        /// </summary>
        protected override void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            // At DebugAll, every change is logged. Old and new values are included when the
            // extended event args are available; otherwise only the property name is logged.
            if (DebugAll && !IsSuspendedPropertyChanged)
            {
                if (args is PropertyChangedEventArgsEx exargs)
                {
                    Logger.Debug($"{SerialNumber} {args.PropertyName} changed: <{exargs.OldValue}> -> <{exargs.NewValue}>", nameof(NotifyPropertyChanged));
                }
                else
                {
                    Logger.Debug($"{SerialNumber} {args.PropertyName} changed.", nameof(NotifyPropertyChanged));
                }
            }
            else if (Debug && !IsSuspendedPropertyChanged)
            {
                // At Debug, only changes that carry old and new values are logged, and filtered
                // properties are skipped. For example, a Kl30mV change is not logged, while a
                // State change is.
                if (args is PropertyChangedEventArgsEx exargs)
                {
                    if (!logFilterList.Any(filter => args.PropertyName == filter))
                    {
                        Logger.Debug($"{SerialNumber} {args.PropertyName} changed: <{exargs.OldValue}> -> <{exargs.NewValue}>", nameof(NotifyPropertyChanged));
                    }
                }
            }

            // Forwarding happens regardless of the logging branches, so logging never suppresses a
            // change event.
            base.NotifyPropertyChanged(args);
        }

        /// <summary>
        /// Builds a single-line dump of the device. Strings are wrapped in angle brackets so empty
        /// values stay visible. Reading Generation may build the capability cache and raise an
        /// event.
        /// </summary>
        public override string ToString()
        {
            return $"SerialNumber: {SerialNumber}, " +
                 $"UpdateFrequency: {UpdateFrequency}, " +
                 $"IsPreferredDevice: {IsPreferredDevice}, " +
                 $"Name: <{Name}>, " +
                 $"Identifier: <{Identifier}>, " +
                 $"Generation: {Generation}, " +
                 $"Variant: {Variant}, " +
                 $"DateTime: {DateTime}, " +
                 $"State: {State}, " +
                 $"ErrorState: {ErrorState}, " +
                 $"ConnectionType: {ConnectionType}, " +
                 $"IPv4Enable: {IPv4Enable}, " +
                 $"IPv6Enable: {IPv6Enable}, " +
                 $"IPv4Address: <{IPv4Address}>, " +
                 $"IPv4SubnetMask: <{IPv4SubnetMask}>, " +
                 $"IPv6Address: <{IPv6Address}>, " +
                 $"WlanSignalStrength: <{WlanSignalStrength}>, " +
                 $"TesterId: <{TesterId}>, " +
                 $"InterfaceIndex: {InterfaceIndex}, " +
                 $"PairingState: {PairingState}, " +
                 $"TpmPresent: {TpmPresent}, " +
                 $"FirmwareType: {FirmwareType}, " +
                 $"TestFirmwareType: {TestFirmwareType}, " +
                 $"UpdateStatusBootIsBroken: {UpdateStatusBootIsBroken}, " +
                 $"UpdateStatusAppIsBroken: {UpdateStatusAppIsBroken}, " +
                 $"CurrentImageBoot: {CurrentImageBoot}, " +
                 $"CurrentImageApp: {CurrentImageApp}, " +
                 $"PackageVersion: <{PackageVersion}>, " +
                 $"PackageDate: <{PackageDate}>, " +
                 $"VersionBootImage: <{VersionBootImage}>, " +
                 $"VersionAppImage: <{VersionAppImage}>, " +
                 $"HardwareVersionCPU: <{HardwareVersionCPU}>, " +
                 $"HardwareVersionVehicle: <{HardwareVersionVehicle}>, " +
                 $"HardwareVersionProduct: <{HardwareVersionProduct}>, " +
                 $"WlanMacAddress: <{WlanMacAddress}>, " +
                 $"Kl15On: {Kl15On}, " +
                 $"Kl30On: {Kl30On}, " +
                 $"Kl30mV: {Kl30mV}, " +
                 $"Kl15mV: {Kl15mV}, " +
                 $"OBD8mV: {OBD8mV}, " +
                 $"DigIn3mV: {DigIn3mV}, " +
                 $"Temperature: {Temperature}, " +
                 $"KeyOn: {KeyOn}, " +
                 $"DigIn1: {DigIn1}, " +
                 $"DigIn2: {DigIn2}, " +
                 $"DigIn3: {DigIn3}, " +
                 $"EOL: {EOL}, " +
                 $"DoipState: {DoipState}, " +
                 $"LastUpdate: <{LastUpdate}>, " +
                 $"SmartCablePresent: {SmartCablePresent}, " +
                 $"SmartCableSoftwareVersion: <{SmartCableSoftwareVersion}>, " +
                 $"SmartCableHardwareRevision: <{SmartCableHardwareRevision}>, " +
                 $"SmartCableSerialNumber: <{SmartCableSerialNumber}>, " +
                 $"SmartCableProductionDate: <{SmartCableProductionDate}>, " +
                 $"SmartCablePartNumber: <{SmartCablePartNumber}>, " +
                 $"Sf2FirmwareVersion: <{Sf2FirmwareVersion}>, " +
                 $"Sf2FpgaVersion: <{Sf2FpgaVersion}>, " +
                 $"CurrentSSID: <{CurrentSSID}>, " +
                 $"CurrentWlanAuthType: {CurrentWlanAuthType}, " +
                 $"CurrentWlanEncrType: {CurrentWlanEncrType}, " +
                 $"CurrentWlanQuality: {CurrentWlanQuality}, " +
                 $"CurrentVbatQuality: {CurrentVbatQuality}";
        }
        #endregion

        #region Nested types
        /// <summary>
        /// Reboot progress stored in RebootState. IsReboot treats Instigation and Reboot as in
        /// progress, and Unknown and Timeout as not rebooting.
        /// </summary>
        public enum RebootTypeEnum
        {
            Unknown = 0,
            Instigation = 1,
            Reboot = 2,
            Timeout = 3,
        }
        #endregion
    }
}
