/*
 * Prepares and sends one ISO 14229 DynamicallyDefineDataIdentifier request as a ServiceTask,
 * physically addressed from sa to ta. The constructor picks a parameter shape from the
 * sub-function and fills it once, before the task runs. Defining by identifier copies a source DID
 * with a size and a 1-based position. Defining by memory address uses the parameter's memory
 * binding shifted by the offset. Clearing needs only the dynamic DID. ExecuteRequest sends the
 * prepared parameters, and every confirmation is accepted.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using DynamicallyDefineDataIdentifier = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// Internal task for DynamicallyDefineDataIdentifier.Request
    /// </summary>
    class DynamicDataIdentifierTask : ServiceTask
    {
        private readonly DynamicallyDefineDataIdentifierSubFunction subFunction;
        private readonly ushort dddid;
        private readonly DefineDynamicDataIdentifierRequest.RangedParameter rangedParameter;
        /// <summary>
        /// Built once in the constructor and reused by every ExecuteRequest call.
        /// </summary>
        DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams RequestParameters;
        
        /// <summary>
        /// Passes a null rangedParameter, which only the clear sub-function tolerates. The define
        /// sub-functions dereference it and throw NullReferenceException during construction.
        /// </summary>
        internal DynamicDataIdentifierTask(IDiagnosticServices appLayer, ushort sa, ushort ta, int priority, DynamicallyDefineDataIdentifierSubFunction subFunction, ushort dddid)
            : this(appLayer, sa, ta, priority, subFunction, dddid, null)
        {
        }

        /// <summary>
        /// The base receives the DynamicallyDefineDataIdentifier service and physical addressing,
        /// and it stores sa, ta and taType before this body runs.
        /// </summary>
        internal DynamicDataIdentifierTask(IDiagnosticServices appLayer, ushort sa, ushort ta, int priority, DynamicallyDefineDataIdentifierSubFunction subFunction, ushort dddid, DefineDynamicDataIdentifierRequest.RangedParameter rangedParameter)
            : base(appLayer, appLayer.DynamicallyDefineDataIdentifier, sa, ta, TAType.Physical, priority)
        {
            this.subFunction = subFunction;
            this.dddid = dddid;
            this.rangedParameter = rangedParameter;
            // Built here, so an unsupported sub-function or a missing binding fails when the task
            // is created, not when it is sent.
            this.RequestParameters = CreateRequestParams();
        }

        private DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams CreateRequestParams()
        {
            DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams parameters;
            switch (subFunction)
            {
                case DynamicallyDefineDataIdentifierSubFunction.defineByIdentifier:
                    parameters = new DynamicallyDefineDataIdentifier.ByIdentifierRequestParams();
                    // Add creates the single record, and the fields below fill it in place.
                    DynamicallyDefineDataIdentifier.IdentifierRecord identifierRecord = ((DynamicallyDefineDataIdentifier.ByIdentifierRequestParams)parameters).Add();
                    identifierRecord.OriginalDataIdentifier = rangedParameter.Parameter.ParameterBinding.GetDIDBinding().DataIdentifier;
                    identifierRecord.DataSize = (byte)rangedParameter.DataSize;
                    // The position is 1-based. For example, offset 0 gives position 1 and offset 3
                    // gives position 4.
                    identifierRecord.PositionInDataRecord = (byte)(1 + rangedParameter.Offset);
                    break;

                case DynamicallyDefineDataIdentifierSubFunction.defineByMemoryAddress:
                    // Uses fixed widths of 5 address bytes and 4 size bytes.
                    parameters = new DynamicallyDefineDataIdentifier.ByMemoryRequestParams();
                    ((DynamicallyDefineDataIdentifier.ByMemoryRequestParams)parameters).NumberOfBytesInAddress = 5;
                    ((DynamicallyDefineDataIdentifier.ByMemoryRequestParams)parameters).NumberOfBytesInSize = 4;
                    // The start address is the binding's address plus the offset. For example,
                    // base 0x1000 with offset 8 reads from 0x1008 for DataSize bytes.
                    DynamicallyDefineDataIdentifier.MemoryRecord memoryRecord =
                        new DynamicallyDefineDataIdentifier.MemoryRecord(
                            rangedParameter.Parameter.ParameterBinding.GetAddressBinding().MemoryRange.MemoryAddress.MemoryIdentifier,
                            rangedParameter.Parameter.ParameterBinding.GetAddressBinding().MemoryRange.MemoryAddress.Address + rangedParameter.Offset,
                            rangedParameter.DataSize);
                    ((DynamicallyDefineDataIdentifier.ByMemoryRequestParams)parameters).Add(memoryRecord);
                    break;

                case DynamicallyDefineDataIdentifierSubFunction.clearDynamicallyDefinedDataIdentifier:
                    // Carries nothing beyond the common fields set after the switch.
                    parameters = new DynamicallyDefineDataIdentifier.ClaerDynamicDidRequestParam();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
            // These common fields apply to all three shapes. The positive response is not
            // suppressed, so the ECU is expected to reply.
            parameters.AddressInfo = new AI(sa, ta, taType);
            parameters.SuppressPositiveResponse = false;
            parameters.DynamicallyDefinedDataIdentifier = this.dddid;
            return parameters;
        }

        /// <summary>
        /// Returns true for every confirmation without inspecting it.
        /// </summary>
        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            return true;
        }

        protected override void ExecuteRequest()
        {
            // BeforeSendingRequest comes from ServiceTask and is handed to the service as its
            // pre-send callback.
            AppLayer.DynamicallyDefineDataIdentifier.Request(RequestParameters, BeforeSendingRequest); 
        }
    }
}
