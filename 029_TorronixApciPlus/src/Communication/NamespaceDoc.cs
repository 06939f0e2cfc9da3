/*
 * Empty class with only a parameterless constructor and no other members.
 */
using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Communication
{
    internal class NamespaceDoc
    {
        public NamespaceDoc()
        {

        }
    }
}
