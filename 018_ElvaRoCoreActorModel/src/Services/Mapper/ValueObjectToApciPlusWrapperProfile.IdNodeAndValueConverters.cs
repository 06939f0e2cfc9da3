/*
 * Converts core value objects (parameter ids, node ids, nodes, J1587 fault ids, protocols, struct
 * members, value types and values) into their ApciPlusWrapper domain counterparts for an
 * AutoMapper profile. Most converters take the source, the existing destination and the
 * ResolutionContext, and return the destination untouched for a null source. Otherwise they switch
 * on the source's runtime interface and hand the matched case back to ctx.Mapper for the concrete
 * target type. Unsupported kinds throw instead of producing a partial result. The methods keep no
 * state of their own; any nesting happens through the context's mapper.
 */
using IProtocol = ElvaRo.ApciPlusWrapper.Domain.IProtocol;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using JetBrains.Annotations;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using System;
using StringComparer = System.StringComparer;
using CoreIso13400Protocol = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IIso13400Protocol;
using CoreIso15765Protocol = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IIso15765Protocol;
using CoreNode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using CoreNodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using CoreParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using CoreProtocol = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IProtocol;
using IIso13400Protocol = ElvaRo.ApciPlusWrapper.Domain.IIso13400Protocol;
using IIso15765Protocol = ElvaRo.ApciPlusWrapper.Domain.IIso15765Protocol;
using INode = ElvaRo.ApciPlusWrapper.Domain.INode;
using INodeId = ElvaRo.ApciPlusWrapper.Domain.INodeId;
using IParameter = ElvaRo.ApciPlusWrapper.Domain.IParameter;
using IParameterId = ElvaRo.ApciPlusWrapper.Domain.IParameterId;
using NodeName = ElvaRo.ApciPlusWrapper.Domain.NodeName;
using ValueType = ElvaRo.Core.ValueObjects.ValueAggregate.ValueType;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;

namespace ElvaRo.Core.ActorModel.Services.Mapper
{
    internal partial class ValueObjectToApciPlusWrapperProfile : Profile
    {
        /// <summary>
        /// DOIDs become Tea2Plus ids, while PIDs and PPIDs both become Tea2 ids; the first matching
        /// arm wins, so a source implementing several of these interfaces takes the earliest.
        /// </summary>
        [UsedImplicitly]
        private IParameterId ConvertParameterId( CoreParameterId   src,
                                                 IParameterId      dest,
                                                 ResolutionContext ctx )
        {
            if ( src == null ) { return dest; }

            IParameterId transformed = src switch
            {
                IDoid doid => ctx.Mapper.Map<ITea2PlusParameterId>( doid ),
                IPid pid   => ctx.Mapper.Map<ITea2ParameterId>( pid ),
                IPpid ppid => ctx.Mapper.Map<ITea2ParameterId>( ppid ),
                _          => throw new ArgumentOutOfRangeException( $"ParameterId NOT supported: '{src}'" )
            };

            return transformed;
        }

        /// <summary>
        /// Turns a list-parameters result into a single wrapper parameter built from its id and
        /// first value; only ids that map to a Tea2Plus id produce a result.
        /// </summary>
        [UsedImplicitly]
        private IParameter ConvertFromListParametersResultToParameterList( IListParametersResult src,
                                                                           IParameter            dest,
                                                                           ResolutionContext     ctx )
        {
            // The chain yields null when any link is null and true when the list is reported
            // empty; both differ from false, so only a non-empty value list gets past this check.
            if ( src?.Parameter?.ParameterValues?.IsNullOrEmpty() != false ) { return dest; }

            // Mapped through the context's mapper, so whatever mapping is configured for
            // IParameterId decides the concrete id type that the switch below sees.
            var apciPlusWrapperParameterId = ctx.Mapper.Map<IParameterId>( src.Parameter.Id );

            // Only the first parameter value is used and any later ones are ignored; a null first
            // element gives a null value, which is still passed to the mapper.
            var coreParameterValue = src.Parameter.ParameterValues?.FirstOrDefault()?.Value;

            var apciPlusWrapperValueRecord = ctx.Mapper.Map<IValueRecord>( coreParameterValue );

            // An id that maps to a Tea2 id (the PID and PPID cases above) reaches the default arm
            // and throws.
            return apciPlusWrapperParameterId switch
            {
                ITea2PlusParameterId doid => new Tea2PlusParameter {Id = doid, Value = apciPlusWrapperValueRecord},
                _ => throw new ArgumentOutOfRangeException( $"ParameterId type NOT supported: '{apciPlusWrapperParameterId}'" )
            };
        }

