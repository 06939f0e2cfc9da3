/*
 * Turns parameter-list requests and vehicle node data into AutoMapper filter expressions for two
 * parameter backends, TEA2 and TEA2+. The constructor registers every map. The private converters
 * do the work and call back into ctx.Mapper, so one request passes through several maps. First,
 * input filters are grouped or split by kind and turned into one backend filter each. These are
 * then combined under an AND expression. Node converters then either add an ECU filter to that
 * expression (ISO 15765 CAN) or fill node details into its existing filters (J1587). Most
 * converters return the incoming destination unchanged when their source is null or empty.
 */
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using PolicyFlags = ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags;

namespace ElvaRo.Core.ActorModel.Services.Mapper
{
    /// <summary>
    /// Maps between DTO filter expressions regarding ECU DocR parameters and own<br />
    /// filter expressions regarding ECU DocR parameters.<br />
    /// </summary>
    internal class FilterExpressionWrapperProfile : Profile
    {
        #region Constructors and destructor
        /// <summary>
        /// Map order does not matter here, because AutoMapper resolves maps by type pair when Map
        /// is called; a converter that calls ctx.Mapper.Map fails at run time unless a map for that
        /// type pair is registered in this profile or elsewhere.
        /// </summary>
        public FilterExpressionWrapperProfile() : base()
        {
            this.CreateMap<IListParameterInput, IFilterExpression<ITea2ParameterFilter>, FilterExpression<ITea2ParameterFilter>>()
                .ConvertUsing(ConvertListParameterInputToTea2ParameterFilterExpression);
            this.CreateMap<IListParameterInput, IFilterExpression<ITea2PlusParameterFilter>, FilterExpression<ITea2PlusParameterFilter>>()
                .ConvertUsing(ConvertListParameterInputToTea2PlusParameterFilterExpression);

            this.CreateMap<IReadOnlyList<IListParameterFilter>, IFilterExpression<ITea2ParameterFilter>, FilterExpression<ITea2ParameterFilter>>()
                .ConvertUsing(ConvertListParameterFilterToTea2ParameterFilterExpression);
            this.CreateMap<IReadOnlyList<IListParameterFilter>, IFilterExpression<ITea2PlusParameterFilter>, FilterExpression<ITea2PlusParameterFilter>>()
                .ConvertUsing(ConvertListParameterFilterToTea2PlusParameterFilterExpression);

            // Sends each identifier kind to its own filter map. The DOID, PID and PPID target maps
            // are not registered in this profile.
            CreateMap<IParameterId, ITea2ParameterFilter>()
                .ConvertUsing(ConvertParameterIdToTea2ParameterFilter);

            // Used by the input and list conversions below, so that a list of one filter kind
            // becomes at most one TEA2 filter.
            CreateMap<IReadOnlyList<IListParameterFilter>, ITea2ParameterFilter>()
                .ConvertUsing(ConvertListParameterFilterToTea2ParameterFilter);
            CreateMap<IReadOnlyList<IListParameterFilter>, ITea2PlusParameterFilter>()
                .ConvertUsing(ConvertListParameterFilterToTea2PlusParameterFilter);

            // Used by the TEA2+ policy branch, which maps a list of policy filters element by
            // element.
            CreateMap<IPolicyFlagsFilter, IParameterPolicy>()
                .ConvertUsing(ConvertPolicyFlagsFilterToParameterPolicy);
            // Used by the TEA2 list conversion to get parameter levels from a policy filter.
            CreateMap<IPolicyFlagsFilter, IReadOnlyList<byte>>()
                .ConvertUsing(ConvertPolicyFlagsFilterToTea2Levels);

            // Called through ctx.Mapper from the parameter policy conversion with the nullable
            // flag value.
            CreateMap<PolicyFlags?, ApciPlusWrapper.Domain.PolicyFlags>()
                .ConvertUsing(ConvertPolicyFlags);
            // Builds one tuple per J1587 node: Mid from Id, Msw from MainSoftware, and Dst1 from
            // the first DataList entry, or its default value when the list is empty.
            this.CreateMap<IJ1587Node, IMidMswDst1Tuple, MidMswDst1Tuple>()
                .ForMember(dest => dest.Mid, opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.Msw, opt => opt.MapFrom(src => src.MainSoftware))
                .ForMember(dest => dest.Dst1, opt => opt.MapFrom(src => src.DataList.FirstOrDefault()));

            // -------------------- J1587 --------------------
            this.CreateMap<IReadOnlyList<IJ1587Node>, IFilterExpression<ITea2ParameterFilter>, FilterExpression<ITea2ParameterFilter>>()
                .ConvertUsing(ConvertJ1587NodesToTea2ParameterFilterExpression);
            // Adds one ECU filter built from all the given CAN nodes to an existing TEA2+
            // expression.
            this.CreateMap<IReadOnlyList<IIso15765CanNode>, IFilterExpression<ITea2PlusParameterFilter>, FilterExpression<ITea2PlusParameterFilter>>()
                .ConvertUsing(ConvertIso15765NodesToTea2ParameterFilterExpression);

            #region ISO15765
            // MswsAndFamilies is filled from the node list, so each node becomes one part-number
            // and family tuple through the maps below.
            this.CreateMap<IReadOnlyList<IIso15765CanNode>, IParameterMswNodeFamilyFilter, ParameterMswNodeFamilyFilter>()
                .ForMember(dest => dest.MswsAndFamilies, opt => opt.MapFrom(src => src));

            // Single-node version: the node is wrapped in a one-element tuple list by the map on
            // the next registration.
            this.CreateMap<IIso15765CanNode, IParameterMswNodeFamilyFilter, ParameterMswNodeFamilyFilter>()
                .ForMember(dest => dest.MswsAndFamilies, opt => opt.MapFrom(src => src));

            // Same as the list version, but for one CAN node.
            this.CreateMap<IIso15765CanNode, IFilterExpression<ITea2PlusParameterFilter>, FilterExpression<ITea2PlusParameterFilter>>()
                .ConvertUsing(ConvertIso15765NodeToTea2ParameterFilterExpression);

            // Wraps the tuple of a single node in a new one-element list.
            CreateMap<IIso15765CanNode, IReadOnlyList<Tuple<string, ushort>>>()
                .ConvertUsing((src, dest, ctx) => new List<Tuple<string, ushort>>() { ctx.Mapper.Map<Tuple<string, ushort>>(src) });

            // Used for each node when MswsAndFamilies is filled.
            CreateMap<IIso15765CanNode, Tuple<string, ushort>>()
                .ConvertUsing(ConvertIso15765ToTuple);
            #endregion
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Never produces levels. A null filter or a missing flag returns dest, which is usually
        /// null. Any flag value reaches the throwing default branch.
        /// </summary>
        private IReadOnlyList<byte> ConvertPolicyFlagsFilterToTea2Levels(IPolicyFlagsFilter src, IReadOnlyList<byte> dest, ResolutionContext ctx)
        {
            // The null-conditional check covers both a null filter and a filter with no flag set.
            if (src?.PolicyFlags is null)
            {
                return dest;
            }
            var policyFlags = src.PolicyFlags.Value;
            // No flag of these policy flags has a level list, so every flag throws, which means
            // any policy filter fails on TEA2.
            switch (policyFlags)
            {
                default:
                    throw new ArgumentOutOfRangeException(nameof(policyFlags), $"{policyFlags} can NOT be converted.");
            }
        }

        /// <summary>
        /// Translates the core flag to the wrapper flag of the same name, one case per value.
        /// </summary>
        private ApciPlusWrapper.Domain.PolicyFlags ConvertPolicyFlags(PolicyFlags? src, ApciPlusWrapper.Domain.PolicyFlags dest)
        {
            // A null flag maps to NoFlags instead of throwing.
            if (src is null)
            {
                return ApciPlusWrapper.Domain.PolicyFlags.NoFlags;
            }
            ApciPlusWrapper.Domain.PolicyFlags flag;

            // Switching on the nullable value compares it with each enum constant, and null was
            // already handled above. A value without a matching case, such as a combined bit
            // value, throws.
            switch (src)
            {
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.NoFlags:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.NoFlags;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.ReportUpdates:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.ReportUpdates;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.ReportValue:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.ReportValue;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.SumAllOccurrences:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.SumAllOccurrences;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.NotChecked:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.NotChecked;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.NotIncludedInDownloadable:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.NotIncludedInDownloadable;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.Configurable:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.Configurable;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.PersistValue:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.PersistValue;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.ValueAvailableImmediately:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.ValueAvailableImmediately;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.TransferAtReplaceEcu:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.TransferAtReplaceEcu;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.ElementwiseAssignmentAllowed:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.ElementwiseAssignmentAllowed;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.RemoteUpdateAllowedAnytime:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.RemoteUpdateAllowedAnytime;
                    break;
                case ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags.HasPostProcessingRule:
                    flag = ApciPlusWrapper.Domain.PolicyFlags.HasPostProcessingRule;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(src), $"{src.Value} can NOT be converted.");
            }
            return flag;
        }

