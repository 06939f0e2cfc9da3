/*
 * Data source for diagnostic object groups: all of them, or those matched by a parameter list, a
 * list of MSWs, one parameter code or a group type. GetDiagnosticObjectGroupTypes lists the type
 * strings, and GetParameterCodes maps a group collection back to read-only parameter codes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2Plus;

public interface IDiagnosticObjectGroupDataSource : IDataSource
{
    DiagnosticObjectGroupCollection GetDiagnosticObjectGroups();

    DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(
        IList<IParameter> parameters);

    DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(
        IList<string> MSWs);

    DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(
        string parameterCode);

    DiagnosticObjectGroupCollection GetDiagnosticObjectGroupsByType(
        string type);

    ReadOnlyCollection<string> GetDiagnosticObjectGroupTypes();

    ReadOnlyCollection<string> GetParameterCodes(
        DiagnosticObjectGroupCollection groups);
}
