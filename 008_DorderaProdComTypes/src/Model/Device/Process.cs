namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     An enum for processes running on the adapter.
/// </summary>
public enum Process
{
    /// <summary>
    ///     Gets the TechTool user interface.
    /// </summary>
    TechToolUi = 0,

    /// <summary>
    ///     Gets TechTool Service.
    /// </summary>
    TechToolSvc = 1,

    /// <summary>
    ///     Gets the FIDO Service.
    /// </summary>
    FidoSvc = 2,

    /// <summary>
    ///     Gets the CLUP Service.
    /// </summary>
    ClupSvc = 3,

    /// <summary>
    ///     Gets the Bendix ESP.
    /// </summary>
    BendixEsp = 4,

    /// <summary>
    ///     Gets the Oscilloscope.
    /// </summary>
    Oscilloscope = 5,

    /// <summary>
    ///     Gets the Perf.
    /// </summary>
    Perf = 6,

    /// <summary>
    ///     Gets the Diagnostica.
    /// </summary>
    Diagnostica = 7
}
