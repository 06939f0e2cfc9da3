/*
 * Finds Wi-Fi access points through the ManagedNativeWifi library, keeps a snapshot of usable
 * interfaces and matching access points, and connects, disconnects or removes profiles for them.
 * ProcessNetworksAndDiscoverVocoms rebuilds the snapshot through UpdateInterfaceAndVocomLists,
 * derives State with ComputeVapState and raises the state-changed and detection events.
 * AutoConnectPreferredVocom then works from the State and lists that the last rebuild left. State,
 * both lists, knownAccessPointCache, isConnecting and isSuspended are shared under dataLock, while
 * native profile creation and deletion run inside
 * VocomAccessPointHelper.GlobalVocomNetworkProfileLock. Settings read from Vocom2Registry decide
 * suspension and the preferred device, and they persist the chosen adapter.
 */
using ManagedNativeWifi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VocomInterface.Data;
using VocomInterface.Settings;

namespace VocomNetworks.AccessPoints
{
    public class VocomAccessPointManager : IVocomAccessPointManagerBase
    {
        #region Constructors

        /// <summary>
        /// Optional source of serial numbers already in use. UpdateInterfaceAndVocomLists adds a
        /// newly seen, unassociated network only when this callback exists and its result lacks
        /// that network's serial number, so with no callback every such network is dismissed.
        /// </summary>
        private readonly Func<IList<int>> getConnectedSerialNumbers;

        public VocomAccessPointManager(Func<IList<int>> getConnectedSerialNumbers = null)
        {
            this.getConnectedSerialNumbers = getConnectedSerialNumbers;
        }

        #endregion

        #region Public

        /// <summary>
        /// Both events are raised synchronously while dataLock is held, so handlers run on the
        /// calling thread and must not wait on another thread that needs this manager's lock.
        /// </summary>
        public event EventHandler<VocomAccessPointManagerStateChangedEventArgs> VocomAccessPointManagerStateChanged;
        public event EventHandler<VocomAccessPointEventArgs> NewVocomAccessPointDetected;

        /// <summary>
        /// Written only by ProcessNetworksAndDiscoverVocoms and Suspend, each time under dataLock.
        /// </summary>
        public VapState State { get; private set; }
        /// <summary>
        /// Compared with the registry's preferred serial number on each processing pass; a
        /// difference counts as a change even when State stays the same.
        /// </summary>
        public int PreferredDeviceSerialNumber { get; private set; }
        public bool IsPreferredVocomAccessPointSet { get; private set; }

        public static bool IsAvailable => VocomAccessPointHelper.IsWlanApiAvailable &&
                                          Vocom2Registry.IsAutoConnectEnabled;

        /// <summary>
        /// Reading this property has side effects. It compares the registry auto-connect flag with
        /// the cached isSuspended value, and a switch to suspended runs Suspend, which can change
        /// State and raise an event. Without the WLAN API it returns true and touches no state.
        /// </summary>
        public bool IsSuspended
        {
            get
            {
                if (!VocomAccessPointHelper.IsWlanApiAvailable)
                    return true;

                lock (dataLock)
                {
                    var suspended = !Vocom2Registry.IsAutoConnectEnabled;

                    if (isSuspended != suspended)
                    {
                        isSuspended = suspended;

                        if (suspended)
                        {
                            Logger.Debug($"VAP SUSPEND...", nameof(IsSuspended));
                            // Only a false-to-true transition calls Suspend, so repeated reads
                            // while auto-connect stays disabled raise nothing more. Resuming only
                            // logs, and State is rebuilt on the next processing pass.
                            Suspend();
                        }
                        else
                        {
                            Logger.Debug($"VAP RESUME...", nameof(IsSuspended));
                        }
                    }

                    return suspended;
                }
            }
        }

