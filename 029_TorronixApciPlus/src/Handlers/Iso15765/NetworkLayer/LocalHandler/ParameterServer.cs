using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    /// <summary>
    /// Keeps block size and separation time per AI, with ReceptionParameters.Default used for any
    /// AI not yet set.
    /// </summary>
    internal class ParameterServer : IDisposable, IChangeParameter
    {
        private readonly Lock m_list_lock = new Lock();
        private readonly ConcurrentDictionary<object, ParameterItem> m_list;
        private FrameServer m_frameServer;
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterServer)));

        public ParameterServer(FrameServer frameServer)
        {
            m_list = new ConcurrentDictionary<object, ParameterItem>();
            m_frameServer = frameServer;
        }

        public void Dispose()
        {
            m_frameServer = null;
        }

        /// <summary>
        /// Asynchronous request to change a individual parameter.
        /// The result is given in a callback.
        /// </summary>
        /// <param name="mType">Type of message, Remote diagnostics or not.</param>
        /// <param name="n_ai">The AI of the transmitter.</param>
        /// <param name="parameter">The parameter to be changed.</param>
        /// <param name="parameterValue">The new value of the parameter</param>
        public void Request(MessageType mType, AI n_ai, Parameter parameter, byte parameterValue)
        {
            ConfirmItem item = new ConfirmItem(mType, n_ai, parameter, parameterValue);
            //Generate an asynchronous response
            ThreadPool.QueueUserWorkItem(new WaitCallback(RequestCallback), item);
        }

        /// <summary>
        /// Callback for asynchronous response.
        /// </summary>
        /// <param name="stateinfo">Given Confirm.</param>
        private void RequestCallback(object stateinfo)
        {
            // Assumes object to be a confirm
            ConfirmItem item = stateinfo as ConfirmItem;
            ResultChangeParameter result = RequestConfirm(item.MessageType, item.AI, item.Parameter, item.ParameterValue);
            if (Confirm != null)
            {
                // Generate an event on the confirmation of the Transfer Data Request
                Confirm(item.MessageType, item.AI, item.Parameter, result);
            }
        }

        /// <summary>
        /// Synchronous request to change a individual parameter.
        /// The result is returned.
        /// </summary>
        /// <param name="mType">Type of message, Remote diagnostics or not.</param>
        /// <param name="n_ai">The AI of the receiver.</param>
        /// <param name="parameter">The parameter to be changed.</param>
        /// <param name="parameterValue">The new value of the parameter.</param>
        /// <returns>Result of the request.</returns>
        public ResultChangeParameter RequestConfirm(MessageType mType, AI n_ai, Parameter parameter, byte parameterValue)
        {
            // Parameters cannot change while a reception on the same AI is running.
            if (m_frameServer.ReceptionOngoing(n_ai))
            {
                // No change during reception
                return ResultChangeParameter.RxOn;
            }
            // Look-up and insert happen under the lock, so two requests for a new AI cannot both
            // create an entry.
            lock (m_list_lock)
            {
                ParameterItem item = m_list.GetValueOrDefault(n_ai);
                if (item == null)
                {
                    // This AI is not used (yet)...
                    item = new ParameterItem(n_ai);
                    if (!m_list.Add(item))
                    {
                        throw new Exception("Should not occur.");
                    }
                }
                if (parameter == Parameter.BlockSize)
                {
                    item.m_parameters.BlockSize = parameterValue;
                }
                else if (parameter == Parameter.SeparationTimeMin)
                {
                    //Value - Range
                    //0x00 - 0x7F 0 ms – 127 ms, Bit patterns 128 – 240 are reserved by ISO 15765
                    //0xF1 - 0xF9 100 ms - 900 ms
                    //0x80 - 0xF0 and 0xFA - 0xFF are not permitted.
                    if (IsSeparationTimeValueOk(parameterValue))
                    {
                        item.m_parameters.SeparationTime = parameterValue;
                    }
                    else
                    {
                        return ResultChangeParameter.WrongValue;
                    }
                }
                else
                {
                    return ResultChangeParameter.WrongParameter;
                }
                return ResultChangeParameter.Ok;
            }
        }

        /// <summary>
        /// True if value is within its valid range
        /// </summary>
        /// <param name="value">Value to be checked.</param>
        /// <returns>True if value is OK.</returns>
        private bool IsSeparationTimeValueOk(byte value)
        {
            // 0x00-0x7F means milliseconds and 0xF1-0xF9 means 100-900 microseconds; every other
            // value is rejected.
            return value <= 0x7f || (value >= 0xF1 && value <= 0xF9);
        }

        /// <summary>
        /// Overrides all existing block size and separation time min values
        /// for all already registered addresses and set this values as default
        /// for all addresses that are not registered yet.
        /// </summary>
        /// <param name="blockSize">Decimal value from 0 to 255.</param>
        /// <param name="separationTimeMin">Hexadecimal values between 0x00 - 0x7F, 0xF1 - 0xF9.</param>
        public void Change(byte blockSize, byte separationTimeMin)
        {
            // The lock keeps a parallel per-AI request from landing between the new default and
            // the update of registered entries.
            lock (m_list_lock)
            {
                if (!IsSeparationTimeValueOk(separationTimeMin))
                {
                    throw log.Error(new ArgumentOutOfRangeException("separationTimeMin", separationTimeMin, "Valid values: 00-7F, F1-F9."));
                }
                //update the default parameters
                ReceptionParameters.Default = new ReceptionParameters()
                {
                    BlockSize = blockSize,
                    SeparationTime = separationTimeMin
                };
                foreach (var item in m_list)
                {
                    ParameterItem pi = item.Value;
                    pi.m_parameters.BlockSize = blockSize;
                    pi.m_parameters.SeparationTime = separationTimeMin;
                }
            }
        }

        public event ChangeParameter.ConfirmDelegate Confirm;

        /// <summary>
        /// Reads without the lock; an AI that is not registered gets the default that is current at
        /// the time of the call.
        /// </summary>
        public ReceptionParameters GetParameters(AI n_ai)
        {
            ParameterItem item = m_list.GetValueOrDefault(n_ai);
            if (item == null)
            {
                // Default values used when AI is not registered
                return ReceptionParameters.Default;
            }
            return item.m_parameters;
        }

        private class ConfirmItem
        {
            public ConfirmItem(MessageType mType, AI n_ai, Parameter parameter, byte parameterValue)
            {
                MessageType = mType;
                AI = n_ai;
                Parameter = parameter;
                ParameterValue = parameterValue;
            }

            public MessageType MessageType { get; }
            public AI AI { get; }
            public Parameter Parameter { get; }
            public byte ParameterValue { get; }
        }

        private class ParameterItem : IKeyable
        {
            public AI m_ai;
            public ReceptionParameters m_parameters;

            public ParameterItem(AI ai)
            {
                m_ai = ai;
                // Each new entry starts from the default in place at the moment it is created, not
                // from later default changes.
                m_parameters = ReceptionParameters.Default;
            }

            public object Key
            {
                get
                {
                    return m_ai;
                }
            }
        }
    }
}
