/*
 * An internal, XML-serializable named condition that is checked against a Context.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Conditions;

interface ICondition : IApciPlusXmlSerializable
{
	string Name { get; }
	bool Check(Context context);
}