        public async Task ScanForNetworksAsync()
        {
            if (Logger.IsActive(VocomInterface.Logging.LogLevel.Computation))
            {
                Logger.Debug($"VAP SCANNING...", nameof(ScanForNetworksAsync));
            }

            // Subtracting two TickCount readings gives elapsed milliseconds even across counter
            // wraparound, because int subtraction is unchecked by default.
            var start = Environment.TickCount;
            // Waits up to 5000 ms and discards the scan result. The networks are read separately
            // through EnumerateAvailableNetworks in UpdateInterfaceAndVocomLists.
            await VocomAccessPointHelper.SafeInvokeNativeWifi(NativeWifi.ScanNetworksAsync(TimeSpan.FromMilliseconds(5000)));
            var duration = Environment.TickCount - start;

            if (Logger.IsActive(VocomInterface.Logging.LogLevel.Computation))
            {
                Logger.Debug($"VAP SCANNING finished after {duration} ms", nameof(ScanForNetworksAsync));
            }
        }

        /// <summary>
        /// The whole pass runs under dataLock. The state-changed event and the cache refresh happen
        /// only when State or the preferred serial number changed. Detection events follow only
        /// when no preferred device is set and an interface is free.
        /// </summary>
        public void ProcessNetworksAndDiscoverVocoms()
        {
            lock (dataLock)
            {
                // Clearing the flag means the next IsSuspended read that finds auto-connect
                // disabled sees a transition again and reruns Suspend.
                isSuspended = false;

                var preferredDevice = Vocom2Registry.PreferredDevice;
                IsPreferredVocomAccessPointSet = preferredDevice.IsSet;

                if (Logger.IsActive(VocomInterface.Logging.LogLevel.Computation))
                {
                    Logger.Debug($"VAP DISCOVERING...", nameof(ProcessNetworksAndDiscoverVocoms));
                }


                var start = Environment.TickCount;
                UpdateInterfaceAndVocomLists(preferredDevice);
                var duration = Environment.TickCount - start;

                if (Logger.IsActive(VocomInterface.Logging.LogLevel.Computation))
                {
                    Logger.Debug($"VAP DISCOVERING finished after {duration} ms", nameof(ProcessNetworksAndDiscoverVocoms));
                }

                // Besides returning the state, ComputeVapState rewrites PreferredWiFiAdapter and
                // possibly the registry value.
                var newState = ComputeVapState(preferredDevice);
                // This flag ignores the contents of VocomAccessPoints. For example, FreeInterface
                // before and after with the same serial number gives false even if new access
                // points appeared.
                var hasListChanged = State != newState || PreferredDeviceSerialNumber != preferredDevice.SerialNumber;

                if (hasListChanged)
                {
                    var oldState = State;
                    var oldPreferredSN = PreferredDeviceSerialNumber;
                    State = newState;
                    PreferredDeviceSerialNumber = preferredDevice.SerialNumber;

                    // Update cache
                    knownAccessPointCache.Clear();
                    // The cache is handed to each VocomAccessPoint constructed in
                    // UpdateInterfaceAndVocomLists. Between changes it keeps the serial numbers
                    // listed at the last change.
                    foreach (var ap in VocomAccessPoints)
                        knownAccessPointCache.Add(ap.SerialNumber);

                    // The last argument is null when no entry in the current list is flagged as
                    // preferred.
                    NotifyVocomAccessPointManagerStateChanged(oldState, newState, oldPreferredSN, VocomAccessPoints.FirstOrDefault(ap => ap.IsPreferred));
                }

                if (preferredDevice.IsEmpty && newState == VapState.FreeInterface)
                {
                    if (hasListChanged)
                    {
                        // Always fire all new events on changes
                        FireSortedNewVocomAccessPointDetectedEvent(VocomAccessPoints);
                    }
                    else
                    {
                        // Fire only new VAP first time events, if content of list didn't change 
                        FireSortedNewVocomAccessPointDetectedEvent(VocomAccessPoints.Where(item => item.FirstTime));
                    }
                }
            }
        }

