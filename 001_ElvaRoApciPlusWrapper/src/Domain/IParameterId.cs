/*
 * A parameter ID given by a code and comparable for equality through IEquatable.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterId : IEquatable<IParameterId>
    {
        string Code { get; }
    }
}
