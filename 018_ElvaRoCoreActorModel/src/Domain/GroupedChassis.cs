namespace ElvaRo.Core.ActorModel.Domain;

using ElvaRo.Core.ValueObjects.NodeAggregate;

/// <summary>
/// Pairs a chassis identifier with a Majority flag; equality compares both fields.
/// </summary>
internal record struct GroupedChassis(IChassisIdentifier ChassisId, bool Majority);
