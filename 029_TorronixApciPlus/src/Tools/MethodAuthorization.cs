/*
 * Defines named integer codes with internal scope. Each member has an explicit value, and the
 * values rise with gaps, so a member is identified by its number and not by its position. Every
 * member carries the same attribute, which keeps it out of debugger variable views.
 */
using System.Diagnostics;

namespace Torronix.ApciPlus.Tools;

/// <summary>
/// Because every number is explicit, adding, removing or reordering members leaves the other values
/// unchanged. Editing a number changes what any stored or compared value maps to. As shown, no two
/// members share a value.
/// </summary>
internal enum MethodAuthorization
{
    /// <summary>
    /// DebuggerBrowsable with Never only affects what the debugger displays; it does not change the
    /// member's value or stop reflection from finding it.
    /// </summary>
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetRawData = 4,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    SetRawData = 6,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetParameterBinding = 8,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetRawDataLayout = 13,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    SendAsMid172 = 17,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    SourceNodesAndBindings = 20,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    IValueRecordStorageOffset_RecordOffset = 21,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetIso157652 = 24,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    CheckForIso14229 = 26,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    FaultClearingDetails = 27,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    CheckForIso157652 = 30,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetIso14229 = 33,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    IValueRecordSizeFromLayout = 37,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetIso15031 = 43,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    CheckForIso15031 = 46,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetIsoCan = 54,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetIsoCanChild = 57,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    CheckForIsoCanChild = 64,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    CheckForIsoCan = 69,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    SetHashLookup = 73,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    AcceptPrvDatabasesWithoutLicense = 77,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    EraseMemoryOnly = 84,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    SetResetTimes = 90,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    GetRawWriteData = 91,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    FullDoip = 96,
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    ReadDataByIdentifier = 97,
}
