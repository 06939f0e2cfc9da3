namespace Torronix.ApciPlus.Tea2.Tasks;

using System;
using System.Collections.Generic;
using System.Linq;

using Checking;
using Tea2.DataSource;
using Error;
using Logging;
using Tea2Plus.Tasks;
using Architecture.Entities;
using Architecture.Commands.ParameterRequest;
using Architecture.ValueRecord;
using IParameterDataSource = Torronix.ApciPlus.Tea2.DataSource.IParameterDataSource;

/// <summary>
/// Gets relatives of a parameter from the data source through a request.
/// </summary>
internal class ParameterRelationDataTask : DataSourceTask
{
	#region Constructors

	/// <summary>Initializes a new instance of the <see cref="ParameterRelationDataTask"/> class</summary>
	/// <param name="source">The parameter data source</param>
	/// <param name="filter">The filter on how to query parameters</param>
	/// <param name="priority">Priority of task</param>
	/// <exception cref="ArgumentNullException">If <paramref name="source"/> is null.</exception>
	/// <exception cref="ArgumentNullException">If <paramref name="filter"/> is null.</exception>
	public ParameterRelationDataTask(IParameterDataSource source, IParameterFilter filter, int priority)
		: base(priority)
	{
		Check.Require(log, source != null, "source", "Must have data source");
		Check.Require(log, filter != null, "filter", "Must have a filter.");
		this.source = source;
		this.filter = filter;
	}

	#endregion Constructors

	#region Properties

	protected override string MeasurementName
	{
		get { return "RelationsQuery"; }
	}

	/// <summary>
	/// Sets the list of parameter bindings to query relations for.
	/// </summary>
	public List<ParameterBinding> ListOfParameterBindings { set => listOfParameterBindings = value; }

	#endregion Properties

	#region Methods

	protected override void Query()
	{
		string minParam, maxParam;
		List<String> related = new List<String>();
		List<String> requested = new List<String>();
		List<Relation> relations = new List<Relation>();

		if (source == null)
		{
			throw log.Fatal(new DataSourceMissingException(typeof(IParameterDataSource)));
		}
		
		foreach (ParameterBinding pb in listOfParameterBindings)
		{
			// A "*" from the data source means no bound on that side; otherwise the value holds
			// one or more codes separated by ':'.
			QueryMinAndMax(pb, out minParam, out maxParam);
            if (minParam != "*")
            {
                foreach (String param in minParam.Split(':'))
                {
                    // The min codes order below the requested code, so the requested code is the
                    // greater side of each relation.
                    relations.Add(new Relation(pb.ParameterCode, param));
                    // A code is listed as requested only if it has at least one bound, so codes
                    // with "*" on both sides are left out of the result.
                    requested.Add(pb.ParameterCode);
                }
            }
            if (maxParam != "*")
            {
                foreach (String param in maxParam.Split(':'))
                {
                    // The max codes order above the requested code, so the requested code is the
                    // lesser side here.
                    relations.Add(new Relation(param, pb.ParameterCode));
                    requested.Add(pb.ParameterCode);
                }
            }
        }
		// Duplicates come from one code per bound and from repeated bindings; for example "A:B" as
		// min gives two entries for the same code.
		requested = requested.Distinct().ToList();
		relations = relations.Distinct().ToList();
		related = GetRelated(requested, relations);
		result = new RelationsResult(requested, related, relations);
	}

	private void QueryMinAndMax(ParameterBinding pb, out string minParam, out string maxParam)
	{
		try
		{
			source.GetMinAndMaxParameterCodesForParameterCode(pb.ParameterCode, pb.MidMswDst1Tuple.Mid, pb.MidMswDst1Tuple.Msw, out minParam, out maxParam);
		}
		catch (Exception ex)
		{
			// Any failure of the data source is wrapped so callers see one exception type naming
			// the failing call.
			throw log.Error(new DataSourceQueryException(source, "IParameterDataSource", "GetMinAndMaxParameterCodesForParameterCode", ex));
		}
	}

	/// <summary>
	/// Gathers every code in the relations that was not itself requested; a code seen in several
	/// relations appears once per occurrence, since this list is not made distinct.
	/// </summary>
	private List<string> GetRelated(IList<string> requested, IList<Relation> relations)
	{
		if (relations == null) { return null; }
		return relations.Select(r => r.Less).Concat(relations.Select(r => r.Greater)).Where(c => !requested.Contains(c)).ToList();
	}

	/// <summary>
	/// Gets the actual result of the task after execution.
	/// </summary>
	/// <returns>Result from task.</returns>
	public IRelationsResult GetResult()
	{
		return result;
	}

	#endregion Methods

	internal IParameterDataSource source;

	private IParameterFilter filter;

	private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterRelationDataTask)));
	private IRelationsResult result;
	private List<ParameterBinding> listOfParameterBindings;
}
