using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition;

namespace Torronix.ApciPlus.Tea2.ValueRecord
{
    internal class MatrixDimensionLeaf : MatrixBase, IImportExportParameterValueRecord, IMatrixDimensionLeafRecord
    {
        private ScalarRecord elementType;
        private Tea2Parameter parameter;
        public MatrixDimensionLeaf(int index, int size, string axisParameterCode, ScalarRecord elementType) : this (index, size, axisParameterCode, elementType, null) { }

        public MatrixDimensionLeaf(int index, int size, string axisParameterCode, ScalarRecord elementType, DataStorage storage) : base(index, size, axisParameterCode, storage)
        {
            this.elementType = elementType;
        }

        public override bool Equals(IValueRecord other)
        {
            if (other == null) return false;
            if (this == other) return true;
            if (DefinitionEquals(other))
            {
                MatrixDimensionLeaf castOther = other as MatrixDimensionLeaf;
                return storage.Equals(castOther.storage);
            }
            return false;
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

        public override object Clone()
        {
            DataStorage cloneStorage = (DataStorage)storage.Clone();
            return Clone(cloneStorage);
        }

        public override MatrixBase CloneWithSameStorage()
        {
            return new MatrixDimensionLeaf(index, size, axisParameterCode, elementType.CloneWithSameStorage()) { storage = storage };
        }

        public override MatrixBase Clone(DataStorage cloneStorage)
        {
            ScalarRecord newElementType = (ScalarRecord)elementType.Clone();
            newElementType.storage = cloneStorage;
            return new MatrixDimensionLeaf(index, size, axisParameterCode, newElementType, cloneStorage);
        }

        public override void SetStorage(DataStorage storage)
        {
            this.storage = storage;
            elementType.storage = storage;
        }

        public override RecordType RecordType
        {
            get { return RecordType.MatrixDimensionLeaf; }
        }

        public bool IsAxis { get { return false; } }

        public override bool DefinitionEquals(IValueRecord other)
        {
            IMatrixDimensionLeafRecord otherMatrixDimension = other as IMatrixDimensionLeafRecord;
            return otherMatrixDimension != null && ElementType.DefinitionEquals(otherMatrixDimension.ElementType) && base.DefinitionEquals(otherMatrixDimension);
        }

        public override int DataSize { get { return size * elementType.DataSize; } }

        public override int NumberOfDimensions
        {
            get { return 1; }
        }

        public override bool IsLeaf
        {
            get { return true; }
        }

        IEnumerator<IValueRecord> IEnumerable<IValueRecord>.GetEnumerator()
        {
            return new MatrixDimensionLeafRecordEnumerator<IValueRecord>(this);
        }

        public new IEnumerator<IScalarRecord> GetEnumerator()
        {
            return new MatrixDimensionLeafRecordEnumerator<IScalarRecord>(this);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IScalarRecord ElementType { get { return elementType; } }

        public new IScalarRecord this[int index]
        {
            get
            {
                ScalarRecord clone = elementType.CloneWithSameStorage();
                clone.SetIndex(this.index + index);
                return clone;
            }
        }

        public new IScalarRecord Element(int index)
        {
            return this[index];
        }

        public PrimitiveArray AsPrimitiveArray
        {
            get
            {
                if (!HasValue) throw new InvalidOperationException("Must have value to get primitive array.");
                double[] elementValues = storage.GetArray(index, size);
                IScalarRecord clonedElementType = ElementType;
                ScalarRecord scalarElementType = clonedElementType as ScalarRecord;
                if(scalarElementType != null)
                {
                    return (PrimitiveArray)elementValues.Select(v => AutoConverter.Convert((PrimitiveValue)v, scalarElementType.DefaultUnit)).ToArray();
                }
                else
                {
                    return (PrimitiveArray)elementValues;
                }
            }
        }

        public override int TotalSize
        {
            get
            {
                return size;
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


        internal XElement ExportValueLeafItem()
        {
            XElement dimensionLeafElement = new XElement(ParameterValue1_0.Elem.MatrixLeaf);
            foreach(IScalarRecord item in this)
            {
                dimensionLeafElement.Add(new XElement(ParameterValue1_0.Elem.MatrixElement, ((IImportExportParameterValueRecord)item).ExportValueItem())); //ExportValueItem - We just need one element value because it is always a leaf.
            }
            return dimensionLeafElement;
        }

        public XElement ExportValueItem(bool useDefaultCaptions)
        {
            throw new NotSupportedException("ExportValueItem with Default Captions is not supported by TEA2, use the ExportValueItem() instead.");
        }

        public XElement ExportValueItem()
        {
            return new XElement(ParameterValue1_0.Elem.Matrix, ExportValueLeafItem());
        }

        public void ImportValueItem(XElement item)
        {
            XElement matrixLeafElem;
            if (item.Name.Equals(ParameterValue1_0.Elem.Matrix))
            {
                IEnumerable<XElement> matrixLeafElements = item.Elements(ParameterValue1_0.Elem.MatrixLeaf);
                if (matrixLeafElements.Count() != 1) throw new InvalidOperationException(string.Format("Wrong number ({0}) of MatrixLeaf elements in matrix. There can be only one.", matrixLeafElements.Count()));
                matrixLeafElem = matrixLeafElements.Single();
            }
            else
            {
                throw new InvalidOperationException(String.Format("Tried to set MatrixLeaf from {0}", item.Name.LocalName));
            }
            ImportValueLeafItem(matrixLeafElem);

        }

        internal void ImportValueLeafItem(XElement leafElement)
        {
            IEnumerable<XElement> matrixElementElements = leafElement.Elements(ParameterValue1_0.Elem.MatrixElement);
            if (matrixElementElements.Count() != size) throw new InvalidOperationException(
                "Number of elements in MatrixLeaf are different to number of elements in this record.");
            int cnt = 0;
            foreach (XElement matrixElement in matrixElementElements)
            {
                ((IImportExportParameterValueRecord)this[cnt++]).ImportValueItem(matrixElement.Elements().Single());
            }
        }

        public XElement ExportDefinitionItem()
        {
            return new XElement(DataDef1_0.Elem.Matrix, ExportDefinitionLeafItem());
        }

        internal XElement ExportDefinitionLeafItem()
        {
            return new XElement(DataDef1_0.Elem.MatrixLeaf,
                new XAttribute(DataDef1_0.Attr.length, size),
                axisParameterCode != null ? new XAttribute(DataDef1_0.Attr.axisParameterCode, axisParameterCode) : null,
                new XElement(DataDef1_0.Elem.LeafElement, elementType.ExportDefinitionItem()));
        }

        public IEnumerable<XElement> ExportGlobalObjectsFromRecord()
        {
            return elementType.ExportGlobalObjectsFromRecord();
        }
    }
}
