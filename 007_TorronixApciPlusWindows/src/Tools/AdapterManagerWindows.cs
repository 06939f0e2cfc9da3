/*
 * Builds the Windows list of diagnostic adapters and supported protocols once, at construction,
 * and exposes both through the base class's overridable arrays. Adapters come from INI files under
 * the Windows directory, or from paths given to a constructor. The order is UWA devices read from
 * v3puwa32.ini, then an optional simulator, then VocomII devices from vcomII32.ini, then generic
 * RP1210 adapters for each driver name listed in rp121032.ini. That RP1210 list gates both the
 * VocomII and the generic steps. Those two steps catch exceptions around reading the list and
 * building each adapter, so one bad driver leaves the rest in place; the protocol list is a fixed
 * set of six.
 */
using System.Runtime.Versioning;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using static Torronix.ApciPlus.Communication.Iso11898DataLinkLayer;
using static Torronix.ApciPlus.Communication.Iso11898FdDataLinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Uwa0020;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Windows.VocomII;

namespace Torronix.ApciPlus.Windows.Tools
{
    /// <summary>
    /// Declares the class Windows-only for platform-compatibility analysis; its default file
    /// locations are built from %WinDir%.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class AdapterManagerWindows : AdapterManagerBase
    {
        /// <summary>
        /// Override paths for the three INI files; null means the default file of that name in the
        /// Windows directory, as chosen by the FilePath properties at the end of the class.
        /// </summary>
        private string? iniFilePathV3puwa32;
        private string? iniFilePathRp121032;
        private string? iniFilePathVcomII32;
        /// <summary>
        /// Expanded once per instance; if WinDir is not set, ExpandEnvironmentVariables returns the
        /// text unchanged, so default paths would contain a literal %WinDir% folder.
        /// </summary>
        private readonly string _winDir = Environment.ExpandEnvironmentVariables(@"%WinDir%");
        /// <summary>
        /// Discovery runs here: both arrays are filled once and never refreshed, so adapters
        /// attached or drivers installed later need a new instance.
        /// </summary>
        public AdapterManagerWindows()
        {
            Adapters = GetAdapters();
            Protocols = GetProtocols();
        }

        /// <summary>
        /// Same discovery, with the given simulator placed after the UWA entries and before the
        /// VocomII and RP1210 ones.
        /// </summary>
        public AdapterManagerWindows(IAdapter simulatorAdapter)
        {
            Adapters = GetAdapters(simulatorAdapter);
            Protocols = GetProtocols();
        }

        /// <summary>
        /// Overrides only the v3puwa32.ini path; the RP1210 and VocomII files still come from the
        /// Windows directory.
        /// </summary>
        public AdapterManagerWindows(string iniFilePath)
        {
            this.iniFilePathV3puwa32 = iniFilePath;
            Adapters = GetAdapters();
            Protocols = GetProtocols();
        }

        /// <summary>
        /// Redirects all three INI files, then runs the normal discovery.
        /// </summary>
        internal AdapterManagerWindows(string v3puwa32FilePath, string rp1210FilePath, string vcomII32FilePath)
        {
            iniFilePathV3puwa32 = v3puwa32FilePath;
            iniFilePathRp121032 = rp1210FilePath;
            iniFilePathVcomII32 = vcomII32FilePath;
            Adapters = GetAdapters();
            Protocols = GetProtocols();
        }

        /// <summary>
        /// Skips all file reading and fills the two arrays from the given lists.
        /// </summary>
        internal AdapterManagerWindows(List<IAdapter> mockedAdapters, List<IProtocol> mockedProtocols)
        {
            Adapters = mockedAdapters.ToArray();
            Protocols = mockedProtocols.ToArray();
        }

        public override IAdapter[] Adapters { get; }
        public override IProtocol[] Protocols { get; }

        /// <summary>
        /// Scans v3puwa32.ini for section headers starting with [DEVICEINFORMATION, in any case.
        /// Each must be followed directly, in this order, by DEVICEID, DEVICEDESCRIPTION and
        /// DEVICENAME lines, or AdapterManagerException is thrown and no list is returned. Example:
        /// [DeviceInformation2] then DeviceID=2, DeviceDescription=Desc, DeviceName=Dev yields a
        /// Uwa named Dev, described Desc, with id 2.
        /// </summary>
        private IAdapter[] GetAdapters(IAdapter? simulatorAdapter = null)
        {
            List<IAdapter> adapters = [];
            if (File.Exists(FilePathV3puwa32))
            {
                // Open the file to read from.
                using StreamReader sr = new(FilePathV3puwa32);

                string? line = sr.ReadLine();
                while (line != null)
                {
                    line = line.Trim();
                    if (line != "" &&
                        line.StartsWith("[DEVICEINFORMATION", StringComparison.InvariantCultureIgnoreCase) &&
                        line.EndsWith("]", StringComparison.InvariantCultureIgnoreCase))
                    {
                        line = sr.ReadLine();
                        short deviceIdNumber;
                        // Split with a limit of 2 keeps any further '=' inside the value, and the
                        // value is not trimmed: short.Parse accepts surrounding spaces, but
                        // description and name keep them as written. A DeviceID outside the range
                        // of short makes Parse throw.
                        if (line.Split('=', 2)[0].Trim().Equals("DEVICEID", StringComparison.InvariantCultureIgnoreCase))
                            deviceIdNumber = short.Parse(line.Split('=', 2)[1]);
                        else
                            throw new AdapterManagerException($"DeviceId was not found where expected");

                        line = sr.ReadLine();
                        string deviceDescription;
                        if (line.Split('=', 2)[0].Trim().Equals("DEVICEDESCRIPTION", StringComparison.InvariantCultureIgnoreCase))
                            deviceDescription = line.Split('=', 2)[1];
                        else
                            throw new AdapterManagerException($"DeviceDescription was not found where expected");

                        line = sr.ReadLine();
                        string deviceName;
                        if (line.Split('=', 2)[0].Trim().Equals("DEVICENAME", StringComparison.InvariantCultureIgnoreCase))
                            deviceName = line.Split('=', 2)[1];
                        else
                            throw new AdapterManagerException($"DeviceName was not found where expected");

                        adapters.Add(new Uwa(deviceName, deviceDescription, deviceIdNumber));
                    }

                    // After a section this reads the line following DeviceName, so the next header
                    // is still found when sections sit back to back.
                    line = sr.ReadLine();
                }
            }

            if (simulatorAdapter != null)
                adapters.Add(simulatorAdapter);

            // Runs after the UWA scan and simulator, so VocomII entries always follow them in the
            // final array.
            AddVocom2(adapters);

            AddRp1210Adapters(adapters);

            return adapters.ToArray();
        }

        /// <summary>
        /// Adds one Vocom2 per configured slot, but only when rp121032.ini can be read and its
        /// APIImplementations list mentions VCOMII32. A failure to open either INI file returns
        /// without adding anything.
        /// </summary>
        private void AddVocom2(List<IAdapter> adapters)
        {
            string[] rp1210Apis;
            try
            {
                IniFileParser rp1210ini = new IniFileParser(FilePathRp1210ini);
                rp1210Apis = rp1210ini.GetSetting("RP1210Support", "APIImplementations").Split(',');
            }
            catch
            {
                return;
            }

            // A substring match, unlike the trimmed exact match used for the generic RP1210
            // drivers, so an entry with spaces around the name still counts.
            if (!rp1210Apis.Any(x => x.ContainsInvariantCultureIgnoreCase("VCOMII32")))
                return;

            IniFileParser vocomini;
            try
            {
                vocomini = new IniFileParser(FilePathVcomII32);
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                // Load the adapters
                for (short i = 1; i < 9; i++)
                {
                    string configParameter = vocomini.GetSettingIgnoreCase($"DeviceInformation{i}", "DeviceParams");
                    if (configParameter.StartsWith("NO", ignoreCase: true, culture: null))
                        continue;

                    string name = vocomini.GetSettingIgnoreCase($"DeviceInformation{i}", "DeviceName");
                    adapters.Add(new Vocom2("VocomII", $"{name}, {configParameter}, DevId={i}", i));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the comma-separated APIImplementations list once and passes it to every check;
        /// without a readable list no generic adapters are added. Entries are trimmed and compared
        /// ignoring case, so "VCOMII32, DG121032" matches both names.
        /// </summary>
        private void AddRp1210Adapters(List<IAdapter> adapters)
        {
            string[] rp1210Apis;
            try
            {
                IniFileParser rp1210ini = new IniFileParser(FilePathRp1210ini);
                rp1210Apis = rp1210ini.GetSetting("RP1210Support", "APIImplementations").Split(',');
            }
            catch
            {
                return;
            }

            if (rp1210Apis.Any(s => s.Trim().Equals("V3PUWA32", StringComparison.InvariantCultureIgnoreCase)))
            {
                try
                {
                    // Built inline rather than through AddAdapterIfExists, with the same outcome:
                    // a failed construction just leaves this adapter out.
                    adapters.Add(new GenericRp1210Adapter("88890020Gen", "88890020 as Generic Adapter", 16, "v3puwa32", "v3puwa32.dll"));
                }
                catch
                {
                }
            }

            // The third argument is the device id handed to the generic RP1210 wrapper; a driver
            // can appear more than once with different ids, as NULN2R32 does with 1 and 2 and
            // DLAWIR32 with 100 and 200.
            AddAdapterIfExists("VCOMII32", rp1210Apis, adapters, () => new GenericRp1210Adapter("VOCOM2/Generic, ID 1", "VOCOM2 Generic RP1210 Adapter", 1, "VCOMII32", "VCOMII32.dll"));
            AddAdapterIfExists("DG121032", rp1210Apis, adapters, () => new GenericRp1210Adapter("DG DPA-4/Generic", "Dearborn DPA-4 Generic RP1210 Adapter", 150, "DG121032", "DG121032.dll"));
            AddAdapterIfExists("NXULNK32", rp1210Apis, adapters, () => new GenericRp1210Adapter("Usb-Link/Generic", "Nexiq USB-Link Generic RP1210 Adapter", 1, "NXULNK32", "NXULNK32.dll"));
            AddAdapterIfExists("CIMR32", rp1210Apis, adapters, () => new GenericRp1210Adapter("BLM/Generic", "Nexiq Bluelink Mini (FOB)", 2, "CIMR32", "CIMR32.dll"));
            AddAdapterIfExists("NXWVL32", rp1210Apis, adapters, () => new GenericRp1210Adapter("WVL2/Generic", "Nexiq Wireless Vehicle Link 2 Generic RP1210 Adapter", 255, "NXWVL32", "NXWVL32.dll"));
            AddAdapterIfExists("NULN2R32", rp1210Apis, adapters, () => new GenericRp1210Adapter("USB-Link2/Generic", "NEXIQ\u00A0Technologies\u00A0USB-Link\u00A02\u00A0Generic\u00A0RP1210\u00A0Adapter", 1, "NULN2R32", "NULN2R32.dll"));
            AddAdapterIfExists("NULN2R32", rp1210Apis, adapters, () => new GenericRp1210Adapter("USB-Link2/Generic-Bluetooth", "NEXIQ\u00A0Technologies\u00A0USB-Link\u00A02\u00A0Generic\u00A0RP1210\u00A0Adapter", 2, "NULN2R32", "NULN2R32.dll"));
            AddAdapterIfExists("NULN3R32", rp1210Apis, adapters, () => new GenericRp1210Adapter("USB-Link3", "NEXIQ Technologies USB-Link 3 Generic Adapter", 1, "NULN3R32", "NULN3R32.dll"));
            AddAdapterIfExists("IC121032", rp1210Apis, adapters, () => new GenericRp1210Adapter("Neo VI yellow/Generic", "Neo VI yellow Generic RP1210 Adapter", 1, "IC121032", "IC121032.dll"));
            AddAdapterIfExists("DPA4PMA", rp1210Apis, adapters, () => new GenericRp1210Adapter("DPA4PMA/Generic", "Dearborn DPA-4 Generic RP1210 Adapter", 1, "DPA4PMA", "DPA4PMA.dll"));
            AddAdapterIfExists("DPA4PSA", rp1210Apis, adapters, () => new GenericRp1210Adapter("DPA4PSA/Generic", "Dearborn DPA-4 Generic RP1210 Adapter", 1, "DPA4PSA", "DPA4PSA.dll"));
            // DPA-5 entries need both an RP1210 listing and a device section in their own INI
            // file, so they are handled separately.
            AddDpa5AdaptersIfExist(adapters, rp1210Apis);
            AddAdapterIfExists("IMCRP32", rp1210Apis, adapters, () => new GenericRp1210Adapter("IMCRP32/Generic", "Actia Generic RP1210 Adapter", 1, "IMCRP32", "IMCRP32.dll"));
            AddAdapterIfExists("BVTXRP24", rp1210Apis, adapters, () => new GenericRp1210Adapter("BVTXRP24/Generic", "Bosch Generic RP1210 Adapter", 16, "BVTXRP24", "BVTXRP24.dll"));
            AddAdapterIfExists("DLAUSB32", rp1210Apis, adapters, () => new GenericRp1210Adapter("DLAUSB32/Generic", "Noregon DLA+ 2.0 Generic RP1210 Adapter", 100, "DLAUSB32", "dlausb32.dll"));
            AddAdapterIfExists("DLAWIR32", rp1210Apis, adapters, () => new GenericRp1210Adapter("DLAWIR32/Generic", "Noregon DLA+ 2.0 Wireless USB Generic RP1210 Adapter", 100, "DLAWIR32", "dlawir32.dll"));
            AddAdapterIfExists("DLAWIR32", rp1210Apis, adapters, () => new GenericRp1210Adapter("DLAWIR32/Generic", "Noregon DLA+ 2.0 Wireless Generic RP1210 Adapter", 200, "DLAWIR32", "dlawir32.dll"));
            AddAdapterIfExists("DREWLINQ", rp1210Apis, adapters, () => new GenericRp1210Adapter("DrewLinQ/Generic", "DrewLinQ Generic RP1210 Adapter", 1, "DrewLinQ", "DrewLinQ.dll"));

            // Six adapters for one driver: ids 3 to 6 for the two channels at 250k and 500k, then
            // ids 100 and 200. A single try covers all six, so a failure keeps those already added
            // and skips the rest.
            if (rp1210Apis.Any(s => s.Trim().Equals("NORWIR32", StringComparison.InvariantCultureIgnoreCase)))
            {
                try
                {
                    IAdapter genericAdapter;
                    genericAdapter = new GenericRp1210Adapter("NORWIR32/Generic,250k Ch 1", "Noregon DLA+Wireles Generic RP1210 Adapter", 3,
                        "NORWIR32", "NORWIR32.dll");
                    adapters.Add(genericAdapter);
                    genericAdapter = new GenericRp1210Adapter("NORWIR32/Generic,250k Ch 2", "Noregon DLA+Wireles Generic RP1210 Adapter", 4,
                        "NORWIR32", "NORWIR32.dll");
                    adapters.Add(genericAdapter);
                    genericAdapter = new GenericRp1210Adapter("NORWIR32/Generic,500k Ch 1", "Noregon DLA+Wireles Generic RP1210 Adapter", 5,
                        "NORWIR32", "NORWIR32.dll");
                    adapters.Add(genericAdapter);
                    genericAdapter = new GenericRp1210Adapter("NORWIR32/Generic,500k Ch 2", "Noregon DLA+Wireles Generic RP1210 Adapter", 6,
                        "NORWIR32", "NORWIR32.dll");
                    adapters.Add(genericAdapter);
                    genericAdapter = new GenericRp1210Adapter("NORWIR32/Generic, ID 100", "Noregon DLA+Wireless Generic RP1210 Adapter", 100,
                        "NORWIR32", "NORWIR32.dll");
                    adapters.Add(genericAdapter);
                    genericAdapter = new GenericRp1210Adapter("NORWIR32/Generic, ID 200", "Noregon DLA+Wireless Generic RP1210 Adapter", 200,
                        "NORWIR32", "NORWIR32.dll");
                    adapters.Add(genericAdapter);
                }
                catch
                {
                }
            }

            AddAdapterIfExists("NORCAN32", rp1210Apis, adapters, () => new GenericRp1210Adapter("NORCAN32/Generic", "Noregon DLA+ Generic RP1210 Adapter", 100, "NORCAN32", "NORCAN32.dll"));
            AddAdapterIfExists("DLAUSB32", rp1210Apis, adapters, () => new GenericRp1210Adapter("DLAUSB32/Generic", "Noregon DLA+ 2.0 Generic RP1210 Adapter", 100, "DLAUSB32", "dlausb32.dll"));
        }

        /// <summary>
        /// Adds up to two adapters each for DGDPA5MA and DGDPA5SA: device id 1 when the driver's
        /// INI in the Windows directory has a DeviceID in [DeviceInformation1], and id 2 when
        /// [DeviceInformation2] has one. In both cases the driver must also be named in the RP1210
        /// list.
        /// </summary>
        private void AddDpa5AdaptersIfExist(List<IAdapter> adapters, string[] rp1210Apis)
        {
            // DGDPA5MA.ini
            string dpa5MaIniFilePath = Path.Combine(_winDir, "DGDPA5MA.ini");
            if (File.Exists(dpa5MaIniFilePath))
            {
                IniFileParser dpa5MaIni = new(dpa5MaIniFilePath);
                if (dpa5MaIni.GetSetting("DeviceInformation1", "DeviceID") != null)
                {
                    AddAdapterIfExists("DGDPA5MA", rp1210Apis, adapters, () => new GenericRp1210Adapter("DGDPA5MA/Generic", "Dearborn DPA-5 Generic RP1210 Adapter", 1, "DGDPA5MA", "DGDPA5MA.dll"));
                }
                if (dpa5MaIni.GetSetting("DeviceInformation2", "DeviceID") != null)
                {
                    AddAdapterIfExists("DGDPA5MA", rp1210Apis, adapters, () => new GenericRp1210Adapter("DGDPA5MA/Generic", "Dearborn DPA-5 Pro Generic RP1210 Adapter", 2, "DGDPA5MA", "DGDPA5MA.dll"));
                }
            }

            // DGDPA5SA.ini
            string dpa5SaIniFilePath = Path.Combine(_winDir, "DGDPA5SA.ini");
            if (File.Exists(dpa5SaIniFilePath))
            {
                IniFileParser dpa5SaIni = new(dpa5SaIniFilePath);
                if (dpa5SaIni.GetSetting("DeviceInformation1", "DeviceID") != null)
                {
                    AddAdapterIfExists("DGDPA5SA", rp1210Apis, adapters, () => new GenericRp1210Adapter("DGDPA5SA/Generic", "Dearborn DPA-5 Generic RP1210 Adapter", 1, "DGDPA5SA", "DGDPA5SA.dll"));
                }
                if (dpa5SaIni.GetSetting("DeviceInformation2", "DeviceID") != null)
                {
                    AddAdapterIfExists("DGDPA5SA", rp1210Apis, adapters, () => new GenericRp1210Adapter("DGDPA5SA/Generic", "Dearborn DPA-5 Pro Generic RP1210 Adapter", 2, "DGDPA5SA", "DGDPA5SA.dll"));
                }
            }
        }

        /// <summary>
        /// The factory is called only when adapterName appears in the list, so drivers not listed
        /// are never constructed. Any exception from the factory drops just that one adapter.
        /// </summary>
        private void AddAdapterIfExists(string adapterName, IEnumerable<string> rp1210Apis, List<IAdapter> adapters,
            Func<IAdapter> createAdapter)
        {
            if (rp1210Apis.Any(s => s.Trim().Equals(adapterName, StringComparison.InvariantCultureIgnoreCase)))
            {
                try
                {
                    adapters.Add(createAdapter());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns the machine's Ethernet, Wi-Fi and loopback interfaces; other interface kinds,
        /// such as tunnels, are filtered out.
        /// </summary>
        private static IEnumerable<System.Net.NetworkInformation.NetworkInterface> GetNics()
        {
            System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

            return adapters.Where(IsWantedNetworkInterfaceType);
        }

        private static bool IsWantedNetworkInterfaceType(System.Net.NetworkInformation.NetworkInterface adapter) =>
            adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet
            || adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211
            || adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback;
        
        /// <summary>
        /// A new array on each call, holding the shared Protocol instances of the six supported
        /// layers: J1587, CAN, ISO 15765, ISO 13400, CAN FD and Ethernet.
        /// </summary>
        private static IProtocol[] GetProtocols()
        {
            return new IProtocol[]
            {
                SaeJ1587.Protocol,
                Iso11898DataLinkLayer.Protocol,
                Iso15765NetworkLayer.Protocol,
                Iso13400NetworkLayer.Protocol,
                Iso11898FdDataLinkLayer.Protocol,
                EthernetProtocol.Protocol
            };
        }

        /// <summary>
        /// Uses the override path when a constructor set one, otherwise the fixed file name under
        /// %WinDir%; evaluated on each use, so the fields decide which file is read.
        /// </summary>
        private string FilePathV3puwa32 => iniFilePathV3puwa32 ?? Path.Combine(_winDir, "v3puwa32.ini");
        private string FilePathRp1210ini => iniFilePathRp121032 ?? Path.Combine(_winDir, "rp121032.ini");
        private string FilePathVcomII32 => iniFilePathVcomII32 ?? Path.Combine(_winDir, "vcomII32.ini");
    }
}
