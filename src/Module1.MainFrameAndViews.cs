/*
 * Provides native helpers and MFC overrides that work on raw memory layouts and reach members by
 * fixed byte offsets, such as the window handle at offset 32 of each CWnd. Conversion buffers, the
 * safe-alloca list, GUID comparison and overflow-checked addition support the wrappers. The CImage
 * and GDI+ startup helpers share a per-object critical section and an image count, which
 * CInitGDIPlus_Construct must set up first. Managed objects are reached from native structs
 * through a GCHandle stored as an int, with Construct first and Destroy last. The notes view binds
 * its controls and later enables them by the same offsets, and the splash handlers share the
 * statics c_pSplashWnd and c_bShowSplashWnd.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Makes *ppBuff point at storage for nLength characters, choosing between the caller's fixed
    /// buffer and a zeroed heap block. The heap is used only when nLength exceeds
    /// nFixedBufferLength; otherwise the fixed buffer is used and any earlier heap block is freed.
    /// Example with a 64-char fixed buffer: a request for 200 allocates 200 chars, a later request
    /// for 300 regrows that block, and a request for 40 frees it and points back at the fixed
    /// buffer. AtlConvFreeMemory is the matching release.
    /// </summary>
    internal unsafe static void AtlConvAllocMemory(char** ppBuff, int nLength, char* pszFixedBuffer, int nFixedBufferLength)
    {
        // A null ppBuff, a negative nLength and a null fixed buffer all raise the same code
        // through AtlThrow. That code is not the memory code, so each of these ends in
        // AfxThrowOleException.
        if (ppBuff == null)
        {
            AtlThrow(-2147024809);
        }
        if (nLength < 0)
        {
            AtlThrow(-2147024809);
        }
        if (pszFixedBuffer == null)
        {
            AtlThrow(-2147024809);
        }
        // The current pointer is read first. Whether it equals the fixed buffer decides if a heap
        // block is already owned and must be regrown or freed.
        uint num = (uint)(*(int*)ppBuff);
        if ((int)num != (nint)pszFixedBuffer)
        {
            // Growing an existing heap block uses _recalloc. If that fails, AtlThrow throws before
            // *ppBuff is overwritten, so the old block stays owned by the caller.
            if (nLength > nFixedBufferLength)
            {
                char* ptr = (char*)_recalloc((void*)num, (uint)nLength, 2u);
                if (ptr == null)
                {
                    AtlThrow(-2147024882);
                }
                *(int*)ppBuff = ptr;
            }
            else
            {
                // Shrinking back into the fixed buffer releases the heap block first; the fixed
                // buffer is then reused as it is.
                free((void*)num);
                *(int*)ppBuff = pszFixedBuffer;
            }
        }
        else if (nLength > nFixedBufferLength)
        {
            *(int*)ppBuff = calloc((uint)nLength, 2u);
        }
        else
        {
            *(int*)ppBuff = pszFixedBuffer;
        }
        // The calloc path is not checked where it is called, so this final test is what turns a
        // failed first allocation into the memory exception. The other paths leave a non-null
        // pointer here.
        if (*(int*)ppBuff == 0)
        {
            AtlThrow(-2147024882);
        }
    }

    /// <summary>
    /// Frees only a heap block from AtlConvAllocMemory. The fixed buffer is never freed.
    /// </summary>
    internal unsafe static void AtlConvFreeMemory(char* pBuff, char* pszFixedBuffer, int nFixedBufferLength)
    {
        // The comparison is by address only; nFixedBufferLength is not consulted.
        if ((nint)pBuff != (nint)pszFixedBuffer)
        {
            free(pBuff);
        }
    }

    /// <summary>
    /// Only -2147024882 is raised as a memory exception; any other hr becomes an OLE exception
    /// carrying that value.
    /// </summary>
    internal static void AtlThrow(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    internal unsafe static CRuntimeClass* CMainFrame_GetBaseClass()
    {
        return geq();
    }

    internal unsafe static AFX_MSGMAP* CMainFrame_GetMessageMap(CMainFrame* pThis)
    {
        return emx();
    }

    /// <summary>
    /// Loads icon resource 162 when bHiColorIcons is nonzero and 161 otherwise, sized by
    /// GetSystemMetrics(49) and GetSystemMetrics(50), using the handle read from offset 12 of the
    /// module state. The icon is sent with message 128 and wParam 0 to the window handle stored at
    /// offset 12304 of the frame. CMDIFrameWndEx_UpdateMDITabbedBarsIcons runs after that send.
    /// </summary>
    internal unsafe static void CMainFrame_SetDockingWindowIcons(CMainFrame* pThis, int bHiColorIcons)
    {
        int sYSICON_WIDTH = GetSystemMetrics(50);
        int sYSICON_HEIGHT = GetSystemMetrics(49);
        int uResourceID = ((bHiColorIcons == 0) ? 161 : 162);
        HICON__* userIcon = (HICON__*)LoadImageW(*(int*)((nint)AfxGetModuleState() + 12), (ushort)uResourceID, 1u, sYSICON_HEIGHT, sYSICON_WIDTH, 0u);
        SendMessageW(*(int*)((nint)pThis + 12304), 128u, 0u, userIcon);
        CMDIFrameWndEx_UpdateMDITabbedBarsIcons((CMDIFrameWndEx*)pThis);
    }

    /// <summary>
    /// Calls fyw on the dialog, then sends message 416 with the value of GetSystemMetrics(49) to
    /// the control whose handle is at offset 200. Only after that does the base OnInitDialog run,
    /// and its result is returned unchanged.
    /// </summary>
    internal unsafe static int CMFCWindowsManagerDialog2_OnInitDialog(CMFCWindowsManagerDialog2* pThis)
    {
        fyw((CWnd*)pThis, 0);
        uint sYSICON_HEIGHT = (uint)GetSystemMetrics(49);
        SendMessageW(*(int*)((nint)pThis + 200), 416u, 0u, (ushort)sYSICON_HEIGHT);
        return CMFCWindowsManagerDialog_OnInitDialog((CMFCWindowsManagerDialog*)pThis);
    }

    internal unsafe static void enh(CMFCWindowsManagerDialog2* pThis)
    {
        eni((CMFCWindowsManagerDialog*)pThis);
    }

    /// <summary>
    /// Returns 1 without looking at the pane. The mini-frame and tear-off overrides below also
    /// return a constant 1, while the erase, tooltip and hit-test overrides return 0.
    /// </summary>
    internal unsafe static int CMDIFrameWndEx_OnCloseDockingPane(CMDIFrameWndEx* pThis, CDockablePane* pBar)
    {
        return 1;
    }

    internal unsafe static int CMDIFrameWndEx_OnCloseMiniFrame(CMDIFrameWndEx* pThis, CPaneFrameWnd* pBar)
    {
        return 1;
    }

    internal unsafe static int CMDIFrameWndEx_OnTearOffMenu(CMDIFrameWndEx* pThis, CMFCPopupMenu* pMenuPopup, CPane* pBar)
    {
        return 1;
    }

    /// <summary>
    /// This override and eoe are empty: nothing is drawn and no rectangle is adjusted, so rectOut
    /// keeps whatever the caller put in it.
    /// </summary>
    internal unsafe static void eod(CMDIFrameWndEx* pThis, CDC* pDC, CMFCPopupMenu* pMenu, CRect* rectExclude)
    {
    }

    internal unsafe static void eoe(CMDIFrameWndEx* pThis, CRect* rectOrig, CRect* rectOut)
    {
    }

    internal unsafe static int CMDIFrameWndEx_OnEraseMDIClientBackground(CMDIFrameWndEx* pThis, CDC* pDC)
    {
        return 0;
    }

    internal unsafe static int CMDIFrameWndEx_GetToolbarButtonToolTipText(CMDIFrameWndEx* pThis, CMFCToolBarButton* pButton, ATL.bd* strTTText)
    {
        return 0;
    }

    internal unsafe static int CMDIFrameWndEx_OnMenuButtonToolHitTest(CMDIFrameWndEx* pThis, CMFCToolBarButton* pButton, tagTOOLINFOW* pTTI)
    {
        return 0;
    }

    /// <summary>
    /// Passes the customize-pane work to gbz with the CFrameImpl embedded at offset 848 of the
    /// frame, and reports 1 whatever gbz does.
    /// </summary>
    internal unsafe static int CMDIFrameWndEx_OnShowCustomizePane(CMDIFrameWndEx* pThis, CMFCPopupMenu* pMenuPane, uint uiToolbarID)
    {
        gbz((CFrameImpl*)((nint)pThis + 848), pMenuPane, uiToolbarID);
        return 1;
    }

    /// <summary>
    /// Plain reads of an int field at a fixed offset, 328 here and 212 in eok, with no validation.
    /// </summary>
    internal unsafe static int eoj(CMDIFrameWndEx* pThis)
    {
        return *(int*)((nint)pThis + 328);
    }

    internal unsafe static uint eok(CFrameWnd* pThis)
    {
        return (uint)(*(int*)((nint)pThis + 212));
    }

    /// <summary>
    /// Queries the handle at offset 32, the same window-handle slot the other CWnd code in this
    /// file reads.
    /// </summary>
    internal unsafe static int CWnd_IsWindowVisible(CWnd* pThis)
    {
        return IsWindowVisible(*(int*)((nint)pThis + 32));
    }

    /// <summary>
    /// The resource ID is cut to 16 bits, AfxFindResourceHandle with type 4 locates the module that
    /// holds it, and the loaded handle goes to CMenu_Attach, whose result is returned.
    /// </summary>
    internal unsafe static int CMenu_LoadMenu(CMenu* pThis, uint nIDResource)
    {
        ushort num = (ushort)nIDResource;
        return CMenu_Attach(pThis, LoadMenuW(AfxFindResourceHandle(num, 4), num));
    }

    /// <summary>
    /// Moves nCount window-handle slots of 4 bytes each through the archive in chunks. Bit 0 of the
    /// int at offset 24 of the archive picks the direction. When the bit is clear, each chunk goes
    /// to gcz; when it is set, each chunk goes to gda, whose returned byte count must equal the
    /// chunk size. A null array is accepted only with nCount 0.
    /// </summary>
    internal unsafe static void SerializeElements(CArchive* ar, HWND__** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            uint num = (uint)nCount;
            if ((uint)nCount <= 0)
            {
                return;
            }
            HWND__** ptr = pElements;
            while (true)
            {
                // Chunks are capped at 536870911 elements, so the byte count num3 * 4 is at most
                // 2147483644 and fits in a uint. Example: nCount 3 gives one chunk of 12 bytes,
                // and the loop ends.
                int num2 = ((num < 536870911) ? ((int)num) : 536870911);
                uint num3 = (uint)num2;
                gcz(ar, ptr, num3 * 4);
                num -= num3;
                ptr = (HWND__**)((int)(num3 * 4) + (nint)ptr);
                if (num <= 0)
                {
                    break;
                }
            }
        }
        else
        {
            uint num4 = (uint)nCount;
            if ((uint)nCount <= 0)
            {
                return;
            }
            HWND__** ptr2 = pElements;
            while (true)
            {
                int num5 = ((num4 < 536870911) ? ((int)num4) : 536870911);
                uint num6 = (uint)num5;
                uint num7 = num6 * 4;
                // A short transfer leaves the loop early and falls through to
                // AfxThrowArchiveException(3, 0); a full transfer of the last chunk returns
                // normally.
                if (gda(ar, ptr2, num7) != num7)
                {
                    break;
                }
                num4 -= num6;
                ptr2 = (HWND__**)((int)(num6 * 4) + (nint)ptr2);
                if (num4 <= 0)
                {
                    return;
                }
            }
            AfxThrowArchiveException(3, 0);
        }
    }

    /// <summary>
    /// Zeroes the fields at offsets 4, 8, 12 and 16, then frees the CPlex block chain at offset 20
    /// with CPlex_FreeDataChain and clears that pointer. The list object is left empty and can be
    /// used again.
    /// </summary>
    internal unsafe static void CList_RemoveAll(iq* pThis)
    {
        iq.CNode* ptr = *(int*)((nint)pThis + 4);
        while (ptr != null)
        {
            ptr = *(int*)ptr;
        }
        *(int*)((nint)pThis + 12) = 0;
        *(int*)((nint)pThis + 16) = 0;
        *(int*)((nint)pThis + 8) = 0;
        *(int*)((nint)pThis + 4) = 0;
        CPlex_FreeDataChain(*(int*)((nint)pThis + 20));
        *(int*)((nint)pThis + 20) = 0;
    }

    /// <summary>
    /// Overflow-checked add. 0xFFFFFFF8 + 8 overflows and is reported through AtlThrow. On that
    /// path the function does not return normally.
    /// </summary>
    internal static uint AtlAdd(uint tLeft, uint tRight)
    {
        uint result = 0u;
        // The test uses subtraction, so the sum is formed only when it fits. Example: 10 + 5
        // passes because uint.MaxValue - 10 is at least 5.
        if (uint.MaxValue - tLeft >= tRight)
        {
            result = tLeft + tRight;
        }
        else
        {
            AtlThrow(-2147024362);
        }
        return result;
    }

    /// <summary>
    /// Allocates nRequestedSize plus an 8-byte header, links the new node in front of the list
    /// whose head is the first field of pData, and returns the address just past the header.
    /// Example: a request of 100 mallocs 108 bytes and returns node + 8. If malloc fails, null
    /// comes back and the list is unchanged. A size that overflows when the header is added is
    /// raised by AtlAdd before malloc is called.
    /// </summary>
    internal unsafe static void* CAtlSafeAllocBufferManager_Allocate(ATL._ATL_SAFE_ALLOCA_IMPL.it* pData, uint nRequestedSize)
    {
        ATL._ATL_SAFE_ALLOCA_IMPL.it.CAtlSafeAllocBufferNode* ptr = (ATL._ATL_SAFE_ALLOCA_IMPL.it.CAtlSafeAllocBufferNode*)malloc(AtlAdd(nRequestedSize, 8u));
        if (ptr == null)
        {
            return null;
        }
        *(int*)ptr = *(int*)pData;
        *(int*)pData = ptr;
        return (void*)((nint)ptr + 8);
    }

    internal unsafe static void epc(ATL.iu* pData)
    {
    }

    /// <summary>
    /// Compares the two 16-byte GUIDs byte by byte. It steps one pointer and reads the other
    /// through the fixed difference num2 between them. It returns 1 only once all 16 bytes are
    /// equal, and the first unequal byte, in either direction, gives 0.
    /// </summary>
    internal unsafe static int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        uint num = 16u;
        _GUID* ptr = rguid2;
        byte b = *(byte*)rguid1;
        byte b2;
        if (b >= (b2 = *(byte*)rguid2))
        {
            long num2 = (int)((nint)rguid1 - (nint)rguid2);
            while (b <= b2)
            {
                if (num == 1)
                {
                    return 1;
                }
                num--;
                ptr = (_GUID*)((nint)ptr + 1);
                b = *(byte*)(num2 + (nint)ptr);
                b2 = *(byte*)ptr;
                if (b < b2)
                {
                    return 0;
                }
            }
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Frees the block through GdipFree, so it must only receive blocks from the matching GDI+
    /// allocator.
    /// </summary>
    internal unsafe static void GdiplusBase_OperatorDelete(void* in_pVoid)
    {
        GdipFree(in_pVoid);
    }

    /// <summary>
    /// Loads bitmap resource nIDResource with LoadImageW flags 8192 and stores the handle at offset
    /// 4. epm, called with orientation 0, runs only after the handle is stored.
    /// </summary>
    internal unsafe static void CImage_LoadFromResource(ATL.CImage* pThis, HINSTANCE__* hInstance, uint nIDResource)
    {
        *(int*)((nint)pThis + 4) = LoadImageW(hInstance, (ushort)nIDResource, 0u, 0, 0, 8192u);
        epm(pThis, (ATL.CImage.DIBOrientation)0);
    }

    /// <summary>
    /// Returns the handle from offset 4 and resets every tracked field to its empty value: -1 at
    /// offsets 32 and 36 and zero elsewhere. Afterwards the image object no longer refers to that
    /// bitmap.
    /// </summary>
    internal unsafe static HBITMAP__* CImage_Detach(ATL.CImage* pThis)
    {
        int num = *(int*)((nint)pThis + 4);
        *(int*)((nint)pThis + 4) = 0;
        *(int*)((nint)pThis + 8) = 0;
        *(int*)((nint)pThis + 12) = 0;
        *(int*)((nint)pThis + 16) = 0;
        *(int*)((nint)pThis + 24) = 0;
        *(int*)((nint)pThis + 20) = 0;
        *(int*)((nint)pThis + 32) = -1;
        *(int*)((nint)pThis + 36) = -1;
        *(sbyte*)((nint)pThis + 29) = 0;
        *(sbyte*)((nint)pThis + 28) = 0;
        return num;
    }

    /// <summary>
    /// Decrements the image count at offset 28 under the critical section at offset 4, and the call
    /// that brings it to zero shuts GDI+ down. CInitGDIPlus_ReleaseGDIPlus enters the same critical
    /// section again while it is held, which works because Windows critical sections can be
    /// re-entered by the thread that owns them.
    /// </summary>
    internal unsafe static void CInitGDIPlus_DecreaseCImageCount(ATL.CImage.CInitGDIPlus* pThis)
    {
        ATL.CImage.CInitGDIPlus* ptr = (ATL.CImage.CInitGDIPlus*)((nint)pThis + 4);
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)ptr);
        *(int*)((nint)pThis + 28) = *(int*)((nint)pThis + 28) + -1;
        if (*(int*)((nint)pThis + 28) == 0)
        {
            CInitGDIPlus_ReleaseGDIPlus(pThis);
        }
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)ptr);
    }

    /// <summary>
    /// Zeroes the token at offset 0, the count at 28 and the stored error at 32, then calls gdl on
    /// the critical section at offset 4. When gdl returns 0, the GetLastError value goes to offset
    /// 32. A value that is zero or negative as an int is kept as it is; any other value keeps its
    /// low 16 bits ORed into -2147024896. Example: error 8 becomes -2147024888.
    /// </summary>
    internal unsafe static ATL.CImage.CInitGDIPlus* CInitGDIPlus_Construct(ATL.CImage.CInitGDIPlus* pThis)
    {
        *(int*)pThis = 0;
        *(int*)((nint)pThis + 28) = 0;
        *(int*)((nint)pThis + 32) = 0;
        if (gdl((_RTL_CRITICAL_SECTION*)((nint)pThis + 4), 0u, 0u) == 0)
        {
            uint num = GetLastError();
            int num2 = (((int)num <= 0) ? ((int)num) : ((int)(num & 0xFFFF) | -2147024896));
            *(int*)((nint)pThis + 32) = num2;
        }
        return pThis;
    }

    /// <summary>
    /// Shuts GDI+ down with the stored token only when one is set, then clears it, so a second call
    /// does nothing. The lock stops this from racing with the count update in
    /// CInitGDIPlus_DecreaseCImageCount.
    /// </summary>
    internal unsafe static void CInitGDIPlus_ReleaseGDIPlus(ATL.CImage.CInitGDIPlus* pThis)
    {
        ATL.CImage.CInitGDIPlus* ptr = (ATL.CImage.CInitGDIPlus*)((nint)pThis + 4);
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)ptr);
        uint num = (uint)(*(int*)pThis);
        if (num != 0)
        {
            GdiplusShutdown(num);
        }
        *(int*)pThis = 0;
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)ptr);
    }

    /// <summary>
    /// Two points are equal when both x (offset 0) and y (offset 8) differ by less than PRECISION.
    /// Example: if PRECISION were 0.001, (1, 2) and (1.0005, 2) would match, but (1, 2.002) would
    /// not.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool eqg(Point2D* Pt1, Point2D* Pt2)
    {
        if (System.Math.Abs(*(double*)Pt1 - *(double*)Pt2) < PRECISION && System.Math.Abs(*(double*)((nint)Pt1 + 8) - *(double*)((nint)Pt2 + 8)) < PRECISION)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses an angular step in degrees for approximating a circle of radius R, keeping the gap
    /// between arc and chord near precision. Coarse ratios precision / R map to fixed steps of 90,
    /// 60, 45 and 30. Finer ratios use the sagitta relation 1 - cos(step / 2) = precision / R.
    /// </summary>
    internal static double ComputeApproxAngStep(double R, double precision)
    {
        double num = precision / R;
        if (num > 0.28)
        {
            return 90.0;
        }
        if (num > 0.133)
        {
            return 60.0;
        }
        if (num > 0.076)
        {
            return 45.0;
        }
        if (num > 0.034)
        {
            return 30.0;
        }
        // Example: R 100 and precision 1 give a ratio of 0.01. acos(0.99) is about 0.1415 rad, and
        // doubling and converting gives about 16.2 degrees. A negative ratio makes num2 exceed 1
        // and gives a step of 0.
        double num2 = 1.0 - num;
        double num3;
        if (num2 > 1.0)
        {
            num3 = 0.0;
        }
        else if (num2 < -1.0)
        {
            num3 = System.Math.PI;
        }
        else
        {
            num3 = System.Math.Acos(num2);
        }
        return num3 * 2.0 * 180.0 / System.Math.PI;
    }

    /// <summary>
    /// Copies the fields at offsets 0 and 8 from _Right and leaves offset 4 of pThis untouched. gwu
    /// below does the same copy.
    /// </summary>
    internal unsafe static std.jc* eqh(std.jc* pThis, std.jc* _Right)
    {
        *(int*)pThis = *(int*)_Right;
        *(int*)((nint)pThis + 8) = *(int*)((nint)_Right + 8);
        return pThis;
    }

    internal unsafe static std.jc* gwu(std.jc* pThis, std.jc* _Right)
    {
        *(int*)pThis = *(int*)_Right;
        *(int*)((nint)pThis + 8) = *(int*)((nint)_Right + 8);
        return pThis;
    }

    /// <summary>
    /// Unlike eqh, this sets offset 4 to zero before copying offsets 0 and 8.
    /// </summary>
    [SpecialName]
    internal unsafe static std.jc* eqi(std.jc* pThis, std.jc* _Right)
    {
        *(int*)((nint)pThis + 4) = 0;
        *(int*)pThis = *(int*)_Right;
        *(int*)((nint)pThis + 8) = *(int*)((nint)_Right + 8);
        return pThis;
    }

    internal unsafe static void CUcs2D_SetScale(CUcs2D* pThis, double fKx, double fKy)
    {
        // Both scale factors must be at least PRECISION in magnitude, because CUcs2D_WorldToLocal
        // divides by them. A zero or near-zero factor throws.
        if (!(System.Math.Abs(fKx) < PRECISION) && !(System.Math.Abs(fKy) < PRECISION))
        {
            *(double*)((nint)pThis + 32) = fKx;
            *(double*)((nint)pThis + 40) = ((!(System.Math.Abs(fKy) < PRECISION)) ? fKy : fKx);
            return;
        }
        AfxThrowInvalidArgException();
    }

    /// <summary>
    /// Maps point into the local frame. It subtracts the origin stored at offsets 0 and 8, combines
    /// the differences with the pair at 16 and 24, then divides by the scales at 32 and 40 that
    /// CUcs2D_SetScale sets. Example: origin (1, 1), 0 at offset 16, 1 at offset 24 and scales of 1
    /// map point (1, 3), with differences (0, 2), to local (2, 0).
    /// </summary>
    internal unsafe static Point2D* CUcs2D_WorldToLocal(CUcs2D* pThis, Point2D* result, Point2D* point)
    {
        nint num = (nint)pThis + 24;
        nint num2 = (nint)pThis + 16;
        double num3 = *(double*)((nint)point + 8) - *(double*)((nint)pThis + 8);
        double num4 = *(double*)point - *(double*)pThis;
        double num5 = *(double*)num;
        double num6 = *(double*)num2;
        *(double*)result = (num6 * num4 + num5 * num3) / *(double*)((nint)pThis + 32);
        *(double*)((nint)result + 8) = (num6 * num3 - num5 * num4) / *(double*)((nint)pThis + 40);
        return result;
    }

    /// <summary>
    /// Grows the rectangle so it contains Pt: offsets 0 and 8 keep the minimum x and y, and offsets
    /// 16 and 24 keep the maximum. Example: (0, 0)-(2, 2) with point (3, -1) becomes (0, -1)-(3,
    /// 2).
    /// </summary>
    internal unsafe static void Rect2D_Include(Rect2D* pThis, Point2D* Pt)
    {
        double val = *(double*)pThis;
        double val2 = *(double*)Pt;
        *(double*)pThis = ((val < val2) ? val : val2);
        double num = *(double*)((nint)pThis + 16);
        double val3 = *(double*)Pt;
        *(double*)((nint)pThis + 16) = ((num > val3) ? num : val3);
        double num2 = *(double*)((nint)pThis + 8);
        double val4 = *(double*)((nint)Pt + 8);
        *(double*)((nint)pThis + 8) = ((num2 < val4) ? num2 : val4);
        double num3 = *(double*)((nint)pThis + 24);
        double val5 = *(double*)((nint)Pt + 8);
        *(double*)((nint)pThis + 24) = ((num3 > val5) ? num3 : val5);
    }

    /// <summary>
    /// eqr runs eqt and frees the 24-byte block at offset 4. Only after that is the 8-byte block
    /// named by the first field deleted.
    /// </summary>
    internal unsafe static void eqo(std.jd* _Raw_bits)
    {
        eqr(_Raw_bits);
        delete((int*)(*(int*)_Raw_bits), 8u);
    }

    /// <summary>
    /// Returns the address of element _Pos in an array of doubles whose begin and end pointers are
    /// at offsets 4 and 8. The count is (end - begin) &gt;&gt; 3. Example: a 32-byte span holds 4
    /// elements, so a _Pos of 4 or more goes to _invoke_watson.
    /// </summary>
    internal unsafe static double* gws(std.ec* pThis, uint _Pos)
    {
        int num = *(int*)((nint)pThis + 4);
        if (_Pos >= (uint)(*(int*)((nint)pThis + 8) - num >> 3))
        {
            _invoke_watson(null, null, null, 0u, 0u);
        }
        return (double*)(num + _Pos * 8);
    }

    /// <summary>
    /// Builds a node reference: offset 8 gets _Pnode, offset 4 is zeroed, and offset 0 takes the
    /// first field of _Plist, or 0 when _Plist is null.
    /// </summary>
    internal unsafe static std.jc* eqi(std.jc* pThis, std.je* _Pnode, std.jf* _Plist)
    {
        *(int*)pThis = 0;
        *(int*)((nint)pThis + 4) = 0;
        *(int*)((nint)pThis + 8) = _Pnode;
        if (_Plist != null)
        {
            *(int*)pThis = *(int*)_Plist;
        }
        else
        {
            *(int*)pThis = 0;
        }
        return pThis;
    }

    internal unsafe static void eqr(std.jd* pThis)
    {
        eqt((std.jg*)pThis, *(int*)((nint)pThis + 4));
        delete((int*)(*(int*)((nint)pThis + 4)), 24u);
    }

    internal unsafe static void eqv(std.jh* pThis)
    {
        eqy((std.ji*)pThis);
    }

    internal unsafe static std.je* eqw(std.jg* pThis, uint _Count)
    {
        if (_Count > 178956970)
        {
            ThrowBadArrayNewLength();
        }
        uint num = _Count * 24;
        return (std.je*)((num == 0) ? null : ((num < 4096) ? @new(num) : AllocateAligned(num)));
    }

    /// <summary>
    /// Reports the same 178956970-node limit that eqw enforces.
    /// </summary>
    internal unsafe static uint eqx(std.jd* _Al)
    {
        return 178956970u;
    }

    /// <summary>
    /// Deletes the 24-byte block at offset 4 only when it is set; the field itself is not cleared.
    /// </summary>
    internal unsafe static void eqy(std.ji* pThis)
    {
        uint num = (uint)(*(int*)((nint)pThis + 4));
        if (num != 0)
        {
            delete((int*)num, 24u);
        }
    }

    /// <summary>
    /// Allocates 33320 bytes and runs the ere constructor on them. If ere throws, constructed stays
    /// false, and the finally block passes the raw memory and dsk to ___CxxCallUnwindDelDtor. On
    /// success nothing is released, and a failed allocation returns null without constructing
    /// anything.
    /// </summary>
    internal unsafe static CObject* CNotesView_CreateObject()
    {
        CNotesView* view = (CNotesView*)@new(33320u);
        bool constructed = false;
        CNotesView* ptr;
        try
        {
            if (view != null)
            {
                ptr = ere(view);
            }
            else
            {
                ptr = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&dsk), (void*)view);
            }
        }
        return (CObject*)ptr;
    }

    internal unsafe static CRuntimeClass* CNotesView_GetBaseClass()
    {
        return gfc();
    }

    /// <summary>
    /// Each control ID is bound to the member at the given offset. CNotesView_UpdateControls
    /// enables controls by the same offsets, so both lists must stay in step.
    /// </summary>
    internal unsafe static void CNotesView_DoDataExchange(CNotesView* pThis, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1055, (CWnd*)((nint)pThis + 208));
        DDX_Control(pDX, 1056, (CWnd*)((nint)pThis + 336));
        DDX_Control(pDX, 1043, (CWnd*)((nint)pThis + 464));
        DDX_Control(pDX, 1046, (CWnd*)((nint)pThis + 592));
        DDX_Control(pDX, 1044, (CWnd*)((nint)pThis + 720));
        DDX_Control(pDX, 1058, (CWnd*)((nint)pThis + 848));
        DDX_Control(pDX, 1075, (CWnd*)((nint)pThis + 976));
        DDX_Control(pDX, 1057, (CWnd*)((nint)pThis + 1104));
        DDX_Control(pDX, 1005, (CWnd*)((nint)pThis + 1232));
        DDX_Control(pDX, 1072, (CWnd*)((nint)pThis + 1360));
        DDX_Control(pDX, 1010, (CWnd*)((nint)pThis + 1488));
        DDX_Control(pDX, 1059, (CWnd*)((nint)pThis + 1616));
        DDX_Control(pDX, 1074, (CWnd*)((nint)pThis + 1744));
        DDX_Control(pDX, 1060, (CWnd*)((nint)pThis + 1872));
        DDX_Control(pDX, 1020, (CWnd*)((nint)pThis + 2000));
        DDX_Control(pDX, 1061, (CWnd*)((nint)pThis + 2128));
        DDX_Control(pDX, 1062, (CWnd*)((nint)pThis + 2256));
        DDX_Control(pDX, 1083, (CWnd*)((nint)pThis + 2384));
        DDX_Control(pDX, 1063, (CWnd*)((nint)pThis + 2512));
        DDX_Control(pDX, 1009, (CWnd*)((nint)pThis + 2640));
        DDX_Control(pDX, 1073, (CWnd*)((nint)pThis + 2768));
        DDX_Control(pDX, 1016, (CWnd*)((nint)pThis + 2896));
        DDX_Control(pDX, 1065, (CWnd*)((nint)pThis + 3024));
        DDX_Control(pDX, 1017, (CWnd*)((nint)pThis + 3152));
        DDX_Control(pDX, 1066, (CWnd*)((nint)pThis + 3280));
        DDX_Control(pDX, 1028, (CWnd*)((nint)pThis + 3408));
        // From here the bound members are about 1968 bytes apart instead of 128. These are the
        // same offsets CNotesView_UpdateControls enables as one block.
        DDX_Control(pDX, 1029, (CWnd*)((nint)pThis + 5376));
        DDX_Control(pDX, 1040, (CWnd*)((nint)pThis + 7344));
        DDX_Control(pDX, 1048, (CWnd*)((nint)pThis + 9304));
        DDX_Control(pDX, 1025, (CWnd*)((nint)pThis + 11272));
        DDX_Control(pDX, 1026, (CWnd*)((nint)pThis + 13240));
        DDX_Control(pDX, 1027, (CWnd*)((nint)pThis + 15208));
        DDX_Control(pDX, 1030, (CWnd*)((nint)pThis + 17176));
        DDX_Control(pDX, 1031, (CWnd*)((nint)pThis + 19144));
        DDX_Control(pDX, 1032, (CWnd*)((nint)pThis + 21112));
        DDX_Control(pDX, 1033, (CWnd*)((nint)pThis + 23080));
        DDX_Control(pDX, 1034, (CWnd*)((nint)pThis + 25048));
        DDX_Control(pDX, 1036, (CWnd*)((nint)pThis + 27016));
        DDX_Control(pDX, 1038, (CWnd*)((nint)pThis + 28984));
        DDX_Control(pDX, 1039, (CWnd*)((nint)pThis + 30952));
        DDX_Control(pDX, 1018, (CWnd*)((nint)pThis + 32920));
        DDX_Control(pDX, 1019, (CWnd*)((nint)pThis + 33048));
        DDX_Control(pDX, 1045, (CWnd*)((nint)pThis + 33176));
    }

    internal unsafe static AFX_MSGMAP* CNotesView_GetMessageMap(CNotesView* pThis)
    {
        return erj();
    }

    /// <summary>
    /// Enables the notes controls from the document's edit permission and its kind. Both are read
    /// through BradetoDbRoot_Get on the object at offset 216 of the document pointer held at offset
    /// 128. num is 0 for kind Song, num2 is 0 for kind None, num3 is 1 when editing is allowed, and
    /// num4 is the inverse of num3.
    /// </summary>
    internal unsafe static void CNotesView_UpdateControls(CNotesView* pThis)
    {
        int num = 1;
        int num2 = 1;
        CBradetoDoc* ptr = *(int*)((nint)pThis + 128);
        int num3 = (BradetoDbRoot_Get((cd*)((nint)ptr + 216)).bAllowEdit.op_Implicit() ? 1 : 0);
        int num4 = ((num3 == 0) ? 1 : 0);
        Bradeto.BradetoKindEnum bradetoKindEnum = BradetoDbRoot_Get((cd*)((nint)ptr + 216)).GetKind();
        if (bradetoKindEnum == Bradeto.BradetoKindEnum.None)
        {
            num2 = 0;
        }
        else if (bradetoKindEnum == Bradeto.BradetoKindEnum.Song)
        {
            num = 0;
        }
        CWnd_EnableWindow((CWnd*)((nint)pThis + 208), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 336), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 464), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 592), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 1104), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 1232), num);
        // Message 207 goes with num4 as wParam to the window handle at offset 32 of a member; 1264
        // belongs to the member at 1232. The same pattern repeats for the members at 1488, 1744,
        // 2896, 3152, 32920 and 33048.
        SendMessageW(*(int*)((nint)pThis + 1264), 207u, (uint)num4, 0);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 848), num);
        nint num5 = (nint)pThis + 976;
        // The member at 976 needs both edit permission and a kind other than Song.
        int num6 = ((num3 != 0 && num != 0) ? 1 : 0);
        CWnd_EnableWindow((CWnd*)num5, num6);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 1360), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 1488), num);
        SendMessageW(*(int*)((nint)pThis + 1520), 207u, (uint)num4, 0);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 1616), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 1744), num);
        SendMessageW(*(int*)((nint)pThis + 1776), 207u, (uint)num4, 0);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 1872), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 2000), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 2128), num);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 2256), num2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 2512), num2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 2384), num3);
        nint num7 = (nint)pThis + 2640;
        // The member at 2640 needs edit permission and AllowChangeMatPropCnt. gcc then receives 5
        // when the kind is not None and 0 otherwise.
        int num8 = ((num3 != 0 && BradetoDbRoot_Get((cd*)((nint)ptr + 216)).AllowChangeMatPropCnt()) ? 1 : 0);
        CWnd_EnableWindow((CWnd*)num7, num8);
        nint num9 = (nint)pThis + 2640;
        int num10 = ((num2 != 0) ? 5 : 0);
        gcc((CWnd*)num9, num10);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 2768), num2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 2896), num2);
        SendMessageW(*(int*)((nint)pThis + 2928), 207u, (uint)num4, 0);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 3024), num2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 3152), num2);
        SendMessageW(*(int*)((nint)pThis + 3184), 207u, (uint)num4, 0);
        SendMessageW(*(int*)((nint)pThis + 32952), 207u, (uint)num4, 0);
        SendMessageW(*(int*)((nint)pThis + 33080), 207u, (uint)num4, 0);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 720), num3);
        int val = num2;
        CWnd_EnableWindow((CWnd*)((nint)pThis + 3280), num2);
        // The block from 3408 to 30952 needs both edit permission and a kind other than None.
        // Example: kind Song with editing allowed gives num 0, num2 1 and num3 1, so this block is
        // enabled while the controls tied to num are disabled.
        int val2 = ((num3 != 0) ? val : 0);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 3408), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 5376), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 7344), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 9304), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 11272), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 13240), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 15208), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 17176), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 19144), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 21112), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 23080), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 25048), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 27016), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 28984), val2);
        CWnd_EnableWindow((CWnd*)((nint)pThis + 30952), val2);
    }

    /// <summary>
    /// Rewrites the button style from the low 16 bits of GetWindowLongW(-16). For any iCheck other
    /// than 2, bit value 4 is cleared and 3 is set; for 2, bit value 1 is cleared and 6 is set.
    /// Example: low bits 2 become 3, or 6 when iCheck is 2. The new style is sent with message 244
    /// and lParam 1, then message 241 carries iCheck.
    /// </summary>
    internal unsafe static void est(CButton* param0, int iCheck)
    {
        uint num = (uint)(GetWindowLongW(*(int*)((nint)param0 + 32), -16) & 0xFFFF);
        if (iCheck != 2)
        {
            num = (num & 0xFFFFFFFBu) | 3u;
        }
        else
        {
            num = (num & 0xFFFFFFFEu) | 6u;
        }
        SendMessageW(*(int*)((nint)param0 + 32), 244u, num, 1);
        SendMessageW(*(int*)((nint)param0 + 32), 241u, (uint)iCheck, 0);
    }

    /// <summary>
    /// The first field of the native struct holds a GCHandle as an int. It is turned back into a
    /// handle, and its target is cast to UndoManager. GridCtlHandlerRoot_Get and ImageRoot_Get work
    /// the same way with their own target types.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Bradeto.UndoManager UndoManagerRoot_Get(jo* pThis)
    {
        System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)pThis);
        return (Bradeto.UndoManager)gCHandle.Target;
    }

    internal unsafe static int CFormView_accHitTest(CFormView* pThis, int xLeft, int yTop, tagVARIANT* pvarChild)
    {
        return ger((CWnd*)pThis, xLeft, yTop, pvarChild);
    }

    /// <summary>
    /// Forwards to ges with varChild moved ahead of the four output pointers. The other
    /// accessibility methods here forward their arguments in order.
    /// </summary>
    internal unsafe static int CFormView_accLocation(CFormView* pThis, int* pxLeft, int* pyTop, int* pcxWidth, int* pcyHeight, tagVARIANT varChild)
    {
        return ges((CWnd*)pThis, varChild, pxLeft, pyTop, pcxWidth, pcyHeight);
    }

    internal unsafe static int CFormView_get_accName(CFormView* pThis, tagVARIANT varChild, char** pszName)
    {
        return geu((CWnd*)pThis, varChild, pszName);
    }

    internal unsafe static int CFormView_get_accChild(CFormView* pThis, tagVARIANT varChild, IDispatch** ppdispChild)
    {
        return gev((CWnd*)pThis, varChild, ppdispChild);
    }

    /// <summary>
    /// Stores gew's count in *pcountChildren and always returns 0.
    /// </summary>
    internal unsafe static int CFormView_get_accChildCount(CFormView* pThis, int* pcountChildren)
    {
        *pcountChildren = gew((CWnd*)pThis);
        return 0;
    }

    internal unsafe static CWnd* CWnd_GetFocus()
    {
        return CWnd_FromHandle(GetFocus());
    }

    /// <summary>
    /// Walks up from the parent of pWnd, not from pWnd itself, using the handle at offset 32 and
    /// CWnd_FromHandle at each step. It returns the first ancestor that CObject_IsKindOf matches
    /// against pCls, or null once CWnd_FromHandle yields null.
    /// </summary>
    internal unsafe static CWnd* FindParentOfType(CRuntimeClass* pCls, CWnd* pWnd)
    {
        CWnd* ptr = null;
        CWnd* ptr2 = CWnd_FromHandle(GetParent(*(int*)((nint)pWnd + 32)));
        if (ptr2 != null)
        {
            while (CObject_IsKindOf((CObject*)ptr2, pCls) == 0)
            {
                ptr2 = CWnd_FromHandle(GetParent(*(int*)((nint)ptr2 + 32)));
                if (ptr2 == null)
                {
                    return ptr;
                }
            }
            ptr = ptr2;
        }
        return ptr;
    }

    internal unsafe static CRuntimeClass* CPictureView_GetBaseClass()
    {
        return fym();
    }

    internal unsafe static void CPictureView_DoDataExchange(CPictureView* pThis, CDataExchange* pDX)
    {
    }

    internal unsafe static AFX_MSGMAP* CPictureView_GetMessageMap(CPictureView* pThis)
    {
        return etm();
    }

    /// <summary>
    /// Reacts only to hint 9. The whole client area is invalidated with erasing, and UpdateWindow
    /// repaints it at once instead of waiting for the message queue. Other hints are ignored.
    /// </summary>
    internal unsafe static void CPictureView_OnUpdate(CPictureView* pThis, CView* pSender, int lHint, CObject* pHint)
    {
        if (lHint == 9)
        {
            InvalidateRect(*(int*)((nint)pThis + 32), null, 1);
            UpdateWindow(*(int*)((nint)pThis + 32));
        }
    }

    [SecuritySafeCritical]
    internal unsafe static Bradeto.GridCtlHandler GridCtlHandlerRoot_Get(jt* pThis)
    {
        System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)pThis);
        return (Bradeto.GridCtlHandler)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal unsafe static System.Drawing.Image ImageRoot_Get(ju* pThis)
    {
        System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)pThis);
        return (System.Drawing.Image)gCHandle.Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle; the handle and the value in *pThis stay the
    /// same. ImageRoot_Construct must therefore have run first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static ju* ImageRoot_Set(ju* pThis, System.Drawing.Image t)
    {
        System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)pThis);
        gCHandle.Target = t;
        return pThis;
    }

    /// <summary>
    /// Frees the handle and zeroes the field. Get or Set must not run afterwards, because a zero
    /// value cannot be converted back into a handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void ImageRoot_Destroy(ju* pThis)
    {
        System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)pThis);
        gCHandle.Free();
        *(int*)pThis = 0;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static ju* ImageRoot_Construct(ju* pThis)
    {
        // Allocates a normal handle with a null target. ImageRoot_Set later fills it in without
        // reallocating.
        System.IntPtr intPtr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)pThis = intPtr.ToPointer();
        return pThis;
    }

    internal unsafe static CRuntimeClass* CScriptOptionsDlg_GetBaseClass()
    {
        return fzd();
    }

    /// <summary>
    /// Binds edit controls 1035 and 1036 to the string members at offsets 168 and 172. DDX_Text
    /// fills or reads them according to pDX's direction.
    /// </summary>
    internal unsafe static void CScriptOptionsDlg_DoDataExchange(CScriptOptionsDlg* pThis, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1035, (ATL.bd*)((nint)pThis + 168));
        DDX_Text(pDX, 1036, (ATL.bd*)((nint)pThis + 172));
    }

    internal unsafe static CObject* CScriptView_CreateObject()
    {
        // Same construct-or-release pattern as CNotesView_CreateObject, for the script view.
        CScriptView* view = (CScriptView*)@new(200u);
        bool constructed = false;
        CScriptView* ptr;
        try
        {
            if (view != null)
            {
                ptr = euk(view);
            }
            else
            {
                ptr = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&dsk), (void*)view);
            }
        }
        return (CObject*)ptr;
    }

    internal unsafe static CRuntimeClass* CScriptView_GetBaseClass()
    {
        return gff();
    }

    internal unsafe static AFX_MSGMAP* CScriptView_GetMessageMap(CScriptView* pThis)
    {
        return euo();
    }

    internal unsafe static AFX_MSGMAP* CSplashWnd_GetMessageMap(CSplashWnd* pThis)
    {
        return euz();
    }

    /// <summary>
    /// Stores the flag in the static c_bShowSplashWnd, which the rest of the splash code shares.
    /// </summary>
    internal static void CSplashWnd_EnableSplashScreen(int bEnable)
    {
        c_bShowSplashWnd = bEnable;
    }

    /// <summary>
    /// Does nothing while c_pSplashWnd is null. Any of the eight listed message IDs hides the
    /// splash through CSplashWnd_HideSplashScreen and returns 1. Every other message returns 0, and
    /// the splash stays up.
    /// </summary>
    internal unsafe static int CSplashWnd_PreTranslateAppMessage(tagMSG* pMsg)
    {
        if (c_pSplashWnd == null)
        {
            return 0;
        }
        switch ((uint)(*(int*)((nint)pMsg + 4)))
        {
        case 256u:
        case 260u:
        case 513u:
        case 516u:
        case 519u:
        case 161u:
        case 164u:
        case 167u:
            CSplashWnd_HideSplashScreen(c_pSplashWnd);
            return 1;
        default:
            return 0;
        }
    }

    /// <summary>
    /// When CWnd_Default reports -1, creation fails and no timer is set. Otherwise the window is
    /// centred, with a null window passed to CWnd_CenterWindow, before the timer starts.
    /// </summary>
    internal unsafe static int CSplashWnd_OnCreate(CSplashWnd* pThis, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (CWnd_Default((CWnd*)pThis) == -1)
        {
            return -1;
        }
        CWnd_CenterWindow((CWnd*)pThis, 0);
        // Timer 1 fires after 750 ms, and CSplashWnd_OnTimer then closes the splash window.
        SetTimer(*(int*)((nint)pThis + 32), 1u, 750u, 0);
        return 0;
    }

    /// <summary>
    /// Hides the splash for any timer ID, so the timer set in CSplashWnd_OnCreate ends the splash
    /// if no listed message arrives first.
    /// </summary>
    internal unsafe static void CSplashWnd_OnTimer(CSplashWnd* pThis, uint nIDEvent)
    {
        CSplashWnd_HideSplashScreen(pThis);
    }

    /// <summary>
    /// Same pattern as CMenu_LoadMenu with resource type 2: the 16-bit ID selects the module
    /// through AfxFindResourceHandle, and the loaded handle is attached to the CBitmap.
    /// </summary>
    internal unsafe static int CBitmap_LoadBitmap(CBitmap* pThis, uint nIDResource)
    {
        ushort num = (ushort)nIDResource;
        return CGdiObject_Attach((CGdiObject*)pThis, (void*)LoadBitmapW(AfxFindResourceHandle(num, 2), num));
    }

    /// <summary>
    /// Both template destructors only chain to CMultiDocTemplate_Destructor and add no cleanup of
    /// their own.
    /// </summary>
    internal unsafe static void CWelcomeDocTemplate_Destructor(CWelcomeDocTemplate* pThis)
    {
        CMultiDocTemplate_Destructor((CMultiDocTemplate*)pThis);
    }

    internal unsafe static void CBradetoDocTemplateBase_Destructor(CBradetoDocTemplateBase* pThis)
    {
        CMultiDocTemplate_Destructor((CMultiDocTemplate*)pThis);
    }
}