        /// <summary>
        /// Returns null when there is no flag, so callers get no policy instead of an empty one.
        /// Otherwise the flag is sent through the PolicyFlags map registered above.
        /// </summary>
        private IParameterPolicy ConvertPolicyFlagsFilterToParameterPolicy(IPolicyFlagsFilter src, IParameterPolicy dest, ResolutionContext ctx)
        {
            return src?.PolicyFlags is null ? null : new ApciPlusWrapper.Domain.ParameterPolicy
            {
                Flags = ctx.Mapper.Map<ApciPlusWrapper.Domain.PolicyFlags>(src.PolicyFlags)
            };
        }

        /// <summary>
        /// Makes a (main software part number, node family) pair. A missing part number becomes an
        /// empty string and a missing family becomes 0. For example, part "A" with no node name
        /// gives ("A", 0).
        /// </summary>
        private Tuple<string, ushort> ConvertIso15765ToTuple(IIso15765CanNode src, Tuple<string, ushort> dest)
        {
            if (src == null)
            {
                // A null node returns dest, which AutoMapper passes as null unless a destination
                // object was supplied.
                return dest;
            }
            return Tuple.Create(src.MainSoftware?.PartNumber ?? "", src.NodeName?.Family ?? ushort.MinValue);
        }

        /// <summary>
        /// Needs an existing expression. A null node or null expression returns dest unchanged.
        /// </summary>
        private FilterExpression<ITea2PlusParameterFilter> ConvertIso15765NodeToTea2ParameterFilterExpression(IIso15765CanNode src, FilterExpression<ITea2PlusParameterFilter> dest, ResolutionContext ctx)
        {
            if (src is null || dest is null)
            {
                return dest;
            }
            #region Get filter
            // Goes through the node-to-family-filter map, so the node's main software and family
            // end up in MswsAndFamilies.
            var ecuFilter = ctx.Mapper.Map<IParameterMswNodeFamilyFilter>(src);
            #endregion
            switch (dest.OpType)
            {
                case FilterOperation.And:
                    // Copies the current filters so that dest is not changed. The result is a new
                    // AND expression that has one more filter, the ECU filter.
                    var conjunctionFilters = dest.Filters.ToList();
                    conjunctionFilters.Add(ecuFilter);
                    return new FilterExpression<ITea2PlusParameterFilter>(FilterOperation.And, conjunctionFilters.ToArray());
                // Only AND expressions can take the ECU filter. Any other operation throws instead
                // of changing the meaning of the expression.
                default:
                    throw new ArgumentOutOfRangeException(nameof(dest.OpType), $"'{dest.OpType}' can NOT be converted.");
            }
        }

