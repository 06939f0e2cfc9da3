/*
 * Fetches test definitions for a node from an on-vehicle test data source, filtered by the given
 * expression, and stores the returned dictionary in the inherited result. A missing source is
 * logged as fatal and thrown. Query failures are wrapped in a DataSourceQueryException and logged,
 * except for one exception type, which passes through unchanged.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using INode = Torronix.ApciPlus.Architecture.Entities.INode;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class TestDefinitionTask(IOnVehicleTestDataSource dataSource,
    FilterExpression<ITestFilter> filter, INode node, int priority) :
    DataSourceDictionaryTask<ITestDefinition>(priority)
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(TestDefinitionTask)));

    private readonly IOnVehicleTestDataSource dataSource = dataSource;
    private readonly FilterExpression<ITestFilter> filter = filter;
    private readonly INode node = node;

    protected override void Query()
    {
        if (dataSource == null)
        {
            throw log.Fatal(new DataSourceMissingException(typeof(IOnVehicleTestDataSource)));
        }

        // Whatever GetDefinitions returns, including null, becomes the result.
        result = QueryTestDefinitions();
    }

    protected override string MeasurementName => "TestDefinition";

    private System.Collections.Generic.IDictionary<string, ITestDefinition>? QueryTestDefinitions()
    {
        try
        {
            return dataSource.GetDefinitions(filter, node);
        }
        catch(TestBindingMissingException)
        {
            throw;
        }
        catch (System.Exception exception)
        {
            throw log.Error(new DataSourceQueryException(dataSource, nameof(IOnVehicleTestDataSource), nameof(IOnVehicleTestDataSource.GetDefinitions), exception));
        }
    }
}