        /// <summary>
        /// OrderBy is ascending, so the entry with the lowest SignalQuality is announced first and
        /// the highest last.
        /// </summary>
        private void FireSortedNewVocomAccessPointDetectedEvent(IEnumerable<VocomAccessPoint> vocomAccessPoints)
        {
            foreach (var ap in vocomAccessPoints.OrderBy(item => item.SignalQuality))
            {
                NotifyNewVocomAccessPointDetected(ap);
            }
        }

        /// <summary>
        /// Creates an all-user profile on the given adapter, waits for a network listed under that
        /// profile, then connects. It returns false without any native call when the access point
        /// is null or the adapter id is empty, and after only the profile call when creation fails.
        /// </summary>
        async Task<bool> IVocomAccessPointManagerBase.ConnectAsync(VocomAccessPoint vocomAP, Guid adapterId)
        {
            if (vocomAP == null)
            {
                Logger.Debug("VAP CONNECT CANCELLED: vocomAP == null", nameof(IVocomAccessPointManagerBase.ConnectAsync));
                return false;
            }

            if (adapterId == Guid.Empty)
            {
                Logger.Debug("VAP CONNECT CANCELLED: adapterId == Guid.Empty", nameof(IVocomAccessPointManagerBase.ConnectAsync));
                return false;
            }

            bool profileCreated = false;
            VocomAccessPointHelper.GlobalVocomNetworkProfileLock(() =>
            {
                // Devices flagged as protected, or as unprotected with an individual key, use the
                // password stored with the preferred device. All others use the passphrase derived
                // by the access point object.
                var password = (vocomAP.PreferredDevice.IsProtectedVocomAP || vocomAP.PreferredDevice.IsUnprotectedVocomAPWithIndividualRedPsk)
                    ? vocomAP.PreferredDevice.Password
                    : vocomAP.GetPassphrase();

                // The returned string goes straight into SetProfile's profile-content argument.
                // With the last argument true, an existing profile of the same name is
                // overwritten.
                var profileName = VocomAccessPointHelper.CreateProfile(vocomAP.Ssid, password);

                VocomAccessPointHelper.SafeInvokeNativeWifi(() =>
                {
                    profileCreated = NativeWifi.SetProfile(adapterId, ProfileType.AllUser, profileName, null, true);
                });

                if (profileCreated)
                {
                    Logger.Debug($"VAP CREATE: {profileName} <{adapterId}> SUCCEEDED", nameof(IVocomAccessPointManagerBase.ConnectAsync));
                }
                else
                {
                    Logger.Error($"VAP CREATE: {profileName} <{adapterId}> FAILED!", nameof(IVocomAccessPointManagerBase.ConnectAsync));
                }
            });

            if (!profileCreated)
                return false;


            AvailableNetworkPack availableNetwork = null;

            // Polls up to 10 times and sleeps 1000 ms after each miss, including the last, so a
            // network that never appears costs about 10 s plus enumeration time. The match needs a
            // listed profile whose name equals the SSID on this adapter.
            for (int i = 0; i < 10; ++i)
            {
                Logger.Debug($"VAP CONNECT EnumerateAvailableNetworks {i}...", nameof(IVocomAccessPointManagerBase.ConnectAsync));

                VocomAccessPointHelper.SafeInvokeNativeWifi(() =>
                {
                    availableNetwork = NativeWifi.EnumerateAvailableNetworks()
                                                 .FirstOrDefault(x => x.ProfileName == vocomAP.Ssid && x.InterfaceInfo.Id == adapterId);
                });

                if (availableNetwork != null)
                    break;

                await Task.Delay(1000);
            }

            if (availableNetwork == null)
            {
                Logger.Debug("VAP CONNECT CANCELLED: availableNetwork is null", nameof(IVocomAccessPointManagerBase.ConnectAsync));
                return false;
            }

            Logger.Debug($"VAP CONNECT: {vocomAP.Ssid} <{adapterId}>", nameof(IVocomAccessPointManagerBase.ConnectAsync));
            var start = Environment.TickCount;
            // Connects with the profile name and BSS type of the enumerated entry and a 10 s
            // timeout.
            var success = await VocomAccessPointHelper.SafeInvokeNativeWifi(NativeWifi.ConnectNetworkAsync(adapterId, availableNetwork.ProfileName, availableNetwork.BssType, TimeSpan.FromSeconds(10)));
            var duration = Environment.TickCount - start;

            if (success)
            {
                Logger.Info($"VAP CONNECT: {vocomAP.Ssid} <{adapterId}> SUCCEEDED after {duration} ms", nameof(IVocomAccessPointManagerBase.ConnectAsync));
            }
            else
            {
                Logger.Error($"VAP CONNECT: {vocomAP.Ssid} <{adapterId}> FAILED after {duration} ms", nameof(IVocomAccessPointManagerBase.ConnectAsync));
            }

            return success;
        }

