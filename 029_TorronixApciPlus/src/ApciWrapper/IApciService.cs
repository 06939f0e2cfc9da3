/*
 * Declares the internal contract for the diagnostic bus service: fault and MID queries, block and
 * patch downloads, parameter and PID access, monitoring, statistics, caches, tests and raw J1587
 * mailboxes. Most bus calls take a MID byte to address a node and an Apci.ComProps value for the
 * communication properties. Some pass ComProps by ref, so the callee can hand it back changed.
 * Long operations are split into start calls and separate query calls. The implementation must
 * therefore hold state between calls, such as the current patch block, write progress and the
 * statistics position.
 */
using System.Text;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Tea2;

namespace Torronix.ApciPlus.ApciWrapper;

interface IApciService
{
	/// <summary>
	/// The length travels as a separate byte, so the signature cannot describe a message longer
	/// than 255 bytes; csOk is a byte, not a bool.
	/// </summary>
	void LogjJ587Message(byte[] message, byte messageLength, uint startTime, byte csOk);

	// --- Diagnostics management ---
	void CloseCommunication();

	/// <summary>
	/// The clear argument is a byte flag, not a bool; besides UseRp1210Communication, this is the
	/// only member that takes an IConnection.
	/// </summary>
	Apci.ComStatus GetCommunicationStatus(IConnection connection, byte clear);
	Apci.ReasonForNoDsr GetReasonForNoDsr();
	void ClearFaultCodes(byte mid, Apci.ComProps comProps);
	void ClearSingleFaultCode(byte mid, Apci.FaultCode faultCode, Apci.ComProps comProps);
	void ClearSingleExtendedFaultCode(byte mid, Apci.FaultCode faultCode, Apci.ComProps comProps);
	void ResetSASData(byte mid, Apci.ComProps comProvider, byte type, byte number);
	/// <summary>
	/// The attribute has no error flag, so callers still build, with a warning; its message says
	/// the call throws NotSupportedException.
	/// </summary>
	[Obsolete("Untested ported code, throws NotSupportedException")]
	void ResetTripData(byte mid, Apci.ComProps comProvider, byte type, byte number);
	void SetModeForCode(byte mid, byte code, byte mode);
	void ResetAllCodes();
	Apci.MidInfo GetSingleMid(byte mid, Apci.ComProps comProps);
	/// <summary>
	/// Unlike GetSingleMid, this takes custom node request timeouts and a byte array of MIDs to
	/// exclude.
	/// </summary>
	Apci.MidInfo[] GetAllMids(Apci.ComProps comProps, NodeRequestCustomTimeouts timeouts, byte[] midsToExclude);
	/// <summary>
	/// wantTimes is a plain switch; the extended fault read below has the same shape.
	/// </summary>
	Apci.FaultCode[] ReadAllFaults(byte mid, Apci.ComProps comProps, bool wantTimes);
	Apci.FaultCode[] ReadAllExtendedFaults(byte mid, Apci.ComProps comProps, bool wantTimes);

	// --- SystemWideDownload ---
	Apci.State WriteBlockEx(byte[] data, Apci.ComProps comProps, Apci.Fingerprint fingerprint, uint maxBaudrate);

	/// <summary>
	/// ClearBlock hands back a byte array, so callers should take the result from the return value
	/// rather than rely on the argument.
	/// </summary>
	byte[] ClearBlock(byte[] data);
	/// <summary>
	/// WritePatchBlockEx takes no block, so the block given here and the edits from the Patch calls
	/// must live in the implementation between calls; the part numbers travel as StringBuilder
	/// objects.
	/// </summary>
	void CreatePatchBlock(byte[] block, int size, StringBuilder mswPartNumber, StringBuilder dst1Partnumber);
	void ClearPatchBlock();
	/// <summary>
	/// dValue is an array, so one parameter can carry more than one numeric value.
	/// </summary>
	void PatchNumericParameter(ApciDb.ParameterStruct pParameterStruct, double[] dValue);
	void PatchStringParameter(ApciDb.ParameterStruct pParameterStruct, StringBuilder sValue);
	Apci.State WritePatchBlockEx(Apci.ComProps comProps, Apci.Fingerprint fingerprint, uint maxBaudrate);
	/// <summary>
	/// The write calls return only a state, so progress is polled here, with its details in the out
	/// struct.
	/// </summary>
	Apci.Progress CheckWriteBlockProgressEx(out Apci.ProgressStruct progressStruct);

