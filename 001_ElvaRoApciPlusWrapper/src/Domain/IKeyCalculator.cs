/*
 * Computes a key from a seed. The three overloads share the type, name and seed and differ in the
 * context passed after them.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IKeyCalculator
    {
        /// <summary>
        /// The only overload that takes an access level; it is keyed on an Msw part number.
        /// </summary>
        byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string mswPartnumber, byte accessLevel);

        byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string hwPartnumber);

        /// <summary>
        /// This overload needs the most context: a Pbl part number, chassis identification, node
        /// name and programming script ID.
        /// </summary>
        byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string pblPartnumber,
            IChassisIdentification chassisId, INodeName nodeName,
            string programmingScriptId);
    }
}
