/*
 * Holds ChassisId and Brand together with raw MessageData and an Exception slot.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ChassisIdentification : IChassisIdentification
    {
        public Exception Exception { get; set; }
        public string ChassisId { get; set; }
        public string Brand { get; set; }
        public byte[] MessageData { get; set; }
    }
}
