using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace ElvaRo.ApciPlus.Interfaces;

/// <summary>
/// Interface that provides all security related methods from the Security Parameter Data.
/// </summary>
public interface IHwSecuritySource : IDataSource, IDisposable
{
    /// <summary>
    /// Searches the security records for a specific MHW partnumber and returns its security records.
    /// </summary>
    /// <param name="hwPartNumber">The MHW partnumber.</param>
    /// <returns>
    /// The security records of the requested SPN.
    /// </returns>
    ISecurityData GetMhwSecurityData(string hwPartNumber);

    /// <summary>
    /// Searches the security records for BL SPN that matches the given Boot Partnumber and chassis ID and returns its security records. (Retrieves bootloader security data.)
    /// </summary>
    /// <param name="pblPartNumber">The partnumber of the primary boot (PBL) loaded into memory.</param>
    /// <param name="chassisId">The chassis ID of the vehicle where the security data is being retrieved.</param>
    /// <param name="nodeName">The name of the node in the diagnostics tree being addressed.</param>
    /// <param name="programmingScriptId">
    /// The identifier of the calibration/flash procedure definition used during programming.
    /// This value determines the programming strategy, vendor-specific flash sequence logic,
    /// and the corresponding secure ID. When no specific flash procedure is selected,
    /// this value is equivalent to PBL_SPN_DEF.PBL_FLASH_SEQUENCE_NO.
    /// </param>
    /// <exception cref="ArgumentException">Thrown when the given PBL part number was not found in the database.</exception>
    ISecurityData GetPblSecurityData(string pblPartNumber, string chassisId, NodeName nodeName, string programmingScriptId);

    /// <summary>
    /// Check if DoIp is supported.
    /// </summary>
    /// <param name="pblPartnumber">The partnumber of the primary boot (PBL) loaded into memory.</param>
    /// <param name="hwPartNumber">The MHW partnumber.</param>
    /// <returns>True if DoIp is supported, otherwise false.</returns>
    /// <exception cref="ArgumentException">Thrown when the given partnumber was not found in the database.</exception>
    bool IsDoipSupported(string? pblPartnumber, string? hwPartNumber);

    /// <summary>
    /// Gets the maximum reset times.
    /// </summary>
    /// <param name="pblPartnumber">The partnumber of the primary boot (PBL) loaded into memory.</param>
    /// <param name="hwPartnumber">The MHW partnumber.</param>
    /// <returns>The maximum reset times.</returns>
    MaximumResetTimes GetMaximumResetTimes(string pblPartnumber, string hwPartnumber);
}
