/*
 * Fetches test captions for a node from an on-vehicle test data source, filtered by the given
 * expression, and stores the returned dictionary in the inherited result. A missing source is
 * logged as fatal and thrown. Any exception from the query is wrapped in a
 * DataSourceQueryException that names the GetCaptions call, and is then logged as an error.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using INode = Torronix.ApciPlus.Architecture.Entities.INode;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;
internal class TestCaptionTask(IOnVehicleTestDataSource dataSource,
    FilterExpression<ITestFilter> filter, INode node, int priority) :
    DataSourceDictionaryTask<ITestCaption>(priority)
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(TestCaptionTask)));

    private readonly IOnVehicleTestDataSource dataSource = dataSource;
    private readonly FilterExpression<ITestFilter> filter = filter;
    private readonly INode node = node;

    protected override void Query()
    {
        if (dataSource == null)
        {
            throw log.Fatal(new DataSourceMissingException(typeof(IOnVehicleTestDataSource)));
        }

        // Whatever GetCaptions returns, including null, becomes the result.
        result = QueryTestCaptions();
    }

    protected override string MeasurementName => "TestCaption";

    private System.Collections.Generic.IDictionary<string, ITestCaption>? QueryTestCaptions()
    {
        try
        {
            return dataSource.GetCaptions(filter, node);
        }
        catch (System.Exception exception)
        {
            throw log.Error(new DataSourceQueryException(dataSource, nameof(IOnVehicleTestDataSource), "GetCaptions", exception));
        }
    }
}
