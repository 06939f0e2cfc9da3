/*
 * A disposable connection bound to an adapter and a protocol, with settings, status info and the
 * original bus speed. It can be suspended and resumed, and it raises an event when the hardware
 * stops responding.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IConnection : IDisposable
    {
        int Number { get; }
        string Name { get; }
        IAdapter Adapter { get; }
        IProtocol Protocol { get; }
        IConnectionInfo Info { get; }
        IConnectionSettings Settings { get; }
        bool IsChildConnection { get; }
        uint OriginalBusSpeed { get; }
        void Close();
        void Suspend();
        bool Resume();
        event EventHandler HardwareNotResponding;
    }
}