        /// <summary>
        /// An access point that is not connected counts as success: the method returns true and
        /// skips profile deletion even when deleteProfile is set.
        /// </summary>
        async Task<bool> IVocomAccessPointManagerBase.DisconnectAsync(VocomAccessPoint vocomAP, bool deleteProfile)
        {
            if (vocomAP == null)
            {
                Logger.Debug("VAP DISCONNECT CANCELLED: vocomAP == null", nameof(IVocomAccessPointManagerBase.DisconnectAsync));
                return false;
            }

            if (!vocomAP.IsConnected)
            {
                Logger.Debug("VAP DISCONNECT SKIPPED: !IsConnected", nameof(IVocomAccessPointManagerBase.DisconnectAsync));
                return true;
            }

            // Captured once so the log lines and the later profile deletion use the same adapter.
            var adapterId = vocomAP.ConnectedInterface;
            Logger.Debug($"VAP DISCONNECT: {vocomAP.Ssid} <{adapterId}>", nameof(IVocomAccessPointManagerBase.DisconnectAsync));

            var start = Environment.TickCount;
            var success = await VocomAccessPointHelper.SafeInvokeNativeWifi(NativeWifi.DisconnectNetworkAsync(vocomAP.ConnectedInterface, TimeSpan.FromSeconds(10)));
            var duration = Environment.TickCount - start;

            if (success)
            {
                Logger.Info($"VAP DISCONNECT: {vocomAP.Ssid} <{adapterId}> SUCCEEDED after {duration} ms", nameof(IVocomAccessPointManagerBase.DisconnectAsync));
            }
            else
            {
                Logger.Warning($"VAP DISCONNECT: {vocomAP.Ssid} <{adapterId}> FAILED after {duration} ms", nameof(IVocomAccessPointManagerBase.DisconnectAsync));
            }

            if (success && deleteProfile)
            {
                // Runs only after a successful disconnect, and the deletion result replaces the
                // disconnect result, so a failed deletion returns false.
                success = ((IVocomAccessPointManagerBase)this).DeleteProfile(vocomAP, adapterId);
            }

            return success;
        }

        /// <summary>
        /// Reading IsSuspended here may itself trigger Suspend. An empty preferred device returns
        /// true with nothing to do.
        /// </summary>
        async Task<bool> IVocomAccessPointManagerBase.SafeDisconnectAsync(PreferredDevice preferredDevice, bool deleteProfile)
        {
            if (IsSuspended)
            {
                Logger.Debug("VAP SafeDisconnectAsync CANCELLED: IsSuspended", nameof(IVocomAccessPointManagerBase.SafeDisconnectAsync));
                return false;
            }

            if (preferredDevice.IsEmpty)
            {
                Logger.Debug("VAP SafeDisconnectAsync SKIPPED: IsEmpty", nameof(IVocomAccessPointManagerBase.SafeDisconnectAsync));
                return true;
            }

            // Replaces WlanInterfaces and VocomAccessPoints with fresh data, but neither State nor
            // the events are updated here.
            UpdateInterfaceAndVocomLists(preferredDevice);

            // First try to find AP by Ssid, if available (e.g. Vocom 3.1xx), fallback is SN (Vocom 2.3xx) as not all devices have unique Ssid
            var vocomAP = preferredDevice.IsProtectedVocomAP
                ? VocomAccessPoints.FirstOrDefault(ap => ap.Ssid == preferredDevice.Ssid)
                : VocomAccessPoints.FirstOrDefault(ap => ap.SerialNumber == preferredDevice.SerialNumber);

            return await ((IVocomAccessPointManagerBase)this).DisconnectAsync(vocomAP, deleteProfile);
        }

