/*
 * Converts a J1587 container of PID, PPID and address-parameter definitions into
 * ParameterPropertiesData keyed by MID, and the filter's runtime type picks which section is read.
 * PID and PPID filters copy every entry of that section under each requested MID. Parameter
 * filters go through main-software lookup and per-MID bindings, then CreateParameterData scales
 * the limits and attaches the password for the binding's memory area. Static XML writer settings,
 * a per-type serializer cache and a lock object are shared by all instances.
 */
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models;
using ElvaRo.ApciPlus.Domain.Models.J1587;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection.Metadata;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using static System.Text.Encoding;
using Models = ElvaRo.ApciPlus.Domain.Models;
using ModelsJ1587 = ElvaRo.ApciPlus.Domain.Models.J1587;
using System.Collections.Concurrent;
using System.Xml;
using System.Xml.Serialization;
using ParameterType = ElvaRo.ApciPlus.Domain.Models.J1587.ParameterType;
using ParameterBinding = ElvaRo.ApciPlus.Domain.Models.J1587.ParameterBinding;

namespace ElvaRo.ApciPlus.Domain.DataSources;

internal abstract partial class FullDataSourceBase
{
    
    private static IJ1587Container FilterByPpid(IReadOnlyList<short> ppidCodes, IJ1587Container container)
    {
        // Keeps only the PPIDs whose key, cast to short, appears in ppidCodes, then clones the
        // container with just that Ppids dictionary replaced; the Contains check is a linear scan
        // of the list for each entry.
        var ppids = container.Ppids.Where(ppid => ppidCodes.Contains((short)ppid.Key)).ToDictionary(x => x.Key, x => x.Value);
        return container.Clone<IJ1587Container, J1587Container>(x => x.Ppids = ppids);
    }

    private static IJ1587Container FilterByPid(IReadOnlyList<short> pidCodes, IJ1587Container container)
    {
        // As FilterByPpid, for the PIDs.
        var pids = container.Pids.Where(pid => pidCodes.Contains((short)pid.Key)).ToDictionary(x => x.Key, x => x.Value);
        return container.Clone<IJ1587Container, J1587Container>(x => x.Pids = pids);
    }

    /// <summary>
    /// Returns null only for a null container; otherwise the result is always an object, whose
    /// dictionary is empty when the filter type matches no branch or the matching section is null
    /// or empty.
    /// </summary>
    protected static ModelsJ1587.ParameterPropertiesData? ConvertJ1587ContainerToParameterPropertiesData(IParameterFilter filter, IJ1587Container container)
    {
        if (container == null)
        {
            return null;
        }

        Dictionary<byte, IReadOnlyDictionary<string, ModelsJ1587.IParameterData>> result = new();

        // A null Pids section makes ?.Any() return null, which is not equal to true, so it is
        // treated like an empty one.
        if (filter is Torronix.ApciPlus.Tea2.PidFilter pidFilter && container.Pids?.Any() == true)
        {
            foreach (var mid in pidFilter.Mids)
            {
                // Every PID in the container is placed under each requested MID, keyed by text
                // such as "PID 84" for key 84.
                IReadOnlyDictionary<string, ModelsJ1587.IParameterData> parameters = container.Pids
                    .Select(x => new KeyValuePair<string, ModelsJ1587.IParameterData>($"PID {x.Key}", new ModelsJ1587.ParameterData
                    {
                        ParameterType = ParameterType.Pid,
                        ParameterBinding = new ParameterBinding
                        {
                            MidMswDst1Tuple = new ModelsJ1587.MidMswDst1Tuple { Mid = mid },
                            ParameterCode = $"PID {x.Key}",
                            PidStruct = x.Value,
                        },
                    })).ToDictionary(x => x.Key, x => x.Value);
                // Add throws if the same MID appears twice in the filter's Mids.
                result.Add(mid, parameters);
            }
        }

        if (filter is Torronix.ApciPlus.Tea2.PpidFilter ppidFilter && container.Ppids?.Any() == true)
        {
            foreach (var msw in ppidFilter.Msws)
            {
                // The MID comes from each MSW tuple, while the MSW and DST1 strings are copied
                // unparsed into the binding.
                var mid = msw.Mid;

                IReadOnlyDictionary<string, ModelsJ1587.IParameterData> parameters = container.Ppids
                    .Select(x => new KeyValuePair<string, ModelsJ1587.IParameterData>($"PPID {x.Key}", new ModelsJ1587.ParameterData
                    {
                        ParameterType = ParameterType.Ppid,
                        ParameterBinding = new ParameterBinding
                        {
                            MidMswDst1Tuple = new ModelsJ1587.MidMswDst1Tuple { Mid = mid, Msw = msw.Msw, Dst1 = msw.Dst1 },
                            ParameterCode = $"PPID {x.Key}",
                            PpidStruct = x.Value,
                        },
                    })).ToDictionary(x => x.Key, x => x.Value);
                // Two tuples with the same MID make this Add throw.
                result.Add(mid, parameters);
            }
        }

        if (filter is Torronix.ApciPlus.Tea2.ParameterFilter parameterFilter && container.Parameters?.Any() == true)
        {
            foreach (var parameter in ConvertJ1587ContainerToParameterPropertiesData(parameterFilter.Msws, container.MainSoftwares, container.DataSet1s, container.Parameters))
            {
                // Add throws if the nested conversion yields a MID already present in result.
                result.Add(parameter.Key, parameter.Value);
            }
        }

        return new ModelsJ1587.ParameterPropertiesData { ParameterProperties = result };
    }

