/*
 * Binding list of table rows that also owns the definitions of user columns added at run time.
 * Each row made by NewElem, including rows added through the binding list, receives the shared
 * m_PropDescrs list. Column positions count the row type's declared public properties first and
 * user columns after them, so overall indices are converted by subtracting
 * GetElemBasePropertyCount. Inserting, changing or deleting a column updates the descriptor list
 * first and then tells each existing row to adjust its stored values at the same slot.
 */
namespace Bradeto
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.Specialized;
    using System.Reflection;

    [Serializable]
    [DefaultMember("Item")]
    internal class SortableBindingListCust<Telem> : SortableBindingList<Telem>, ITableCust where Telem : class, IPropertyList, new()
    {
        /// <summary>
        /// User column descriptors in slot order; each descriptor's index equals its position, kept
        /// so by MoveRight and MoveLeft on insert and delete.
        /// </summary>
        protected List<PropertyListItemDescriptor> m_PropDescrs;

        public SortableBindingListCust(ValueRef<bool> AllowBradeto) : base(AllowBradeto)
        {
            this.m_PropDescrs = new List<PropertyListItemDescriptor>();
        }

        /// <summary>
        /// Creates a row through the parameterless constructor and gives it the shared descriptor
        /// list.
        /// </summary>
        public Telem NewElem()
        {
            Telem elem;
            elem = Activator.CreateInstance<Telem>();
            ((IPropertyList)elem).SetPropertyDescriptions(m_PropDescrs);
            GC.KeepAlive(this);
            return elem;
        }

        public PropertyListItemDescriptor GetProperty(int i)
        {
            PropertyListItemDescriptor result0;
            result0 = m_PropDescrs[i];
            GC.KeepAlive(this);
            return result0;
        }

        /// <summary>
        /// Builds a throwaway row only to ask how many declared properties it has, and disposes it
        /// if it is IDisposable.
        /// </summary>
        public virtual int GetElemBasePropertyCount()
        {
            Telem elem;
            int count;
            IDisposable disp;
            elem = NewElem();
            count = elem.GetBasePropCount();
            disp = elem as IDisposable;
            if (disp != null)
            {
                disp.Dispose();
            }
            GC.KeepAlive(this);
            return count;
        }

        /// <summary>
        /// Rejects a name already used by a declared or user column, and a slot outside 0 to Count;
        /// a slot equal to Count appends. With 3 user columns, inserting at slot 1 moves the old
        /// slots 1 and 2 to 2 and 3, and each row inserts a value slot at 1.
        /// </summary>
        public virtual void InsertProperty(PropertyData D)
        {
            int i;
            IEnumerator<Telem> en;
            PropertyListItemDescriptor descr;
            int iInsert, iStart;
            string name;

            name = D.Name;
            if (GetNames().Contains(name))
                throw new Exception(Module1.Format(172, D.Name));

            GetElemBasePropertyCount();
            if (D.iInd >= 0 && D.iInd <= m_PropDescrs.Count)
            {
                descr = new PropertyListItemDescriptor(D);
                iStart = D.iInd;
                if (iStart < m_PropDescrs.Count)
                {
                    i = iStart;
                    do
                    {
                        m_PropDescrs[i].MoveRight();
                        i = i + 1;
                    }
                    while (i < m_PropDescrs.Count);
                }

                iInsert = D.iInd;
                if (iInsert < m_PropDescrs.Count)
                {
                    m_PropDescrs.Insert(iInsert, descr);
                }
                else
                {
                    m_PropDescrs.Add(descr);
                }

                en = GetEnumerator();
                try
                {
                    while (en.MoveNext())
                    {
                        Telem elem;
                        elem = en.Current;
                        elem.InsertProperty(D.iInd);
                    }
                }
                finally
                {
                    if (en != null)
                    {
                        en.Dispose();
                    }
                }
                GC.KeepAlive(this);
            }
            else
                throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Returns the declared public property names of Telem first, then the user column names in
        /// slot order; GetTypes returns the matching types in the same order.
        /// </summary>
        public virtual StringCollection GetNames()
        {
            StringCollection names;
            int i;
            PropertyInfo[] props;
            PropertyInfo pi;
            List<PropertyListItemDescriptor>.Enumerator en;
            PropertyListItemDescriptor pp;
            names = new StringCollection();
            props = typeof(Telem).GetProperties();
            i = 0;
            if (i < props.Length)
            {
                do
                {
                    pi = props[i];
                    names.Add(pi.Name);
                    i = i + 1;
                }
                while (i < props.Length);
            }

            en = m_PropDescrs.GetEnumerator();
            if (en.MoveNext())
            {
                do
                {
                    pp = en.Current;
                    names.Add(pp.m_Data.Name);
                }
                while (en.MoveNext());
            }

            GC.KeepAlive(this);
            return names;
        }

        public virtual List<System.Type> GetTypes()
        {
            List<System.Type> types;
            int i;
            PropertyInfo[] props;
            PropertyInfo pi;
            List<PropertyListItemDescriptor>.Enumerator en;
            PropertyListItemDescriptor pp;
            types = new List<System.Type>();
            props = typeof(Telem).GetProperties();
            i = 0;
            if (i < props.Length)
            {
                do
                {
                    pi = props[i];
                    types.Add(pi.PropertyType);
                    i = i + 1;
                }
                while (i < props.Length);
            }

            en = m_PropDescrs.GetEnumerator();
            if (en.MoveNext())
            {
                do
                {
                    pp = en.Current;
                    types.Add(pp.GetValueType());
                }
                while (en.MoveNext());
            }

            GC.KeepAlive(this);
            return types;
        }

        /// <summary>
        /// Searches user columns only and returns the first exact name match, or null; declared
        /// properties are never found here.
        /// </summary>
        public virtual PropertyListItemDescriptor GetPropertyData(string Name)
        {
            PropertyListItemDescriptor descr = null;
            int i;
            PropertyListItemDescriptor li;
            int count;
            i = 0;
            count = this.m_PropDescrs.Count;
            while (i < count)
            {
                li = this.m_PropDescrs[i];
                if (li.m_Data.Name == Name)
                {
                    descr = li;
                    break;
                }
                i = i + 1;
            }

            GC.KeepAlive(this);
            return descr;
        }

        /// <summary>
        /// Converts an overall column index to a user slot: with 5 declared properties, iCol 6
        /// gives slot 1, and an index below 5 gives a negative slot that the list indexer rejects.
        /// </summary>
        public virtual PropertyListItemDescriptor GetPropertyData(int iCol)
        {
            PropertyListItemDescriptor result0;
            iCol = iCol - GetElemBasePropertyCount();
            result0 = m_PropDescrs[iCol];
            GC.KeepAlive(this);
            return result0;
        }

        /// <summary>
        /// The slot comes from Dat.iInd, not from a column index. After the descriptor is replaced,
        /// each row is told through ChangePropertyType to adapt its value at that slot.
        /// </summary>
        public virtual void SetPropertyData(PropertyData Dat)
        {
            IEnumerator<Telem> enTypes, enData;
            m_PropDescrs[Dat.iInd].SetData(Dat);
            enData = GetEnumerator();
            try
            {
                while (enData.MoveNext())
                {
                    Telem cur;
                    cur = enData.Current;
                    m_PropDescrs[Dat.iInd].SetData(Dat);
                }
            }
            finally
            {
                if (enData != null)
                {
                    enData.Dispose();
                }
            }

            enTypes = GetEnumerator();
            try
            {
                while (enTypes.MoveNext())
                {
                    Telem elem;
                    elem = enTypes.Current;
                    elem.ChangePropertyType(Dat.iInd);
                }
            }
            finally
            {
                if (enTypes != null)
                {
                    enTypes.Dispose();
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// iIndex is a user slot. Later descriptors shift down before the removal, so removing slot
        /// 1 of 4 moves slots 2 and 3 to 1 and 2; then each row drops its value at that slot.
        /// </summary>
        public virtual void DeleteProperty(int iIndex)
        {
            IEnumerator<Telem> en;
            int i;
            Telem correctableElem;
            i = iIndex + 1;
            if (i < m_PropDescrs.Count)
            {
                do
                {
                    m_PropDescrs[i].MoveLeft();
                    i = i + 1;
                }
                while (i < m_PropDescrs.Count);
            }

            m_PropDescrs.RemoveAt(iIndex);
            en = GetEnumerator();
            try
            {
                while (en.MoveNext())
                {
                    correctableElem = en.Current;
                    correctableElem.DeleteProperty(iIndex);
                }
            }
            finally
            {
                if (en != null)
                {
                    en.Dispose();
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Re-attaches the list's descriptors to each row; LoadState calls this after
        /// deserialization.
        /// </summary>
        public void RestoreDescriptions()
        {
            IEnumerator<Telem> en;
            en = GetEnumerator();
            try
            {
                while (en.MoveNext())
                {
                    ((IPropertyList)en.Current).RestorePropertyDescriptions(m_PropDescrs);
                }
            }
            finally
            {
                if (en != null)
                {
                    en.Dispose();
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Supplies a NewElem row before the base raises AddingNew, so rows added through the
        /// binding list also get the column descriptors.
        /// </summary>
        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            e.NewObject = NewElem();
            base.OnAddingNew(e);
        }
    }
}
