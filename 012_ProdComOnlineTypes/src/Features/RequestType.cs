/*
 * Kinds of request and response; NodeInformation is 0 and therefore the default.
 */
namespace ProdComOnline.Types.Features
{
  [Serializable]
  public enum RequestType
  {
    NodeInformation,
    CalculateKey,
    SignFlashLoginKey,
    LoadConcepts,
  }
}
