/*
 * Carries the number of ECU resets reported as progress detail. Equality and the hash code use
 * only that count, so two instances with the same count compare equal.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands;
internal class ParameterUpdateProgressDetails
{
    public int EcuResets { get; set; }
    public override bool Equals(object? obj) => this.Equals(obj as ParameterUpdateProgressDetails);
    public bool Equals(ParameterUpdateProgressDetails? other)
    {
        if (other is null) return false;

        return EcuResets == other.EcuResets;
    }

    public override int GetHashCode() => this.EcuResets;
}
