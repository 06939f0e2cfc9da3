/*
 * A set of parameter histories built on GenericResults, whose entries can be found by parameter
 * code or enumerated through their interface type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring
{
	using Torronix.ApciPlus.Architecture.Entities;
	using Torronix.ApciPlus.Architecture.Results;
	using Torronix.ApciPlus.Utilities;

	public class ParameterMonitoringResult : GenericResults<ParameterHistory>, IParameterMonitoringResult
	{
		public ParameterMonitoringResult(IList<ParameterHistory> histories) : base(histories)
		{
		}

		/// <summary>
		/// SingleOrDefault returns null when no history has the code and throws
		/// InvalidOperationException when more than one does.
		/// </summary>
		public ParameterHistory this[string code] => this.list.SingleOrDefault(h => h.Parameter.Id.Code == code)!;

		public new IEnumerator<IParameterHistory> GetEnumerator()
		{
			return this.list.Cast<IParameterHistory>().GetEnumerator();
		}
	}
}
