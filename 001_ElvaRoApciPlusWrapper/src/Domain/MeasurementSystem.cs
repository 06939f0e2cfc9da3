/*
 * Describes a measurement system: its id, whether Tea2 and Tea2Plus are supported, and its Tea2
 * id.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class MeasurementSystem : IMeasurementSystem
{
    public string? Id { get; set; }

    public bool IsTea2Supported { get; set; }

    public bool IsTea2PlusSupported { get; set; }

    public string? Tea2Id { get; set; }
}
