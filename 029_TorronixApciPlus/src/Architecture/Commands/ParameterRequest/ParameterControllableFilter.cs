using System;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest
{
	/// <summary>
	/// Filter that selects parameters by whether they can be controlled.
	/// </summary>
	public class ParameterControllableFilter : ITea2PlusParameterFilter
	{
		public ParameterControllableFilter(bool isControllable)
		{
			this.IsControllable = isControllable;
		}

		/// <summary>
		/// Gets the value indicating if the parameter shul be controllable or not.
		/// </summary>
		public bool IsControllable { get; }

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public ParameterControllableFilter Clone()
		{
			// The clone only copies one immutable bool.
			return new ParameterControllableFilter(this.IsControllable);
		}

		public override string ToString()
		{
			return $"{this.GetType().Name}({this.IsControllable})";
		}
	}
}
