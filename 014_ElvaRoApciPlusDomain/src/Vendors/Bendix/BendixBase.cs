using System.Linq;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    /// <summary>
    /// A Bendix unit reached through an ISO 14229 server: sessions, security access and the
    /// services every Bendix unit shares. A derived unit computes its own key in DoUnlock.
    /// </summary>
    public abstract class BendixBase : IVendorAdapter, IBendixIso15765
    {
        protected BendixBase(IIso14229Server server)
        {
            ArgumentNullException.ThrowIfNull(server);
            Server = server;
            ResetInternalState();
        }

        protected IIso14229Server Server { get; }

        /// <summary>
        /// The security level unlocked last; 0 while locked.
        /// </summary>
        public byte CurrentUnlockedLevel { get; private set; }

        public SessionType CurrentSession { get; private set; }

        protected abstract void DoUnlock(byte securityLevel);

        /// <summary>
        /// Opens the extended diagnostic session and unlocks the level, unless it is unlocked already.
        /// </summary>
        protected void Login(byte securityLevel)
        {
            if (CurrentUnlockedLevel == securityLevel)
            {
                return;
            }

            if (CurrentSession != SessionType.ExtendedDiagnosticSession)
            {
                Server.DiagnosticSessionControl(SessionType.ExtendedDiagnosticSession);
                CurrentSession = SessionType.ExtendedDiagnosticSession;
            }

            DoUnlock(securityLevel);
            CurrentUnlockedLevel = securityLevel;
        }

        /// <summary>
        /// Back to the default session, which locks the unit again.
        /// </summary>
        public void Logout()
        {
            Server.DiagnosticSessionControl(SessionType.DefaultSession);
            ResetInternalState();
        }

        /// <summary>
        /// The state a unit is in after power-up or a reset: default session, locked.
        /// </summary>
        protected void ResetInternalState()
        {
            CurrentSession = SessionType.DefaultSession;
            CurrentUnlockedLevel = 0;
        }

        /// <summary>
        /// A seed of zeros tells that the level is unlocked already.
        /// </summary>
        protected static bool IsUnlockingRequired(byte[] seed) => seed.Any(b => b != 0);

        protected byte[] RequestSeed(byte securityLevel) => Server.SecurityAccessRequestSeed(securityLevel);

        protected void SendKey(byte securityLevel, byte[] key) => Server.SecurityAccessSendKey(securityLevel, key);

        protected void WriteDataByIdentifier(ushort identifier, byte[] data) => Server.WriteDataByIdentifier(identifier, data);

        public void ClearDtcs(Dtc groupOfDtc) => Server.ClearDiagnosticInformation(groupOfDtc);

        public byte[] ReadByIdentifier(ushort did) => Server.ReadDataByIdentifier(did);
    }
}
