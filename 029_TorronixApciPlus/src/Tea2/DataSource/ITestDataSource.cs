/*
 * Returns test information for a node; dispose the source when done.
 */
using System;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface ITestDataSource : IDataSource, IDisposable
    {
        TestInfo GetTestInfo(Tea2Node node);
    }
}
