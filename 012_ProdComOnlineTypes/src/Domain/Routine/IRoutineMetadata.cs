/*
 * Read-only routine description: caption and definition texts, execution type, input, output and
 * asynchronous output data definitions, automatic stop, status texts and whether texts are
 * translated.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Domain.Text;
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Routine
{
  public interface IRoutineMetadata : IEquatable<IRoutineMetadata>
  {
    string RoutineCode { get; }

    ITextPropertyValue Caption { get; }

    ITextPropertyValue Definition { get; }

    ExecutionType ExecutionType { get; }

    DataDefinitionType InputDataDefinition { get; }

    DataDefinitionType OutputDataDefinition { get; }

    DataDefinitionType AsyncOutputDataDefinition { get; }

    bool IsAutomaticStop { get; }

    /// <summary>
    /// Keyed by a byte status value, so it holds at most 256 entries, each with its own text.
    /// </summary>
    IReadOnlyDictionary<byte, ITextPropertyValue> EcuSpecificExecutionStatusValues { get; }

    IReadOnlyList<ITextPropertyValue> DataDefinitionTexts { get; }

    bool AreTextsTranslated { get; }
  }
}
