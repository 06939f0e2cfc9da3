/*
 * Activates the DTCO on a node through two security-access requests. The first, built in the
 * constructor with type 0x7D and no data, returns a seed. ValidateSeed reads the first two seed
 * bytes: for 00 01 it appends a second request with type 0x7E carrying the PIN code, and for 00 00
 * it only records that the node is already in calibration. Each request is wrapped in a Shield
 * with its own NRC check, and DtcoSecurityAccess keeps the negative response code it receives.
 * After the set has run, GetResult turns the final state and the stored code into an
 * ActivationResults value.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class ActivateDtcoTask : SequentialTaskSet
    {
        private readonly IDiagnosticServices appLayer;
        /// <summary>
        /// These fields, from sa to priority, are kept because ValidateSeed builds the PIN request
        /// later with the same addressing and priority.
        /// </summary>
        private ushort sa;
        private Tea2PlusNode node;
        private byte[] pinCode;
        private int priority;

        /// <summary>
        /// Null until ValidateSeed sees a 00 01 seed. GetResult reads null as meaning the PIN step
        /// never ran.
        /// </summary>
        private Shield<DtcoSecurityAccess> getSeedTask;
        private Shield<DtcoSecurityAccess> sendPinTask;
        /// <summary>
        /// Set only for a 00 00 seed. GetResult checks it only while sendPinTask is null.
        /// </summary>
        private bool alreadyInCalibration = false;

        public ActivateDtcoTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, byte[] pinCode, int priority)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.node = node;
            this.pinCode = pinCode;
            this.priority = priority;

            // The seed request carries no data. CheckGetSeedNRCs is handed to the Shield as its
            // check on the stored NRC.
            this.getSeedTask = new Shield<DtcoSecurityAccess>(
                    new DtcoSecurityAccess(this.appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, 0x7D, null, this.priority),
                    CheckGetSeedNRCs);

            this.Add(this.getSeedTask);

            // The Cliff ties ValidateSeed to the seed task, so the PIN request can only be added
            // once the seed is known.
            this.Add(new Cliff(getSeedTask, ValidateSeed));
        }

        /// <summary>
        /// True only for the four NRCs that GetActivationErrorCode maps to a seed-stage result. Any
        /// other code gives false.
        /// </summary>
        private bool CheckGetSeedNRCs(DtcoSecurityAccess task)
        {
            return task.nrc == (byte)NegativeResponseCode.GeneralReject ||
                (byte)NegativeResponseCode.SubFunctionNotSupported == task.nrc ||
                (byte)NegativeResponseCode.IncorrectMessageLengthOrInvalidFormat == task.nrc ||
                (byte)NegativeResponseCode.ConditionsNotCorrect == task.nrc;
        }

        private void ValidateSeed()
        {
            //executed only when requestSeed results in success
            if (this.getSeedTask.Shielded.State == TaskState.Completed)
            {
                byte[] seed = this.getSeedTask.Shielded.Seed;
                // A null seed, or one shorter than two bytes, adds no step and sets no flag, so
                // GetResult falls back to the seed task's NRC.
                if ((seed != null) && (seed.Length >= 2))
                {
                    // Seed 00 01 is the only case that queues the PIN request.
                    if ((seed[0] == 0) && (seed[1] == 1))
                    {
                        sendPinTask = new Shield<DtcoSecurityAccess>(
                            new DtcoSecurityAccess(this.appLayer, this.sa, this.node.Id.PhysicalAddress, TAType.Physical, 0x7E, this.pinCode, this.priority),
                            CheckSetPinTask);
                        // The PIN request gets its own Nrc78Timeout of 300000, set before it is
                        // added.
                        sendPinTask.Shielded.Nrc78Timeout = 300000;
                        // Appended to the set after the Cliff, so it comes after the seed steps.
                        this.Add(sendPinTask);
                    }
                    if ((seed[0] == 0) && (seed[1] == 0))
                    {
                        alreadyInCalibration = true; //already in calibration
                    }
                }
            }
        }

        /// <summary>
        /// Same four codes as the seed check, plus InvalidKey and ExceedNumberOfAttempts, which map
        /// to WrongPinCode and WrongPinCodeCardLocked.
        /// </summary>
        private bool CheckSetPinTask(DtcoSecurityAccess task)
        {
            return task.nrc == (byte)NegativeResponseCode.GeneralReject ||
                (byte)NegativeResponseCode.SubFunctionNotSupported == task.nrc ||
                (byte)NegativeResponseCode.IncorrectMessageLengthOrInvalidFormat == task.nrc ||
                (byte)NegativeResponseCode.ConditionsNotCorrect == task.nrc ||
                (byte)NegativeResponseCode.InvalidKey == task.nrc ||
                (byte)NegativeResponseCode.ExceedNumberOfAttempts == task.nrc;
        }

        /// <summary>
        /// Meant to be read once the set has finished. With no PIN step, the result comes from the
        /// calibration flag or the seed NRC. With a PIN step, Completed gives Ok and any other
        /// state maps the PIN task's NRC. Example: seed 00 01, then the node answers InvalidKey,
        /// gives WrongPinCode.
        /// </summary>
        public ActivationResults GetResult()
        {
            //if sendPinTask hasn't started executing
            if (this.sendPinTask == null)
            {
                if (alreadyInCalibration)
                {
                    return new ActivationResults(ActivationErrorCode.AlreadyInCalibrationMode);
                }
                else
                {
                    return new ActivationResults(GetActivationErrorCode(this.getSeedTask.Shielded.nrc, true));
                }
            }
            else
            {
                //if sendPinTask run successfully
                if (sendPinTask.Shielded.State == TaskState.Completed)
                {
                    return new ActivationResults(ActivationErrorCode.Ok);
                }
                //else if sendPinTask failed
                else
                {
                    return new ActivationResults(GetActivationErrorCode(sendPinTask.Shielded.nrc, false));
                }
            }
        }

        /// <summary>
        /// Maps an NRC to an ActivationErrorCode. fromRequestSeedTask picks between the seed and
        /// send-key variants where one NRC means different things: ConditionsNotCorrect gives
        /// ConditionsNotCorrect for the seed but PinNotNeededOrAlreadyThere for the PIN.
        /// </summary>
        private ActivationErrorCode GetActivationErrorCode(byte nrc, bool fromRequestSeedTask)
        {
            switch (nrc)
            {
                // Zero means no negative response was stored. This case never returns: it throws
                // the step's exception when one is set, and otherwise an "Unknown error."
                // exception.
                case 0: //Not a NegativeResponse
                    if (!fromRequestSeedTask)
                    {
                        if (sendPinTask.Shielded.Exception != null)
                            throw log.Error(sendPinTask.Shielded.Exception);
                    }
                    else
                    {
                        if (getSeedTask.Exception != null)
                            throw log.Error(getSeedTask.Shielded.Exception);
                    }
                    throw log.Error(new Exception("Unknown error."));

                case (byte)NegativeResponseCode.GeneralReject:
                    return ActivationErrorCode.GeneralReject;
                case (byte)NegativeResponseCode.SubFunctionNotSupported:
                    //Is it a negative response to requestSeed or sendKey?
                    if (fromRequestSeedTask)
                        return ActivationErrorCode.ValueOfAccessTypeNotValidRequestSeed;
                    else
                        return ActivationErrorCode.ValueOfAccessTypeNotValidSendKey;
                case (byte)NegativeResponseCode.IncorrectMessageLengthOrInvalidFormat:
                    if (fromRequestSeedTask)
                        return ActivationErrorCode.IncorrectMessageLengthRequestSeed;
                    else
                        return ActivationErrorCode.IncorrectMessageLengthSendKey;
                case (byte)NegativeResponseCode.ConditionsNotCorrect:
                    if (fromRequestSeedTask)
                        return ActivationErrorCode.ConditionsNotCorrect;
                    else
                        return ActivationErrorCode.PinNotNeededOrAlreadyThere;

                case (byte)NegativeResponseCode.InvalidKey:
                    return ActivationErrorCode.WrongPinCode;
                case (byte)NegativeResponseCode.ExceedNumberOfAttempts:
                    return ActivationErrorCode.WrongPinCodeCardLocked;

                // Any NRC not listed throws ArgumentOutOfRangeException, with the code shown by
                // its NegativeResponseCode name.
                default:
                    throw log.Error(new ArgumentOutOfRangeException(string.Format("There is no Activation error code for {0}.",
                         (NegativeResponseCode)nrc)));
            }
        }

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ActivateDtcoTask)));
    }

    /// <summary>
    /// Security-access task that remembers the negative response code it receives. nrc stays 0 when
    /// none arrived.
    /// </summary>
    internal class DtcoSecurityAccess : SecurityAccessTask
    {
        public byte nrc;

        internal DtcoSecurityAccess(IDiagnosticServices appLayer,
            ushort sa, ushort ta, TAType taType, byte type, byte[] data, int priority)
            : base(appLayer, sa, ta, taType, type, data, priority)
        {
        }

        protected override bool HandleNegativeConfirm(Communication.ApplicationLayerBase.NegativeConfirmParams parameters, Error.Iso14229NegativeResponseException exception)
        {
            // Stored before the base handler runs, so nrc holds the code whatever the base
            // handling does.
            this.nrc = parameters.responseCode;
            return base.HandleNegativeConfirm(parameters, exception);
        }
    }
}
