/*
 * A chassis ID and brand, with the message bytes and an Exception for the result.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IChassisIdentification
    {
        Exception Exception { get; }
        string ChassisId { get; }
        string Brand { get; }
        byte[] MessageData { get; }
    }
}
