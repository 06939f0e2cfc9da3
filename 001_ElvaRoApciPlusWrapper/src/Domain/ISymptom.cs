namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Symptom caption.
	/// </summary>
	public interface ISymptom
	{
		/// <summary>
		/// Dtc symptom string.
		/// </summary>
		string Text { get; }
	}
}