        /// <summary>
        /// Starts from the registry value; ComputeVapState rewrites it and Suspend clears it in
        /// memory only.
        /// </summary>
        public Guid PreferredWiFiAdapter { get; private set; } = Vocom2Registry.PreferredWiFiAdapter;
        /// <summary>
        /// Both lists are replaced with new arrays rather than changed in place, so a caller
        /// holding an old reference keeps a stable snapshot.
        /// </summary>
        public IList<WlanInterfaceInfo> WlanInterfaces { get; private set; } = Array.Empty<WlanInterfaceInfo>();
        public IList<VocomAccessPoint> VocomAccessPoints { get; private set; } = Array.Empty<VocomAccessPoint>();

        /// <summary>
        /// Picks the preferred entry and the free adapters under dataLock, then connects outside
        /// the lock, so processing passes are not blocked during connection attempts.
        /// </summary>
        public async Task<bool> AutoConnectPreferredVocom()
        {
            Guid preferredWiFiAdapterId;
            bool success = false;
            VocomAccessPoint preferredAP;
            Guid[] freeAdapterIds;

            lock (dataLock)
            {
                if (isConnecting)
                {
                    Logger.Debug("VAP CONNECT SKIPPED: isConnecting", nameof(AutoConnectPreferredVocom));
                    return false;
                }

                if (State != VapState.FreeInterface)
                {
                    Logger.Debug("VAP CONNECT SKIPPED: " + State, nameof(AutoConnectPreferredVocom));
                    return false;
                }

                preferredAP = VocomAccessPoints.FirstOrDefault(ap => ap.IsPreferred);

                if (preferredAP == null || preferredAP.IsConnected)
                {
                    Logger.Debug("VAP CONNECT SKIPPED: " + (preferredAP == null ? "Preferred VOCOM AP not in range" : "Preferred VOCOM AP already connected"), nameof(AutoConnectPreferredVocom));
                    return false;
                }


                // The attempt uses the object returned by Clone; the live list entry is marked
                // connected afterwards by serial number in ConnectPreferredVocom.
                preferredAP = (VocomAccessPoint)preferredAP.Clone();
                preferredWiFiAdapterId = PreferredWiFiAdapter;
                // Keeps only adapters that both detected this access point and are free in the
                // current interface list. An id missing from WlanInterfaces counts as not free
                // through the null fallback.
                freeAdapterIds = preferredAP.DetectedByInterfaces.Where(id => WlanInterfaces.FirstOrDefault(item => item.Id == id)?.IsFreeInterface ?? false).ToArray();

                // Checked and set inside the same lock, so a second concurrent call returns false
                // at the check above. The finally block clears it even when an attempt throws.
                isConnecting = true;
            }

            try
            {
                // First try to connect with preferred adapter
                if (!preferredWiFiAdapterId.Equals(Guid.Empty) && freeAdapterIds.Contains(preferredWiFiAdapterId))
                {
                    success = await ConnectPreferredVocom(preferredAP, preferredWiFiAdapterId);
                }

                // Try with all other available adapters, if still free and not connected
                foreach (var adapterId in freeAdapterIds.Where(id => !success && id != preferredWiFiAdapterId))
                {
                    success = await ConnectPreferredVocom(preferredAP, adapterId);
                }
            }
            finally
            {
                isConnecting = false;
            }

            return success;
        }

        /// <summary>
        /// On success it marks the entry with the same serial number in the current list. If a
        /// rebuild has since dropped that entry, nothing is marked.
        /// </summary>
        private async Task<bool> ConnectPreferredVocom(VocomAccessPoint preferredAP, Guid adapterId)
        {
            var success = await ((IVocomAccessPointManagerBase)this).ConnectAsync(preferredAP, adapterId);

            if (success)
            {
                lock (dataLock)
                {
                    VocomAccessPoints.FirstOrDefault(ap => ap.SerialNumber == preferredAP.SerialNumber)
                        ?.SetConnected(adapterId);
                }
            }

            return success;
        }

