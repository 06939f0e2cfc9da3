/*
 * Converts ApciPlus wrapper responses, parameter exceptions, nodes, Ethernet settings and hardware
 * lists into the core value objects. Each static helper has AutoMapper's converter shape of
 * source, destination and ResolutionContext. Nested values are converted through ctx.Mapper, so
 * the helpers depend on the profile's other maps for ids, values, nodes, hardware and
 * ExceptionBase. When the source is null, a helper returns the destination it was given rather
 * than building a new object.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.Architecture;
using ElvaRo.ApciPlusWrapper.Commands.Node;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

/// <summary>
///     Represents an auto-mapper profile for converting ApciPlus Wrapper values into value objects.
/// </summary>
internal partial class ApciPlusWrapperToValueObjectProfile: Profile
{

    #region Methods

    /// <summary>
    /// Flattens one ParameterException into per-node outputs that all share the same parameter id
    /// as key. The first inner exception that is set decides the branch, in this order: partial
    /// failure, value conflict (only with a non-empty NodeParameters), missing fingerprint, and
    /// then the exception as a whole.
    /// </summary>
    private static IReadOnlyList<KeyValuePair<IParameterId, IListParameterOutput>> ExtractResults(
        ParameterException? parameterException, ResolutionContext ctx )
    {
        // A missing exception yields an empty list, not null, so callers can enumerate the result
        // without a check.
        if (parameterException == null)
        {
            return Array.Empty<KeyValuePair<IParameterId, IListParameterOutput>>();
        }

        // The parameter id is mapped once and reused as the key of every pair below.
        IParameterId pId = ctx.Mapper.Map<IParameterId>( parameterException.ParameterId );

        List<KeyValuePair<IParameterId, IListParameterOutput>> result = new();
        // Whenever a partial failure is present, it wins over any conflict or fingerprint
        // exception also set. Successful nodes are added before failed ones: 2 ok nodes and 1
        // failed node give 3 pairs, in that order.
        if( parameterException.ParameterPartialFailException != null )
        {
            if( !parameterException.ParameterPartialFailException.OkNodes.IsNullOrEmpty() )
            {
                List<KeyValuePair<IParameterId, IListParameterOutput>> okResults = parameterException.ParameterPartialFailException.OkNodes.Select( ok => {
                    ListParameterOutput value = new()
                    {
                        NodeId = ctx.Mapper.Map<INodeId>( ok.Key ),
                        Value  = ctx.Mapper.Map<IValue>( ok.Value.Value )
                    };
                    // The tuple keeps the source entry next to the output, but only the output
                    // reaches the pair below.
                    return (ok, output: value);
                } ).Select( a => {
                    return KeyValuePair.Create<IParameterId, IListParameterOutput>( pId, a.output );
                } ).ToList();
                result.AddRange( okResults );
            }

            if( !parameterException.ParameterPartialFailException.FailedNodes.IsNullOrEmpty() )
            {
                List<KeyValuePair<IParameterId, IListParameterOutput>> failResults = parameterException.ParameterPartialFailException.FailedNodes.Select( fail => {
                    // A failed node carries its mapped exception and leaves Value unset.
                    ListParameterOutput value = new()
                    {
                        NodeId = ctx.Mapper.Map<INodeId>( fail.Key ), ProdComException = ctx.Mapper.Map<ExceptionBase>( fail.Value )
                    };
                    return (fail, output: value);
                } ).Select( a => {
                    return KeyValuePair.Create<IParameterId, IListParameterOutput>( pId, a.output );
                } ).ToList();
                result.AddRange( failResults );
            }
        }
        else if( parameterException.ParameterValueConflictException != null && !parameterException.ParameterValueConflictException.NodeParameters.IsNullOrEmpty() )
        {
            // Conflicting node values are reported as Values, not as errors, one pair per node. If
            // NodeParameters is empty, control falls through to the fingerprint and fallback
            // checks instead.
            List<KeyValuePair<IParameterId, IListParameterOutput>> failResults = parameterException.ParameterValueConflictException.NodeParameters.Select( fail => {
                ListParameterOutput value = new()
                {
                    NodeId = ctx.Mapper.Map<INodeId>( fail.Key ), Value = ctx.Mapper.Map<IValue>( fail.Value.Value )
                };
                return (fail, output: value);
            } ).Select( a => {
                return KeyValuePair.Create<IParameterId, IListParameterOutput>( pId, a.output );
            } ).ToList();
            result.AddRange( failResults );
        }
        else if( parameterException.FingerprintMissingException != null )
        {
            // The inner exception is wrapped in a new core FingerprintMissingException with the
            // same message and kept as its inner exception. The node id comes from the outer
            // ParameterException.
            ListParameterOutput value = new()
            {
                ProdComException = new FingerprintMissingException( parameterException.FingerprintMissingException.Message,
                                                                     parameterException.FingerprintMissingException ),
                NodeId = ctx.Mapper.Map<INodeId>( parameterException.NodeId )
            };
            result.Add( KeyValuePair.Create<IParameterId, IListParameterOutput>( pId, value ) );
        }
        else
        {
            // Fallback: the whole parameter exception is mapped to a single error entry for the
            // exception's node.
            ListParameterOutput value = new()
            {
                ProdComException = ctx.Mapper.Map<ExceptionBase>( parameterException ), NodeId = ctx.Mapper.Map<INodeId>( parameterException.NodeId )
            };
            result.Add( KeyValuePair.Create<IParameterId, IListParameterOutput>( pId, value ) );
        }

        return result;
    }

    /// <summary>
    /// Produces one ListNodesResult per reported node, each carrying the response's shared error
    /// and progress. When there are no nodes, a single result still carries the error and progress,
    /// with Node left unset.
    /// </summary>
    private static IReadOnlyList<ListNodesResult> ConvertToListNodesResults( INodeResponse? src, IReadOnlyList<ListNodesResult> dest, ResolutionContext ctx )
    {
        if( src == null )
        {
            return dest;
        }

        // The error is mapped once, and that same instance is assigned to every result below.
        ExceptionBase? sourceException = ctx.Mapper.Map<ExceptionBase>( src.Error );
        if( src.Nodes is not null && src.Nodes.Any() )
        {
            List<ListNodesResult> results = new( src.Nodes.Count );
            foreach( global::ElvaRo.ApciPlusWrapper.Domain.INode node in src.Nodes )
            {
                ListNodesResult result = new()
                {
                    Error = sourceException, Progress = src.Progress, Node = ctx.Mapper.Map<INode>( node )
                };
                results.Add( result );
            }

            return results;
        }

        return new List<ListNodesResult>
        {
            new ListNodesResult { Error = sourceException, Progress = src.Progress }
        };
    }

    /// <summary>
    /// Picks the target node type from the runtime type of the source. Because the first matching
    /// pattern wins, a node matching ITea2PlusNode becomes an IIso15765CanNode even if it also
    /// matches ITea2Node. Any other type throws ArgumentOutOfRangeException with the node's text.
    /// </summary>
    private static INode? ConvertNode( global::ElvaRo.ApciPlusWrapper.Domain.INode? src, INode? dest, ResolutionContext ctx )
    {
        if( src == null )
        {
            return dest;
        }

        return src switch
        {
            ITea2PlusNode iso15765CanNode => ctx.Mapper.Map<IIso15765CanNode>( iso15765CanNode ),
            ITea2Node j1587Node => ctx.Mapper.Map<IJ1587Node>( j1587Node ),
            _ => throw new ArgumentOutOfRangeException( nameof( src ), $"{src}" )
        };
    }

    /// <summary>
    /// Maps A to A and B to B; any other enum value throws. The destination argument is ignored.
    /// </summary>
    private static EthernetType ConvertEthernetConfiguration( EthernetConfiguration src, EthernetType dest, ResolutionContext ctx )
    {
        return src switch
        {
            EthernetConfiguration.A => EthernetType.A,
            EthernetConfiguration.B => EthernetType.B,
            _ => throw new ArgumentOutOfRangeException( nameof( src ), $"{src}" )
        };
    }

    /// <summary>
    /// Progress is copied onto the mapped ConnectResult here because the result is mapped from
    /// ArchitectureResults alone. Without ArchitectureResults, a result holding only the progress
    /// is returned.
    /// </summary>
    private static ConnectResult ConvertConnectResult( IArchitectureResponse? src, ConnectResult dest, ResolutionContext ctx )
    {
        if( src == null )
        {
            return dest;
        }

        if( src.ArchitectureResults is not null )
        {
            ConnectResult result = ctx.Mapper.Map<ConnectResult>( src.ArchitectureResults );
            result.Progress = src.Progress;
            return result;
        }

        return new ConnectResult { Progress = src.Progress };
    }

    /// <summary>
    /// For Tea2Plus hardware, the first component whose module type is MainHW is mapped.
    /// FirstOrDefault passes null to the mapper when there is no such component. Legacy hardware
    /// yields null, and unknown types throw.
    /// </summary>
    private static Hardware? ConvertMainHardware( global::ElvaRo.ApciPlusWrapper.Domain.IHardwareComponents? src, Hardware? dest, ResolutionContext ctx )
    {
        if( src == null )
        {
            return dest;
        }

        return src switch
        {
            ITea2PlusHardwareComponents tea2PlusHardwareComponents => ctx.Mapper.Map<Hardware>( tea2PlusHardwareComponents.Components.FirstOrDefault(
                                                                                                    x => x.ModuleType ==
                                                                                                         Tea2PlusModuleType.MainHW ) ),
            ILegacyHardwareComponents => null,
            _ => throw new ArgumentOutOfRangeException( nameof( src ), $"{src}" )
        };
    }

    /// <summary>
    /// Maps every SubHW component in its original order, which gives an empty list when there are
    /// none. Legacy hardware yields null rather than an empty list, so callers must tell the two
    /// apart.
    /// </summary>
    private static List<Hardware>? ConvertSubHardwareList( global::ElvaRo.ApciPlusWrapper.Domain.IHardwareComponents? src, List<Hardware>? dest,
                                                           ResolutionContext ctx )
    {
        if( src == null )
        {
            return dest;
        }

        return src switch
        {
            ITea2PlusHardwareComponents tea2PlusHardwareComponents => tea2PlusHardwareComponents.Components.Where( component =>
                                                                                                                        component.ModuleType ==
                                                                                                                        Tea2PlusModuleType.SubHW )
                                                                                                .Select( hardwareList =>
                                                                                                             ctx.Mapper.Map<Hardware>(
                                                                                                                 hardwareList ) )
                                                                                                .ToList(),
            ILegacyHardwareComponents => null,
            _ => throw new ArgumentOutOfRangeException( nameof( src ), $"{src}" )
        };
    }

    #endregion

}
