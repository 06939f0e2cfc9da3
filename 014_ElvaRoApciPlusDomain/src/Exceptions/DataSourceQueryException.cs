using System;

namespace ElvaRo.ApciPlus.Exceptions;

/// <summary>
/// A data source could not answer a query: it holds no such data, or every source asked failed.
/// </summary>
public class DataSourceQueryException : Exception
{
    public DataSourceQueryException()
        : base("The data source does not supply this data.")
    {
    }

    public DataSourceQueryException(string? dataSourceName)
        : base($"No data source answered the query ({dataSourceName}).")
    {
        DataSourceName = dataSourceName;
    }

    public DataSourceQueryException(string? dataSourceName, Exception innerException)
        : base($"Query on data source {dataSourceName} failed: {innerException?.Message}", innerException)
    {
        DataSourceName = dataSourceName;
    }

    public string? DataSourceName { get; }
}
