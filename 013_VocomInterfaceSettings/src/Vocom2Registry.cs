using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

using VocomInterface.Data;
using System.ServiceProcess;
using VocomInterface.Logging;

namespace VocomInterface.Settings
{
    public static class Vocom2Registry
    {
        /// <summary>
        /// Machine-wide settings, read-only here; per-user settings live under the
        /// HKEY_CURRENT_USER path below and are the only ones written.
        /// </summary>
        private const string registryVocom2 = @"HKEY_LOCAL_MACHINE\SOFTWARE\TALRIRIX I+ME GmbH\VOCOM II";
        private const string registryRoamingVocom2 = @"HKEY_CURRENT_USER\SOFTWARE\TALRIRIX I+ME GmbH\VOCOM II";
        private const string registryTechTool = @"HKEY_LOCAL_MACHINE\SOFTWARE\TORRONIX\SafeClient";

        // Vocom2 registry Keys
        private const string registryKeyLocateDll = "Locate Dll";
        private const string registryKeyConfigDll = "Config Dll";
        private const string registryKeyFirmwareFile = "Firmware File";
        private const string registryKeySecureFirmwareFile = "Secure Firmware File";
        private const string registryKeyFirmwareVersion = "Firmware Version";
        private const string registryKeyInstallVersion = "Install Version";
        private const string registryKeyInstallFolder = "Install Folder";

        private const string registryKeyWLANResponseValidTime = @"WLANResponseValidTime";
        private const string registryKeyUSBResponseValidTime = @"USBResponseValidTime";
        private const string registryKeyIdleHysteresisTime = @"IdleHysteresisTime";
        private const string registryKeyMonitorHysteresisTime = @"MonitorHysteresisTime";
        private const string registryKeyTimeAfterReboot = @"TimeAfterReboot";
        private const string registryKeyDeviceListUpdateTime = @"DeviceListUpdateTime";
        private const string registryKeyFirmwareUpdateCheck = @"Firmware Update Check";
        private const string registryKeyModalFirmwareUpdateNotification = @"Modal Firmware Update Notification";
        private const string registryKeyConfigDisableWlanSettings = @"ConfigDisableWLANSettings";
        private const string registryKeyConfigDisableSelfTestMenu = "ConfigDisableSelfTestMenu";
        private const string registryKeyFirmwareUpdateCheckConfirmationCount = "FirmwareUpdateCheckConfirmationCount";
        private const string registryKeyPairingCheckDisable = "PairingCheckDisable";
        private const string registryKeyGatherLogMinFiles = "GatherLogMinFiles";
        private const string registryKeyGatherLogDays = "GatherLogDays";
        private const string registryKeyVocom2SysTrayLanguage = @"Vocom2SysTray Language";
        private const string registryKeyTechToolClientId = "SAFE_CLIENT_ID";
        private const string registryKeyPreferredDeviceSerialNumber = "PreferredDeviceSerialNumber";
        private const string registryKeyPreferredWiFiAdapter = "PreferredWiFiAdapter";
        private const string registryKeyPreferredDeviceAPSSID = "PreferredDeviceAPSSID";
        private const string registryKeyPreferredDeviceAPPassword = "PreferredDeviceAPPassword";
        private const string registryKeyDisablePreferredDeviceAPProtection = "DisablePreferredDeviceAPProtection";
        private const string registryKeyIsAutoconnectEnabled = "IsAutoconnectEnabled";
        private const string registryKeyDisablePushNotification = "DisablePushNotification";
        private const string registryKeySetConfigDefaults = "SetConfigDefaults";
        private const string registryKeyNdisIPv4Disable = "NdisIPv4Disable";
        private const string registryKeyShowNoTestverion = "ShowNoTestVersion";
        // this keys are re-explanation of the 802.11 value because the technical word are quite hard to understand
        private const string registryKeyVocomApExcellent = "VocomApExcellent";
        private const string registryKeyVocomApGood = "VocomApGood";
        private const string registryKeyVocomApReasonable = "VocomApReasonable";