        /// <summary>
        /// The SSID is used as the profile name, matching the name ConnectAsync searches for.
        /// </summary>
        bool IVocomAccessPointManagerBase.DeleteProfile(VocomAccessPoint vocomAP, Guid adapterId)
        {
            return ((IVocomAccessPointManagerBase)this).DeleteProfile(adapterId, vocomAP.Ssid);
        }

        /// <summary>
        /// Runs under the global profile lock, so it cannot interleave with profile creation in
        /// ConnectAsync.
        /// </summary>
        bool IVocomAccessPointManagerBase.DeleteProfile(Guid adapterId, string profileName)
        {
            bool profileDeleted = false;
            VocomAccessPointHelper.GlobalVocomNetworkProfileLock(() =>
            {
                VocomAccessPointHelper.SafeInvokeNativeWifi(() =>
                {
                    profileDeleted = NativeWifi.DeleteProfile(adapterId, profileName);
                });

                if (profileDeleted)
                {
                    Logger.Debug($"VAP DELETE: {profileName} <{adapterId}> SUCCEEDED", nameof(IVocomAccessPointManagerBase.DeleteProfile));
                }
                else
                {
                    Logger.Warning($"VAP DELETE: {profileName} <{adapterId}> FAILED!", nameof(IVocomAccessPointManagerBase.DeleteProfile));
                }

            });

            return profileDeleted;
        }

        /// <summary>
        /// Tries every interface in the current WlanInterfaces list and returns true if at least
        /// one deletion succeeded. An empty list returns false.
        /// </summary>
        bool IVocomAccessPointManagerBase.DeleteProfile(string profileName)
        {
            bool profilesDeleted = false;
            VocomAccessPointHelper.GlobalVocomNetworkProfileLock(() =>
            {
                foreach (var adapter in WlanInterfaces)
                {
                    var success = false;
                    VocomAccessPointHelper.SafeInvokeNativeWifi(() =>
                    {
                        success = NativeWifi.DeleteProfile(adapter.Id, profileName);
                    });

                    profilesDeleted |= success;
                    Logger.Debug($"VAP DELETE: {profileName} <{adapter.Id}> {(success ? "SUCCEEDED" : "FAILED")}", nameof(IVocomAccessPointManagerBase.DeleteProfile));
                }
            });

            return profilesDeleted;
        }

        #endregion


        #region Private

        /// <summary>
        /// Guards State, both lists, the cache and the two flags. Monitor locks are re-entrant, so
        /// Suspend may lock again from inside IsSuspended.
        /// </summary>
        private readonly object dataLock = new object();
        /// <summary>
        /// Serial numbers of the access points listed at the last state change; passed to each new
        /// VocomAccessPoint.
        /// </summary>
        private readonly List<int> knownAccessPointCache = new List<int>();
        /// <summary>
        /// Prevents overlapping AutoConnectPreferredVocom runs.
        /// </summary>
        private bool isConnecting = false;
        /// <summary>
        /// Last auto-connect-disabled value seen by IsSuspended, used to detect transitions.
        /// </summary>
        private bool isSuspended = false;

        private void NotifyVocomAccessPointManagerStateChanged(VapState oldState, VapState newState, int oldPreferredSN, VocomAccessPoint preferredVocomAccessPoint)
        {
            var args = new VocomAccessPointManagerStateChangedEventArgs(oldState, newState, oldPreferredSN, preferredVocomAccessPoint);
            Logger.Debug($"VAP STATE CHANGED: <{args}>", nameof(NotifyVocomAccessPointManagerStateChanged));
            VocomAccessPointManagerStateChanged?.Invoke(this, args);
        }

