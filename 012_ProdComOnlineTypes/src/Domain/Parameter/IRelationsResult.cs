namespace ProdComOnline.Types.Domain.Parameter
{
  /// <summary>
  /// Contains all relations found and related parameter codes
  /// </summary>
  public interface IRelationsResult : IEquatable<IRelationsResult>
  {
    /// <summary>
    /// Parameter Codes that were queried, can be the greater or the less parameters
    /// </summary>
    IReadOnlyList<string> RequestedParameterCodes { get; }

    /// <summary>
    /// Parameter Codes that are related, can be the greater or the less parameters
    /// </summary>
    IReadOnlyList<string> RelatedParameterCodes { get; }

    /// <summary>
    /// Greater than relations that are existing between the requested and found parameters
    /// </summary>
    IReadOnlyList<IRelation> Relations { get; }
  }
}
