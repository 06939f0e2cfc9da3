/*
 * Two comparison operators for expressions; Equal is the zero default.
 */
namespace Torronix.ApciPlus.Tea2
{
    enum BinaryOperator { Equal, NotEqual }
}
