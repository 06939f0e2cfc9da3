/*
 * Wraps a library parameter value conflict under code 20103. When the library reports per-node
 * parameters, the constructor maps them once through mapperService into a dictionary keyed by
 * wrapper node ids. The message passes through from the library exception.
 */
using System;
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20103)]
    public class ParameterValueConflictException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterValueConflictException innerException;

        internal ParameterValueConflictException(Torronix.ApciPlus.Error.ParameterValueConflictException innerException, IMapperService mapperService) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            ArgumentNullException.ThrowIfNull(mapperService);
            this.innerException = innerException;

            // No per-node data means NodeParameters stays null rather than becoming an empty
            // dictionary, so readers must check for null.
            if (innerException.NodeParameters == null)
            {
                return;
            }

            // Mapped once here and stored, so reading the property later does not call
            // mapperService again.
            NodeParameters = mapperService.Map<IReadOnlyDictionary<INodeId, IParameter>>(innerException.NodeParameters);
        }

        public override string Message => innerException.Message;

        public IReadOnlyDictionary<INodeId, IParameter> NodeParameters { get; }
    }
}
