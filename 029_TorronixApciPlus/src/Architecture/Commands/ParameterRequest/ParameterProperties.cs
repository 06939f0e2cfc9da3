/*
 * Wraps a ParameterProperty flag value with checks for any or all bits of a mask, and equality and
 * hashing based only on that value.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest
{
	public class ParameterProperties : IParameterProperties
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterProperties"/> class.
		/// </summary>
		public ParameterProperties()
		{
		}

		public ParameterProperties(ParameterProperty flags)
		{
			this.Flags = flags;
		}

		public ParameterProperty Flags { get; set; }

		public bool HasFlag(ParameterProperty propertyMask)
		{
			// True if at least one masked bit is set. With Flags holding bits 1 and 4 and a mask
			// of 2 and 4, HasFlag is true but HasAllFlags is false.
			return (this.Flags & propertyMask) > 0;
		}

		public bool HasAllFlags(ParameterProperty propertyMask)
		{
			return (this.Flags & propertyMask) == propertyMask;
		}

		/// <summary>
		/// Two separate instances are equal exactly when their Flags values are equal.
		/// </summary>
		public bool Equals(ParameterProperties other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)  // *same reference* so equal
			{
				return true;
			}

			return object.Equals(other.Flags, this.Flags);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (this == obj)  // *same reference* so equal
			{
				return true;
			}
			// For a non-ParameterProperties argument, the as cast yields null, which the typed
			// Equals turns into false.
			return Equals(obj as ParameterProperties);
		}

		public override int GetHashCode()
		{
			// Hashes only Flags, so instances that Equals treats as equal always get the same hash
			// code.
			return this.Flags.GetHashCode();
		}
	}
}
