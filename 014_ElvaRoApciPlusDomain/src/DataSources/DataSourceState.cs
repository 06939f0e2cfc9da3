/*
 * Tells whether a data source holds no data or some data.
 */
namespace ElvaRo.ApciPlus.Domain.DataSources;

public enum DataSourceState
{
    Empty,
    WithData
}
