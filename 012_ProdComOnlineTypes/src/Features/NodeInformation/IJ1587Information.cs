/*
 * Groups the J1587 data that a node information response carries: units, enums, PID and PPID
 * structures, parameter metadata, main software entries and data set lists, all as read-only
 * lists.
 */
using ProdComOnline.Types.Domain.Parameter;
using ProdComOnline.Types.Domain.Software;
using ProdComOnline.Types.Domain.Value;
using System;
using System.Collections.Generic;

namespace ProdComOnline.Types.Features.NodeInformation
{
    public interface IJ1587Information : IEquatable<IJ1587Information>
    {
        IReadOnlyList<IUnit> Units { get; }
        IReadOnlyList<IJ1587Enum> Enums { get; }
        IReadOnlyList<IPidStruct> PidStructs { get; }
        IReadOnlyList<IPpidStruct> PpidStructs { get; }
        IReadOnlyList<IJ1587ParameterMetadata> ParameterMetadatas { get; }
        IReadOnlyList<IJ1587MainSoftware> MainSoftwares { get; }
        IReadOnlyList<IDataSet1> DataSet1s { get; }
    }
}
