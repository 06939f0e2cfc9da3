/*
 * A node holds its parameters, fingerprint sets, faults with a separate settable count, tests, an
 * optional endorsement key result and its MSW part number. Its Fill overloads each take one kind
 * of request result: parameters, faults, fault counts, tests, test runs, parameter control,
 * fingerprints or endorsement key.
 */
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Entities;

public interface INode : IElement, ICloneable
{
	INodeId Id { get; }
	IList<IParameter> Parameters { get; }
	IList<IFingerprints> Fingerprints { get; }
	IEndorsementKeyResult? EndorsementKeyResult { get; set; }
	IList<IFault> Faults { get; }
	ushort FaultCount { get; set; }
	IList<IOnVehicleTest> Tests { get; }
	string? MswPartnumber { get; }

	void Fill(IParameterResults results);
	void Fill(IFaultResults result);
	void Fill(IFaultCountResults results);
	void Fill(IOnVehicleTestRequestResults results);
	void Fill(IOnVehicleTestRunResults results);
	void Fill(IParameterControlResults results);
	/// <summary>
	/// GetChanges returns a parameter list, and CommitChanges, next to it, takes no arguments.
	/// </summary>
	IList<IParameter> GetChanges();
	void CommitChanges();
	ParameterContext ParameterContext { get; set; }
	void Fill(IFingerprintResults results);
	void Fill(IEndorsementKeyResult result);
}
