/*
 * Gathers the separate sources for parameter metadata, bindings, presentation, DID information and
 * min/max relations into one data source.
 */
namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IParameterDataSource
        : IDataSource
    {
        IParameterMetadataSource MetadataSource { get; }

        IParameterBindingSource BindingSource { get; }

        IParameterPresentationSource PresentationSource { get; }

        IParameterDidInfoSource DidInfoSource { get;  }

        IMinMaxParameterSource MinMaxParameterSource { get; }
    }
}
