/*
 * Wraps Windows WLAN access through ManagedNativeWifi and derives the SSIDs, serial numbers,
 * passphrases and WPA2-PSK profile XML used for Vocom access points. WLAN calls are routed through
 * SafeInvokeNativeWifi, which logs failures instead of throwing and clears the shared
 * IsWlanApiAvailable flag when access is refused. That flag starts from a one-time probe of three
 * enumeration calls and is never set back to true. Profile changes by different processes are
 * serialized by a named system-wide mutex. Random keys for protected access points come from a
 * cryptographic generator with rejection sampling.
 */
using ManagedNativeWifi;
using System;
using System.Threading;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using VocomInterface;
using VocomInterface.Settings;
using VocomInterface.Data;

namespace VocomNetworks.AccessPoints
{
    public static class VocomAccessPointHelper
    {
        /// <summary>
        /// The "Global\" prefix places the mutex in the Windows global kernel namespace, so
        /// processes in different sessions share it.
        /// </summary>
        private const string VocomNetworkProfileLockName = @"Global\{A0D9CE01-DEA0-468A-B677-CBC7CA91A494}";

        /// <summary>
        /// Gets a value indicating the availability of the WLAN AutoConfig service.
        /// </summary>
        public static bool IsWlanApiAvailable { get; private set; } = CheckWlanApiAvailable();

