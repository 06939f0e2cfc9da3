#nullable enable

using System;
using System.Text;
using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.ApciPorted.Communication
{
    //This class is a singleton class containing all code for overriding the Dsr signal. It is a backdoor
    //for faking/forceing Dsr, for testing/debugging purposees etc.
    internal class DSRHandler
    {
        // Singleton instance
        public static DSRHandler Instance { get; } = new DSRHandler();

        private Port? port;

        // Flags and values related to the override mode...
        private bool isInOverrideMode;        // True if Dsr is forced (overridden).

        private bool bLastKnownDsr;
        private bool bDSRHasBeenDown;
        private bool bDSRHasBeenDownLogin;

        private readonly System.Threading.Lock csDsrOverride = new();
        private bool bOverrideDSR;
        private bool bOverrideDSRHasBeenDown;
        private bool bOverrideDSRHasBeenDownLogin;

        private int lDsrHandling;

        /// <summary>
        /// Values of SetDsrHandling, as Apci.DsrHandling numbers them.
        /// </summary>
        public static class DSRHandling
        {
            public const int NEVERDSR = (int)Apci.DsrHandling.IgnoreDsr;
        }

        private DSRHandler()
        {
            isInOverrideMode = false;
            bDSRHasBeenDown = false;
            bDSRHasBeenDownLogin = false;
        }

        #region External access used from ApciWrapper
        public void SetPortObject(Port pPort)
        {
            port = pPort;
        }

        public bool GetDsr()
        {
            if (isInOverrideMode)
            {
                return bOverrideDSR;
            }
            else
            {
                return bLastKnownDsr;
            }
        }

        #endregion External access used from ApciWrapper

        #region External acces used from Apci (через Port)
        public void GetCommunicationStatus(Torronix.ApciPlus.Communication.IConnection connection, byte uchClear, ref Apci.ComStatus pComStatusStruct)
        {
            if (isInOverrideMode)
            {
                pComStatusStruct.currentDsrStatus = Convert.ToByte(bOverrideDSR);
                pComStatusStruct.dsrHasBeenDown = Convert.ToByte(bOverrideDSRHasBeenDown);

                // If the override is active (True) and Clear is requested (1), we reset the
                // DsrHasBeenDown flag.
                if (bOverrideDSR == true && Convert.ToBoolean(uchClear))
                {
                    // The struct already holds the old flag, so the caller sees it as down once
                    // before it is cleared.
                    lock (csDsrOverride) { bOverrideDSRHasBeenDown = false; }
                }
            }
            else
            {
                // Without a port, the struct is left as the caller passed it and the remembered
                // signal does not change.
                if (port != null)
                {
                    port.InternalGetCommunicationStatus(connection, uchClear, ref pComStatusStruct);
                    // Only this pass-through path updates the remembered signal. After the
                    // override ends, GetDsr returns this value until the next real status query.
                    bLastKnownDsr = pComStatusStruct.currentDsrStatus == 1;
                }
            }
        }

        public void GetCommunicationStatusForLogin(Torronix.ApciPlus.Communication.IConnection connection, ref Apci.ComStatus pComStatusStruct)
        {
            if (isInOverrideMode)
            {
                pComStatusStruct.currentDsrStatus = Convert.ToByte(bOverrideDSR);
                pComStatusStruct.dsrHasBeenDown = Convert.ToByte(bOverrideDSRHasBeenDownLogin);

                // If the override for DSR is active (True), we immediately reset the flag
                // that has indicated DSRHasBeenDown = TRUE. That is, we only consider
                // DSRHasBeenDown if the DSR has actually been False recently.
                if (bOverrideDSR == true)
                {
                    // This flag is cleared without any clear request. It is still written to the
                    // struct first, so one login query reports it.
                    lock (csDsrOverride) { bOverrideDSRHasBeenDownLogin = false; }
                }
            }
            else
            {
                if (port != null)
                {
                    port.InternalGetCommunicationStatusForLogin(connection, ref pComStatusStruct);
                    bLastKnownDsr = pComStatusStruct.currentDsrStatus == 1;
                }
            }
        }

        /**
        * This function first examines if override Dsr is on, and if so it gives the override
        * answer. Otherwise it asks the library for a reason for not having DSR.
        */
        public Apci.ReturnCode GetReasonForNoDSR(ref uint pulReason, ref uint pulComProvider, StringBuilder pszReasonText)
        {
            if (isInOverrideMode)
            {
                // While forced, this always succeeds with fixed values, whether the signal is
                // forced on or off.
                pulReason = 0;
                pulComProvider = 9999;
                pszReasonText.Append("Override: Key Off");

                return Apci.ReturnCode.ERR_NONE;
            }

            if (port != null)
            {
                return port.GetReasonForNoDSR(ref pulReason, ref pulComProvider, pszReasonText);
            }
            // No reason can be given until SetPortObject has been called.
            return Apci.ReturnCode.ERR_RESOURCES;
        }
        #endregion External acces used from Apci (через Port)

        #region Internal accessors used from CtcUniWrapBase and CtcUniWrapInternal
        public void SetLastKnownDsr(bool isDSR)
        {
            bLastKnownDsr = isDSR;
        }

        public void SetDsrHasBeenDown(bool dsrHasWentLow)
        {
            bDSRHasBeenDown = dsrHasWentLow;
        }

        public bool GetDsrHasBeenDown()
        {
            return bDSRHasBeenDown;
        }

        public void SetDsrHasBeenDownLogin(bool value)
        {
            bDSRHasBeenDownLogin = value;
        }

        public bool GetDsrHasBeenDownLogin()
        {
            return bDSRHasBeenDownLogin;
        }

        public void SetDsrHandling(int dsrHandling)
        {
            lDsrHandling = dsrHandling;
        }

        public bool GetTreatVehiclePowerAsDsr()
        {
            return (lDsrHandling == 2);
        }

        public bool OkToSend()
        {
            bool okToSend = true;
            // A handling value of 1 allows sending whatever the signal is. Any other value,
            // including the default 0, needs GetDsr to be true.
            if (lDsrHandling != 1)
            {
                okToSend = GetDsr();
            }

            return okToSend;
        }
        #endregion Internal accessors used from CtcUniWrapBase and CtcUniWrapInternal

        #region Internal: used from CtcUniWrapInternal.SetDsrOverride.
        /**
        * Note: must enter password for override to be done.
        */
        public byte SetDsrOverride(uint password, uint value)
        {
            if (PasswordOk(password))
            {
                // Returns 0 on success, 200 for an unknown value and 5 for a wrong password. Value
                // 0 leaves override, 1 forces the signal off and 2 forces it on.
                switch (value)
                {
                    case 0:
                        lock (csDsrOverride)
                        {
                            // The forced values are kept here. They are set again from the real
                            // flags on the next entry into override mode.
                            isInOverrideMode = false;
                        }
                        break;
                    case 1:
                        SetOverrideDsr(false);
                        break;
                    case 2:
                        SetOverrideDsr(true);
                        break;
                    default:
                        return 200;
                }
                return 0;
            }
            return 5;
        }

        void SetOverrideDsr(bool value)
        {
            lock (csDsrOverride)
            {
                // The snapshot is taken only when entering override mode. Later calls just change
                // the forced value, so this snapshot stays until value 0 ends the override.
                if (!isInOverrideMode)
                {
                    // When starting an override, the variables values are initialized with
                    // whatever Dsr states are appllicable at that time.
                    bOverrideDSRHasBeenDown = bDSRHasBeenDown;
                    bOverrideDSRHasBeenDownLogin = bDSRHasBeenDownLogin;

                    // Entering override mode
                    isInOverrideMode = true;
                }

                // Changing the override value...
                bOverrideDSR = value;

                // As soon as DSR gets false, it has been down.
                if (bOverrideDSR == false)
                {
                    // Forcing the signal off marks both "has been down" flags. They stay set until
                    // a status query clears them while the signal is forced on.
                    bOverrideDSRHasBeenDown = true;
                    bOverrideDSRHasBeenDownLogin = true;
                }
            }
        }
        #endregion Internal: used from CtcUniWrapInternal.SetDsrOverride.

        #region Internal private: used from other methods in class.
        //    Validate the password. It is reqired to change DSR to get startServices-function to work.
        static private bool PasswordOk(uint password)
        {
            // Any other value makes SetDsrOverride return 5 and change nothing.
            return password == 20131121u;
        }
        #endregion
    }
}