        /// <summary>
        /// Same as the single-node version, but one ECU filter holds the tuples of all the nodes.
        /// </summary>
        private FilterExpression<ITea2PlusParameterFilter> ConvertIso15765NodesToTea2ParameterFilterExpression(IReadOnlyList<IIso15765CanNode> src, FilterExpression<ITea2PlusParameterFilter> dest, ResolutionContext ctx)
        {
            // IsNullOrEmpty is not a System.Linq method. Here it stops both a null and an empty
            // node list from adding an empty ECU filter.
            if (src.IsNullOrEmpty() || dest is null)
            {
                return dest;
            }
            #region Get filter
            var ecuFilter = ctx.Mapper.Map<IParameterMswNodeFamilyFilter>(src);
            #endregion
            switch (dest.OpType)
            {
                case FilterOperation.And:
                    var conjunctionFilters = dest.Filters.ToList();
                    conjunctionFilters.Add(ecuFilter);
                    return new FilterExpression<ITea2PlusParameterFilter>(FilterOperation.And, conjunctionFilters.ToArray());
                default:
                    throw new ArgumentOutOfRangeException(nameof(dest.OpType), $"'{dest.OpType}' can NOT be converted.");
            }
        }

        /// <summary>
        /// Unlike the CAN conversions, this one changes the filters inside dest in place and
        /// returns the same expression object.
        /// </summary>
        private FilterExpression<ITea2ParameterFilter> ConvertJ1587NodesToTea2ParameterFilterExpression(IReadOnlyList<IJ1587Node> src, FilterExpression<ITea2ParameterFilter> dest, ResolutionContext ctx)
        {
            if (src.IsNullOrEmpty() || dest is null)
            {
                return dest;
            }

            #region Get mids to set
            // Every node Id value is cast to byte. Zero is not filtered out here, unlike the mids
            // list in the TEA2 list conversion.
            var mids = src.Select(x => (byte)x.Id.Value).ToList();
            #endregion
            // The filters are copied with ToList because List.ForEach is called on the copy. Every
            // PidFilter gets the same mids list instance.
            dest.Filters.OfType<PidFilter>().Select(pf => pf).ToList()
                .ForEach(pf => pf.Mids = mids);
            // PPID and parameter code filters get node tuples from the J1587 tuple map, and the
            // node list is mapped again for each filter.
            dest.Filters.OfType<PpidFilter>().Select(pf => pf).ToList()
                .ForEach(ppf => ppf.Msws = ctx.Mapper.Map<IReadOnlyList<IMidMswDst1Tuple>>(src));
            dest.Filters.OfType<Tea2ParameterCodeFilter>().Select(pf => pf).ToList()
                .ForEach(cf => cf.Msws = ctx.Mapper.Map<IReadOnlyList<IMidMswDst1Tuple>>(src));
            return dest;
        }

