/*
 * Forwards test, output-control, status-input, data-exchange, reset and code-mode calls for one
 * node to the APCI service that the communication broker returns for the assigned connection.
 * Calls pass the node's MID and the connection's timing properties. Setting Connection validates
 * it and derives those timing properties, and DataSource supplies test information that is fetched
 * once and cached. Every forwarding method first checks that a connection exists and writes an API
 * log line with its inputs; methods that return data log a second line with the response.
 */
using System;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2
{
    public class Tea2Test
    {
        private IConnection? connection;
        /// <summary>
        /// Holds the retry count and the send and receive timeouts handed to the service calls that
        /// take them. The Connection setter assigns it together with connection, so once
        /// CheckConnection passes it belongs to the current connection.
        /// </summary>
        private ComProps comProps;
        /// <summary>
        /// Holds the result of DataSource.GetTestInfo, filled on first use and not refreshed if
        /// DataSource or Node change afterwards.
        /// </summary>
        private TestInfo? testInfo;
        internal Tea2Test()
        {
        }

        public Tea2Test(Tea2Node node)
        {
            Node = node;
        }

        public ITestDataSource? DataSource { get; set; }

        public IConnection? Connection
        {
            get => connection;
            set
            {
                // Rejects any connection for which the broker yields no APCI service, leaving the
                // previous connection and timing values untouched.
                if (Tea2PlusContext.CommunicationBroker.GetApciCommunication(value) == null)
                {
                    throw new InvalidOperationException(
                        "The supplied Connection is not a valid APCI connection.");
                }

                connection = value;
                // When the communication settings are not SaeJ1587Settings, the as-cast yields
                // null and the default SAE J1587 timing properties are used instead.
                var timingSettings = connection.Settings.CommunicationSettings as SaeJ1587Settings;
                comProps = timingSettings?.TimingSettings.comProps ?? SaeJ1587Timing.Default.comProps;
            }
        }

        public TestInfo GetTestInfo()
        {
            if (DataSource == null)
            {
                throw new InvalidOperationException("DataSource must not be null.");
            }

            // DataSource is checked on every call even when a cached value exists, so clearing
            // DataSource makes later calls throw. Otherwise the first successful lookup is reused
            // for all later calls.
            return testInfo ??= DataSource.GetTestInfo(Node);
        }

        /// <summary>
        /// Assigned by the public constructor; the internal parameterless one leaves it for the
        /// internal setter. Every forwarding method reads Node.Mid.
        /// </summary>
        public Tea2Node Node { get; internal set; } = default!;

        private void CheckConnection()
        {
            if (connection == null)
            {
                throw new InvalidOperationException("Connection must not be null.");
            }
        }

        public void ExecuteTest(Fingerprint fingerPrint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[]? outData, ref byte outDataLength)
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(ExecuteTest)}", $"{nameof(fingerPrint.TesterIdentity)}: " +
                                                $"{fingerPrint.TesterIdentity}, {nameof(fingerPrint.Date)}: {fingerPrint.Date}, InDataLength: {inDataLength}");
            // GetTestInfo is evaluated here, after the input log line, so a missing DataSource
            // throws after logging but before the service is called. The ref arguments pass
            // straight through and end up holding whatever the service writes.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).ExecuteTest(Node.Mid, comProps, GetTestInfo(), fingerPrint.GetFingerPrint(), inData, inDataLength, ref responseCode, ref outData, ref outDataLength);
            // Reached only when the service call returns normally, so a failed call leaves an
            // input line without a matching result line.
            LogOutput($"{nameof(Tea2Test)}.{nameof(ExecuteTest)}", "ResponseCode: " +
                                                $"{responseCode}, OutDataLength: {outDataLength}");
        }

        public void GetTestResult(Fingerprint fingerPrint, ref byte responseCode, ref byte[]? outData, ref byte outDataLength)
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(GetTestResult)}", $"{nameof(fingerPrint.TesterIdentity)}: " +
                                                $"{fingerPrint.TesterIdentity}, {nameof(fingerPrint.Date)}: {fingerPrint.Date}");
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).GetTestResult(Node.Mid, comProps, GetTestInfo(), fingerPrint.GetFingerPrint(), ref responseCode, ref outData, ref outDataLength);
            LogOutput($"{nameof(Tea2Test)}.{nameof(GetTestResult)}", "ResponseCode: " +
                                                $"{responseCode}, OutDataLength: {outDataLength}");
        }

        public void ControlOutput(Fingerprint fingerPrint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength)
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(ControlOutput)}", $"{nameof(fingerPrint.TesterIdentity)}: " +
                                                 $"{fingerPrint.TesterIdentity}, {nameof(fingerPrint.Date)}: {fingerPrint.Date}, InDataLength: {inDataLength}");
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).ControlOutput(Node.Mid, comProps, GetTestInfo(), fingerPrint.GetFingerPrint(), inData, inDataLength, ref responseCode, ref outData, ref outDataLength);
            LogOutput($"{nameof(Tea2Test)}.{nameof(ControlOutput)}", "ResponseCode: " +
                                                $"{responseCode}, OutDataLength: {outDataLength}");
        }

        public void GetStatusInput(Fingerprint fingerPrint, byte[] inData, byte inDataLength, ref byte responseCode, ref byte[] outData, ref byte outDataLength)
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(GetStatusInput)}", $"{nameof(fingerPrint.TesterIdentity)}: " +
                                                 $"{fingerPrint.TesterIdentity}, {nameof(fingerPrint.Date)}: {fingerPrint.Date}, InDataLength: {inDataLength}");
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).GetStatusInput(Node.Mid, comProps, GetTestInfo(), fingerPrint.GetFingerPrint(), inData, inDataLength, ref responseCode, ref outData, ref outDataLength);
            LogOutput($"{nameof(Tea2Test)}.{nameof(GetStatusInput)}", "ResponseCode: " +
                                                $"{responseCode}, OutDataLength: {outDataLength}");
        }

        public void ExchangeData(byte[] inData, byte inDataLength, ref byte[] outData, ref byte outDataLength)
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(ExchangeData)}", $"InDataLength: {inDataLength}");
            // Unlike the test calls, the exchange sends neither test information nor a
            // fingerprint, so it works without a DataSource.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).ExchangeData(Node.Mid, comProps, inData, inDataLength, ref outData, ref outDataLength);
            LogOutput($"{nameof(Tea2Test)}.{nameof(ExchangeData)}", $"OutDataLength: {outDataLength}");
        }

        public void SetECUNormalMode()
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(SetECUNormalMode)}");
            // This call and the remaining void operations log only their input, since they return
            // no data.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).SetEcuNormalMode(Node.Mid, comProps);
        }

        public void SoftReset(Fingerprint fingerPrint)
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(SoftReset)}", $"{nameof(fingerPrint.TesterIdentity)}: " +
                                                 $"{fingerPrint.TesterIdentity}, {nameof(fingerPrint.Date)}: {fingerPrint.Date}");
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).SoftReset(Node.Mid, GetTestInfo(), fingerPrint.GetFingerPrint(), comProps);
        }

        public void SetModeForCode(byte code, byte mode)
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(SetModeForCode)}", $"Code: {code}, " +
                                              $"Mode: {mode}");
            // Only the MID, code and mode are passed; no timing properties are sent with this
            // call.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).SetModeForCode(Node.Mid, code, mode);
        }

        public void ResetAllCodes()
        {
            CheckConnection();
            LogInput($"{nameof(Tea2Test)}.{nameof(ResetAllCodes)}");
            // Sends no node MID and no timing properties, so the reset is not tied to Node.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).ResetAllCodes();
        }

        static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        /// <summary>
        /// Builds one line holding the caller, the node, the timing values and an optional detail.
        /// The detail gets a leading ", " only when it is non-empty, so "InDataLength: 8" renders
        /// as "..., ReceiveTimeout: x, InDataLength: 8". With an empty detail the line ends at the
        /// timeout.
        /// </summary>
        private void LogInput(string callingMethod, string specificText = "")
        {
            if (!string.IsNullOrEmpty(specificText))
                specificText = ", " + specificText;
            BothLogs.TryLog(() =>
            {
                APILog.API("{0}: Node: {1}, NumberOfRetries: {2}, SendTimeout: {3}, ReceiveTimeout: {4}{5}",
                    callingMethod,
                    Node.ToLongString().MaybeNull(),
                    comProps.numberOfRetries,
                    comProps.sendTimeout,
                    comProps.receiveTimeout,
                    specificText);
            });
        }

        /// <summary>
        /// The result line shows only the caller and the detail text, which follows "Result: "
        /// directly with no comma added.
        /// </summary>
        private void LogOutput(string callingMethod, string specificText = "")
        {
            BothLogs.TryLog(() =>
            {
                APILog.API("{0}: Result: {1}", callingMethod, specificText);
            });
        }
    }
}
