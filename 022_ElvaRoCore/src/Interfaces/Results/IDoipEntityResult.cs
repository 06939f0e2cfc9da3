/*
 * DoIP entity result whose Ip string has a public setter, unlike the internal setters in IResult.
 */
namespace ElvaRo.Core.Interfaces.Results;

public interface IDoipEntityResult : IResult
{
  string Ip { get; set; }
}
