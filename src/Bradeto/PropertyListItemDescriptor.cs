/*
 * Pairs a user column's PropertyData with a PropertyListDescriptor built from its index, name and
 * value type, and keeps the two in step when the data changes or the column moves. Only the data
 * is serialized; deserialization rebuilds the descriptor from it. The column's ColumnEnum picks
 * string, int or double as the value type and default value. Any other kind throws
 * InvalidOperationException, including when the constructors build the descriptor.
 */
namespace Bradeto
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class PropertyListItemDescriptor : ISerializable
    {
        /// <summary>
        /// Column definition; iInd is its slot among user columns, and the descriptor index mirrors
        /// it.
        /// </summary>
        public PropertyData m_Data;

        public PropertyListDescriptor m_Descr;

        /// <summary>
        /// Deserialization constructor: restores only "Data" and derives the descriptor from it, so
        /// the descriptor index follows the stored iInd.
        /// </summary>
        protected PropertyListItemDescriptor(SerializationInfo Info, StreamingContext Ctx)
        {
            PropertyData PropertyData;
            int iDataInd;
            string sName;

            PropertyData = (PropertyData)Info.GetValue("Data", typeof(PropertyData));
            this.m_Data = PropertyData;
            sName = PropertyData.Name;
            iDataInd = PropertyData.iInd;
            this.m_Descr = new PropertyListDescriptor(iDataInd, sName, GetValueType(PropertyData.eType));
            GC.KeepAlive(this);
        }

        public PropertyListItemDescriptor(PropertyData D)
        {
            this.m_Data = D;
            int iDataInd;
            string sName = D.Name;
            iDataInd = D.iInd;
            this.m_Descr = new PropertyListDescriptor(iDataInd, sName, GetValueType(D.eType));
            GC.KeepAlive(this);
        }

        public PropertyData GetData()
        {
            return this.m_Data;
        }

        /// <summary>
        /// Replaces the data and rebuilds the descriptor, so a changed name, type or index takes
        /// effect in both.
        /// </summary>
        public void SetData(PropertyData D)
        {
            this.m_Data = D;
            int iDataInd;
            string sName = D.Name;
            iDataInd = D.iInd;
            this.m_Descr = new PropertyListDescriptor(iDataInd, sName, GetValueType(D.eType));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Called by InsertProperty for each item at or after the insertion slot, moving order,
        /// index and descriptor index up by one.
        /// </summary>
        public void MoveRight()
        {
            this.m_Data.iOrd = this.m_Data.iOrd + 1;
            this.m_Data.iInd = this.m_Data.iInd + 1;
            this.m_Descr.iIndex = this.m_Descr.iIndex + 1;
        }

        /// <summary>
        /// Called by DeleteProperty for each item after the removed slot so that the indices close
        /// the gap.
        /// </summary>
        public void MoveLeft()
        {
            PropertyData propertyData = this.m_Data;
            propertyData.iOrd--;
            PropertyData propertyData2 = this.m_Data;
            propertyData2.iInd--;
            this.m_Descr.iIndex = this.m_Descr.iIndex - 1;
        }

        public PropertyListDescriptor GetDescr()
        {
            return this.m_Descr;
        }

        public virtual void GetObjectData(SerializationInfo Info, StreamingContext context)
        {
            System.Type dataType;
            dataType = this.m_Data.GetType();
            Info.AddValue("Data", (object)this.m_Data, dataType);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Default value for the column type: an empty string, 0 or 0.0.
        /// </summary>
        public object CreateValue()
        {
            object result;
            switch (this.m_Data.eType)
            {
                case ColumnEnum.Tstr:
                    result = string.Empty;
                    break;
                case ColumnEnum.Tint:
                    result = 0;
                    break;
                case ColumnEnum.Treal:
                    result = 0.0;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            return result;
        }

        public static System.Type GetValueType(ColumnEnum eType)
        {
            System.Type type;
            switch (eType)
            {
                case ColumnEnum.Tstr:
                    type = typeof(string);
                    break;
                case ColumnEnum.Tint:
                    type = typeof(int);
                    break;
                case ColumnEnum.Treal:
                    type = typeof(double);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            return type;
        }

        public System.Type GetValueType()
        {
            System.Type type;
            type = GetValueType(this.m_Data.eType);
            GC.KeepAlive(this);
            return type;
        }

        /// <summary>
        /// Converts any value through its ToString text. A number that fails to parse leaves the
        /// default, so "12.5" for an int column gives 0; parsing uses the current culture. A null
        /// Obj throws for string columns but yields the default for numeric ones.
        /// </summary>
        public object ConvertValue(object Obj)
        {
            object val;
            val = this.CreateValue();
            switch (this.m_Data.eType)
            {
                case ColumnEnum.Tstr:
                    {
                        string obj;
                        obj = Obj.ToString();
                        val = obj;
                        break;
                    }
                case ColumnEnum.Tint:
                    {
                        try
                        {
                            string obj;
                            obj = Obj.ToString();
                            val = int.Parse(obj);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    }
                case ColumnEnum.Treal:
                    {
                        try
                        {
                            string obj;
                            obj = Obj.ToString();
                            val = double.Parse(obj);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    }
                default:
                    throw new InvalidOperationException();
            }
            GC.KeepAlive(this);
            return val;
        }
    }
}
