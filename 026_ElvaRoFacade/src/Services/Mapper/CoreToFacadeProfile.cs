/*
 * Converts core-side value objects into the facade's ProdCom model types, as custom converters
 * inside an AutoMapper profile. Most converters share one shape: a null source returns the
 * destination passed in, a switch on the source's runtime subtype picks the concrete facade type,
 * and ctx.Mapper.Map does the nested work, with an AutoMapperMappingException for unknown
 * subtypes. Result converters build a response carrying Progress. When the source has an Error,
 * the readout holds only the mapped error and conversion stops there. Missing node names or
 * identifiers become the profile's EmptyNodeName or EmptyIso14229NodeIdentifier placeholders
 * rather than null.
 */
using AutoMapper;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Value;
using Dordera.ProdCom.Types.Services.ProductService;
using Hardware = Dordera.ProdCom.Types.Model.Node.Hardware;
using IConnectionSpeed = Dordera.ProdCom.Types.Model.Connection.IConnectionSpeed;
using IConnectionInformation = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionInformation;
using IFault = Dordera.ProdCom.Types.Model.Fault.IFault;
using IFaultResult = ElvaRo.Core.Interfaces.Results.IFaultResult;
using IHardware = ElvaRo.Core.ValueObjects.NodeAggregate.IHardware;
using IIso15765CanConnectionInformation = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IIso15765CanConnectionInformation;
using IIso15765FaultIdentifier = ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765.IIso15765FaultIdentifier;
using IIso15765NodeId = ElvaRo.Core.ValueObjects.NodeAggregate.IIso15765NodeId;
using IIso15765CanNode = ElvaRo.Core.ValueObjects.NodeAggregate.IIso15765CanNode;
using IIso15765SovdNode = ElvaRo.Core.ValueObjects.NodeAggregate.IIso15765SovdNode;
using IIso15765WriteNodeResult = ElvaRo.Core.Interfaces.Results.IIso15765WriteNodeResult;
using IJ1587ConnectionInformation = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IJ1587ConnectionInformation;
using IJ1587FaultIdentifier = ElvaRo.Core.ValueObjects.FaultAggregate.J1587.IJ1587FaultIdentifier;
using IJ1587WriteNodeResult = ElvaRo.Core.Interfaces.Results.IJ1587WriteNodeResult;
using IJ1939ConnectionInformation = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IJ1939ConnectionInformation;
using IJ1939FaultIdentifier = ElvaRo.Core.ValueObjects.FaultAggregate.J1939.IJ1939FaultIdentifier;
using IJ1939FaultResult = ElvaRo.Core.ValueObjects.FaultAggregate.J1939.IJ1939FaultResult;
using IListParameterOutput = ElvaRo.Core.ValueObjects.ParameterAggregate.IListParameterOutput;
using IDoid = ElvaRo.Core.ValueObjects.ParameterAggregate.IDoid;
using IControlParametersResult = ElvaRo.Core.Interfaces.Results.IControlParametersResult;
using INodeIdentifier = Dordera.ProdCom.Types.Model.Node.INodeIdentifier;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using IPgn = ElvaRo.Core.ValueObjects.ParameterAggregate.IPgn;
using IPid = ElvaRo.Core.ValueObjects.ParameterAggregate.IPid;
using IPpid = ElvaRo.Core.ValueObjects.ParameterAggregate.IPpid;
using IPhysicalAddressNodeId = ElvaRo.Core.ValueObjects.NodeAggregate.IPhysicalAddressNodeId;
using IWriteNodeResult = ElvaRo.Core.Interfaces.Results.IWriteNodeResult;
using IWriteParameterInput = ElvaRo.Core.ValueObjects.ParameterAggregate.IWriteParameterInput;
using ISovdConnectionInformation = ElvaRo.Core.ValueObjects.ArchitectureAggregate.ISovdConnectionInformation;
using ConnectionStatus = Dordera.ProdCom.Types.Model.Connection.ConnectionStatus;
using ProdComConnectionStatus = ElvaRo.Core.ValueObjects.ProdComAggregate.ConnectionStatus;
using ProdComPackageState = ElvaRo.Core.ValueObjects.PackageAggregate.PackageState;
using Software = Dordera.ProdCom.Types.Model.Node.Software;
using ISoftware = ElvaRo.Core.ValueObjects.NodeAggregate.ISoftware;
using IValue = ElvaRo.Core.ValueObjects.ValueAggregate.IValue;
using IStringValue = ElvaRo.Core.ValueObjects.ValueAggregate.IStringValue;

namespace ElvaRo.Facade.Services.Mapper;

