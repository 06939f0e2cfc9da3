using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Torronix.ApciPlus.Tea2
{
	/// <summary>
	/// A typed collection of Tea2Parameter instances.
	/// </summary>
	public class ParameterCollection : ReadOnlyCollection<Tea2Parameter>
	{
		internal ParameterCollection(IList<Tea2Parameter> list) : base(list) { }

		/// <summary>
		/// Get a parameter in this collection, identified by a <code>ParameterId</code>.
		/// <param name="id">The <code>ParameterId</code>.</param>
		/// <returns>A parameter or null.</returns>
		/// </summary>
		public Tea2Parameter this[Tea2ParameterId id] => this.SingleOrDefault(x => x.Id.Equals(id));
	}
}
