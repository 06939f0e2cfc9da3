/*
 * Gathers the data, security and internal source contracts into one interface and adds a state, a
 * Name that only this assembly can reach, and container saving.
 */
using ElvaRo.ApciPlus.Domain.DataSources;
using Torronix.ApciPlus.Architecture;

namespace ElvaRo.ApciPlus.Interfaces;

public interface IElvaRoDataSource : IApciDataSource, IApciPlusDataSource, IHwSecuritySource, IElvaRoInternalDataSource
{
    DataSourceState State { get; }

    internal string Name { get; set; }

    void SaveDataSourceContainer(Domain.Containers.IDataSourceContainer dataSourceContainer);
}
