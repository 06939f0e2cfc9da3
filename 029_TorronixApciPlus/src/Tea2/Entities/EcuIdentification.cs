/*
 * Gathers identification data for one unit: its components, serial number, make, raw hardware and
 * software strings, and a date derived from MidInfo. Exceptions starts as an empty list.
 */
using System;
using System.Collections.Generic;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2.Entities
{
    public class EcuIdentification
    {
        readonly MidInfo midInfo;
        static readonly BothLogs log = new BothLogs(new DoubleLog("EcuIdentification"));

        public EcuIdentification(Components components, MidInfo midInfo)
        {
            this.midInfo = midInfo;
            this.Components = components;
            this.Exceptions = new List<Exception>();
        }

        public Components Components { get; internal set; }

        public string SerialNumber { get; internal set; }

        public string Make { get; internal set; }

        public string RawHwInfo { get; internal set; }

        public string RawSwInfo { get; internal set; }

        public List<Exception> Exceptions { get; internal set; }

        public DateTime Date
        {
            get
            {
                try
                {
                    // Computed anew on each read. 1985 is added to the stored year, and the stored
                    // day becomes (Day + 3) / 4, so raw days 1 to 4 give day 1 and raw days 5 to 8
                    // give day 2.
                    return new DateTime(midInfo.Year + 1985, (int)midInfo.Month, ((midInfo.Day + 3) / 4));
                }
                catch (Exception ex)
                {
                    // A raw day of 0 or an out-of-range month makes DateTime throw. The computed
                    // parts are rebuilt as text for the message, and the original exception is
                    // passed along.
                    var year = Convert.ToString(midInfo.Year + 1985);
                    var month = Convert.ToString(midInfo.Month);
                    var day = Convert.ToString((midInfo.Day + 3) / 4);
                    throw log.Error(new InvalidDateFormatException(string.Format("Invalid date. Year:{0}, Month:{1}, Day:{2}", year, month, day), ex));
                }
            }
        }
    }
}