        /// <summary>
        /// Builds at most one TEA2 filter. Rules are checked in order: parameter codes or levels
        /// first, then PIDs, then PPIDs. For example, a list that has both a DOID with code "X" and
        /// a PID 100 yields only a code filter, and the PID is dropped.
        /// </summary>
        private ITea2ParameterFilter ConvertListParameterFilterToTea2ParameterFilter(IReadOnlyList<IListParameterFilter> src, ITea2ParameterFilter dest, ResolutionContext ctx)
        {
            if (src.IsNullOrEmpty())
            {
                return dest;
            }
            #region Separate filters
            // Node objects are taken from every filter, not only from parameter id filters.
            // Distinct uses the node type's equality.
            var j1587Nodes = src.Where(pf => pf?.Node is not null).Select(pf => pf.Node).OfType<IJ1587Node>().Distinct().ToList();
            // Ids of 0 or less are dropped, and the rest are cast to byte. For example, node ids
            // 0, 17 and 17 give mids [17].
            var mids = j1587Nodes.Where(n => n?.Id is not null).Select(n => n.Id).Distinct().ToList().Where(ni => ni.Value > 0).Select(ni => (byte)ni.Value).ToList();
            var parameterIds = src.OfType<IParameterIdFilter>().Where(pf => pf?.ParameterId is not null).Select(pf => pf.ParameterId).Distinct().ToList();
            var doids = parameterIds.OfType<IDoid>().Where(doid => !string.IsNullOrWhiteSpace(doid.Code)).Select(doid => doid.Code).Distinct().ToList();
            // Only the first distinct policy filter is used. If none is present, null goes to the
            // levels map, which returns dest.
            var policyFlags = src.OfType<IPolicyFlagsFilter>().Where(pff => pff is not null).Distinct().FirstOrDefault();
            // This mapping runs before any branch is chosen, so a policy filter with a flag set
            // throws here even if the list also has PIDs or PPIDs.
            var levels = ctx.Mapper.Map<IReadOnlyList<byte>>(policyFlags);
            if (!doids.IsNullOrEmpty() || !levels.IsNullOrEmpty())
            {
                return new ApciPlusWrapper.Domain.Tea2ParameterCodeFilter
                {
                    Msws = ctx.Mapper.Map<IReadOnlyList<IMidMswDst1Tuple>>(j1587Nodes),
                    ParameterCodes = doids,
                    Levels = levels
                };
            }
            // PIDs of 0 or less are dropped and the rest are cast to short. This rule is only
            // reached when there are no codes and no levels.
            var pids = parameterIds.OfType<IPid>().Where(pid => pid.Number > 0).Select(pid => (short)pid.Number).Distinct().ToList();
            if (!pids.IsNullOrEmpty())
            {
                return new ApciPlusWrapper.Domain.PidFilter
                {
                    Pids = pids,
                    Mids = mids
                };
            }
            // PPIDs get node tuples instead of bare mids, so software and data list information
            // travels with them.
            var ppids = parameterIds.OfType<IPpid>().Where(ppid => ppid.Number > 0).Select(ppid => (short)ppid.Number).Distinct().ToList();
            if (!ppids.IsNullOrEmpty())
            {
                return new ApciPlusWrapper.Domain.PpidFilter
                {
                    Msws = ctx.Mapper.Map<IReadOnlyList<IMidMswDst1Tuple>>(j1587Nodes),
                    Ppids = ppids
                };
            }
            #endregion
            // No rule matched, for example a list with only node filters, so dest is returned. The
            // callers remove it when it is null.
            return dest;
        }

