/*
 * Fetches the test bindings for one Tea2Plus node from an on-vehicle test data source, filtered by
 * the given expression, and stores the returned dictionary in the inherited result. A missing data
 * source is logged as fatal and thrown. Any exception from the query is wrapped in a
 * DataSourceQueryException, logged as an error and thrown.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class TestBindingTask(IOnVehicleTestDataSource dataSource, FilterExpression<ITestFilter> filter,
    Tea2PlusNode node, int priority) : DataSourceDictionaryTask<ITestBinding>(priority)
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(TestBindingTask)));

    private readonly IOnVehicleTestDataSource dataSource = dataSource;
    private readonly FilterExpression<ITestFilter> filter = filter;
    private readonly Tea2PlusNode node = node;

    protected override void Query()
    {
        if (dataSource == null)
        {
            throw log.Fatal(new DataSourceMissingException(typeof(IOnVehicleTestDataSource)));
        }

        // Whatever GetBindings returns, including null, becomes the result.
        result = QueryTestBindings();
    }

    protected override string MeasurementName => "TestBinding";

    private System.Collections.Generic.IDictionary<string, ITestBinding>? QueryTestBindings()
    {
        try
        {
            // Filter and node are passed unchanged; the source decides which bindings match.
            return dataSource.GetBindings(filter, node);
        }
        catch (System.Exception exception)
        {
            throw log.Error(new DataSourceQueryException(dataSource, nameof(IOnVehicleTestDataSource), nameof(IOnVehicleTestDataSource.GetBindings), exception));
        }
    }
}
