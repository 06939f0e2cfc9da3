using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models.J1587;
using ElvaRo.ApciPlus.Interfaces;
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.AuthService;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Vocom2Rp1210Client;
using MidMswDst1Tuple = Torronix.ApciPlus.Tea2.MidMswDst1Tuple;

namespace ElvaRo.ApciPlus.Domain.DataSources
{
    internal abstract partial class FullDataSourceBase : DataSourceBase, IElvaRoDataSource
    {
        /// <summary>
        /// Filters the specified MID parameter bindings to retain only those parameters whose codes are present in the provided
        /// list.
        /// </summary>
        /// <param name="midParameterBindings">A read-only dictionary mapping parameter codes to their corresponding MID parameter binding. Can be null or empty.</param>
        /// <param name="parameterCodes">A read-only list of parameter codes to filter by. Only parameters with codes in this list are retained.</param>
        /// <returns>A read-only dictionary containing only the entries from the original dictionary whose parameter codes are
        /// included in the specified list. If the input dictionary is null or contains no entries, an empty dictionary is
        /// returned.</returns>
        private static IReadOnlyDictionary<byte, IReadOnlyList<IMidParameterBinding>> FilterMidParameterBindingByParameterCode(IReadOnlyDictionary<byte, IReadOnlyList<IMidParameterBinding>> midParameterBindings, IReadOnlyList<string> parameterCodes)
        {
            // A null or empty input yields a new empty dictionary, never null, so callers can
            // enumerate the result directly.
            if (midParameterBindings == null || !midParameterBindings.Any())
            {
                return new Dictionary<byte, IReadOnlyList<IMidParameterBinding>>();
            }

            // A MID whose binding list ends up empty after filtering is dropped from the result,
            // so callers never see a key with no bindings.
            return midParameterBindings
                    .Select(pb => new { pb, fpbs = FilterMidParameterBindingByParameterCode(pb.Value, parameterCodes) })
                    .Where(b => b.fpbs != null && b.fpbs.Any())
                    .Select(b => KeyValuePair.Create(b.pb.Key, b.fpbs))
                    .ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Filters the specified MID parameter bindings to include only those associated with the provided parameter codes.
        /// </summary>
        /// <param name="midParameterBindings">A read-only list of MID parameter bindings to be filtered. Can be null or empty.</param>
        /// <param name="parameterCodes">A read-only list of parameter codes used to select which MID parameter bindings to include. Case-insensitive
        /// matching is performed.</param>
        /// <returns>A read-only list containing only those MID parameter bindings whose parameter codes are present in the
        /// specified list. Returns an empty list if no bindings match or if the input is null or empty.</returns>
        private static IReadOnlyList<IMidParameterBinding> FilterMidParameterBindingByParameterCode(IReadOnlyList<IMidParameterBinding> midParameterBindings, IReadOnlyList<string> parameterCodes)
        {
            // A null or empty input yields a new empty list, never null.
            if (midParameterBindings == null || !midParameterBindings.Any())
            {
                return new List<IMidParameterBinding>();
            }

            // Matching is case-insensitive, so a requested "abc" keeps a binding with code "ABC".
            // Order of the input list is preserved.
            return midParameterBindings
                        .Where(pb => parameterCodes.Contains(pb.ParameterCode, StringComparer.OrdinalIgnoreCase))
                        .ToList();
        }


        /// <summary>
        /// Narrows a J1587 container to the requested MID/MSW/DST1 combinations. Parameters are
        /// narrowed after the main softwares, so only parameters bound to a kept main software
        /// survive. With no tuples, the same container instance comes back unchanged.
        /// </summary>
        private static IJ1587Container FilterByMidMswDst1Tuple(IReadOnlyList<MidMswDst1Tuple> midMswDst1Tuples, IJ1587Container container)
        {
            if (midMswDst1Tuples == null || !midMswDst1Tuples.Any())
            {
                return container;
            }

            // The null-conditional access passes null to the filters when the container is null;
            // both filters are called before the container is cloned.
            var msws = FilterMainSoftwareByMidMswDst1(container?.MainSoftwares, midMswDst1Tuples);
            var dst1s = FilterDst1ByMidMswDst1(container?.DataSet1s, midMswDst1Tuples);

            var parameters = FilterParametersByMainSoftwareParameterBindings(msws, container?.Parameters);

            // Each filtered collection replaces the clone's value only when non-null; a null
            // result leaves the clone with the source container's value for that collection.
            return container.Clone<IJ1587Container, J1587Container>((clone) =>
            {
                if(msws != null)
                {
                    clone.MainSoftwares = msws;
                }

                if(dst1s != null)
                {
                    clone.DataSet1s = dst1s;
                }

                if (parameters != null)
                {
                    clone.Parameters = parameters;
                }
            });
        }

        /// <summary>
        /// Keeps the main softwares whose part number one of the tuples names; null stays null.
        /// </summary>
        private static IReadOnlyDictionary<uint, IMainSoftware>? FilterMainSoftwareByMidMswDst1(IReadOnlyDictionary<uint, IMainSoftware>? msws, IReadOnlyList<MidMswDst1Tuple> midMswDst1Tuples)
        {
            var partNumbers = midMswDst1Tuples.Select(t => t.Msw).Where(msw => !string.IsNullOrEmpty(msw)).ToHashSet();
            return msws?.Where(msw => partNumbers.Contains(msw.Key.ToString())).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Keeps the data sets whose part number one of the tuples names; null stays null.
        /// </summary>
        private static IReadOnlyDictionary<uint, IDataSet1>? FilterDst1ByMidMswDst1(IReadOnlyDictionary<uint, IDataSet1>? dst1s, IReadOnlyList<MidMswDst1Tuple> midMswDst1Tuples)
        {
            var partNumbers = midMswDst1Tuples.Select(t => t.Dst1).Where(dst1 => !string.IsNullOrEmpty(dst1)).ToHashSet();
            return dst1s?.Where(dst1 => partNumbers.Contains(dst1.Key.ToString())).ToDictionary(x => x.Key, x => x.Value);
        }


        /// <summary>
        /// Creates a filtered dictionary of parameters based on the specified main software parameter bindings.
        /// </summary>
        /// <param name="msws">A read-only dictionary of main software objects used to determine valid parameter codes.
        /// If null or empty, no filtering is performed.</param>
        /// <param name="parameters">A read-only dictionary of parameter names to parameter metadata objects to be filtered. If null or
        /// empty, no filtering is performed.</param>
        /// <returns>A read-only dictionary containing only those parameters from the input whose names match the valid parameter
        /// codes. If either input is null or empty, the original parameters dictionary is returned.</returns>
        private static IReadOnlyDictionary<string, IParameterMetadata> FilterParametersByMainSoftwareParameterBindings(IReadOnlyDictionary<uint, IMainSoftware> msws, IReadOnlyDictionary<string, IParameterMetadata> parameters)
        {
            // return early if nothing to filter
            if (msws == null || !msws.Any())
            {
                // An empty or missing main software set returns the parameters unfiltered rather
                // than an empty result.
                return parameters;
            }

            // return early if nothing to filter
            if (parameters == null || !parameters.Any())
            {
                return parameters;
            }

            // Codes are gathered from every MID binding list of every kept main software, so a
            // parameter bound under any MID of any kept software is retained.
            var validParameterCodes = msws.Values
                                            .SelectMany(msw => msw.MidParameterBindings.Values.SelectMany(x => x), (msw, b) => b.ParameterCode)
                                            .Distinct()
                                            .ToList();


            // Key matching here uses the default string comparison, so it is case-sensitive,
            // unlike the case-insensitive code match used for the MID binding lists.
            return parameters
                        .Where(p => validParameterCodes.Contains(p.Key))
                        .ToDictionary(x => x.Key, x => x.Value);
        }

    }
}
