/*
 * Defines the contract of an APCI wrapper. It covers starting and closing communication over an
 * IConnection, finding ECUs by MID, reading, writing, patching and monitoring parameters, PIDs and
 * PPIDs, mailboxes, fault codes, block writing with progress and statistics, tests and per-MID
 * caching. Every operation returns a ReturnCode, so data comes back only through out, ref and
 * StringBuilder arguments. Several operations come in First/Next pairs whose Next call takes no
 * MID or ComProps. An implementation therefore has to keep the position of the last First call
 * between calls.
 */
using System.Runtime.InteropServices;
using System.Text;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.J1587.Common;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;

namespace Torronix.ApciPlus.ApciWrapper;

/// <summary>
/// Has no access modifier, so it is internal to this assembly.
/// </summary>
interface IApci
{
    /// <summary>
    /// Besides the ReturnCode, text can only come back through the five caller-supplied
    /// StringBuilder arguments.
    /// </summary>
    ReturnCode APCIUseRp1210CommunicationEx(IConnection connection, uint[] password, StringBuilder apciDllVersion, StringBuilder rp1210DllVersion, StringBuilder rp1210ApiVersion, StringBuilder currentFwVersion, StringBuilder recommendedFwVersion);

    ReturnCode APCISetLogCallbacks(LogMsgCallbackDelegate msgCallback, LogUnexpectedErrorCallbackDelegate unexpectedErrorCallback, LogInternalErrorCallbackDelegate internalErrorCallback);

    ReturnCode APCICloseCommunication();

    /// <summary>
    /// ComProps is passed by ref throughout, so an implementation can write changes back into the
    /// caller's variable.
    /// </summary>
    ReturnCode APCIClearFaultCodes(byte mid, ref ComProps comProps);

    ReturnCode APCIClearSingleFaultCode(byte mid, FaultCode faultCode, ref ComProps comProps);

    ReturnCode APCIClearSingleExtendedFaultCode(byte mid, FaultCode faultCode, ref ComProps comProps);

    ReturnCode APCIGetReasonForNoDSR(ref uint pulReason, ref uint pulComProvider, StringBuilder pszReasonText);

    ReturnCode APCIGetSingleMid(byte mid, ref ComProps comProps, out MidInfo midInfo);

    /// <summary>
    /// The exclusion list is described by both a count and an array, so the two must agree. count
    /// is an out value returned alongside the first MidInfo.
    /// </summary>
    ReturnCode APCIGetFirstMidExcl(ref ComProps comProps, uint ecuDetectionTimeout, uint pid243Timeout, out MidInfo midInfo, uint noOfMIDsToExclude, uint[] MIDsToExclude, out int count);

    /// <summary>
    /// Takes no MID list or ComProps, so it can only continue from the state left by
    /// APCIGetFirstMidExcl.
    /// </summary>
    ReturnCode APCIGetNextMid(out MidInfo midInfo);

    /// <summary>
    /// dValue is ref, so the implementation may replace the caller's array rather than only fill
    /// it. The PID and PPID reads take the array without ref and can only write into its existing
    /// elements.
    /// </summary>
    ReturnCode APCIReadNumericParameter(ParameterStruct param, ref ComProps comStruct, ref double[] dValue, ref uint ulTime, ref Fingerprint fingerPrint);

    ReturnCode APCIReadStringParameter(ParameterStruct param, ref ComProps comStruct, StringBuilder sValue, ref uint ulTime, ref Fingerprint fingerPrint);

    ReturnCode APCIWriteNumericParameter(ParameterStruct param, ref ComProps comStruct, ref double[] dValue, ref Fingerprint newFingerPrint, out Fingerprint oldFingerPrint);

    /// <summary>
    /// in on a reference type stops the implementation from reassigning the caller's variable, but
    /// it can still change the StringBuilder's contents.
    /// </summary>
    ReturnCode APCIWriteStringParameter(ParameterStruct param, ref ComProps comStruct, in StringBuilder sValue, ref Fingerprint newFingerPrint, out Fingerprint oldFingerPrint);

    ReturnCode APCIReadNumericPID(byte mid, PIDStruct param, ref ComProps comStruct, byte accessMethod, double[] dValue);

    ReturnCode APCIReadStringPID(byte mid, PIDStruct param, ref ComProps comStruct, byte accessMethod, StringBuilder value, out byte length);

    ReturnCode APCIReadNumericPPID(byte mid, PPIDStruct param, ref ComProps comStruct, double[] dValue);

    ReturnCode APCIReadStringPPID(byte mid, PPIDStruct param, ref ComProps comStruct, StringBuilder value, out byte length);

    /// <summary>
    /// Array lengths are passed separately as shorts, so each list is limited to 32767 entries and
    /// the counts must not exceed the arrays.
    /// </summary>
    ReturnCode APCIStartMonitoringEx(byte mid, short noOfPids, short[] psPidArray, short noOfPpids, short[] psPpidArray);

    ReturnCode APCIStopMonitoring(byte mid);

