/*
 * Models a fixed-length array in a value-record tree. It holds one element-type record and a Size,
 * and builds element records on demand instead of keeping them. The indexer clones the element
 * type as a view over the same storage and binds it to an index. A record that is itself such a
 * view (clonedRecord set) handles change tracking and primitive reads by finding its root array
 * and offset. The class also compares definitions and values, computes storage sizes under a given
 * DataLayout, and imports and exports definitions and values as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using RecordType = Torronix.ApciPlus.Architecture.ValueRecord.RecordType;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// Represents an array value
    /// </summary>
    internal sealed class Tea2PlusArrayRecord : Tea2PlusValueRecord, IArrayRecord, IValueRecordSizeFromLayout
    {
        /// <summary>
        /// The single record that describes every element. Element views from the indexer are
        /// clones of it, so it must be set through SetElementType before indexing, sizing or
        /// assigning Parameter.
        /// </summary>
        private Tea2PlusValueRecord elementType;

        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2PlusArrayRecord"/> class.
        /// </summary>
        public Tea2PlusArrayRecord()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2PlusArrayRecord"/> class with a specified parent.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        public Tea2PlusArrayRecord(Tea2PlusValueRecord parent)
            : base(parent)
        {
        }

        /// <inheritdoc cref="IValueRecord.Parameter"/>
        public override Tea2PlusParameter Parameter
        {
            get
            {
                return parameter;
            }

            set
            {
                // The parameter is assigned only once; later sets are ignored while one is
                // present. It is also pushed down to the element type, which must already exist.
                if (Parameter == null)
                {
                    parameter = value;
                    elementType.Parameter = value;
                }
            }
        }

        /// <inheritdoc cref="IValueRecord.RecordType"/>
        public override RecordType RecordType
        {
            get { return RecordType.Array; }
        }

        /// <inheritdoc cref="IValueRecord.IsArray"/>
        public override bool IsArray
        {
            get { return true; }
        }
        /// <summary>
        /// Packing follows the element type. For example, an array of 4-byte elements packs like
        /// one 4-byte element whatever its Size.
        /// </summary>
        internal override int NaturalPackingSize
        {
            get { return elementType.NaturalPackingSize; }
        }

        #region Equals


        /// <inheritdoc cref="IEquatable{T}.Equals(T)"/>
        public override bool Equals(IValueRecord other)
        {
            // Values are compared only after the definitions match, so arrayVal below is known to
            // be an array of the same Size.
            if (!DefinitionEquals(other))
            {
                return false;
            }

            // Value equals
            var arrayVal = other as IArrayRecord;

            // Each this[i] and arrayVal[i] is a freshly built element view. For Size 3, up to
            // three pairs are compared, and the first unequal pair ends the loop.
            for (int i = 0; i < Size; i++)
            {
                if (!this[i].Equals(arrayVal[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <inheritdoc cref="IValueRecord.DefinitionEquals"/>
        public override bool DefinitionEquals(IValueRecord other)
        {
            // Type equals...
            if (!other.IsArray)
            {
                // Any non-array record fails at once, before the cast below.
                return false;
            }

            // "Cast" to array.
            var arrayVal = (IArrayRecord)other;

            // Type equals: check element types..
            if ((ElementType == null && arrayVal.ElementType != null) ||
                (ElementType != null && arrayVal.ElementType == null) ||
                (ElementType != null && !ElementType.DefinitionEquals(arrayVal.ElementType)) || AxisParameterCode != arrayVal.AxisParameterCode)
            {
                // Element types must be both null or definition-equal, and the axis parameter
                // codes must match exactly, so null and an empty code count as different.
                return false;
            }

            // Type Equals: array sizes equal?
            if (Size != arrayVal.Size)
            {
                // The same element type with a different length is a different definition.
                return false;
            }

            // We're all set! Equal type! :D
            return true;
        }

        #endregion

        #region Object overrides

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // A null or non-record object is never equal; records go through the value comparison
            // above.
            var valueRecord = obj as IValueRecord;
            return valueRecord != null && Equals(valueRecord);
        }

        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // Only the element type and Size feed the hash. For example, a null element type with
            // Size 5 hashes to 5. Records equal by Equals share both, so their hashes agree.
            int hash = 0;
            hash ^= elementType == null ? 0 : elementType.GetHashCode();
            hash ^= Size;
            return hash;
        }
        #endregion

        /// <inheritdoc cref="RecordOffset"/>
        protected override int CalculateRecordOffset()
        {
            // The array starts where its first element starts, when that element knows its storage
            // offset. With Size 0 the indexer throws here.
            if (this[0] is IValueRecordStorageOffset vs)
            {
                return vs.RecordOffset;
            }

            return base.CalculateRecordOffset();
        }

        #region Clone

        /// <summary>
        /// Clones the record.
        /// </summary>
        /// <returns>A clone of this record.</returns>
        internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord = null)
        {
            // elementType is first copied by reference. It is replaced after the storage is
            // cloned, so the element clone can be built against the new root.
            var clone = new Tea2PlusArrayRecord
            {
                built = built,
                Size = Size,
                elementType = elementType,
                clonedRecord = null,
                AxisParameterCode = AxisParameterCode
            };
            clone.CloneStorage(this, rootRecord);
            // When no root is passed, the new array becomes the root for the cloned element tree.
            clone.elementType = elementType?.Clone(rootRecord ?? clone);
            return clone;
        }

        internal override object CloneWithSameStorage()
        {
            // Builds a view sharing this record's storage. clonedRecord points at the first record
            // in a chain of views, so a view of a view still refers to the same original.
            return new Tea2PlusArrayRecord
            {
                storage = storage,
                built = built,
                clonedRecord = clonedRecord ?? this,
                elementType = (Tea2PlusValueRecord)elementType.CloneWithSameStorage(),
                Size = Size,
                parameter = parameter,
                AxisParameterCode = AxisParameterCode
            };
        }
        #endregion

        /// <inheritdoc cref="IParameterRecord.BuildParameterDefinition"/>
        public override void BuildParameterDefinition()
        {
            // An array without an element type cannot build a parameter definition.
            if (ElementType == null)
            {
                throw new InvalidOperationException("Element type not set for array!");
            }

            base.BuildParameterDefinition();
        }

        #region IValueRecord Members
        /// <inheritdoc cref="Tea2PlusValueRecord.IsValueChanged"/>
        public override bool IsValueChanged
        {
            get
            {
                // A view asks the storage about its own slot, found from the root array and the
                // index that GetArrayAndOffset returns. A non-view uses the base tracking.
                if (clonedRecord != null)
                {
                    Tea2PlusArrayRecord rootArray = null;
                    var arrayIndex = GetArrayAndOffset(ref rootArray);
                    return storage.IsRecordInArrayChanged(rootArray, clonedRecord, arrayIndex);
                }
                return base.IsValueChanged;
            }
        }

        /// <inheritdoc cref="IValueRecord.ResetValueChanged"/>
        public override void ResetValueChanged()
        {
            if (clonedRecord != null)
            {
                Tea2PlusArrayRecord rootArray = null;
                var arrayIndex = GetArrayAndOffset(ref rootArray);
                // Clears the changed flag for this view's slot by passing false.
                storage.ResetRecordInArrayChanged(rootArray, clonedRecord, arrayIndex, false);
            }
            else
            {
                base.ResetValueChanged();
            }
        }

        /// <inheritdoc cref="IValueRecord.SetValueChanged"/>
        public override void SetValueChanged()
        {
            if (clonedRecord != null)
            {
                Tea2PlusArrayRecord rootArray = null;
                var arrayIndex = GetArrayAndOffset(ref rootArray);
                // The same storage call as in ResetValueChanged, passing true to set the flag.
                storage.ResetRecordInArrayChanged(rootArray, clonedRecord, arrayIndex, true);
            }
            else
            {
                base.SetValueChanged();
            }
        }

        /// <inheritdoc cref="IParameterRecord.DataSize"/>
        public override int DataSize
        {
            get
            {
                // For example, 4 elements of DataSize 8 give 32.
                return Size * elementType.DataSize;
            }
        }
        #endregion

        #region IArrayRecord Members

        /// <inheritdoc cref="IArrayRecord.ElementType"/>
        public IValueRecord ElementType
        {
            get
            {
                return elementType;
            }
        }

        /// <summary>
        /// Replaces the element type without touching Parameter. The builders call it right after
        /// creating the element record.
        /// </summary>
        public void SetElementType(Tea2PlusValueRecord valueRecord)
        {
            elementType = valueRecord;
        }

        /// <inheritdoc cref="IArrayRecord.Size"/>
        public int Size { get; set; }

        /// <inheritdoc cref="IArrayRecord.this"/>
        public IValueRecord this[int index]
        {
            get
            {
                // Valid indices are 0 to Size-1.
                if (index < 0 || index >= Size)
                {
                    throw new IndexOutOfRangeException("Index out of range for array!");
                }

                // Each call builds a new view, so two reads of the same index return distinct
                // objects.
                var clone = (Tea2PlusValueRecord)elementType.CloneWithSameStorage();

                // Binds the view to this array and index, so its reads and change flags address
                // that element's slot.
                clone.SetAsArrayElement(this, index);
                return clone;
            }
        }
        /// <inheritdoc cref="IArrayRecord.Element"/>
        public IValueRecord Element(int index)
        {
            return this[index];
        }

        /// <inheritdoc cref="IArrayRecord.AsPrimitiveArray"/>
        public PrimitiveArray AsPrimitiveArray
        {
            get
            {
                // Only arrays of primitive elements can be read as a PrimitiveArray.
                if (!elementType.IsPrimitive)
                {
                    throw new InvalidOperationException("Array is not of type IPrimitiveValue!");
                }

                // A view reads through its root array and offset; a root array reads its own
                // storage directly.
                if (clonedRecord != null)
                {
                    Tea2PlusArrayRecord rootArray = null;
                    var arrayIndex = GetArrayAndOffset(ref rootArray);
                    return storage.GetArrayInArray(rootArray, clonedRecord, arrayIndex);
                }

                return storage.GetArray(this);
            }
        }

        /// <inheritdoc cref="IArrayRecord.AxisParameterCode"/>
        public string AxisParameterCode { get; set; }
        #endregion

        /// <inheritdoc cref="IValueRecordSizeFromLayout.StorageSize"/>
        public int StorageSize
        {
            get
            {
                // Authorization is checked before the root check, so an unauthorized caller fails
                // even on a root record.
                ApiAuthorizer.Authorize(MethodAuthorization.IValueRecordSizeFromLayout);
                if (!IsRootRecord)
                {
                    throw new InvalidOperationException(
                            "Storage size can only be calculated on root records.");
                }
                return StorageDataSize;
            }
        }
        /// <inheritdoc cref="IValueRecordSizeFromLayout.CalculateStorageSize"/>
        public int CalculateStorageSize(DataLayout dataLayout)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.IValueRecordSizeFromLayout);

            return CalculateSizeFromLayout(dataLayout);
        }
        /// <inheritdoc cref="IValueRecordSizeFromLayout.IsRootRecord"/>
        public bool IsRootRecord
        {
            get
            {
                ApiAuthorizer.Authorize(MethodAuthorization.IValueRecordSizeFromLayout);
                // Root means the storage's RootRecord is this very object. Views from the indexer
                // share storage, so they are never root.
                return storage.RootRecord == this;
            }
        }

        private int CalculateSizeFromLayout(DataLayout dataLayout)
        {
            if (!IsRootRecord)
            {
                throw new InvalidOperationException(
                    "Storage size can only be calculated on root records.");
            }

            // The layout is applied to a clone, so this record's own storage keeps its current
            // layout. The clone's size under the new layout is returned.
            var clone = (Tea2PlusArrayRecord)Clone();
            clone.ChangeDataLayout(dataLayout);
            return clone.StorageDataSize;

        }


        #region IEnumerable<ValueRecord Members
        /// <inheritdoc cref="System.Collections.Generic.IEnumerable{IValueRecord}.GetEnumerator"/>
        public IEnumerator<IValueRecord> GetEnumerator()
        {
            // Enumerates elements through ArrayRecordEnumerator, which hands out element records
            // for this array.
            return new ArrayRecordEnumerator(this);
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ArrayRecordEnumerator(this);
        }

        #endregion


        /// <inheritdoc/>
        public override XElement ExportDefinitionItem(XmlDefinition.XmlVersion dataDefinitionVersion)
        {
            var nu = new NamespaceAppender(dataDefinitionVersion.Namespace);

            // Version 1.2, or an empty axis code, produces an array element with only the length
            // attribute; otherwise axisParameter is added too. In both forms the element type's
            // definition is wrapped in an ArrayElement element.
            if (dataDefinitionVersion.Equals(DataDefinitionVersion.V12) || string.IsNullOrEmpty(AxisParameterCode))
            {
                return
                                new XElement(nu.Get(XmlDefinition.DataDef1_2.Element.Array),
                                        new XAttribute(XmlDefinition.DataDef1_2.Attr.length, Size),
                                        new XElement(nu.Get(XmlDefinition.DataDef1_2.Element.ArrayElement), ((Tea2PlusValueRecord)ElementType).ExportDefinitionItem(dataDefinitionVersion)));
            }
            return
                            new XElement(nu.Get(XmlDefinition.DataDef1_2.Element.Array),
                                    new XAttribute(XmlDefinition.DataDef1_2.Attr.length, Size),
                                    new XAttribute(XmlDefinition.DataDef1_2.Attr.axisParameter, AxisParameterCode),
                                    new XElement(nu.Get(XmlDefinition.DataDef1_2.Element.ArrayElement), ((Tea2PlusValueRecord)ElementType).ExportDefinitionItem(dataDefinitionVersion)));
        }

        /// <inheritdoc/>
        public override IEnumerable<XElement> ExportGlobalObjectsFromRecord()
        {
            // An array adds no global objects of its own; any come from its element type.
            return elementType.ExportGlobalObjectsFromRecord();
        }

        /// <inheritdoc/>
        public override void ImportValueItem(XElement item)
        {
            // The item must be an Array value element before anything is imported.
            if (!item.Name.Equals(XmlDefinition.Value.Elem.Array))
            {
                throw new InvalidOperationException($"Trying to set Array from {item.Name.LocalName}");
            }

            // this.Count() enumerates all elements. For example, an array of 3 given 4 children is
            // rejected before any value is written.
            if (this.Count() != item.Elements().Count())
            {
                throw new InvalidOperationException("Number of elements in arrays are different");
            }

            // Children map to indices in document order. Each child is a wrapper that must hold
            // exactly one element, which Single enforces.
            int index = 0;
            foreach (var itemElem in item.Elements())
            {
                ((IImportExportParameterValueRecord)this[index++]).ImportValueItem(itemElem.Elements().Single());
            }
        }
        /// <inheritdoc/>
        public override XElement ExportValueItem(bool useDefaultCaptions)
        {
            // Each element value is wrapped in an Element element, the shape that ImportValueItem
            // reads back.
            var e = new XElement(XmlDefinition.Value.Elem.Array);

            foreach (var item in this)
            {
                // item must contain an element, where item is either a struct, a array or a scalar
                e.Add(new XElement(XmlDefinition.Value.Elem.Element, ((IImportExportParameterValueRecord)item).ExportValueItem(useDefaultCaptions)));
            }

            return e;
        }
        /// <inheritdoc/>
        public override XElement ExportValueItem()
        {
            // The parameterless export uses no default captions.
            return ExportValueItem(false);
        }
    }
}
