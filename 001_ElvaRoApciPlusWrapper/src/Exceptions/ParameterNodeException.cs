/*
 * Wraps a library parameter error that is tied to a node, under code 20052. It keeps the library
 * exception and mapperService, and translates the library's parameter and node ids into wrapper
 * interfaces only when they are read. The message passes through from the library exception.
 */
using System;
using Torronix.ApciPlus.Error;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20052)]
    public class ParameterNodeException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterNodeException innerException;
        private readonly IMapperService mapperService;

        internal ParameterNodeException(Torronix.ApciPlus.Error.ParameterNodeException innerException, IMapperService mapperService) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            ArgumentNullException.ThrowIfNull(mapperService);
            this.innerException = innerException;
            this.mapperService = mapperService;
        }

        public override string Message => innerException.Message;

        /// <summary>
        /// Nothing is cached, so every read of ParameterId or NodeId runs a fresh mapperService.Map
        /// call on the library id.
        /// </summary>
        public IParameterId ParameterId => mapperService.Map<IParameterId>(innerException.ParameterId);

        public INodeId NodeId => mapperService.Map<INodeId>(innerException.NodeId);
    }
}
