using System;

namespace ElvaRo.ApciPlus.Exceptions;

/// <summary>
/// The data source holds no data yet.
/// </summary>
public class EmptyDataSourceException : Exception
{
    public EmptyDataSourceException()
        : base("The data source is empty.")
    {
    }
}
