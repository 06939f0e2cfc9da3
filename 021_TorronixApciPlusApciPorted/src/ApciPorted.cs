using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Torronix.ApciPlus.ApciPorted.ApciPortedHandlers;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2;
using Fingerprint = Torronix.ApciPlus.ApciWrapper.Apci.Fingerprint;

namespace Torronix.ApciPlus.ApciPorted
{
    internal class ApciPorted : IApci
    {
        public const string APCIVERSION = "0.39.25.4";
        private readonly ITea2EncryptedLoginCalculator tea2EncryptedLoginCalculator;
        private readonly PrivateLog log = new PrivateLog(typeof(ApciPorted));

        public ApciPorted(ITea2EncryptedLoginCalculator tea2EncryptedLoginCalculator)
        {
            this.tea2EncryptedLoginCalculator = tea2EncryptedLoginCalculator;
        }

        // from TEA physicallayer.h:
        private const short PCMDResponseIndex = 4;

        private Communication.Port MyPort;
        /// <summary>
        /// Per instance like MyPort: the login is bound to this instance's port, and only closing
        /// this instance clears it.
        /// </summary>
        private Login MyLogin;
        /// <summary>
        /// This flag is static and is set only when the password is rejected. The shown code never
        /// clears it, so after one rejection every later open attempt in the process returns
        /// RUN_NOT_SUPPORTED.
        /// </summary>
        private static bool bBlocked;

        ////////////////////////////////////////////////////////////////////////////////

        // close communication with one J1587 channel
        public ReturnCode APCICloseCommunication()
        {
            // Closing with no open port succeeds, so repeated closes are harmless. The
            // authorization check is skipped in that case.
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_ERROR;
            }

            // When closing is not authorized, the port, login and cache stay as they are.
            if (!Authorization.ENABLE_CLOSE_COMMUNICATION)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            // logout:
            ClearMyLogin();

            // close port and apci layer and tell ui layer that communication has been seriouslyboken
            MyPort.Close();
            // MyPort is nulled so later calls report RUN_NO_COM_HANDLE and a new open is not
            // skipped as already connected.
            MyPort = null;

            // Destroy our parameter cache.
            ParameterHandler.DestroyCache();

            return ReturnCode.RUN_NO_ERROR;
        }

        private void ClearMyLogin()
        {
            MyLogin = null;
        }

        // get jacket status
        public ReturnCode APCIGetCommunicationStatus(IConnection connection, byte clear,
            ref ComStatus comStatus)
        {
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }
            if (!Authorization.ENABLE_GET_COMMUNICATION_STATUS)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            Communication.DSRHandler.Instance.GetCommunicationStatus(connection, clear, ref comStatus);

