/*
 * Binding list whose sorting is switched on and off by a shared ValueRef flag; each sort reorders
 * the items in place through PropertySorter.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Bradeto;

[Serializable]
[DefaultMember("Item")]
internal class SortableBindingList<T> : BindingList<T>, ISortAllowable
{
	/// <summary>
	/// This field is not serialized, so after deserializing it must be set again with
	/// SetAllowSortRef before sorting is queried.
	/// </summary>
	[NonSerialized]
	public ValueRef<bool> AllowSort;

	protected override bool SupportsSortingCore
	{
		get
		{
			return AllowSort.Value;
		}
	}

	protected override bool IsSortedCore
	{
		get
		{
			return false;
		}
	}

	protected override ListSortDirection SortDirectionCore => ListSortDirection.Ascending;

	protected override PropertyDescriptor SortPropertyCore => null;

	public SortableBindingList(ValueRef<bool> AllowBradeto)
	{
		AllowSort = AllowBradeto;
	}

	public virtual void SetAllowSortRef(ValueRef<bool> AllowBradeto)
	{
		AllowSort = AllowBradeto;
	}

	/// <summary>
	/// Ignores the requested direction, so every sort is ascending; with the flag off, the request
	/// does nothing.
	/// </summary>
	protected override void ApplySortCore(PropertyDescriptor Prop, ListSortDirection eDir)
	{
		if (AllowSort.Value)
		{
			PropertySorter.DoSort(this, Prop);
		}
	}

	protected override void RemoveSortCore()
	{
	}
}
