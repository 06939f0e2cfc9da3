namespace ElvaRo.ApciPlus.Interfaces;

/// <summary>
/// Creates the data sources the wrapper hands to the stack.
/// </summary>
public interface IProdComDataSourceFactory
{
    IProdComDataSource CreateDataSource(string name, DataSourceType dataSourceType);
}
