/*
 * Narrows a J1587 container to what a parameter query asks for, and builds each result through the
 * container's Clone with a callback that sets fields on the copy. The concrete filter type picks
 * the path. A ParameterFilter applies main-software, parameter-code and level filters in that
 * order, each working on the previous step's result, then clears Pids and Ppids. PidFilter and
 * PpidFilter filter their own list and clear the other one. Code and level filtering share one
 * helper that keeps only main softwares still binding a kept code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models.J1587;
using ElvaRo.ApciPlus.Exceptions;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlus.Domain.DataSources;

internal abstract partial class FullDataSourceBase : DataSourceBase, IElvaRoDataSource
{
    #region FilterParameterPropertiesData methods

    protected static IJ1587Container FilterParameterPropertiesData(
        IParameterFilter parameterFilter,
        IJ1587Container container
    )
    {
        switch (parameterFilter)
        {
            case ParameterFilter f:
                // A null or empty list skips its step, so a ParameterFilter with nothing set still
                // returns the container, only with Pids and Ppids cleared.
                if (f.Msws is not null && f.Msws.Any())
                {
                    container = FilterByMidMswDst1Tuple(f.Msws, container);
                }

                if (f.ParameterCodes is not null && f.ParameterCodes.Any())
                {
                    container = FilterByParameterCode(f.ParameterCodes, container);
                }

                if (f.Levels is not null && f.Levels.Any())
                {
                    container = FilterByLevels(f.Levels, container);
                }

                return container.Clone((J1587Container clone) =>
                {
                    clone.Pids = null;
                    clone.Ppids = null;
                });
            case PidFilter f:
                if (f.Pids is not null && f.Pids.Any())
                {
                    container = FilterByPid(f.Pids, container);
                }

                return container.Clone((J1587Container clone) => { clone.Ppids = null; });
            case PpidFilter f:
                if (f.Ppids is not null && f.Ppids.Any())
                {
                    container = FilterByPpid(f.Ppids, container);
                }

                return container.Clone((J1587Container clone) => { clone.Pids = null; });
            // Type patterns never match null, so a null filter lands here too and fails the query.
            default:
                throw new DataSourceQueryException();
        }
    }

    private static IJ1587Container FilterByParameterCode(
        IReadOnlyList<string> parameterCodes,
        IJ1587Container container
    )
    {
        // A null container or one with no parameters makes the query fail instead of yielding an
        // empty result.
        if (container?.Parameters is null || container.Parameters.Any() == false)
        {
            throw new DataSourceQueryException();
        }

        // Codes match keys ignoring case, so a requested "abc" keeps the key "ABC" under its
        // original spelling.
        var filteredParameters = container.Parameters
            .Where(p => parameterCodes.Contains(p.Key, StringComparer.OrdinalIgnoreCase))
            .ToDictionary(x => x.Key, x => x.Value);

        var filteredMainSoftwares = FilterMainSoftwaresByParameterCode(container.MainSoftwares, parameterCodes);
        return container.Clone((J1587Container clone) =>
        {
            clone.Parameters = filteredParameters;
            clone.MainSoftwares = filteredMainSoftwares;
        });
    }

    private static IJ1587Container FilterByLevels(
        IReadOnlyList<byte> levels,
        IJ1587Container container
    )
    {
        // Same precondition as the code filter: no parameters means the query fails.
        if (container?.Parameters is null || container.Parameters.Any() == false)
        {
            throw new DataSourceQueryException();
        }

        var filteredParameters = container.Parameters
            .Where(p => levels.Contains(p.Value.Level))
            .ToDictionary(x => x.Key, x => x.Value);

        // The surviving keys serve as the code list, so main softwares are pruned as if exactly
        // those codes had been requested.
        var parameterCodes = filteredParameters.Keys.Distinct().ToList();
        var filteredMainSoftwares = FilterMainSoftwaresByParameterCode(container.MainSoftwares, parameterCodes);
        return container.Clone((J1587Container clone) =>
        {
            clone.Parameters = filteredParameters;
            clone.MainSoftwares = filteredMainSoftwares;
        });
    }

    private static IReadOnlyDictionary<uint, IMainSoftware> FilterMainSoftwaresByParameterCode(
        IReadOnlyDictionary<uint, IMainSoftware> mainSoftwares,
        IReadOnlyList<string> parameterCodes
    )
    {
        // Returns an empty map rather than null, so the clone never receives a null MainSoftwares.
        if (mainSoftwares is null || mainSoftwares.Any() == false)
        {
            return new Dictionary<uint, IMainSoftware>();
        }

        // Each main software's bindings are filtered by code. Entries left with no bindings are
        // dropped, and the rest are cloned with only their matching bindings and kept under their
        // original key.
        return mainSoftwares
            .Select(msw => (msw, value: msw.Value))
            .Select(b => (b, fpbs: FilterMidParameterBindingByParameterCode(b.value.MidParameterBindings, parameterCodes)))
            .Where(b => b.fpbs is not null && b.fpbs.Any())
            .Select(b => (b, newMsw: b.b.value.Clone((MainSoftware msw) => { msw.MidParameterBindings = b.fpbs; })))
            .Select(x => KeyValuePair.Create(x.b.b.msw.Key, x.newMsw))
            .ToDictionary(x => x.Key, x => x.Value);
    }

    #endregion
}
