/*
 * Configures J1939 over an RP1210 carrier. The class holds no state; its shared Default or a clone
 * is applied to a connection by sending three RP1210 commands in a fixed order, and it reports the
 * SaeJ1939 protocol as the adapter protocol.
 */
using System;

#nullable enable

namespace ElvaRo.ApciPlus.Domain.Communication
{
    internal class J1939Settings : Torronix.ApciPlus.Communication.ICommunicationSettings
    {
        private J1939Settings()
        {
        }

        /// <summary>
        /// There is no state to copy, so this only rejects null, and Clone therefore yields a
        /// fresh, equivalent instance.
        /// </summary>
        public J1939Settings(J1939Settings other)
        {
            ArgumentNullException.ThrowIfNull(other);
        }

        public static J1939Settings Default => lazyJ1939Settings.Value;

        private static readonly Lazy<J1939Settings> lazyJ1939Settings = new Lazy<J1939Settings>(new J1939Settings());

        #region ICloneable

        public object Clone()
        {
            return new J1939Settings(this);
        }

        #endregion

        #region ISettings

        public string Name => "SaeJ1939 Settings";

        /// <summary>
        /// Throws NullReferenceException when the carrier is not an IRp1210Connection. Commands run
        /// in the order filter type, message receive, then blocking timeout. Any nonzero return
        /// code throws at once, leaving earlier commands applied and skipping the later ones.
        /// </summary>
        public virtual void ApplySettings(Torronix.ApciPlus.Communication.IConnection connection)
        {
            var connectionObject = connection.Info.Carrier as Torronix.ApciPlus.Rp1210.IRp1210Connection;
            if(connectionObject is null)
                throw new NullReferenceException("Carrier is not RP1210.");

            const short SetJ1939FilterType = 25;
            const short SetMessageReceive = 18;
            const short SetBlockingTimeout = 215;

            {
                // A single zero byte, sent with length 1.
                var data = new byte[1];
                var returnCode = connectionObject.SendCommand(SetJ1939FilterType, data, 1);
                if(returnCode != 0)
                    throw new Exception($"SendCommand(SetJ1939FilterType) returned {returnCode}");
            }

            {
                const byte CanMode = 1;
                const byte CanTx = 0;
                var data = new byte[] { CanMode, CanTx };
                var returnCode = connectionObject.SendCommand(SetMessageReceive, data, 1);
                if(returnCode != 0)
                    throw new Exception($"SendCommand(SetMessageReceive) returned {returnCode}");
            }

            {
                // Sent with length 2, so both bytes are passed.
                var data = new byte[] { 50, 10 };
                var returnCode = connectionObject.SendCommand(SetBlockingTimeout, data, 2);
                if(returnCode != 0)
                    throw new Exception($"SendCommand(SetBlockingTimeout) returned {returnCode}");
            }
        }

        public Torronix.ApciPlus.Communication.IProtocol AdapterProtocol
        {
            get
            {
                return Torronix.ApciPlus.Communication.SaeJ1939.Protocol;
            }
        }

        /// <summary>
        /// Returns the fixed Name, so every instance prints the same text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
