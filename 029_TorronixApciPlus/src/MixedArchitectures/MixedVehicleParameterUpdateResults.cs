/*
 * Holds the parameters returned by a mixed-architecture parameter update, with any
 * ParameterException errors kept by the generic base. Fill clears the changed flag on each
 * matching vehicle parameter. The indexer and Contains look results up by Id.Code.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.MixedArchitectures;

public class MixedVehicleParameterUpdateResults :
	GenericResultsWithErrors<IParameter, ParameterException>,
	IVehicleParameterUpdateResults
{
	static BothLogs log = new BothLogs(new DoubleLog(typeof(MixedVehicleParameterUpdateResults)));

	public MixedVehicleParameterUpdateResults(IList<IParameter> results)
		: base(results)
	{
	}

	public MixedVehicleParameterUpdateResults(
		IList<IParameter> results,
		List<ParameterException> errors)
		: base(results, errors)
	{
	}

	/// <summary>
	/// Set changed flags to false.
	/// </summary>
	/// <param name="vehicle"></param>
	public void Fill(IVehicle vehicle)
	{
		//set changed flags to false so that the vehicle is set
		foreach (var parameter in this.list)
		{
			var parameter1 = parameter;
			// Matching is by Id.Code. A result with no matching vehicle parameter is skipped
			// through the null-conditional call below.
			var configToChange = vehicle.Parameters
				.FirstOrDefault(p => p.Id.Code == parameter1.Id.Code);

			configToChange?.ResetChanged();
		}
	}

	public IParameter this[IParameterId parameterId]
	{
		get
		{
			// SingleOrDefault throws if two results share the same code. A missing code becomes an
			// IndexOutOfRangeException that is passed through log before being thrown.
			var parameter = this.list
			   .SingleOrDefault(p => p.Id.Code.Equals(parameterId.Code));

			if (parameter == null)
			{
				throw log.Error(new System.IndexOutOfRangeException(
					$"{parameterId} not found among results."));
			}
			return parameter;
		}
	}

    public bool Contains(IParameterId parameterId)
    {
		return list.SingleOrDefault(t => t.Id.Code.Equals(parameterId.Code)) != null;
	}

    public Dictionary<INodeId, int> NodeEcuResets { get; internal set; }

}
