/*
 * Parameter identifier kinds with implicit values Doid=0, Pid=1, Ppid=2, Pgn=3.
 */
namespace Dordera.ProdCom.Types.Model.Parameter
{
    public enum ParameterType
    {
        Doid,
        Pid,
        Ppid,
        Pgn
    }
}
