namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// OVT text + reference to original text.
	/// </summary>
	public interface ITextPropertyValue
	{
		/// <summary>
		/// Default text, its translation, and the caption reference it came from.
		/// </summary>
		string DefaultValue { get; }
		string TranslatedValue { get; }
		uint CaptionRef { get; }
	}
}
