/*
 * How a parameter is shown: optional caption and description texts, its parameter code and its
 * presentation flags.
 */
using ProdComOnline.Types.Domain.Text;

namespace ProdComOnline.Types.Domain.Parameter;

public interface IParameterPresentation : IEquatable<IParameterPresentation>
{
  ITextPropertyValue? Caption { get; }

  ITextPropertyValue? Description { get; }

  string ParameterCode { get; }

  PresentationFlags Flags { get; }
}
