using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition;

namespace Torronix.ApciPlus.Tea2.ValueRecord
{
    internal class MatrixDimension : MatrixBase, IImportExportParameterValueRecord, IMatrixDimensionRecord
    {
        private MatrixBase elementType;

        private Tea2Parameter parameter;
        public MatrixDimension(int index, int size, string axisParameterCode, MatrixBase elementType) : this(index, size, axisParameterCode, elementType, null) { }

        public MatrixDimension(int index, int size, string axisParameterCode, MatrixBase elementType, DataStorage storage) : base(index, size, axisParameterCode, storage)
        {
            this.elementType = elementType;
        }

        public override bool Equals(IValueRecord other)
        {
            if (DefinitionEquals(other))
            {
                MatrixDimension castOther = other as MatrixDimension;
                if (HasValue != castOther.HasValue)
                {
                    return false;
                }
                return !HasValue || storage.Equals(castOther.storage);
            }
            return false;
        }

        public override object Clone()
        {
            DataStorage cloneStorage = (DataStorage)storage.Clone();
            return Clone(cloneStorage);
        }

        [Obsolete("In TEA2 we have only 2 dimensional matrixes so MatrixDimension will never be an ElementType")]
        public override MatrixBase CloneWithSameStorage()
        {
            throw new NotSupportedException("In TEA2 we have only 2 dimensional matrixes so MatrixDimension will never be an ElementType.");
        }

        public override MatrixBase Clone(DataStorage storage)
        {
            return new MatrixDimension(index, size, axisParameterCode, elementType.Clone(storage), storage);
        }

        public override void SetStorage(DataStorage storage)
        {
            this.storage = storage;
            elementType.SetStorage(storage);
        }

        public override RecordType RecordType
        { get { return RecordType.MatrixDimension; } }

        public bool IsAxis { get { return false; } }
        public override bool DefinitionEquals(IValueRecord other)
        {
            if (other == null) return false;
            
            if (this == other) return true;
            
            IMatrixDimensionRecord otherMatrixDimension = other as IMatrixDimensionRecord;
            return otherMatrixDimension != null && ElementType.DefinitionEquals(otherMatrixDimension.ElementType) && base.DefinitionEquals(other);
        }

        public override int DataSize { get { return Size * elementType.DataSize; } }

        public new IEnumerator<IMatrixRecord> GetEnumerator()
        {
            return new MatrixDimensionRecordEnumerator<IMatrixRecord>(this);
        }

        IEnumerator<IValueRecord> IEnumerable<IValueRecord>.GetEnumerator()
        {
            return new MatrixDimensionRecordEnumerator<IValueRecord>(this);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as IValueRecord);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (base.GetHashCode() * 397) ^ (elementType != null ? elementType.GetHashCode() : 0);
            }
        }

        public override bool IsLeaf
        {
            get { return false; }
        }

        public IMatrixRecord ElementType { get { return (IMatrixRecord)elementType; } }

        public override int NumberOfDimensions
        {
            get { return 1 + elementType.NumberOfDimensions; }
        }

        public new IMatrixRecord this[int index]
        {
            get
            {
                MatrixBase clone = elementType.CloneWithSameStorage();
                clone.SetIndex(index * elementType.TotalSize);
                return (IMatrixRecord)clone;
            }
        }

        public new IMatrixRecord Element(int index)
        {
            return this[index];
        }

        public override int TotalSize
        {
            get
            {
                return elementType.TotalSize * Size;
            }
        }

        public Tea2Parameter Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                if (parameter == null)
                {
                    parameter = value;
                }
            }
        }


        [Obsolete("ExportValueItem with Default Captions is not supported by TEA2, use the ExportValueItem() instead.")]
        public XElement ExportValueItem(bool useDefaultCaptions)
        {
            throw new NotSupportedException("ExportValueItem with Default Captions is not supported by TEA2, use the ExportValueItem() instead.");
        }

        public XElement ExportValueItem()
        {
            XElement matrixElement = new XElement(ParameterValue1_0.Elem.Matrix);
            XElement dimensionElement = new XElement(ParameterValue1_0.Elem.MatrixDimension);
            foreach(MatrixDimensionLeaf item in this)
            {
                dimensionElement.Add(item.ExportValueLeafItem());
            }
            matrixElement.Add(dimensionElement);
            return matrixElement;
        }

        public void ImportValueItem(XElement item)
        {
            if (item.Name.Equals(ParameterValue1_0.Elem.Matrix))
            {
                IEnumerable<XElement> matrixDimensionElements = item.Elements(ParameterValue1_0.Elem.MatrixDimension);
                if (matrixDimensionElements.Count() != 1) throw new InvalidOperationException(string.Format("Wrong number ({0}) of MatrixDimension elements in matrix. There can be only one.", matrixDimensionElements.Count()));
                XElement[] matrixLeafArray = matrixDimensionElements.Single().Elements(ParameterValue1_0.Elem.MatrixLeaf).ToArray();
                if (matrixLeafArray.Length != Size) throw new InvalidOperationException("Number of elements in MatrixDimension are different to number of elements in this record.");

                int cnt = 0;
                foreach (XElement matrixLeaf in matrixLeafArray)
                {
                    ((MatrixDimensionLeaf)Element(cnt++)).ImportValueLeafItem(matrixLeaf);
                }
            }
            else
            {
                throw new InvalidOperationException(String.Format("Tried to set Matrix from {0}", item.Name.LocalName));
            }
        }

        public XElement ExportDefinitionItem()
        {
            return new XElement(DataDef1_0.Elem.Matrix,
                        new XElement(DataDef1_0.Elem.MatrixDimension,
                            new XAttribute(DataDef1_0.Attr.length, size),
                            axisParameterCode != null ? new XAttribute(DataDef1_0.Attr.axisParameterCode, axisParameterCode) : null,
                            new XElement(DataDef1_0.Elem.DimensionElement, ((MatrixDimensionLeaf)elementType).ExportDefinitionLeafItem())));
        }

        public IEnumerable<XElement> ExportGlobalObjectsFromRecord()
        {
            return ((MatrixDimensionLeaf)elementType).ExportGlobalObjectsFromRecord();
        }
    }
}