    ReturnCode APCICheckMonitoredNumericPID(byte mid, PIDStruct param, out long p1Time, ref double[] dValue);

    ReturnCode APCICheckMonitoredStringPID(byte mid, PIDStruct param, out long p1Time, StringBuilder value, out byte length);

    ReturnCode APCICheckMonitoredNumericPPID(byte mid, PPIDStruct param, out long p1Time, ref double[] dValue);

    ReturnCode APCICheckMonitoredStringPPID(byte mid, PPIDStruct param, out long p1Time, StringBuilder value, out byte length);

    ReturnCode APCISendRequestForPID(byte mid, short pid, ref ComProps comProps);

    ReturnCode APCISendRequestForPPID(byte mid, short ppid, ref ComProps comProps);

    /// <summary>
    /// Filter count, input length and output length are bytes, so each is limited to 255.
    /// puchOutDataLength is ref so it can carry a value both in and out. pFilter may be null.
    /// </summary>
    ReturnCode APCISendReceive(MailboxFilter.Filter[]? pFilter, byte uchNumberOfFilters, byte[] puchInData, byte uchInDataLength, byte uchPriority, ref ComProps comProps, byte[] puchOutData, ref byte puchOutDataLength);

    ReturnCode APCISendMessage(byte[] puchInData, byte uchInDataLength, byte uchPriority, uint ulTimesToSend, uint ulTransmissionUpdatePeriod, ref ComProps comProps);

    /// <summary>
    /// Differs from the next overload only in taking a SemaphoreSlim that the implementation
    /// receives with the new mailbox.
    /// </summary>
    ReturnCode APCICreateMailbox(SemaphoreSlim semaphore, uint maxNoOfMessages, byte rawMailbox, out byte mailbox);

    ReturnCode APCICreateMailbox(uint maxNoOfMessages, byte rawMailbox, out byte mailbox);

    ReturnCode APCIDeleteMailbox(byte mailbox);

    ReturnCode APCIAddMailboxFilter(byte uchMailbox, ref MailboxFilter.Filter pFilter);

    ReturnCode APCIClearMailboxFilters(byte mailbox);

    ReturnCode APCIGetNextMessage(byte mailbox, byte[] message, out byte length, out uint time, out byte csOk);

    ReturnCode APCISetMailboxCount(byte mailbox, uint count);

    /// <summary>
    /// Obsolete without the error flag, so calls still compile and only produce a warning. The same
    /// holds for every Obsolete member below.
    /// </summary>
    [Obsolete("Untested ported code, throws NotSupportedException")]
    ReturnCode APCIResetTripData(byte mid, ref ComProps comProps, byte type, byte number);

    ReturnCode APCIResetSASData(byte mid, ref ComProps comProps, byte type, byte number);

    ReturnCode APCISetModeForCode(byte mid, byte code, byte mode);

    ReturnCode APCIResetAllCodes();

    ReturnCode APCICreatePatchBlock(byte[] block, int size, StringBuilder mswPartNumber, StringBuilder dst1Partnumber);

    ReturnCode APCIClearPatchBlock();

    ReturnCode APCIPatchNumericParameter(ParameterStruct pParameterStruct, double[] dValue);

    ReturnCode APCIPatchStringParameter(ParameterStruct pParameterStruct, StringBuilder sValue);

    ReturnCode APCIWritePatchBlockEx(ref ComProps comProps, ref Fingerprint fingerprint, uint maxBaudrate);

    ReturnCode APCIWriteBlockEx(byte[] block, int size, ref ComProps comProps, ref Fingerprint fingerprint, uint maxBaudrate);

    ReturnCode APCIGetWriteBlockFailureInfo(ref StatsFailureStruct statsFailureStruct);

    [Obsolete("Untested ported code, throws NotSupportedException")]
    ReturnCode APCIClearBlock([In][Out] byte[] data);

    /// <summary>
    /// Reports progress twice, as a byte percentage and as a per-thousand value.
    /// </summary>
    ReturnCode APCICheckWriteBlockProgress(out byte percentWorkDone, out uint perThousandWorkDone);

    ReturnCode APCICheckWriteBlockProgressEx(out byte percentWorkDone, out uint perThousandWorkDone, out ProgressStruct progressStruct);

    ReturnCode APCIGetFingerprintDateAndBlockingtime(byte uchMid, byte uchType, byte uchId, ref ComProps pComStruct, out Fingerprint pFingerPrint, out byte puchBlockingTime, out byte puchResponseCode);

    ReturnCode APCIReadSubAssemblyPartNumber(byte uchMID, byte uchType, byte uchNumber, ref ComProps pComStruct, ref byte puchTotal, StringBuilder pszPartNumber);

    ReturnCode APCIReadSubCSWPartNumber(byte uchMID, byte uchCSWNumber, byte uchSubCSWNumber, ref ComProps pComStruct, ref byte puchTotal, StringBuilder pszPartNumber);

    ReturnCode APCIDisableBroadcast(byte uchMID, ref ComProps pComStruct);