        private void NotifyNewVocomAccessPointDetected(VocomAccessPoint ap)
        {
            var args = new VocomAccessPointEventArgs(ap);
            Logger.Debug($"VAP DETECTED: <{args}>", nameof(NotifyNewVocomAccessPointDetected));
            NewVocomAccessPointDetected?.Invoke(this, args);
        }

        /// <summary>
        /// Clears the adapter in memory only, leaving the registry value alone, and keeps both
        /// lists. The event fires only if State was not already NoAvailableInterface.
        /// </summary>
        private void Suspend()
        {
            lock (dataLock)
            {
                PreferredWiFiAdapter = Guid.Empty;
                knownAccessPointCache.Clear();

                var oldState = State;
                var oldPreferredSN = PreferredDeviceSerialNumber;

                if (State != VapState.NoAvailableInterface)
                {
                    State = VapState.NoAvailableInterface;
                    NotifyVocomAccessPointManagerStateChanged(oldState, VapState.NoAvailableInterface, oldPreferredSN, VocomAccessPoints.FirstOrDefault(ap => ap.IsPreferred));
                }
            }
        }

        /// <summary>
        /// Reads ready interfaces and infrastructure networks whose SSID passes
        /// IsDefaultVocomApSsid. It lists connected access points first, then unassociated ones. If
        /// a native call leaves its variable unassigned, the empty array stays as the result.
        /// </summary>
        private void UpdateInterfaceAndVocomLists(PreferredDevice preferredDevice)
        {
            var newVocomAPs = new List<VocomAccessPoint>();

            var interfaces = Array.Empty<WlanInterfaceInfo>();
            VocomAccessPointHelper.SafeInvokeNativeWifi(() =>
            {
                // Interfaces not ready are dropped and the rest are sorted by Description, so the
                // FirstOrDefault picks in ComputeVapState follow a stable order.
                interfaces = NativeWifi.EnumerateInterfaceConnections()
                    .Where(item => item.State != InterfaceState.NotReady)
                    .OrderBy(item => item.Description)
                    .Select(interfaceInfo => new WlanInterfaceInfo(interfaceInfo))
                    .ToArray();
            });

            var networks = Array.Empty<AvailableNetworkPack>();
            VocomAccessPointHelper.SafeInvokeNativeWifi(() =>
            {
                networks = NativeWifi.EnumerateAvailableNetworks()
                    .Where(item => item.BssType == BssType.Infrastructure
                                    && VocomAccessPointHelper.IsDefaultVocomApSsid(item.Ssid, preferredDevice)
                    ).ToArray();
            });

            // Connected VOCOM AP
            foreach (var interfaceItem in interfaces.Where(item => !string.IsNullOrEmpty(item.ConnectedProfileName)))
            {
                var network = networks.FirstOrDefault(item => (item.ProfileName == interfaceItem.ConnectedProfileName
                                                          && VocomAccessPointHelper.IsDefaultVocomApSsid(item.Ssid, preferredDevice)
                    )
                );

                if (network != null)
                {
                    // Passing the interface id records the connection on the access point, and
                    // SetConnected links the interface back to it.
                    var ap = new VocomAccessPoint(network, knownAccessPointCache, preferredDevice, interfaceItem.Id, networks);
                    newVocomAPs.Add(ap);
                    interfaceItem.SetConnected(ap);
                }
            }

            // The following loop takes networks without a profile whose SSID is not already
            // listed. It adds one only if this callback result is non-null and lacks the serial
            // number derived from the SSID.
            var connectedSerialNumbers = getConnectedSerialNumbers?.Invoke();

            // New detected VOCOM AP
            foreach (var unassociatedNetwork in networks.Where(item => string.IsNullOrEmpty(item.ProfileName) && newVocomAPs.All(ap => ap.Ssid != item.Ssid.ToString())))
            {
                // Don't detect already connected VOCOM AP
                if (connectedSerialNumbers != null && !connectedSerialNumbers.Contains(VocomAccessPointHelper.GetDeviceSerialNumber(unassociatedNetwork.Ssid.ToString(), preferredDevice)))
                {
                    newVocomAPs.Add(new VocomAccessPoint(unassociatedNetwork, knownAccessPointCache, preferredDevice, Guid.Empty, networks));
                }
                else
                {
                    Logger.Debug($"Dismissed {unassociatedNetwork.Ssid}", nameof(UpdateInterfaceAndVocomLists));
                }
            }

            // The diffs compare the previous lists with the new ones, so they must run before the
            // assignments below replace them.
            if (Logger.IsActive(VocomInterface.Logging.LogLevel.Debug))
            {
                var interfacesChanges = AccessPointExtensions.ChangesToString(WlanInterfaces, interfaces);

                if (!string.IsNullOrEmpty(interfacesChanges))
                {
                    Logger.Debug(interfacesChanges, nameof(UpdateInterfaceAndVocomLists));
                }

                var accessPointsChanges = AccessPointExtensions.ChangesToString(VocomAccessPoints, newVocomAPs);

                if (!string.IsNullOrEmpty(accessPointsChanges))
                {
                    Logger.Debug(accessPointsChanges, nameof(UpdateInterfaceAndVocomLists));
                }
            }

            WlanInterfaces = interfaces;
            VocomAccessPoints = newVocomAPs.ToArray();
        }

