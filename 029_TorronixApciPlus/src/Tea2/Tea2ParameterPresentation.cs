using System;

namespace Torronix.ApciPlus.Tea2
{
	/// <summary>
	/// Stores a small part of the configuration data for a parameter.
	/// </summary>
	public class Tea2ParameterPresentation
	{
		public Tea2ParameterPresentation()
		{
		}

		public Tea2ParameterPresentation(string caption, string description, string parameterCode)
		{
			Caption = caption;
			Description = description;
			ParameterCode = parameterCode;
		}

		public String Caption { get; private set;  }

		public String Description { get; private set;  }

		/// <summary>
		/// Four ascii chars used in parameter requests to identify parameters.
		/// </summary>
		public string ParameterCode { get; private set; }

	}
}
