/*
 * Keeps the latest data bytes received for one page and pid pair, with a tick count of when they
 * arrived. GetValue converts those bytes only when the requested pair matches and data has been
 * stored.
 */
using System.Linq;
using System.Text;
using Torronix.ApciPlus.ApciPorted.ApciPortedHandlers;
using Apci = Torronix.ApciPlus.ApciWrapper.Apci;

namespace Torronix.ApciPlus.ApciPorted.Monitoring
{
    /// <summary>
    /// A class that manages Pid monitoring
    /// </summary>
    internal class CPidMonitor
    {
        //the page of the pid
        private readonly byte _page;

        //the pid
        private readonly byte _pid;

        //the data of the message
        private byte[] _data;

        //the time for the Pid
        private uint _time = Helper.GetTickCount() - 60 * 60 * 24 * 1000;

        internal CPidMonitor(byte page, byte pid)
        {
            _page = page;
            _pid = pid;
        }

        internal uint GetTime()
        {
            return _time;
        }

        internal bool GetValue(byte page, byte pid, ConversionDefinition conversionDef, double[] pdValue, StringBuilder sValue)
        {
            // A request for any other page or pid pair gives false, with no value written.
            if (pid != _pid || page != _page)
            {
                return false;
            }

            // Until SetData has received a non-empty message there is nothing to convert.
            if (_data == null)
            {
                return false;
            }
           
            return PidHandler.GetValueAccordingToFormat(conversionDef, pdValue, sValue, _data) ==
                   Apci.ReturnCode.Ok;
        }

        internal void SetData(System.Collections.Generic.List<byte> pMsg)
        {
            // The time is refreshed even for an empty message, while the previous data bytes stay
            // in place.
            _time = Helper.GetTickCount();
            if (pMsg.Count > 0)
            {
                _data = pMsg.ToArray();
            }
        }
    }
}