    ReturnCode APCIEnableBroadcast(byte uchMID, ref ComProps pComStruct);

    ReturnCode APCICheckBlockEx(byte[] data, out PackageInfo packageInfo);

    ReturnCode APCIEnterEOLMode();

    ReturnCode APCILeaveEOLMode();

    ReturnCode APCIGetWriteBlockStatistics(out StatsTotalStruct statsTotalStruct, out StatsDswStruct statsDswStruct, out StatsMswStruct statsMswStruct, out StatsDstStruct statsDstStruct, out byte cswCount);

    /// <summary>
    /// Takes no input, so it continues from the state of the last APCIGetWriteBlockStatistics,
    /// whose cswCount tells how many CSW entries there are.
    /// </summary>
    ReturnCode APCIGetNextWriteBlockStatisticsCSW(out StatsCswStruct statsCswStruct);

    ReturnCode APCIProgramNumericPPID(byte uchMID, PPIDStruct ppidStruct, byte numberOfBytes, double[] value, ref ComProps pComStruct);

    ReturnCode APCIProgramStringPPID(byte uchMID, PPIDStruct ppidStruct, StringBuilder value, byte length, ref ComProps pComStruct);

    ReturnCode APCIStartMonitoringMIDs();

    ReturnCode APCIStopMonitoringMIDs();

    ReturnCode APCIGetMonitoredMIDs(out MidMonitorStruct midMonitorStruct);

    ReturnCode APCISoftReset(byte uchMid, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, ref ComProps pComStruct);

    ReturnCode APCISetCacheProperties(byte mid, ref CacheProperties cachePropertiesStruct);

    ReturnCode APCISetCacheMode(byte mid, byte mode);

    ReturnCode APCIClearCache(byte mid);

    ReturnCode APCIFreeCache(byte mid);

    /// <summary>
    /// Like the MID search, this yields the first entry and a count. APCIReadNextFaultCode then
    /// carries on with no MID or ComProps of its own.
    /// </summary>
    ReturnCode APCIReadFirstFaultCode(byte mid, ref ComProps comProps, byte wantTimes, out FaultCode faultCode, out int count);

    ReturnCode APCIReadNextFaultCode(out FaultCode faultCode);

    ReturnCode APCIReadFirstExtendedFaultCode(byte mid, ref ComProps comProps, byte wantTimes, out FaultCode faultCode, out int count);

    ReturnCode APCIReadNextExtendedFaultCode(out FaultCode faultCode);

    /// <summary>
    /// Input is passed with in, so the reference cannot be reassigned. The output array is out, so
    /// the implementation supplies it, and its used length comes back through the ref byte
    /// puchOutDataLength.
    /// </summary>
    ReturnCode APCITestExecuteTest(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, in byte[] puchInData, byte uchInDataLength, ref byte puchResponseCode, out byte[] puchOutData, ref byte puchOutDataLength);

    ReturnCode APCITestGetTestResult(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, ref byte puchResponseCode, out byte[] puchOutData, ref byte puchOutDataLength);

    ReturnCode APCITestExchangeData(byte uchMID, ref ComProps pComStruct, byte[] puchInData, byte uchInDataLength, out byte[] puchOutData, ref byte puchOutDataLength);

    ReturnCode APCITestControlOutput(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, byte[] puchInData, byte uchInDataLength, ref byte puchResponseCode, out byte[] puchOutData, ref byte puchOutDataLength);

    ReturnCode APCITestGetStatusInput(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, in byte[] puchInData, byte uchInDataLength, ref byte puchResponseCode, out byte[] puchOutData, ref byte puchOutDataLength);

    ReturnCode APCISetECUInNormalMode(byte uchMID, ref ComProps pComStruct);

    [Obsolete("Untested Ported Code, throws NotSupportedException")]
    ReturnCode APCIVCEGetFirstLogMID(ref VceMidStruct pVCEMIDStr, ref ComProps pComStruct, ref byte puchCount);

    [Obsolete("Untested Ported Code, throws NotSupportedException")]
    ReturnCode APCIVCEGetNextLogMID(ref VceMidStruct pVCEMIDStr);

    [Obsolete("Untested Ported Code, throws NotSupportedException")]
    ReturnCode APCIVCEGetFirstLogData(byte uchMID, ref ComProps pComStruct, uint ulArraySize, ref VceLogXStruct pLogDataInfo, out byte[] puchLogData);

    [Obsolete("Untested Ported Code, throws NotSupportedException")]
    ReturnCode APCIVCEGetNextLogData(ref ComProps pComStruct, uint ulArraySize, ref VceLogXStruct pLogDataInfo, out byte[] puchLogData);

    /// <summary>
    /// Unlike the other calls, this one names an IConnection directly, together with a byte flag,
    /// and fills the caller's ComStatus by ref.
    /// </summary>
    ReturnCode APCIGetCommunicationStatus(IConnection connection, byte clear, ref ComStatus comStatus);
}
