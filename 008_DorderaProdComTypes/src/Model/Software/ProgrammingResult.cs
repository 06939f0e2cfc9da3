/*
 * Outcome of a programming run: one error plus the pre-programming and post-programming error
 * lists. Each list element is read through ProdComErrorConverter.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Error;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Software;


public class ProgrammingResult : ValueObjectBase<ProgrammingResult, IProgrammingResult>, IProgrammingResult
{
    /// <summary>
    /// A single error converted as a whole. The lists use ItemConverterType instead, so the
    /// converter applies to each element.
    /// </summary>
    [JsonConverter(typeof(ProdComErrorConverter))]
    public IProdComError Error { get; set; } = default!;

    [JsonProperty(ItemConverterType = typeof(ProdComErrorConverter))]
    public IReadOnlyList<IProdComError> PreProgrammingResult { get; set; } = default!;

    [JsonProperty(ItemConverterType = typeof(ProdComErrorConverter))]
    public IReadOnlyList<IProdComError> PostProgrammingResult { get; set; } = default!;
}
