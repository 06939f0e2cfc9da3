/*
 * Returns signal details for a PID or a PPID number; the source is disposable.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface ISignalSource : IDataSource, IDisposable
    {
        ISignalDetails GetPidDetails(short pid);

        ISignalDetails GetPpidDetails(short ppid);
    }
}
