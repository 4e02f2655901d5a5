/*
 * Frees a native string wrapper by releasing the 4-byte value it holds, if that value is nonzero,
 * then zeroes it so a second Free does nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct _bstr_t
{
	[SpecialName]
	public static unsafe void Free(_bstr_t* bstr)
	{
		uint num = (uint)(*(int*)bstr);
		if (num != 0)
		{
			Module1.BstrData_Release(num);
			*(int*)bstr = 0;
		}
	}
}
