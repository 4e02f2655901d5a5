/*
 * Converts a native picture pointer to a WinForms Image. The class derives from AxHost only to
 * reach AxHost's protected static GetPictureFromIPicture.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MFCMIFC80;

namespace Bradeto;

internal class PictureConverter : AxHost
{
	public PictureConverter()
		: base("")
	{
	}

	public unsafe static Image PictureToImage(IPicture* pPict)
	{
		Image result = null;
		// A null pointer yields null instead of an exception.
		if (pPict != null)
		{
			IntPtr ptr = new IntPtr(pPict);
			Image pictureFromIPicture = GetPictureFromIPicture(Marshal.GetObjectForIUnknown(ptr));
			result = pictureFromIPicture;
		}
		return result;
	}
}
