namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Implicit values 0 to 2. CheckDsr is the default, and reordering changes the numbers.
/// </summary>
public enum DsrHandling
{
    CheckDsr,
    IgnoreDsr,
    /// <summary>
    /// Values from <see cref="IVoltageReading.Voltage"/> are less than <see cref="IVoltageDsrType.VoltageLow"/>(usually 10.6V) is considered to be architecture parameter.
    /// Values from <see cref="IVoltageReading.Voltage"/> are more than <see cref="IVoltageDsrType.VoltageHigh"/>(usually 16V) is considered to be high architecture parameter.
    /// Values between are considered OK.
    /// </summary>
    TreatVehiclePowerAsDsr
}