    private static IReadOnlyDictionary<byte, IReadOnlyDictionary<string, ModelsJ1587.IParameterData>> ConvertJ1587ContainerToParameterPropertiesData(
        IReadOnlyList<Torronix.ApciPlus.Tea2.MidMswDst1Tuple> midMswDst1Tuples,
        IReadOnlyDictionary<uint, ModelsJ1587.IMainSoftware> mainSoftwares,
        IReadOnlyDictionary<uint, IDataSet1> dataSet1s,
        IReadOnlyDictionary<string, ModelsJ1587.IParameterMetadata> parameters)
    {
        // Builds a map from parsed MSW number to (MID, DST1 number), keeping a tuple only if both
        // strings parse as uint and the MSW is a key of mainSoftwares; e.g. (128, "123", "456")
        // gives 123 → (128, 456), and "abc" is dropped. ToDictionary throws if two kept tuples
        // share an MSW.
        var mswsMap = midMswDst1Tuples
            .Select(t => new { t, msw = uint.TryParse(t.Msw, out var n) ? (uint?)n : null })
            .Select(x => new { x, dst1 = uint.TryParse(x.t.Dst1, out var n) ? (uint?)n : null })
            .Where(x => x.x.msw.HasValue && x.dst1.HasValue && mainSoftwares.ContainsKey(x.x.msw!.Value))
            .Select(x => KeyValuePair.Create(x.x.msw!.Value, (x.x.t.Mid, Dst1: x.dst1!.Value)))
            .ToDictionary(x => x.Key, x => x.Value);

        Dictionary<byte, IReadOnlyDictionary<string, ModelsJ1587.IParameterData>> result = [];

        foreach (var msw in mainSoftwares.Values)
        {
            // The lookup uses the software's PartNumber rather than its dictionary key. A software
            // produces output only if its PartNumber matches a requested MSW and its bindings
            // include that tuple's MID.
            if (mswsMap.TryGetValue(msw.PartNumber, out var val) && msw.MidParameterBindings.ContainsKey(val.Mid))
            {
                // An unknown DST1 leaves dst1 null, so every password passed on for this software
                // is null.
                IDataSet1? dst1 = dataSet1s.ContainsKey(val.Dst1) ? dataSet1s[val.Dst1] : null;
                var bindings = msw.MidParameterBindings[val.Mid];
                Dictionary<string, ModelsJ1587.IParameterData> parameterData = new(bindings.Count);

                foreach (var binding in bindings)
                {
                    // Bindings whose code has no metadata entry are skipped without error.
                    if (parameters.ContainsKey(binding.ParameterCode))
                    {
                        var parameter = parameters[binding.ParameterCode];
                        ModelsJ1587.IParameterData parameterProperty = CreateParameterData(msw, val.Mid, binding, parameter, dst1);
                        // Keyed by the metadata's ParameterCode, and a repeated code makes Add
                        // throw.
                        parameterData.Add(parameter.ParameterCode, parameterProperty);
                    }
                }

                // Add throws if two main softwares resolve to the same MID.
                result.Add(val.Mid, parameterData);
            }
        }

        return result;
    }

