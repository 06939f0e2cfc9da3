/*
 * Input query formats with implicit values Json=0, Gql=1, Xml=2.
 */
namespace Dordera.ProdCom.Types.Model.Package
{
    public enum InputType
    {
        Json,
        Gql,
        Xml
    }
}