        // Default values
        public const string defaultInstallVersion = "0.0.0.0";
        private const int defaultDeviceListUpdateTime = 500;
        private const int defaultWLANResponseValidTime = 0;
        private const int defaultUSBResponseValidTime = 0;
        private const int defaultIdleHysteresisTime = 5000;
        private const int defaultMonitorHysteresisTime = 5000;
        private const int defaultTimeAfterReboot = 100000;
        private const int defaultFirmwareUpdateCheck = 1;
        private const int defaultModalFirmwareUpdateNotification = 1;
        private const int defaultConfigDisableWlanSettings = 0;
        private const int defaultConfigDisableSelfTestMenu = 1;
        private const int defaultFirmwareUpdateCheckConfirmationCount = 4;
        private const int defaultPairingCheckDisable = 0;
        private const int defaultGatherLogMinFiles = 2;
        private const int defaultGatherLogDays = 2;
        private const string defaultVocom2SysTrayLanguage = @"en-US";
        private const int defaultTechToolClientId = -1;
        private const int defaultPreferredDeviceSerialNumber = 0;
        private const int defaultIsAutoconnectEnabled = 1;
        private const int defaultDisablePushNotification = 0;
        private const string defaultPreferredWiFiAdapter = "";
        private const string defaultPreferredDeviceAPSSID = "";
        private const string defaultPreferredDeviceAPPassword = "";
        private const int defaultDisablePreferredDeviceAPProtection = 0;
        private const SetConfigDefaultsValues defaultSetConfigDefaults = SetConfigDefaultsValues.USB;
        private const NdisIPv4DisableFlags defaultNdisIPv4Disable = NdisIPv4DisableFlags.Light;
        private const int defaultShowNoTestVersion = 0;
        private const int defaultVocomApExcellent = 90;
        private const int defaultVocomApGood = 70;
        private const int defaultVocomApReasonable = 50;

        /// <summary>
        /// Typed null constant so that GetValue infers T as string when no default is given.
        /// </summary>
        private const string NULL = null;

        // not thread-safe
        private static IList<string> warnings;
        private static IList<string> errors;

        /// <summary>
        /// Read LocateDLL registry value
        /// </summary>
        /// <returns>Returns name of used LocateDLL</returns>
        public static string LocateDll => GetValue(registryVocom2, registryKeyLocateDll, defaultValue: NULL);

        /// <summary>
        /// Read ConfigDll registry value
        /// </summary>
        /// <returns>Returns name of used ConfigDll</returns>
        public static string ConfigDll => GetValue(registryVocom2, registryKeyConfigDll, defaultValue: NULL);

        /// <summary>
        /// Read FirmwareFile registry value
        /// </summary>
        /// <returns>Returns name of used FirmwareFile</returns>
        public static string FirmwareFile => GetValue(registryVocom2, registryKeyFirmwareFile, defaultValue: NULL);

        /// <summary>
        /// Read SecureFirmwareFile registry value
        /// </summary>
        /// <returns>Returns name of used SecureFirmwareFile</returns>
        public static string SecureFirmwareFile => GetValue(registryVocom2, registryKeySecureFirmwareFile, defaultValue: NULL);

        /// <summary>
        /// Read FirmwareVersion registry value
        /// </summary>
        /// <returns>Returns FirmwareVersion</returns>
        public static string FirmwareVersion => GetValue(registryVocom2, registryKeyFirmwareVersion, defaultValue:NULL);

        /// <summary>
        /// Read InstallVersion registry value
        /// </summary>
        /// <returns>Returns InstallVersion string</returns>
        public static string InstallVersion => GetValue(registryVocom2, registryKeyInstallVersion, defaultValue: defaultInstallVersion);

