/*
 * Unlocks one ECU through UDS security access and then optionally writes a fingerprint record,
 * queuing each step only once the previous result is known. A seed request runs first. Its handler
 * either computes a key and queues the send-key request, or, for an all-zero seed, goes straight
 * to the fingerprint writes. Each service task is wrapped in a Shield and followed by a Cliff
 * whose handler reads the shielded task's state and appends the next steps to this same sequential
 * set. Some negative response codes restart the sequence from a new seed request, bounded by
 * NRC37RetriesPerformed and by FingerPrintRetries against the timing's retry count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class SecurityTask : SequentialTaskSet
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(SecurityTask)));
        private const string CreateKeyName = "Create key";


        /// <summary>
        /// Time-monitor point indices taken before and after key calculation, plus the measurement
        /// that spans them; InitMonitoring fills them.
        /// </summary>
        private int BeforeKey;
        private int AfterKey;
        private int TotalKey;

        /// <summary>
        /// Target address and its type, passed unchanged to every seed, key and write request this
        /// task queues.
        /// </summary>
        private ushort ta;
        private TAType taType;

        /// <summary>
        /// Set when the seed is all zeros; ShallFingerprintBeWritten then depends on
        /// WriteFingerprintWhenUnlocked.
        /// </summary>
        private bool isAlreadyUnlocked = false;
        private readonly bool WriteFingerprintWhenUnlocked;

        private const bool WriteFingerprintWhenLocked = true;

        /// <summary>
        /// Replaced on every new seed request and key send, so AddSendKeyTask and Statistics only
        /// see the latest attempt.
        /// </summary>
        private SecurityAccessTask requestSeed, sendKey;
        private readonly Fingerprint fingerPrint;
        /// <summary>
        /// One budget shared by NRC 0x36 retries on send-key and by fingerprint write retries,
        /// compared against FingerPrintMaxNumberOfRetries.
        /// </summary>
        private uint FingerPrintRetries;

        /// <summary>
        /// With a limit of 1 and the check "performed &lt; limit", only the first NRC 0x37 on a
        /// seed request is retried.
        /// </summary>
        private readonly uint NRC37MaxNumberOfRetries = 1;
        private uint NRC37RetriesPerformed;

        private readonly IApplicationLayerProvider provider;

        /// <summary>
        /// Passes no fingerprint, so ShallFingerprintBeWritten is false and this overload only
        /// performs the unlock.
        /// </summary>
        internal SecurityTask(IApplicationLayerProvider provider, ushort ta, TAType taType, ISecurityData securityData, int priority)
            : this(provider, ta, taType, securityData, null, priority, false)
        {
        }

        /// <summary>
        /// Wraps the diagnostic services and source address in an ApplicationLayerProvider, then
        /// delegates to the main constructor.
        /// </summary>
        internal SecurityTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, ISecurityData securityData, Fingerprint fingerprint, int priority, bool writeFingerPrintOn00Resp = false)
            : this(new ApplicationLayerProvider(appLayer, sa), ta, taType, securityData, fingerprint, priority, writeFingerPrintOn00Resp)
        {
        }

        internal SecurityTask(IApplicationLayerProvider provider, ushort ta, TAType taType, ISecurityData securityData, Fingerprint fingerprint, int priority, bool writeFingerPrintOn00Resp = false)
            : base(priority)
        {
            this.provider = provider;
            this.ta = ta;
            this.taType = taType;
            SecurityData = securityData;
            fingerPrint = fingerprint;
            WriteFingerprintWhenUnlocked = writeFingerPrintOn00Resp;
            // Queues the first seed request during construction; with null SecurityData nothing is
            // queued.
            AddRequestSeedTask();
        }


        /// <summary>
        /// Setting the monitor also registers or finds the key-calculation measurement, so the
        /// indices are valid before AddSendKeyTask clocks them.
        /// </summary>
        public override TimeMonitor TimeMonitor
        {
            set
            {
                base.TimeMonitor = value;
                InitMonitoring();
            }
        }

        private void InitMonitoring()
        {
            if (TimeMonitor == null)
            {
                return;
            }
            // Reuses an already registered "Create key" measurement, so a shared monitor does not
            // gain duplicate points.
            if (TimeMonitor.Find(CreateKeyName, ref TotalKey, ref BeforeKey, ref AfterKey))
            {
                return;
            }
            // New points go at the end. With 4 points and 2 measurements, BeforeKey is 4, AfterKey
            // 5 and TotalKey 2, and Extend adds those two points and one measurement.
            BeforeKey = TimeMonitor.NoOfPoints;
            AfterKey = BeforeKey + 1;
            TotalKey = TimeMonitor.NoOfMeasurements;

            TimeMonitor.Extend(2, 1);
            TimeMonitor.SetName(TotalKey, CreateKeyName, BeforeKey, AfterKey);
        }

        private void AddRequestSeedTask()
        {
            if (SecurityData == null)
            {
                return;
            }
            // The access level serves as the requestSeed sub-function, sent together with the
            // configured access data record.
            requestSeed = new SecurityAccessTask(provider, ta,taType, SecurityData.AccessLevel, SecurityData.AccessDataRecord, Priority);
            var requestSeedShield = new Shield<SecurityAccessTask>(requestSeed,
                                        (requestSeedTask) => true);
            Add(requestSeedShield);
            // The Cliff is queued right behind the seed request and hands its shield to
            // HandleRequestSeedResult, which decides what to append next.
            var requestSeedResultCliff = new Cliff<Shield<SecurityAccessTask>>(requestSeedShield,
                                            HandleRequestSeedResult);
            Add(requestSeedResultCliff);
        }

        private void AddSendKeyTask(SecurityAccessTask task)
        {
            // Reads the seed from the most recent seed request, the one whose result was just
            // handled. An empty seed also passes IsAllZeros and is treated as already unlocked.
            var seed = requestSeed.Seed;

            // In the rare occasion that the seed is all zeroes, then the key created is expected to be all zeroes as well.
            // This means that the unit is already unlocked, we don't have to send the key, just ensure that the secured data is written.
            if (IsAllZeros(seed))
            {
                isAlreadyUnlocked = true;
                AddFingerPrintTask();
            }
            else
            {
                byte[] key;
                try
                {
                    // Clocks only when a monitor is set and switched on, so the recorded span
                    // covers CalculateKey alone.
                    if (TimeMonitor != null && TimeMonitor.IsOn)
                    {
                        TimeMonitor.Clock(BeforeKey);
                    }
                    key = SecurityData.CalculateKey(seed);
                    if (TimeMonitor != null && TimeMonitor.IsOn)
                    {
                        TimeMonitor.Clock(AfterKey);
                        TimeMonitor.Add(TotalKey, BeforeKey, AfterKey);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    Exception failedTaskException;
                    var ArgumentIssue = ex as ArgumentException;
                    // An ArgumentException naming the parameter "seed", in any letter case, is
                    // reported as a bad node response, such as a seed of the wrong length. Any
                    // other exception becomes a CryptographicException.
                    if (ArgumentIssue != null &&
                        nameof(seed).Equals(ArgumentIssue.ParamName, StringComparison.InvariantCultureIgnoreCase))
                        failedTaskException = new InvalidNodeResponseException($"Ecu returned seed of wrong size. TA:{ta}, {nameof(SecurityData.AccessLevel)}:{SecurityData.AccessLevel}, {ArgumentIssue.Message}", ArgumentIssue);
                    else
                        failedTaskException = new CryptographicException("Exception in key calculation for security access.", ex);

                    // Failing the set and returning here means no send-key request is queued.
                    Set(log.Error(failedTaskException));
                    return;
                }
                // In ISO 14229 security access the sendKey sub-function is the requestSeed one
                // plus one, so level 0x01 sends its key with 0x02. The byte cast wraps 0xFF to
                // 0x00.
                sendKey = new SecurityAccessTask(provider, ta, taType, (byte)(SecurityData.AccessLevel + 1), key, Priority);
                var sendKeyShield = new Shield<SecurityAccessTask>(sendKey);
                Add(sendKeyShield);
                var sendKeyResultCliff = new Cliff<Shield<SecurityAccessTask>>(sendKeyShield,
                                                HandleSendKeyResult);
                Add(sendKeyResultCliff);
            }
        }

        /// <summary>
        /// Only Completed and Failed are handled. Any other state appends nothing, so the sequence
        /// ends after this step.
        /// </summary>
        private void HandleRequestSeedResult(Shield<SecurityAccessTask> task)
        {
            if (task.Shielded.State == TaskState.Completed)
            {
                AddSendKeyTask(task.Shielded);
                return;
            }
            if (task.Shielded.State == TaskState.Failed)
            {
                if (task.Shielded.Exception is Iso14229NegativeResponseException exception)
                {
                    // If the ECU has returned NRC 37, requiredTimeDelay has not expired, we retry the request in a short while
                    if (exception.Nrc == 0x37 && NRC37RetriesPerformed < NRC37MaxNumberOfRetries)
                    {
                        // Slow down a little getting the security seed.
                        Tasks.Add(new Sleeper(2000000,1));
                        // The pause is appended before the new seed request, so it runs first. The
                        // counter stops this path after NRC37MaxNumberOfRetries repeats.
                        AddRequestSeedTask();
                        NRC37RetriesPerformed++;
                        return;
                    }
                    // Any other negative response, or a 0x37 once the retry is used up, fails the
                    // whole set.
                    Set(exception);
                }
                else
                {
                    Set(task.Shielded.Exception);
                }
            }
        }

        /// <summary>
        /// On NRC 0x36 a fresh seed request restarts the unlock and spends one FingerPrintRetries.
        /// On success the fingerprint step is queued.
        /// </summary>
        private void HandleSendKeyResult(Shield<SecurityAccessTask> task)
        {
            if (task.Shielded.State == TaskState.Failed)
            {
                if (task.Shielded.Exception is Iso14229NegativeResponseException exception)
                {
                    // If the ECU has returned NRC 36, exceededNumberOfAttempts, we retry after the time expires.
                    if (exception.Nrc == (byte)NegativeResponseCode.ExceedNumberOfAttempts && FingerPrintRetries < FingerPrintMaxNumberOfRetries)
                    {
                        FingerPrintRetries++;
                        AddRequestSeedTask();
                        return;
                    }
                    else
                    {
                        Set(exception);
                    }
                }
                else
                {
                    Set(task.Shielded.Exception);
                    return;
                }
            }
            else if (task.Shielded.State == TaskState.Completed)
            {
                // Deferred through a Cliff on this set, so AddFingerPrintTask runs as its own
                // queued step after the send-key result.
                var cliff = new Cliff(this, AddFingerPrintTask);
                Add(cliff);
            }
        }

        private void AddFingerPrintTask()
        {
            if (ShallFingerprintBeWritten)
            {
                // Built once: three leading bytes, the third being the access level, then the
                // fingerprint data. Every DID receives the same bytes.
                var data = new List<byte> { (byte)1, (byte)16, SecurityData.AccessLevel };
                data.AddRange(fingerPrint.Data);

                var rawdata = data.ToArray();

                // Each DID gets its own shielded write followed by a result handler, in the order
                // ValidateDids yields them.
                foreach (var did in fingerPrint.ValidateDids())
                {
                    var writeTask = new WriteDataByIdentifierTask(provider, ta, taType, false /* protectedDids */, (ushort)did, rawdata, Priority);
                    var shield = new Shield<WriteDataByIdentifierTask>(writeTask, t => true);
                    Add(shield);
                    var cliffTask = new Cliff<Shield<WriteDataByIdentifierTask>>(shield, HandleWriteFingerprintResult);
                    Add(cliffTask);
                }
            }
        }

        /// <summary>
        /// On NRC 0x36 or 0x33 (securityAccessDenied in ISO 14229), with budget left, this drops
        /// the writes still queued and restarts from a seed request. That reruns the unlock and
        /// every fingerprint write.
        /// </summary>
        private void HandleWriteFingerprintResult(Shield<WriteDataByIdentifierTask> task)
        {
            if (task.Shielded.State == TaskState.Failed)
            {
                if (task.Shielded.Exception is Iso14229NegativeResponseException exception)
                {
                    // If the ECU has returned NRC 36, exceededNumberOfAttempts, we retry after the time expires. And there are more dids tasks to deal with
                    if ((exception.Nrc == (byte)NegativeResponseCode.ExceedNumberOfAttempts || exception.Nrc == 0x33)
                        && FingerPrintRetries < FingerPrintMaxNumberOfRetries)
                    {
                        // The index points at this write's own Cliff, so everything after it goes.
                        // With the shield at 4 in eight tasks, index is 5 and slots 7 and 6, the
                        // next write and its Cliff, are removed.
                        var index = Tasks.IndexOf(task) + 1;
                        if (index < Tasks.Count - 1)
                        {
                            for (var i = Tasks.Count - 1; i > index; i--)
                            {
                                Tasks.RemoveAt(i);
                            }
                        }
                        AddRequestSeedTask();
                    }
                }
            }

            // Runs for every write result, successful or not, so each handled DID also counts
            // toward FingerPrintMaxNumberOfRetries.
            FingerPrintRetries++;
        }

        /// <summary>
        /// True when a fingerprint exists and either the unit needed unlocking or writing on an
        /// already unlocked unit is enabled.
        /// </summary>
        private bool ShallFingerprintBeWritten => fingerPrint != null &&
                                                  (isAlreadyUnlocked && WriteFingerprintWhenUnlocked || !isAlreadyUnlocked);

        public ISecurityData SecurityData { get; set; }

        /// <summary>
        /// Adds the measured ticks of the latest seed and key requests, plus those of every queued
        /// fingerprint write. Absent or unmonitored tasks count as zero.
        /// </summary>
        internal SecurityStatistics Statistics
        {
            get
            {
                var seedTicks = GetTicks(requestSeed) + GetTicks(sendKey);
                var writeFPTicks = 0L;
                foreach (var task in this.GetWriteFingerprintTasks())
                {
                    writeFPTicks += GetTicks(task);
                }
                return new SecurityStatistics(seedTicks, writeFPTicks);
            }
        }

        private IEnumerable<WriteDataByIdentifierTask> GetWriteFingerprintTasks()
        {
            return this.TasksOfType<Shield<WriteDataByIdentifierTask>>().Select(t => t.Shielded);
        }

        private long GetTicks(ServiceTask task)
        {
            if (task != null && task.TimeMonitor != null && task.TimeMonitor.IsOn)
                return task.MeasuredTicks;
            return 0;
        }

        /// <summary>
        /// Returns true for an empty array, since it holds no non-zero byte.
        /// </summary>
        private static bool IsAllZeros(byte[] data)
        {
            foreach (byte b in data)
            {
                if (b != 0)
                {
                    return false;
                }
            }
            return true;
        }

        private IDiagnosticServices AppLayer => provider.ApplicationLayer;

        /// <summary>
        /// Read from the application layer's timing on each access rather than cached.
        /// </summary>
        private uint FingerPrintMaxNumberOfRetries => AppLayer.GetTiming().Retries;
    }
}