        [UsedImplicitly]
        private INodeId ConvertNodeId( CoreNodeId        src,
                                       INodeId           dest,
                                       ResolutionContext ctx )
        {
            if ( src == null ) { return dest; }

            // The core node name is tested first and becomes the wrapper NodeName; ISO 15765 ids
            // map to Tea2Plus ids and MIDs to Tea2 ids.
            INodeId transformed = src switch
            {
                INodeName name => ctx.Mapper.Map<NodeName>( name ),
                IIso15765NodeId iso15765NodeId => ctx.Mapper.Map<ITea2PlusNodeId>( iso15765NodeId ),
                IMid mid => ctx.Mapper.Map<ITea2NodeId>( mid ),
                _ => throw new ArgumentOutOfRangeException( $"NodeId NOT supported: '{src}'" )
            };

            return transformed;
        }

        /// <summary>
        /// Unlike ConvertNode, this takes no destination and returns null for a null source; the
        /// null-forgiving operator only silences the nullable warning.
        /// </summary>
        [UsedImplicitly]
        private INode ConstructNode( CoreNode          src,
                                     ResolutionContext ctx )
        {
            if ( src == null ) { return null!; }

            // Only ISO 15765 CAN nodes and J1587 nodes are supported; any other node type throws.
            INode transformed = src switch
            {
                IIso15765CanNode v => ctx.Mapper.Map<ITea2PlusNode>( v ),
                IJ1587Node v       => ctx.Mapper.Map<ITea2Node>( v ),
                _                  => throw new ArgumentOutOfRangeException( $"Node NOT supported: '{src}'" )
            };

            return transformed;
        }

        /// <summary>
        /// Same dispatch as ConstructNode, but a null source returns the supplied destination
        /// instead of null.
        /// </summary>
        [UsedImplicitly]
        private INode ConvertNode( CoreNode          src,
                                   INode dest,
                                   ResolutionContext ctx )
        {
            if ( src == null ) { return dest; }

            INode transformed = src switch
            {
                IIso15765CanNode v => ctx.Mapper.Map<ITea2PlusNode>( v ),
                IJ1587Node v       => ctx.Mapper.Map<ITea2Node>( v ),
                _                  => throw new ArgumentOutOfRangeException( $"Node NOT supported: '{src}'" )
            };

            return transformed;
        }

        /// <summary>
        /// Builds a fresh FaultId and ignores dest except when the source is null.
        /// </summary>
        [UsedImplicitly]
        private FaultId ConvertFaultId( IJ1587FaultIdentifier src,
                                        FaultId               dest,
                                        ResolutionContext     ctx )
        {
            if ( src == null ) { return dest; }

            // The explicit cast to short keeps only the low 16 bits in an unchecked context, so an
            // identifier above 32767 wraps to a negative number, for example 40000 becomes -25536.
            var transformed = new FaultId
            {
			    Fmi        = src.Fmi,
                Identifier = (short) src.Identifier,
                FaultType  = ctx.Mapper.Map<FaultType>( src.Type ),
                // A J1587 fault identifier names no node; the clearing takes each node's id from
                // the request's nodes.
                NodeId     = null!
            };

            return transformed;
        }

