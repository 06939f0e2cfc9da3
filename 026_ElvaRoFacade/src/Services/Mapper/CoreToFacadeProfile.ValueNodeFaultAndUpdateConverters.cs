/*
 * Converts core-layer results and value objects into the ProdCom facade model, as private
 * converters of an AutoMapper profile. Most converters take (src, dest, ctx), return dest
 * unchanged when src is null, and otherwise pick a target interface or class from src's runtime
 * type, then pass the work back to ctx.Mapper for that pair; any kind they don't list throws. The
 * parameter converters build a response that always carries the source Progress, and an error
 * takes priority over a readout. The vehicle-update converters take only the source, build the
 * facade object field by field, and return null when the payload they need is absent.
 */
using AutoMapper;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;
using Dordera.ProdCom.Types.Model.Value;
using Dordera.ProdCom.Types.Services.ProductService;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using CoreValues = ElvaRo.Core.ValueObjects.ValueAggregate;
using System;
using System.Linq;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using IJ1587Node = ElvaRo.Core.ValueObjects.NodeAggregate.IJ1587Node;
using IJ1939Node = ElvaRo.Core.ValueObjects.NodeAggregate.IJ1939Node;
using J1587Node = Dordera.ProdCom.Types.Model.Node.J1587Node;
using J1939Node = Dordera.ProdCom.Types.Model.Node.J1939Node;

namespace ElvaRo.Facade.Services.Mapper
{
    internal partial class CoreToFacadeProfile : Profile
    {
        #region IValue
        /// <summary>
        /// Checks the cases top to bottom and the first match wins. So if a core value implements
        /// more than one of these interfaces, the earlier case decides the facade type; reordering
        /// cases can change the output.
        /// </summary>
        private Dordera.ProdCom.Types.Model.Value.IValue? ConvertValueToValue(ElvaRo.Core.ValueObjects.ValueAggregate.IValue? src, Dordera.ProdCom.Types.Model.Value.IValue? dest, ResolutionContext ctx)
        {
            // A null source returns dest as passed in, which may itself be null, so no exception
            // is raised for a missing value.
            if (src == null)
                return dest;


            switch (src)
            {

                case CoreValues.IStringValue value:
                    return ctx.Mapper.Map<IStringValue>(value);

                case CoreValues.IBoolValue value:
                    return ctx.Mapper.Map<IBoolValue>(value);
                case CoreValues.IBlobValue value:
                    return ctx.Mapper.Map<IBlobValue>(value);
                case CoreValues.IEnumValue value:
                    return ctx.Mapper.Map<IEnumValue>(value);
                case CoreValues.IAxisValue value:
                    return ctx.Mapper.Map<IAxisValue>(value);

                case CoreValues.IArrayValue value:
                    return ctx.Mapper.Map<IArrayValue>(value);
                case CoreValues.IBitfieldValue value:
                    return ctx.Mapper.Map<IBitfieldValue>(value);
                case CoreValues.IMatrixValue value:
                    return ctx.Mapper.Map<IMatrixValue>(value);

                case CoreValues.ISByteValue value:
                    return ctx.Mapper.Map<ISByteValue>(value);
                case CoreValues.IByteValue value:
                    return ctx.Mapper.Map<IByteValue>(value);
                case CoreValues.IShortValue value:
                    return ctx.Mapper.Map<IShortValue>(value);
                case CoreValues.IUShortValue value:
                    return ctx.Mapper.Map<IUShortValue>(value);
                case CoreValues.IIntegerValue value:
                    return ctx.Mapper.Map<IIntegerValue>(value);
                case CoreValues.IUIntegerValue value:
                    return ctx.Mapper.Map<IUIntegerValue>(value);
                case CoreValues.ILongValue value:
                    return ctx.Mapper.Map<ILongValue>(value);
                case CoreValues.IULongValue value:
                    return ctx.Mapper.Map<IULongValue>(value);

                case CoreValues.IFloatValue value:
                    return ctx.Mapper.Map<IFloatValue>(value);
                case CoreValues.IDoubleValue value:
                    return ctx.Mapper.Map<IDoubleValue>(value);


                case CoreValues.IStructValue value:
                    return ctx.Mapper.Map<IStructValue>(value);

                default:
                    // Any core value type not listed above, including a new value kind, fails here
                    // with its full type name in the message instead of returning a partly mapped
                    // object.
                    throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.");
            }
        }

