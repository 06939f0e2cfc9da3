namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Parameter access policy.
	/// </summary>
	public interface IParameterPolicy
	{
		/// <summary>
		/// Parameter flags.
		/// </summary>
		PolicyFlags Flags { get; }
	}
}
