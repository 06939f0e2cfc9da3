/*
 * Obsolete, without an error flag: fetches data for a parameter per node or per vehicle, and
 * reports success as a bool.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture;

[Obsolete]
public interface IDataParameterProperties
{
	bool GetParameterData(IParameter param, INode node);
	bool GetParameterData(IParameter param, IVehicle v);
}