        #endregion

        #region ListParametersResult

        /// <summary>
        /// Sets Progress on every non-null result. ParameterReadout is then filled from the error,
        /// from the parameter, or left unset when the result carries neither, which gives a
        /// progress-only response.
        /// </summary>
        private ParameterResponse? ConvertListParametersResultToParameterResponse(IListParametersResult? src, ParameterResponse? dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            var response = new ParameterResponse {Progress = src.Progress};

            if (src.Error != null)
            {
                // The identifier comes from src.Parameter?.Id, so when Parameter is missing the
                // mapper is still called, with a null id. The monitor converter skips that call
                // instead.
                response.ParameterReadout = new ParameterReadout
                {
                    ReadoutError = ctx.Mapper.Map<ProdComError>(src.Error),
                    ParameterIdentifier = ctx.Mapper.Map<IParameterIdentifier>(src.Parameter?.Id),
                };

                // Returning here means a result that has both Error and Parameter reports only the
                // error, with the parameter reduced to its identifier.
                return response;
            }

            if (src.Parameter != null)
                response.ParameterReadout = ctx.Mapper.Map<IParameterReadout>(src.Parameter);

            return response;
        }
        #endregion

        #region MonitorParameterResult

        /// <summary>
        /// Same precedence as the list converter: progress always, then error, then readout. When
        /// Parameter is null, the identifier is set to null directly without calling the mapper.
        /// </summary>
        private ParameterResponse? ConvertMonitorParameterResultToParameterResponse(IMonitorParametersResult? src,
            ParameterResponse? dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            var response = new ParameterResponse {Progress = src.Progress};

            if (src.Error != null)
            {
                response.ParameterReadout = new ParameterReadout
                {
                    ReadoutError = ctx.Mapper.Map<ProdComError>(src.Error),
                    ParameterIdentifier = src.Parameter != null
                        ? ctx.Mapper.Map<IParameterIdentifier>(src.Parameter.Id)
                        : null
                };

                return response;
            }

            if (src.Parameter != null)
                response.ParameterReadout = ctx.Mapper.Map<IParameterReadout>(src.Parameter);

            return response;
        }

        #endregion

        #region WriteParametersResult

        /// <summary>
        /// Only failures produce content. A successful write yields a response that has Progress
        /// and a null WriteParameterError, since the result's value is never mapped.
        /// </summary>
        private WriteParameterResponse? ConvertWriteParametersResultToWriteParameterResponse(IWriteParametersResult? src,
            WriteParameterResponse? dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            var response = new WriteParameterResponse {Progress = src.Progress};

            if (src.Error != null)
            {
                response.WriteParameterError = new WriteParameterError
                {
                    Error = ctx.Mapper.Map<ProdComError>(src.Error),
                    ParameterIdentifier = ctx.Mapper.Map<IParameterIdentifier>(src.ParameterId)
                };

                return response;
            }

            return response;
        }
        #endregion

        #region NodeId