            return ReturnCode.RUN_NO_ERROR;
        }

        // get reason for no DSR
        public ReturnCode APCIGetReasonForNoDSR(ref uint pulReason,
            ref uint pulComProvider, StringBuilder pszReasonText)
        {
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }
            if (!Authorization.ENABLE_GET_COMMUNICATION_STATUS)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }
            return Communication.DSRHandler.Instance.GetReasonForNoDSR(ref pulReason, ref pulComProvider, pszReasonText);
        }

        ////////////////////////////////////////////////////////////////////////////////

        // create a patch block
        public ReturnCode APCICreatePatchBlock(byte[] block, int size, StringBuilder mswPartNumber, StringBuilder dst1Partnumber)
        {
            return BlockHandler.CreatePatchBlock(block, size, mswPartNumber, dst1Partnumber);
        }

        // clear current temporary patch block
        public ReturnCode APCIClearPatchBlock()
        {
            return BlockHandler.ClearPatchBlock();
        }

        // Patch numeric parameter
        public ReturnCode APCIPatchNumericParameter(ParameterStruct pParameterStruct, double[] dValue)
        {
            return BlockHandler.PatchNumericParameter(pParameterStruct, dValue);
        }

        // Patch string parameter
        public ReturnCode APCIPatchStringParameter(ParameterStruct pParameterStruct, StringBuilder sValue)
        {
            return BlockHandler.PatchStringParameter(pParameterStruct, sValue);
        }

        // write a patch block to an ECU
        public ReturnCode APCIWritePatchBlockEx(ref ComProps comProps, ref Fingerprint fingerprint, uint maxBaudrate)
        {
            // MyPort and its login are passed through, so writing needs an open link with
            // its login.
            return BlockHandler.WritePatchBlockEx(MyPort, MyLogin, ref comProps, fingerprint, maxBaudrate);
        }

        // write a block to an ECU
        public ReturnCode APCIWriteBlockEx(byte[] block, int size, ref ComProps comProps, ref Fingerprint fingerprint, uint maxBaudrate)
        {
            return BlockHandler.WriteBlockEx(MyPort, MyLogin, block, size, comProps, fingerprint, maxBaudrate);
        }

        // get statistics from latest failed write
        public ReturnCode APCIGetWriteBlockFailureInfo(ref StatsFailureStruct statsFailureStruct)
        {
            // Failure statistics describe the most recent failed write on this port.
            return BlockHandler.GetWriteBlockFailureInfo(MyPort, out statsFailureStruct);
        }

        // clear a block
        [Obsolete("Untested ported code, throws NotSupportedException")]
        public ReturnCode APCIClearBlock(byte[] data)
        {
            return BlockHandler.ClearBlock(data);
        }

        // check progress of write block to ECU
        public ReturnCode APCICheckWriteBlockProgress(out byte percentWorkDone, out uint perThousandWorkDone)
        {
            return BlockHandler.CheckWriteBlockProgress(MyPort, out percentWorkDone, out perThousandWorkDone);
        }

        // check progress of write block to ECU
        public ReturnCode APCICheckWriteBlockProgressEx(out byte percentWorkDone, out uint perThousandWorkDone, out ProgressStruct progressStruct)
        {
            return BlockHandler.CheckWriteBlockProgressEx(MyPort, out percentWorkDone, out perThousandWorkDone, out progressStruct);
        }

        // Check block and return package information
        public ReturnCode APCICheckBlockEx(byte[] data, out PackageInfo packageInfo)
        {
            return BlockHandler.ApciCheckBlockEx(data, out packageInfo);
        }

        // Get statistics from latest successful write
        public ReturnCode APCIGetWriteBlockStatistics(out StatsTotalStruct statsTotalStruct, out StatsDswStruct statsDswStruct, out StatsMswStruct statsMswStruct,
                                                        out StatsDstStruct statsDstStruct, out byte cswCount)
        {
            return BlockHandler.GetWriteBlockStatistics(MyPort, out statsTotalStruct, out statsDswStruct, out statsMswStruct, out statsDstStruct, out cswCount);
        }

        // Get next CSW entry from latest successful write
        public ReturnCode APCIGetNextWriteBlockStatisticsCSW(out StatsCswStruct statsCswStruct)
        {
            return BlockHandler.GetNextWriteBlockStatisticsCsw(MyPort, out statsCswStruct);
        }
        ////////////////////////////////////////////////////////////////////

        // clear all fault codes for one MID
        public ReturnCode APCIClearFaultCodes(byte mid, ref ComProps comProps)
        {
            return FaultCodeHandler.ClearFaultCodes(MyPort, mid, ref comProps);
        }

        // clear single active fault code for one MID
        public ReturnCode APCIClearSingleFaultCode(byte mid, FaultCode faultCode, ref ComProps comProps)
        {
            return FaultCodeHandler.ClearSingleFaultCode(MyPort, mid, faultCode, ref comProps);
        }

        // clear single extended fault code for one MID
        public ReturnCode APCIClearSingleExtendedFaultCode(byte mid, FaultCode faultCode, ref ComProps comProps)
        {
            return FaultCodeHandler.ClearSingleExtendedFaultCode(MyPort, mid, faultCode, ref comProps);
        }

        // get first log fault code from faultlog
        public ReturnCode APCIReadFirstFaultCode(byte mid, ref ComProps comProps, byte wantTimes, out FaultCode faultCode, out int count)
        {
            return FaultCodeHandler.ReadFirstFaultCode(MyPort, mid, ref comProps, wantTimes, out faultCode, out count);
        }

        // get first log fault code from extended faultlog
        public ReturnCode APCIReadFirstExtendedFaultCode(byte mid, ref ComProps comProps, byte wantTimes, out FaultCode faultCode, out int count)
        {
            return FaultCodeHandler.ReadFirstExtendedFaultCode(MyPort, mid, ref comProps, wantTimes, out faultCode, out count);
        }

        // get next log fault code from faultlog
        public ReturnCode APCIReadNextFaultCode(out FaultCode faultCode)
        {
            // This continues the fault-log sequence started by APCIReadFirstFaultCode.
            return FaultCodeHandler.ReadNextFaultCode(MyPort, out faultCode);
        }

        // get next log fault code from extended faultlog
        public ReturnCode APCIReadNextExtendedFaultCode(out FaultCode faultCode)
        {
            return FaultCodeHandler.ReadNextExtendedFaultCode(MyPort, out faultCode);
        }

        ////////////////////////////////////////////////////////////////////////////////

        // get first MID excluding any specified in the given list, together with a count of detected MIDs
        public ReturnCode APCIGetFirstMidExcl(ref ComProps comProps, uint ecuDetectionTimeout, uint pid243Timeout,
                                                out MidInfo midInfo, uint noOfMIDsToExclude, uint[] MIDsToExclude, out int count)
        {
            // comProps goes by value to the handler, so the caller's ComProps is not updated
            // through this ref.
            return MidHandler.GetFirstMidExcl(MyPort, comProps, ecuDetectionTimeout, pid243Timeout, out midInfo, noOfMIDsToExclude, MIDsToExclude, out count);
        }

        // get MID and other data for specified index
        public ReturnCode APCIGetSingleMid(byte mid, ref ComProps comProps, out MidInfo midInfo)
        {
            return MidHandler.GetSingleMid(MyPort, mid, comProps, out midInfo);
        }

        // read sub assembly part number
        public ReturnCode APCIReadSubAssemblyPartNumber(byte uchMID, byte uchType, byte uchNumber, ref ComProps pComStruct, ref byte puchTotal,
                                                        StringBuilder pszPartNumber)
        {

            return MidHandler.ReadSubPartNumber(MyPort, uchMID, Tea2.Pcmd.COMPONENT_IDENTIFICATION, Tea2.Pcmd.STRING, uchType, uchNumber, ref pComStruct, ref puchTotal, pszPartNumber);
        }

        // read sub CSW part number
        public ReturnCode APCIReadSubCSWPartNumber(byte uchMID, byte uchCSWNumber, byte uchSubCSWNumber, ref ComProps pComStruct, ref byte puchTotal,
                                                    StringBuilder pszPartNumber)
        {
            return MidHandler.ReadSubPartNumber(MyPort, uchMID, Tea2.Pcmd.CSW_IDENTIFICATION, Tea2.Pcmd.SUB_CSW_STRING, uchCSWNumber, uchSubCSWNumber, ref pComStruct, ref puchTotal, pszPartNumber);
        }

        // Start monitoring a MID
        public ReturnCode APCIStartMonitoringEx(byte mid, short noOfPids, short[] psPidArray, short noOfPpids, short[] psPpidArray)
        {
            // Only the PID and PPID arrays are used. The noOfPids and noOfPpids counts are not
            // passed on.
            return MonitorHandler.StartMonitoringEx(MyPort, mid, new(psPidArray), new(psPpidArray));
        }

        // Start monitoring a all monitorable MIDs
        public ReturnCode APCIStartMonitoringMIDs()
        {
            return MonitorHandler.StartMonitoringMids(MyPort);
        }

        // Stop monitoring a MID
        public ReturnCode APCIStopMonitoring(byte mid)
        {
            return MonitorHandler.StopMonitoring(MyPort, mid);
        }

        // Stop monitoring all MIDs
        public ReturnCode APCIStopMonitoringMIDs()
        {
            return MonitorHandler.StopMonitoringMids(MyPort);
        }

        // Get all monitored MIDs
        public ReturnCode APCIGetMonitoredMIDs(out MidMonitorStruct midMonitorStruct)
        {
            return MonitorHandler.GetMonitoredMids(MyPort, out midMonitorStruct);
        }

        // read a numeric PID value from monitor set
        public ReturnCode APCICheckMonitoredNumericPID(byte mid, PIDStruct param, out long p1Time, ref double[] dValue)
        {
            var ratStatus = MonitorHandler.CheckMonitoredPid(MyPort, mid, param, out int Time, dValue);
            // The monitor time is an int, widened to long for the caller.
            p1Time = Time;
            return ratStatus;
        }

        // read a string PID value
        public ReturnCode APCICheckMonitoredStringPID(byte mid, PIDStruct param, out long p1Time, StringBuilder value, out byte length)
        {
            // Length is always reported as 0 here. The string itself comes back in value.
            length = 0;
            var ratStatus = MonitorHandler.CheckMonitoredPid(MyPort, mid, param, out int Time, value);
            p1Time = Time;
            return ratStatus;
        }

        // check if readable numeric PPID
        public ReturnCode APCICheckMonitoredNumericPPID(byte mid, PPIDStruct param, out long p1Time, ref double[] dValue)
        {

            var ratStatus = MonitorHandler.CheckMonitoredPpid(MyPort, mid, param, out int Time, dValue);
            p1Time = Time;
            return ratStatus;
        }

        // check if readable string PPID
        public ReturnCode APCICheckMonitoredStringPPID(byte mid, PPIDStruct param, out long p1Time, StringBuilder value, out byte length)
        {
            // Length is always reported as 0 here. The string itself comes back in value.
            length = 0;

            var ratStatus = MonitorHandler.CheckMonitoredPpid(MyPort, mid, param, out int Time, value);
            p1Time = Time;
            return ratStatus;
        }
        ////////////

        // send a request for a PID value
        public ReturnCode APCISendRequestForPID(byte mid, short pid, ref ComProps comProps)
        {
            return MonitorHandler.ApciSendRequestForPid(MyPort, mid, pid, comProps);
        }

        // send a request for a PPID value
        public ReturnCode APCISendRequestForPPID(byte mid, short ppid, ref ComProps comProps)
        {
            return MonitorHandler.ApciSendRequestForPpid(MyPort, mid, ppid, comProps);
        }

        ////////////////////////////////////////////////////////////////////////////////

        // read a numeric parameter value
        public ReturnCode APCIReadNumericParameter(ParameterStruct param, ref ComProps comStruct, ref double[] dValue, ref uint ulTime, ref Fingerprint fingerPrint)
        {
            return ParameterHandler.ReadParameter(MyPort, MyLogin, ParameterHandler.NumOrStr.Numeric, param, ref comStruct, dValue, out ulTime, fingerPrint, true);
        }

        // read a string parameter value
        public ReturnCode APCIReadStringParameter(ParameterStruct param, ref ComProps comStruct, StringBuilder sValue, ref uint ulTime, ref Fingerprint fingerPrint)
        {
            var ratStatus = ParameterHandler.ReadParameter(MyPort, MyLogin, ParameterHandler.NumOrStr.String, param, ref comStruct, sValue, out ulTime, fingerPrint, true);
            // Trimming is done only on success. On failure the buffer is returned as the reader
            // left it.
            if (ratStatus == ReturnCode.RUN_NO_ERROR)
            {
                RemoveCharsFollowingEndChar(sValue);
            }
            return ratStatus;
        }

        /// <summary>
        /// Cuts the text at the first '\0'. For example, "AB\0xy" becomes "AB". A string with no
        /// '\0', including an empty one, is left unchanged.
        /// </summary>
        private static void RemoveCharsFollowingEndChar(StringBuilder sValue)
        {
            // ECU strings are not always properly terminated. This function removes extraneus chars following string end char (0x00).
            int i;
            for (i = 0; i < sValue.Length; i++)
            {
                // Search string end char
                if (sValue[i] == '\0')
                {
                    break;
                }
            }
            if (i < sValue.Length)
            {
                sValue.Remove(i, sValue.Length - i);
            }
        }

        // write a numeric parameter value
        public ReturnCode APCIWriteNumericParameter(ParameterStruct param, ref ComProps comStruct, ref double[] dValue, ref Fingerprint newFingerPrint, out Fingerprint oldFingerPrint)
        {
            return ParameterHandler.WriteNumericParameter(MyPort, MyLogin, param, ref comStruct, ref dValue, newFingerPrint, out oldFingerPrint);
        }

        // write a string parameter value
        public ReturnCode APCIWriteStringParameter(ParameterStruct param, ref ComProps comStruct, in StringBuilder sValue, ref Fingerprint newFingerPrint, out Fingerprint oldFingerPrint)
        {
            return ParameterHandler.WriteStringParameter(MyPort, MyLogin, param, ref comStruct, sValue, newFingerPrint, out oldFingerPrint, true);
        }

        // set cache properties
        public ReturnCode APCISetCacheProperties(byte mid, ref CacheProperties cachePropertiesStruct)
        {
            return ParameterHandler.SetCacheProperties(mid, cachePropertiesStruct);
        }

        // Set cache mode
        // This function sets the cache mode for a module if it exists.
        // The cache mode can be set to:
        // C2009_READ_ALWAYS_FROM_ECU - Always read from ECU,
        // C2010_READ_CACHE_FIRST - Try to read from the cache first and only if that not works try to read from the ECU (if cache is loaded or cache has been read from ECUs),
        // C2011_READ_ONLY_FROM_CACHE - Always read from cache,
        public ReturnCode APCISetCacheMode(byte mid, byte mode)
        {
            return ParameterHandler.SetCacheMode(mid, mode);
        }

        // Clear cache
        // This function removes everything from the existing cache and turns off all loaded cache contents.
        public ReturnCode APCIClearCache(byte mid)
        {
            return ParameterHandler.ClearCache(mid);
        }

        // Free cache
        public ReturnCode APCIFreeCache(byte mid)
        {
            return ParameterHandler.FreeCache(mid);
        }

        // read a numeric PID value
        public ReturnCode APCIReadNumericPID(byte mid, PIDStruct param, ref ComProps comStruct, byte accessMethod, double[] dValue)
        {
            // accessMethod is accepted but not passed on.
            return PidHandler.ReadNumericPid(MyPort, mid, param, comStruct, dValue);
        }

        // read a string PID value
        public ReturnCode APCIReadStringPID(byte mid, PIDStruct param, ref ComProps comStruct, byte accessMethod, StringBuilder value, out byte length)
        {
            return PidHandler.ReadStringPid(MyPort, mid, param, comStruct, value, out length);
        }

        // read a numeric PPID value
        public ReturnCode APCIReadNumericPPID(byte mid, PPIDStruct param, ref ComProps comStruct, double[] dValue)
        {
            return PidHandler.ReadNumericPpid(MyPort, mid, param, comStruct, dValue);
        }

        // read a string PPID value
        public ReturnCode APCIReadStringPPID(byte mid, PPIDStruct param, ref ComProps comStruct, StringBuilder value, out byte length)
        {
            return PidHandler.ReadStringPpid(MyPort, mid, param, comStruct, value, out length);
        }

        ////////////////////////////////////////////////////////////////////////////////

        public ReturnCode APCIProgramNumericPPID(byte uchMID, PPIDStruct ppidStruct, byte numberOfBytes, double[] value, ref ComProps pComStruct)
        {
            return PidHandler.ProgramNumericPpid(MyPort, uchMID, ppidStruct, numberOfBytes, value, ref pComStruct);
        }

        public ReturnCode APCIProgramStringPPID(byte uchMID, PPIDStruct ppidStruct, StringBuilder value, byte length, ref ComProps pComStruct)
        {
            return PidHandler.ProgramStringPpid(MyPort, uchMID, ppidStruct, value, length, ref pComStruct);
        }

        ////////////////////////////////////////////////////////////////////////////////

        // disable broadcast on a specific MID
        public ReturnCode APCIDisableBroadcast(byte uchMID, ref ComProps pComStruct)
        {
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }

            if (!Authorization.ENABLE_DISABLE_BROADCAST)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            var comProps = pComStruct;
            // The caller's retry count is raised by one on a local copy, so the caller's ComProps
            // is left unchanged. The < 255 guard keeps the byte from wrapping: 255 stays 255
            // instead of becoming 0, which would mean no attempt at all.
            if (comProps.numberOfRetries < 255)
            {
                comProps.numberOfRetries++;  // from TEA comrat.cpp and comustr.c
            }

            // Both filters match replies from this MID addressed back (0xAC / 0xFE) with either
            // the NACK or the access-denied PCMD code.
            var mailboxFilters = new[] {
                new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, Tea2.Pcmd.NACK.ToByte(), 9999),
                new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, Tea2.Pcmd.ACCESSDENIEDEPL.ToByte(), 9999)};

            // The bytes are fixed. The command byte 0x37 is what separates disable from enable
            // (0x36) in the otherwise identical request.
            var messageToSend = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x01, 0x37 }, 1);

            ReturnCode ratTeaStatus = ReturnCode.RUN_RESPONSE_TIMEOUT;
            var noOfRetries = comProps.numberOfRetries;
            J1587ReceiveMessage? recMsg = null;
            var filters = mailboxFilters.Select(f => f.filter).ToArray();
            // The loop repeats only while the result is a response or message timeout. Any other
            // status, success or error, ends it at once. The count was raised by one above, so
            // numberOfRetries = 2 gives up to 3 sends.
            while ((ratTeaStatus == ReturnCode.RUN_RESPONSE_TIMEOUT || ratTeaStatus == ReturnCode.RUN_MESSAGE_TIMEOUT) && (noOfRetries > 0))
            {
                ratTeaStatus = MyPort.SendReceive(
                    messageToSend, comProps.sendTimeout,
                    filters, (byte)filters.Length,
                    comProps.receiveTimeout, out recMsg);
                noOfRetries--;
            }
            // Any status other than success, including the last timeout after retries run out, is
            // returned to the caller unchanged.
            if (ratTeaStatus != ReturnCode.RUN_NO_ERROR)
            {
                return ratTeaStatus;
            }

            // Check received message
            return InterpretPcmdResponse(recMsg, "M2002 C0001");
        }

        // enable broadcast on a specific MID
        public ReturnCode APCIEnableBroadcast(byte uchMID, ref ComProps pComStruct)
        {
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }

            if (!Authorization.ENABLE_ENABLE_BROADCAST)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            var comProps = pComStruct;
            // Same rule as for disable broadcast. The copy is raised by one, capped at 255 so the
            // byte cannot wrap to zero.
            if (comProps.numberOfRetries < 255)
            {
                comProps.numberOfRetries++;  // from TEA comrat.cpp and comustr.c
            }

            var mailboxFilters = new[] {
                new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, Tea2.Pcmd.NACK.ToByte(), 9999),
                new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, Tea2.Pcmd.ACCESSDENIEDEPL.ToByte(), 9999)};

            var messageToSend = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x01, 0x36 }, 1);
            ReturnCode ratTeaStatus = ReturnCode.RUN_RESPONSE_TIMEOUT;
            var noOfRetries = comProps.numberOfRetries;
            J1587ReceiveMessage? recMsg = null;
            var filters = mailboxFilters.Select(f => f.filter).ToArray();
            while ((ratTeaStatus == ReturnCode.RUN_RESPONSE_TIMEOUT || ratTeaStatus == ReturnCode.RUN_MESSAGE_TIMEOUT) && (noOfRetries > 0))
            {
                ratTeaStatus = MyPort.SendReceive(
                    messageToSend, comProps.sendTimeout,
                    filters, (byte)filters.Length,
                    comProps.receiveTimeout, out recMsg);
                noOfRetries--;
            }
            if (ratTeaStatus != ReturnCode.RUN_NO_ERROR)
            {
                return ratTeaStatus;
            }

            // Check received message
            return InterpretPcmdResponse(recMsg, "M2001 C0001");
        }

        // enter EOL Mode
        public ReturnCode APCIEnterEOLMode()
        {
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }

            if (!Authorization.ENABLE_ENTER_EOL_MODE)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            // Any failure from the port is logged with its numeric code and mapped to
            // RAT_SEE_ERROR_LOG.
            ReturnCode ratTeaStatus = MyPort.EnterEOLMode();
            if (ratTeaStatus == ReturnCode.RUN_NO_ERROR)
            {
                return ReturnCode.RUN_NO_ERROR;
            }
            log.Error("M2013 C0001:{0}", (uint)ratTeaStatus);
            return ReturnCode.RAT_SEE_ERROR_LOG;
        }

        // leave EOL Mode
        public ReturnCode APCILeaveEOLMode()
        {
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }

            if (!Authorization.ENABLE_LEAVE_EOL_MODE)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            ReturnCode ratTeaStatus = MyPort.LeaveEOLMode();
            if (ratTeaStatus == ReturnCode.RUN_NO_ERROR)
            {
                return ReturnCode.RUN_NO_ERROR;
            }
            log.Error("M2014 C0001:{0}", (uint)ratTeaStatus);
            return ReturnCode.RAT_SEE_ERROR_LOG;
        }

        // turn all MIDs active on a specific MID
        public ReturnCode APCISetECUInNormalMode(byte mid, ref ComProps pComStruct)
        {
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }

            if (!Authorization.SET_ECU_IN_NORMAL_MODE)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            var comProps = pComStruct;
            // Raised on a copy, capped at 255 so it cannot wrap, before it is handed to the
            // logout.
            if (comProps.numberOfRetries < 255)
            {
                comProps.numberOfRetries++;  // from TEA comrat.cpp and comustr.c
            }

            // This depends on the login created by a successful open. Both checks above pass only
            // while a port is open.
            return MyLogin.ExternalLogoutECU(mid, comProps);
        }

        // execute a test
        public ReturnCode APCITestExecuteTest(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo,
                                                ref Fingerprint pInFingerPrintStruct, in byte[] puchInData,
                                                byte uchInDataLength, ref byte puchResponseCode,
                                                out byte[] puchOutData, ref byte puchOutDataLength)
        {
            return TestHandler.ExecuteTest(MyPort, MyLogin, uchMID, ref pComStruct, pTestInfo,
                pInFingerPrintStruct, puchInData, uchInDataLength, out puchResponseCode,
                out puchOutData, out puchOutDataLength);
        }

        // get test result from previously executed test
        public ReturnCode APCITestGetTestResult(byte mid, ref ComProps pComStruct, TestInfo pTestInfo,
                                                ref Fingerprint pInFingerPrintStruct,
                                                ref byte puchResponseCode, out byte[] puchOutData, ref byte puchOutDataLength)
        {
            return TestHandler.GetTestResult(MyPort, MyLogin, mid, ref pComStruct, pTestInfo,
                pInFingerPrintStruct, out puchResponseCode, out puchOutData, out puchOutDataLength);
        }

        // exchange data without a login
        public ReturnCode APCITestExchangeData(byte mid, ref ComProps pComStruct,
                                                byte[] puchInData, byte uchInDataLength,
                                                out byte[] puchOutData, ref byte puchOutDataLength)
        {
            return TestHandler.ExchangeData(MyPort, mid, ref pComStruct, puchInData, uchInDataLength,
                out puchOutData, out puchOutDataLength);
        }

        // control outputs from an ECU
        public ReturnCode APCITestControlOutput(byte mid, ref ComProps pComStruct, TestInfo pTestInfo,
                                                ref Fingerprint pInFingerPrintStruct, byte[] puchInData,
                                                byte uchInDataLength, ref byte puchResponseCode,
                                                out byte[] puchOutData, ref byte puchOutDataLength)
        {
            return TestHandler.ControlOutput(MyPort, MyLogin, mid, ref pComStruct, pTestInfo,
                pInFingerPrintStruct, puchInData, uchInDataLength, out puchResponseCode,
                out puchOutData, out puchOutDataLength);
        }

        // check status of inputs to an ECU
        public ReturnCode APCITestGetStatusInput(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo,
                                                ref Fingerprint pInFingerPrintStruct, byte[] puchInData,
                                                byte uchInDataLength, ref byte puchResponseCode,
                                                out byte[] puchOutData, ref byte puchOutDataLength)
        {
            return TestHandler.GetStatusInput(MyPort, MyLogin, uchMID, ref pComStruct, pTestInfo,
                pInFingerPrintStruct, puchInData, uchInDataLength, out puchResponseCode,
                out puchOutData, out puchOutDataLength);
        }

        // Set mode for code.
        // Code = MID or parameter ID depending on code type.
        // Mode = Code active / not active or HWKIT if supported.
        public ReturnCode APCISetModeForCode(byte mid, byte code, byte mode)
        {
            return TestHandler.SetModeForCode(MyPort, mid, code, mode);
        }

        // Reset all codes.
        // Change all codes to code active.
        public ReturnCode APCIResetAllCodes()
        {
            return TestHandler.ResetAllCodes(MyPort);
        }

        // Soft reset of an ECU
        // This function performs a soft reset of the ECU.
        // All RAM variables is initiated and all procedures is re-executed.
        public ReturnCode APCISoftReset(byte uchMid, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, ref ComProps pComStruct)
        {
            return TestHandler.SoftReset(MyPort, MyLogin, uchMid, pTestInfo, pInFingerPrintStruct, ref pComStruct);
        }
        ////////////////////////////////////////////////////////////////////////////////

        // This function finds the MID for a module that supports VCE C6D logging.
        // The order of which MID is returned is arbitrary.
        // If call is successful, return RUN_NO_ERROR
        // The number of MIDs supporting VCE C6D logging found is returned in puchCount
        // and the MID is available in struct vceMidStruct.ucMid.
        // If no MIDs where found during “VCEgetFirstLogMID” the error code RUN_LOG_NO_MID_FOUND is returned.
        [Obsolete("Not Supported yet. Untested Ported Code, throws NotSupportedException")]
        public ReturnCode APCIVCEGetFirstLogMID(ref VceMidStruct pVCEMIDStr, ref ComProps pComStruct, ref byte puchCount)
        {
            return VceLogHandler.VceGetFirstLogMid(ref pVCEMIDStr, ref pComStruct, ref puchCount);
        }

        // Untested Ported Code
        // This function gets the next found MID that supports VCE C6D logging. APCIVCEGetFirstLogMID must be called
        // before first call to this function. If return error code is RAT_NO_ERROR, there is more logged MIDs.
        // The MID is available in struct vceMidStruct.ucMid. If no more MIDs exist the error code
        // RUN_LOG_NO_MORE_MIDS_EXIST is returned. If APCIVCEGetFirstLogMID has not been called
        // before the call to this function, the error code RUN_LOG_NO_FIRST_MID is returned.
        [Obsolete("Untested Ported Code, throws NotSupportedException")]
        public ReturnCode APCIVCEGetNextLogMID(ref VceMidStruct pVCEMIDStr)
        {
            return VceLogHandler.VceGetNextLogMid(ref pVCEMIDStr);
        }

        // Untested Ported Code
        // This function gets the first found log data for a MID that supports VCE C6D logging.
        // APCIVCEGetFirstLogMID must have bee called successful before first call to this function.
        // If return error code is RUN_NO_ERROR, there is log data available.
        // The total number of available logs is available in struct VceLogXStruct.ulTotalCount.
        // The actual retrieved log data must not exceed parameter ulArraySize.
        // The actual log data retrieved is available in struct VceLogXStruct.ulRetrievedCount
        // and the data itself in buffer puchLogData. If the error code RUN_LOG_COMMAND_NOT_SUPPORTED
        // is returned, logging is not supported by this program. If no MIDs supporting VCE C6D logging
        // were found, making the APCIVCEGetFirstLogMID function return RUN_LOG_NO_MID_FOUND,
        // this function will also return RUN_LOG_NO_MID_FOUND.
        [Obsolete("Untested Ported Code, throws NotSupportedException")]
        public ReturnCode APCIVCEGetFirstLogData(byte uchMID, ref ComProps pComStruct, uint ulArraySize, ref VceLogXStruct pLogDataInfo, out byte[] puchLogData)
        {
            return VceLogHandler.VceGetFirstLogData(uchMID, ref pComStruct, ulArraySize, ref pLogDataInfo, out puchLogData);
        }

        // Untested Ported Code
        // This function gets the next found log data for a MID that supports VCE C6D logging.
        // One of the APCIVCEGetXLogData functions must have been called successfully before
        // first call to this function. The MID is reused from the last call to a APCIVCEGetXLogData function.
        // If return error code is RUN_NO_ERROR, there is log data available.
        // The total number of available logs is available in struct VceLogXStruct.ulTotalCount.
        // The actual retrieved log data must not exceed parameter ulArraySize.
        // The actual log data  retrieved is available in struct VceLogXStruct.ulRetrievedCount and
        // the data itself in buffer puchLogData. If the error code RUN_LOG_COMMAND_NO_MORE_LOGS_EXIST 
        // is returned, all log has been retrieved, otherwise RUN_LOG_COMMAND_END is returned.
        [Obsolete("Untested Ported Code, throws NotSupportedException")]
        public ReturnCode APCIVCEGetNextLogData(ref ComProps pComStruct, uint ulArraySize, ref VceLogXStruct pLogDataInfo, out byte[] puchLogData)
        {
            return VceLogHandler.VceGetNextLogData(ref pComStruct, ulArraySize, ref pLogDataInfo, out puchLogData);
        }

        ////////////////////////////////////////////////////////////////////////////////

        public ReturnCode APCISetLogCallbacks(LogMsgCallbackDelegate msgCallback, LogUnexpectedErrorCallbackDelegate unexpectedErrorCallback, LogInternalErrorCallbackDelegate internalErrorCallback)
        {
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }

            // set log callbacks:
            MyPort.SetCallbacks(msgCallback, unexpectedErrorCallback, internalErrorCallback);

            return ReturnCode.RUN_NO_ERROR;
        }

        // open communication with one J1587 channel
        public ReturnCode APCIUseRp1210CommunicationEx(IConnection connection, uint[] password,
            StringBuilder apciDllVersion, StringBuilder rp1210DllVersion, StringBuilder rp1210ApiVersion,
            StringBuilder currentFwVersion, StringBuilder recommendedFwVersion)
        {
            // Extract relevant info from parameters
            string adaptername = null;
            string rp1210dllname = null;
            string hardwareID = null;
            // This default also covers protocols other than SaeJ1587, where no settings are read.
            var desiredDSRHandling = DsrHandling.DsrLostOnCommLost;

            if (connection.Protocol is SaeJ1587)
            {
                var rp1210protocol = connection.Adapter as Rp1210Adapter;
                adaptername = Rp1210ConnectionString.GetRp1210Name(connection.Protocol);

                var j1587Settings = connection.Settings.CommunicationSettings as SaeJ1587Settings;
                if (j1587Settings != null)
                {
                    desiredDSRHandling = j1587Settings.DsrHandlingInApci;
                }
                else
                {
                    desiredDSRHandling = DsrHandling.DsrLostOnCommLost;
                }

                var rp1210Settings = connection.Settings.AdapterSettings;
                // Only these two adapter settings types supply a hardware id and DLL name. For any
                // others both stay null, no suffix is added, and the generic RP1210 port is
                // opened.
                if (rp1210Settings is Rp1210BAdapterSettings || rp1210Settings is GenericRP1210AAdapterSettings)
                {
                    var connectionString = rp1210protocol.GetConnectionString(j1587Settings, rp1210Settings);
                    // The hardware id is the text before the first ':' of the connection string. A
                    // string with no ':' is used whole.
                    hardwareID = connectionString.Split(':').First();
                    rp1210dllname = Path.ChangeExtension(rp1210protocol.Rp1210Name, "dll");
                }
            }

            // DSR handling is applied before the blocked and password checks, so even a refused
            // open changes it.
            Communication.DSRHandler.Instance.SetDsrHandling((int)desiredDSRHandling);

            var ratStatus = ReturnCode.RUN_NO_ERROR;
            var port = new StringBuilder();

            // This check comes before SetPassword, so a blocked process never submits another
            // password.
            if (bBlocked)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            // Store the password used for all calls in the future.
            bool wasOpened = MyPort != null;
            var tempStatus = Authorization.SetPassword(password, wasOpened);
            if (tempStatus != ReturnCode.RUN_NO_ERROR)
            {
                // Blocking happens before ENABLE_OPEN_COMMUNICATION is checked, so a rejected
                // password always blocks, whatever the authorization flags say.
                bBlocked = true;
                return tempStatus;
            }

            if (!Authorization.ENABLE_OPEN_COMMUNICATION)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            // read version information for different targets
            apciDllVersion.Append(APCIVERSION);

            // An open call on a live link returns success without reopening. The adapter version
            // buffers are then left unfilled, and the DSR handling set above still takes effect.
            if (MyPort != null)
            {
                // if already connected then exit with success
                return ReturnCode.RUN_NO_ERROR;
            }

            // convert J1587/J1708 to port names
            port.Append("J1708");

            if ((adaptername != null) && string.IsNullOrEmpty(adaptername) && (string.Compare(port.ToString(), adaptername) != 0))
            {
                // if adaptername can be performed i.e. differs from J1708, and no port was specified then error
                return ReturnCode.RUN_ILLEGAL_PORTNAME;
            }

            // The port name becomes "J1708" or "J1708:<hardware id>".
            if (hardwareID != null)
            {
                // concatenate physical port information (e.g. COM2) with hardware type and interrupt level
                port.Append(':');
                port.Append(hardwareID);
            }

            // Obs q&d hack:
            string fullDllName = Path.GetFileNameWithoutExtension(rp1210dllname) ?? string.Empty;

            if (fullDllName == "v3puwa32")
            {
                // open connection to Torronix tachograph via PC-USB ver. 2.0
                MyPort = new Communication.Port88890020(connection, rp1210DllVersion, rp1210ApiVersion,
                                                currentFwVersion, recommendedFwVersion, out ratStatus);
            }
            else
            if ((string.Compare(fullDllName, 0, "vcomII32", 0, 8, StringComparison.OrdinalIgnoreCase) == 0) ||
                (fullDllName.Equals("VSQ", StringComparison.OrdinalIgnoreCase)) ||
                (fullDllName.Equals("NRp1210SimQueue", StringComparison.OrdinalIgnoreCase)))
            {
                // open Vocom I or II with spesific parameters
                MyPort = new Communication.PortVocomII(connection, rp1210DllVersion, rp1210ApiVersion,
                                                    currentFwVersion, recommendedFwVersion, out ratStatus);
            }
            else
            {
                // open RP1210 WIN32 prescribed method
                MyPort = new Communication.PortRP1210(connection, out ratStatus);
            }

            // Any nonzero status means the constructor failed. The half-built port is dropped so
            // MyPort stays null and a later open can retry.
            if (Convert.ToBoolean(ratStatus))
            {
                MyPort = null;
                return ratStatus;
            }

            // The login is created only after the port opened successfully, because it is bound to
            // that port.
            MyLogin = new Login(MyPort, tea2EncryptedLoginCalculator);

            // Get the RAT cache from the ECU and save it locally.
            if (!ParameterHandler.InitCache())
            {
                // Cache init failed
                MyLogin = null;
                MyPort.Close();
                MyPort = null;
                log.Error("M2010 C0002");
                return ReturnCode.RAT_SEE_ERROR_LOG;
            }

            // Update DSR info
            ComStatus comStatus = new ComStatus();
            Communication.DSRHandler.Instance.GetCommunicationStatus(connection, 0, ref comStatus);

            return ReturnCode.RUN_NO_ERROR;
        }

        ////////////////////////////////////////////////////////////////////////////////

        // ---------  Functions below are from FIP library -------------------------

        // Get fingerprint data and blocking time
        public ReturnCode APCIGetFingerprintDateAndBlockingtime(byte mid, byte uchType, byte uchId,
                                                                ref ComProps pComStruct, out Fingerprint pFingerPrint,
                                                                out byte puchBlockingTime, out byte puchResponseCode)
        {
            return FingerPrintHandler.APCIGetFingerprintDateAndBlockingtime(mid, uchType, uchId,
                ref pComStruct, out pFingerPrint, out puchBlockingTime, out puchResponseCode, MyPort);
        }

        // Reset trip data
        [Obsolete("Not supported in ApciPorted yet,Untested ported code!")]
        public ReturnCode APCIResetTripData(byte mid, ref ComProps comProps, byte type, byte number)
        {
            throw new NotSupportedException("Not supported in ApciPorted yet,Untested ported code!");
        }

        // Reset SAS data
        public ReturnCode APCIResetSASData(byte mid, ref ComProps comProps, byte type, byte number)
        {
            // Two filters, one for the NACK reply and one for the access-denied reply, matching
            // the count of 2 passed to SendReceive.
            MailboxFilter[] mailboxFilters = new MailboxFilter[2];
            J1587ReceiveMessage? mailboxMessage = null;
            ReturnCode ratTeaStatus;
            if (MyPort == null)
            {
                return ReturnCode.RUN_NO_COM_HANDLE;
            }

            if (!Authorization.ENABLE_RESET_SAS_DATA)
            {
                return ReturnCode.RUN_NOT_SUPPORTED;
            }

            int noOfRetries;
            ComProps tempComProps = comProps;
            mailboxFilters[0] = new MailboxFilter(mid, Defines.BID_ACTECU, Defines.PCMD_TESTER, Tea2.Pcmd.NACK.ToByte(), 9999);
            mailboxFilters[1] = new MailboxFilter(mid, Defines.BID_ACTECU, Defines.PCMD_TESTER, Tea2.Pcmd.ACCESSDENIEDEPL.ToByte(), 9999);

            // The type and number bytes are placed after the command byte 0x65, and 0x03 counts
            // the three bytes that follow it.
            J1587SendMessage messageToSend = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, mid, 0x03, 0x65, type, number }, 1);

            ratTeaStatus = ReturnCode.RUN_RESPONSE_TIMEOUT;
            noOfRetries = tempComProps.numberOfRetries;
            var filters = mailboxFilters.Select(f => f.filter).ToArray();
            // This loop tests noOfRetries >= 0 and the count is not raised first, so
            // numberOfRetries = 2 also gives 3 sends, the same total as the broadcast commands.
            // When changing either form, keep the attempt count in step.
            while ((ratTeaStatus == ReturnCode.RUN_RESPONSE_TIMEOUT || ratTeaStatus == ReturnCode.RUN_MESSAGE_TIMEOUT) && (noOfRetries >= 0))
            {
                ratTeaStatus = MyPort.SendReceive(
                    messageToSend, tempComProps.sendTimeout,
                    filters, 2,
                    tempComProps.receiveTimeout, out mailboxMessage);
                noOfRetries--;
            }
            if (ratTeaStatus != ReturnCode.RUN_NO_ERROR)
            {
                return ratTeaStatus;
            }

            // Check received message
            return InterpretPcmdResponse(mailboxMessage, "M2063 C0001");
        }
        ////////////////////////////////////////////////////////////////////////////////

        // send and receive a message
        public ReturnCode APCISendReceive(MailboxFilter.Filter[] pFilter, byte uchNumberOfFilters,
            byte[] puchInData, byte uchInDataLength, byte uchPriority, ref ComProps comProps,
            byte[] puchOutData, ref byte puchOutDataLength)
        {
            // There is no null-port check here, so calling this before an open throws instead of
            // returning RUN_NO_COM_HANDLE.
            return MyPort.SendReceive(pFilter, uchNumberOfFilters, puchInData, uchInDataLength, uchPriority, comProps, ref puchOutData, ref puchOutDataLength);
        }

        private ReturnCode InterpretPcmdResponse(J1587ReceiveMessage? mailboxMessage, string errorTag)
        {
            // check received message
            if ((mailboxMessage == null) || (mailboxMessage.Length != 5))
            {
                return ReturnCode.RUN_RESPONSE_WRONG_LENGTH;
            }

            // check if ok and log any negative reply
            if (mailboxMessage.Message[PCMDResponseIndex] == Tea2.Pcmd.NACK.ToByte())
            {
                return ReturnCode.RUN_NO_ERROR;
            }
            else if (mailboxMessage.Message[PCMDResponseIndex] == Tea2.Pcmd.ACCESSDENIEDEPL.ToByte())
            {
                return ReturnCode.RUN_ACCESS_DENIED_EPL;
            }
            else
            {
                log.Error("{0}:{1}", errorTag, mailboxMessage.Message[PCMDResponseIndex]);
                return ReturnCode.RAT_SEE_ERROR_LOG;
            }
        }

        /// <summary>
        /// Only the data and priority are used. The message is sent once, and length, repeat count,
        /// period and ComProps are not applied.
        /// </summary>
        public ReturnCode APCISendMessage(byte[] puchInData, byte uchInDataLength, byte uchPriority, uint ulTimesToSend, uint ulTransmissionUpdatePeriod, ref ComProps comProps)
        {
            J1587SendMessage msgToSend = new J1587SendMessage(puchInData, uchPriority);
            return MyPort.SendMessage(msgToSend);
        }

        public ReturnCode APCICreateMailbox(uint maxNoOfMessages, byte rawMailbox, out byte mailbox)
        {
            // Use a semaphore with a large enough max count
            // to make sure it does not blow away when more than max count messages are queued.
            SemaphoreSlim semaphore = new SemaphoreSlim(0, 3000);
            return APCICreateMailbox(semaphore, maxNoOfMessages, rawMailbox, out mailbox);
        }

        /// <summary>
        /// The caller owns the semaphore and chooses its maximum count. The port is expected to
        /// release it as messages arrive.
        /// </summary>
        public ReturnCode APCICreateMailbox(SemaphoreSlim semaphore, uint maxNoOfMessages, byte rawMailbox, out byte mailbox)
        {
            return MyPort.MailboxCreate(semaphore, maxNoOfMessages, rawMailbox, out mailbox);
        }

        public ReturnCode APCIDeleteMailbox(byte mailbox)
        {
            return MyPort.MailBoxDelete(mailbox);
        }

        public ReturnCode APCIAddMailboxFilter(byte uchMailbox, ref MailboxFilter.Filter pFilter)
        {
            return MyPort.MailBoxAddFilter(uchMailbox, ref pFilter);
        }

        public ReturnCode APCIClearMailboxFilters(byte mailbox)
        {
            return MyPort.MailBoxClearFilters(mailbox);
        }

        /// <summary>
        /// The out values are zeroed first, so on any failure the caller gets length 0, time 0 and
        /// csOk 0.
        /// </summary>
        public ReturnCode APCIGetNextMessage(byte mailbox, byte[] message, out byte length, out uint time, out byte csOk)
        {
            length = 0;
            csOk = 0;
            time = 0;

            ReturnCode ratTeaStatus;
            J1587ReceiveMessage receiveMessage;
            ratTeaStatus = MyPort.MailboxGetNextMessage(mailbox, out receiveMessage);
            if (ratTeaStatus == ReturnCode.RUN_NO_ERROR)
            {
                length = receiveMessage.Length;
                time = receiveMessage.TimeStamp;
                csOk = receiveMessage.CsOk;
                // The message buffer must hold at least Length bytes, otherwise Array.Copy throws.
                Array.Copy(receiveMessage.Message, message, receiveMessage.Length);
                return ratTeaStatus;
            }
            return ratTeaStatus;
        }

        public ReturnCode APCISetMailboxCount(byte mailbox, uint count)
        {
            return MyPort.MailboxSetCount(mailbox, count);
        }

        public ReturnCode APCIGetNextMid(out MidInfo midInfo)
        {
            // This continues the MID sequence started by APCIGetFirstMidExcl on the same port.
            return MidHandler.GetNextMid(MyPort, out midInfo);
        }

        // Untested Ported Code
        // check status of inputs to an ECU
        public ReturnCode APCITestGetStatusInput(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, in byte[] puchInData, byte uchInDataLength, ref byte puchResponseCode, out byte[] puchOutData, ref byte puchOutDataLength)
        {
            return TestHandler.GetStatusInput(MyPort, MyLogin, uchMID, ref pComStruct, pTestInfo,
                pInFingerPrintStruct, puchInData, uchInDataLength, out puchResponseCode,
                out puchOutData, out puchOutDataLength);
        }

        /// <summary>
        /// The interface method takes the StringBuilder as in. The public method is forwarded to
        /// directly.
        /// </summary>
        ReturnCode IApci.APCIWriteStringParameter(ParameterStruct param, ref ComProps comStruct, in StringBuilder sValue, ref Fingerprint newFingerPrint, out Fingerprint oldFingerPrint)
            => APCIWriteStringParameter(param, ref comStruct, sValue, ref newFingerPrint, out oldFingerPrint);

        /// <summary>
        /// Forwards the explicit interface form to the public method.
        /// </summary>
        ReturnCode IApci.APCITestExecuteTest(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, in byte[] puchInData, byte uchInDataLength, ref byte puchResponseCode, out byte[] puchOutData, ref byte puchOutDataLength)
            => APCITestExecuteTest(uchMID, ref pComStruct, pTestInfo, ref pInFingerPrintStruct, puchInData, uchInDataLength, ref puchResponseCode, out puchOutData, ref puchOutDataLength);

        /// <summary>
        /// This explicit implementation routes to the overload taking an in array.
        /// </summary>
        ReturnCode IApci.APCITestGetStatusInput(byte uchMID, ref ComProps pComStruct, TestInfo pTestInfo, ref Fingerprint pInFingerPrintStruct, in byte[] puchInData, byte uchInDataLength, ref byte puchResponseCode, out byte[] puchOutData, ref byte puchOutDataLength)
            => APCITestGetStatusInput(uchMID, ref pComStruct, pTestInfo, ref pInFingerPrintStruct, in puchInData, uchInDataLength, ref puchResponseCode, out puchOutData, ref puchOutDataLength);
    }
}