        /// <summary>
        /// Checks the cases in priority order A to E, and each outcome also sets
        /// PreferredWiFiAdapter. For example, with a preferred device set and two interfaces, one
        /// connected to a non-preferred access point and one free, B is skipped and C returns
        /// FreeInterface with the free adapter. With no preferred device, B returns
        /// ConnectedToVocomAP instead.
        /// </summary>
        private VapState ComputeVapState(PreferredDevice preferredDevice)
        {
            WlanInterfaceInfo info;

            // A) Interfaces with preferrered connection
            info = WlanInterfaces.FirstOrDefault(item => item.IsConnectedToPreferredVocomAP);
            if (info != null)
            {
                UpdatePreferredWiFiAdapter(info.Id);
                return VapState.ConnectedToPreferredVocomAP;
            }

            // B) First VOCOM connection is allowed to connect
            if (preferredDevice.IsEmpty)
            {
                info = WlanInterfaces.FirstOrDefault(item => item.IsConnectedToVocomAP);
                if (info != null)
                {
                    UpdatePreferredWiFiAdapter(info.Id);
                    return VapState.ConnectedToVocomAP;
                }
            }

            // C) One free interface is there to connect
            info = WlanInterfaces.FirstOrDefault(item => item.IsFreeInterface);
            if (info != null)
            {
                UpdatePreferredWiFiAdapter(info.Id);
                return VapState.FreeInterface;
            }

            // D) More than one interface and connected - connect first connected interface to VAP if B didn't match
            if (preferredDevice.IsSet)
            {
                info = WlanInterfaces.FirstOrDefault(item => item.IsConnectedToVocomAP);
                if (info != null)
                {
                    UpdatePreferredWiFiAdapter(info.Id);
                    return VapState.ConnectedToVocomAP;
                }
            }

            // E) No free interface avaiable
            UpdatePreferredWiFiAdapter(Guid.Empty);
            return VapState.NoAvailableInterface;
        }

        /// <summary>
        /// Sets the in-memory value first and writes the registry only when it differs. An
        /// exception is logged and swallowed, leaving the in-memory value set.
        /// </summary>
        private void UpdatePreferredWiFiAdapter(Guid newPreferredWiFiAdapterId)
        {
            try
            {
                PreferredWiFiAdapter = newPreferredWiFiAdapterId;

                if (!Vocom2Registry.PreferredWiFiAdapter.Equals(newPreferredWiFiAdapterId))
                {
                    Vocom2Registry.PreferredWiFiAdapter = newPreferredWiFiAdapterId;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("VocomAccessPointManager::UpdatePreferredWiFiAdapter failed: " + ex.Message, nameof(UpdatePreferredWiFiAdapter));
            }
        }

        #endregion
    }
}
