/*
 * Holds the settings used to open a Vocom II connection, adding a data phase bus speed, a
 * multiple-client flag and a TxOnSCDetect switch to the shared RP1210 settings. The shorter
 * constructors all chain down to the full one, which fills in any omitted values. The copy
 * constructor carries the added properties, so Clone keeps them. When connect parameters are
 * built, the base list gains one extra entry if TxOnSCDetect is set.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Windows.VocomII
{
    public class Vocom2AdapterSettings : Rp1210BAdapterSettings, ICanFdAdapter
    {
        /// <summary>
        /// Given only a bus speed, the chain ends with filters not all passing, inclusive filtering
        /// on, echo off, both buffer sizes 0, data phase speed 0 and multiple clients ignored.
        /// </summary>
        public Vocom2AdapterSettings(uint busSpeed) : this(busSpeed, false) { }
        public bool TxOnSCDetect { get; set; }
        public Vocom2AdapterSettings(uint busSpeed, int txBufSize, int rxBufSize) : this(busSpeed, false, true, false, txBufSize, rxBufSize, dataPhaseBussSpeed: 0U) { }

        public Vocom2AdapterSettings(uint busSpeed, bool setAllFiltersToPass) : this(busSpeed, setAllFiltersToPass, true, false) { }

        public Vocom2AdapterSettings(uint busSpeed, bool setAllFiltersToPass, bool inclusiveFiltering,
            bool echoOn)
            : this(busSpeed, setAllFiltersToPass, inclusiveFiltering,
            echoOn, 0, 0, 0U) { }

        public Vocom2AdapterSettings(uint busSpeed, bool setAllFiltersToPass, bool inclusiveFiltering,
           bool echoOn, int txBufSize, int rxBufSize, uint dataPhaseBussSpeed, bool ignoreMultipleClients = true)
           : base(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn, txBufSize, rxBufSize)
        {
            // Every constructor built through this one leaves forceEolOff false, and TxOnSCDetect
            // keeps its default of false.
            forceEolOff = false;
            DataPhaseBussSpeed = dataPhaseBussSpeed;
            IgnoreMultipleClients = ignoreMultipleClients;
        }

        internal override List<Rp1210ConnectParameter> GetRp1210ConnectParameters(IProtocol protocol) {
            List<Rp1210ConnectParameter> list = base.GetRp1210ConnectParameters(protocol);
            // TX_ON_SC_DETECT=1 goes after the base parameters only when the flag is on; when it
            // is off, nothing is added, not even a 0 entry.
            if (TxOnSCDetect) {
                list.Add(new("TX_ON_SC_DETECT", "1"));
            }
            return list;
        }

        /// <summary>
        /// The copy takes the data phase speed, multi-client flag and TxOnSCDetect.
        /// </summary>
        public Vocom2AdapterSettings(Vocom2AdapterSettings other) : base(other) {
            TxOnSCDetect = other.TxOnSCDetect;
            DataPhaseBussSpeed = other.DataPhaseBussSpeed;
            IgnoreMultipleClients = other.IgnoreMultipleClients;
        }

        public override IAdapterSettings Clone()
        {
            return new Vocom2AdapterSettings(this);
        }

        public override string Name
        {
            get
            {
                return "VOCOM2 settings";
            }
        }

        public uint DataPhaseBussSpeed { get; set; }
        public bool IgnoreMultipleClients { get; set; }
    }
}