        /// <summary>
        /// Read InstallFolder registry value
        /// </summary>
        /// <returns>Returns InstallDir value</returns>
        public static string InstallFolder => GetValue(registryVocom2, registryKeyInstallFolder, defaultValue: NULL);

        /// <summary>
        /// Read WLANResponseValidTime registry value
        /// </summary>
        /// <returns>Returns WLANResponseValidTime in milliseconds if not set Max value as 0</returns>
        public static int WLANResponseValidTime => GetValue(registryVocom2, registryKeyWLANResponseValidTime, defaultValue: defaultWLANResponseValidTime);

        /// <summary>
        /// Read USBResponseValidTime registry value
        /// </summary>
        /// <returns>Returns USBResponseValidTime in milliseconds if not set Max value as 0</returns>
        public static int USBResponseValidTime => GetValue(registryVocom2, registryKeyUSBResponseValidTime, defaultValue: defaultUSBResponseValidTime);

        /// <summary>
        /// Read IdleHysteresisTime registry value
        /// </summary>
        /// <returns>Returns IdleHysteresisTime in milliseconds if not set 5000ms value</returns>
        public static int IdleHysteresisTime => GetValue(registryVocom2, registryKeyIdleHysteresisTime, defaultValue: defaultIdleHysteresisTime);

        /// <summary>
        /// Read MonitorHysteresisTime registry value
        /// </summary>
        /// <returns>Returns MonitorHysteresisTime in milliseconds if not set 5000ms value</returns>
        public static int MonitorHysteresisTime => GetValue(registryVocom2, registryKeyMonitorHysteresisTime, defaultValue: defaultMonitorHysteresisTime);

        /// <summary>
        /// Read TimeAfterReboot registry value
        /// </summary>
        /// <returns>Returns TimeAfterReboot in milliseconds if not set 100000ms value</returns>
        public static int TimeAfterReboot => GetValue(registryVocom2, registryKeyTimeAfterReboot, defaultValue: defaultTimeAfterReboot);

