/*
 * A hardware component readout given as message bytes, a Tea2Plus flag and an Exception.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IHardwareComponents
    {
        bool IsTea2Plus { get; }
        byte[] MessageData { get; }
        Exception Exception { get; }
    }
}