        /// <summary>
        /// Maps the core node id kinds onto protocol-specific facade identifiers. Name-based and
        /// physical-address ids both become ISO 14229 identifiers, MIDs become J1587 identifiers,
        /// and J1939 ids stay J1939.
        /// </summary>
        private Dordera.ProdCom.Types.Model.Node.INodeIdentifier? ConvertToNodeIdentifier(
            ElvaRo.Core.ValueObjects.NodeAggregate.INodeId? src,
            Dordera.ProdCom.Types.Model.Node.INodeIdentifier? dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            // The message in the default arm is just src's ToString, so it identifies the instance
            // rather than its type.
            return src switch
            {
                INodeName node => ctx.Mapper.Map<IIso14229NodeIdentifier>(node),
                IPhysicalAddressNodeId node => ctx.Mapper.Map<IIso14229NodeIdentifier>(node),
                IMid node => ctx.Mapper.Map<IJ1587NodeIdentifier>(node),
                IJ1939NodeId node => ctx.Mapper.Map<IJ1939NodeIdentifier>(node),
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        #endregion

        #region ListNodesResult

        /// <summary>
        /// When a node is present, the whole response is mapped from the node and Progress is then
        /// overwritten from the result. Without a node, the response is mapped from Progress alone,
        /// which gives a progress-only response.
        /// </summary>
        private static NodeResponse? ConvertListNodesResult(IListNodesResult? src, NodeResponse? dest,
            ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            if (src.Node != null)
            {
                var response = ctx.Mapper.Map<NodeResponse>(src.Node);
                response.Progress = src.Progress;
                return response;
            }

            return ctx.Mapper.Map<NodeResponse>(src.Progress);
        }

        #endregion

        #region INode

        /// <summary>
        /// Has no null guard. A type pattern never matches null, so a null src falls through to the
        /// discard arm and throws ArgumentOutOfRangeException with an empty message. Both ISO 15765
        /// CAN and SOVD nodes map to the same Iso14229Node class.
        /// </summary>
        private static Dordera.ProdCom.Types.Model.Node.INode ConvertNode(ElvaRo.Core.ValueObjects.NodeAggregate.INode src,
            Dordera.ProdCom.Types.Model.Node.INode dest, ResolutionContext ctx) =>
            src switch
            {
                IIso15765CanNode node => ctx.Mapper.Map<Iso14229Node>(node),
                IIso15765SovdNode node => ctx.Mapper.Map<Iso14229Node>(node),
                IJ1587Node node => ctx.Mapper.Map<J1587Node>(node),
                IJ1939Node node => ctx.Mapper.Map<J1939Node>(node),
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };


        #endregion

        #region IFault

        /// <summary>
        /// Dispatches on the core fault's protocol: ISO 15765 faults become ISO 14229 faults, and
        /// J1587 and J1939 faults keep their protocol. An unlisted fault kind throws, with the
        /// runtime type of its Identifier as the message.
        /// </summary>
        private static Dordera.ProdCom.Types.Model.Fault.IFault? ConvertFault(ElvaRo.Core.ValueObjects.FaultAggregate.IFault? src,
            Dordera.ProdCom.Types.Model.Fault.IFault? dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            return src switch
            {
                ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765.IIso15765Fault fault => ctx.Mapper.Map<IIso14229Fault>(fault),
                ElvaRo.Core.ValueObjects.FaultAggregate.J1587.IJ1587Fault fault => ctx.Mapper.Map<IJ1587Fault>(fault),
                ElvaRo.Core.ValueObjects.FaultAggregate.J1939.IJ1939Fault fault => ctx.Mapper.Map<IJ1939Fault>(fault),
                _ => throw new ArgumentOutOfRangeException(nameof(src), src.Identifier.GetType().FullName)
            };
        }


        #endregion

        #region IFaultStatus

        /// <summary>
        /// Reduces the status flags to one value by fixed precedence: Active, Inactive,
        /// InactiveHealed, VerifiedOk, then Undefined. For example, a status with IsActive and
        /// IsVerifiedOk both set returns Active. A null status returns dest unchanged.
        /// </summary>
        private static Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus ConvertFaultStatus(ElvaRo.Core.ValueObjects.FaultAggregate.IFaultStatus? src, Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            if (src.IsActive)
                return TorronixFaultStatus.Active;

            if (src.IsInactive)
                return TorronixFaultStatus.Inactive;
            
            // Checked only when neither IsActive nor IsInactive is set, so a status that is both
            // inactive and healed is reported as Inactive, never InactiveHealed. Only ISO 15765
            // statuses carry this flag, and J1587 and J1939 statuses reach Undefined once the two
            // generic flags are false.
            if (src is ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765.IIso15765FaultStatus { IsInactiveHealed: true })
                return TorronixFaultStatus.InactiveHealed;
            
            // Reached only when InactiveHealed did not match, so an ISO 15765 status with both
            // IsInactiveHealed and IsVerifiedOk set is reported as InactiveHealed.
            if (src is ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765.IIso15765FaultStatus { IsVerifiedOk: true })
                return TorronixFaultStatus.VerifiedOk;
            
            return TorronixFaultStatus.Undefined;
        }


        #endregion

        #region SnapshotRecordNumber

        /// <summary>
        /// A one-to-one copy of the three named snapshot kinds. Any other underlying value, such as
        /// an integer cast to the enum, throws, and the message carries the enum's type name rather
        /// than the value.
        /// </summary>
        private static Dordera.ProdCom.Types.Model.Fault.SnapshotRecordType ConvertSnapshotRecordNumber(SnapshotRecordNumber src, Dordera.ProdCom.Types.Model.Fault.SnapshotRecordType dest, ResolutionContext ctx)
        {
            return src switch
            {
                SnapshotRecordNumber.StoredWhenConfirmed => Dordera.ProdCom.Types.Model.Fault.SnapshotRecordType.StoredWhenConfirmed,
                SnapshotRecordNumber.StoredAtPrefailed => Dordera.ProdCom.Types.Model.Fault.SnapshotRecordType.StoredAtPrefailed,
                SnapshotRecordNumber.All => Dordera.ProdCom.Types.Model.Fault.SnapshotRecordType.All,
                _ => throw new ArgumentOutOfRangeException(nameof(src), src.GetType().FullName),
            };

        }
    
        #endregion
            #region VehicleUpdateListResult

        /// <summary>
        /// Returns null when either src or its UpdatePackage is null. The src! further down holds
        /// because a non-null package can only come from a non-null src. All other fields are
        /// copied as they are.
        /// </summary>
        private static Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.UpdatePackageInfo? ConvertVehicleUpdateListResult(
            IVehicleUpdateListResult? src)
        {
            var updatePackage = src?.UpdatePackage;

            if (updatePackage == null)
                return null;


            // Origins strings are matched exactly and case-sensitively. Anything other than
            // "Remote" or "Proximity" becomes Remote, so ["Proximity", "proximity"] maps to
            // [Proximity, Remote]. A null Origins list stays null rather than becoming an empty
            // list.
            return new UpdatePackageInfo()
            {
                UpdatePackageId = updatePackage.UpdatePackageId,
                UpdateName = updatePackage.UpdateName,
                Origins = updatePackage.Origins?.Select(o => o switch
                {
                    "Remote" => Origins.Remote,
                    "Proximity" => Origins.Proximity,
                    _ => Origins.Remote,
                }).ToList(),
                Notes = updatePackage.Notes,
                UserActivity = updatePackage.UserActivity,
                Preconditions = updatePackage.Preconditions,
                ExecutionConditions = updatePackage.ExecutionConditions,
                Duration = updatePackage.Duration,
                Size = updatePackage.Size,
                Progress = src!.Progress
            };
        }
        #endregion
        #region VehicleUpdateExecuteResult

        /// <summary>
        /// Returns null when src or its status is missing. Phase, Status and State are carried
        /// across by name: each value's ToString is parsed into the facade enum ignoring case, and
        /// a name with no match becomes null instead of throwing. Step and Progress are copied
        /// directly.
        /// </summary>
        private static Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteStatus? ConvertVehicleUpdateExecuteResult(
            IVehicleUpdateExecuteResult? src)
        {
            var vehicleUpdateStatus = src?.VehicleUpdateStatus;

            if (vehicleUpdateStatus == null)
                return null;

            return new ExecuteStatus()
            {
                Phase = Enum.TryParse<ExecutePhase>(vehicleUpdateStatus.Phase.ToString(), true, out var parsedPhase)
                    ? parsedPhase
                    : null,
                Status = Enum.TryParse<ExecuteStatusType>(vehicleUpdateStatus.Status.ToString(), true, out var parsedStatus)
                    ? parsedStatus
                    : null,
                Step = vehicleUpdateStatus.Step,
                State = Enum.TryParse<ExecuteState>(vehicleUpdateStatus.State.ToString(), true, out var parsedState)
                    ? parsedState
                    : null,
                Progress = vehicleUpdateStatus.Progress
            };
        }
        #endregion

        #region FilePushResult

        /// <summary>
        /// Only a null src gives null. Every non-null result produces a status, even if its package
        /// id is null.
        /// </summary>
        private static Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.FilePushStatus? ConvertFilePushResult(
                IFilePushResult? src)
        {
            if (src == null)
                return null;
            
            return new FilePushStatus
            {
                UpdatePackageId = src.UpdatePackageId,
                Progress = src.Progress
            };
        }
        #endregion
        #region VehicleReportResult

        private static Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.VehicleReport? ConvertVehicleReportResult(IVehicleReportResult? src)
        {
            // The null-conditional check covers both a null src and a null VehicleReportInfo, so
            // either one yields null rather than an empty report.
            if (src?.VehicleReportInfo == null)
                return null;
            
            return new VehicleReport
            {
                ResourceName = src.VehicleReportInfo.ResourceName,
                Progress = src.Progress
            };
        }
        #endregion
    }
}
