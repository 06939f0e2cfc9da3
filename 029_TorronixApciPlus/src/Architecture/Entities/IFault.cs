/*
 * A fault is a cloneable element identified by a fault id.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Entities;

public interface IFault : IElement, ICloneable
{
	IFaultId Id { get; }
}
