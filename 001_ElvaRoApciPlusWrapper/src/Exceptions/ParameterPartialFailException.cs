/*
 * Describes a parameter operation that worked on some nodes and failed on others, under code
 * 20127. The constructor maps the library's parameter id and both per-node dictionaries into
 * wrapper types once, through mapperService, and stores the results. Later reads do not touch the
 * mapper. The message passes through from the library exception.
 */
using System;
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20127)]
    public class ParameterPartialFailException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterPartialFailException innerException;

        internal ParameterPartialFailException(Torronix.ApciPlus.Error.ParameterPartialFailException innerException, IMapperService mapperService) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            ArgumentNullException.ThrowIfNull(mapperService);
            this.innerException = innerException;
            // The mapping happens eagerly here, so a failure in mapperService surfaces when the
            // exception is created, not when a property is read.
            ParameterId = mapperService.Map<IParameterId>(innerException.ParameterId);
            OkNodes = mapperService.Map<IReadOnlyDictionary<INodeId, IParameter>>(innerException.OkNodes);
            // Failed nodes map to wrapper exceptions keyed by node id, in parallel with OkNodes,
            // which holds the parameter read from each successful node.
            FailedNodes = mapperService.Map<IReadOnlyDictionary<INodeId, ApciPlusWrapperException>>(innerException.FailedNodes);
        }

        public override string Message => innerException.Message;

        public IParameterId ParameterId { get; }

        public IReadOnlyDictionary<INodeId, IParameter> OkNodes { get; }

        public IReadOnlyDictionary<INodeId, ApciPlusWrapperException> FailedNodes { get; }
    }
}