	// --- Parameters ---
	void WriteNumericParameter(ParameterStruct param, ref Apci.ComProps comProps, double[] value, ref Apci.Fingerprint newFingerprint, out Apci.Fingerprint oldFingerPrint);
	/// <summary>
	/// comProps and newFingerprint go by ref, and the previous fingerprint comes back through out,
	/// the same shape as WriteNumericParameter.
	/// </summary>
	void WriteStringParameter(ParameterStruct param, ref Apci.ComProps comProps, StringBuilder sValue, ref Apci.Fingerprint newFingerprint, out Apci.Fingerprint oldFingerPrint);
	/// <summary>
	/// time and the fingerprint are passed by ref, so the callee can fill them in during the read.
	/// </summary>
	double[] ReadNumericParameter(ApciDb.ParameterStruct pstruct, Apci.ComProps comProps, ref uint time, ref Apci.Fingerprint fingerPrint);
	string ReadStringParameter(ApciDb.ParameterStruct pstruct, Apci.ComProps props, ref uint time, ref Apci.Fingerprint fingerprint);

	// --- System data ---

	double[] ReadNumericPid(byte mid, ApciDb.PIDStruct param, Apci.ComProps comProps, byte accessMethod);
	/// <summary>
	/// accessMethod is a byte selector shared with ReadNumericPid; the PPID reads below take none.
	/// </summary>
	string ReadStringPid(byte mid, ApciDb.PIDStruct param, Apci.ComProps comProps, byte accessMethod);
	double[] ReadNumericPpid(byte mid, ApciDb.PPIDStruct param, Apci.ComProps comProps);
	string ReadStringPpid(byte mid, ApciDb.PPIDStruct param, Apci.ComProps comProps);
	/// <summary>
	/// Both part number reads return string arrays, picked by a type byte or a CSW number.
	/// </summary>
	string[] ReadSubAssemblyPartNumber(byte mid, byte type, Apci.ComProps props);
	string[] ReadSubCSWPartNumber(byte mid, byte cswNumber, Apci.ComProps props);
	/// <summary>
	/// Unlike the other reads, this returns a response code and gives back a Tea2.Fingerprint, not
	/// an Apci.Fingerprint, together with a blocking time byte.
	/// </summary>
	Apci.ResponseCode GetFingerprintDateAndBlockingtime(byte mid, byte type, byte id, Apci.ComProps comProps, out Tea2.Fingerprint fingerprint, out byte blockingTime);

	/// <summary>
	/// The PID and PPID counts are passed as shorts, apart from their arrays, so a count and its
	/// array's length can differ.
	/// </summary>
	void StartMonitoringEx(byte mid, short noOfPids, short[] psPidArray, short noOfPpids, short[] psPpidArray);
	void StopMonitoring(byte mid);
	void StartMonitoringMids();
	void StopMonitoringMids();

	Apci.MidMonitorStruct GetMonitoredMids();
	/// <summary>
	/// The monitored reads report p1Time as a long, while the direct parameter reads pass time as a
	/// uint.
	/// </summary>
	double[] CheckMonitoredNumericPid(byte mid, ApciDb.PIDStruct param, out long p1Time);
	double[] CheckMonitoredNumericPpid(byte mid, ApciDb.PPIDStruct param, out long p1Time);
	string CheckMonitoredStringPid(byte mid, ApciDb.PIDStruct param, out long p1Time);
	string CheckMonitoredStringPpid(byte mid, ApciDb.PPIDStruct param, out long p1Time);
	/// <summary>
	/// The PID goes as a short and props by ref; nothing is returned.
	/// </summary>
	void SendRequestForPid(byte mid, short pid, ref Apci.ComProps props);
	void SendRequestForPpid(byte mid, short pid, ref Apci.ComProps props);

	// --- Statistics ---

	void GetWriteBlockStatistics(out Apci.StatsTotalStruct statsTotalStruct, out Apci.StatsDswStruct statsDswStruct, out Apci.StatsMswStruct statsMswStruct, out Apci.StatsDstStruct statsDstStruct, out byte cswCount);
	/// <summary>
	/// This takes no index, so which CSW entry it reports depends on state kept by the
	/// implementation, next to the cswCount byte from GetWriteBlockStatistics.
	/// </summary>
	void GetNextWriteBlockStatisticsCsw(out Apci.StatsCswStruct statsCswStruct);

