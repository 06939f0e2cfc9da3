/*
 * Test data source that returns captions, definitions and bindings keyed by string, each narrowed
 * by a filter expression.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture;

public interface IOnVehicleTestDataSource : IDataSource
{
	IDictionary<string, ITestCaption> GetCaptions(FilterExpression<ITestFilter> filter, INode node);
	IDictionary<string, ITestDefinition> GetDefinitions(FilterExpression<ITestFilter> filter);
	/// <summary>
	/// Definitions can be fetched with or without a node; captions and bindings always need one.
	/// </summary>
	IDictionary<string, ITestDefinition> GetDefinitions(FilterExpression<ITestFilter> filter, INode node);
	IDictionary<string, ITestBinding> GetBindings(FilterExpression<ITestFilter> filter, INode node);
}
