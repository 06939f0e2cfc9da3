/*
 * Text with optional default and translated strings and a uint caption reference.
 */
namespace ProdComOnline.Types.Domain.Text;

public interface ITextPropertyValue : IEquatable<ITextPropertyValue>
{
  string? DefaultValue { get; }

  string? TranslatedValue { get; }

  uint CaptionRef { get; }
}
