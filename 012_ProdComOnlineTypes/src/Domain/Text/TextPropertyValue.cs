/*
 * Holds a text as a default value and a translated value, plus a numeric caption reference;
 * RoutineMetadata uses it for captions and definitions.
 */
namespace ProdComOnline.Types.Domain.Text
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class TextPropertyValue : ValueObjectBase<TextPropertyValue, ITextPropertyValue>, ITextPropertyValue, IEquatable<ITextPropertyValue>
  {
    public string DefaultValue
    {
      get;
      set;
    }

    public string TranslatedValue
    {
      get;
      set;
    }

    public uint CaptionRef
    {
      get;
      set;
    }
  }
}
