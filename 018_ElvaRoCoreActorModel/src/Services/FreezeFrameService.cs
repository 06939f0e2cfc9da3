/*
 * Plans and then reads back freeze-frame data for J1587 faults. GetListParameterInputs groups
 * faults by node. For each node it asks a data source for the fixed freeze-frame codes plus
 * node-specific pairs of status and result codes, stores them with empty result slots, and returns
 * one list-parameter input per node. Callers then fill those slots through UpdateParameterResult
 * as values arrive, and finally call SetFreezeFramesIntoFaultList per node, which matches the read
 * PID arrays against each fault and attaches a time header and values. The three per-node
 * dictionaries are instance state shared by these calls and are never cleared. Errors in per-node
 * work are logged, not rethrown.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;

namespace ElvaRo.Core.ActorModel.Services;

/// <summary>
///     Responsible for generating the parameter list inputs for fault freeze frame, and
///     updating the fault list with freeze frame data after parameter values have been read.
/// </summary>
internal class FreezeFrameService : IFreezeFrameService
{
    #region Constants

    /// <summary>
    /// Seven fixed codes read for every node, in addition to the node-specific status and result
    /// codes the data source supplies.
    /// </summary>
    private const string FreezeFrameCountParam = "APU";
    private const string StatusParam = "APN";
    private const string PidValueParam = "APQ";
    private const string PidTypeParam = "APP";
    private const string FmiParam = "APL";
    private const string TimeOffsetParam = "APO";
    private const string TimeBetweenParam = "APS";

    #endregion

    #region Fields

    private readonly IMapperService mapperService;
    private readonly ILogService logService;
    private readonly IDataSourceFactory dataSourceFactory;
    /// <summary>
    /// Node string, then parameter code, then the read result. Every slot starts as null and stays
    /// null until UpdateParameterResult stores a value, and a null slot makes
    /// SetFreezeFramesIntoFaultList reject the whole node.
    /// </summary>
    private Dictionary<string, Dictionary<string, IParameter?>> readParameterResults = new();
    private readonly IReadOnlyList<string> freezeFrameParameters = new List<string>
    {
        FreezeFrameCountParam, StatusParam, PidValueParam, PidTypeParam, FmiParam, TimeOffsetParam, TimeBetweenParam
    };

    /// <summary>
    /// Per node, the status codes and result codes from the data source. GetFreezeFrameData pairs
    /// them by position, so entry i of one list belongs with entry i of the other.
    /// </summary>
    private Dictionary<string, IList<string>> freezeFrameStatusParameters = new();
    private Dictionary<string, IList<string>> freezeFrameResultParameters = new();

    #endregion

    #region Constructors

    public FreezeFrameService(
        ILogService logService,
        IMapperService mapperService,
        IDataSourceFactory dataSourceFactory)
    {
        this.logService = logService;
        this.mapperService = mapperService;
        this.dataSourceFactory = dataSourceFactory;
    }

    #endregion

    #region Methods

    public IReadOnlyList<IListParameterInput> GetListParameterInputs(
        IConnectionInformation connectionInformation,
        IProductInformation productInformation,
        IReadOnlyList<IJ1587Fault> faultList,
        IReadOnlyList<IJ1587Node> nodes)
    {
        var dataSource = dataSourceFactory.CreateDataSource(connectionInformation, productInformation);

        var listParameterInputs = new List<IListParameterInput>();

        var faultsGroupedByMid = faultList
            .GroupBy(fault => fault.NodeId)
            .ToDictionary(group => group.Key, group => group.ToList());

        // Each node is handled on its own, so a failure in one node is logged and only that node's
        // input is left out. The Add calls throw if the node's key already exists from an earlier
        // call on this instance, which skips that node.
        foreach (var groupedFaultItem in faultsGroupedByMid)
        {
            try
            {
                // First throws when a fault's NodeId has no matching node, and the catch below
                // turns that into a log entry.
                var node = nodes.First(n => n.Id.Equals(groupedFaultItem.Key));
                // These empty entries are replaced in GetFreezeFrameParameterListInput. If that
                // method throws, they stay empty, and SetFreezeFramesIntoFaultList then rejects
                // the node as an empty readout.
                readParameterResults.Add(node.ToString(), new Dictionary<string, IParameter?>());
                freezeFrameStatusParameters.Add(node.ToString(), new List<string>());
                freezeFrameResultParameters.Add(node.ToString(), new List<string>());

                var listParameterInput = GetFreezeFrameParameterListInput(dataSource, node);
                listParameterInputs.Add(listParameterInput);
            }
            catch (Exception e)
            {
                logService.Error($"Errored: {e.CreateReport()}");
            }
        }

        if (freezeFrameParameters.Count == 0)
        {
            throw new ArgumentException("No freeze Frame parameters found");
        }

        return listParameterInputs;
    }

    public void UpdateParameterResult(IMid nodeId, string parameterCode, IParameter? parameterValue)
    {
        // The outer entry for this key must already exist, or the indexer throws
        // KeyNotFoundException. The inner indexer adds or overwrites the slot for parameterCode.
        readParameterResults[GetKey(nodeId)][parameterCode] = parameterValue;
    }

    public void SetFreezeFramesIntoFaultList(IReadOnlyList<IJ1587Fault> faultList, IJ1587Node node)
    {
        try
        {
            var readParameterResult = readParameterResults[node.ToString()];
            // A parameter counts as failed if its slot was never filled, or if any of its values
            // carries a communication exception or has no value.
            var failedParameters = readParameterResult
                .Where(kvp => kvp.Value == null || kvp.Value.ParameterValues.Any(pv => pv.ProdComException != null || pv.Value == null))
                .Select(kvp => kvp.Key)
                .ToList();

            if (readParameterResult.IsNullOrEmpty() || !failedParameters.IsNullOrEmpty())
            {
                throw new ArgumentException($"Parameter Readout failed for one or more parameters: {string.Join(", ", failedParameters)} Node: {node}");
            }

            // Reads the first value of the count parameter as a scalar. A missing or non-double
            // value is treated as 0, which rejects the node.
            if (((readParameterResult[FreezeFrameCountParam].ParameterValues.FirstOrDefault()?.Value as DoubleValue)?.Value ?? 0) == 0)
            {
                throw new ArgumentException($"Freeze Frame count ({FreezeFrameCountParam}) is zero. Node: {node}");
            }

            // Node ids are compared by their string forms. Faults handled before a later exception
            // keep the FreezeFrame already assigned to them.
            foreach (var item in faultList.Where(x => x.NodeId.ToString() == node.Id.ToString()))
            {
                var freezeFrameResult = new J1587FaultFreezeFrame();
                freezeFrameResult.TimeHeader = GetFreezeFrameTimeHeader(node, readParameterResult);

                var data = new List<IJ1587FaultFreezeFrameData>();
                // The PID value array sets the number of frame slots. The status, type and FMI
                // arrays are read at the same index, and GetDoubleValue returns 0 for any index
                // past their end.
                for (var i = 0; i < GetDoubleArrayValue(readParameterResult, PidValueParam).Length; i++)
                {
                    var status = GetDoubleValue(readParameterResult, StatusParam, i);
                    var type = GetDoubleValue(readParameterResult, PidTypeParam, i);
                    var value = GetDoubleValue(readParameterResult, PidValueParam, i);
                    var freezeFrameIdentifier = GetDoubleValue(readParameterResult, FmiParam, i);
                    // A slot applies to this fault only if its status is neither 0 nor 255 and its
                    // PID value, FMI and type all equal the fault's identifier. For example,
                    // status 192 with matching PID, FMI and type adds that frame's data. Each
                    // matching slot adds a full set of entries from GetFreezeFrameData.
                    if (status != 0 && status != 255 && item.Identifier.Identifier == value && item.Identifier.Fmi == freezeFrameIdentifier && (byte)item.Identifier.Type == type)
                    {
                        var frame = GetFreezeFrameData((byte)status, node, readParameterResult);
                        data.AddRange(frame);
                    }
                }

                freezeFrameResult.Data = data;
                item.FreezeFrame = freezeFrameResult;
            }
        }
        catch (Exception e)
        {
            logService.Error($"Errored: {e.CreateReport()}");
        }
    }

    /// <summary>
    /// Builds the Parameter List Input for freeze frame parameters.
    /// </summary>
    private IListParameterInput GetFreezeFrameParameterListInput(IDataSource dataSource, IJ1587Node node)
    {
        var freezeFrameParametersDict = dataSource.GetFreezeFrameParameters();
        ArgumentNullException.ThrowIfNull(freezeFrameParametersDict, nameof(freezeFrameParametersDict));

        var midMswDst1Node = mapperService.Map<IMidMswDst1Tuple>(node);

        var freezeFrameParameterList = dataSource.GetParameterPropertiesData(freezeFrameParameters, midMswDst1Node);
        // Every one of the fixed codes must be known for this node, so the count has to equal the
        // fixed list's count exactly.
        if (freezeFrameParameterList.IsNullOrEmpty() || freezeFrameParameterList.Count != freezeFrameParameters.Count)
        {
            throw new ArgumentException("Freeze Frame Parameters not found in Msw.");
        }

        // The dictionary keys are the status codes and the values are the result codes. The two
        // lookups must return equal counts so they can later be paired by position.
        var freezeFrameStatusParameterList = dataSource.GetParameterPropertiesData(freezeFrameParametersDict.Keys.ToList(), midMswDst1Node);
        if (freezeFrameStatusParameterList.IsNullOrEmpty())
        {
            throw new ArgumentException("Freeze Frame Status Parameters can not be null or empty.");
        }

        var freezeFrameResultParameterList = dataSource.GetParameterPropertiesData(freezeFrameParametersDict.Values.ToList(), midMswDst1Node);
        if (freezeFrameResultParameterList.IsNullOrEmpty())
        {
            throw new ArgumentException("Freeze Frame Result Parameters can not be null or empty.");
        }

        if (freezeFrameResultParameterList.Count != freezeFrameStatusParameterList.Count)
        {
            throw new ArgumentException("Freeze Frame Result Parameters count mismatch.");
        }

        freezeFrameStatusParameters[node.ToString()] = [.. freezeFrameStatusParameterList];
        freezeFrameResultParameters[node.ToString()] = [.. freezeFrameResultParameterList];

        var nodeParameterCodes = GenerateParameterListToReadout(node, freezeFrameResultParameterList.ToList(), freezeFrameStatusParameterList.ToList());
        // Overwrites the placeholder created in GetListParameterInputs with one null slot for each
        // code to read.
        readParameterResults[node.ToString()] = nodeParameterCodes;
        return GetListParameterInput(nodeParameterCodes, node);
    }

    /// <summary>
    /// Returns a dictionary of parameter codes to readout, from fixed freeze frame parameters and node-specific freeze frame parameter results.
    /// </summary>
    private Dictionary<string, IParameter?> GenerateParameterListToReadout(IJ1587Node node, List<string> nodeResultParameters, List<string> nodeStatusParameters)
    {
        // The HashSet removes any code that occurs in more than one source, so each code is read
        // once and gets one slot.
        var nodeParameters = new HashSet<string>(freezeFrameParameters);
        nodeParameters.UnionWith(nodeResultParameters);
        nodeParameters.UnionWith(nodeStatusParameters);

        return nodeParameters.ToDictionary(param => param, _ => (IParameter?)null);
    }

    /// <summary>
    /// Builds the IListParameterInput from parameter codes and the node.
    /// </summary>
    private IListParameterInput GetListParameterInput(Dictionary<string, IParameter?> inputParameterCodes, IJ1587Node node)
    {
        var parameterFilters = new List<IListParameterFilter>();
        foreach (var code in inputParameterCodes)
        {
            // Builds one filter per parameter code. Every filter carries the same node, and the
            // node's id also goes on the input itself.
            parameterFilters.Add(new ParameterIdFilter
            {
                ParameterId = new Doid
                {
                    Code = code.Key
                },
                Node = node
            });
        }

        return new ListParameterInput
        {
            ParameterFilters = parameterFilters,
            NodeId = node.Id
        };
    }

    private double GetDoubleValue(Dictionary<string, IParameter?> results, string key, int index = 0)
    {
        var values = GetDoubleArrayValue(results, key);
        // Returns 0 when the array is absent, empty or shorter than index. A missing status
        // therefore reads the same as status 0, which callers treat as inactive.
        if (values.IsNullOrEmpty() || index >= values.Length)
        {
            return 0;
        }

        return values[index];
    }

    private double[] GetDoubleArrayValue(Dictionary<string, IParameter?> results, string key)
    {
        // Only the first ParameterValue is used, and it must be an array. Elements that are not
        // DoubleValue become 0, and a value that is not an array gives an empty array.
        return (results[key].ParameterValues.FirstOrDefault()?.Value as IArrayValue)?.ValueList.Select(value => (value as DoubleValue)?.Value ?? 0).ToArray() ?? [];
    }

    private IReadOnlyList<int> GetFreezeFrameTimeHeader(IJ1587Node node, Dictionary<string, IParameter?> results)
    {
        // The time between frames is read as a scalar, while the offset is the first element of an
        // array.
        var freezeTimeBetween = (results[TimeBetweenParam].ParameterValues.FirstOrDefault()?.Value as DoubleValue)?.Value ?? 0;
        var freezeTimeOffset = GetDoubleValue(results, TimeOffsetParam);

        // Five offsets relative to the fault frame at 0. With time between 10 and offset 3, this
        // gives -13, -3, 0, 7, 17. Each int cast truncates toward zero.
        return
        [
            ((int)(freezeTimeBetween + freezeTimeOffset)) * -1,
            ((int)freezeTimeOffset) * -1,
            0,
            (int)(freezeTimeBetween - freezeTimeOffset),
            (int)(freezeTimeBetween - freezeTimeOffset + freezeTimeBetween)
        ];
    }

    private IReadOnlyList<IJ1587FaultFreezeFrameData> GetFreezeFrameData(
        byte status,
        IJ1587Node node,
        Dictionary<string, IParameter?> results)
    {
        var data = new List<IJ1587FaultFreezeFrameData>();

        var nodeFreezeFrameStatusParameters = freezeFrameStatusParameters[node.ToString()];
        var nodeFreezeFrameResultParameters = freezeFrameResultParameters[node.ToString()];
        for (var i = 0; i < nodeFreezeFrameStatusParameters.Count; i++)
        {
            var freezeFrameData = new J1587FaultFreezeFrameData();

            var parameterValues = new List<IJ1587FaultFreezeFrameValue>();

            // Skips any pair whose status value is not positive or is at least uint.MaxValue, so
            // those pairs add no data entry.
            var statusValue = GetDoubleValue(results, freezeFrameStatusParameters[node.ToString()][i]);
            if (statusValue <= 0 || statusValue >= uint.MaxValue)
            {
                continue;
            }

            var resultParameter = nodeFreezeFrameResultParameters[i];
            var resultValues = results[resultParameter].ParameterValues;

            // Takes at most five values. A count of 3 gives 3, and counts of 5, 6 or more all give
            // 5.
            var valueCount = resultValues.Count >= 6 ? 5 : resultValues.Count;

            for (var j = 0; j < valueCount; j++)
            {
                // The validity flags come from the fault slot's status byte, with value j checking
                // bit 7 - j. For example, status 192 (binary 11000000) marks values 0 and 1 as
                // valid and values 2 to 4 as not valid.
                parameterValues.Add(new J1587FaultFreezeFrameValue
                {
                    IsValid = (status & (1 << (7 - j))) != 0,
                    Value = resultValues[j].Value
                });
            }

            freezeFrameData.ParameterId = results[resultParameter].Id;
            freezeFrameData.Values = parameterValues;
            data.Add(freezeFrameData);
        }

        return data;
    }

    private string GetKey(IMid nodeId)
    {
        // Prefixes "MID " to the id's string form. This string is the key UpdateParameterResult
        // uses to find the node's entry.
        return $"MID {nodeId}";
    }

    #endregion
}
