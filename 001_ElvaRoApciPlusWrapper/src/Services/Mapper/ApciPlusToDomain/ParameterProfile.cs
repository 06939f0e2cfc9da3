/*
 * Converts vendor parameter, parameter-id, control-result, update-result and diagnostic-group
 * objects into the wrapper's domain types, with each converter shaped as an AutoMapper
 * ConvertUsing delegate taking source, destination and context. A null or empty source leaves the
 * incoming destination unchanged, so the caller gets back whatever destination it supplied,
 * possibly null. Nested values such as ids, value records and node lists are not built here but
 * handed back to ctx.Mapper, so each converter relies on the maps for those inner types.
 * Collection results are built as new lists rather than filled into existing ones.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ApciAddressParameter = Torronix.ApciPlus.Tea2.AddressParameter;
using ApciDiagnosticObjectGroupCollection = Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection;
using ApciParameter = Torronix.ApciPlus.Architecture.Entities.IParameter;
using ApciParameterControlResult = Torronix.ApciPlus.Architecture.Results.IParameterControlResult;
using ApciParameterControlResults = Torronix.ApciPlus.Architecture.Results.IParameterControlResults;
using ApciParameterId = Torronix.ApciPlus.Architecture.Entities.IParameterId;
using ApciParameterMetadata = Torronix.ApciPlus.Architecture.ValueRecord.IParameterMetadata;
using ApciTea2ParameterId = Torronix.ApciPlus.Tea2.Tea2ParameterId;
using ApciTea2PlusParameterId = Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameterId;
using ApciUpdateNode = Torronix.ApciPlus.Architecture.Results.IUpdateNode;
using ApciVehicleParameterUpdateResults = Torronix.ApciPlus.Architecture.Results.IVehicleParameterUpdateResults;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain {
    public partial class ParameterProfile : Profile {
        /// <summary>
        /// Whatever the concrete metadata, the result is always a Tea2PlusParameter whose value and
        /// code come from src.Definition.
        /// </summary>
        private IParameter ConvertParameterMetadataToParameter(ApciParameterMetadata src, IParameter dest, ResolutionContext ctx) {
            if (src is null) {
                return dest;
            }

            return new Tea2PlusParameter {
                Value = ctx.Mapper.Map<IValueRecord>(src.Definition.ValueRecord),
                Id = new Tea2PlusParameterId
                {
                    Code = src.Definition.ParameterCode
                }
            };
        }

        /// <summary>
        /// A supplied dest object is reused, but its Results are replaced by a fresh list on every
        /// call rather than appended to. Each item's InputOutputId and CurrentValue go back through
        /// ctx.Mapper.
        /// </summary>
        private ParameterControlResults ConvertParameterControlResults(ApciParameterControlResults src,ParameterControlResults dest,ResolutionContext ctx) {
            if(src.IsNullOrEmpty() == true) {
                return dest;
            }
            if(dest == null) {
                dest = new ParameterControlResults();
            }

            var domainList = new List<ParameterControlResult>();

            foreach(var item in src) {
                var domainItem = new ParameterControlResult { 
                    InputOutputId = ctx.Mapper.Map<IParameterId>(item.InputOutputId),
                    CurrentValue = ctx.Mapper.Map<IValueRecord>(item.CurrentValue)
                };
                domainList.Add(domainItem);
            }

            dest.Results = domainList;

            return dest;
        }

        /// <summary>
        /// Same steps as ConvertParameterControlResults, but the source is a plain list of
        /// individual results instead of the vendor results collection.
        /// </summary>
        private ParameterControlResults ConvertParameterControlResultListToParameterControlResults(IList<ApciParameterControlResult> src, ParameterControlResults dest, ResolutionContext ctx) {
            if(src.IsNullOrEmpty() == true) {
                return dest;
            }
            if(dest == null) {
                dest = new ParameterControlResults();
            }

            var domainList = new List<ParameterControlResult>();

            foreach(var item in src) {
                var domainItem = new ParameterControlResult { 
                    InputOutputId = ctx.Mapper.Map<IParameterId>(item.InputOutputId),
                    CurrentValue = ctx.Mapper.Map<IValueRecord>(item.CurrentValue)
                };
                domainList.Add(domainItem);
            }

            dest.Results = domainList;

            return dest;
        }

        private AddressParameter ConvertAddressParameter(ApciAddressParameter src, AddressParameter dest, ResolutionContext ctx) {
            if(src is null) {
                return dest;
            }

            // Wrapped holds the vendor source object itself, alongside the copied and mapped
            // fields.
            var addressParameter = new AddressParameter {
                Wrapped = src,
                Id = ctx.Mapper.Map<IParameterId>(src.Id),
                AreTextsTranslated = src.AreTextsTranslated,
                SourceNodes = ctx.Mapper.Map<IReadOnlyList<INodeId>>(src.SourceNodes),
                AccessMode = ctx.Mapper.Map<AccessModeType>(src.AccessMode),
                Caption = src.Caption,
                DisplayCondition = src.DisplayCondition,
                Description = src.Description,
                Changed = src.Changed,
                GuiVisible = src.GUIVisible,
                HasDefinition = src.HasDefinition,
                Level = src.Level
            };

            // PrimitiveValue is only mapped when the source
            // holds a value.
            if(src.PrimitiveValue is not null) {
                addressParameter.PrimitiveValue = ctx.Mapper.Map<IPrimitiveValue>(src.PrimitiveValue);
            }

            // Value is mapped only when a record exists and reports HasValue; otherwise the domain
            // Value keeps its default.
            if(src.Value is not null && src.Value.HasValue == true) {
                addressParameter.Value = ctx.Mapper.Map<IValueRecord>(src.Value);
            }

            return addressParameter;
        }

        private IReadOnlyList<DiagnosticObjectGroup> ConvertDiagnosticObjectGroupCollectionToDiagnosticObjectGroups(ApciDiagnosticObjectGroupCollection src, IReadOnlyList<DiagnosticObjectGroup> dest, ResolutionContext ctx) {
            if(src.IsNullOrEmpty() == true) {
                return dest;
            }

            // Capacity is preset to src.Count because exactly one domain group is added per source
            // group.
            var domainDOGs = new List<DiagnosticObjectGroup>(src.Count);

            foreach(var dog in src) {
                domainDOGs.Add(ctx.Mapper.Map<DiagnosticObjectGroup>(dog));
            }

            return domainDOGs;
        }

        private static ParameterResults ConvertParameterListParameterResults(IList<ApciParameter> src, ParameterResults dest, ResolutionContext ctx) {
            if(src.IsNullOrEmpty() == true) {
                return dest;
            }
            //We are rebuilding rather than converting to provide immutability,
            //thus a brand new collection and a new Parameter results object.

            return new ParameterResults() {
                Parameters = ctx.Mapper.Map<IReadOnlyList<IParameter>>(src)
            };
        }

        /// <summary>
        /// Vehicle update results are flattened into one UpdateNode holding every mapped parameter
        /// plus the mapped errors.
        /// </summary>
        private static ParameterUpdateResults ConvertParameterVehicleParameterUpdateResultsToUpdateResults(ApciVehicleParameterUpdateResults src, ParameterUpdateResults dest, ResolutionContext ctx) {
            // Only a null source, or one with neither parameters nor errors, returns dest. An
            // errors-only result still yields a node with an empty Parameters list.
            if(src is null || (src.IsNullOrEmpty() == true && src.Errors.IsNullOrEmpty() == true)) {
                return dest;
            }

            // Errors start as an empty list so the node never carries null errors when the source
            // has none.
            IReadOnlyList<ParameterException> errors = new List<ParameterException>();

            if(src.Errors.IsNullOrEmpty() == false) {
                errors = ctx.Mapper.Map<IList<ParameterException>>(src.Errors).ToImmutableList();
            }

            return new ParameterUpdateResults {
                UpdateNodes = new List<UpdateNode> {
                    new UpdateNode {
                        Parameters = src.Select(x=>ctx.Mapper.Map<IParameter>(x)).ToImmutableList(),
                        Errors = errors
                    }
                }
            };
        }

        private static ParameterUpdateResults ConvertUpdateNodeListParameterUpdateResults(IList<ApciUpdateNode> src, ParameterUpdateResults dest, ResolutionContext ctx) {
            if(src.IsNullOrEmpty() == true) {
                return dest;
            }

            //We are rebuilding rather than converting to provide immutability,
            //thus a brand new collection and a new Parameter results object.
            return new ParameterUpdateResults {
                UpdateNodes = ctx.Mapper.Map<IReadOnlyList<IUpdateNode>>(src)
            };
        }

        /// <summary>
        /// Picks the domain id type from the runtime type of the vendor id, and the first matching
        /// arm wins, so Tea2Plus ids are tested before Tea2 ids. Any other id type throws
        /// ArgumentOutOfRangeException carrying its full type name.
        /// </summary>
        private static IParameterId ConvertParameterId(ApciParameterId src, IParameterId dest, ResolutionContext ctx) {
            if(src is null) {
                return dest;
            }

            return src switch {
                ApciTea2PlusParameterId tea2Plus => ctx.Mapper.Map<ITea2PlusParameterId>(tea2Plus),
                ApciTea2ParameterId tea2 => ctx.Mapper.Map<ITea2ParameterId>(tea2),
                _ => throw new ArgumentOutOfRangeException(nameof(src),$"{src.GetType().FullName} can NOT be constructed.")
            };
        }
    }
}
