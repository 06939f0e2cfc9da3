using System;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// Emissions related (OBD) diagnostic service layer over a CAN transport connection.
    /// Disposing it releases the layer.
    /// </summary>
    public interface IEmissionsRelatedDiagnosticServices : IIso15031, IDisposable
    {
    }
}
