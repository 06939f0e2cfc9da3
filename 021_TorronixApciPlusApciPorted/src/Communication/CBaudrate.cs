using Torronix.ApciPlus.ApciPorted.Communication;
using Torronix.ApciPlus.ApciPorted.Swdl;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using System;
using System.Threading;
using Apci = Torronix.ApciPlus.ApciWrapper.Apci;

namespace Torronix.ApciPlus.ApciPorted.Communication
{
    /// <summary>
    /// Class declaration for baudrate.  The main function is Speed()  which is to be
    /// used when this object is requested.
    /// </summary>
    internal class CBaudrate
    {
        /// <summary>
        /// Specified baudrate.
        /// </summary>
        public const int APCI_BAUDRATE_9600 = 9600;

        /// <summary>
        /// Specified baudrate.
        /// </summary>
        public const int APCI_BAUDRATE_14400 = 14400;

        /// <summary>
        /// Specified baudrate.
        /// </summary>
        public const int APCI_BAUDRATE_19200 = 19200;

        /// <summary>
        /// Specified baudrate.
        /// </summary>
        public const int APCI_BAUDRATE_38400 = 38400;

        /// <summary>
        /// Specified baudrate.
        /// </summary>
        public const int APCI_BAUDRATE_57600 = 57600;

        /// <summary>
        /// Specified baudrate.
        /// </summary>
        public const int APCI_BAUDRATE_115200 = 115200;

        /// <summary>
        /// The message id .
        /// </summary>
        private readonly byte m_uchMID;

        /// <summary>
        /// The Delay For The baudrate .
        /// </summary>
        private readonly uint m_ulDelay;

        /// <summary>
        /// Both rates are shared by all instances, so a change made through one object is seen by
        /// every other. Both start at 9600.
        /// </summary>
        private static uint s_ulCurrentBaudrate = APCI_BAUDRATE_9600;
        private static uint s_ulDefaultBaudrate = APCI_BAUDRATE_9600;

        /// <summary>
        /// The Struct of the Compport .
        /// </summary>
        private ComProps m_comStruct;

        /// <summary>
        /// The Port struct.
        /// </summary>
        private readonly Port m_pPort;

        /// <summary>
        /// The progress .
        /// </summary>
        private readonly WriteBlockProgress m_pProgress;

        /// <summary>
        /// A class declaration for the baudrate. It should be used when the baudrate is to be changed.
        /// </summary>
        /// <param name="uchMID">
        ///   The message id.
        /// </param>
        /// <param name="ulDelay">
        ///   The delay in ms for the new baudrate.
        /// </param>
        /// <param name="comStruct">
        ///   The compport struct
        /// </param>
        /// <param name="port"> The port struct </param>
        /// <param name="pProgress"> </param>
        public CBaudrate(byte uchMID, uint ulDelay, ComProps comStruct, Port port, WriteBlockProgress pProgress)
        {
            m_uchMID = uchMID;
            m_ulDelay = ulDelay;
            m_comStruct = comStruct;
            m_pPort = port;
            m_pProgress = pProgress;
            // The port holds this object until ResetToDefault detaches it.
            m_pPort.SetBaudrateObject(this);
        }

        /// <summary>
        /// Resets the baudrate to default and detaches this object from the port.
        /// </summary>
        public void ResetToDefault()
        {
            // If the bus sequence fails, only the local port is switched back. The object is
            // detached whatever the outcome.
            if (Reset() != Apci.ReturnCode.Ok)
            {
                ResetClient();
            }
            m_pPort.SetBaudrateObject(null);
        }

        internal static bool IsValidBaudrate(uint ulBaudrate)
        {
            // Only the six listed rates count as valid.
            return ulBaudrate == APCI_BAUDRATE_9600 || 
                ulBaudrate == APCI_BAUDRATE_14400 ||
                ulBaudrate == APCI_BAUDRATE_19200 ||
                ulBaudrate == APCI_BAUDRATE_38400 ||
                ulBaudrate == APCI_BAUDRATE_57600 ||
                ulBaudrate == APCI_BAUDRATE_115200;
        }

        /// <summary>
        /// Get the current baudrate.
        /// </summary>
        /// <returns>
        ///   The current baudrate.
        /// </returns>
        public static uint GetCurrentBaudrate()
        {
            return s_ulCurrentBaudrate;
        }

        /// <summary>
        /// Get the default baudrate.
        /// </summary>
        /// <returns>
        ///   The default baudrate.
        /// </returns>
        public static uint GetDefaultBaudrate()
        {
            return s_ulDefaultBaudrate;
        }

