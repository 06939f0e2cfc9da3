/*
 * Builds an RP1210 service bound to the given file name.
 */
namespace AdapterLocate.Windows.Interfaces;

public interface IRp1210ServiceFactory
{
    IRp1210Service CreateRp1210Service(string fileName);
}
