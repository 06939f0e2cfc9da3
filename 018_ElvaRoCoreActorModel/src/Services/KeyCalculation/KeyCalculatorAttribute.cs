/*
 * Tags a class with the key calculator type it implements, which can be read back through Type.
 */
namespace ElvaRo.Core.ActorModel.Services.KeyCalculation;

using System;
using ElvaRo.Core.Interfaces;

[AttributeUsage(AttributeTargets.Class)]
internal class KeyCalculatorAttribute
    : Attribute
{
    public KeyCalculatorAttribute(KeyCalculatorType type) => Type = type;

    public KeyCalculatorType Type { get; }
}
