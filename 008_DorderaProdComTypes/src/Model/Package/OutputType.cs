/*
 * Output query formats Json=0 and Xml=1; unlike InputType there is no Gql.
 */
namespace Dordera.ProdCom.Types.Model.Package
{
    public enum OutputType
    {
        Json,
        Xml
    }
}
