/*
 * Wraps an IApci implementation so that each of its return codes becomes either a result or a
 * logged exception. Every public call runs under one static, re-entrant lock, so calls from all
 * instances reach the implementation one at a time, and the NoDSR reason lookup can nest inside
 * them. UseRp1210Communication opens the link and then registers the LogDispatcher callbacks,
 * closing the link again if registration fails. Multi-item reads use a first/next pattern: the
 * first call reports a count, and later calls fill the rest of the array. J1587 traffic arriving
 * through the callbacks is formatted by SaeJ1708Message for its own log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.NetworkInformation;
using System.Resources;
using System.Text;
using System.Threading;
using Torronix.ApciPlus;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using static Torronix.ApciPlus.Communication.J1587.Common.MailboxFilter;
using Fingerprint = Torronix.ApciPlus.Tea2.Fingerprint;

namespace Torronix.ApciPlus.ApciWrapper {
    /// <summary>
    /// Every public method has the same shape. It enters the lock, calls the matching APCI
    /// function, and maps Ok to a normal result. Some methods also accept InProgress, NoMoreData or
    /// DSRHasBeenDown. Any other code is thrown as an exception tagged with the failing
    /// Apci.Function, so the caller can tell which step failed.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Class will be instantiated during dependency injection setup, configured at static initialization in the plugin used")]
    internal class ApciService : IApciService {

        /// <summary>
        /// Shared by all instances and also used by LogDispatcher. log.Error returns the exception
        /// it is given, which lets each failure path log and throw in a single expression.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ApciService)));

        /// <summary>
        /// Static, so one lock serializes calls from every ApciService instance.
        /// System.Threading.Lock lets the owning thread enter again. GetReasonForNoDsr and
        /// CloseCommunication rely on this when they run inside another locked method; with a
        /// non-recursive lock those nested calls would deadlock.
        /// </summary>
        private static readonly Lock lockObject = new Lock();

        private const int BitsPerByte = 8;
        
        /// <summary>
        /// Value of the bFormat or BFormat field that marks a table result. Numeric reads then
        /// treat slot 0 of the buffer as the entry count and the following slots as the entries.
        /// </summary>
        private const int bFormatTable = 2;

        /// <summary>
        /// Length of the double buffer handed to numeric PID, PPID and monitored reads. For a table
        /// result the count takes slot 0, leaving 259 slots for entries; a reported count above 259
        /// would make Array.Copy throw ArgumentException.
        /// </summary>
        private const int MinNumericReadPidAndPpidSize = 260;

        /// <summary>
        /// Initial StringBuilder capacity for string PID, PPID and parameter reads, and for the
        /// NoDSR reason text.
        /// </summary>
        private const int MinStringReadPidAndPpidSize = 256;

        /// <summary>
        /// Created with the service and held in a readonly field, so the three delegates it hands
        /// to the implementation stay reachable for as long as this service is.
        /// </summary>
        private readonly LogDispatcher logDispatcher = new LogDispatcher();

        /// <summary>
        /// Stores the implementation without a null check; a null argument only surfaces as a
        /// NullReferenceException on the first call that uses it.
        /// </summary>
        public ApciService(IApci apci)
        {
            ApciImplementation = apci;
        }

        /// <summary>
        /// Opens communication over the given connection, then registers the log callbacks. The
        /// identification strings that the implementation writes into the five builders are not
        /// returned to the caller. Only a missing entry point is caught: it is logged as a warning,
        /// and the return-code check below then runs on the initial value. Any other exception from
        /// the call propagates, and the using scope still releases the lock.
        /// </summary>
        public void UseRp1210Communication(IConnection connection, uint[] password)
        {
            // Checked before taking the lock, so a null password fails at once without waiting for
            // other callers.
            if (password == null)
            {
                throw log.Error(new InvalidOperationException("Password must not be null."));
            }
            
            using (lockObject.EnterScope())
            {
                // These capacities size the buffers the implementation fills; nothing reads the
                // builders afterwards.
                var vehicleInterfaceManufacturerIdentification = new StringBuilder(16);
                var productIdentification = new StringBuilder(17);
                var hardwareVersion = new StringBuilder(17);
                var softwareVersion = new StringBuilder(17);
                var portIdentifier = new StringBuilder(17);
                // Keeps this value only if the call below throws EntryPointNotFoundException.
                Apci.ReturnCode returnCode = Apci.ReturnCode.DummyNotUsed4;
                try
                {
                    returnCode =
                        ApciImplementation.APCIUseRp1210CommunicationEx(connection, password,
                            vehicleInterfaceManufacturerIdentification, productIdentification, hardwareVersion,
                            softwareVersion, portIdentifier);
                }
                catch (EntryPointNotFoundException e)
                {
                    log.Warn(e);
                }

                // Any code other than Ok throws here, before logging is set up, so a failed open
                // never registers callbacks.
                if (returnCode != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(returnCode, Apci.Function.UseRp1210Communication));
                }
                // Runs while the lock is still held, so no other call can reach the implementation
                // between opening the link and registering the callbacks.
                InitLogging();
            }
        }

        /// <summary>
        /// Hands the dispatcher's three delegates to the implementation. A non-Ok result throws
        /// with SetLogCallbacks as the failing function.
        /// </summary>
        private void StartLogging()
        {
            var ret = ApciImplementation.APCISetLogCallbacks(logDispatcher.LogMessage,
                logDispatcher.LogUnexpectedError, logDispatcher.LogInternalError);
            if (ret != Apci.ReturnCode.Ok)
            {
                throw log.Error(new ApciException(ret, Apci.Function.SetLogCallbacks));
            }
        }

        /// <summary>
        /// If StartLogging fails for any reason, the link is closed before the exception is
        /// rethrown, so the caller is not left with open communication and no logging. If
        /// CloseCommunication itself throws, its exception replaces the original one.
        /// </summary>
        protected void InitLogging()
        {
            try
            {
                StartLogging();
            }
            catch
            {
                CloseCommunication();
                // A bare throw keeps the original exception and its stack trace.
                throw;
            }
        }

        /// <inheritdoc/>
        public void CloseCommunication()
        {
            // Takes the lock itself. When reached from InitLogging, the thread already holds the
            // lock and simply enters it again.
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret = ApciImplementation.APCICloseCommunication();
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.CloseCommunication));
                }
            }
        }

        /// <inheritdoc/>
        public Apci.ComStatus GetCommunicationStatus(IConnection connection, byte clear)
        {
            using (lockObject.EnterScope())
            {
                // Starts as a default struct and is filled by reference. The clear flag is passed
                // through unchanged.
                var comStatus = new Apci.ComStatus();
                Apci.ReturnCode ret = ApciImplementation.APCIGetCommunicationStatus(connection, clear, ref comStatus);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.GetCommunicationStatus));
                }
                return comStatus;
            }
        }

        /// <inheritdoc/>
        public Apci.ReasonForNoDsr GetReasonForNoDsr()
        {
            // Most failure paths below call this to enrich a NoDSR error, so it usually runs
            // nested inside their lock.
            using (lockObject.EnterScope())
            {
                var reasonText = new StringBuilder(MinStringReadPidAndPpidSize);
                uint comProvider = 0;
                uint reason = 0;

                // The reason and provider come back through ref arguments, and the text comes back
                // through the builder.
                var ret = ApciImplementation.APCIGetReasonForNoDSR(ref reason, ref comProvider, reasonText);
                if (ret == Apci.ReturnCode.NoMoreData)
                {
                    // Give a generic reason, and a potentially empty reason text
                    reason = 1;
                }
                else if (ret != Apci.ReturnCode.Ok)
                {
                    // Any code other than Ok or NoMoreData throws. Callers that use this method
                    // for enrichment swallow that exception and fall back to a plain
                    // ApciException.
                    throw log.Error(new ApciException(ret, Apci.Function.GetReasonForNoDsr));
                }

                // The raw uint reason is cast to NoDsrReason without a range check, so values
                // outside the enum pass through as unnamed enum values.
                return new Apci.ReasonForNoDsr
                {
                    ComProvider = comProvider,
                    Reason = (Apci.NoDsrReason)reason,
                    ReasonText = reasonText.ToString()
                };
            }
        }

        public void ClearFaultCodes(byte mid, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret = ApciImplementation.APCIClearFaultCodes(mid, ref comProps);

                if (ret != Apci.ReturnCode.Ok)
                {
                    // NoDSR gets one extra step: the reason is queried so the exception can carry
                    // it. The lookup sits in an empty catch so that a failure there never hides
                    // the original code. If the lookup fails, control falls through to the plain
                    // ApciException below. Most methods in this class repeat this pattern.
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ClearFaultCodes, reasonForNoDsr));
                        }
                    }

                    // Reached for every non-Ok code, including NoDSR when no reason could be
                    // obtained.
                    throw log.Error(new ApciException(ret, Apci.Function.ClearFaultCodes));
                }
            }
        }

        
        public void ClearSingleFaultCode(byte mid, Apci.FaultCode faultCode, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // Same flow as ClearFaultCodes, applied to the single fault code given; errors are
                // reported as ClearSingleFaultCode.
                Apci.ReturnCode ret = ApciImplementation.APCIClearSingleFaultCode(mid, faultCode, ref comProps);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ClearSingleFaultCode, reasonForNoDsr));
                        }
                    }
                    throw log.Error(new ApciException(ret, Apci.Function.ClearSingleFaultCode));
                }
            }
        }

        
        public void ClearSingleExtendedFaultCode(byte mid, Apci.FaultCode faultCode, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // Same flow as ClearSingleFaultCode, using the extended variant and its own
                // function code for errors.
                Apci.ReturnCode ret = ApciImplementation.APCIClearSingleExtendedFaultCode(mid, faultCode, ref comProps);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ClearSingleExtendedFaultCode, reasonForNoDsr));
                        }
                    }
                    throw log.Error(new ApciException(ret, Apci.Function.ClearSingleExtendedFaultCode));
                }
            }
        }

        
        /// <summary>
        /// A second variant that returns the parts through out parameters and casts the provider to
        /// CommunicationProvider. Unlike GetReasonForNoDsr, NoMoreData is not special-cased here
        /// and throws like any other non-Ok code. The out parameters are only assigned on success.
        /// </summary>
        public void GetReasonForNoDSR(out uint reason, out Apci.CommunicationProvider comProvider, out string reasonText)
        {
            using (lockObject.EnterScope())
            {
                var reasonStringBuilder = new StringBuilder(MinStringReadPidAndPpidSize);
                uint reasonUInt = 0;
                uint comProviderUInt = 0;

                Apci.ReturnCode ret = ApciImplementation.APCIGetReasonForNoDSR(ref reasonUInt, ref comProviderUInt, reasonStringBuilder);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.GetReasonForNoDsr));
                }

                reason = reasonUInt;
                comProvider = (Apci.CommunicationProvider)comProviderUInt;
                reasonText = reasonStringBuilder.ToString();
            }
        }

        
        public void ResetSASData(byte mid, Apci.ComProps comProvider, byte type, byte number)
        {
            using (lockObject.EnterScope())
            {
                // The comProvider parameter is a ComProps value and is passed by ref; type and
                // number go through unchanged.
                Apci.ReturnCode ret = ApciImplementation.APCIResetSASData(mid, ref comProvider, type, number);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ResetSASData, reasonForNoDsr));
                        }
                    }
                    throw log.Error(new ApciException(ret, Apci.Function.ResetSASData));
                }
            }
        }

        /// <inheritdoc/>
        [Obsolete("Untested ported code, throws NotSupportedException")]
        public void ResetTripData(byte mid, Apci.ComProps comProvider, byte type, byte number)
        {
            using (lockObject.EnterScope())
            {
                // Same flow and NoDSR enrichment as ResetSASData, reporting ResetTripData on
                // failure.
                var ret = ApciImplementation.APCIResetTripData(mid, ref comProvider, type, number);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ResetTripData, reasonForNoDsr));
                        }
                    }
                    throw log.Error(new ApciException(ret, Apci.Function.ResetTripData));
                }
            }
        }

        /// <inheritdoc/>
        public void SetModeForCode(byte mid, byte code, byte mode)
        {
            using (lockObject.EnterScope())
            {
                // There is no NoDSR lookup here: every non-Ok code becomes a plain ApciException.
                var ret = ApciImplementation.APCISetModeForCode(mid, code, mode);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.SetModeForCode));
                }
            }
        }

        /// <inheritdoc/>
        public void ResetAllCodes()
        {
            using (lockObject.EnterScope())
            {
                // Takes no MID and no ComProps; only the return code is checked.
                var ret = ApciImplementation.APCIResetAllCodes();
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.ResetAllCodes));
                }
            }
        }

        /// <inheritdoc/>
        public Apci.MidInfo GetSingleMid(byte mid, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                Apci.MidInfo midInfo;
                
                // midInfo is returned only when the call returns Ok; on any other code the method
                // throws before the out value is used.
                Apci.ReturnCode ret = ApciImplementation.APCIGetSingleMid(mid, ref comProps, out midInfo);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.GetSingleMid, reasonForNoDsr));
                        }
                    }
                    throw log.Error(new ApciException(ret, Apci.Function.GetSingleMid));
                }

                return midInfo;
            }
        }

        /// <inheritdoc/>
        public Apci.MidInfo[] GetAllMids(Apci.ComProps comProps, NodeRequestCustomTimeouts timeouts,
            byte[] midsToExclude)
        {
            using (lockObject.EnterScope())
            {
                // When no timeouts are given, they are derived from the receive timeout. For
                // example, a receiveTimeout of 500 gives NodeDetectionTimeMs 1000 and
                // Pid243Timeout 500. Replacing the parameter only changes the local reference.
                if (timeouts == null)
                {
                    timeouts = new NodeRequestCustomTimeouts()
                    {
                        NodeDetectionTimeMs = comProps.receiveTimeout * 2,
                        Pid243Timeout = comProps.receiveTimeout
                    };
                }

                Apci.ReturnCode ret;

                uint numberOfEntries = 0;
                uint[] entriesToExclude = null;
                // A null or empty exclusion list is passed as a null array with count 0. Otherwise
                // each MID byte is widened to uint; for example, {128, 130} becomes {128u, 130u}
                // with count 2.
                if (midsToExclude != null && midsToExclude.Length > 0)
                {
                    entriesToExclude = midsToExclude.Select(b => (uint)b).ToArray();
                    numberOfEntries = (uint)entriesToExclude.Length;
                }

                Apci.MidInfo midInfo;
                int outputResponsiveMids;

                // The first call returns the first responsive MID and also reports how many MIDs
                // responded in total.
                ret = ApciImplementation.APCIGetFirstMidExcl(ref comProps, (uint)timeouts.NodeDetectionTimeMs,
                    (uint)timeouts.Pid243Timeout, out midInfo, numberOfEntries, entriesToExclude,
                    out outputResponsiveMids);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.GetFirstMid, reasonForNoDsr));
                        }
                    }
                    throw log.Error(new ApciException(ret, Apci.Function.GetFirstMid));
                }

                // The array is sized from the reported count. Zero gives an empty array, and the
                // loop below does not run. For example, a count of 3 stores the first result at
                // index 0 and calls GetNextMid twice, for indexes 1 and 2.
                Apci.MidInfo[] allMids = new Apci.MidInfo[outputResponsiveMids];
                if (outputResponsiveMids > 0)
                {
                    allMids[0] = midInfo;
                }

                for (int i = 1; i < outputResponsiveMids; i++)
                {
                    ret = ApciImplementation.APCIGetNextMid(out midInfo);
                    // A failure while stepping discards the entries gathered so far and throws
                    // without a NoDSR lookup.
                    if (ret != Apci.ReturnCode.Ok)
                    {
                        throw log.Error(new ApciException(ret, Apci.Function.GetNextMid));
                    }

                    allMids[i] = midInfo;
                }

                return allMids;
            }
        }

        /// <inheritdoc/>
        public void ReadVehicleParameters(ParameterStruct parameterStruct, ref Apci.ComProps comProps,
            ref double[] value, ref uint time, ref Apci.Fingerprint fingerPrint)
        {
            using (lockObject.EnterScope())
            {
                // The caller supplies the value array by ref, so it chooses the array and its
                // size; ReadNumericParameter instead sizes the array from the struct. There is no
                // NoDSR lookup, and the error is reported as ReadNumericParameter.
                Apci.ReturnCode ret = ApciImplementation.APCIReadNumericParameter(parameterStruct, ref comProps, ref value, ref time, ref fingerPrint);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.ReadNumericParameter));
                }
            }
        }

        /// <inheritdoc/>
        public Apci.FaultCode[] ReadAllFaults(byte mid, Apci.ComProps comProps, bool wantTimes)
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret;
                var faultCode = new Apci.FaultCode();
                int outputFaultCodeCount;

                // Convert.ToByte turns wantTimes into 1 or 0. The first call returns the first
                // fault and the total fault count.
                ret = ApciImplementation.APCIReadFirstFaultCode(mid, ref comProps, Convert.ToByte(wantTimes), out faultCode, out outputFaultCodeCount);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadFirstFaultCode, reasonForNoDsr));
                        }
                    }
                    throw log.Error(new ApciException(ret, Apci.Function.ReadFirstFaultCode));
                }

                // Same count-then-next scheme as GetAllMids. Zero faults give an empty array, and
                // each further entry comes from ReadNextFaultCode.
                Apci.FaultCode[] faultCodeArray = new Apci.FaultCode[outputFaultCodeCount];
                if (outputFaultCodeCount > 0)
                {
                    faultCodeArray[0] = faultCode;
                }

                for (int i = 1; i < outputFaultCodeCount; i++)
                {
                    Apci.FaultCode currentFaultCode;

                    ret = ApciImplementation.APCIReadNextFaultCode(out currentFaultCode);
                    // Errors while stepping throw a plain ApciException, without the NoDSR lookup.
                    if (ret != Apci.ReturnCode.Ok)
                    {
                        throw log.Error(new ApciException(ret, Apci.Function.ReadNextFaultCode));
                    }

                    faultCodeArray[i] = currentFaultCode;
                }
                return faultCodeArray;
            }
        }

        /// <inheritdoc/>
        public Apci.FaultCode[] ReadAllExtendedFaults(byte mid, Apci.ComProps comProps, bool wantTimes)
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret;
                var faultCode = new Apci.FaultCode();
                int outputFaultCodeCount;

                // Mirrors ReadAllFaults, using the extended first and next functions and their
                // function codes.
                ret = ApciImplementation.APCIReadFirstExtendedFaultCode(mid, ref comProps, Convert.ToByte(wantTimes), out faultCode, out outputFaultCodeCount);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadFirstExtendedFaultCode,
                                reasonForNoDsr));
                        }
                    }
                    throw log.Error(new ApciException(ret, Apci.Function.ReadFirstExtendedFaultCode));
                }

                Apci.FaultCode[] faultCodeArray = new Apci.FaultCode[outputFaultCodeCount];
                if (outputFaultCodeCount > 0)
                {
                    faultCodeArray[0] = faultCode;
                }

                for (int i = 1; i < outputFaultCodeCount; i++)
                {
                    Apci.FaultCode currentFaultCode;

                    ret = ApciImplementation.APCIReadNextExtendedFaultCode(out currentFaultCode);
                    if (ret != Apci.ReturnCode.Ok)
                    {
                        throw log.Error(new ApciException(ret, Apci.Function.ReadNextExtendedFaultCode));
                    }

                    faultCodeArray[i] = currentFaultCode;
                }
                return faultCodeArray;
            }
        }

        /// <inheritdoc/>
        public Apci.State WriteBlockEx(byte[] data, Apci.ComProps comProps, Apci.Fingerprint fingerprint, uint maxBaudrate)
        {
            using (lockObject.EnterScope())
            {
                // data.Length is passed as the size, so a null array throws NullReferenceException
                // before the implementation is called.
                Apci.ReturnCode ret = ApciImplementation.APCIWriteBlockEx(data, data.Length, ref comProps, ref fingerprint, maxBaudrate);
                if (ret == Apci.ReturnCode.Ok)
                {
                    return Apci.State.Done;
                }
                // InProgress is a normal outcome, not an error. Progress can then be polled with
                // CheckWriteBlockProgress or CheckWriteBlockProgressEx.
                if (ret == Apci.ReturnCode.InProgress)
                {
                    return Apci.State.InProgress;
                }
                // For any other code the failure statistics are fetched. If that fetch succeeds,
                // the statistics travel with the exception; otherwise the exception carries only
                // the code. Both paths throw ApciStatusFailureException.
                Apci.StatsFailureStruct currentStats = new Apci.StatsFailureStruct();

                if (ApciImplementation.APCIGetWriteBlockFailureInfo(ref currentStats) == Apci.ReturnCode.Ok)
                {
                    throw log.Error(
                        new ApciStatusFailureException(ret, Apci.Function.WriteBlockEx, currentStats));
                }

                throw log.Error(new ApciStatusFailureException(ret, Apci.Function.WriteBlockEx));
            }
        }

        /// <inheritdoc/>
        [Obsolete("Untested ported code, throws NotSupportedException")]
        public byte[] ClearBlock(byte[] data)
        {
            using (lockObject.EnterScope())
            {
                // On success the method returns the same array instance that was passed in.
                Apci.ReturnCode ret = ApciImplementation.APCIClearBlock(data);
                if (ret == Apci.ReturnCode.Ok)
                {
                    return data;
                }
                throw log.Error(new ApciException(ret, Apci.Function.ClearBlock));
            }
        }

        ///<inheritdoc/>
        public void CreatePatchBlock(byte[] block, int size, StringBuilder mswPartNumber, StringBuilder dst1Partnumber)
        {
            using (lockObject.EnterScope())
            {
                // size is passed as given and is not checked against block.Length. The two
                // part-number builders are passed through unchanged.
                Apci.ReturnCode ret =
                    ApciImplementation.APCICreatePatchBlock(block, size, mswPartNumber, dst1Partnumber);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.CreatePatchBlock));
                }
            }
        }

        ///<inheritdoc/>
        public Apci.Progress CheckWriteBlockProgress()
        {
            using (lockObject.EnterScope())
            {
                Apci.Progress progress = new Apci.Progress();
                // The first out value is discarded; only the progress value and the return code
                // are kept.
                Apci.ReturnCode ret = ApciImplementation.APCICheckWriteBlockProgress(out _,
                    out progress.perThousandWorkDone);
                if (ret == Apci.ReturnCode.Ok)
                {
                    progress.state = Apci.State.Done;
                }
                else if (ret == Apci.ReturnCode.InProgress)
                {
                    progress.state = Apci.State.InProgress;
                }
                else
                {
                    // Unlike CheckWriteBlockProgressEx, any other code throws a plain
                    // ApciException, without failure statistics or a NoDSR lookup.
                    throw log.Error(new ApciException(ret, Apci.Function.CheckWriteBlockProgress));
                }

                return progress;
            }
        }

        ///<inheritdoc/>
        public void ClearPatchBlock()
        {
            using (lockObject.EnterScope())
            {
                // Only the return code is checked; the call takes no arguments.
                Apci.ReturnCode ret = ApciImplementation.APCIClearPatchBlock();
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.ClearPatchBlock));
                }
            }
        }

        ///<inheritdoc/>
        public void PatchNumericParameter(ParameterStruct pParameterStruct, double[] dValue)
        {
            using (lockObject.EnterScope())
            {
                // Patch calls take no MID or ComProps, only the parameter description and the
                // value.
                Apci.ReturnCode ret = ApciImplementation.APCIPatchNumericParameter(pParameterStruct, dValue);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.PatchNumericParameter));
                }
            }
        }

        ///<inheritdoc/>
        public void PatchStringParameter(ParameterStruct pParameterStruct, StringBuilder sValue)
        {
            using (lockObject.EnterScope())
            {
                // The builder is passed as is; unlike WriteStringParameter, it is not null-padded
                // first.
                Apci.ReturnCode ret = ApciImplementation.APCIPatchStringParameter(pParameterStruct, sValue);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.PatchStringParameter));
                }
            }
        }

        ///<inheritdoc/>
        public Apci.State WritePatchBlockEx(Apci.ComProps comProps, Apci.Fingerprint fingerprint, uint maxBaudrate)
        {
            using (lockObject.EnterScope())
            {
                // Same Done and InProgress mapping as WriteBlockEx, but any other code throws a
                // plain ApciException without fetching failure statistics.
                Apci.ReturnCode ret =
                    ApciImplementation.APCIWritePatchBlockEx(ref comProps, ref fingerprint, maxBaudrate);
                if (ret == Apci.ReturnCode.Ok)
                {
                    return Apci.State.Done;
                }

                if (ret == Apci.ReturnCode.InProgress)
                {
                    return Apci.State.InProgress;
                }

                throw log.Error(new ApciException(ret, Apci.Function.WritePatchBlockEx));
            }
        }

        ///<inheritdoc/>
        public Apci.Progress CheckWriteBlockProgressEx(out Apci.ProgressStruct progressStruct)
        {
            using (lockObject.EnterScope())
            {
                Apci.Progress progress = new Apci.Progress();
                // Also fills the caller's progressStruct. Because that out argument is passed
                // straight through, it holds the implementation's value even when this method then
                // throws.
                Apci.ReturnCode ret = ApciImplementation.APCICheckWriteBlockProgressEx(out _,
                    out progress.perThousandWorkDone, out progressStruct);
                if (ret == Apci.ReturnCode.Ok)
                {
                    progress.state = Apci.State.Done;
                }
                else if (ret == Apci.ReturnCode.InProgress)
                {
                    progress.state = Apci.State.InProgress;
                }
                else if (ret == Apci.ReturnCode.NoDSR)
                {
                    Apci.ReasonForNoDsr reasonForNoDsr = null;

                    try
                    {
                        reasonForNoDsr = GetReasonForNoDsr();
                    }
                    catch
                    {
                    }

                    if (reasonForNoDsr != null)
                    {
                        throw log.Error(new ApciNoDsrException(ret, Apci.Function.CheckWriteBlockProgressEx,
                            reasonForNoDsr));
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.CheckWriteBlockProgressEx));
                }
                else
                {
                    // Any remaining failure code follows WriteBlockEx: fetch the statistics, then
                    // throw ApciStatusFailureException with or without them.
                    Apci.StatsFailureStruct currentStats = new Apci.StatsFailureStruct();

                    if (ApciImplementation.APCIGetWriteBlockFailureInfo(ref currentStats) == Apci.ReturnCode.Ok)
                    {
                        throw log.Error(new ApciStatusFailureException(ret, Apci.Function.CheckWriteBlockProgressEx,
                            currentStats));
                    }

                    throw log.Error(new ApciStatusFailureException(ret, Apci.Function.CheckWriteBlockProgressEx));
                }

                return progress;
            }
        }

        public void WriteNumericParameter(ParameterStruct param, ref Apci.ComProps comProps, double[] value,
            ref Apci.Fingerprint newFingerprint, out Apci.Fingerprint oldFingerPrint)
        {
            using (lockObject.EnterScope())
            {
                // comProps and newFingerprint are ref parameters of this method as well, so
                // updates the implementation makes to them reach the caller. oldFingerPrint comes
                // back through out.
                Apci.ReturnCode ret = ApciImplementation.APCIWriteNumericParameter(param, ref comProps, ref value,
                    ref newFingerprint, out oldFingerPrint);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.WriteNumericParameter,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.WriteNumericParameter));
                }
            }
        }

        public void WriteStringParameter(ParameterStruct param, ref Apci.ComProps comProps, StringBuilder sValue,
            ref Apci.Fingerprint newFingerprint, out Apci.Fingerprint oldFingerPrint)
        {
            using (lockObject.EnterScope())
            {
                // NullPadder prepares the text for this parameter. The padded builder, not sValue,
                // is what reaches the implementation.
                StringBuilder paddedStringParameterToWrite = NullPadder.PadWithNull(param, sValue);
                var ret = ApciImplementation.APCIWriteStringParameter(param, ref comProps,
                    paddedStringParameterToWrite, ref newFingerprint, out oldFingerPrint);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.WriteStringParameter,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.WriteStringParameter));
                }
            }
        }

        public double[] ReadNumericParameter(ParameterStruct pstruct, Apci.ComProps comProps, ref uint time,
            ref Apci.Fingerprint fingerPrint)
        {
            using (lockObject.EnterScope())
            {
                // The buffer length is the product of the two axis counts; for example, 4 by 3
                // gives 12 values. A zero count on either axis gives an empty array.
                var value = new double[pstruct.sXAxisNumberOfData * pstruct.sYAxisNumberOfData];
                Apci.ReturnCode ret = ApciImplementation.APCIReadNumericParameter(pstruct, ref comProps, ref value,
                    ref time, ref fingerPrint);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadNumericParameter,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ReadNumericParameter));
                }

                return value;
            }
        }

        public string ReadStringParameter(ParameterStruct pstruct, Apci.ComProps props, ref uint time,
            ref Apci.Fingerprint fingerprint)
        {
            using (lockObject.EnterScope())
            {
                // The builder starts at MinStringReadPidAndPpidSize capacity. time and fingerprint
                // are ref and reach the caller.
                var readStringParameter = new StringBuilder(MinStringReadPidAndPpidSize);
                Apci.ReturnCode ret = ApciImplementation.APCIReadStringParameter(pstruct, ref props, readStringParameter,
                    ref time, ref fingerprint);

                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadStringParameter,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ReadStringParameter));
                }

                return readStringParameter.ToString();
            }
        }

        /// <summary>
        /// Read-only after construction. Derived classes can reach the implementation, but
        /// lockObject is private, so their direct calls do not pass through the serialization used
        /// here.
        /// </summary>
        protected IApci ApciImplementation { get; }

        public double[] ReadNumericPid(byte mid, PIDStruct param, Apci.ComProps comProps, byte accessMethod)
        {
            using (lockObject.EnterScope())
            {
                // Sized for the largest table result. Only the part described by the format is
                // returned.
                var result = new double[MinNumericReadPidAndPpidSize];

                Apci.ReturnCode ret = ApciImplementation.APCIReadNumericPID(mid, param, ref comProps, accessMethod, result);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadNumericPid, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ReadNumericPid));
                }

                double[] realResults;

                // Table format: slot 0 holds the entry count and the entries follow. For example,
                // a buffer starting {3, 10.5, 11, 12, ...} yields {10.5, 11, 12}. The count is
                // cast to int, so any fraction is dropped. Any other format yields a one-element
                // array holding slot 0.
                if (param.bFormat == bFormatTable)
                {
                    realResults = new double[(int)result[0]];
                    Array.Copy(result, 1, realResults, 0, (int)result[0]);
                }
                else
                {
                    realResults = new[] { result[0] };
                }

                return realResults;
            }
        }

        public string ReadStringPid(byte mid, PIDStruct param, Apci.ComProps comProps, byte accessMethod)
        {
            using (lockObject.EnterScope())
            {
                var stringValue = new StringBuilder(MinStringReadPidAndPpidSize);

                byte status = 0; //pActiveCounter

                // The status out value goes into a local and is dropped; only the text is
                // returned.
                Apci.ReturnCode ret = ApciImplementation.APCIReadStringPID(mid, param, ref comProps, accessMethod, stringValue, out status);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadStringPid, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ReadStringPid));
                }

                return stringValue.ToString();
            }
        }

        public double[] ReadNumericPpid(byte mid, PPIDStruct param, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // Same buffer size and unpacking as ReadNumericPid.
                var result = new double[MinNumericReadPidAndPpidSize];

                Apci.ReturnCode ret = ApciImplementation.APCIReadNumericPPID(mid, param, ref comProps, result);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadNumericPpid,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ReadNumericPpid));
                }

                double[] realResult;

                // The format comes from BFormat on the PPID struct; the unpacking rule is the same
                // as for PIDs.
                if (param.BFormat == bFormatTable)
                {
                    realResult = new double[(int)result[0]];
                    Array.Copy(result, 1, realResult, 0, (int)result[0]);
                }
                else
                {
                    realResult = new[] { result[0] };
                }

                return realResult;
            }
        }

        public string ReadStringPpid(byte mid, PPIDStruct param, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                var value = new StringBuilder(MinStringReadPidAndPpidSize);
                byte status = 0; //pActiveCounter

                // As with ReadStringPid, the status byte is read and discarded.
                Apci.ReturnCode ret = ApciImplementation.APCIReadStringPPID(mid, param, ref comProps, value, out status);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadStringPpid, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ReadStringPpid));
                }

                return value.ToString();
            }
        }

        public Apci.ResponseCode GetFingerprintDateAndBlockingtime(byte mid, byte type, byte id, Apci.ComProps comProps,
            out Fingerprint fingerprint, out byte blockingTime)
        {
            using (lockObject.EnterScope())
            {
                Apci.Fingerprint fingerprintOldApci;
                byte responseCode;

                // The implementation returns the older Apci.Fingerprint plus a raw response byte;
                // both are converted below.
                Apci.ReturnCode ret = ApciImplementation.APCIGetFingerprintDateAndBlockingtime(mid, type, id, ref comProps, out fingerprintOldApci,
                    out blockingTime, out responseCode);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.GetFingerprintDateAndBlockingtime,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.GetFingerprintDateAndBlockingtime));
                }

                // The out fingerprint stays null unless the ECU response is Ok and the raw
                // fingerprint passes IsVaidApciFingerprint.
                fingerprint = null;
                if (responseCode == (byte)Apci.ResponseCode.Ok &&
                    Fingerprint.IsVaidApciFingerprint(fingerprintOldApci))
                {
                    // Only Msw and Csw fingerprints carry the id; every other type is built from
                    // the type alone.
                    if (type == (byte)FingerprintType.Msw || type == (byte)FingerprintType.Csw)
                    {
                        fingerprint = new Fingerprint(fingerprintOldApci, (FingerprintType)type, id);
                    }
                    else
                    {
                        fingerprint = new Fingerprint(fingerprintOldApci, (FingerprintType)type);
                    }
                }

                // A non-Ok response code is returned rather than thrown, so callers must check it.
                // blockingTime holds whatever the implementation wrote.
                return (Apci.ResponseCode)responseCode;
            }
        }

        public void StartMonitoringEx(byte mid, short noOfPids, short[] psPidArray, short noOfPpids,
            short[] psPpidArray)
        {
            using (lockObject.EnterScope())
            {
                // The counts and arrays are passed separately, and the counts are not compared
                // with the array lengths.
                Apci.ReturnCode ret = ApciImplementation.APCIStartMonitoringEx(mid, noOfPids, psPidArray, noOfPpids,
                    psPpidArray);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.StartMonitoingEx));
                }
            }
        }

        public void StopMonitoring(byte mid)
        {
            using (lockObject.EnterScope())
            {
                // Only the return code is checked; the MID selects which monitoring set to stop.
                Apci.ReturnCode ret = ApciImplementation.APCIStopMonitoring(mid);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.StopMonitoring));
                }
            }
        }

        public double[] CheckMonitoredNumericPid(byte mid, PIDStruct param, out long p1Time)
        {
            using (lockObject.EnterScope())
            {
                var value = new double[MinNumericReadPidAndPpidSize];
                // p1Time comes back as out, and the value buffer is passed by ref and unpacked
                // below.
                Apci.ReturnCode ret = ApciImplementation.APCICheckMonitoredNumericPID(mid, param, out p1Time, ref value);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.CheckMonitoredNumericPid));
                }

                double[] currentValue;

                // Same table unpacking as ReadNumericPid: slot 0 is the count when bFormat equals
                // bFormatTable.
                if (param.bFormat == bFormatTable)
                {
                    currentValue = new double[(int)value[0]];
                    Array.Copy(value, 1, currentValue, 0, (int)value[0]);
                }
                else
                {
                    currentValue = new[] { value[0] };
                }

                return currentValue;
            }
        }

        public double[] CheckMonitoredNumericPpid(byte mid, PPIDStruct param, out long p1Time)
        {
            using (lockObject.EnterScope())
            {
                var result = new double[MinNumericReadPidAndPpidSize];
                // Same call shape as CheckMonitoredNumericPid for a PPID, with the format read
                // from BFormat.
                Apci.ReturnCode ret = ApciImplementation.APCICheckMonitoredNumericPPID(mid, param, out p1Time, ref result);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.CheckMonitoredNumericPpid));
                }

                double[] realResult;

                if (param.BFormat == bFormatTable)
                {
                    realResult = new double[(int)result[0]];
                    Array.Copy(result, 1, realResult, 0, (int)result[0]);
                }
                else
                {
                    realResult = new[] { result[0] };
                }

                return realResult;
            }
        }

        public string CheckMonitoredStringPid(byte mid, PIDStruct param, out long p1Time)
        {
            using (lockObject.EnterScope())
            {
                var value = new StringBuilder(MinStringReadPidAndPpidSize);

                byte verifyCounter = 0;

                // verifyCounter is received into a local but not returned; only the text and
                // p1Time reach the caller.
                Apci.ReturnCode ret = ApciImplementation.APCICheckMonitoredStringPID(mid, param, out p1Time, value, out verifyCounter);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.CheckMonitoredStringPid));
                }

                return value.ToString();
            }
        }

        public string CheckMonitoredStringPpid(byte mid, PPIDStruct param, out long p1Time)
        {
            using (lockObject.EnterScope())
            {
                var value = new StringBuilder(MinStringReadPidAndPpidSize);

                byte verifyCounter = 0;

                // Same as CheckMonitoredStringPid for a PPID; verifyCounter is again dropped.
                Apci.ReturnCode ret = ApciImplementation.APCICheckMonitoredStringPPID(mid, param, out p1Time, value, out verifyCounter);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.CheckMonitoredStringPpid));
                }

                return value.ToString();
            }
        }

        public void SendRequestForPid(byte mid, short pid, ref Apci.ComProps props)
        {
            using (lockObject.EnterScope())
            {
                // Sends the request only and returns no value. props is a ref parameter, so
                // updates reach the caller.
                var ret = ApciImplementation.APCISendRequestForPID(mid, pid, ref props);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.SendRequestForPid, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.SendRequestForPid));
                }
            }
        }

        public void SendRequestForPpid(byte mid, short pid, ref Apci.ComProps props)
        {
            using (lockObject.EnterScope())
            {
                // Same flow as SendRequestForPid, using the PPID request function and its function
                // code.
                var ret = ApciImplementation.APCISendRequestForPPID(mid, pid, ref props);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.SendRequestForPpid, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.SendRequestForPpid));
                }
            }
        }

        public string[] ReadSubAssemblyPartNumber(byte mid, byte type, Apci.ComProps props)
        {
            using (lockObject.EnterScope())
            {
                byte totalNoOfSubAssemblies = 0;
                // Index 0 asks for the total, which is written into totalNoOfSubAssemblies. Text
                // written into this first builder is not used.
                var subAssemStr = new StringBuilder(9);

                var ret = ApciImplementation.APCIReadSubAssemblyPartNumber(mid, type, 0, ref props,
                    ref totalNoOfSubAssemblies, subAssemStr);

                // WrongAnswerFromEcu2 and ReceiveTimeout mean no sub-assemblies and give an empty
                // array, before any NoDSR handling.
                if (ret == Apci.ReturnCode.WrongAnswerFromEcu2 || ret == Apci.ReturnCode.ReceiveTimeout)
                {
                    return Array.Empty<string>();
                }

                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadSubAssemblyPartNumber, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ReadSubAssemblyPartNumber));
                }

                // A byte cannot be negative, so this returns an empty array only for zero.
                if (totalNoOfSubAssemblies <= 0)
                {
                    return Array.Empty<string>();
                }

                var subAssemblyPartNumbers = new string[totalNoOfSubAssemblies];

                // Entries are fetched with indexes 1 to total and stored at 0 to total minus 1.
                // For example, a total of 2 makes calls with indexes 1 and 2.
                for (int i = 0; i < totalNoOfSubAssemblies; i++)
                {
                    // A fresh builder for each call keeps text from an earlier entry out of the
                    // next one.
                    subAssemStr = new StringBuilder(9);
                    ret = ApciImplementation.APCIReadSubAssemblyPartNumber(mid, type, (byte)(i + 1), ref props,
                        ref totalNoOfSubAssemblies, subAssemStr);

                    if (ret != Apci.ReturnCode.Ok || ret == Apci.ReturnCode.NoDSR)
                    {
                        if (ret == Apci.ReturnCode.NoDSR)
                        {
                            Apci.ReasonForNoDsr reasonForNoDsr = null;

                            try
                            {
                                reasonForNoDsr = GetReasonForNoDsr();
                            }
                            catch
                            {
                            }

                            if (reasonForNoDsr != null)
                            {
                                throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadSubAssemblyPartNumber,
                                    reasonForNoDsr));
                            }
                        }

                        throw log.Error(new ApciException(ret, Apci.Function.ReadSubAssemblyPartNumber));
                    }

                    subAssemblyPartNumbers[i] = subAssemStr.ToString();
                }

                return subAssemblyPartNumbers;
            }
        }

        public string[] ReadSubCSWPartNumber(byte mid, byte cswNumber, Apci.ComProps props)
        {
            using (lockObject.EnterScope())
            {
                byte totalNumberOfCSW = 0;
                var subCswStr = new StringBuilder(9);

                // Unlike ReadSubAssemblyPartNumber, the first call already uses index 1, and
                // timeouts are not treated specially.
                Apci.ReturnCode ret =
                    ApciImplementation.APCIReadSubCSWPartNumber(mid, cswNumber, 1, ref props, ref totalNumberOfCSW, subCswStr);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadSubCswPartNumber, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ReadSubCswPartNumber));
                }

                if (totalNumberOfCSW <= 0)
                {
                    return Array.Empty<string>();
                }

                var subCswPartNumbers = new string[totalNumberOfCSW];

                // The first call's text becomes element 0, so the loop starts at index 2. A total
                // of 3 makes calls with indexes 1, 2 and 3.
                subCswPartNumbers[0] = subCswStr.ToString();
                for (int i = 1; i < totalNumberOfCSW; i++)
                {
                    subCswStr = new StringBuilder(9);
                    ret = ApciImplementation.APCIReadSubCSWPartNumber(mid, cswNumber, (byte)(i + 1), ref props, ref totalNumberOfCSW, subCswStr);
                    if (ret != Apci.ReturnCode.Ok)
                    {
                        if (ret == Apci.ReturnCode.NoDSR)
                        {
                            Apci.ReasonForNoDsr reasonForNoDsr = null;

                            try
                            {
                                reasonForNoDsr = GetReasonForNoDsr();
                            }
                            catch
                            {
                            }

                            if (reasonForNoDsr != null)
                            {
                                throw log.Error(new ApciNoDsrException(ret, Apci.Function.ReadSubCswPartNumber, reasonForNoDsr));
                            }
                        }

                        throw log.Error(new ApciException(ret, Apci.Function.ReadSubCswPartNumber));
                    }

                    subCswPartNumbers[i] = subCswStr.ToString();
                }

                return subCswPartNumbers;
            }
        }

        public void SetCacheProperties(byte mid, Apci.CacheProperties cachePropertiesStruct)
        {
            using (lockObject.EnterScope())
            {
                // The cache calls check only the return code; none of them looks up a NoDSR
                // reason.
                Apci.ReturnCode ret = ApciImplementation.APCISetCacheProperties(mid, ref cachePropertiesStruct);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.SetCacheProperties));
                }
            }
        }

        public void SetCacheMode(byte mid, byte mode)
        {
            using (lockObject.EnterScope())
            {
                // The mode byte is passed through unchanged.
                Apci.ReturnCode ret = ApciImplementation.APCISetCacheMode(mid, mode);

                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.SetCacheMode));
                }
            }
        }

        public void ClearCache(byte mid)
        {
            using (lockObject.EnterScope())
            {
                // Only the return code is checked.
                Apci.ReturnCode ret = ApciImplementation.APCIClearCache(mid);

                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.ClearCache));
                }
            }
        }

        public void FreeCache(byte mid)
        {
            using (lockObject.EnterScope())
            {
                // Only the return code is checked.
                Apci.ReturnCode ret = ApciImplementation.APCIFreeCache(mid);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.FreeCache));
                }
            }
        }

        public void ExecuteTest(byte mid, Apci.ComProps comProps, TestInfo testInfo, Apci.Fingerprint fingerprint, byte[] inData,
            byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength)
        {
            using (lockObject.EnterScope())
            {
                // The result bytes land in a local first and are copied to the caller's outData
                // only after Ok, so a failed call leaves the caller's array reference untouched.
                // responseCode and outDataLength are ref parameters, so the implementation can
                // update them even when the call fails.
                byte[] resultData;
                Apci.ReturnCode ret = ApciImplementation.APCITestExecuteTest(mid, ref comProps, testInfo, ref fingerprint, inData,
                    inDataLength, ref responseCode, out resultData, ref outDataLength);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.TestExecuteTest, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.TestExecuteTest));
                }

                outData = resultData;
            }
        }

        public void GetTestResult(byte mid, Apci.ComProps comProps, TestInfo testInfo, Apci.Fingerprint fingerprint,
            ref byte responseCode, ref byte[] outData, ref byte outDataLength)
        {
            using (lockObject.EnterScope())
            {
                byte[] resultData;
                // Same pattern as ExecuteTest: outData is replaced only after Ok.
                Apci.ReturnCode ret = ApciImplementation.APCITestGetTestResult(mid, ref comProps, testInfo, ref fingerprint, ref responseCode,
                    out resultData, ref outDataLength);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.TestGetTestResult, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.TestGetTestResult));
                }

                outData = resultData;
            }
        }

        public void ControlOutput(byte mid, Apci.ComProps comProps, TestInfo testInfo, Apci.Fingerprint fingerprint,
            byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength)
        {
            using (lockObject.EnterScope())
            {
                // outData is passed straight through as out. Unlike ExecuteTest, the caller's
                // reference is replaced by whatever the implementation assigned, even when the
                // method then throws.
                var ret = ApciImplementation.APCITestControlOutput(mid, ref comProps, testInfo, ref fingerprint, inData,
                    inDataLength, ref responseCode, out outData, ref outDataLength);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.TestControlOutput,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.TestControlOutput));
                }
            }
        }

        public void GetStatusInput(byte mid, Apci.ComProps comProps, TestInfo testInfo, Apci.Fingerprint fingerprint,
            byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength)
        {
            using (lockObject.EnterScope())
            {
                byte[] resultData;
                // Follows ExecuteTest: the result goes into a local and reaches outData only on
                // success.
                var ret = ApciImplementation.APCITestGetStatusInput(mid, ref comProps, testInfo, ref fingerprint, inData,
                    inDataLength, ref responseCode, out resultData, ref outDataLength);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.TestGetStatusInput,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.TestGetStatusInput));
                }

                outData = resultData;
            }
        }

        public void ExchangeData(byte mid, Apci.ComProps comProps, byte[] inData, byte inDataLength, ref byte[] outData,
            ref byte outDataLength)
        {
            using (lockObject.EnterScope())
            {
                // Like ControlOutput, outData is written directly by the implementation. Errors
                // throw without a NoDSR lookup.
                Apci.ReturnCode ret = ApciImplementation.APCITestExchangeData(mid, ref comProps, inData, inDataLength, out outData,
                    ref outDataLength);

                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.TestExchangeData));
                }
            }
        }

        public void SetEcuNormalMode(byte mid, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret = ApciImplementation.APCISetECUInNormalMode(mid, ref comProps);
                // DSRHasBeenDown counts as success here and is not reported to the caller; the
                // overload below reports it.
                if (ret != Apci.ReturnCode.Ok && ret != Apci.ReturnCode.DSRHasBeenDown)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.SetECUInNormalMode,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.SetECUInNormalMode));
                }
            }
        }

        public void SetEcuNormalMode(byte mid, Apci.ComProps comProps, out bool loginStatusUnknown)
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret = ApciImplementation.APCISetECUInNormalMode(mid, ref comProps);
                // Ok sets loginStatusUnknown to false and DSRHasBeenDown sets it to true. Every
                // other code throws, so the out value is set only for these two codes.
                if (ret == Apci.ReturnCode.Ok || ret == Apci.ReturnCode.DSRHasBeenDown)
                {
                    if (ret == Apci.ReturnCode.Ok)
                    {
                        loginStatusUnknown = false;
                    }
                    else
                    {
                        loginStatusUnknown = true;
                    }
                }
                else
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.SetECUInNormalMode,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.SetECUInNormalMode));
                }
            }
        }

        public void EnableBroadcast(byte mid, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // Enable and disable differ only in the function called and in the function code
                // reported.
                Apci.ReturnCode ret = ApciImplementation.APCIEnableBroadcast(mid, ref comProps);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.EnableBroadcast,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.EnableBroadcast));
                }
            }
        }

        public void DisableBroadcast(byte mid, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret = ApciImplementation.APCIDisableBroadcast(mid, ref comProps);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.DisableBroadcast, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.DisableBroadcast));
                }
            }
        }

        public Apci.PackageInfo CheckBlockEx(byte[] data)
        {
            using (lockObject.EnterScope())
            {
                // Takes only the data; the package info comes back through an inline out variable
                // and is returned only on Ok.
                Apci.ReturnCode ret = ApciImplementation.APCICheckBlockEx(data, out Apci.PackageInfo packageInfo);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.CheckBlockEx));
                }

                return packageInfo;
            }
        }

        public void EnterEOLMode()
        {
            using (lockObject.EnterScope())
            {
                // A mode switch with no MID; only the return code is checked.
                Apci.ReturnCode ret = ApciImplementation.APCIEnterEOLMode();
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.EnterEOLMode));
                }
            }
        }

        public void LeaveEOLMode()
        {
            using (lockObject.EnterScope())
            {
                // The counterpart of EnterEOLMode; only the return code is checked.
                var ret = ApciImplementation.APCILeaveEOLMode();
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.LeaveEOLMode));
                }
            }
        }

        public void SoftReset(byte mid, TestInfo testInfo, Apci.Fingerprint fingerprint, Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // There is no NoDSR lookup; every non-Ok code becomes a plain ApciException.
                var ret = ApciImplementation.APCISoftReset(mid, testInfo, ref fingerprint, ref comProps);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.SoftReset));
                }
            }
        }

        public void StartMonitoringMids()
        {
            using (lockObject.EnterScope())
            {
                // Takes no arguments. The monitored MIDs are later read with GetMonitoredMIDs.
                Apci.ReturnCode ret = ApciImplementation.APCIStartMonitoringMIDs();
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.StartMonitoringMIDs));
                }
            }
        }

        public void StopMonitoringMids()
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret = ApciImplementation.APCIStopMonitoringMIDs();
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.StopMonitoringMIDs));
                }
            }
        }

        public Apci.MidMonitorStruct GetMonitoredMids()
        {
            using (lockObject.EnterScope())
            {
                // The struct comes back through an inline out variable and is returned only on Ok.
                Apci.ReturnCode ret = ApciImplementation.APCIGetMonitoredMIDs(out Apci.MidMonitorStruct monitoredMids);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.GetMonitoredMIDs));
                }

                return monitoredMids;
            }
        }

        /// <inheritdoc/>
        public void GetWriteBlockStatistics(out Apci.StatsTotalStruct statsTotalStruct,
            out Apci.StatsDswStruct statsDswStruct, out Apci.StatsMswStruct statsMswStruct,
            out Apci.StatsDstStruct statsDstStruct, out byte cswCount)
        {
            using (lockObject.EnterScope())
            {
                // The implementation call assigns all five out values, so they reach the caller
                // even when a non-Ok code then throws.
                var ret = ApciImplementation.APCIGetWriteBlockStatistics(out statsTotalStruct, out statsDswStruct,
                    out statsMswStruct, out statsDstStruct, out cswCount);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret,
                        Apci.Function.GetWriteBlockStatistics));
                }
            }
        }

        /// <inheritdoc/>
        public void GetNextWriteBlockStatisticsCsw(out Apci.StatsCswStruct statsCswStruct)
        {
            using (lockObject.EnterScope())
            {
                // Takes no index, so which entry comes back depends on state the implementation
                // keeps between calls.
                Apci.ReturnCode ret = ApciImplementation.APCIGetNextWriteBlockStatisticsCSW(out statsCswStruct);
                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret,
                        Apci.Function.GetNextWriteBlockStatisticsCsw));
                }
            }
        }

        public void ProgramNumericPpid(byte mid, PPIDStruct ppidStruct, byte numberOfBytes, double[] value,
            Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // numberOfBytes is passed through and not checked against value.Length.
                var ret = ApciImplementation.APCIProgramNumericPPID(mid, ppidStruct, numberOfBytes, value, ref comProps);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ProgramNumericPpid, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ProgramNumericPpid));
                }
            }
        }

        public void ProgramStringPpid(byte mid, PPIDStruct ppidStruct, StringBuilder value, byte length,
            Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // length is passed separately from the builder. Unlike WriteStringParameter, no
                // null padding is applied.
                var ret = ApciImplementation.APCIProgramStringPPID(mid, ppidStruct, value, length, ref comProps);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ProgramStringPpid, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ProgramStringPpid));
                }
            }
        }

        /// <inheritdoc/>
        [Obsolete("Not Supported yet. Untested Ported Code, throws NotSupportedException")]
        public VceLogMid[] GetAllVceLogMids(Apci.ComProps comProps, out List<Exception> errors)
        {
            using (lockObject.EnterScope())
            {
                // Failures are collected into errors instead of being thrown, and they are not
                // logged here.
                errors = new List<Exception>();
                Apci.ReturnCode ret;
                Apci.VceMidStruct logMidStruct = new Apci.VceMidStruct();
                byte numberOfLogMids = 0;

                ret = ApciImplementation.APCIVCEGetFirstLogMID(ref logMidStruct, ref comProps, ref numberOfLogMids);
                if (ret != Apci.ReturnCode.Ok)
                {
                    errors.Add(new ApciException(ret, Apci.Function.VCEGetFirstLogMID));
                }

                // The array is sized from the count reported by the first call, even when that
                // call returned an error.
                var logMids = new VceLogMid[numberOfLogMids];
                VceLogMid vce = null;
                if (numberOfLogMids > 0)
                {
                    vce = new VceLogMid(logMidStruct);
                    logMids[0] = vce;
                }

                // The loop stops after the first recorded error. The entry built from that failed
                // step is still stored, so only the entries before it come from successful calls.
                for (var i = 1; i < numberOfLogMids && errors.Count == 0; i++)
                {
                    // Reset before each call so that every entry starts from default values.
                    logMidStruct = new Apci.VceMidStruct();

                    ret = ApciImplementation.APCIVCEGetNextLogMID(ref logMidStruct);
                    if (ret != Apci.ReturnCode.Ok)
                    {
                        errors.Add(new ApciException(ret, Apci.Function.VCEGetNextLogMID));
                    }

                    vce = new VceLogMid(logMidStruct);
                    logMids[i] = vce;
                }

                return logMids;
            }
        }


        /// <inheritdoc/>
        public byte[] SendReceive(MailboxFilter[] pFilter, byte[] puchInData, byte uchPriority, ref Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // Fixed 255-byte output buffer. ulpOutDataLens goes in as that capacity and its
                // returned value is used as the number of bytes to copy.
                byte[] puchOutData = new byte[255];
                byte ulpOutDataLens = 255;
                // Only the inner filter of each MailboxFilter is passed, so pFilter must not be
                // null.
                Filter[] filters = pFilter.Select(f => f.filter).ToArray();
                // Both lengths are cast to byte, so counts above 255 wrap; for example, 256
                // becomes 0.
                Apci.ReturnCode ret = ApciImplementation.APCISendReceive(filters, (byte)pFilter.Length,
                    puchInData, (byte)puchInData.Length, uchPriority, ref comProps, puchOutData, ref ulpOutDataLens);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.SendReceive, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.SendReceive));
                }

                // Copies just the reported bytes; a returned length of 12 gives a 12-byte array.
                byte[] response = new byte[ulpOutDataLens];
                Array.Copy(puchOutData, response, ulpOutDataLens);

                return response;
            }
        }

        public void SendMessage(byte[] puchInData, byte uchPriority, uint ulTimesToSend, uint ulTransmissionUpdatePeriod, ref Apci.ComProps comProps)
        {
            using (lockObject.EnterScope())
            {
                // The length is cast to byte as in SendReceive. The repeat count and update period
                // are passed through unchanged.
                Apci.ReturnCode ret = ApciImplementation.APCISendMessage(puchInData,
                    (byte)puchInData.Length, uchPriority, ulTimesToSend, ulTransmissionUpdatePeriod,
                    ref comProps);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.SendReceive, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.SendReceive));
                }
            }
        }

        public byte CreateMailbox(uint maxNoOfMessages, byte rawMailbox)
        {
            using (lockObject.EnterScope())
            {
                // Returns the mailbox number assigned by the implementation. GetNextMessage,
                // SetMailboxCount, the filter calls and DeleteMailbox take that number.
                Apci.ReturnCode ret =
                    ApciImplementation.APCICreateMailbox(maxNoOfMessages, rawMailbox, out byte mailboxNumber);

                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.CreateMailbox, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.CreateMailbox));
                }

                return mailboxNumber;
            }
        }

        public void DeleteMailbox(byte mailbox)
        {
            using (lockObject.EnterScope())
            {

                // Same NoDSR enrichment as the other mailbox calls.
                Apci.ReturnCode ret =
                    ApciImplementation.APCIDeleteMailbox(mailbox);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.DeleteMailbox, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.DeleteMailbox));
                }
            }
        }

        public J1587ReceiveMessage GetNextMessage(byte mailbox)
        {
            using (lockObject.EnterScope())
            {
                // A 255-byte receive buffer; it is trimmed below to the length actually received.
                byte[] data = new byte[255];

                Apci.ReturnCode ret = ApciImplementation.APCIGetNextMessage(mailbox, data,
                    out byte dataLength, out uint startTime, out byte csOk);
                if (ret != Apci.ReturnCode.Ok)
                {
                    // An empty mailbox is a normal outcome, so the method returns null instead of
                    // throwing and callers can poll until null.
                    if (ret == Apci.ReturnCode.NoMoreData)
                    {
                        return null;
                    }

                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                            // ignored
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.GetNextMessage, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.GetNextMessage));
                }

                // Trims the buffer to the reported length before wrapping it; a length of 8 keeps
                // the first 8 bytes.
                Array.Resize(ref data, dataLength);

                return new J1587ReceiveMessage(data, dataLength, startTime, csOk);
            }
        }

        public void SetMailboxCount(byte mailbox, uint count)
        {
            using (lockObject.EnterScope())
            {
                // count is passed through unchanged, with the same NoDSR enrichment as the other
                // mailbox calls.
                Apci.ReturnCode ret =
                    ApciImplementation.APCISetMailboxCount(mailbox, count);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.SetMailboxCount, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.SetMailboxCount));
                }
            }
        }

        public void AddMailboxFilter(byte mailbox, MailboxFilter filter)
        {
            using (lockObject.EnterScope())
            {
                // Passes the filter field of the given MailboxFilter by ref.
                Apci.ReturnCode ret =
                    ApciImplementation.APCIAddMailboxFilter(mailbox, ref filter.filter);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(
                                new ApciNoDsrException(ret, Apci.Function.AddMailboxFilter, reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.AddMailboxFilter));
                }
            }
        }

        public void ClearMailboxFilters(byte mailbox)
        {
            using (lockObject.EnterScope())
            {
                // Removes the filters of one mailbox, identified by its number.
                Apci.ReturnCode ret =
                    ApciImplementation.APCIClearMailboxFilters(mailbox);
                if (ret != Apci.ReturnCode.Ok)
                {
                    if (ret == Apci.ReturnCode.NoDSR)
                    {
                        Apci.ReasonForNoDsr reasonForNoDsr = null;

                        try
                        {
                            reasonForNoDsr = GetReasonForNoDsr();
                        }
                        catch
                        {
                        }

                        if (reasonForNoDsr != null)
                        {
                            throw log.Error(new ApciNoDsrException(ret, Apci.Function.ClearMailboxFilters,
                                reasonForNoDsr));
                        }
                    }

                    throw log.Error(new ApciException(ret, Apci.Function.ClearMailboxFilters));
                }
            }
        }

        /// <inheritdoc/>
        [Obsolete("Untested Ported Code, throws NotSupportedException")]
        public VceLogData VCEGetFirstLogData(byte mid, Apci.ComProps comProps, uint maxNumberOfLogEntries)
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret;
                Apci.VceLogXStruct logStructResponse = new Apci.VceLogXStruct();
                byte[] readData;

                // The log data bytes come back through out, and the header fields come back in the
                // ref struct.
                ret = ApciImplementation.APCIVCEGetFirstLogData(mid, ref comProps, maxNumberOfLogEntries,
                    ref logStructResponse, out readData);

                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.VCEGetFirstLogData));
                }

                // A result with no data items yields null rather than an empty VceLogData.
                if (logStructResponse.ulNumberOfData > 0)
                {
                    // LogId joins the two bytes with the high byte first: high 0x12 and low 0x34
                    // give 0x1234, which is 4660.
                    VceLogData vceLogData = new VceLogData()
                    {
                        Mid = mid,
                        LogData = readData,
                        LogId = (logStructResponse.uchLogIdHigh << 8) + logStructResponse.uchLogIdLow,
                        NumberOfData = logStructResponse.ulNumberOfData,
                        Type = logStructResponse.uchType
                    };
                    return vceLogData;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <inheritdoc/>
        [Obsolete("Untested Ported Code, throws NotSupportedException")]
        public VceLogData VCEGetNextLogData(byte mid, Apci.ComProps comProps, uint maxNumberOfLogEntries)
        {
            using (lockObject.EnterScope())
            {
                Apci.ReturnCode ret;
                Apci.VceLogXStruct logStructResponse = new Apci.VceLogXStruct();
                byte[] readData;

                ret = ApciImplementation.APCIVCEGetNextLogData(ref comProps, maxNumberOfLogEntries,
                    ref logStructResponse, out readData);

                // NoMoreData ends the sequence with null. Unlike the first call, an Ok result with
                // zero data items still returns an object.
                if (ret == Apci.ReturnCode.NoMoreData)
                {
                    return null;
                }

                if (ret != Apci.ReturnCode.Ok)
                {
                    throw log.Error(new ApciException(ret, Apci.Function.VCEGetNextLogData));
                }

                VceLogData vceLogData = new VceLogData()
                {
                    Mid = mid,
                    LogData = readData,
                    LogId = (logStructResponse.uchLogIdHigh << 8) + logStructResponse.uchLogIdLow,
                    NumberOfData = logStructResponse.ulNumberOfData,
                    Type = logStructResponse.uchType
                };
                return vceLogData;
            }
        }


        public void LogjJ587Message(byte[] message, byte messageLength, uint startTime, byte csOk)
        {
            // Calls the static logger directly without taking the lock, so it does not wait behind
            // a call that holds the lock.
            LogDispatcher.InternalLogMessage(message, messageLength, startTime, csOk);
        }

        /// <summary>
        /// Bundles the three callbacks that StartLogging hands to the implementation.
        /// </summary>
        internal class LogDispatcher
        {
            /// <summary>
            /// Each property holds a delegate created once here, so every registration passes the
            /// same instances.
            /// </summary>
            public LogDispatcher()
            {
                LogMessage = InternalLogMessage;
                LogUnexpectedError = InternalLogUnexpectedError;
                LogInternalError = InternalLogInternalError;
            }

            public Apci.LogMsgCallbackDelegate LogMessage { get; private set; }

            public Apci.LogUnexpectedErrorCallbackDelegate LogUnexpectedError { get; private set; }

            public Apci.LogInternalErrorCallbackDelegate LogInternalError { get; private set; }

            /// <summary>
            /// Wraps the raw bytes in SaeJ1708Message and writes its text to the J1587 traffic log.
            /// </summary>
            internal static void InternalLogMessage(byte[] message, byte messageLength, uint startTime, byte csOk)
            {
                trafficLog.Traffic(new SaeJ1708Message(message, messageLength, startTime, csOk).ToString());
            } 
            
            /// <summary>
            /// The exception is created only to carry the message into the log at fatal level. It
            /// is not thrown, so control returns to whoever invoked the callback.
            /// </summary>
            private static void InternalLogUnexpectedError(string message)
            {
                log.Fatal(new ApciUnexpectedErrorException(message));
            }

            private static void InternalLogInternalError(string message)
            {
                log.Fatal(new ApciInternalErrorException(message));
            }

            /// <summary>
            /// A separate log named J1587 keeps traffic apart from the service log.
            /// </summary>
            private static readonly BothLogs trafficLog = new BothLogs(new DoubleLog("J1587"));
        }

        /// <summary>
        /// An immutable snapshot of one received message, used only to produce its log line.
        /// </summary>
        internal class SaeJ1708Message
        {
            /// <summary>
            /// Passed to the formatter as its format flag for every message.
            /// </summary>
            private static bool IsHexFormat = false;

            private readonly byte[] message;
            private readonly byte messageLength;
            private readonly uint startTime;
            private readonly bool isChecksumOk;

            public SaeJ1708Message(byte[] message, byte messageLength, uint startTime, byte csOk)
            {
                // Keeps a reference to the caller's array rather than a copy.
                this.message = message;
                this.messageLength = messageLength;
                this.startTime = startTime;
                // Any non-zero csOk counts as true.
                this.isChecksumOk = csOk != 0;
            }

            private string FormatChecksum()
            {
                if (!isChecksumOk)
                {
                    return "+";
                }
                
                return "-";
            }

            private string FormatMessage()
            {
                // Passes messageLength along with the array, so the formatter receives both.
                return ByteArrayStringFormatter.ByteArrayToFormattedString(message, messageLength, IsHexFormat, false);
            }

            public override string ToString()
            {
                // Produces "TM", the start time, the checksum marker and the bytes, separated by
                // spaces; for example, a start time of 1500 gives a line beginning "TM 1500".
                return string.Format("TM {0} {1} {2}", startTime, FormatChecksum(), FormatMessage());
            }
        }
    } // End of class

}
