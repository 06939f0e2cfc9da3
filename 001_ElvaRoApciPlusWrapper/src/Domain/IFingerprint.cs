/*
 * One fingerprint: its data bytes, the tester identity and a date.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFingerprint
    {
        byte[] Data { get; }
        string TesterIdentity { get; }
        DateTime Date { get; }
    }
}