        /// <summary>
        /// Builds at most one TEA2+ filter. Rules are checked in order: parameter codes, then
        /// policies, then diagnostic object groups. Later kinds in a mixed list are dropped.
        /// </summary>
        private ITea2PlusParameterFilter ConvertListParameterFilterToTea2PlusParameterFilter(IReadOnlyList<IListParameterFilter> src, ITea2PlusParameterFilter dest, ResolutionContext ctx)
        {
            if (src.IsNullOrEmpty())
            {
                return dest;
            }
            #region Separate filters
            // Distinct is applied twice: once to the identifier objects, then to the code strings.
            // Blank codes are removed.
            var doids = src.OfType<IParameterIdFilter>().Where(pf => pf?.ParameterId is not null).Select(pf => pf.ParameterId).Distinct().ToList().OfType<IDoid>().Where(doid => !string.IsNullOrWhiteSpace(doid.Code)).Select(doid => doid.Code).Distinct().ToList();
            if (!doids.IsNullOrEmpty())
            {
                return new ApciPlusWrapper.Domain.ParameterCodeFilter
                {
                    ParameterCodes = doids
                };
            }
            // The whole distinct list of policy filters is mapped, one policy per filter, and a
            // filter without a flag maps to a null entry.
            var policyFlags = src.OfType<IPolicyFlagsFilter>().Where(pff => pff is not null).Distinct().ToList();
            if (!policyFlags.IsNullOrEmpty())
            {
                return new ApciPlusWrapper.Domain.ParameterPolicyFilter
                {
                    Policies = ctx.Mapper.Map<IReadOnlyList<IParameterPolicy>>(policyFlags)
                };
            }
            // Distinct compares the filter objects themselves, not their GroupId strings. Filters
            // with a blank or null GroupId are removed.
            var groups = src.OfType<IGroupIdFilter>().Where(pf => !string.IsNullOrWhiteSpace(pf?.GroupId)).Distinct().ToList();
            if (!groups.IsNullOrEmpty())
            {
                // Each group filter becomes an included group with the same Id.
                return new ApciPlusWrapper.Domain.DiagnosticObjectGroupFilter()
                {
                    Inclusive = groups.Select(gi => new DiagnosticObjectGroup() { Id = gi.GroupId }).ToList()
                };
            }
            #endregion
            return dest;
        }

        /// <summary>
        /// Chooses the map by the identifier's runtime type. Any other IParameterId implementation
        /// throws.
        /// </summary>
        private ITea2ParameterFilter ConvertParameterIdToTea2ParameterFilter(IParameterId src, ITea2ParameterFilter dest, ResolutionContext ctx)
        {
            if (src is null)
            {
                return dest;
            }
            switch (src)
            {
                case IDoid doid:
                    return ctx.Mapper.Map<ApciPlusWrapper.Domain.ITea2ParameterCodeFilter>(doid);
                case IPid pid:
                    return ctx.Mapper.Map<IPidFilter>(pid);
                case IPpid ppid:
                    return ctx.Mapper.Map<IPpidFilter>(ppid);
                default:
                    throw new ArgumentOutOfRangeException(nameof(src), src.GetType().FullName + " can NOT be converted.");
            }
        }

