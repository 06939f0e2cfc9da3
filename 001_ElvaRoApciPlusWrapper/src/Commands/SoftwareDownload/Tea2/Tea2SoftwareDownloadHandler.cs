/*
 * Runs a software download to a TEA2 node and streams its progress as responses. Handle maps the
 * request to a library download command, chooses a programming bus speed and swaps in fixed J1587
 * timings, keeping a copy of the old ones. If patchable parameters were supplied, it patches them
 * into the software package first. For that it builds a patch package to get an msw/dst1 pair,
 * fetches matching parameter definitions through IApciPlusService, converts each user value to a
 * numeric array or a string, and writes it into the package. It then starts ExecuteAsync, and the
 * last delegate given to FromApciPlusAsync puts the saved timings back.
 */
using Akka.Util;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlus.Domain.Communication;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Tea2;
using AddressParameter = ElvaRo.ApciPlusWrapper.Domain.AddressParameter;
using ITea2Parameter = ElvaRo.ApciPlusWrapper.Domain.ITea2Parameter;
using Tea2Parameter = Torronix.ApciPlus.Tea2.Tea2Parameter;
using ParameterProperty = ElvaRo.ApciPlusWrapper.Domain.ParameterProperty;
using ProgrammingBusSpeed = Torronix.ApciPlus.Tea2.ProgrammingBusSpeed;
using SaeJ1587Timing = Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing;
using IConnection = Torronix.ApciPlus.Communication.IConnection;
using ISoftwareDownloadResults = Torronix.ApciPlus.Tea2.ISoftwareDownloadResults;
using RecordType = Torronix.ApciPlus.Architecture.ValueRecord.RecordType;
using MidMswDst1Tuple = ElvaRo.ApciPlusWrapper.Domain.MidMswDst1Tuple;
using ITea2ParameterFilter = ElvaRo.ApciPlusWrapper.Domain.ITea2ParameterFilter;
using Enum = System.Enum;

namespace ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2
{
    internal partial class Tea2SoftwareDownloadHandler : RequestHandlerBase<Tea2SoftwareDownloadRequest, ITea2SoftwareDownloadResponse>
    {
        /// <summary>
        /// Used only by GetParameters to look up the package's parameter definitions during
        /// patching.
        /// </summary>
        private readonly IApciPlusService apciPlusService;

        // Reset J1587 timings MaxTime2 and MaxTime3 to allow PC communication with ECU in low speed bus communication during SW download.
        private static readonly SaeJ1587Timing SaeJ1587Timing = new SaeJ1587Timing(numberOfRetries: 4, sendTimeout: 2500, receiveTimeout: 2500);


        private const ProgrammingBusSpeed MinimumProgrammingBusSpeed = ProgrammingBusSpeed.APCI_BAUDRATE_9600;
        /// <summary>
        /// Upper cap on the chosen speed, whatever rates the package reports, because it is the
        /// adapter's limit.
        /// </summary>
        private const ProgrammingBusSpeed MaximumProgrammingBusSpeed = ProgrammingBusSpeed.APCI_BAUDRATE_19200;

        /// <summary>
        /// Matches each run of digits in an enum member name; BaudRates uses the last run.
        /// </summary>
        [GeneratedRegex(@"\d+")]
        private static partial Regex NumericRegex();
        /// <summary>
        /// Maps the numeric rate written in each ProgrammingBusSpeed name to that member, e.g.
        /// APCI_BAUDRATE_19200 gives key 19200. A name with no digits gets key 0. ToDictionary
        /// throws while the type initializes if two members parse to the same number.
        /// </summary>
        private static readonly IReadOnlyDictionary<uint, ProgrammingBusSpeed> BaudRates =
            Enum.GetValues<ProgrammingBusSpeed>().Select(speed => new
            {
                speed,
                name = Enum.GetName(speed)
            }).Select(named => new
            {
                named,
                value = NumericRegex().Matches(named.name).Cast<Match>().LastOrDefault()
            }).Select(matched => new
            {
                BaudRate = !string.IsNullOrWhiteSpace(matched.value?.Value) ? uint.Parse(matched.value.Value) : 0u,
                matched.named.speed
            }).OrderByDescending(i => i.BaudRate).ToDictionary(key => key.BaudRate, value => value.speed);

