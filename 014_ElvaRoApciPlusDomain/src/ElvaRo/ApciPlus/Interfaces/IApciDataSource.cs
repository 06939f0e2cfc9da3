using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlus.Interfaces;

#pragma warning disable CS0618
/// <summary>
/// The CS0618 suppression covers obsolete members among the inherited interfaces; removing it
/// brings back the warnings at this declaration.
/// </summary>
public interface IApciDataSource : IDataSource, IDisposable, IParameterDataSource, IPartnumberCaptionDataSource, IMidCaptionDataSource, IPidDataSource, IPpidDataSource, ISidDataSource, IPsidDataSource, IFmiCaptionDataSource, ILanguageData, IUnitConversionDataSource, ITestDataSource, ISignalSource, ISignalSourceProvider
#pragma warning restore CS0618
{
    /// <summary>
    /// Converts a value from one unit to another.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="quantityCode">To obtain the Quantity Code use the Unit Lookup.</param>
    /// <param name="unitCode">The valid values for Unit Code are based on the data Tables 60-D .. 69-D.</param>
    /// <param name="unitToCode">Used When TGRT=U unit. <br />Different Demanded unit values for various Unit Types can be chosen for this attribute.</param>
    /// <returns>A Tuple containing the converted value as double and an error code as short.</returns>
    (double outValue, short deltaNumberOfDecimals) ConvertToUnit(double value, byte quantityCode, byte unitCode, byte unitToCode);

    /// <summary>
    /// Gets MinParameterCode and MaxParameterCode values for a SPNCaption with requested ParameterCode
    /// </summary>
    /// <param name="paramCode">Parameter Code</param>
    /// <param name="mid">Module identification</param>
    /// <param name="partNumber">Partnumber</param>
    /// <returns>Item1 - MinParameterCode, Item2 - MaxParameterCode</returns>
    (string minParam, string maxParam) GetMinAndMaxParameterCodesForParameterCode(string paramCode, byte mid, string partNumber);
}