        /// <summary>
        /// An application lock to make sure that only one instance of any Vocom process tries
        /// to add or remove Vocom-Access-Point to/from the Windows network profiles.
        /// </summary>
        public static void GlobalVocomNetworkProfileLock(Action action)
        {
            // The mutex is opened without initial ownership and disposed when the method exits.
            using var lockMutex = new Mutex(false, VocomNetworkProfileLockName);

            try
            {
                // Blocks with no timeout until no other process holds the mutex.
                lockMutex.WaitOne();

                // A null action just acquires and releases the lock.
                action?.Invoke();
            }
            finally
            {
                lockMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Check if WLAN API is available.
        /// </summary>
        /// <returns>True if WLAN API is available and can be invoked.</returns>
        private static bool CheckWlanApiAvailable()
        {
            // Runs once, from the IsWlanApiAvailable initializer, so the probe result is cached
            // for the life of the process.
            try
            {
                // Some of those API calls can cause an exception when the WLAN
                // Auto Config service is not running or when the Windows Location
                // Service is not enabled and restricts to use those functions.
                // An exception might also be raised from internal code of the
                // ManagedWifi library.
                // - so we wiggle up to check calls of these 3 different API calls.

                _ = NativeWifi.EnumerateInterfaces().FirstOrDefault();
                // FirstOrDefault forces each enumeration to actually run, so a failing call
                // surfaces here rather than later.
                _ = NativeWifi.EnumerateInterfaceConnections().FirstOrDefault();
                _ = NativeWifi.EnumerateAvailableNetworks().FirstOrDefault();

                return true;
            }
            catch
            {
                Logger.Warning("Windows WLAN AutoConfig service is not running or Windows Location Service API has been restricted!");
                return false;
            }
        }

        /// <summary>
        /// Exceptions never reach the caller, so values the action assigns to captured locals keep
        /// their defaults on failure. A refused call marks the WLAN API as unavailable for the rest
        /// of the process.
        /// </summary>
        internal static void SafeInvokeNativeWifi(Action action)
        {
            try
            {
                action();
            }
            catch (UnauthorizedAccessException)
            {
                IsWlanApiAvailable = false;
                Logger.Warning("Windows Location Service API has been restricted!");
            }
            catch (Exception ex)
            {
                Logger.Exception("Accessing WLAN API failed!", ex);
            }
        }

        /// <summary>
        /// The task is already running when passed in; on failure this returns default(T), such as
        /// null or false, instead of throwing.
        /// </summary>
        internal static async Task<T> SafeInvokeNativeWifi<T>(Task<T> task)
        {
            try
            {
                return await task;
            }
            catch (UnauthorizedAccessException)
            {
                IsWlanApiAvailable = false;
                Logger.Warning("Windows Location Service API has been restricted!");
            }
            catch (Exception ex)
            {
                Logger.Exception("Accessing WLAN API failed!", ex);
            }

            return default;
        }

        /// <summary>
        /// Builds a WPA2-PSK/AES profile that connects automatically, named after the SSID. The
        /// name and key are HTML-encoded so characters such as "&lt;" or "&amp;" keep the XML
        /// valid, and the SSID is also given as the hex of its UTF-8 bytes. The key is stored as
        /// unprotected plain text.
        /// </summary>
        public static string CreateProfile(string ssidString, string passPhrase)
        {
            return $@"<?xml version=""1.0"" encoding=""US-ASCII""?>
<WLANProfile xmlns=""http://www.microsoft.com/networking/WLAN/profile/v1"">
  <name>{HttpUtility.HtmlEncode(ssidString)}</name>
  <SSIDConfig>
    <SSID>
      <hex>{ToHexadecimalString(ssidString)}</hex>
      <name>{HttpUtility.HtmlEncode(ssidString)}</name>
    </SSID>
  </SSIDConfig>
  <connectionType>ESS</connectionType>
  <connectionMode>auto</connectionMode>
  <MSM>
    <security>
      <authEncryption>
        <authentication>WPA2PSK</authentication>
        <encryption>AES</encryption>
        <useOneX>false</useOneX>
      </authEncryption>
      <sharedKey>
        <keyType>passPhrase</keyType>
        <protected>false</protected>
        <keyMaterial>{HttpUtility.HtmlEncode(passPhrase)}</keyMaterial>
      </sharedKey>
    </security>
  </MSM>
</WLANProfile>";
        }

        /// <summary>
        /// BitConverter gives uppercase pairs such as "41-42"; removing the dashes leaves "4142".
        /// </summary>
        public static string ToHexadecimalString(byte[] source) => BitConverter.ToString(source).Replace("-", "");
        public static string ToHexadecimalString(string source) => ToHexadecimalString(Encoding.UTF8.GetBytes(source));

        public static bool IsProtectedVocomApSsid(NetworkIdentifier ssid, PreferredDevice preferredDevice)
        {
            // The "is var" pattern always matches and only names the string; the match is an
            // exact, case-sensitive comparison.
            return preferredDevice.IsProtectedVocomAP && ssid.ToString() is var s && s == preferredDevice.Ssid;
        }

        public static bool IsDefaultVocomApSsid(NetworkIdentifier ssid, PreferredDevice preferredDevice)
        {
            // True for any SSID matching the default Vocom pattern, or for the preferred device's
            // own protected SSID.
            return IsDefaultVocomApSsid(ssid.ToString()) || IsProtectedVocomApSsid(ssid, preferredDevice);
        }

        public static bool IsDefaultVocomApSsid(string ssid)
        {
            return Vocom2Helper.IsDefaultVocomApSsid(ssid);
        }

        public static string BuildDefaultVocomApSsid(int serialNumber)
        {
            // A null result from the helper becomes the "<unknown>" placeholder.
            return Vocom2Helper.GetDefaultVocomApSsid(serialNumber) ?? "<unknown>";
        }

        public static string BuildDefaultVocomApSsid(string serialNumber)
        {
            return Vocom2Helper.GetDefaultVocomApSsid(serialNumber) ?? "<unknown>";
        }

        public static string BuildProtectedVocomApSsid(int serialNumber)
        {
            return BuildProtectedVocomApSsid(serialNumber.ToString());
        }

        /// <summary>
        /// The client id, when set, takes priority over the serial number: with no client id and
        /// serial "12345", the result is "Vocom2-12345".
        /// </summary>
        public static string BuildProtectedVocomApSsid(string serialNumber)
        {
            string clientId = Vocom2Registry.TechToolClientId;

            if (string.IsNullOrWhiteSpace(clientId))
            {
                return $"Vocom2-{serialNumber}";
            }

            return $"Vocom2-{clientId}";
        }

        /// <summary>
        /// Provides a random passphrase for invisible SSID of the method <see cref="BuildProtectedVocomApSsid(int)"/>
        /// </summary>
        /// <returns>30 random ASCII characters</returns>
        public static string GenerateProtectedVocomApPsk()
        {
            // Both ends are letters or digits, and the 28 inner bytes are printable ASCII from
            // NextRandom(33, 126), so codes 33 to 125. The 30-character length lies inside the 8
            // to 63 characters WPA2 allows for a passphrase.
            using var random = RandomNumberGenerator.Create();
            byte[] asciiBytes = new byte[30];

            asciiBytes[0] = GenerateLetterOrNumber(random);
            for (int index = 1; index < asciiBytes.Length - 1; index++)
            {
                asciiBytes[index] = (byte)NextRandom(random, 33, 126);
            }
            asciiBytes[asciiBytes.Length - 1] = GenerateLetterOrNumber(random);

            return Encoding.ASCII.GetString(asciiBytes);
        }

        private static byte GenerateLetterOrNumber(RandomNumberGenerator randomGenerator)
        {
            // Values 0-9 map to digits, 10-35 to uppercase letters and the rest to lowercase
            // letters; for example, 40 becomes 30, then 4, giving 'e'.
            int randomValue = NextRandom(randomGenerator, 0, 61);

            if (randomValue < 10)
                return (byte)(randomValue + '0');
            randomValue -= 10;

            if (randomValue < 26)
                return (byte)(randomValue + 'A');
            randomValue -= 26;

            return (byte)(randomValue + 'a');
        }

        private static int NextRandom(RandomNumberGenerator randomGenerator, int minValue, int maxValue)
        {
            // Returns a value from minValue up to but excluding maxValue. Limit is the largest
            // multiple of range that fits in a uint, and draws at or above it are rejected so each
            // remainder is equally likely. For range 93, uint.MaxValue % 93 is 3, so the limit is
            // 4294967292 and only the top four values are redrawn.
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - uint.MaxValue % range;
            byte[] buffer = new byte[4];
            uint value;

            do
            {
                randomGenerator.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            }
            while (value >= limit);

            return minValue + (int)(value % range);
        }

        public static string GetDeviceSerialNumberString(string ssid)
        {
            if (!IsDefaultVocomApSsid(ssid))
            {
                return string.Empty;
            }

            // For a default SSID, the characters from index 8 onward are taken as the serial
            // number; any other SSID yields an empty string.
            return ssid.Substring(8);
        }

        public static int GetDeviceSerialNumber(string ssid, PreferredDevice preferredDevice)
        {
            string serialNumberString = GetDeviceSerialNumberString(ssid);
            if (!string.IsNullOrEmpty(serialNumberString))
            {
                // int.Parse throws if the suffix is not a decimal integer that fits in an int.
                return int.Parse(serialNumberString);
            }

            // A protected SSID carries no serial number, so it comes from the stored preferred
            // device when the SSIDs match.
            if (preferredDevice.IsProtectedVocomAP && preferredDevice.Ssid.Equals(ssid))
            {
                return preferredDevice.SerialNumber;
            }

            // Zero means no serial number could be found.
            return 0;
        }

        /// <summary>
        /// Mutates the cache: with {5}, serial 7 is added and returns true, and a second call with
        /// 7 returns false.
        /// </summary>
        public static bool IsFirstTime(IList<int> knownAccessPointCache, int sn)
        {
            if (knownAccessPointCache.Contains(sn))
            {
                return false;
            }

            knownAccessPointCache.Add(sn);
            return true;
        }

        public static string GetPassphrase(int serialNumber)
        {
            return GetPassphrase(serialNumber.ToString());
        }

        public static string GetPassphrase(string serialNumber)
        {
            // The prefix depends on the device variant: a Vocom2T with serial "123" gets "v2t123",
            // and an unrecognized serial gets an empty string.
            return Vocom2Helper.GetVariantBySN(serialNumber) switch
            {
                Variant.Vocom2T => "v2t" + serialNumber,
                Variant.Vocom2D => "v2d" + serialNumber,
                _ => string.Empty
            };
        }

        public static WlanQuality SignalQuality2WlanQuality(int signalQuality)
        {
            // Only the Excellent check includes its threshold. With thresholds of 80, 60 and 40, a
            // signal of 80 is Excellent, 60 is Reasonable and 40 is Bad.
            if (signalQuality >= Vocom2Registry.VocomApExcellent) return WlanQuality.Excellent;
            if (signalQuality > Vocom2Registry.VocomApGood) return WlanQuality.Good;
            if (signalQuality > Vocom2Registry.VocomApReasonable) return WlanQuality.Reasonable;
            return WlanQuality.Bad;
        }

        public static WlanQuality GetDeviceWlanQuality(Guid interfaceGuid)
        {
            // Stays Undefined when there is no current connection or the WLAN call fails.
            var quality = WlanQuality.Undefined;

            SafeInvokeNativeWifi(() =>
            {
                if (GetCurrentConnection(interfaceGuid, out var connection))
                {
                    quality = SignalQuality2WlanQuality(connection.SignalQuality);
                }
            });

            return quality;
        }

        public static string GetWiFiAdapterFriendlyName(Guid id)
        {
            string friendlyName = null;

            SafeInvokeNativeWifi(() =>
            {
                // Skips enumeration once the API is known to be unavailable; an empty or unmatched
                // id yields null.
                if (IsWlanApiAvailable && id != Guid.Empty)
                {
                    friendlyName = NativeWifi
                        .EnumerateInterfaces()
                        .FirstOrDefault(item => item.Id.Equals(id))?
                        .Description;
                }
            });

            return friendlyName;
        }

        public static bool IsPreferredDeviceConnected(PreferredDevice preferredDevice)
        {
            var result = false;

            SafeInvokeNativeWifi(() =>
            {
                if (preferredDevice.IsEmpty)
                {
                    result = false;
                }
                else
                {
                    // Compares profile names against the SSID, relying on profiles being named
                    // after their SSID, as CreateProfile does. The lazy enumeration runs inside
                    // the lambda, so its failures are caught there.
                    var expecteSsid = preferredDevice.IsProtectedVocomAP ? preferredDevice.Ssid : BuildDefaultVocomApSsid(preferredDevice.SerialNumber);

                    result = EnumerateInterfaceConnections()
                        .Any(tuple => tuple.Connection.ProfileName == expecteSsid);
                }
            });

            return result;
        }

        public static bool IsIPv6Enabled(Guid id)
        {
            bool enabled = false;

            if (!id.Equals(Guid.Empty))
            {
                try
                {
                    // Format "B" yields the braced form "{...}", upper-cased to match the Id
                    // strings that NetworkInterface reports on Windows.
                    string idString = id.ToString("B").ToUpper();
                    var targetInterface = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(item => item.Id == idString);

                    if (targetInterface is not null && targetInterface.Supports(NetworkInterfaceComponent.IPv6))
                    {
                        // A positive IPv6 interface index is taken as IPv6 being bound to the
                        // adapter.
                        enabled = targetInterface.GetIPProperties().GetIPv6Properties().Index > 0;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged at debug level, and the method reports IPv6 as
                    // disabled.
                    Logger.Debug($"IsIPv6Enabled reports {ex.Message}");
                }
            }

            return enabled;
        }

        public static string GetSsid(this PreferredDevice preferredDevice)
        {
            // Produces the same expected SSID that IsPreferredDeviceConnected checks, or null for
            // an empty preferred device.
            return preferredDevice.IsEmpty ? null :
                   preferredDevice.IsProtectedVocomAP ? preferredDevice.Ssid :
                                                        BuildDefaultVocomApSsid(preferredDevice.SerialNumber);
        }

        internal static bool GetCurrentConnection(Guid interfaceGuid, out CurrentConnectionInfo connection)
        {
            // The out value is assigned even on failure, so callers should rely only on the
            // returned bool.
            var (actionResult, currentConnection) = NativeWifi.GetCurrentConnection(interfaceGuid);

            connection = currentConnection;

            return actionResult == ActionResult.Success && connection is not null;
        }

        /// <summary>
        /// Lazy: interfaces without a current connection are skipped, and WLAN exceptions surface
        /// only while enumerating, so callers wrap the enumeration in SafeInvokeNativeWifi.
        /// </summary>
        internal static IEnumerable<(InterfaceConnectionInfo InterFace, CurrentConnectionInfo Connection)> EnumerateInterfaceConnections()
        {
            foreach (var interfaceConnection in NativeWifi.EnumerateInterfaceConnections())
            {
                if (GetCurrentConnection(interfaceConnection.Id, out var connection))
                {
                    yield return (interfaceConnection, connection);
                }
            }
        }
    }
}