        public Tea2SoftwareDownloadHandler(
            IApciPlusService apciPlusService,
            IMapperService mapperService)
            : base(mapperService)
        {
            // Fails at construction rather than at the first patch lookup.
            ArgumentNullException.ThrowIfNull(apciPlusService);
            this.apciPlusService = apciPlusService;
        }

        public override async Task<IObservable<ITea2SoftwareDownloadResponse>> Handle(
            Tea2SoftwareDownloadRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request);

            Torronix.ApciPlus.Tea2.SoftwareDownload softwareDownload = MapperService.Map<Torronix.ApciPlus.Tea2.SoftwareDownload>(request);
            // Forcing low speed skips RetrieveProgrammingBusSpeed, so the package is not checked
            // against the connection at all.
            softwareDownload.ProgrammingBusSpeed = request.ForceLowSpeedProgramming ? ProgrammingBusSpeed.APCI_BAUDRATE_9600 : RetrieveProgrammingBusSpeed(softwareDownload);

            // J1587 settings was made not accessible, creating a local copy for a hack to enable modifying the timings.
            var j1587Settings = softwareDownload.GetJ1587Settings();

            // Cloning the current timing settings to reset it after the SW download request is completed (cleanup).
            var currentTiming = j1587Settings.GetTimingCopy();
            // Set before patching and before ExecuteAsync, so both run with these timings.
            j1587Settings.SetTiming(SaeJ1587Timing); // set app default timings for SW download.

            // Patch parameters command is not a part of the IPhase3SoftwareDownload.
            // Therefore, IApciPlusService and nested commands are used for patching.
            if (request.PatchableParameters != null && request.PatchableParameters.Any())
            {
                // Runs before ExecuteAsync so the patched values are already in
                // softwareDownload.SoftwarePackage when the download starts.
                IReadOnlyList<ITea2Parameter> unpatchedParameters =
                    await PatchParameters(softwareDownload, softwareDownload.Connection, request);
                // Queues an extra response listing what could not be patched. Progress 99 is a
                // fixed value, not one measured from the download.
                AdditionalResponses.Add(new Tea2SoftwareDownloadResponse
                {
                    UnpatchedParameters = unpatchedParameters,
                    Progress = 99
                });
            }

            // The observable wraps ExecuteAsync and reports SoftwareDownloadProgress. The last
            // delegate receives the results and the response and restores the timing copy saved
            // above.
            var result = FromApciPlusAsync<SoftwareDownloadProgress, ISoftwareDownloadResults>(
                (progress, ct) =>
            {
                return softwareDownload.ExecuteAsync(progress, ct);
            }, cancellationToken, null, (results, response) =>
            {
                // J1587 settings client: Revert timing settings to the original values.
                j1587Settings.TimingSettings = currentTiming;
            });
            // The observable already exists, so FromResult only wraps it to match the async
            // signature.
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Picks the fastest known rate that neither the package nor the adapter cap exceeds.
        /// Example: package reports {9600, 38400}, so its maximum is 38400, and with the 19200 cap
        /// the keys at or below both are 9600 and 19200, so APCI_BAUDRATE_19200 is returned. If no
        /// key qualifies, Max throws InvalidOperationException.
        /// </summary>
        private static ProgrammingBusSpeed RetrieveProgrammingBusSpeed(Torronix.ApciPlus.Tea2.SoftwareDownload softwareDownload)
        {
            PackageInfo packageInfo = softwareDownload.SoftwarePackage.CheckPackage(softwareDownload.Connection);

            uint[] supportedBaudRates = packageInfo.supportedMswBaudrates;

            // With no reported rates the code returns the lowest rate.
            if (supportedBaudRates.Length == 0)
            {
                return ProgrammingBusSpeed.APCI_BAUDRATE_9600;
            }

            // Recovers the number for the cap from the enum name, here 19200.
            uint maximumAdapterSupportedBusSpeed = BaudRates.First(br => br.Value == MaximumProgrammingBusSpeed).Key;
            uint index = BaudRates.Where(br => br.Key <= supportedBaudRates.Max() && br.Key <= maximumAdapterSupportedBusSpeed)
                .Select(br => br.Key).Max();

            return BaudRates[index];
        }