        /// <summary>
        /// Read DeviceListUpdateTime registry value
        /// </summary>
        /// <returns>Returns DeviceListUpdateTime in milliseconds if not set 500ms value</returns>
        public static int DeviceListUpdateTime => GetValue(registryVocom2, registryKeyDeviceListUpdateTime, defaultValue: defaultDeviceListUpdateTime);
        /// <summary>
        /// Read FirmwareUpdateCheck registry
        /// </summary>
        /// <returns>Returns true if FirmwareUpdateCheck is enabled; otherwise false</returns>
        public static bool IsFirmwareUpdateCheckEnabled => GetValue(registryVocom2, registryKeyFirmwareUpdateCheck, defaultValue: defaultFirmwareUpdateCheck) != 0;
        /// <summary>
        /// Read ModalFirmwareUpdateNotification registry
        /// </summary>
        /// <returns>Returns true if ModalFirmwareUpdateNotification is enabled; otherwise false</returns>
        public static bool IsModalFirmwareUpdateNotificationEnabled => GetValue(registryVocom2, registryKeyModalFirmwareUpdateNotification, defaultValue: defaultModalFirmwareUpdateNotification) != 0;
        /// <summary>
        /// Read ConfigDisableWlanSettings registry
        /// </summary>
        /// <returns>Returns true if ConfigDisableWlanSettings is not set; otherwise false</returns>
        public static bool IsConfigWlanSettingsEnabled => GetValue(registryVocom2, registryKeyConfigDisableWlanSettings, defaultValue: defaultConfigDisableWlanSettings) == 0;
        /// <summary>
        /// Read ConfigDisableSelfTestMenu registry
        /// </summary>
        /// <returns>Returns true if ConfigDisableSelfTestMenu is set to 0; otherwise false</returns>
        public static bool IsConfigSelfTestMenuEnabled => GetValue(registryVocom2, registryKeyConfigDisableSelfTestMenu, defaultValue: defaultConfigDisableSelfTestMenu) == 0;
        /// <summary>
        /// Read FirmwareUpdateCheckConfirmationCount registry which represents the number of max retry count
        /// </summary>
        /// <returns>Returns values of FirmwareUpdateCheckConfirmationCount else 4 which is by default</returns>
        public static int FirmwareUpdateCheckConfirmationCount => GetValue(registryVocom2, registryKeyFirmwareUpdateCheckConfirmationCount, defaultValue: defaultFirmwareUpdateCheckConfirmationCount);
        /// <summary>
        /// Read PairingCheckDisable registry
        /// </summary>
        /// <returns>Returns true if PairingCheckDisable is not set; otherwise false</returns>
        public static bool IsPairingCheckEnabled => GetValue(registryVocom2, registryKeyPairingCheckDisable, defaultValue: defaultPairingCheckDisable) == 0;
        /// <summary>
        /// Read GatherLogMinFiles registry which represents the min number of logs folder files that will be dumped before Gather command
        /// </summary>
        /// <returns>Returns values of GatherLogMinFiles else 2 which is by default</returns>
        public static int GatherLogMinFiles => LimitedOrAll(GetValue(registryVocom2, registryKeyGatherLogMinFiles, defaultValue: defaultGatherLogMinFiles));
        /// <summary>
        /// Read GatherLogDays registry which represents the number of days for log folder files that will be dumped before Gather command
        /// </summary>
        /// <returns>Returns values of GatherLogDays else 2 which is by default</returns>
        public static int GatherLogDays => LimitedOrAll(GetValue(registryVocom2, registryKeyGatherLogDays, defaultValue: defaultGatherLogDays));
        /// <summary>
        /// Read ShowNoTestVersion registry to allow no test version support
        /// </summary>
        /// <returns>Returns true if set to 1; otherwise false</returns>
        public static bool ShowNoTestVersion => (1 == GetValue(registryVocom2, registryKeyShowNoTestverion, defaultValue: defaultShowNoTestVersion));
        /// <summary>
        /// Read VocomApExcellent
        /// </summary>
        /// <returns>Returns values if set; otherwise 90</returns>
        public static int VocomApExcellent => GetValue(registryVocom2, registryKeyVocomApExcellent, defaultValue: defaultVocomApExcellent);
        /// <summary>
        /// Read VocomApGood
        /// </summary>
        /// <returns>Returns values if set; otherwise 70</returns>
        public static int VocomApGood => GetValue(registryVocom2, registryKeyVocomApGood, defaultValue: defaultVocomApGood);
        /// <summary>
        /// Read VocomApReasonable
        /// </summary>
        /// <returns>Returns values if set; otherwise 50</returns>
        public static int VocomApReasonable => GetValue(registryVocom2, registryKeyVocomApReasonable, defaultValue: defaultVocomApReasonable);
        /// <summary>
        /// Read SetConfigDefaults registry value
        /// </summary>
        /// <returns>Returns default connection type</returns>
        public static SetConfigDefaultsValues SetConfigDefaults
        {
            get
            {
                int def = GetValue(registryVocom2, registryKeySetConfigDefaults, defaultValue: (int)defaultSetConfigDefaults);
                // Any bit outside ALL makes the whole stored value invalid, and the default (USB)
                // is returned instead of a partial mask.
                return (def & ~((int)SetConfigDefaultsValues.ALL)) == 0 ? (SetConfigDefaultsValues)def : defaultSetConfigDefaults;
            }
        }
        /// <summary>
        /// Read NdisIPv4Disable registry value
        /// </summary>
        /// <returns>Returns the NdisIPv4Disable value</returns>
        public static NdisIPv4DisableFlags NdisIPv4Disable
        {
            get
            {
                int def = GetValue(registryVocom2, registryKeyNdisIPv4Disable, defaultValue: (int)defaultNdisIPv4Disable);
                // Same masking rule as SetConfigDefaults: stray bits fall back to the Light
                // default.
                return (def & ~((int)NdisIPv4DisableFlags.ALL)) == 0 ? (NdisIPv4DisableFlags)def : defaultNdisIPv4Disable;
            }
        }
        /// <summary>
        /// Read NdisIPv4Disable registry value
        /// </summary>
        /// <param name="variant">Variant type</param>
        /// <returns>Returns the NdisIPv4Disable value as bool</returns>
        public static bool IsNdisIPv4Disable(Variant variant)
        {
            switch (variant)
            {
                // Only the Tough and Light variants are mapped to flags; every other variant
                // reports false.
                case Variant.Tough: return NdisIPv4Disable.HasFlag(NdisIPv4DisableFlags.Tough);
                case Variant.Light: return NdisIPv4Disable.HasFlag(NdisIPv4DisableFlags.Light);
                default: return false;
            }
        }

