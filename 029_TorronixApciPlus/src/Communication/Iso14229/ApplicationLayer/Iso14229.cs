using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
	/// <summary>
	/// Singleton describing the protocol; reach it through Protocol, since the constructor is
	/// private.
	/// </summary>
	public sealed class Iso14229 : IProtocol
	{
		/// <summary>
		/// Created once when the type is first used and shared by all callers.
		/// </summary>
		private static readonly IProtocol InstanceValue = new Iso14229();

		/// <summary>
		/// Gets the instance .
		/// </summary>
		/// <value>The instance.</value>
		public static IProtocol Protocol
		{
			get { return InstanceValue; }
		}

		/// <summary>
		/// Prevents the instance from being created.
		/// </summary>
		Iso14229() { }

		/// <summary>
		/// Gets the name of the Iso14229.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return "Iso 14229"; }
		}

		/// <summary>
		/// Gets the description of the Iso14229.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return "Iso 14229 Application layer."; }
		}
	}
}