        /// <summary>
        /// Unlike most converters here, a null source yields null rather than dest, and dest is
        /// otherwise ignored.
        /// </summary>
        [UsedImplicitly]
        private IProtocol ConvertProtocol( CoreProtocol src,
                                           IProtocol dest,
                                           ResolutionContext ctx )
        {
if ( src == null ) { return null!; }

// J1587 and J1939 map to the wrapper's SAE-prefixed protocol types, while ISO 15765 and ISO 13400
// use the aliased core and wrapper interfaces of the same name.
IProtocol transformed = src switch
                  {
                      CoreIso15765Protocol v => ctx.Mapper.Map<IIso15765Protocol>( v ),
                      IJ1587Protocol v       => ctx.Mapper.Map<ISaeJ1587Protocol>( v ),
                      IJ1939Protocol v       => ctx.Mapper.Map<ISaeJ1939Protocol>( v ),
                      CoreIso13400Protocol v => ctx.Mapper.Map<IIso13400Protocol>( v ),
                      _ => throw new ArgumentOutOfRangeException( $"Protocol NOT supported: '{src}'" )
                  };
return transformed;
        }

        /// <summary>
        /// Produces an ECU identification whose only possible content is a primary bootloader
        /// software component; dest is ignored unless the source is null.
        /// </summary>
        [UsedImplicitly]
        private Tea2PlusEcuIdentification ConvertIso15765NodeToTea2PlusEcuIdentification( IIso15765CanNode         src,
                                                                                           Tea2PlusEcuIdentification dest,
                                                                                           ResolutionContext         ctx )
        {
            if ( src == null ) { return dest; }

            var ecuId = new Tea2PlusEcuIdentification();


            var softwareComponents = new System.Collections.Generic.List <IApplicationComponent>();

            // A null, empty or whitespace-only part number adds no component.
            if ( !string.IsNullOrWhiteSpace( src.PrimaryBootloader?.PartNumber ) )
            {
                // The module type is always PBL and the revision is the fixed string "P01"; only
                // the part number comes from the source.
                softwareComponents.Add( new ApplicationComponent
                                        {
                                            ModuleType = global::ElvaRo.ApciPlusWrapper.Domain.Tea2PlusModuleType.PBL,
                                            Revision   = "P01",
                                            PartNumber = src.PrimaryBootloader.PartNumber
                                        } );
            }

            // With no components the property is left unassigned, so it keeps whatever default the
            // new object has.
            if ( softwareComponents.Any() ) { ecuId.SoftwareComponents = new ApplicationComponents( softwareComponents ); }


            return ecuId;
        }

        /// <summary>
        /// Maps each struct member value to a record and stamps the dictionary key onto it as its
        /// identifier.
        /// </summary>
        [UsedImplicitly]
        private System.Collections.Generic.IReadOnlyDictionary <string, IStructMemberRecord> ConvertValueToStructMemberRecord( System.Collections.Generic.IReadOnlyDictionary <string, IValue> src,
                                                                                                                              System.Collections.Generic.IReadOnlyDictionary <string, IStructMemberRecord> dest,
                                                                                                                              ResolutionContext ctx )
        {
            // When IsNullOrEmpty reports true, dest is returned as is and no dictionary is built.
            if ( src.IsNullOrEmpty() ) { return dest; }

            // Keys are compared ignoring case, so source keys such as "Speed" and "speed" collide
            // and the second Add throws ArgumentException.
            var dictionary = new System.Collections.Generic.Dictionary <string, IStructMemberRecord>( src.Count, StringComparer.OrdinalIgnoreCase );

            foreach ( var (key, value) in src )
            {
                var structMemberRecord = ctx.Mapper.Map <StructMemberRecord>( value );
                // The key is written after mapping, so it replaces any identifier the mapping set.
                structMemberRecord.Identifier = key;
                dictionary.Add( key, structMemberRecord );
            }

            return dictionary;
        }