        /// <summary>
        /// Returns the requested parameters that were not written into the package. Entries that
        /// are not AddressParameter are neither patched nor put in the returned list.
        /// </summary>
        private async Task<IReadOnlyList<ITea2Parameter>> PatchParameters(
            Torronix.ApciPlus.Tea2.SoftwareDownload softwareDownload, IConnection connection, Tea2SoftwareDownloadRequest request)
        {
            var unpatchedParameters = new List<ITea2Parameter>();
            string msw;
            string dst1;
            try
            {
                // Produces the msw and dst1 identifiers that GetParameters filters on.
                softwareDownload.SoftwarePackage.CreatePatchPackage(connection, out msw, out dst1);
            }
            catch
            {
                // Without a patch package nothing can be patched, so every requested parameter is
                // reported as unpatched.
                return request.PatchableParameters;
            }

            IReadOnlyDictionary<string, IParameter> softwareParameters = await GetParameters(msw, dst1, request);
            foreach (AddressParameter userParameter in request.PatchableParameters.OfType<AddressParameter>().ToList())
            {
                try
                {
                    // Set before any check, so even parameters later reported as unpatched carry
                    // the package node as their source.
                    userParameter.SourceNodes = new List<INodeId> { request.SoftwarePackage.Node.Id };

                    // Codes that the parameter lookup did not return cannot be mapped to a
                    // definition.
                    if (!softwareParameters.ContainsKey(userParameter.Id.Code))
                    {
                        unpatchedParameters.Add(userParameter);
                        continue;
                    }

                    IParameter softwareParameter = softwareParameters[userParameter.Id.Code];
                    var mappedParameter = MapperService.Map<Tea2Parameter>(softwareParameter);
                    // The library parameter takes its definition from the software and its value
                    // from the user; the extraction below reads that combined value back.
                    mappedParameter.Value.SetValue(userParameter.Value);

                    #region extract values from mapped param.

                    // Ends up as a double[], a string or null, which decides the branch in the
                    // switch below.
                    object valuesToPatch = null;
                    switch (mappedParameter.Value.RecordType)
                    {
                        case RecordType.Primitive:
                            if (mappedParameter.PrimitiveValue.IsNumericType)
                            {
                                valuesToPatch = new[] { (double)mappedParameter.PrimitiveValue.Value };
                            }
                            else
                            {
                                valuesToPatch = (string)mappedParameter.PrimitiveValue.Value;
                            }
                            break;
                        case RecordType.Array:
                            if (mappedParameter.Value is IArrayRecord array)
                            {
                                valuesToPatch = array.AsPrimitiveArray;
                            }

                            break;
                        case RecordType.MatrixDimension:
                            if (mappedParameter.Value is IMatrixDimensionRecord matrix)
                            {
                                // Concatenates the leaf elements in index order and skips elements
                                // that are not leaves. Example: leaves [1,2] and [3,4] give
                                // [1,2,3,4].
                                var valuesToPatch2 = new List<double>();
                                for (int colOrRowInd = 0; colOrRowInd < matrix.Size; colOrRowInd++)
                                {
                                    if (matrix.Element(colOrRowInd).IsLeaf)
                                    {
                                        if (matrix.Element(colOrRowInd) is IMatrixDimensionLeafRecord leafEl)
                                        {
                                            // If the leaf array is not a double[], the cast throws
                                            // and the catch below marks the parameter as
                                            // unpatched.
                                            double[] rowCol = (double[])leafEl.AsPrimitiveArray;
                                            valuesToPatch2.AddRange(rowCol);
                                        }
                                    }
                                }
                                valuesToPatch = valuesToPatch2.ToArray();
                            }
                            break;
                        case RecordType.MatrixDimensionLeaf:
                            if (mappedParameter.Value is IMatrixDimensionLeafRecord mdlr)
                            {
                                valuesToPatch = mdlr.AsPrimitiveArray;
                            }
                            break;
                        case RecordType.Axis:
                            if (mappedParameter.Value is IAxisRecord axis)
                            {
                                valuesToPatch = axis.AsPrimitiveArray;
                            }
                            break;

                    }
                    #endregion

                    // Only a non-empty double[] or a string is written. A null value, an empty
                    // array, or an array of another element type from the array, axis or leaf
                    // cases falls to default and is reported as unpatched.
                    switch (valuesToPatch)
                    {
                        case double[] dValues when dValues.Length != 0:
                            softwareDownload.SoftwarePackage.PatchNumericParameter(mappedParameter, dValues);
                            break;
                        case string sValue:
                            softwareDownload.SoftwarePackage.PatchStringParameter(mappedParameter, sValue);
                            break;
                        default:
                            unpatchedParameters.Add(userParameter);
                            break;
                    }
                }
                catch
                {
                    // Any failure in mapping, value setting or patching affects only this
                    // parameter; the loop goes on with the next one.
                    unpatchedParameters.Add(userParameter);
                }
            }
            // Distinct relies on the parameters' equality, so the same entry is not listed twice.
            return unpatchedParameters.Distinct().ToList();
        }