internal partial class CoreToFacadeProfile : Profile
{
    /// <summary>
    /// Maps each of the seven core package states to the facade state of the same name; dest is
    /// never read, and any other value throws.
    /// </summary>
    private PackageState ConvertPackageState(ProdComPackageState src, PackageState dest)
    {
        return src switch
        {
            ProdComPackageState.DownloadPending => PackageState.DownloadPending,
            ProdComPackageState.Downloading => PackageState.Downloading,
            ProdComPackageState.Cached => PackageState.Cached,
            ProdComPackageState.ReportPending => PackageState.ReportPending,
            ProdComPackageState.Reporting => PackageState.Reporting,
            ProdComPackageState.Reported => PackageState.Reported,
            ProdComPackageState.Failed => PackageState.Failed,
            _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
        };
    }

    /// <summary>
    /// Connecting shows as Reconnecting and Disconnecting as Disconnected, as the facade has no
    /// state of its own for them. Any value outside these four throws.
    /// </summary>
    private ConnectionStatus ConvertConnectionStatus(ProdComConnectionStatus src, ConnectionStatus dest)
    {
        // The result depends only on src; dest is ignored.
        return src switch
        {
            ProdComConnectionStatus.Connected => ConnectionStatus.Connected,
            ProdComConnectionStatus.Connecting => ConnectionStatus.Reconnecting,
            ProdComConnectionStatus.Disconnected => ConnectionStatus.Disconnected,
            ProdComConnectionStatus.Disconnecting => ConnectionStatus.Disconnected,
            _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
        };
    }

    /// <summary>
    /// Both ISO 15765 CAN and SOVD connection information become an IIso14229ConnectionSpeed, while
    /// J1587 and J1939 keep their own speed types. Arms are tried in order, so a source
    /// implementing several of these interfaces takes the first match.
    /// </summary>
    private IConnectionSpeed ConvertConnectionInformation(IConnectionInformation src, IConnectionSpeed dest, ResolutionContext ctx)
    {
        // A null source leaves the existing destination value in place instead of throwing.
        if (src == null)
        {
            return dest;
        }

        return src switch
        {
            IIso15765CanConnectionInformation canConnInfo => ctx.Mapper.Map<IIso14229ConnectionSpeed>(canConnInfo),
            ISovdConnectionInformation sovdConnInfo => ctx.Mapper.Map<IIso14229ConnectionSpeed>(sovdConnInfo),
            IJ1587ConnectionInformation j1587ConnInfo => ctx.Mapper.Map<IJ1587ConnectionSpeed>(j1587ConnInfo),
            IJ1939ConnectionInformation j1939ConnInfo => ctx.Mapper.Map<IJ1939ConnectionSpeed>(j1939ConnInfo),
            _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
        };
    }

    /// <summary>
    /// Converts a J1939 fault result. An error wins over any fault or lamp data, and Fault and
    /// Lamps are mapped independently when present.
    /// </summary>
    private FaultResponse ConvertJ1939FaultResult(IJ1939FaultResult src, FaultResponse dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // The incoming dest is replaced, not updated, so nothing from a previous destination
        // survives.
        dest = new FaultResponse
        {
            Progress = src.Progress
        };

        if (src.Error != null)
        {
            // On error the readout carries only ReadoutError, with no fault or lamps, even if the
            // source also has them.
            dest.FaultsReadout = new FaultsReadout
            {
                ReadoutError = ctx.Mapper.Map<ProdComError>(src.Error)
            };

            return dest;
        }

        var faultsReadout = new FaultsReadout();

        if (src.Fault != null)
        {
            faultsReadout.Fault = ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Fault.IFault>(src.Fault);
        }

        if (src.Lamps != null)
        {
            faultsReadout.Lamps = ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Fault.IJ1939Lamps>(src.Lamps);
        }

        // FaultsReadout is assigned only when at least one part exists. For example, Fault null
        // and Lamps null leaves it unassigned, so callers see no readout rather than an empty one.
        if (faultsReadout.Fault != null || faultsReadout.Lamps != null)
        {
            dest.FaultsReadout = faultsReadout;
        }

        return dest;
    }

    /// <summary>
    /// Same error-first rule as the J1939 converter, but the whole core fault maps in one call to
    /// IFaultsReadout instead of being built piece by piece.
    /// </summary>
    private FaultResponse ConvertFaultResult(IFaultResult src, FaultResponse dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        dest = new FaultResponse
        {
            Progress = src.Progress
        };

        if (src.Error != null)
        {
            dest.FaultsReadout = new FaultsReadout
            {
                ReadoutError = ctx.Mapper.Map<ProdComError>(src.Error)
            };

            return dest;
        }

        if (src.Fault != null)
        {
            // With neither Error nor Fault, the response carries only Progress.
            dest.FaultsReadout = ctx.Mapper.Map<IFaultsReadout>(src.Fault);
        }

        return dest;
    }

