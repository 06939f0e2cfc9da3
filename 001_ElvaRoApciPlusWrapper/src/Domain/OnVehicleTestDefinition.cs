/*
 * Presents a Torronix on-vehicle test through the wrapper's test definition interface. Reads
 * either pass straight through or are converted by the mapper on each access. Input writes go into
 * the existing input record of the wrapped test.
 */
using AutoMapper;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using IValueRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class OnVehicleTestDefinition : IOnVehicleTestDefinition
{
    private readonly IMapperBase mapper;

    /// <summary>
    /// Both arguments are required; a null argument throws ArgumentNullException.
    /// </summary>
    internal OnVehicleTestDefinition(IMapperBase mapperService, Tea2PlusOnVehicleTest wrapped)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(wrapped);

        this.mapper = mapperService;
        this.Wrapped = wrapped;
    }

    internal Tea2PlusOnVehicleTest Wrapped { get; }

    public IOnVehicleTestId? Id => this.mapper.Map<IOnVehicleTestId>(this.Wrapped.Id);

    public ExecutionType ExecutionType => this.mapper.Map<ExecutionType>(this.Wrapped.ExecutionType);

    public byte[] ValidExecutionStatusList => this.Wrapped.ValidExecutionStatusList;

    public IValueRecord? Input
    {
        get => this.mapper.Map<IValueRecord?>(this.Wrapped.Input);
        // Writes into Wrapped.Input through SetValue instead of assigning a new record, so the
        // wrapped test keeps its input object; the next read maps that object again.
        set => this.Wrapped.Input.SetValue(value);
    }

    public IValueRecord? Output => this.mapper.Map<IValueRecord?>(this.Wrapped.Output);

    public IValueRecord? AsyncStartOutput => this.mapper.Map<IValueRecord?>(this.Wrapped.AsyncStartOutput);

    public string Caption => this.Wrapped.Caption;

    public string Description => this.Wrapped.Description;

    public IReadOnlyDictionary<byte, string> EcuSpecificExecutionStatusCaption =>
        this.Wrapped.EcuSpecificExecutionStatusCaption;

    public bool AreTextsTranslated => this.Wrapped.AreTextsTranslated;

    public bool IsAutomaticStop => this.Wrapped.IsAutomaticStop;

    /// <summary>
    /// Same effect as assigning the Input property.
    /// </summary>
    public void SetInputValue(IValueRecord value)
    {
        this.Input = value;
    }
}