    private static ModelsJ1587.IParameterData CreateParameterData(ModelsJ1587.IMainSoftware msw, byte mid, IMidParameterBinding binding, ModelsJ1587.IParameterMetadata parameter, IDataSet1? dst1)
    {
        double min = parameter.Min;
        double max = parameter.Max;

        // Only scalar formats are scaled; for other formats the raw Min and Max are kept.
        if (parameter.Format.IsScalar())
        {
            min = ScaleValue(parameter.Min, parameter.Invert, parameter.PreOffset, parameter.Resolution, parameter.Offset);
            // With inversion, the scaled min can end up larger than the scaled max; the code does
            // not swap them.
            max = ScaleValue(parameter.Max, parameter.Invert, parameter.PreOffset, parameter.Resolution, parameter.Offset);
        }

        ModelsJ1587.IDataSet1EepromPassword? eepromPassword = null;
        ModelsJ1587.IDataSet1FlashPassword? flashPassword = null;
        ModelsJ1587.IDataSet1RamPassword? ramPassword = null;

        // Area 255 takes the RAM password and 254 the flash password. Any other area searches the
        // EEPROM passwords by area number, and no match gives a default entry whose Value is null.
        if (binding.AreaNumber == 255)
        {
            ramPassword = dst1?.RamPassword;
        }
        else if (binding.AreaNumber == 254)
        {
            flashPassword = dst1?.FlashPassword;
        }
        else if (dst1?.EepromPasswords != null)
        {
            eepromPassword = dst1.EepromPasswords.FirstOrDefault(x => x.Value.AreaNumber == binding.AreaNumber).Value;
        }

        // EditLevel and Format are narrowed to byte when copied.
        ModelsJ1587.ParameterStruct result = new ModelsJ1587.ParameterStruct
        {
            AreaNumber = binding.AreaNumber,
            DataSize = parameter.DataSize,
            EditLevel = (byte)parameter.EditLevel,
            Format = (byte)parameter.Format,
            Level = parameter.Level,
            NumberOfDecimals = parameter.NumberOfDecimals,
            QuantityCode = parameter.QuantityCode,
            UnitCode = parameter.UnitCode,
            Max = max,
            Min = min,
            EnumCode = parameter.EnumCode,
            Mask = parameter.Mask,
            XAxisNumberOfData = parameter.XAxisNumberOfData,
            YAxisNumberOfData = parameter.YAxisNumberOfData,
            MaxParameterCode = parameter.MaxParameterCode,
            MinParameterCode = parameter.MinParameterCode,
            XAxisParameterCode = parameter.XAxisParameterCode,
            YAxisParameterCode = parameter.YAxisParameterCode,
        };

        result.SetBuffer(mid, eepromPassword, flashPassword, ramPassword, msw, binding, parameter);

        return new ModelsJ1587.ParameterData
        {
            ParameterType = ParameterType.AddressParameter,
            ParameterBinding = new ParameterBinding
            {
                MidMswDst1Tuple = new ModelsJ1587.MidMswDst1Tuple { Msw = $"{msw.PartNumber}", Mid = mid, Dst1 = dst1 != null ? $"{dst1.PartNumber}" : null },
                ParameterCode = parameter.ParameterCode,
                ParameterStruct = result,
            },
        };
    }

    /// <summary>
    /// Computes (value + preOffset) * resolution + offset with the float arguments widened to
    /// double; e.g. 10, preOffset 2, resolution 0.5, offset 1 gives 12 * 0.5 + 1 = 7.
    /// </summary>
    private static double ScaleValue(double value, byte invert, float preOffset, float resolution, float offset)
    {
        var scaledValue = (value + preOffset) * resolution + offset;

        // An invert flag of 1 turns 7 into 1/7 ≈ 0.143; a zero result stays 0 and is not divided,
        // and any other flag value leaves the result as it is.
        if (invert == 1 && scaledValue != 0)
        {
            scaledValue = 1 / scaledValue;
        }

        return scaledValue;
    }


    /// <summary>
    /// XML output is indented with one tab per level.
    /// </summary>
    private static readonly XmlWriterSettings XmlWriterSettings = new() { Indent = true, IndentChars = "\t" };
    /// <summary>
    /// Holds one XmlSerializer per type, and ConcurrentDictionary allows concurrent threads to read
    /// and add entries.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, XmlSerializer> XmlSerializerCache = [];

    /// <summary>
    /// A single static object, so a lock on it is held across all instances of the class.
    /// </summary>
    private static readonly object valueRecordConversionLock = new();
}