        /// <summary>
        /// Read/write systray language registry value
        /// </summary>
        /// <!-- Example: en-US-->
        /// <returns>Returns registry value if exist; otherwise returns en-US</returns>
        public static string Vocom2SysTrayLanguage
        {
            get => GetValue(registryRoamingVocom2, registryKeyVocom2SysTrayLanguage, defaultValue: defaultVocom2SysTrayLanguage);
            // Writes only if the value already exists; a missing value stays missing and the
            // getter keeps returning en-US.
            set => UpdateValue(registryRoamingVocom2, registryKeyVocom2SysTrayLanguage, value);
        }
        /// <summary>
        /// Read SAFE_CLIENT_ID registry value
        /// </summary>
        /// <returns>Returns registry value if exist; otherwise returns NULL</returns>
        public static string TechToolClientId
        {
            get
            {
                var value = GetValue(registryTechTool, registryKeyTechToolClientId, defaultValue: defaultTechToolClientId);
                // -1 marks an absent or non-DWORD value and is mapped to null, so a stored -1 also
                // reads as null.
                return value == defaultTechToolClientId ? NULL : value.ToString();
            }
        }
        /// <summary>
        /// Read/write PreferredDeviceSerialNumber registry value
        /// </summary>
        /// <returns>Returns registry value if exist; otherwise returns 0</returns>
        private static int PreferredDeviceSerialNumber
        {
            get => GetValue(registryRoamingVocom2, registryKeyPreferredDeviceSerialNumber, defaultValue: defaultPreferredDeviceSerialNumber);
            set => SetValue(registryRoamingVocom2, registryKeyPreferredDeviceSerialNumber, value);
        }
        /// <summary>
        /// Read/write PreferredWifiAdapter registry value
        /// </summary>
        /// <returns>Returns registry value if exist and valid; otherwise returns Guid.Empty</returns>
        public static Guid PreferredWiFiAdapter
        {
            get
            {
                string value = GetValue(registryRoamingVocom2, registryKeyPreferredWiFiAdapter, defaultValue: defaultPreferredWiFiAdapter);
                // An empty, whitespace or unparsable string reads as Guid.Empty.
                return (string.IsNullOrWhiteSpace(value) || !Guid.TryParse(value, out Guid retval)) ? Guid.Empty : retval;
            }
            set
            {
                // Guid.Empty is stored as an empty string, which the getter maps back to
                // Guid.Empty.
                SetValue(registryRoamingVocom2, registryKeyPreferredWiFiAdapter, Guid.Empty.Equals(value) ? string.Empty : value.ToString());
            }
        }
        /// <summary>
        /// Read DisablePreferredDeviceAPProtection registry value
        /// </summary>
        /// <returns>Returns true if AutoConnect and not disabled; otherwise false</returns>
        public static bool IsPreferredDeviceAPProtectionEnabled => IsAutoConnectEnabled && GetValue(registryVocom2, registryKeyDisablePreferredDeviceAPProtection, defaultValue: defaultDisablePreferredDeviceAPProtection) == 0;
        /// <summary>
        /// Read/write PreferredDeviceSSID registry value
        /// </summary>
        /// <returns>Returns registry value if exist; otherwise returns an empty string</returns>
        private static string PreferredDeviceAPSSID
        {
            get => GetValue(registryRoamingVocom2, registryKeyPreferredDeviceAPSSID, defaultValue: defaultPreferredDeviceAPSSID);
            set => SetValue(registryRoamingVocom2, registryKeyPreferredDeviceAPSSID, value);
        }
        /// <summary>
        /// Read/write PreferredDeviceAPPassword registry value
        /// </summary>
        /// <returns>Returns registry value if exist; otherwise returns an empty string</returns>
        private static string PreferredDeviceAPPassword
        {
            get => GetValue(registryRoamingVocom2, registryKeyPreferredDeviceAPPassword, defaultValue: defaultPreferredDeviceAPPassword);
            set => SetValue(registryRoamingVocom2, registryKeyPreferredDeviceAPPassword, value);
        }
        /// <summary>
        /// Sets preferred device
        /// </summary>
        /// <param name="preferredSN">serial number, if zero then no preferred device</param>
        /// <param name="preferredSSID">wifi ssid, if null then not set</param>
        /// <param name="preferredPassword">wifi password, if null then not set</param>
        /// <param name="callerName">function name for logging</param>
        /// <param name="oldPreferredSN">serial number of the previous preferred device, logged if greater than zero</param>
        /// <returns>True if sucessfully else False</returns>
        public static bool SetPreferredDevice(int preferredSN, string preferredSSID, string preferredPassword, [CallerMemberName] string callerName = NULL, int oldPreferredSN = 0)
        {
            try
            {
                if (oldPreferredSN > 0)
                {
                    Logger.Info($"{oldPreferredSN} Removing as preferred device...", nameof(SetPreferredDevice));
                }
                Logger.Info(preferredSN <= 0 ? "Setting no preferred device..." : !string.IsNullOrWhiteSpace(preferredSSID) ? $"{preferredSN} Setting as preferred device with SSID <{preferredSSID}>..." : $"{preferredSN} Setting as preferred device...", callerName);
                // SSID and password are kept only as a pair; if either is blank, both are stored
                // empty.
                if (string.IsNullOrWhiteSpace(preferredSSID) || string.IsNullOrWhiteSpace(preferredPassword))
                {
                    // Ensure we only set both values to empty strings if none set.
                    preferredSSID = string.Empty;
                    preferredPassword = string.Empty;
                }
                // The three values are written separately; if a later write throws, the earlier
                // ones stay changed and false is returned.
                PreferredDeviceSerialNumber = preferredSN;
                PreferredDeviceAPSSID = preferredSSID;
                PreferredDeviceAPPassword = preferredPassword;
                return true;
            }
            catch (Exception e)
            {
                Logger.Exception($"{preferredSN} SetPreferredDevice failed!", e, callerName);
                return false;
            }
        }
        /// <summary>
        /// Get preferred device by registry, if any.
        /// </summary>
        /// <returns>PreferredDevice structure with actual registry content or default values for not existent entries.</returns>
        public static PreferredDevice PreferredDevice => new PreferredDevice(PreferredDeviceSerialNumber, PreferredDeviceAPSSID, PreferredDeviceAPPassword);
        /// <summary>
        /// Read/write IsAutoconnectEnabled registry value
        /// </summary>
        /// <returns>Returns true if not set to 0; otherwise false</returns>
        public static bool IsAutoConnectEnabled
        {
            get => GetValue(registryRoamingVocom2, registryKeyIsAutoconnectEnabled, defaultValue: defaultIsAutoconnectEnabled) != 0;
            set => SetValue(registryRoamingVocom2, registryKeyIsAutoconnectEnabled, value ? 1 : 0);
        }
        /// <summary>
        /// Read/write DisablePushNotification registry value
        /// </summary>
        /// <returns>Returns true if set to 0; otherwise false</returns>
        public static bool IsPushNotificationEnabled
        {
            get => GetValue(registryRoamingVocom2, registryKeyDisablePushNotification, defaultValue: defaultDisablePushNotification) == 0;
            set => SetValue(registryRoamingVocom2, registryKeyDisablePushNotification, value ? 0 : 1);
        }
        /// <summary>
        /// Compares Device FirmwarVersion with fetched firmware version
        /// </summary>
        /// <param name="deviceFirmwareVersion"></param>
        /// <returns>True if Device FirmwareVersion is Greater than or Equal to Firmware Version else False</returns>
        public static bool IsFirmwareVersionGE(string deviceFirmwareVersion)
        {
            return IsFirmwareVersionGE(deviceFirmwareVersion, FirmwareVersion);
        }
        /// <summary>
        /// Compares Device FirmwarVersion with expectFirmwareVersion FirmwareVersion
        /// </summary>
        /// <param name="deviceFirmwareVersion"></param>
        /// <param name="expectFirmwareVersion"></param>
        /// <returns>True if Device FirmwareVersion is Greater than or Equal to expectFirmwareVersion else False</returns>
        public static bool IsFirmwareVersionGE(string deviceFirmwareVersion, string expectFirmwareVersion)
        {
            bool ret = false;
            char[] separator = new char[] { '-', '_' };
            try
            {
                // Only the part before the first '-' or '_' is compared, e.g. "2.1.3-beta" as
                // 2.1.3; null, empty or unparsable input on either side gives false.
                if (!string.IsNullOrEmpty(deviceFirmwareVersion) && !string.IsNullOrEmpty(expectFirmwareVersion) && Version.TryParse(deviceFirmwareVersion.Split(separator)[0], out Version deviceVersion) && Version.TryParse(expectFirmwareVersion.Split(separator)[0], out Version expectVersion))
                {
                    // System.Version comparison treats missing components as lower, so 2.1 is less
                    // than 2.1.0.
                    ret = (deviceVersion.CompareTo(expectVersion) >= 0) ? true : false;
                }
            }
            catch (Exception e)
            {
                Logger.Debug("IsFirmwareVersionGE reports " + e.Message, nameof(IsFirmwareVersionGE));
            }
            return ret;
        }