        /// <summary>
        /// Set the default baudrate.
        /// </summary>
        /// <param name="port"></param>
        /// <param name="ulBaudrate">
        ///   The default baudrate to be set.
        /// </param>
        /// <returns>
        ///   Ok if success
        /// </returns>
        public static Apci.ReturnCode SetDefaultBaudrate(Port port, uint ulBaudrate)
        {
            // Current and default are updated only after the port accepts the rate, and both are
            // set to it.
            var rc = port.ChangeBaudRate(ulBaudrate);
            if (rc != Apci.ReturnCode.Ok)
            {
                return rc;
            }
            s_ulCurrentBaudrate = ulBaudrate;
            s_ulDefaultBaudrate = ulBaudrate;
            return rc;
        }
            
  
        /// <summary>
        /// Set the baudrate according to the value.
        /// </summary>
        /// <param name="ulBaudrate">
        ///   The value of the wanted baudrate.
        /// </param>
        /// <returns>
        ///   Ok if success
        /// </returns>
        public Apci.ReturnCode Set(uint ulBaudrate)
        {
            // When the rate is already current, no message is sent and no delay is taken.
            if (ulBaudrate != s_ulCurrentBaudrate)
            {
                var rc = SetBaudrateSequence(ulBaudrate);

                if (rc != Apci.ReturnCode.Ok)
                {
                    return rc;
                }

                // The rate is recorded only after the sequence succeeds. A failed sequence leaves
                // the old rate recorded and skips the delay.
                RememberCurrentBaudrate(ulBaudrate);
                Delay();
            }

            return Apci.ReturnCode.Ok;
        }

        /// <summary>
        /// Reset the baudrate to default.
        /// </summary>
        /// <returns>
        ///   Ok if success
        /// </returns>
        public Apci.ReturnCode Reset()
        {
            // The default is read at call time, so a later SetDefaultBaudrate changes the rate
            // this returns to.
            return Set(s_ulDefaultBaudrate);
        }

        /// <summary>
        /// Set only the baudrate and does not send a message to the bus.
        /// </summary>
        /// <param name="ulBaudrate">
        ///   The value of the wanted baudrate.
        /// </param>
        /// <returns>
        ///   Ok if success
        /// </returns>
        public Apci.ReturnCode SetClient(uint ulBaudrate)
        {
            if (ulBaudrate != s_ulCurrentBaudrate)
            {
                // The progress indicator gets the new rate before the port change, even if that
                // change then fails.
                if (m_pProgress.IsActive())
                {
                    m_pProgress.SetBaudrate(ulBaudrate);
                }

                var rc = m_pPort.ChangeBaudRate(ulBaudrate);  
                if (rc != Apci.ReturnCode.Ok)
                {
                    return rc;
                }

                RememberCurrentBaudrate(ulBaudrate);
                Delay();
            }

            return Apci.ReturnCode.Ok;
        }

        /// <summary>
        /// Reset the baudrate to default and do really not send a message to the bus.
        /// </summary>
        /// <returns>
        ///   Ok if success
        /// </returns>
        public Apci.ReturnCode ResetClient()
        {
            return SetClient(s_ulDefaultBaudrate);
        }

        private static void RememberCurrentBaudrate(uint ulBaudrate)
        {
            s_ulCurrentBaudrate = ulBaudrate;
        }

        /// <summary>
        /// Give the client time to change the baudrate.
        /// </summary>
        private void Delay()
        {
            if (m_pProgress.IsActive() && m_pProgress.IsTimeStepActive())
            {
                const uint ulDelaySteps = 200;
                // Number of milliseconds, the progress bar is to be updated
                uint ulRestDelay = m_ulDelay;
                // The delay is slept in 200 ms slices with one progress update each, and any
                // remainder comes last. For example, 450 ms gives 200, 200 and 50 with three
                // updates. A zero delay gives no sleep and no update.
                while (ulRestDelay > 0)
                {
                    if (ulRestDelay < ulDelaySteps)
                    {
                        // Only a Part of Steps
                        Thread.Sleep((int)ulRestDelay);
                        ulRestDelay = 0;
                    }
                    else
                    {
                        // Minimal Part of Steps, Update Progress
                        Thread.Sleep((int)ulDelaySteps);
                        ulRestDelay -= ulDelaySteps;
                    }
                    m_pProgress.UpdateWorkDone();
                }
            }
            else
            {
                // No Progress Indication
                Thread.Sleep((int)m_ulDelay);
            }
        }

        private Apci.ReturnCode SetBaudrateSequence(uint ulBaudrate)
        {
            // Unlike SetClient, this sends the change to the bus with the stored com properties
            // and message id.
            return m_pPort.SetBaudrateSequence(m_comStruct, m_uchMID, ulBaudrate);
        }
    }
}
