/*
 * Declares the J1587 lookup tables: units, enums, Pids, Ppids, parameter metadata, main softwares,
 * data sets and freeze frame parameters. It also declares cloning and Merge, whose
 * overrideCurrentData defaults to true.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlus.Domain.Models.J1587;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.Containers;

public interface IJ1587Container : ICloneable<IJ1587Container>
{
    /// <summary>
    /// A unit is found through two byte keys in turn, first the outer dictionary, then the inner
    /// one.
    /// </summary>
    IReadOnlyDictionary<byte, IReadOnlyDictionary<byte, IUnit>> Units { get; }

    IReadOnlyDictionary<ushort, IEnum> Enums { get; }

    IReadOnlyDictionary<ushort, IPidStruct> Pids { get; }

    IReadOnlyDictionary<ushort, IPpidStruct> Ppids { get; }

    IReadOnlyDictionary<string, IParameterMetadata> Parameters { get; }

    IReadOnlyDictionary<uint, IMainSoftware> MainSoftwares { get; }

    IReadOnlyDictionary<uint, IDataSet1> DataSet1s { get; }

    IReadOnlyDictionary<string, string> FreezeFrameParameters { get; }

    void Merge(IJ1587Container container, bool overrideCurrentData = true);
}