        /// <summary>
        /// Check the equality of Firmware Version
        /// </summary>
        /// <param name="deviceFirmwareVersion"></param>
        /// <returns>True If Firmware Version is Equal to Device FirmwarVersion else False</returns>
        public static bool IsFirmwareVersionEqual(string deviceFirmwareVersion)
        {
            return IsFirmwareVersionEqual(deviceFirmwareVersion, FirmwareVersion);
        }

        /// <summary>
        /// Check the equality of Firmware Version
        /// </summary>
        /// <param name="deviceFirmwareVersion"></param>
        /// <param name="expectFirmwareVersion"></param>
        /// <returns>True If expectFirmwareVersion is Equal to Device FirmwarVersion else False</returns>
        public static bool IsFirmwareVersionEqual(string deviceFirmwareVersion, string expectFirmwareVersion)
        {
            bool ret = false;
            try
            {
                // Unlike IsFirmwareVersionGE, suffixes are not stripped, so "2.1.3-beta" fails to
                // parse and gives false.
                if (Version.TryParse(deviceFirmwareVersion, out Version deviceVersion) && Version.TryParse(expectFirmwareVersion, out Version expectVersion))
                {
                    ret = (deviceVersion.CompareTo(expectVersion) == 0) ? true : false;
                }
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Get a registry value from key path
        /// </summary>
        /// <param name="registryKeyPath">registry key path</param>
        /// <param name="value">name of the value to receive</param>
        /// <param name="defaultValue">default if value does not exist</param>
        /// <param name="callerName">caller name for logging</param>
        /// <returns>value or if not possible to be retrieved returns the default</returns>
        public static T GetValue<T>(string registryKeyPath, string value, T defaultValue = default, [CallerMemberName] string callerName = NULL)
        {
            var result = defaultValue;
            try
            {
                // Registry.GetValue returns null when the key is missing and defaultValue when
                // only the value is missing; a different stored type (e.g. a string where int is
                // expected) ends in the fallback.
                var retrieved = Registry.GetValue(registryKeyPath, value, defaultValue);
                if (retrieved is T registryValue)
                {
                    result = registryValue;
                }
                else if (Logger.IsActive(LogLevel.WARNING))
                {
                    if (warnings == null)
                    {
                        warnings = new List<string>();
                    }
                    var warningProblem = callerName + "::GetValue('" + value + "')";
                    // The same caller and value pair warns once; later failures stay silent.
                    if (!warnings.Contains(warningProblem))
                    {
                        warnings.Add(warningProblem);
                        if (retrieved == null)
                        {
                            // A null here also covers a null defaultValue with the value missing,
                            // so the message can name a missing key even when only the value is
                            // absent.
                            Logger.Warning($"Query failed - '{registryKeyPath}' does not exist; falling back to '{defaultValue}'. This warning message will now stop.", warningProblem);
                        }
                        else
                        {
                            Logger.Warning($"Query failed - Expecting type '{typeof(T)}' but read type '{retrieved.GetType()}'; falling back to '{defaultValue}'. This warning message will now stop.", warningProblem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (Logger.IsActive(LogLevel.ERROR))
                {
                    if (errors == null)
                    {
                        errors = new List<string>();
                    }
                    var errorProblem = callerName + "::GetValue('" + value + "')";
                    if (!errors.Contains(errorProblem))
                    {
                        errors.Add(errorProblem);
                        // Any exception, such as access denied, returns the default instead of
                        // propagating.
                        Logger.Exception($"Query failed; falling back to '{defaultValue}'. This error message will now stop.", e, errorProblem);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Writes through Registry.SetValue, which creates the key if needed; errors are logged
        /// once per caller and value, then rethrown.
        /// </summary>
        private static void SetValue<T>(string registryKeyPath, string value, T data, [CallerMemberName] string callerName = NULL)
        {
            try
            {
                Registry.SetValue(registryKeyPath, value, data);
            }
            catch (Exception e)
            {
                if (Logger.IsActive(LogLevel.ERROR))
                {
                    if (errors == null)
                    {
                        errors = new List<string>();
                    }
                    var error = callerName + "::SetValue('" + value + "')";
                    if (!errors.Contains(error))
                    {
                        errors.Add(error);
                        Logger.Exception("Query failed. This error message will now stop.", e, error);
                    }
                }
                // Rethrown so that callers such as SetPreferredDevice can report the failure.
                throw;
            }
        }
        private static bool CheckValueExists(string registryKeyPath, string value)
        {
            return Registry.GetValue(registryKeyPath, value, null) != null;
        }
        /// <summary>
        /// Writes only an existing value, never creating a new one.
        /// </summary>
        private static void UpdateValue<T>(string registryKeyPath, string value, T data)
        {
            if (CheckValueExists(registryKeyPath, value))
            {
                SetValue(registryKeyPath, value, data, nameof(UpdateValue));
            }
        }

        /// <summary>
        /// Zero or negative means no limit, e.g. GatherLogDays 0 gives int.MaxValue.
        /// </summary>
        private static int LimitedOrAll(int value) => value <= 0 ? int.MaxValue : value;

        /// <summary>
        /// ALL is the mask of every valid bit; SetConfigDefaults uses it to reject unknown values.
        /// </summary>
        [Flags]
        public enum SetConfigDefaultsValues
        {
            NONE = 0,
            USB = 0x01,
            ALL = USB
        }
    }
}
