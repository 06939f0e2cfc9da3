/*
 * HTTP verbs used by package queries and report requests; GET=0 is the default.
 */
namespace Dordera.ProdCom.Types.Model.Package
{
    public enum HttpMethodType
    {
        GET,
        POST,
        DELETE,
        PATCH
    }
}
