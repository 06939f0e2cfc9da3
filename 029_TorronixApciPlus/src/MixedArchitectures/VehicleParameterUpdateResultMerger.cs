/*
 * Combines a Tea2 and a Tea2Plus parameter update result into one mixed result. Merge resets three
 * accumulators and requires both inputs. It then runs fixed steps in order: Tea2Plus errors,
 * Tea2Plus parameters, Tea2 parameters, Tea2 errors, node resets. A code that succeeded on both
 * sides becomes a MixedParameter. A code that failed on at least one side becomes a
 * ParameterException wrapping a ParameterPartialFailException, which lists ok and failed nodes.
 * The later Tea2 steps add only codes that the earlier steps have not placed in either list, which
 * is why the order matters.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.MixedArchitectures
{
	public class VehicleParameterUpdateResultMerger
	{
		private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(ParameterResultMerger)));
		/// <summary>
		/// These accumulators are instance state rebuilt at the start of every Merge call, so each
		/// merge starts empty.
		/// </summary>
		private List<ParameterException> _updateExceptions;
		private List<IParameter> _updatedParameters;
		private Dictionary<INodeId, int> _updatedNodesAndResets;

		public Torronix.ApciPlus.Tea2.VehicleParameterUpdateResults Tea2VehicleParameterUpdateResult { get; set; }

		public Torronix.ApciPlus.Tea2Plus.Results.VehicleParameterUpdateResults Tea2PlusVehicleParameterUpdateResult { get; set; }

		public IVehicleParameterUpdateResults Merge()
		{
			_updatedParameters = new List<IParameter>();
			_updateExceptions = new List<ParameterException>();
			_updatedNodesAndResets = new Dictionary<INodeId, int>();

			// This check must run before any step reads either result. Null on either side throws
			// InvalidOperationException, logged through Log.Error.
			ThrowExceptionIfOneResultTypeIsMissing();

			MergeTea2PlusErrors();
			MergeTea2PlusParameters();
			MergeTea2Parameters();
			MergeTea2Errors();
			MergeUpdatedNodesAndResets();

			return new MixedVehicleParameterUpdateResults(_updatedParameters, _updateExceptions) { NodeEcuResets = _updatedNodesAndResets };
		}

		private void MergeUpdatedNodesAndResets()
		{
			// Tea2Plus resets are added first. If Tea2 reports the same node again, Dictionary.Add
			// throws ArgumentException.
			if(Tea2PlusVehicleParameterUpdateResult.NodeEcuResets != null)
			{
				foreach(KeyValuePair<INodeId, int> nodeEcuReset in Tea2PlusVehicleParameterUpdateResult.NodeEcuResets)
				{
					_updatedNodesAndResets.Add(nodeEcuReset.Key, nodeEcuReset.Value);
				}
			}

			if(Tea2VehicleParameterUpdateResult.NodeEcuResets != null)
			{
				foreach(KeyValuePair<INodeId, int> nodeEcuReset in Tea2VehicleParameterUpdateResult.NodeEcuResets)
				{
					_updatedNodesAndResets.Add(nodeEcuReset.Key, nodeEcuReset.Value);
				}
			}
		}

		private void MergeTea2Parameters()
		{
			foreach(Tea2Parameter parameter in Tea2VehicleParameterUpdateResult)
			{
				// A Tea2 parameter is added only if its code is in neither list, so codes already
				// merged or wrapped in a partial failure are skipped.
				if(!_updateExceptions.Where(e => e.ParameterId.Code == parameter.Id.Code).Any()
					&& !_updatedParameters.Where(e => e.Id.Code == parameter.Id.Code).Any())
				{
					_updatedParameters.Add(parameter);
				}
			}
		}

		private void MergeTea2PlusParameters()
		{
			foreach(Tea2PlusParameter tea2PlusParameter in Tea2PlusVehicleParameterUpdateResult)
			{
				// Casting the id to Tea2ParameterId lets the Tea2 result be searched for the same
				// parameter. On a match, both results are joined into one MixedParameter.
				if(Tea2VehicleParameterUpdateResult.Contains((Tea2ParameterId)tea2PlusParameter.Id))
				{
					_updatedParameters.Add(new MixedParameter(tea2PlusParameter, Tea2VehicleParameterUpdateResult[(Tea2ParameterId)tea2PlusParameter.Id]));
				}
				else
				{
					// SingleOrDefault throws InvalidOperationException if the Tea2 errors hold
					// this code more than once.
					ParameterException? similarTea2Error = Tea2VehicleParameterUpdateResult.Errors.SingleOrDefault(e => e.ParameterId.Code == tea2PlusParameter.Id.Code);

					if(similarTea2Error == null)
					{
						_updatedParameters.Add(tea2PlusParameter);
						continue;
					}

					// Tea2 failed on one node, so a new partial failure records that node as
					// failed and each source node of the Tea2Plus parameter as ok. If the Tea2
					// error is neither kind, nothing is added here, and MergeTea2Errors later adds
					// the Tea2 error alone.
					if(similarTea2Error is ParameterNodeException nodeException)
					{
						ParameterPartialFailException partialFailException = new ParameterPartialFailException(nodeException.ParameterId);
						partialFailException.FailedNodes.Add(nodeException.NodeId, nodeException.InnerException);
						AddOkParameters(tea2PlusParameter, partialFailException);
					}
					else if(similarTea2Error.InnerException is ParameterPartialFailException innerPartialFailException)
					{
						// The Tea2 partial failure object itself gets the Tea2Plus nodes added as
						// ok nodes.
						AddOkParameters(tea2PlusParameter, innerPartialFailException);
					}
				}
			}
		}

		private void MergeTea2Errors()
		{
			foreach(ParameterException tea2Error in Tea2VehicleParameterUpdateResult.Errors)
			{
				// Keeps any Tea2 error whose code was not already merged as a parameter or an
				// error.
				if(!_updateExceptions.Any(e => e.ParameterId.Code == tea2Error.ParameterId.Code)
					&& !_updatedParameters.Any(e => e.Id.Code == tea2Error.ParameterId.Code))
				{
					_updateExceptions.Add(tea2Error);
				}
			}
		}

		private void MergeTea2PlusErrors()
		{
			foreach(ParameterException tea2PlusError in Tea2PlusVehicleParameterUpdateResult.Errors)
			{
				// The id is cast through Tea2PlusParameterId to Tea2ParameterId. If Tea2 succeeded
				// for this code, the Tea2Plus failure and the Tea2 success are combined into one
				// partial failure.
				if(Tea2VehicleParameterUpdateResult.Contains((Tea2ParameterId)(Tea2PlusParameterId)tea2PlusError.ParameterId))
				{
					AddParameterToPartialFail(tea2PlusError);
					continue;
				}

				ParameterException? similarTea2Error = Tea2VehicleParameterUpdateResult.Errors.SingleOrDefault(e => e.ParameterId.Code == tea2PlusError.ParameterId.Code);

				if(similarTea2Error != null)
				{
					AddErrorToPartialFail(tea2PlusError, similarTea2Error);
				}
				else
				{
					// No matching Tea2 success or error exists, so the Tea2Plus error is kept
					// unchanged.
					_updateExceptions.Add(tea2PlusError);
				}
			}
		}

		private void AddErrorToPartialFail(ParameterException tea2PlusError, ParameterException tea2Error)
		{
			if(tea2PlusError is ParameterNodeException parameterNodeException)
			{
				if(tea2Error is ParameterNodeException parameterNodeException1)
				{
					// Both sides failed on single nodes. For example, Tea2Plus failing on node A
					// and Tea2 failing on node B gives FailedNodes {A, B} and no ok nodes. The
					// same node on both sides makes Add throw.
					ParameterPartialFailException partialFail = new ParameterPartialFailException(parameterNodeException.ParameterId);
					partialFail.FailedNodes.Add(parameterNodeException.NodeId, parameterNodeException.InnerException);
					partialFail.FailedNodes.Add(parameterNodeException1.NodeId, parameterNodeException1.InnerException);
					_updateExceptions.Add(new ParameterException(partialFail.ParameterId, partialFail));
				}
				else if(tea2Error.InnerException is ParameterPartialFailException)
				{
					MergeNodeErrorWithPartial(parameterNodeException, tea2Error);
				}
			}
			else if(tea2PlusError.InnerException is ParameterPartialFailException tea2PlusErrorPartialFailException)
			{
				if(tea2Error is ParameterNodeException)
				{
					// The arguments are swapped so that the Tea2 node failure is added to the
					// Tea2Plus partial failure.
					MergeNodeErrorWithPartial(tea2Error, tea2PlusError);
				}
				else if(tea2Error.InnerException is ParameterPartialFailException tea2ErrorPartialFailException)
				{
					// The nodes of both the Tea2 and the Tea2Plus partial failures are copied into
					// the new exception.
					ParameterPartialFailException newPartialFailException = new ParameterPartialFailException(tea2PlusError.ParameterId);

					// If both sources list the same node, Add throws ArgumentException.
					foreach(ParameterPartialFailException source in new[] { tea2ErrorPartialFailException, tea2PlusErrorPartialFailException })
					{
						foreach(KeyValuePair<INodeId, IParameter> nodeParameter in source.OkNodes)
						{
							newPartialFailException.OkNodes.Add(nodeParameter.Key, nodeParameter.Value);
						}

						foreach(KeyValuePair<INodeId, Exception> nodeError in source.FailedNodes)
						{
							newPartialFailException.FailedNodes.Add(nodeError.Key, nodeError.Value);
						}
					}

					_updateExceptions.Add(new ParameterException(newPartialFailException.ParameterId, newPartialFailException));
				}
			}
		}

		private void AddParameterToPartialFail(ParameterException tea2PlusError)
		{
			// Reached only after Contains returned true for the same converted id, so the indexer
			// finds the parameter.
			IParameter tea2Parameter = Tea2VehicleParameterUpdateResult[(Tea2ParameterId)(Tea2PlusParameterId)tea2PlusError.ParameterId];

			if(tea2PlusError is ParameterNodeException parameterNodeException)
			{
				ParameterPartialFailException partialFail = new ParameterPartialFailException(parameterNodeException.ParameterId);
				partialFail.FailedNodes.Add(parameterNodeException.NodeId, parameterNodeException.InnerException);
				AddOkParameters(tea2Parameter, partialFail);
			}
			else if(tea2PlusError.InnerException is ParameterPartialFailException innerPartialFailException)
			{
				AddOkParameters(tea2Parameter, innerPartialFailException);
			}
		}

		private void MergeNodeErrorWithPartial(ParameterException parameterNodeException, ParameterException partialFailExceptions)
		{
			// The cast relies on the caller having checked that InnerException is a
			// ParameterPartialFailException. The existing exception is changed in place and then
			// wrapped again.
			ParameterPartialFailException partialFailException = (ParameterPartialFailException)partialFailExceptions.InnerException;
			partialFailException.FailedNodes.Add(((ParameterNodeException)parameterNodeException).NodeId, parameterNodeException.InnerException);
			_updateExceptions.Add(new ParameterException(partialFailException.ParameterId, partialFailException));
		}

		private void AddOkParameters(IParameter parameter, ParameterPartialFailException partialFailException)
		{
			foreach(INodeId tea2ParameterAppliedNodes in parameter.SourceNodes)
			{
				// Each node the parameter was applied to is marked ok with that parameter. A node
				// already present in OkNodes makes Add throw.
				partialFailException.OkNodes.Add(tea2ParameterAppliedNodes, parameter);
			}

			_updateExceptions.Add(new ParameterException(partialFailException.ParameterId, partialFailException));
		}

		private void ThrowExceptionIfOneResultTypeIsMissing()
		{
			if(Tea2VehicleParameterUpdateResult == null || Tea2PlusVehicleParameterUpdateResult == null)
			{
				// Log.Error logs the exception and returns it, so it can be thrown here.
				throw Log.Error(new InvalidOperationException("Results to merge must be from different architectures."));
			}
		}
	}
}