        /// <summary>
        /// Composite kinds (Array, Axis, Matrix, Struct) have no primitive and give None; Blob
        /// gives uInt8, Bitfield gives uInt64 and Enum gives sInt64. dest and ctx are unused, and a
        /// value outside the listed members throws.
        /// </summary>
        [UsedImplicitly]
        private PrimitiveDataType ConvertValueTypeToPrimitiveDataType( ValueType           src,
                                                                       PrimitiveDataType   dest,
                                                                       ResolutionContext   ctx ) =>
            src switch
            {
                ValueType.Array     => PrimitiveDataType.None,
                ValueType.Axis      => PrimitiveDataType.None,
                ValueType.Bitfield  => PrimitiveDataType.uInt64,
                ValueType.Blob      => PrimitiveDataType.uInt8,
                ValueType.Bool      => PrimitiveDataType.boolean,
                ValueType.Byte      => PrimitiveDataType.uInt8,
                ValueType.Double    => PrimitiveDataType.float64,
                ValueType.Enum      => PrimitiveDataType.sInt64,
                ValueType.Float     => PrimitiveDataType.float32,
                ValueType.Integer      => PrimitiveDataType.sInt32,
                ValueType.Long      => PrimitiveDataType.sInt64,
                ValueType.Matrix    => PrimitiveDataType.None,
                ValueType.SByte     => PrimitiveDataType.sInt8,
                ValueType.Short     => PrimitiveDataType.sInt16,
                ValueType.String    => PrimitiveDataType.utf8,
                ValueType.Struct    => PrimitiveDataType.None,
                ValueType.UInteger     => PrimitiveDataType.uInt32,
                ValueType.ULong     => PrimitiveDataType.uInt64,
                ValueType.UShort    => PrimitiveDataType.uInt16,
                _                   => throw new ArgumentOutOfRangeException( "Unsupported Value Type " + src )
            };

        /// <summary>
        /// Non-numeric and composite values map through the context's mapper to their record
        /// interfaces, while every numeric scalar goes to ConvertScalarValueToScalarRecord together
        /// with the primitive type mapped from its ValueType.
        /// </summary>
        [UsedImplicitly]
        private IValueRecord ConvertValueToValueRecord( IValue src,
                                           IValueRecord dest,
                                           ResolutionContext ctx )
        {
            if ( src == null ) { return dest; }

            // The arms are tried in order, so a value implementing several of these interfaces is
            // taken by the earliest; an unmatched type throws AutoMapperMappingException, unlike
            // the ArgumentOutOfRangeException used by the other converters.
            IValueRecord transformed = src switch
                              {
                                  IStringValue v       => ctx.Mapper.Map <IStringRecord>( v ),
                                  IBoolValue v         => ctx.Mapper.Map <IBoolRecord>( v ),
                                  IBlobValue v         => ctx.Mapper.Map <IBlobRecord>( v ),
                                  IEnumValue v         => ctx.Mapper.Map <IEnumRecord>( v ),
                                  IAxisValue v         => ctx.Mapper.Map <IAxisRecord>( v ),
                                  IArrayValue v        => ctx.Mapper.Map <IArrayRecord>( v ),
                                  IBitfieldValue v     => ctx.Mapper.Map <IBitFieldRecord>( v ),
                                  IMatrixValue v       => ctx.Mapper.Map <IMatrixRecord>( v ),
                                  IStructValue v       => ctx.Mapper.Map <IStructRecord>( v ),
                                  IIntegerValue v      => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  ISByteValue v        => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  IByteValue v         => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  IShortValue v        => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  IUShortValue v       => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  IUIntegerValue v     => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  ILongValue v         => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  IULongValue v        => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  IFloatValue v        => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  IDoubleValue v       => ConvertScalarValueToScalarRecord(v,( ctx.Mapper.Map<PrimitiveDataType>( v.Type ) )),
                                  _                    => throw new AutoMapperMappingException( "'" + src.GetType().FullName + "' can NOT be converted." )
                              };

            return transformed;
        }
    }
}