        /// <summary>
        /// Blocks on ToEnumerable until the service's observable completes and gathers every
        /// response. Responses without parameter lists, and parameters with a null or blank code,
        /// are dropped. When a code appears more than once, the last one received is kept.
        /// CancellationToken.None means the handler's token does not cancel this lookup.
        /// </summary>
        private async Task<IReadOnlyDictionary<string, IParameter>> GetParameters(string msw, string dst1, Tea2SoftwareDownloadRequest request)
        {
            var req = CreateParameterRequest(msw, dst1, request);
            var responses = (await apciPlusService.HandleAsync<ITea2ParameterResponse>(req, CancellationToken.None)).ToEnumerable().ToList()
                .Where(r => r?.ParameterResults?.Parameters != null).SelectMany(r => r.ParameterResults.Parameters, (r, p) => new { r, p }).Where(a => a.p?.Id?.Code != null && !string.IsNullOrWhiteSpace(a.p?.Id?.Code));
            return responses.Select(a => a.p).GroupBy(p => p.Id.Code).Select(g => g.Last()).ToDictionary(p => p.Id.Code, p => p);
        }

        private static Tea2ParameterRequest CreateParameterRequest(string msw, string dst1, Tea2SoftwareDownloadRequest request)
        {
            // Codes come from all patchable parameters, including entries that PatchParameters
            // later ignores because they are not AddressParameter.
            var codes = request.PatchableParameters.Select(pp => pp.Id.Code).Distinct().ToList();
            // A single tuple pairs the package node's Mid with the msw/dst1 from the patch
            // package, so results are narrowed to that software.
            var mdnsTuple = new List<MidMswDst1Tuple>(1)
            {
                new()
                {
                    Mid = request.SoftwarePackage.Node.Mid,
                    Msw = msw,
                    Dst1 = dst1
                }
            };
            var parameterFilters =
                new ITea2ParameterFilter[]
                {
                    new Tea2ParameterCodeFilter
                    {
                        Msws = mdnsTuple,
                        ParameterCodes = codes
                    }
                };
            // The And operation is applied over the single code filter.
            var filterExpression =
                new FilterExpression<ITea2ParameterFilter>(Domain.FilterOperation.And, parameterFilters);
            // Definition and Binding are requested because patching maps the returned definition
            // to a Tea2Parameter before writing values.
            return new Tea2ParameterRequest
            {
                Connection = request.Connection,
                DataSource = request.DataSource,
                Node = request.SoftwarePackage.Node,
                Properties = ParameterProperty.Definition | ParameterProperty.Binding,
                Filter = filterExpression
            };
        }
    }
}