    /// <summary>
    /// Flattens the inputs: each input's ParameterFilters entries become one output each, with the
    /// parameter identifier from the key, the value from the value, and the input's node identifier
    /// repeated. For example, two inputs with three and one filters give four outputs, the first
    /// three sharing the first node identifier.
    /// </summary>
    private IReadOnlyList<Dordera.ProdCom.Types.Model.Parameter.WriteParameterInput> ConvertWriteParameterInputList(IReadOnlyList<IWriteParameterInput> src, IReadOnlyList<Dordera.ProdCom.Types.Model.Parameter.WriteParameterInput> dest, ResolutionContext ctx)
    {
        // A null or empty source returns dest rather than an empty list.
        if (src == null || !src.Any())
        {
            return dest;
        }

        return src
            .SelectMany(wpi => wpi.ParameterFilters, (wpi, pf) => new Dordera.ProdCom.Types.Model.Parameter.WriteParameterInput
            {
                NodeIdentifier = ctx.Mapper.Map<INodeIdentifier>(wpi.NodeId),
                ParameterIdentifier = ctx.Mapper.Map<IParameterIdentifier>(pf.Key),
                Value = ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Value.IValue>(pf.Value)
            })
            .ToList();
    }

    /// <summary>
    /// ISO 15765 write results map to the ISO 14229 facade response and J1587 results to their own
    /// type; any other subtype throws.
    /// </summary>
    private IWriteNodeResponse ConvertWriteNodeResult(IWriteNodeResult src, IWriteNodeResponse dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return src switch
        {
            IIso15765WriteNodeResult iso15765NodeResult => ctx.Mapper.Map<IIso14229WriteNodeResponse>(iso15765NodeResult),
            IJ1587WriteNodeResult j1587WriteNodeResult => ctx.Mapper.Map<IJ1587WriteNodeResponse>(j1587WriteNodeResult),
            _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
        };
    }

    /// <summary>
    /// Unlike the other converters, a null source returns null rather than dest.
    /// </summary>
    private NodeValueParameterReadout ConvertListParameterOutputToNodeValueParameterReadout(IListParameterOutput src, NodeValueParameterReadout dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }

        // A missing NodeId is replaced by EmptyIso14229NodeIdentifier, so SourceNodeIdentifier is
        // not left null. Value and ReadoutError are both mapped whether or not the other is
        // present.
        var nodeValueParameterReadout = new NodeValueParameterReadout
        {
            SourceNodeIdentifier = src.NodeId != null ? ctx.Mapper.Map<INodeIdentifier>(src.NodeId) : EmptyIso14229NodeIdentifier,
            Value = ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Value.IValue>(src.Value),
            ReadoutError = ctx.Mapper.Map<IProdComError>(src.ProdComException)
        };