        /// <summary>
        /// Maps the list to a list of TEA2 filters through the mapper, removes null results, and
        /// joins what remains with AND.
        /// </summary>
        private FilterExpression<ITea2ParameterFilter> ConvertListParameterFilterToTea2ParameterFilterExpression(
            IReadOnlyList<IListParameterFilter> src, FilterExpression<ITea2ParameterFilter> dest, ResolutionContext ctx)
        {
            if (src is null || !src.Any())
            {
                return dest;
            }
            // The null-conditional handles a mapper result of null. Null entries are removed so
            // the expression holds only real filters.
            var filters = ctx.Mapper.Map<IReadOnlyList<ITea2ParameterFilter>>(src)?.Where(x => x is not null).ToList();
            // If nothing could be converted, dest is returned instead of an AND expression with no
            // filters.
            if (filters is null || !filters.Any())
            {
                return dest;
            }
            return new FilterExpression<ITea2ParameterFilter>(FilterOperation.And, filters.ToArray());
        }

        /// <summary>
        /// TEA2+ version of the list conversion above, with the same empty and null handling.
        /// </summary>
        private FilterExpression<ITea2PlusParameterFilter> ConvertListParameterFilterToTea2PlusParameterFilterExpression(
            IReadOnlyList<IListParameterFilter> src, FilterExpression<ITea2PlusParameterFilter> dest, ResolutionContext ctx)
        {
            if (src is null || !src.Any())
            {
                return dest;
            }
            var filters = ctx.Mapper.Map<IReadOnlyList<ITea2PlusParameterFilter>>(src)?.Where(x => x is not null).ToList();
            if (filters is null || !filters.Any())
            {
                return dest;
            }
            return new FilterExpression<ITea2PlusParameterFilter>(FilterOperation.And, filters.ToArray());
        }

        /// <summary>
        /// Unlike the list conversion, this one returns an AND expression even when every group
        /// converts to null, so the result can hold zero filters.
        /// </summary>
        private FilterExpression<ITea2ParameterFilter> ConvertListParameterInputToTea2ParameterFilterExpression(
            IListParameterInput src, FilterExpression<ITea2ParameterFilter> dest, ResolutionContext ctx)
        {
            // Only a null request is checked here. A request whose ParameterFilters is null would
            // throw in Any().
            if (src is null || !src.ParameterFilters.Any())
            {
                return dest;
            }
            // Grouping by runtime type sends all filters of one kind to the mapper together, so
            // each kind yields one backend filter. If a group matches no rule, the mapper can
            // return the incoming destination, which may be null, and such nulls are removed
            // before the AND expression is built.
            var filters = src.ParameterFilters.GroupBy(pf => pf.GetType()).Select(g => ctx.Mapper.Map<ITea2ParameterFilter>(g.ToList())).Where(x => x is not null).ToList();
            return new FilterExpression<ITea2ParameterFilter>(FilterOperation.And, filters.ToArray());
        }

        /// <summary>
        /// TEA2+ version of the input conversion above. When all groups convert to null, it also
        /// returns an AND expression with no filters.
        /// </summary>
        private FilterExpression<ITea2PlusParameterFilter> ConvertListParameterInputToTea2PlusParameterFilterExpression(
            IListParameterInput src, FilterExpression<ITea2PlusParameterFilter> dest, ResolutionContext ctx)
        {
            if (src is null || !src.ParameterFilters.Any())
            {
                return dest;
            }
            // Same grouping as the TEA2 input conversion: one backend filter per filter type,
            // combined with AND. A group that produces no filter is dropped from the
            // array.
            var filters = src.ParameterFilters.GroupBy(pf => pf.GetType()).Select(g => ctx.Mapper.Map<ITea2PlusParameterFilter>(g.ToList())).Where(x => x is not null).ToList();
            return new FilterExpression<ITea2PlusParameterFilter>(FilterOperation.And, filters.ToArray());
        }
        #endregion
    }
}
