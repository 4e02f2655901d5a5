/*
 * Low-level helpers for a native window and pane layer, reached through raw pointers at fixed byte
 * offsets. The window wrappers read a handle stored at offset 32 of each window object and pass it
 * to Win32 calls, and several tree-control helpers use the handle at offset 3216, which is offset
 * 32 of the child object at 3184. The dialog exchange routines move values between controls and
 * fields. The pane accessors share style and alignment words at offsets 152, 156 and 160. The
 * remaining helpers size and free buffers and ordered-tree nodes for file items and integer sets,
 * manage a reference-holding string wrapper, and convert multibyte text to wide text.
 */
using System.Runtime.InteropServices;
using Dotnet2Mfc;
using Microsoft.VisualC.StlClr;
using cliext;

internal partial class Module1
{
    /// <summary>
    /// Used with code 4 and a parent item in CFileView_DeleteChildItems, and with code 0 and no
    /// item in efh.
    /// </summary>
    private const uint TVM_GETNEXTITEM = 4362u;

    /// <summary>
    /// Allocations have three size tiers. A byte size of 0 returns null without allocating, sizes
    /// of 4096 bytes or more go through AllocateAligned, and smaller sizes go through new. For
    /// example, a count of 512 gives 4096 bytes and takes the aligned path, while 511 gives 4088
    /// bytes and uses new.
    /// </summary>
    internal static unsafe tagPOINT* Point_Allocate(std.dy* allocator, uint _Count)
    {
        // 536870911 is the largest count whose size in bytes (count times 8) still fits in 32
        // bits. Larger counts go to ThrowBadArrayNewLength() before the shift can wrap.
        if (536870911u < _Count) ThrowBadArrayNewLength();
        uint size = _Count << 3;
        void* memory;
        if (0U == size)
        {
            memory = null;
        }
        else if (4096u <= size)
        {
            memory = AllocateAligned(size);
        }
        else
        {
            memory = @new(size);
        }
        return (tagPOINT*)memory;
    }

    /// <summary>
    /// Same tiers as Point_Allocate, with 4-byte elements. The limit 1073741823 is the largest
    /// count whose byte size still fits in 32 bits. A count of 1024 gives 4096 bytes and goes to
    /// AllocateAligned, while 1023 gives 4092 bytes and uses new.
    /// </summary>
    internal static unsafe int* Int_Allocate(std.ea* allocator, uint _Count)
    {
        if (1073741823u < _Count) ThrowBadArrayNewLength();
        uint size = _Count << 2;
        void* memory;
        if (0U == size)
        {
            memory = null;
        }
        else if (4096u <= size)
        {
            memory = AllocateAligned(size);
        }
        else
        {
            memory = @new(size);
        }
        return (int*)memory;
    }

    /// <summary>
    /// This handler and the five below ignore every argument except pThis and return or discard
    /// whatever CWnd_Default produces.
    /// </summary>
    internal static unsafe int CWnd_OnMouseActivate(CWnd* pThis, CWnd* pWnd, uint nHitTest, uint message)
    {
        return CWnd_Default(pThis);
    }

    internal static unsafe void ecy(CWnd* pThis, uint nFlags, CPoint point)
    {
        CWnd_Default(pThis);
    }

    internal static unsafe void ecz(CWnd* pThis, uint nFlags, CPoint point)
    {
        CWnd_Default(pThis);
    }

    internal static unsafe void eda(CWnd* pThis, uint nFlags, CPoint point)
    {
        CWnd_Default(pThis);
    }

    internal static unsafe void edb(CWnd* pThis, uint nFlags, CPoint point)
    {
        CWnd_Default(pThis);
    }

    internal static unsafe void edc(CWnd* pThis, uint nFlags, CPoint point)
    {
        CWnd_Default(pThis);
    }

    internal static unsafe void CWnd_UpdateWindow(CWnd* pThis)
    {
        // Offset 32 holds the window handle that most wrappers in this file read. CWnd_Invalidate
        // passes a null rectangle, so the whole client area is invalidated.
        UpdateWindow(*(HWND__**)((byte*)pThis + 32));
    }

    internal static unsafe void CWnd_Invalidate(CWnd* pThis, int bErase)
    {
        InvalidateRect(*(HWND__**)((byte*)pThis + 32), null, bErase);
    }

    /// <summary>
    /// A null brush or region wrapper becomes a null handle instead of being dereferenced. Both
    /// wrappers keep their handle at offset 4. FillRgn uses the device-context handle at offset 4,
    /// while CDC_GetDeviceCaps below reads the one at offset 8.
    /// </summary>
    internal static unsafe int CDC_FillRgn(CDC* pThis, CRgn* pRgn, CBrush* pBrush)
    {
        void* pHBRUSH;
        if (pBrush == null)
        {
            pHBRUSH = null;
        }
        else
        {
            pHBRUSH = *(void**)((byte*)pBrush + 4);
        }
        void* pHRGN;
        if (pRgn == null)
        {
            pHRGN = null;
        }
        else
        {
            pHRGN = *(void**)((byte*)pRgn + 4);
        }
        return FillRgn(*(HDC__**)((byte*)pThis + 4), (HRGN__*)pHRGN, (HBRUSH__*)pHBRUSH);
    }

    internal static unsafe int CFont_CreateFontIndirect(CFont* pThis, tagLOGFONTW* lpLogFont)
    {
        return CGdiObject_Attach((CGdiObject*)pThis, (void*)CreateFontIndirectW(lpLogFont));
    }

    internal static unsafe int CDC_GetDeviceCaps(CDC* pThis, int nIndex)
    {
        return GetDeviceCaps(*(HDC__**)((byte*)pThis + 8), nIndex);
    }

    internal static unsafe int CDC_CreateIC(CDC* pThis, char* lpszDriverName, char* lpszDeviceName, char* lpszOutput, void* lpInitData)
    {
        return fzs(pThis, CreateICW(lpszDriverName, lpszDeviceName, lpszOutput, (_devicemodeW*)lpInitData));
    }

