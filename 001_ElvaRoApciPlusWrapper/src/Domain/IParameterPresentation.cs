namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Parameter presentation.
	/// </summary>
	/// <remarks>
	/// Only valid for Tea2Plus parameters and parameters received via the
	/// <see cref="ITea2PlusParameterIdFilter"/>
	/// </remarks>
	public interface IParameterPresentation
	{
		/// <summary>
		/// Parameter caption.
		/// </summary>
		ITextPropertyValue Caption { get; }

		/// <summary>
		/// Parameter description.
		/// </summary>
		ITextPropertyValue Description { get; }

		/// <summary>
		/// Parameter code.
		/// </summary>
		/// <remarks>
		/// If retrieved by code, this is the same as the search code.
		/// </remarks>
		string ParameterCode { get; }

		/// <summary>
		/// Visibility flags.
		/// </summary>
		PresentationFlags Flags { get; }
	}
}
