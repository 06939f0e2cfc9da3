using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Extended data reply for one DTC of a user defined memory; the memory selection precedes the DTC.
    /// </summary>
    public class UserDefMemoryDTCExtDataRecordByDTCNumberConfirmParams : ExtendedDataConfirmParams
    {
        public UserDefMemoryDTCExtDataRecordByDTCNumberConfirmParams(AI ai, byte[] response) :
            base(ai, response, ReadDTCSubfunction.reportUserDefMemoryDTCExtDataRecordByDTCNumber, true)
        {
        }
    }
}