    /// <summary>
    /// The handle is stored at offset 4 even when GetStockObject returns null, so a failed call
    /// overwrites any earlier handle and reports 0.
    /// </summary>
    internal static unsafe int CGdiObject_CreateStockObject(CGdiObject* pThis, int nIndex)
    {
        void* hStockObject = GetStockObject(nIndex);
        *(void**)((byte*)pThis + 4) = hStockObject;
        int result;
        if ((nint)hStockObject != 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    internal static unsafe CRuntimeClass* CEditAutocompleteSettDlg_GetBaseClass()
    {
        return fzd();
    }

    /// <summary>
    /// Each DDV_MinMaxDouble call directly follows the DDX_Text that fills the same double, so the
    /// range check applies to the value just exchanged. Control 1078 is bound twice, as a window at
    /// offset 240 and as a check state at 168, and control 1025 is bound the same way at 368 and
    /// 236. Field 1077 must lie between 0.0001 and 100000. Fields 1092, 1093 and 1094 must lie
    /// between 1E-30 and 1E+30. The text fields 1076, 1095, 1096 and 1097 are not range-checked.
    /// </summary>
    internal static unsafe void CEditAutocompleteSettDlg_DoDataExchange(CEditAutocompleteSettDlg* pThis, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1078, (CWnd*)((byte*)pThis + 240));
        DDX_Check(pDX, 1078, (int*)((byte*)pThis + 168));
        double* pValue1094;
        double* pValue1093;
        ATL.bd* pText1095;
        double* pValue1092;
        double* pValue1077 = (double*)((byte*)pThis + 176);
        DDX_Text(pDX, 1077, pValue1077);
        DDV_MinMaxDouble(pDX, pValue1077, 0.0001, 100000.0);
        DDX_Text(pDX, 1076, (ATL.bd*)((byte*)pThis + 184));
        pValue1092 = (double*)((byte*)pThis + 192);
        DDX_Text(pDX, 1092, pValue1092);
        DDV_MinMaxDouble(pDX, pValue1092, 1E-30, 1E+30);
        pText1095 = (ATL.bd*)((byte*)pThis + 200);
        DDX_Text(pDX, 1095, pText1095);
        pValue1093 = (double*)((byte*)pThis + 208);
        DDX_Text(pDX, 1093, pValue1093);
        DDV_MinMaxDouble(pDX, pValue1093, 1E-30, 1E+30);
        DDX_Text(pDX, 1096, (ATL.bd*)((byte*)pThis + 216));
        pValue1094 = (double*)((byte*)pThis + 224);
        DDX_Text(pDX, 1094, pValue1094);
        DDV_MinMaxDouble(pDX, pValue1094, 1E-30, 1E+30);
        DDX_Text(pDX, 1097, (ATL.bd*)((byte*)pThis + 232));
        DDX_Control(pDX, 1025, (CWnd*)((byte*)pThis + 368));
        DDX_Check(pDX, 1025, (int*)((byte*)pThis + 236));
    }

    internal static unsafe AFX_MSGMAP* CEditAutocompleteSettDlg_GetMessageMap(CEditAutocompleteSettDlg* pThis)
    {
        return eec();
    }

    /// <summary>
    /// Offset 400 is 368 plus 32, the window handle of the control bound at 368 in the exchange
    /// above. Message 241 is sent with wParam 0 only when message 240 returns nonzero.
    /// </summary>
    internal static unsafe void eed(CEditAutocompleteSettDlg* pThis)
    {
        if (SendMessageW(*(HWND__**)((byte*)pThis + 400), 240u, 0u, null) != 0)
        {
            SendMessageW(*(HWND__**)((byte*)pThis + 400), 241u, 0u, null);
        }
    }

    /// <summary>
    /// Same pattern as eed, for the control at offset 240, whose handle sits at 240 plus 32, which
    /// is 272.
    /// </summary>
    internal static unsafe void eee(CEditAutocompleteSettDlg* pThis)
    {
        if (SendMessageW(*(HWND__**)((byte*)pThis + 272), 240u, 0u, null) != 0)
        {
            SendMessageW(*(HWND__**)((byte*)pThis + 272), 241u, 0u, null);
        }
    }

    /// <summary>
    /// File items are ordered first by the int at offset 0, then by the string at offset 4. For
    /// example, (1,"b") sorts before (2,"a") on the int alone, and (1,"b") compared with (1,"a")
    /// returns false because the string comparison is positive.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FileItem_Less(CFileView.FileItem* pThis, CFileView.FileItem* F)
    {
        int rightKey;
        int leftKey = *(int*)pThis;
        rightKey = *(int*)F;
        if (leftKey != rightKey)
        {
            return leftKey < rightKey;
        }
        return CString_Compare((ATL.bd*)((byte*)pThis + 4), CString_GetString((ATL.be*)((byte*)F + 4))) < 0;
    }

    /// <summary>
    /// Writes the instance handle saved in the object's first field back into offset 12 of the
    /// module state.
    /// </summary>
    internal static unsafe void CUseResources_Destroy(CUseResources* pThis)
    {
        HINSTANCE__* hInstance = *(HINSTANCE__**)pThis;
        *(HINSTANCE__**)((byte*)AfxGetModuleState() + 12) = hInstance;
    }

    internal static unsafe AFX_MSGMAP* CFileView_GetMessageMap(CFileView* pThis)
    {
        return eem();
    }

    internal static unsafe void CFileView_DeleteChildItems(CFileView* pThis, _TREEITEM* hFolder)
    {
        // The query always starts from hFolder rather than from the item just handled. The loop
        // therefore relies on message 4353 changing what that query returns, and it ends when the
        // query yields null.
        _TREEITEM* child = SendMessageW(*(HWND__**)((byte*)pThis + 3216), TVM_GETNEXTITEM, 4u, hFolder);
        if (child != null)
        {
            do
            {
                SendMessageW(*(HWND__**)((byte*)pThis + 3216), 4353u, 0u, child);
                child = SendMessageW(*(HWND__**)((byte*)pThis + 3216), TVM_GETNEXTITEM, 4u, hFolder);
            }
            while (child != null);
        }
    }

    internal static unsafe void FileItemSet_Destroy(std.fc* pThis)
    {
        FileItemTree_Destroy((std.fe*)pThis);
    }

    internal static unsafe void FileItem_Destroy(CFileView.FileItem* pThis)
    {
        CString_Destroy((ATL.bd*)((byte*)pThis + 4));
    }

    /// <summary>
    /// The base pane handler runs first, then focus moves to the child at offset 3184, which is the
    /// object efh treats as the tree control.
    /// </summary>
    internal static unsafe void CFileView_OnSetFocus(CFileView* pThis, CWnd* pOldWnd)
    {
        CDockablePane_OnSetFocus((CDockablePane*)pThis, pOldWnd);
        CWnd_SetFocus((CWnd*)((byte*)pThis + 3184));
    }

    internal static unsafe void efh(CFileView* pThis)
    {
        // Code 0 with no item starts the query at the top of the tree. When nothing comes back,
        // efd handles the empty tree. Otherwise ees runs and message 4354 is sent with flag 2,
        // only when gae reports 1 for that item.
        _TREEITEM* root = SendMessageW(*(HWND__**)((byte*)pThis + 3216), TVM_GETNEXTITEM, 0u, null);
        if (root == null)
        {
            efd(pThis);
        }
        else if (gae((CTreeCtrl*)((byte*)pThis + 3184), root) == 1u)
        {
            ees(pThis, root);
            SendMessageW(*(HWND__**)((byte*)pThis + 3216), 4354u, 2u, root);
        }
    }

    /// <summary>
    /// efu receives the tree and its allocator. Afterwards, the 8-byte block referenced by the
    /// first field is released.
    /// </summary>
    internal static unsafe void FileItemTree_Destroy(std.fe* pThis)
    {
        efu((std.fk*)pThis, (std.fm*)pThis);
        delete(*(void**)pThis, 8u);
    }

    internal static unsafe BradetoFltFile* FltFileVector_At(std.fh* pThis, uint _Pos)
    {
        byte* first = *(byte**)((byte*)pThis + 4);
        // Elements are 51 bytes wide. The count is the byte span between the pointers at offsets 8
        // and 4 divided by 51. For example, a span of 153 bytes holds 3 elements: position 2
        // returns first+102, and position 3 goes to _invoke_watson.
        if (_Pos >= (uint)((*(byte**)((byte*)pThis + 8) - first) / 51))
        {
            _invoke_watson(null, null, null, 0u, 0u);
        }
        return (BradetoFltFile*)(first + _Pos * 51u);
    }

    /// <summary>
    /// Same bounds check as FltFileVector_At, with 4-byte elements, so the count is the byte span
    /// shifted right by 2.
    /// </summary>
    internal static unsafe ATL.bd* StringVector_At(std.fi* pThis, uint _Pos)
    {
        byte* first = *(byte**)((byte*)pThis + 4);
        if (_Pos >= (uint)((*(byte**)((byte*)pThis + 8) - first) >> 2))
        {
            _invoke_watson(null, null, null, 0u, 0u);
        }
        return (ATL.bd*)(first + _Pos * 4u);
    }

    /// <summary>
    /// The elements are tidied before the proxy block at offset 0 is released. That field is set to
    /// null before delete runs.
    /// </summary>
    internal static unsafe void StringVector_Destroy(std.fi* pThis)
    {
        StringVector_Tidy(pThis);
        std._Container_proxy* proxy = *(std._Container_proxy**)pThis;
        *(void**)pThis = null;
        delete((void*)proxy, 8u);
    }

    /// <summary>
    /// The three header words start at zero before the sentinel and proxy are allocated, so the
    /// object never holds stale pointers. _Parg is not read.
    /// </summary>
    internal static unsafe std.fe* FileItemTree_Construct(std.fe* pThis, std.fp* _Parg)
    {
        *(int*)pThis = 0;
        *(int*)((byte*)pThis + 4) = 0;
        *(int*)((byte*)pThis + 8) = 0;
        FileItemTree_AllocSentinelAndProxy(pThis);
        return pThis;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FileItemTree_LowerBoundDuplicate(std.fe* pThis, std.fj* _Bound, CFileView.FileItem* _Keyval)
    {
        int found;
        // Byte 13 is nonzero only on the head node, so reaching the head means no match. When
        // _Bound is the first node not ordered before the key, the key also not being less than it
        // means the two compare equal.
        if (*(sbyte*)((byte*)_Bound + 13) == 0 && !FileItem_Less(_Keyval, (CFileView.FileItem*)((byte*)_Bound + 16)))
        {
            found = 1;
        }
        else
        {
            found = 0;
        }
        return found != 0;
    }

    internal static unsafe void FileItemTree_Erase(std.fk* pThis, std.fm* _Al, std.fj* _Rootnode)
    {
        // Nodes link left at offset 0 and right at offset 8. The right subtree is erased
        // recursively, then the loop steps left and frees the node it left behind. Recursion
        // happens only on right links, and the walk stops at the head node, whose byte 13 is set.
        if (*(sbyte*)((byte*)_Rootnode + 13) == 0)
        {
            do
            {
                FileItemTree_Erase(pThis, _Al, *(std.fj**)((byte*)_Rootnode + 8));
                std.fj* node = _Rootnode;
                _Rootnode = *(std.fj**)_Rootnode;
                FileItemTree_FreeNode(_Al, node);
            }
            while (*(sbyte*)((byte*)_Rootnode + 13) == 0);
        }
    }

    internal static unsafe void egg(std.ft* pThis)
    {
        FileItemHeadNodeGuard_Destroy((std.fs*)pThis);
    }

    internal static unsafe void FileItemTree_FreeNode(std.fm* _Al, std.fj* _Ptr)
    {
        CFileView.FileItem* item = (CFileView.FileItem*)((byte*)_Ptr + 16);
        // The file item starts at offset 16, so its string at item offset 4 sits at node offset
        // 20. The string is destroyed before the 32-byte node is released.
        CString_Destroy((ATL.bd*)((byte*)item + 4));
        delete((void*)_Ptr, 32u);
    }

    /// <summary>
    /// A fresh head node points to itself through all three link fields and has bytes 12 and 13 set
    /// to 1. Byte 13 is the flag that the erase and lookup loops test to stop.
    /// </summary>
    internal static unsafe std.fj* FileItemTree_BuyHeadNode(std.fm* _Al)
    {
        std.fj* node = FileItemNode_Allocate(_Al, 1u);
        *(std.fj**)node = node;
        *(std.fj**)((byte*)node + 4) = node;
        *(std.fj**)((byte*)node + 8) = node;
        *(sbyte*)((byte*)node + 12) = 1;
        *(sbyte*)((byte*)node + 13) = 1;
        return node;
    }

    /// <summary>
    /// Offset 4 holds the head node, which is released with the 32-byte node size only when it is
    /// non-null.
    /// </summary>
    internal static unsafe void FileItemHeadNodeGuard_Destroy(std.fs* pThis)
    {
        void* head = *(void**)((byte*)pThis + 4);
        if (head != null)
        {
            delete(head, 32u);
        }
    }

    internal static unsafe uint FileItemTree_MaxSize(std.fe* pThis)
    {
        return 134217727u;
    }

    /// <summary>
    /// Uses the same size tiers as Point_Allocate, with 32-byte nodes. A single node takes the new
    /// path.
    /// </summary>
    internal static unsafe std.fj* FileItemNode_Allocate(std.fm* allocator, uint _Count)
    {
        // The limit matches FileItemTree_MaxSize. 134217727 × 32 = 4294967264 still fits in 32
        // bits, while one more element would wrap to 0.
        if (134217727u < _Count) ThrowBadArrayNewLength();
        uint size = _Count * 32u;
        void* memory;
        if (0U == size)
        {
            memory = null;
        }
        else if (4096u <= size)
        {
            memory = AllocateAligned(size);
        }
        else
        {
            memory = @new(size);
        }
        return (std.fj*)memory;
    }

    internal static unsafe void egp(CDockablePane* pThis, uint A_0)
    {
    }

    internal static unsafe uint egq(CDockablePane* pThis)
    {
        return (uint)*(int*)((nint)pThis + 808);
    }

    internal static unsafe int egr(CDockablePane* pThis)
    {
        return *drv;
    }

    internal static unsafe int egu(CDockablePane* pThis)
    {
        return *(int*)((nint)pThis + 736);
    }

    internal static unsafe int egv(CDockablePane* pThis)
    {
        return 1;
    }

    internal static unsafe int egw(CDockablePane* pThis)
    {
        return 1;
    }

    internal static unsafe void CDockablePane_GetTabArea(CDockablePane* pThis, CRect* rectTabAreaTop, CRect* rectTabAreaBottom)
    {
        SetRectEmpty((tagRECT*)rectTabAreaTop);
        SetRectEmpty((tagRECT*)rectTabAreaBottom);
    }

    internal static unsafe void egy(CPane* pThis, int A_0)
    {
    }

    internal static unsafe void egz(CPane* pThis, int* A_0)
    {
    }

    internal static unsafe void eha(CDockablePane* pThis)
    {
    }

    internal static unsafe int CPane_OnAfterShowPaneMenu(CPane* pThis, int nMenuResult)
    {
        return 1;
    }

    internal static unsafe int CPane_OnBeforeShowPaneMenu(CPane* pThis, CMenu* menu)
    {
        return 1;
    }

    /// <summary>
    /// The zero size is written into storage the caller passes in, and that same pointer is
    /// returned. ehp below does the same.
    /// </summary>
    internal static unsafe CSize* ehd(CPane* pThis, CSize* _result, int bVertDock)
    {
        *(int*)_result = 0;
        *(int*)((byte*)_result + 4) = 0;
        return _result;
    }

    internal static unsafe int CPane_GetExclusiveRowMode(CPane* pThis)
    {
        return *(int*)((nint)pThis + 376);
    }

    internal static unsafe void CPane_SetExclusiveRowMode(CPane* pThis, int bExclusive)
    {
        *(int*)((nint)pThis + 376) = bExclusive;
    }

    internal static unsafe int ehg(CPane* pThis)
    {
        return 1;
    }

    internal static unsafe int ehh(CPane* pThis)
    {
        int result;
        // Returns the inverse of the flag that CPane_GetExclusiveRowMode reads and
        // CPane_SetExclusiveRowMode writes at offset 376.
        if (*(int*)((nint)pThis + 376) != 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    internal static unsafe int ehi(CPane* pThis)
    {
        return -1;
    }

    internal static unsafe int ehk(CPane* pThis)
    {
        return *(int*)((nint)pThis + 372);
    }

    internal static unsafe void ehl(CBasePane* pThis, int A_0)
    {
    }

    internal static unsafe int ehm(CDockablePane* pThis)
    {
        return 0;
    }

    internal static unsafe int ehn(CBasePane* pThis)
    {
        return 1;
    }

    internal static unsafe void eho(CBasePane* pThis, CPaneFrameWnd* pMiniFrame)
    {
    }

    internal static unsafe CSize* ehp(CBasePane* pThis, CSize* _result, int nLength, int bVert)
    {
        *(int*)_result = 0;
        *(int*)((byte*)_result + 4) = 0;
        return _result;
    }

    internal static unsafe void ehq(CBasePane* pThis, CPaneDivider* A_0)
    {
    }

    internal static unsafe void ehr(CBasePane* pThis)
    {
    }

    /// <summary>
    /// The alignment word at offset 152 is read back by CBasePane_GetEnabledAlignment. The
    /// control-bar style at 160 is read by CBasePane_GetControlBarStyle, CBasePane_CanFloat and
    /// CBasePane_CanAutoHide.
    /// </summary>
    internal static unsafe void CBasePane_EnableDocking(CBasePane* pThis, uint dwAlignment)
    {
        *(int*)((nint)pThis + 152) = (int)dwAlignment;
    }

    internal static unsafe void CBasePane_SetControlBarStyle(CBasePane* pThis, uint dwNewStyle)
    {
        *(int*)((nint)pThis + 160) = (int)dwNewStyle;
    }

    internal static unsafe void CBasePane_SetPaneStyle(CBasePane* pThis, uint dwNewStyle)
    {
        *(int*)((nint)pThis + 156) = (int)dwNewStyle;
    }

    /// <summary>
    /// The mask -61441 is 0xFFFF0FFF, so bits 12 to 15 of the pane style are cleared before
    /// dwAlignment is ORed in. For example, a style of 0x1234 with alignment 0x2000 becomes 0x2234.
    /// dwAlignment itself is not masked, so any bits it carries outside that range are also set.
    /// </summary>
    internal static unsafe void CBasePane_SetPaneAlignment(CBasePane* pThis, uint dwAlignment)
    {
        *(int*)((nint)pThis + 156) = (*(int*)((nint)pThis + 156) & -61441) | (int)dwAlignment;
    }

    internal static unsafe int ehw(CDockablePane* pThis)
    {
        return *(int*)((nint)pThis + 760);
    }

    internal static unsafe int ehx(CBasePane* pThis)
    {
        return 1;
    }

    /// <summary>
    /// Returns the masked bit rather than 1, so a floating pane reports 4. CBasePane_CanAutoHide
    /// reports 8. Callers must test for nonzero, not compare with 1.
    /// </summary>
    internal static unsafe int CBasePane_CanFloat(CBasePane* pThis)
    {
        return *(int*)((nint)pThis + 160) & 4;
    }

    internal static unsafe int CBasePane_CanAutoHide(CBasePane* pThis)
    {
        return *(int*)((nint)pThis + 160) & 8;
    }

    internal static unsafe uint CBasePane_GetControlBarStyle(CBasePane* pThis)
    {
        return (uint)*(int*)((nint)pThis + 160);
    }

    internal static unsafe uint CBasePane_GetPaneStyle(CBasePane* pThis)
    {
        return (uint)*(int*)((nint)pThis + 156);
    }

    /// <summary>
    /// bBigIcon becomes the wParam of message 127, and the handle comes back directly as the reply.
    /// </summary>
    internal static unsafe HICON__* CBasePane_GetIcon(CBasePane* pThis, int bBigIcon)
    {
        return SendMessageW(*(HWND__**)((byte*)pThis + 32), 127u, (uint)bBigIcon, null);
    }

    internal static unsafe void eid(CBasePane* pThis, int bState)
    {
        *(int*)((nint)pThis + 136) = bState;
    }

    internal static unsafe int eie(CBasePane* pThis)
    {
        return *(int*)((nint)pThis + 136);
    }

    internal static unsafe int eif(CBasePane* pThis)
    {
        return *(int*)((nint)pThis + 132);
    }

    internal static unsafe CDockSite* CBasePane_GetParentDockSite(CBasePane* pThis)
    {
        return *(CDockSite**)((nint)pThis + 184);
    }

    internal static unsafe int eih(CDockablePane* pThis)
    {
        return 1;
    }

    internal static unsafe uint CBasePane_GetEnabledAlignment(CBasePane* pThis)
    {
        return (uint)*(int*)((nint)pThis + 152);
    }

    internal static unsafe int eim(CDockablePane* pThis)
    {
        return 1;
    }

    internal static unsafe void CWnd_GetWindowRect(CWnd* pThis, tagRECT* lpRect)
    {
        GetWindowRect(*(HWND__**)((byte*)pThis + 32), lpRect);
    }

    /// <summary>
    /// The application object pointer is read from offset 4 of the module state.
    /// CUseResources_Destroy writes offset 12 of the same structure.
    /// </summary>
    internal static unsafe CWinApp* AfxGetApp()
    {
        return *(CWinApp**)((nint)AfxGetModuleState() + 4);
    }

    /// <summary>
    /// Only the application's wait cursor is started. The returned object is not initialized here.
    /// </summary>
    internal static unsafe CWaitCursor* CWaitCursor_Construct(CWaitCursor* pThis)
    {
        CCmdTarget_BeginWaitCursor(AfxGetApp());
        return pThis;
    }

    internal static unsafe CImageList* CTreeCtrl_SetImageList(CTreeCtrl* pThis, CImageList* pImageList, int nImageList)
    {
        _IMAGELIST* pIMAGELIST;
        // A null image list is passed through as a null handle. Otherwise the handle at offset 4
        // is sent, and the previous list returned by the control is wrapped by
        // CImageList_FromHandle.
        if (pImageList == null)
        {
            pIMAGELIST = null;
        }
        else
        {
            pIMAGELIST = *(_IMAGELIST**)((byte*)pImageList + 4);
        }
        return CImageList_FromHandle(SendMessageW(*(HWND__**)((byte*)pThis + 32), 4361u, (uint)nImageList, pIMAGELIST));
    }

    internal static unsafe CRuntimeClass* CFilterBar_GetBaseClass()
    {
        return gbm();
    }

    /// <summary>
    /// Control 1103 is bound both as a window at offset 224 and as text at offset 220. Control 1102
    /// is bound only as a window.
    /// </summary>
    internal static unsafe void CFilterBar_DoDataExchange(CFilterBar* pThis, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1103, (CWnd*)((byte*)pThis + 224));
        DDX_Text(pDX, 1103, (ATL.bd*)((byte*)pThis + 220));
        DDX_Control(pDX, 1102, (CWnd*)((byte*)pThis + 352));
    }

    internal static unsafe void CFilterBar_OnUpdateCmdUI(CFilterBar* pThis, CFrameWnd* pTarget, int bDisableIfNoHndler)
    {
        // pTarget is not used. The owner or parent found by CWnd_GetOwner is passed to
        // CDialogBar_OnUpdateCmdUI instead.
        CDialogBar_OnUpdateCmdUI((CDialogBar*)pThis, (CFrameWnd*)CWnd_GetOwner((CWnd*)pThis), bDisableIfNoHndler);
    }

    internal static unsafe CWnd* CWnd_GetOwner(CWnd* pWnd)
    {
        // The owner handle stored at offset 92 wins when it is nonzero. Otherwise the window's
        // Win32 parent is used. Either way, the handle is mapped back to a window object.
        uint hOwner = (uint)*(int*)((byte*)pWnd + 92);
        CWnd* result;
        if (hOwner != 0)
        {
            result = CWnd_FromHandle(hOwner);
        }
        else
        {
            result = CWnd_FromHandle(GetParent(*(HWND__**)((byte*)pWnd + 32)));
        }
        return result;
    }

    internal static unsafe CRuntimeClass* CFindDlg_GetBaseClass()
    {
        return fzd();
    }

    /// <summary>
    /// The edit control 1023 is bound as a window at offset 168 and as text at offset 296. Check
    /// box 1024 fills the int at offset 300.
    /// </summary>
    internal static unsafe void CFindDlg_DoDataExchange(CFindDlg* pThis, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1023, (CWnd*)((byte*)pThis + 168));
        DDX_Text(pDX, 1023, (ATL.bd*)((byte*)pThis + 296));
        DDX_Check(pDX, 1024, (int*)((byte*)pThis + 300));
    }

    internal static unsafe AFX_MSGMAP* CFindDlg_GetMessageMap(CFindDlg* pThis)
    {
        return ejo();
    }

    /// <summary>
    /// Strips each of the seven characters everywhere they occur. For example, "(a|b);{c}#" becomes
    /// "abc". A null argument throws NullReferenceException on the first Replace.
    /// </summary>
    internal static string RemoveSpecialCharacters(string str)
    {
        str = str.Replace("(", "");
        str = str.Replace(")", "");
        str = str.Replace("#", "");
        str = str.Replace("|", "");
        str = str.Replace(";", "");
        str = str.Replace("{", "");
        return str.Replace("}", "");
    }

    internal static void GetSelectedRows(System.Windows.Forms.DataGridView Ctl, cliext.gh Rows)
    {
        System.Collections.IEnumerator enumerator = Ctl.SelectedCells.GetEnumerator();
        GenericPair<cliext.gi, bool> insertResult = default(GenericPair<cliext.gi, bool>);
        System.IDisposable disposable = enumerator as System.IDisposable;
        try
        {
            // Each selected cell inserts its own RowIndex, so a row with several selected cells is
            // passed to insert once per cell. insertResult is reused across calls and never read.
            // The enumerator is disposed in the finally block, even if a cast or insert throws.
            while (enumerator.MoveNext())
            {
                System.Windows.Forms.DataGridViewCell cell = (System.Windows.Forms.DataGridViewCell)enumerator.Current;
                ((cliext.impl.ge)Rows).insert(ref insertResult, cell.RowIndex);
            }
        }
        finally
        {
            disposable?.Dispose();
        }
    }

    internal static unsafe void IntSet_Destroy(std.gn* pThis)
    {
        IntSetTree_Destroy((std.gp*)pThis);
    }

    internal static unsafe void IntSetMap_Destroy(std.go* pThis)
    {
        IntSetMapTree_Destroy((std.gv*)pThis);
    }

    /// <summary>
    /// Returns true when the ints at offset 8 differ, that is, when the two positions refer to
    /// different nodes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ejw(std.gr* _Left, std.gr* _Right)
    {
        return ((*(int*)((nint)_Left + 8) == *(int*)((nint)_Right + 8)) ? 1 : 0) == 0;
    }

    internal static unsafe void IntSetMapTree_Destroy(std.gv* pThis)
    {
        ekg((std.ha*)pThis, (std.hd*)pThis);
        delete(*(void**)pThis, 8u);
    }

    /// <summary>
    /// Builds the same three-word layout as IntSetIterator_Construct: offset 0 copies the
    /// container's first field, offset 4 is zero, and offset 8 is the container's field at offset
    /// 4. gwt repeats this exactly.
    /// </summary>
    internal static unsafe std.gw* eka(std.gp* pThis, std.gw* _result)
    {
        *(int*)((byte*)_result + 4) = 0;
        *(int*)((byte*)_result + 8) = *(int*)((byte*)pThis + 4);
        *(int*)_result = *(int*)pThis;
        return _result;
    }

    internal static unsafe void IntSetTree_Destroy(std.gp* pThis)
    {
        eki((std.gy*)pThis, (std.he*)pThis);
        delete(*(void**)pThis, 8u);
    }

    internal static unsafe std.gn* IntSet_Construct(std.gn* pThis)
    {
        *(int*)pThis = 0;
        *(int*)((byte*)pThis + 4) = 0;
        *(int*)((byte*)pThis + 8) = 0;
        IntSetTree_AllocSentinelAndProxy((std.gp*)pThis);
        return pThis;
    }

    internal static unsafe int* IntVector_EmplaceBack(std.ca* pThis, int* _Val)
    {
        uint last = (uint)*(int*)((byte*)pThis + 8);
        // Offsets 8 and 12 are the current end and the end of capacity. When they differ, ela
        // handles the value. When they are equal, elb receives that end position.
        if ((int)last != *(int*)((byte*)pThis + 12))
        {
            return ela(pThis, _Val);
        }
        int where = (int)last;
        return elb(pThis, where, _Val);
    }

    /// <summary>
    /// Offset 0 takes the first word of _Plist, or 0 when no container is given. Offset 4 stays
    /// zero, and the node goes at offset 8.
    /// </summary>
    internal static unsafe std.hb* IntSetIterator_Construct(std.hb* pThis, std.gx* _Pnode, std.gy* _Plist)
    {
        *(int*)pThis = 0;
        *(int*)((byte*)pThis + 4) = 0;
        *(std.gx**)((byte*)pThis + 8) = _Pnode;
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

    internal static unsafe std.gv* IntSetMapTree_Construct(std.gv* pThis, std.hg* _Parg)
    {
        *(int*)pThis = 0;
        *(int*)((byte*)pThis + 4) = 0;
        *(int*)((byte*)pThis + 8) = 0;
        IntSetMapTree_AllocSentinelAndProxy(pThis);
        return pThis;
    }

    internal static unsafe std.gw* gwt(std.gp* pThis, std.gw* _result)
    {
        *(int*)((byte*)_result + 4) = 0;
        *(int*)((byte*)_result + 8) = *(int*)((byte*)pThis + 4);
        *(int*)_result = *(int*)pThis;
        return _result;
    }

    internal static unsafe std.gp* IntSetTree_Construct(std.gp* pThis, std.hg* _Parg)
    {
        *(int*)pThis = 0;
        *(int*)((byte*)pThis + 4) = 0;
        *(int*)((byte*)pThis + 8) = 0;
        IntSetTree_AllocSentinelAndProxy(pThis);
        return pThis;
    }

    /// <summary>
    /// Same equal-key test as FileItemTree_LowerBoundDuplicate, with a plain int key at offset 16
    /// compared by less-than.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IntSetTree_LowerBoundDuplicate(std.gp* pThis, std.gx* _Bound, int* _Keyval)
    {
        int found;
        if (*(sbyte*)((byte*)_Bound + 13) == 0 && !(*_Keyval < *(int*)((byte*)_Bound + 16)))
        {
            found = 1;
        }
        else
        {
            found = 0;
        }
        return found != 0;
    }

    /// <summary>
    /// Same traversal as FileItemTree_Erase. Each node's value holds a nested int set, which
    /// IntSetMapTree_FreeNode tears down before the node is freed.
    /// </summary>
    internal static unsafe void IntSetMapTree_Erase(std.ha* pThis, std.hd* _Al, std.gz* _Rootnode)
    {
        if (*(sbyte*)((byte*)_Rootnode + 13) == 0)
        {
            do
            {
                IntSetMapTree_Erase(pThis, _Al, *(std.gz**)((byte*)_Rootnode + 8));
                std.gz* node = _Rootnode;
                _Rootnode = *(std.gz**)_Rootnode;
                IntSetMapTree_FreeNode(_Al, node);
            }
            while (*(sbyte*)((byte*)_Rootnode + 13) == 0);
        }
    }

    internal static unsafe void IntSetTree_Erase(std.gy* pThis, std.he* _Al, std.gx* _Rootnode)
    {
        if (*(sbyte*)((byte*)_Rootnode + 13) == 0)
        {
            do
            {
                IntSetTree_Erase(pThis, _Al, *(std.gx**)((byte*)_Rootnode + 8));
                std.gx* node = _Rootnode;
                _Rootnode = *(std.gx**)_Rootnode;
                // These nodes hold only an int key at offset 16, so they are released directly as
                // 20-byte blocks with no value destructor.
                delete((void*)node, 20u);
            }
            while (*(sbyte*)((byte*)_Rootnode + 13) == 0);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IntSetMapTree_LowerBoundDuplicate(std.gv* pThis, std.gz* _Bound, int* _Keyval)
    {
        int found;
        if (*(sbyte*)((byte*)_Bound + 13) == 0 && !(*_Keyval < *(int*)((byte*)_Bound + 16)))
        {
            found = 1;
        }
        else
        {
            found = 0;
        }
        return found != 0;
    }

    internal static unsafe int* Int_UninitializedCopy(int* _First, int* _Last, int* _Dest, std.ea* _Al)
    {
        Int_Copy(_First, _Last, _Dest);
        // The end pointer is computed from the element count, so 3 ints (12 bytes) starting at
        // _First give _Dest+12, matching what Int_Copy returns.
        return (int*)((((nint)_Last - (nint)_First) >> 2) * 4 + (nint)_Dest);
    }

    internal static unsafe void eld(std.hi* pThis)
    {
        IntSetHeadNodeGuard_Destroy((std.hn*)pThis);
    }

    internal static unsafe void ell(std.ho* pThis)
    {
        IntSetHeadNodeGuard_Destroy((std.hn*)pThis);
    }

    internal static unsafe void elm(std.hp* pThis)
    {
        IntSetMapHeadNodeGuard_Destroy((std.hm*)pThis);
    }

    internal static unsafe void IntSetMapTree_FreeNode(std.hd* _Al, std.gz* _Ptr)
    {
        // The key is at offset 16 and the nested set at 16+4, which is 20. That set must be
        // destroyed before the 32-byte node is freed, or its own nodes would be lost.
        std.gn* rowSet = (std.gn*)((byte*)_Ptr + 16 + 4);
        IntSetTree_Destroy((std.gp*)rowSet);
        delete((void*)_Ptr, 32u);
    }

    internal static unsafe int* Int_Copy(int* _First, int* _Last, int* _Dest)
    {
        uint byteCount = (uint)((nint)_Last - (nint)_First);
        // memmove is used, so overlapping source and destination ranges still copy correctly. An
        // empty range copies 0 bytes and returns _Dest.
        memmove(_Dest, _First, byteCount);
        return (int*)((int)byteCount + (nint)_Dest);
    }

    internal static unsafe std.gz* IntSetMapTree_BuyHeadNode(std.hd* _Al)
    {
        std.gz* node = IntSetMapNode_Allocate(_Al, 1u);
        *(std.gz**)node = node;
        *(std.gz**)((byte*)node + 4) = node;
        *(std.gz**)((byte*)node + 8) = node;
        *(sbyte*)((byte*)node + 12) = 1;
        *(sbyte*)((byte*)node + 13) = 1;
        return node;
    }

    /// <summary>
    /// Same self-linked head as FileItemTree_BuyHeadNode, but allocated with the 20-byte int-set
    /// node size.
    /// </summary>
    internal static unsafe std.gx* IntSetTree_BuyHeadNode(std.he* _Al)
    {
        std.gx* node = IntSetNode_Allocate(_Al, 1u);
        *(std.gx**)node = node;
        *(std.gx**)((byte*)node + 4) = node;
        *(std.gx**)((byte*)node + 8) = node;
        *(sbyte*)((byte*)node + 12) = 1;
        *(sbyte*)((byte*)node + 13) = 1;
        return node;
    }

    internal static unsafe void IntSetMapHeadNodeGuard_Destroy(std.hm* pThis)
    {
        void* head = *(void**)((byte*)pThis + 4);
        if (head != null)
        {
            delete(head, 32u);
        }
    }

    /// <summary>
    /// The size passed to delete matches the node type: 20 bytes here and 32 in
    /// IntSetMapHeadNodeGuard_Destroy.
    /// </summary>
    internal static unsafe void IntSetHeadNodeGuard_Destroy(std.hn* pThis)
    {
        void* head = *(void**)((byte*)pThis + 4);
        if (head != null)
        {
            delete(head, 20u);
        }
    }

    internal static unsafe uint IntSetMapTree_MaxSize(std.gv* pThis)
    {
        return 134217727u;
    }

    internal static unsafe uint IntSetTree_MaxSize(std.gp* pThis)
    {
        return 214748364u;
    }

    /// <summary>
    /// Capacity is the span between offsets 12 and 4 divided by 4. Growth is by half the capacity,
    /// unless the request is larger. For example, capacity 10 with request 12 gives 15, and with
    /// request 20 gives 20. The test against maxSize minus half avoids overflow in half+capacity.
    /// When it fails, the result is maxSize.
    /// </summary>
    internal static unsafe uint IntVector_CalculateGrowth(std.ca* pThis, uint _Newsize)
    {
        uint capacity = (uint)((*(int*)((byte*)pThis + 12) - *(int*)((byte*)pThis + 4)) >> 2);
        uint maxSize = ebq(pThis);
        uint half = capacity >> 1;
        if (capacity <= maxSize - half)
        {
            uint grown = half + capacity;
            uint result;
            if (grown >= _Newsize)
            {
                result = grown;
            }
            else
            {
                result = _Newsize;
            }
            return result;
        }
        return maxSize;
    }

    /// <summary>
    /// Uses the same 32-byte node sizing and the same limit as FileItemNode_Allocate.
    /// </summary>
    internal static unsafe std.gz* IntSetMapNode_Allocate(std.hd* allocator, uint _Count)
    {
        if (134217727u < _Count) ThrowBadArrayNewLength();
        uint size = _Count * 32u;
        void* memory;
        if (0U == size)
        {
            memory = null;
        }
        else if (4096u <= size)
        {
            memory = AllocateAligned(size);
        }
        else
        {
            memory = @new(size);
        }
        return (std.gz*)memory;
    }

    internal static unsafe std.gx* IntSetNode_Allocate(std.he* allocator, uint _Count)
    {
        // The limit matches IntSetTree_MaxSize. 214748364 × 20 = 4294967280 fits in 32 bits, while
        // 214748365 × 20 would overflow.
        if (214748364u < _Count) ThrowBadArrayNewLength();
        uint size = _Count * 20u;
        void* memory;
        if (0U == size)
        {
            memory = null;
        }
        else if (4096u <= size)
        {
            memory = AllocateAligned(size);
        }
        else
        {
            memory = @new(size);
        }
        return (std.gx*)memory;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool Int_Less(int _Left, int _Right)
    {
        return _Left < _Right;
    }

    /// <summary>
    /// Both fields are cleared after being freed, so a second call on the same data does nothing.
    /// The wide string at offset 0 goes to SysFreeString, and the narrow copy at offset 4 goes to
    /// fxb.
    /// </summary>
    internal static unsafe void BstrData_Free(_bstr_t.Data_t* pThis)
    {
        char* wideString = *(char**)pThis;
        if (wideString != null)
        {
            SysFreeString(wideString);
            *(int*)pThis = 0;
        }
        uint narrowString = (uint)*(int*)((byte*)pThis + 4);
        if (narrowString != 0)
        {
            fxb(narrowString);
            *(int*)((byte*)pThis + 4) = 0;
        }
    }

    /// <summary>
    /// The wrapper's pointer is cleared after release, so freeing it twice releases the data only
    /// once.
    /// </summary>
    internal static unsafe void Bstr_Free(_bstr_t* pThis)
    {
        _bstr_t.Data_t* data = *(_bstr_t.Data_t**)pThis;
        if (data != null)
        {
            BstrData_Release(data);
            *(int*)pThis = 0;
        }
    }

    /// <summary>
    /// Offset 4, the narrow copy, starts empty, and the word at offset 8 starts at 1. With fCopy
    /// set and a non-null bstr, an exact byte-length copy is allocated. Otherwise the caller's
    /// string is stored as is.
    /// </summary>
    internal static unsafe _bstr_t.Data_t* BstrData_Construct(_bstr_t.Data_t* _result, char* bstr, [MarshalAs(UnmanagedType.U1)] bool fCopy)
    {
        *(int*)((byte*)_result + 4) = 0;
        *(int*)((byte*)_result + 8) = 1;
        if (fCopy && bstr != null)
        {
            *(char**)_result = SysAllocStringByteLen((sbyte*)bstr, SysStringByteLen(bstr));
            // A failed copy raises the same error code that Bstr_Construct uses when its own block
            // cannot be allocated.
            if (*(char**)_result == null)
            {
                _com_issue_error(-2147024882);
                *(char**)_result = bstr;
            }
        }
        else
        {
            *(char**)_result = bstr;
        }
        return _result;
    }

    internal static unsafe _bstr_t* Bstr_Construct(_bstr_t* _result, char* bstr, [MarshalAs(UnmanagedType.U1)] bool fCopy)
    {
        _bstr_t.Data_t* memory = (_bstr_t.Data_t*)@new(12u);
        _bstr_t.Data_t* data;
        try
        {
            // If BstrData_Construct throws, the 12-byte block is released before the exception is
            // rethrown. If new returned null, data stays null and the same out-of-memory error is
            // raised below.
            data = ((memory == null) ? null : BstrData_Construct(memory, bstr, fCopy));
        }
        catch
        {
            delete((void*)memory, 12u);
            throw;
        }
        *(_bstr_t.Data_t**)_result = data;
        if (data == null)
        {
            _com_issue_error(-2147024882);
        }
        return _result;
    }

    internal static unsafe void CWnd_OnTimer(CWnd* pThis, uint nIDEvent)
    {
        CWnd_Default(pThis);
    }

    internal static unsafe CFont* CWnd_GetFont(CWnd* pThis)
    {
        // 49 is WM_GETFONT. The returned handle is wrapped by CGdiObject_FromHandle.
        return (CFont*)CGdiObject_FromHandle(SendMessageW(*(HWND__**)((byte*)pThis + 32), 49u, 0u, null));
    }

    internal static unsafe void CA2WEX_Destroy(ATL.ik* pThis)
    {
        char* buffer = *(char**)pThis;
        // Only a buffer outside the inline storage at offset 4 was heap-allocated, so only that
        // one is passed to free.
        if ((nint)buffer != (nint)pThis + 4)
        {
            free((void*)buffer);
        }
    }

    internal static unsafe void CA2WEX_Init(ATL.ik* pThis, sbyte* psz, uint nCodePage)
    {
        // A null input leaves a null buffer, and no conversion runs.
        if (psz == null)
        {
            *(char**)pThis = null;
        }
        else
        {
            sbyte* end = psz;
            if (0 != *psz)
            {
                do
                {
                    end = (sbyte*)((byte*)end + 1L * sizeof(sbyte));
                }
                while (0 != *end);
            }
            // The length counts the terminating zero, so "abc" gives 4, and the converted text
            // keeps its terminator.
            int length = (int)((nint)((byte*)end - (byte*)psz) + 1L * sizeof(sbyte));
            // Buffers of up to 128 characters use the inline storage at offset 4. Only larger
            // sizes get a separate block, which CA2WEX_Destroy later frees.
            AtlConvAllocMemory((char**)pThis, length, (char*)((byte*)pThis + 4), 128);
            if (0 == MultiByteToWideChar(nCodePage, 0u, psz, length, *(char**)pThis, length))
            {
                bool converted = false;
                // Only error 122 leads to a retry. MultiByteToWideChar with a null buffer and size
                // 0 returns the required character count, the buffer is resized to it, and the
                // conversion runs again. Any other failure, or a failed retry, frees the buffer
                // and throws.
                if (GetLastError() == 122)
                {
                    int required = MultiByteToWideChar(nCodePage, 0u, psz, length, null, 0);
                    AtlConvAllocMemory((char**)pThis, required, (char*)((byte*)pThis + 4), 128);
                    converted = 0 != MultiByteToWideChar(nCodePage, 0u, psz, length, *(char**)pThis, required);
                }
                if (!converted)
                {
                    AtlConvFreeMemory(*(char**)pThis, (char*)((byte*)pThis + 4), 128);
                    AtlThrowLastWin32();
                }
            }
        }
    }

    internal static void AtlThrowLastWin32()
    {
        uint lastError = GetLastError();
        uint value;
        // A positive error keeps its low 16 bits and is ORed with 2147942400. For example, 5
        // becomes 2147942405, which is passed on as -2147024891. A zero error, or one with the
        // high bit already set, is passed to AtlThrow unchanged.
        if (0 < (int)lastError)
        {
            value = (lastError & 0xFFFFu) | 2147942400u;
        }
        else
        {
            value = lastError;
        }
        AtlThrow((int)value);
    }
}
