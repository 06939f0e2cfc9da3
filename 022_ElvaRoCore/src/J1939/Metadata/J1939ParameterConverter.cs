/*
 * Turns received J1939 frames into parameter results, using per-PGN/SPN metadata and slot
 * definitions. For each message and each metadata entry, it decodes a value by conversion type: a
 * single byte, a byte range, a bit field or asterisk-separated ASCII. It then applies scale,
 * offset and a maximum check, and groups successful values by source node. A failed conversion
 * becomes a separate result that carries a wrapped exception, and the rest of the batch continues.
 * No messages yields one missing-parameter result, and a PGN with no metadata yields each raw
 * payload as a blob.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.J1939.Metadata
{
    class J1939ParameterConverter : IJ1939ParameterConverter
    {
        /// <summary>
        /// Maps the letters a to z to the indexes 0 to 25; e.g. "c" maps to 2.
        /// </summary>
        private readonly IReadOnlyDictionary<string, int> AsciiAsterixPositions = Enumerable.Range(97, 26)
                                                                                            .Select((int item, int index) => new { Item = $"{(char)item}", Index = index })
                                                                                            .ToDictionary(x => x.Item, x => x.Index);
        private readonly ILogService log;
        private readonly IJ1939MetadataProvider metadataProvider;

        public J1939ParameterConverter(ILogService log,
                                       IJ1939MetadataProvider metadataProvider)
        {
            ArgumentNullException.ThrowIfNull(log);
            ArgumentNullException.ThrowIfNull(metadataProvider);

            this.log = log;
            this.metadataProvider = metadataProvider;
        }

        public IReadOnlyList<IListParametersResult> GetParameterValues(IListParametersResult parameterData, 
                                                                       IReadOnlyList<IJ1939Message> messages, 
                                                                       IPgn pgn)
        {
            // With no messages, a single missing-parameter result is returned and metadata is
            // never looked up.
            if (messages.IsNullOrEmpty())
            {
                return GetMissingParameterResult(pgn);
            }

            IReadOnlyList<SpnPgn> metadataList = metadataProvider.GetPgnMetadata(pgn.Number, pgn.Spn);
            log.Info($"metada for PGN:{pgn.Number} - SPN:{pgn.Spn} - count:{metadataList.Count}");

            List<IListParametersResult> convertedParameters = new List<IListParametersResult>();

            // Results from all messages go into one list, so the output can hold several results
            // for each message.
            foreach (IJ1939Message message in messages)
            {
                ConvertedParameters(parameterData, pgn, metadataList, convertedParameters, message);
            }

            return convertedParameters;
        }

        private void ConvertedParameters(IListParametersResult parameterData, 
                                         IPgn pgn, 
                                         IReadOnlyList<SpnPgn> metadataList, 
                                         List<IListParametersResult> convertedParameters, 
                                         IJ1939Message message)
        {
            // Without metadata, the whole payload is returned as a blob for this message's source
            // node.
            if (metadataList.IsNullOrEmpty())
            {
                convertedParameters.Add(GetBlobParameter(pgn, message));
            }
            else
            {
                // Values are keyed by node id; TryAdd leaves any existing entry for an equal key
                // in place.
                Dictionary<J1939NodeId, IValue> convertedValues = new Dictionary<J1939NodeId, IValue>();

                foreach (SpnPgn metadata in metadataList)
                {
                    J1939NodeId nodeId = new J1939NodeId(message.SourceAddress);

                    // Any exception from the slot lookup or the conversion becomes an error result
                    // for this node, and the loop moves on to the next metadata entry.
                    try
                    {
                        Slot slot = metadataProvider.GetSlot(metadata.SlotIdentifier);

                        log.Info($"ConvertingParameter for PGN:{pgn.Number} - SPN:{pgn.Spn}, metadata.pgn:{metadata.Pgn} - metadata.Spn:{metadata.Spn} using sourcer address:{message.SourceAddress:X2} - data:{String.Join(" ", message.Response.Data.Select(b => b.ToString("X2")))}");

                        IValue parameter = ConvertParameterValue(parameterData, message.Response.Data, metadata, slot);
                        log.Info($"caching PGN:{pgn.Number} - SPN:{pgn.Spn} - SA:{message.SourceAddress:X2} value:{parameter}");

                        convertedValues.TryAdd(nodeId, parameter);
                    }
                    catch (Exception e)
                    {
                        ListParametersResult exceptionResult = HandleConvertParameterException(parameterData, pgn, nodeId, e);
                        convertedParameters.Add(exceptionResult);
                    }
                }

                // Error results are added inside the loop, so they come before the grouped
                // successes for the same message.
                convertedParameters.AddRange(GroupValuesBySourceNode(pgn, convertedValues));
            }
        }

        private IEnumerable<IListParametersResult> GroupValuesBySourceNode(IPgn pgn,
                                                                           Dictionary<J1939NodeId, IValue> convertedValues)
        {
            List<IListParametersResult> convertedParameters = new List<IListParametersResult>();
            // This query is deferred and runs again for each node in the loop below, filtered to
            // that node's values.
            IEnumerable<ListParameterOutput> parameterOutputValues = convertedValues
                .Select(convertedValue => new ListParameterOutput
                {
                    Value = convertedValue.Value,
                    NodeId = convertedValue.Key
                });

            // One result is built per key in the dictionary, and each lists the values whose node
            // matches that key.
            foreach (J1939NodeId nodeId in convertedValues.Keys)
            {
                ListParametersResult result = new ListParametersResult
                {
                    Parameter = new Parameter
                    {
                        Id = pgn,
                        ParameterValues = parameterOutputValues
                            .Where(r => r.NodeId == nodeId)
                            .ToList()
                    }
                };

                log.Info($"parameterResult - for PGN:{pgn.Number} - SPN:{pgn.Spn} SA:{nodeId.SourceAddress}, ParameterValues count:{result.Parameter.ParameterValues.Count()}");
                convertedParameters.Add(result);
            }

            return convertedParameters;
        }

        /// <summary>
        /// Wraps the raw payload reference as a blob value for the message's source node, with the
        /// PGN as the parameter id.
        /// </summary>
        private static ListParametersResult GetBlobParameter(IPgn pgn, IJ1939Message message)
        {
            J1939NodeId nodeId = new J1939NodeId(message.SourceAddress);
            BlobValue blobResult = new BlobValue
            {
                Value = message.Response.Data
            };

            List<IListParameterOutput> outVariables = new List<IListParameterOutput>
            {
                new ListParameterOutput
                {
                    Value = blobResult,
                    NodeId = nodeId
                }
            };

            ListParametersResult result = new ListParametersResult
            {
                Parameter = new Parameter
                {
                    Id = pgn,
                    ParameterValues = outVariables
                }
            };
            return result;
        }

        private IValue ConvertParameterValue(
            IListParametersResult parameterData,
            byte[] message,
            SpnPgn metadata,
            Slot slot)
        {
            // Metadata without a scaling string skips decoding and returns the whole payload as a
            // blob, even when a conversion type is set.
            if (string.IsNullOrWhiteSpace(metadata.Scaling))
            {
                return new BlobValue
                {
                    Value = message
                };
            }

            // Bit and Bits share one decoder, which picks its mask from the type. Unknown types
            // are logged and thrown, and the caller turns the exception into an error result.
            switch (metadata.ParameterConvertionType)
            {
                case J1939ParameterConvertionType.Byte:
                    return ConvertParameterByte(parameterData, message, metadata, slot);
                case J1939ParameterConvertionType.Bytes:
                    return ConvertParameterBytes(parameterData, message, metadata, slot);
                case J1939ParameterConvertionType.Bits:
                case J1939ParameterConvertionType.Bit:
                    return ConvertParameterBits(message, metadata, slot);
                case J1939ParameterConvertionType.Variable:
                    return ConvertParameterVariable(message, metadata, slot);
                default:
                    string error = $"Conversion type {metadata.ParameterConvertionType} not supported";
                    log.Warn(error);
                    throw new NotSupportedException(error);
            }
        }

        private IValue ConvertParameterVariable(byte[] message, SpnPgn metadata, Slot slot)
        {
            // Only the asterisk-delimited ASCII unit is decoded; the other ASCII units and any
            // unknown unit return null.
            switch (slot.Unit)
            {
                case "ascii_asterisk":
                    // A single position picks the piece at that 1-based index from the payload
                    // split on '*'; e.g. "AB*CD*EF" with position 2 gives "CD". An index past the
                    // last piece throws, and the caller catches it.
                    if (metadata.ParameterPositions.Length == 1)
                    {
                        // Empty pieces between adjacent asterisks are kept here, so they count
                        // toward the index.
                        List<string> pieceToExtract = Encoding.ASCII.GetString(message).Trim().Split('*').ToList();
                        int index = int.TryParse(metadata.ParameterPositions[0].ToString(), out int v) ? v - 1 : AsciiAsterixPositions[metadata.ParameterPositions[0].ToString()];
                        var returnString = pieceToExtract[index];

                        return new StringValue
                        {
                            Value = returnString
                        };
                    }

                    // Two positions take everything from the first 1-based byte to the end of the
                    // payload; the second position is not read. Every non-empty piece is returned;
                    // e.g. starting at 3 over "X*AB*CD" gives "AB" and "CD".
                    if (metadata.ParameterPositions.Length == 2)
                    {
                        var from = metadata.ParameterPositions[0] - 1;
                        var length = message.Length - from;

                        var toExtract = new byte[length];
                        Array.Copy(message, from, toExtract, 0, length);

                        List<StringValue> returnList = Encoding.ASCII.GetString(toExtract).Trim().Split(['*'], StringSplitOptions.RemoveEmptyEntries)
                            .Select(piece => new StringValue
                            {
                                Value = piece
                            })
                            .ToList();

                        return new ArrayValue
                        {
                            ValueList = returnList
                        };
                    }
                    // Any other count of positions yields null.
                    return null;
                case "ascii_varnodel":
                case "ascii_null":
                case "ascii_fixed":
                default:
                    return null;
            }
        }

        private static IValue ConvertParameterBits(byte[] message, SpnPgn metadata, Slot slot)
        {
            int byteNumber = metadata.ParameterPositions[0];
            // The positions hold a 1-based byte number and a 1-based bit offset within that byte.
            int offset = metadata.ParameterPositions[1] - 1;

            // Reads one bit for the Bit conversion type and a two-bit field otherwise, whatever the value of ParameterLength.
            int mask = metadata.ParameterConvertionType == J1939ParameterConvertionType.Bit ? 0x1 : 0x3;
            // E.g. a Bits field at byte 3, bit 5, with 0x30 in that byte: (0x30 >> 4) & 3 = 3.
            int bits = (message[byteNumber - 1] >> offset) & mask;

            IValue value;
            switch (metadata.ParameterType)
            {
                // Boolean is true only when the value read is exactly 1, so a two-bit field
                // reading 2 or 3 gives false.
                case J1939ParameterType.Boolean:
                    value = new BoolValue
                    {
                        Value = bits == 1
                    };
                    break;
                case J1939ParameterType.Enum:
                    value = new EnumValue
                    {
                        Value = bits
                    };
                    break;
                // Any other parameter type reports the raw bit value with the slot's unit, without
                // applying scale or offset.
                default:
                    value = new DoubleValue
                    {
                        Unit = slot.Unit,
                        Value = bits
                    };
                    break;
            }
            return value;
        }

        private static IValue ConvertParameterBytes(
            IListParametersResult parameterData,
            byte[] message,
            SpnPgn metadata,
            Slot slot)
        {
            // Bytes from the first through the last 1-based position, inclusive, are gathered in
            // payload order, so the first byte is the least significant.
            List<byte> data = new List<byte>();

            for (int i = metadata.ParameterPositions.First(); i <= metadata.ParameterPositions.Last(); i++)
            {
                data.Add(message[i - 1]);
            }

            // Padding to four bytes lets ToUInt32 read fields of one to three bytes; only the
            // first four bytes of a longer range are read.
            while (data.Count < 4)
            {
                data.Add(0);
            }

            // E.g. bytes 0x10 0x27 read as 10000; with scale 0.125 and offset -40 the result is
            // 1210.
            double value = BitConverter.ToUInt32(data.ToArray(), 0) * slot.ScaleFactor;
            if (slot?.OffsetValue != null)
            {
                value += slot.OffsetValue;
            }

            // Only the maximum is checked. A value above it throws, and the caller turns that into
            // an error result for the node.
            if (value > metadata.RangeMaximumValue)
            {
                throw new J1939ParameterOutOfRangeException(
                    parameterData,
                    $"Value:'{value}' Maximum:'{metadata.RangeMaximumValue}'");
            }

            return new DoubleValue
            {
                Unit = slot.Unit,
                Value = value
            };
        }

        private static IValue ConvertParameterByte(
            IListParametersResult parameterData,
            byte[] message,
            SpnPgn metadata,
            Slot slot)
        {
            int parameterPosition = metadata.ParameterPositions[0];

            // E.g. raw byte 200 with scale 0.5 and offset -10 gives 90.
            double value = message[parameterPosition - 1] * slot.ScaleFactor;

            if (slot?.OffsetValue != null)
            {
                value += slot.OffsetValue;
            }

            if (value > metadata.RangeMaximumValue)
            {
                throw new J1939ParameterOutOfRangeException(
                    parameterData,
                    $"Value:'{value}' Maximum:'{metadata.RangeMaximumValue}'");
            }

            return new DoubleValue
            {
                Unit = slot.Unit,
                Value = value
            };
        }

        private static IReadOnlyList<IListParametersResult> GetMissingParameterResult(IPgn pgn)
        {
            // Node 0 is used as the node id because no message supplies a source address.
            List<ListParameterOutput> variables = new List<ListParameterOutput>
            {
                new ListParameterOutput
                {
                    ProdComException = new MissingParameterException($"J1939 Parameter pgn {pgn.Number} is missing."),
                    NodeId = new J1939NodeId(0)
                }
            };

            return new List<IListParametersResult>
            {
                new ListParametersResult
                {
                    Parameter = new Parameter
                    {
                        Id = pgn,
                        ParameterValues = variables
                    }
                }
            };
        }
      
        private static ListParametersResult HandleConvertParameterException(IListParametersResult parameterData,
                                                                            IPgn pgn,
                                                                            J1939NodeId nodeId,
                                                                            Exception exception)
        {
            List<ListParameterOutput> values = new List<ListParameterOutput>();
            ListParameterOutput value = new ListParameterOutput { NodeId = nodeId };

            // Converter exceptions are wrapped directly in the result's exception. Any other
            // exception is first wrapped as an "Unknown Exception" parameter exception, with the
            // original kept as its inner exception.
            if (exception is J1939ParameterException j1939Exception)
            {
                value.ProdComException = new ConvertParameterValueException(j1939Exception);
                values.Add(value);

                return new ListParametersResult
                {
                    Parameter = new Parameter
                    {
                        Id = pgn,
                        ParameterValues = values
                    }
                };
            }

            J1939ParameterException exceptionWrapper = new J1939ParameterException(parameterData, "Unknown Exception", exception);
            value.ProdComException = new ConvertParameterValueException(exceptionWrapper);
            values.Add(value);

            return new ListParametersResult
            {
                Parameter = new Parameter
                {
                    Id = pgn,
                    ParameterValues = values
                }
            };
        }
    }
}
