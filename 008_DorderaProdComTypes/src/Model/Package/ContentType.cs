/*
 * Content formats of a report body: Json=0, Xml=1, FormData=2.
 */
namespace Dordera.ProdCom.Types.Model.Package
{
    public enum ContentType
    {
        Json,
        Xml,
        FormData
    }
}
