/*
 * Gives a caption, a part number and a module type for a component.
 */
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture;

public interface IComponentCaption
{
	TextPropertyValue Caption { get; }
	string PartNumber { get; }
	ModuleType ModuleType { get; }
}

public interface IComponentCaptionDataSource : IDataSource
{
	/// <summary>
	/// Returns captions keyed by string for the components that pass the filter expression.
	/// </summary>
	IDictionary<string, IComponentCaption> GetCaptions(
		FilterExpression<IComponentFilter> filter);
}
