/*
 * Builds Tea2Plus parameter objects for a parameter code by joining caller-supplied metadata,
 * bindings and per-node read results, and caches each built parameter by code. The public build
 * methods clear Errors and check the cache. They then either match each binding to vehicle nodes
 * by the part number in its Msw and decode the bytes read for that node, or build value-less
 * parameters straight from the bindings. Per-node parameters are merged into one by MakeOne, which
 * rejects differing values and intersects enum options. MetaDatas, Bindings and ValueResults must
 * be set before building, and most read failures are gathered in Errors instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ExceptionHelper;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using ParameterException = Torronix.ApciPlus.Error.ParameterException;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

/// <summary>
/// One instance holds a cache that lives as long as it does; a code built once is returned as is by
/// GetParameter and GetParameterWithOnlyDefinition until HandleValueConflict removes it.
/// </summary>
internal class ParameterBuilder
{
    /// <summary>
    /// Cache of built parameters keyed by parameter code; GetParameter and
    /// GetParameterWithOnlyDefinition insert with Add after a failed lookup, while
    /// TryCreateParameter overwrites through the indexer.
    /// </summary>
    private readonly Dictionary<string, Tea2PlusParameter> parameters = new Dictionary<string, Tea2PlusParameter>();
    /// <summary>
    /// Used here only as the source named in the exception raised when a code yields no value-less
    /// parameter.
    /// </summary>
    private readonly IParameterDataSource parameterSource;

    /// <summary>
    /// Read only by CreateParameter: when true, the first collected error is thrown once any
    /// collected error carries an inner exception.
    /// </summary>
    private readonly bool throwExceptionOnError;
    /// <summary>
    /// Its Nodes are searched by MSW part number to map each binding onto concrete nodes.
    /// </summary>
    private readonly IVehicle vehicle;
    /// <summary>
    /// Shared by all instances; the fatal and error exceptions are logged through it before being
    /// thrown.
    /// </summary>
    private static readonly BothLogs log = new (new DoubleLog(typeof(ParameterBuilder)));

    public ParameterBuilder( bool throwExceptionOnError,IVehicle vehicle, IParameterDataSource parameterSource)
    {
        this.throwExceptionOnError = throwExceptionOnError;
        this.vehicle = vehicle;
        this.parameterSource = parameterSource;
        this.Errors = new List<ParameterException>();
    }

    /// <summary>
    /// Must be set before any build call; indexing it by an unknown code throws
    /// KeyNotFoundException rather than giving null.
    /// </summary>
    public IDictionary<string, IParameterMetadata> MetaDatas { get; set; }

    /// <summary>
    /// Bindings per code, looked up the same way as MetaDatas; an empty list makes value-less
    /// building return null.
    /// </summary>
    public IDictionary<string, IList<IParameterBinding>> Bindings { get; set; }

    /// <summary>
    /// Read results per node; every node matched by a binding and its node-name restriction must
    /// have an entry, since CreateParameters indexes it directly.
    /// </summary>
    public IDictionary<Tea2PlusNode, ReadNodeDataResult> ValueResults { get; set; }

    /// <summary>
    /// Returns the cached parameter for a code or builds and caches a new one. With values, a null
    /// build with no collected errors is fatal, while a null build with errors is returned uncached
    /// and the caller must inspect Errors. Without values, a null build raises
    /// ParameterDataSourceException.
    /// </summary>
    public Tea2PlusParameter GetParameter(string code, bool withValues)
    {
        // Errors describe only this call, so earlier results are dropped before the cache check; a
        // cache hit therefore leaves Errors empty.
        Errors.Clear();
        if (parameters.TryGetValue(code, out Tea2PlusParameter? parameter)) return parameter;

        IParameterMetadata metaData = MetaDatas[code];
        IList<IParameterBinding> bindings = Bindings[code];
        
        if (withValues)
        {
            parameter = this.CreateParameter(code, metaData, bindings);
            if (parameter == null && Errors.Count == 0)
                throw log.Fatal(new Exception($"Less values than bindings found for parameter code {code} and no exceptions."));
        }
        else
        {
            parameter = this.CreateParameterWithoutValues(code, metaData, bindings);
            if (parameter == null)
                throw log.Error(new ParameterDataSourceException(
                    this.parameterSource,
                    ParameterOperation.ParameterBindingRequest,
                    $"No binding found for parameter code {code}."));
        }

        // Only a non-null result is cached, so a code whose reads failed is built again on the
        // next call.
        if (parameter != null) parameters.Add(code, parameter);
        return parameter;
    }

    /// <summary>
    /// Like GetParameter but never throws for a null build, and a cached parameter spread over
    /// several nodes is rebuilt on every call from whatever ValueResults holds then. A successful
    /// build replaces any cached entry.
    /// </summary>
    public Tea2PlusParameter? TryCreateParameter(string code, bool withValues)
    {
        Errors.Clear();

        if (parameters.TryGetValue(code, out Tea2PlusParameter? parameter) && !parameter.IsOnMultipleNodes)
            return parameter;

        IParameterMetadata metaData = MetaDatas[code];
        IList<IParameterBinding> bindings = Bindings[code];

        if (withValues)
        {
            parameter = this.CreateParameter(code, metaData, bindings);
        }
        else
        {
            parameter = this.CreateParameterWithoutValues(code, metaData, bindings);
        }

        // The indexer, unlike Add, accepts an existing entry, which a rebuilt multi-node parameter
        // always has.
        if (parameter != null) parameters[code] = parameter;
        return parameter;
    }

    /// <summary>
    /// Builds a parameter with only its definition and diagnostic groups, with no binding or bytes.
    /// Errors is not cleared here, and a cached parameter of either kind is returned unchanged, so
    /// areTextsTranslated applies only when the code is first built.
    /// </summary>
    public Tea2PlusParameter GetParameterWithOnlyDefinition(string code, bool areTextsTranslated)
    {
        if (parameters.TryGetValue(code, out Tea2PlusParameter? parameter)) return parameter;
        IParameterMetadata metaData = MetaDatas[code];
        parameter = new Tea2PlusParameter(new Tea2PlusParameterId(code), metaData.Definition,
            metaData.DiagnosticObjectGroups);
        parameter.AreTextsTranslated = areTextsTranslated;
        parameters.Add(code, parameter);
        return parameter;
    }

    /// <summary>
    /// Returns the codes of node parameters whose binding equals none of the given bindings,
    /// compared with Equals; an empty map gives an empty list.
    /// </summary>
    private List<string> FindNodeParametersWithMissingBindings(
        IDictionary<Tea2PlusNode, Tea2PlusParameter> nodeParameters, IEnumerable<IParameterBinding> bindings)
    {
        List<string> nodeParameterCodesMissingInTheBindings = new();
        foreach (Tea2PlusParameter parameter in nodeParameters.Values)
            if (!bindings.Any(b => parameter.ParameterBinding.Equals(b)))
                nodeParameterCodesMissingInTheBindings.Add(parameter.Id.Code);
        return nodeParameterCodesMissingInTheBindings;
    }

    /// <summary>
    /// Joins the items with ", " and no trailing separator: ["A", "B", "C"] gives "A, B, C", and an
    /// empty list gives an empty string.
    /// </summary>
    private string PrintList(List<string> inp)
    {
        var sb = new System.Text.StringBuilder();
        for(int i = 0; i < inp.Count; i++)
        {
            sb.Append(inp[i] + (i < inp.Count - 1 ? ", " : ""));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reads per-node values through CreateParameters and merges them with MakeOne, which can throw
    /// on a value conflict.
    /// </summary>
    private Tea2PlusParameter? CreateParameter(string code, IParameterMetadata metaData,
        IEnumerable<IParameterBinding> bindings)
    {
        IDictionary<Tea2PlusNode, Tea2PlusParameter?> nodeParameters = this.CreateParameters(code, metaData, bindings);
        // Collected errors mean some read failed. An error is thrown only when the caller asked
        // for it and at least one collected error wraps a cause. With no node results, null is
        // returned and the errors stay in Errors.
        if (throwExceptionOnError && this.Errors.FirstOrDefault(e => e.InnerException != null) != null)
            throw this.Errors.First();

        if (nodeParameters.Count == 0)
        {
            return null;
        }

        // At least one node result exists here, which MakeOne relies on when it takes the first
        // value.
        return MakeOne(nodeParameters);
    }

    /// <summary>
    /// True when there is more than one binding, or when a single binding's part number matches
    /// more than one vehicle node; this decides whether failures are gathered into one
    /// partial-failure exception. Zero bindings give false.
    /// </summary>
    private bool ParameterPresentOnMultipleNodes(IEnumerable<IParameterBinding> bindings)
    {
        if (bindings.Count() > 1) return true;
        foreach (IParameterBinding binding in bindings)
            if (this.FindNodes(binding.Msw).Count() > 1)
                return true;
        return false;
    }

    /// <summary>
    /// Builds one parameter per matching node, keyed by node. Nodes whose read failed get no entry,
    /// so callers can detect failure through the collected Errors.
    /// </summary>
    private IDictionary<Tea2PlusNode, Tea2PlusParameter?> CreateParameters(string code, IParameterMetadata metadata,
        IEnumerable<IParameterBinding> bindings)
    {
        // Each matched node reassigns this variable to a clone of its current value before enum
        // narrowing.
        IParameterDefinition defintion = metadata.Definition;
        var id = new Tea2PlusParameterId(code);

        IDictionary<Tea2PlusNode, Tea2PlusParameter?> nodes = new Dictionary<Tea2PlusNode, Tea2PlusParameter?>();
        // Collects the first error per failed node and each successful node's parameter, but only
        // when bindings span several nodes; it reaches Errors after the loop only if some node
        // failed.
        var partialFail = new ParameterPartialFailException(new Tea2PlusParameterId(code));

        var bindingsIsOnMultipleNodes = this.ParameterPresentOnMultipleNodes(bindings);

        foreach (IParameterBinding binding in bindings)
        {
            // A binding that exposes supported enums may also restrict which nodes it applies to;
            // an empty restriction list counts as none, so every node with the part number is
            // used.
            IHaveSupportedEnums? enums = binding as IHaveSupportedEnums;
            List<NodeName>? nodeTypesAndNodePositionsList = null;
            if (enums != null)
            {
                nodeTypesAndNodePositionsList = enums.NodeTypesAndNodePositions;
                if (nodeTypesAndNodePositionsList != null && 
                    nodeTypesAndNodePositionsList.Count == 0)
                {
                    nodeTypesAndNodePositionsList = null;
                }
            }

            // Nodes are matched by the part number before any '_' in the Msw.
            foreach (Tea2PlusNode node in this.FindNodes(binding.Msw))
            {
                // With a restriction list, a node is kept only if family, type and position all
                // equal one entry; an entry for position 2 rejects an otherwise identical node at
                // position 1.
                if (nodeTypesAndNodePositionsList != null && 
                    node != null)
                {
                    Tea2PlusNode toCheck = node;
                    bool match = false;
                    foreach (var nodeName in nodeTypesAndNodePositionsList)
                    {
                        if (toCheck.NodeName.NodeFamily == nodeName.NodeFamily &&
                            toCheck.NodeName.NodeType == nodeName.NodeType &&
                            toCheck.NodeName.NodePosition == nodeName.NodePosition)
                        {
                            match = true;
                        }
                    }

                    if (!match)
                        continue;
                }

                // A node whose whole read failed yields no parameter. Across several nodes only
                // the first error per node is kept in partialFail; for a single node each error
                // becomes its own ParameterException in Errors.
                if (this.ValueResults[node].Errors.Count() > 0)
                {
                    if (bindingsIsOnMultipleNodes)
                    {
                        foreach (var ex in this.ValueResults[node].Errors)
                        {
                            if (!partialFail.FailedNodes.ContainsKey(node.Id))
                                partialFail.FailedNodes.Add(node.Id, ex);
                        }
                        
                        continue;
                    }
                    else
                    {
                        foreach (var ex in this.ValueResults[node].Errors)
                            this.Errors.Add(new ParameterException(node.Id, id, ex));

                        continue;
                    }
                }

                // The enum narrowing below is applied to this clone, never directly to
                // metadata.Definition.
                defintion = (IParameterDefinition)defintion.Clone();

                // Narrows the clone's enum options to those this binding lists; skipped when it
                // lists none.
                IHaveSupportedEnums? ihsEnum = binding as IHaveSupportedEnums;
                if (ihsEnum != null)
                {
                    if (ihsEnum.SupportedEnums?.Count > 0)
                    {
                        var enumUpdater = new EnumUpdater(ihsEnum.SupportedEnums);

                        enumUpdater.UpdateEnums(defintion.ValueRecord);
                    }
                }

                // Address bindings take their bytes from memory-range results, all others from
                // data-identifier results; a node with no such result or no Results map is skipped
                // without adding any error.
                if (binding.CurrentReadAccessType == ParameterAccessType.AddressParameter)
                {
                    if (this.ValueResults[node]?.MemoryRangeResult != null)
                    {
                        
                        Tea2PlusMemoryRange ranges = Tea2PlusMemoryRange.GetTea2PlusMemoryRange(binding.GetAddressBinding().MemoryRange);
                        
                        IDictionary<Tea2PlusMemoryRange, byte[]>? values =
                            this.ValueResults[node].MemoryRangeResult!.Results;

                        if (values != null)
                        {
                            // Null unless the responses together cover every byte of the bound
                            // range.
                            byte[]? buffer = GetNodeValue(values, ranges);

                            if (buffer != null)
                            {
                                var parameter = new Tea2PlusParameter(id, defintion, binding, buffer, metadata.DiagnosticObjectGroups)
                                {
                                    Presentation = metadata.Presentation,
                                };
                                
                                if (bindingsIsOnMultipleNodes)
                                {
                                    if (!partialFail.OkNodes.ContainsKey(node.Id))
                                    {
                                        partialFail.OkNodes.Add(node.Id, parameter);
                                    }
                                    parameter.IsOnMultipleNodes = true;
                                }

                                // TryAdd keeps the first parameter built for a node when several
                                // bindings reach it.
                                nodes.TryAdd(node, parameter);
                            }
                            else
                            {
                                // The exception is null when the node reported no memory-range
                                // errors, and is passed on as the cause as it is.
                                var exception = GetExceptionForMemoryRange(this.ValueResults[node].MemoryRangeResult?.Errors, ranges);
                                if (!bindingsIsOnMultipleNodes)
                                {
                                    this.Errors.Add(new ParameterException(node.Id, id, exception));
                                }
                                else
                                {
                                    if (!partialFail.FailedNodes.ContainsKey(node.Id))
                                    {
                                        partialFail.FailedNodes.Add(node.Id, exception);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (this.ValueResults[node]?.DataIdentifierResult != null)
                    {
                        IDictionary<ushort, byte[]>? values = this.ValueResults[node].DataIdentifierResult!.Results;

                        if (values != null)
                        {
                            IDIDParameterBinding didBinding = binding.GetDIDBinding();
                            // A matching DID entry with bytes gives a parameter; an entry with
                            // null bytes, or a missing entry while the result carries an error
                            // list, is recorded as a failure.
                            if (values.TryGetValue(didBinding.DataIdentifier, out byte[]? buffer))
                            {
                                if (buffer != null)
                                {
                                    var parameter = new Tea2PlusParameter(id, defintion, binding, buffer,
                                        metadata.DiagnosticObjectGroups);

                                    parameter.Presentation = metadata.Presentation;
                                    
                                    if (bindingsIsOnMultipleNodes)
                                    {
                                        if (!partialFail.OkNodes.ContainsKey(node.Id))
                                        {
                                            partialFail.OkNodes.Add(node.Id, parameter);
                                        }
                                        parameter.IsOnMultipleNodes = true;
                                    }
                                    
                                    nodes.TryAdd(node, parameter);
                                }
                                else
                                {
                                    var exception = GetExceptionForDid(this.ValueResults[node].DataIdentifierResult?.Errors, didBinding.DataIdentifier);
                                    if (!bindingsIsOnMultipleNodes)
                                    {
                                        this.Errors.Add(new ParameterException(node.Id, id, exception));
                                    }
                                    else
                                    {
                                        if (!partialFail.FailedNodes.ContainsKey(node.Id))
                                        {
                                            partialFail.FailedNodes.Add(node.Id, exception);
                                        }
                                    }
                                }
                            }
                            else if (this.ValueResults[node].DataIdentifierResult!.Errors != null)
                            {
                                var exception = GetExceptionForDid(this.ValueResults[node].DataIdentifierResult?.Errors, didBinding.DataIdentifier);
                                if (!bindingsIsOnMultipleNodes)
                                {
                                    this.Errors.Add(new ParameterException(node.Id, id, exception));
                                }
                                else
                                {
                                    if (!partialFail.FailedNodes.ContainsKey(node.Id))
                                    {
                                        partialFail.FailedNodes.Add(node.Id, exception);
                                    }
                                }
                            }
                            else
                            {
                                // This throw ends the whole build, whatever throwExceptionOnError
                                // says and whatever other nodes returned.
                                throw new ParameterException(node.Id, id, new Exception($"Parameter missing in response, and no errors."));
                            }
                        }
                    }
                }
            }
        }
        // A single ParameterException wrapping the partial failure, with its failed and successful
        // nodes, stands for all node failures of a multi-node parameter.
        if (bindingsIsOnMultipleNodes && partialFail.FailedNodes.Count > 0)
        {
            this.Errors.Add(new ParameterException(new Tea2PlusParameterId(code), partialFail));
        }

        // The map is empty when every node failed, was filtered out or had no result;
        // CreateParameter then returns null.
        return nodes;
    }
    
    /// <summary>
    /// Null when no errors were reported; otherwise the error the helper matches to this DID, or a
    /// generic DidDataException naming the DID when none matches.
    /// </summary>
    public static Exception? GetExceptionForDid(IList<Exception>? exceptions, ushort did)
    {
        if (exceptions == null) return null;
        if (!exceptions.Any()) return null;
        return DidExceptionHelper.FindException(exceptions, did) ?? new DidDataException(did, null, 0, "Did result is missing.");
    }

    /// <summary>
    /// Null when no errors were reported; otherwise the error the helper matches to this range, or
    /// a generic MemoryRangeException for the range when none matches.
    /// </summary>
    public static Exception? GetExceptionForMemoryRange(IList<Exception>? exceptions, Tea2PlusMemoryRange range)
    {
        if (exceptions == null) return null;
        if (!exceptions.Any()) return null;
        return MemoryRangeExceptionHelper.FindException(exceptions, range) ?? new MemoryRangeException(range, "MemoryRange result is missing.");
    }
    /// <summary>
    /// Assembles one requested range from possibly several response ranges, copying each overlap at
    /// its offset and marking it found; where responses overlap, the later one enumerated wins. For
    /// a request at 100 of size 4 and a response at 98 of size 4, the overlap is 100..101, so
    /// sourceOffset 2 and targetOffset 0 copy two bytes; bytes 2 and 3 stay unfound and null is
    /// returned unless another response covers 102..103.
    /// </summary>
    public static byte[]? GetNodeValue(IDictionary<Tea2PlusMemoryRange, byte[]> ranges, Tea2PlusMemoryRange memoryRange)
    {
        byte[] buffer = new byte[memoryRange.Size];

        // One flag per requested byte, set to 1 when some response supplied that byte.
        var foundBytes = new byte[memoryRange.Size];
        foundBytes.Initialize();

        foreach (KeyValuePair<Tea2PlusMemoryRange, byte[]> memoryRangeByte in ranges)
        {
            Tea2PlusMemoryRange response = memoryRangeByte.Key;
            byte[] values = memoryRangeByte.Value;

            IMemoryRange? rangeIntersection = memoryRange.Intersection(response);
            if (rangeIntersection == null) continue;

            // A different IMemoryRange type here makes this cast throw InvalidCastException.
            var commonRange = (Tea2PlusMemoryRange)rangeIntersection;

            long targetOffset = commonRange.MemoryAddress.Address - memoryRange.MemoryAddress.Address;
            long sourceOffset = commonRange.MemoryAddress.Address - response.MemoryAddress.Address;

            Array.Copy(values, sourceOffset, buffer, targetOffset, commonRange.Size);
            for (int i = 0; i < commonRange.Size; i++)
            {
                foundBytes[targetOffset + i] = 1;
            }
        }

        // Partial coverage counts as missing data; a buffer with zero-filled gaps is never
        // returned.
        if (foundBytes.Any(b => b == 0)) return null;
        return buffer;
    }

    /// <summary>
    /// Merges per-node parameters into the one returned to callers. A single node's parameter comes
    /// back with its node map attached. With several nodes, every value must equal the first
    /// node's, or HandleValueConflict throws; then enum options are intersected and display
    /// conditions combined.
    /// </summary>
    private Tea2PlusParameter MakeOne(IDictionary<Tea2PlusNode, Tea2PlusParameter?> nodeParameters)
    {
        Tea2PlusParameter parameter = nodeParameters.Values.First()!;
        string println = "";

        if (nodeParameters.Count == 1)
        {
            parameter.nodeParameters = nodeParameters.ToDictionary(n => n.Key.Id, p => p.Value!);
            return parameter;
        }

        // Conditions "A", "A" and "B" yield "A && B", later wrapped as "(A && B)"; if all are
        // empty the result is "" and DisplayCondition is left untouched.
        if (nodeParameters.Count > 1) println = CombineDisplayCondition(nodeParameters.Values);

        foreach (Tea2PlusParameter nodeParameter in nodeParameters.Values)
        {
            // The first differing value aborts the merge with an exception; values are compared
            // with the value's own Equals.
            if (!nodeParameter.Value.Equals(parameter?.Value))
                HandleValueConflict(nodeParameters, nodeParameter);
        }

        // When some node binding lists supported enums, a copy of the first such node parameter,
        // narrowed to the intersected options, replaces the first node's parameter as the result.
        Tea2PlusParameter? enumParameter = HandleEnumRecords(nodeParameters);
        if (enumParameter != null)
            parameter = enumParameter;

        if (println != "")
            parameter.DisplayCondition = "(" + println + ")";

        // Maps every node id to its own parameter, including the one returned.
        parameter.nodeParameters = nodeParameters.ToDictionary(n => n.Key.Id, p => p.Value!);

        return parameter;
    }
    
    /// <summary>
    /// Intersects supported enum options across all node parameters whose bindings list any.
    /// Returns null when none do, which leaves MakeOne's choice unchanged.
    /// </summary>
    private Tea2PlusParameter? HandleEnumRecords(IDictionary<Tea2PlusNode, Tea2PlusParameter?> nodeParameters)
    {
        Dictionary<string, List<string>>? intersectionOfEnums = null;
        Tea2PlusParameter? firstParameter = null;
        
        foreach (Tea2PlusParameter nodeParameter in nodeParameters.Values)
        {
            IHaveSupportedEnums? ihsEnum = nodeParameter.ParameterBinding as IHaveSupportedEnums;
            if (ihsEnum != null)
            {
                
                if (ihsEnum.SupportedEnums != null && ihsEnum.SupportedEnums.Count > 0)
                {
                    if (intersectionOfEnums == null)
                    {
                        // A copy of the first binding's dictionary is used as the accumulator, so
                        // UpdateEnumCollection does not write into that binding's own SupportedEnums.
                        intersectionOfEnums = ihsEnum.SupportedEnums.ToDictionary(p => p.Key, p => p.Value);
                        firstParameter = new Tea2PlusParameter(nodeParameter);
                    }
                    else
                    {
                        // Later bindings narrow shared keys to common options and add keys the
                        // accumulator lacks.
                        UpdateEnumCollection(nodeParameter, intersectionOfEnums);
                    }
                }
                
            }
        }
        
        if (intersectionOfEnums != null)
        {
            var enumUpdater = new EnumUpdater(intersectionOfEnums);

            enumUpdater.UpdateEnums(firstParameter!.Value);
        }

        return firstParameter;
    }

    /// <summary>
    /// Merges one binding's supported enums into the accumulator: shared keys keep only values
    /// present in both, new keys are added whole. {Mode: [a, b, c]} and {Mode: [b, c, d], Gear:
    /// [x]} give {Mode: [b, c], Gear: [x]}. The cast relies on HandleEnumRecords having checked the
    /// binding.
    /// </summary>
    private static void UpdateEnumCollection(
        Tea2PlusParameter parameter, 
        Dictionary<string, List<string>> intersectionOfEnums)
    {
        foreach (KeyValuePair<string, List<string>> pair in 
        ((IHaveSupportedEnums)parameter.ParameterBinding).SupportedEnums.ToList())
        {
            if (intersectionOfEnums.TryGetValue(pair.Key, out List<string>? bothValues))
            {
                intersectionOfEnums[pair.Key] = bothValues.Intersect(pair.Value).ToList();
            }
            else
            {
                intersectionOfEnums.Add(pair.Key, pair.Value);
            }
        }
}
    
    /// <summary>
    /// Joins distinct non-empty display conditions with " &amp;&amp; ", or returns "" when none has
    /// one.
    /// </summary>
    private static string CombineDisplayCondition(ICollection<Tea2PlusParameter> parameters)
    {
        IEnumerable<string> conditions = parameters
            .Where(p => !p.DisplayCondition.Equals(""))
            .Select(p => p.DisplayCondition)
            .Distinct();
        return conditions.Any() ? string.Join(" && ", conditions.ToArray()) : "";
    }

    /// <summary>
    /// Removes the code from the cache so a later call builds it again, then throws a logged
    /// ParameterException whose inner ParameterValueConflictException lists each node's parameter.
    /// The parameter argument only supplies the id.
    /// </summary>
    private void HandleValueConflict(IDictionary<Tea2PlusNode, Tea2PlusParameter> nodeParameters, Tea2PlusParameter parameter)
    {
        var details = new Dictionary<INodeId, IParameter>();

        foreach (KeyValuePair<Tea2PlusNode, Tea2PlusParameter> pair in nodeParameters)
        {
            details.Add(pair.Key.Id, pair.Value);
            // All entries share one code, so only the first removal finds it.
            if (parameters.ContainsKey(pair.Value.Id.Code)) parameters.Remove(pair.Value.Id.Code);
        }

        var valueConflict = new ParameterValueConflictException(details);
        var exception = new ParameterException(parameter.Id, valueConflict);

        throw log.Error(exception);
    }

    /// <summary>
    /// Resolves the node whose MSW part number equals the text before the first '_', so "P123_Ctrl"
    /// gives "P123". Single throws when no node or more than one matches, and a match that is not a
    /// Tea2PlusNode gives null.
    /// </summary>
    private Tea2PlusNode? FindNode(string msw)
    {
        string pn = msw;
        if (msw.Contains('_'))
        {
            string[] mswAndComponentName = msw.Split('_');
            pn = mswAndComponentName[0];
        }

        return vehicle.Nodes.Single(node => node.MswPartnumber.Equals(pn)) as Tea2PlusNode;
    }

    /// <summary>
    /// Same part-number rule as FindNode, but returns every match in the order of vehicle.Nodes and
    /// drops those that are not Tea2PlusNode; no match gives an empty list.
    /// </summary>
    private List<Tea2PlusNode> FindNodes(string msw)
    {
        string pn = msw;
        if (msw.Contains('_'))
        {
            string[] mswAndComponentName = msw.Split('_');
            pn = mswAndComponentName[0];
        }

        var matching = vehicle.Nodes.Where(node => node.MswPartnumber.Equals(pn));

        return matching.OfType<Tea2PlusNode>().ToList();
    }
    
    /// <summary>
    /// Errors from the latest GetParameter or TryCreateParameter call, cleared at their start and
    /// filled by CreateParameters.
    /// </summary>
    public List<ParameterException> Errors { get; private set; }
    
    /// <summary>
    /// Builds parameters that carry a binding but no bytes, one per node reached by the bindings.
    /// It neither reads ValueResults nor applies the node-name restriction that CreateParameters
    /// uses. An empty binding list returns null before any node lookup.
    /// </summary>
    private Tea2PlusParameter? CreateParameterWithoutValues(string code, IParameterMetadata metaData,
        IEnumerable<IParameterBinding>? bindings)
    {
        IList<IParameterBinding> bindingList = bindings as IList<IParameterBinding> ?? bindings.ToList();
        if (bindings != null && !bindingList.Any()) return null;

        var nodeParameters = new Dictionary<Tea2PlusNodeId, Tea2PlusParameter>();
        var definition = (IParameterDefinition)metaData.Definition.Clone();
        foreach (IParameterBinding binding in bindingList)
        {
            IHaveSupportedEnums? enums = binding as IHaveSupportedEnums;
            if (enums != null)
            {
                if (enums.SupportedEnums != null && enums.SupportedEnums.Count > 0)
                {
                    var enumUpdater = new EnumUpdater(enums.SupportedEnums);

                    // This narrows a copy of the metadata definition made for this request,
                    // and every parameter built here shares it.
                    enumUpdater.UpdateEnums(definition.ValueRecord);
                }
            }

            foreach (var node in this.FindNodes(binding.Msw))
            {
                // If two bindings resolve to the same node, the first one is kept.
                nodeParameters.TryAdd(node.Id, new Tea2PlusParameter(new Tea2PlusParameterId(code), definition, binding, metaData.DiagnosticObjectGroups));
            }
        }

        // Null if no binding matched any node.
        if (nodeParameters.Count == 0) return null;
        // The first node's parameter represents the code and holds the whole node map, itself
        // included.
        Tea2PlusParameter parameter = nodeParameters.First().Value;
        parameter.nodeParameters = nodeParameters;
        return parameter;
    }
}