	/// <summary>
	/// Cache properties, mode, clearing and freeing are all keyed by the MID alone.
	/// </summary>
	void SetCacheProperties(byte mid, Apci.CacheProperties cachePropertiesStruct);
	void SetCacheMode(byte mid, byte mode);
	void ClearCache(byte mid);
	void FreeCache(byte mid);

	/// <summary>
	/// Output data and its length come back by ref, with the length as a byte, which caps it at
	/// 255; the response code also comes back by ref.
	/// </summary>
	void ExecuteTest(byte mid, Apci.ComProps comProps, ApciDb.TestInfo testInfo, Apci.Fingerprint fingerprint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength);
	void GetTestResult(byte mid, Apci.ComProps comProps, ApciDb.TestInfo testInfo, Apci.Fingerprint fingerprint, ref byte responseCode, ref byte[] outData, ref byte outDataLength);
	/// <summary>
	/// ExchangeData has no test info, fingerprint or response code, only raw data in and out.
	/// </summary>
	void ExchangeData(byte mid, Apci.ComProps comProps, byte[] inData, byte inDataLength, ref byte[] outData, ref byte outDataLength);
	void ControlOutput(byte mid, Apci.ComProps comProps, ApciDb.TestInfo testInfo, Apci.Fingerprint fingerprint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength);
	void GetStatusInput(byte mid, Apci.ComProps comProps, ApciDb.TestInfo testInfo, Apci.Fingerprint fingerprint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength);

	void SetEcuNormalMode(byte mid, Apci.ComProps comProps);
	/// <summary>
	/// This overload adds an out flag named loginStatusUnknown.
	/// </summary>
	void SetEcuNormalMode(byte mid, Apci.ComProps comProps, out bool loginStatusUnknown);

	void EnableBroadcast(byte mid, Apci.ComProps comProps);
	void DisableBroadcast(byte mid, Apci.ComProps comProps);

	Apci.PackageInfo CheckBlockEx(byte[] data);
	void EnterEOLMode();
	void LeaveEOLMode();

	void SoftReset(byte mid, ApciDb.TestInfo testInfo, Apci.Fingerprint fingerprint, Apci.ComProps comProps);

	void ProgramNumericPpid(byte mid, ApciDb.PPIDStruct ppidStruct, byte numberOfBytes, double[] value, Apci.ComProps comProps);
	void ProgramStringPpid(byte mid, ApciDb.PPIDStruct ppidStruct, StringBuilder value, byte length, Apci.ComProps comProps);

	/// <summary>
	/// The password is passed as a uint array.
	/// </summary>
	void UseRp1210Communication(IConnection connection, uint[] password);

	[Obsolete("Untested ported code, throws NotSupportedException")]
	VceLogData VCEGetFirstLogData(byte mid, Apci.ComProps comProps, uint maxNumberOfLogEntries);
	[Obsolete("Untested ported code, throws NotSupportedException")]
	VceLogData VCEGetNextLogData(byte mid, Apci.ComProps comProps, uint maxNumberOfLogEntries);
	/// <summary>
	/// Errors come back through an out list beside the returned array.
	/// </summary>
	[Obsolete("Untested ported code, throws NotSupportedException")]
	VceLogMid[] GetAllVceLogMids(Apci.ComProps comProps, out List<Exception> errors);

	/// <summary>
	/// The reply bytes are returned, and the mailbox filters select them; props goes by ref.
	/// </summary>
	byte[] SendReceive(MailboxFilter[] pFilter, byte[] puchInData, byte uchPriority, ref Apci.ComProps comProps);
	/// <summary>
	/// Returns nothing and takes a send count and an update period for repeated sending.
	/// </summary>
	void SendMessage(byte[] puchInData, byte uchPriority, uint ulTimesToSend, uint ulTransmissionUpdatePeriod, ref Apci.ComProps comProps);

	// j1587 mailbox
	byte CreateMailbox(uint maxNoOfMessages, byte rawMailbox);
	/// <summary>
	/// These calls take the mailbox as a byte, the same type CreateMailbox returns.
	/// </summary>
	void DeleteMailbox(byte mailbox);
	J1587ReceiveMessage GetNextMessage(byte mailbox);
	void SetMailboxCount(byte mailbox, uint count);
	void AddMailboxFilter(byte mailbox, MailboxFilter filter);
	void ClearMailboxFilters(byte mailbox);
}
