/*
 * Runs a parameter request as a sequential task set with one child, a GenericParameterRequestTask
 * built from the constructor arguments. Disposal, exception, progress, text and result queries are
 * all forwarded to that child, so the set reports the child's state directly rather than combining
 * states from several tasks.
 */
using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ParameterRequestTask : SequentialTaskSet
{
	/// <summary>
	/// The wrapped task that does the work; every override below reads it.
	/// </summary>
	internal IParameterRequestTask actualTask;

	internal ParameterRequestTask(IDiagnosticServices appLayer, ushort sa, IVehicle vehicle, FilterExpression<IParameterFilter> filter, IParameterDataSource parameterDataSource, ISecuritySource securitySource, ITextDataSource textDataSource, IDiagnosticObjectGroupDataSource diagnosticObjectGroupDataSource, IParameterCodesSource parameterCodeSource, IParameterProperties? parameterProperties, ParameterAccessType preferredAccess, int priority, bool abortOnError, bool abortOnAdapterError, ParameterContext context, Fingerprint fingerprint, bool optimizeRanges, ICommandControl commandControl)
		: base(priority)
	{
		actualTask = new GenericParameterRequestTask(appLayer, sa, vehicle, filter, parameterDataSource, securitySource, textDataSource, diagnosticObjectGroupDataSource, parameterProperties, preferredAccess, priority, abortOnError, abortOnAdapterError, context, fingerprint, optimizeRanges, commandControl);
		// Registering the task with the base set is what makes the sequential runner execute it.
		Add(actualTask);
	}

	public override void Dispose()
	{
		actualTask.Dispose();
	}

	public override Exception Exception => actualTask.Exception;

	public override Progress GetProgress()
	{
		return actualTask.GetProgress();
	}

	public override object? PopProgressItems()
	{
		return actualTask.PopProgressItems();
	}

	public override string ToString()
	{
		return actualTask!.ToString();
	}

	public override string ToString(int nestingLevel)
	{
		// The pre-increment passes a level one deeper, so a call at level 0 renders the child at
		// level 1.
		return ((ITask)actualTask).ToString(++nestingLevel);
	}

	/// <summary>
	/// Returns the child's results if it is one of the two request task types checked below,
	/// otherwise null.
	/// </summary>
	internal ParameterResults? GetResult()
	{
		if (actualTask is GenericParameterRequestTask genericParameterRequestTask)
		{
			return genericParameterRequestTask.GetResult();
		}
		if (actualTask is ParameterAndMswNodeFamilyParameterRequestTask parameterAndMswNodeFamilyParameterRequestTask)
		{
			return parameterAndMswNodeFamilyParameterRequestTask.GetResult();
		}
		return null;
	}
}