        return nodeValueParameterReadout;
    }

    /// <summary>
    /// Builds a single readout: an error gives a readout with only ReadoutError; otherwise
    /// InputOutputId becomes the parameter identifier and CurrentValue the current value.
    /// </summary>
    private ControlParameterReadout ConvertControlParametersResultToControlParameterReadout(IControlParametersResult src, ControlParameterReadout dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        if (src.Error != null)
        {
            return new ControlParameterReadout
            {
                ReadoutError = ctx.Mapper.Map<ProdComError>(src.Error)
            };
        }

        return new ControlParameterReadout
        {
            ParameterIdentifier = ctx.Mapper.Map<IParameterIdentifier>(src.InputOutputId),
            CurrentValue = ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Value.IValue>(src.CurrentValue),
        };
    }

    /// <summary>
    /// Wraps a control-parameter result in a response that always carries Progress when the source
    /// is not null.
    /// </summary>
    private ControlParameterResponse ConvertControlParametersResultToControlParameterResponse(IControlParametersResult src, ControlParameterResponse dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var controlParameterResponse = new ControlParameterResponse
        {
            Progress = src.Progress
        };

        // Error first: the nested readout holds only the mapped error and the response is returned
        // at once.
        if (src.Error != null)
        {
            controlParameterResponse.ControlParameterReadout = new ControlParameterReadout
            {
                ReadoutError = ctx.Mapper.Map<ProdComError>(src.Error)
            };
            return controlParameterResponse;
        }

        // The readout is built by mapping the whole source to IControlParameterReadout. Without an
        // InputOutputId and without an error, the response carries only Progress.
        if (src.InputOutputId != null)
        {
            controlParameterResponse.ControlParameterReadout = ctx.Mapper.Map<IControlParameterReadout>(src);
        }

        return controlParameterResponse;
    }

    /// <summary>
    /// Copies the string into a new StringValue; the passed-in dest is used only when the source is
    /// null.
    /// </summary>
    private StringValue ConvertStringValue(IStringValue src, StringValue dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return new StringValue()
        {
            Value = src.Value
        };
    }

    /// <summary>
    /// A CAN node with no Id yields EmptyNodeName, so callers always get a NodeName object for a
    /// non-null node.
    /// </summary>
    private NodeName ConvertIso15765CanNodeToNodeName(IIso15765CanNode src, NodeName dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        if (src.Id == null)
        {
            return EmptyNodeName;
        }

        return ctx.Mapper.Map<NodeName>(src.Id);
    }

    /// <summary>
    /// Same rule as the CAN node converter, applied to SOVD nodes.
    /// </summary>
    private NodeName ConvertIso15765SovdNodeToNodeName(IIso15765SovdNode src, NodeName dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        if (src.Id == null)
        {
            return EmptyNodeName;
        }

        return ctx.Mapper.Map<NodeName>(src.Id);
    }

    /// <summary>
    /// Dispatches on the core fault-identifier subtype. Core ISO 15765 identifiers become facade
    /// ISO 14229 identifiers, and J1587 and J1939 keep their protocol.
    /// </summary>
    private IFaultIdentifier ConvertFaultIdentifier(ElvaRo.Core.ValueObjects.FaultAggregate.IFaultIdentifier src, IFaultIdentifier dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return src switch
        {
            IJ1587FaultIdentifier j1587FaultId => ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Fault.IJ1587FaultIdentifier>(j1587FaultId),
            IIso15765FaultIdentifier iso15765FaultId => ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Fault.IIso14229FaultIdentifier>(iso15765FaultId),
            IJ1939FaultIdentifier j1939FaultId => ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Fault.IJ1939FaultIdentifier>(j1939FaultId),
            _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
        };
    }

    /// <summary>
    /// A core node id is either a node name or a physical address. A name gives an identifier with
    /// only NodeName set. An address gives EmptyNodeName plus the address cast to int as
    /// SourceAddress.
    /// </summary>
    private Iso14229NodeIdentifier ConvertIso15765NodeIdToIso14229NodeIdentifier(IIso15765NodeId src, Iso14229NodeIdentifier dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return src switch
        {
            INodeName nodeName => new Iso14229NodeIdentifier
            {
                NodeName = ctx.Mapper.Map<NodeName>(nodeName)
            },
            IPhysicalAddressNodeId physicalAddressNodeId => new Iso14229NodeIdentifier
            {
                NodeName = EmptyNodeName,
                SourceAddress = (int)physicalAddressNodeId.PhysicalAddress
            },
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
        };
    }

    /// <summary>
    /// Hardware is always built for a non-null source, even when the part number is not numeric.
    /// </summary>
    private Hardware ConvertHardware(IHardware src, Hardware dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }
            
        // The TryParse result is ignored, so a non-numeric or null part number leaves partNumber
        // at 0. For example, "12345" gives 12345, while "AB12" gives 0, with SerialNumber still
        // copied.
        int.TryParse(src.PartNumber, out var partNumber);

        return new Hardware
        {
            PartNumber = partNumber,
            SerialNumber = src.SerialNumber
        };
    }

    /// <summary>
    /// Unlike ConvertHardware, an unusable part number yields dest instead of an object with part
    /// number 0.
    /// </summary>
    private Dordera.ProdCom.Types.Model.Node.Software ConvertSoftware(ISoftware src, Dordera.ProdCom.Types.Model.Node.Software dest, ResolutionContext ctx)
    {
        // Null, empty and whitespace-only part numbers all return dest.
        if (src?.PartNumber == null || string.IsNullOrWhiteSpace(src.PartNumber))
        {
            return dest;
        }

        // int.TryParse with default styles accepts leading and trailing whitespace and a sign, so
        // " 42 " gives 42, while "42A" or a value beyond int range returns dest.
        if (!int.TryParse(src.PartNumber, out var partNumberInt))
        {
            return dest;
        }

        return new Software
        {
            PartNumber = partNumberInt
        };
    }

    /// <summary>
    /// Dispatches on the parameter id subtype. A Doid becomes a code parameter identifier, and Pid,
    /// Ppid and Pgn each map to their own identifier type; anything else throws.
    /// </summary>
    private IParameterIdentifier ConvertParameterIdToParameterIdentifier(IParameterId src, IParameterIdentifier dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return src switch
        {
            IDoid doid => ctx.Mapper.Map<ICodeParameterIdentifier>(doid),
            IPid pid => ctx.Mapper.Map<IPidParameterIdentifier>(pid),
            IPpid ppid => ctx.Mapper.Map<IPpidParameterIdentifier>(ppid),
            IPgn pgn => ctx.Mapper.Map<IPgnParameterIdentifier>(pgn),
            _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
        };
    }
}
