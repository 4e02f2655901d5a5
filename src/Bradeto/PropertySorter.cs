/*
 * Sorts a list in place by one property and keeps equal items in their original order. DoSort
 * pairs each item with its index, sorts the pairs using op_FunctionCall as a less-than test, then
 * writes the items back into the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Bradeto;

internal class PropertySorter
{
	public struct PosPtr
	{
		public int iPos;

		public object Ptr;

		[SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Equality(ref PosPtr y)
		{
			return iPos == y.iPos;
		}
	}

	private PropertyDescriptor m_Prop;

	public static void DoSort(IList Items, PropertyDescriptor SortProperty)
	{
		List<PosPtr> vector = new List<PosPtr>(Items.Count);
		int num = 0;
		foreach (object current in Items)
		{
			PosPtr posPtr = default(PosPtr);
			posPtr.iPos = num;
			posPtr.Ptr = current;
			vector.Add(posPtr);
			num++;
		}
		// The comparison runs the less-than test both ways: x before y gives -1, and y before x
		// gives 1. Because of the index tie-break, 0 comes back only when an item is compared with
		// itself.
		PropertySorter predObj = new PropertySorter(new PropertySorter(SortProperty));
		vector.Sort((x, y) => predObj.op_FunctionCall(ref x, ref y) ? -1 : (predObj.op_FunctionCall(ref y, ref x) ? 1 : 0));
		for (int num2 = 0; num2 < vector.Count; num2++)
		{
			Items[num2] = vector[num2].Ptr;
		}
	}

	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public bool op_FunctionCall(ref PosPtr ObjX, ref PosPtr ObjY)
	{
		object value = m_Prop.GetValue(ObjX.Ptr);
		object obj = m_Prop.GetValue(ObjY.Ptr);
		// Values that are not IComparable are compared by their string form, so 10 sorts before 9.
		// A null value has the empty string as its form, so it sorts first.
		int num = ((!(value is IComparable)) ? ((IComparable)Convert.ToString(value)).CompareTo(Convert.ToString(obj)) : ((IComparable)value).CompareTo(obj));
		if (num == 0)
		{
			// Equal values fall back to the original index: positions 3 and 5 give -2, so the
			// earlier item stays first even though List.Sort is not stable.
			num = ObjX.iPos - ObjY.iPos;
		}
		GC.KeepAlive(this);
		return num < 0;
	}

	public PropertySorter(PropertySorter Src)
	{
		m_Prop = Src.m_Prop;
	}

	public PropertySorter(PropertyDescriptor SortProperty)
	{
		m_Prop = SortProperty;
	}
}
