/*
 * Tags a class with one InternetConnectivityType value. A class can carry it only once, and
 * subclasses do not inherit it.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Services;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal class InternetConnectivityAttribute(InternetConnectivityType internetConnectivity) : Attribute
{
    public InternetConnectivityType InternetConnectivity { get; } = internetConnectivity;
}
