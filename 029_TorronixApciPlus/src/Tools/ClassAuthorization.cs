/*
 * Fixed numeric identifiers for classes that need authorization.
 */
using Torronix.ApciPlus;

namespace Torronix.ApciPlus.Tools;

/// <summary>
/// Internal enum; DebuggerBrowsable set to Never on each member hides it from debugger variable
/// views. The numbers are set explicitly, so each name keeps the same value.
/// </summary>
enum ClassAuthorization
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]  PatchWriter = 82,
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]  DiagnosticServices = 105,
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]  ApciSendReceive = 112,
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]  ExpressionParser = 121,
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]  Tea2PlusDefineDynamicDataIdentifierRequest = 129,
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]  Tea2PlusReadPeriodicDataRequest = 138,
}
